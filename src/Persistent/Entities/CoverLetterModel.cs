/*
 * Stores a cover letter in the CoverLetter table, tied to a ProfileModel by ProfileId, with date,
 * addressee and body as text that the constructor starts empty rather than null.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace docxresumecreator.Persistent.Entities
{
    [Table("CoverLetter")]
    public class CoverLetterModel : IEntity
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        [ForeignKey(typeof(ProfileModel))]
        public int ProfileId { get; set; }
        public string Date { get; set; }
        public string AddressTo { get; set; }
        public string Body { get; set; }

        public CoverLetterModel()
        {
            Date = string.Empty;
            AddressTo = string.Empty;
            Body = string.Empty;
        }

    }
}
