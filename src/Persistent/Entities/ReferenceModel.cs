/*
 * Stores one reference contact in the Reference table, tied to a ProfileModel by ProfileId, with
 * name, designation, organization, email and phone as text. The constructor starts all five
 * strings empty; Id stays null until an insert assigns it.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace docxresumecreator.Persistent.Entities
{
    [Table("Reference")]
    public class ReferenceModel : IEntity
    {
        public string FullName { get; set; }
        public string Designation { get; set; }
        public string Organization { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
        [PrimaryKey,AutoIncrement]
        public int? Id { get; set; }
        [ForeignKey(typeof(ProfileModel))]
        public int ProfileId { get; set; }

        public ReferenceModel()
        {
            FullName = string.Empty;
            Designation = string.Empty;
            Organization = string.Empty;
            EmailAddress = string.Empty;
            PhoneNumber = string.Empty;
        }
    }
}
