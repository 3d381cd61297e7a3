/*
 * Stores a named section in the Section table, tied to a ProfileModel by ProfileId, that owns its
 * entries through EntryList.
 */
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace docxresumecreator.Persistent.Entities
{
    [Table("Section")]
    public class SectionModel : IEntity
    {

        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        [ForeignKey(typeof(ProfileModel))]
        public int ProfileId { get; set; }
        [NotNull]
        public string Name { get; set; }
        /// <summary>
        /// Stays null until a WithChildren read fills it.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<EntryModel> EntryList { get; set; } = null;
        public SectionModel()
        {
            Name = string.Empty;
        }
    }
}
