/*
 * Stores one titled entry in the Entry table, tied to its SectionModel by the nullable SectionId;
 * the constructor starts Title and Details empty.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace docxresumecreator.Persistent.Entities
{
    [Table("Entry")]
    public class EntryModel : IEntity
    {
        [MaxLength(50)]
        public string Title { get; set; }
        public string Details { get; set; }
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        [ForeignKey(typeof(SectionModel))]
        public int? SectionId { get; set; }

        public EntryModel()
        {
            Title = string.Empty;
            Details = string.Empty;
        }
    }
}
