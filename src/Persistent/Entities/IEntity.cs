/*
 * Requires each persisted entity to expose a nullable integer Id that can be both read and set.
 */
namespace docxresumecreator.Persistent.Entities
{
    public interface IEntity
    {
        int? Id { get; set; }
    }
}
