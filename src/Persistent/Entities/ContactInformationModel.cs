/*
 * Stores a contact record in the ContactInformation table, tied to a ProfileModel by ProfileId;
 * the constructor empties the four text fields, leaving DateOfBirth null.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace docxresumecreator.Persistent.Entities
{
    [Table("ContactInformation")]
    public class ContactInformationModel : IEntity
    {
        /// <summary>
        /// A null or 0 Id makes DxDatabase.SaveItem insert the record rather than update it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        [ForeignKey(typeof(ProfileModel))]
        public int ProfileId { get; set; }
        public string Fullname { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string DateOfBirth { get; set; }
        public Boolean MaritalStatus { get; set; }

        public ContactInformationModel()
        {
            Fullname = string.Empty;
            Email = string.Empty;
            Phone = string.Empty;
            Address = string.Empty;
        }

    }
}
