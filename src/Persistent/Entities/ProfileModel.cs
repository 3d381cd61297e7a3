using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace docxresumecreator.Persistent.Entities
{
    /// <summary>
    /// Root of the résumé tree; every child table points back to it through ProfileId.
    /// </summary>
    [Table("Profile")]
    public class ProfileModel : IEntity
    {
        private string url = null;
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        public Guid Uuid { get; set; }
        /// <summary>
        /// The setter appends a backslash and "{Uuid}.json" to the value it receives. For example,
        /// setting "dir" with a Uuid of 1234… stores "dir\1234….json". A value already ending in
        /// ".json" is a stored full path (read back from the database or JSON) and is kept as it is.
        /// </summary>
        public String Url
        {
            get { return url; }
            set
            {
                // Uuid must be set before Url, otherwise the path uses the Uuid in place at that
                // moment; when JSON is deserialized, the order of the properties decides this.
                url = value != null && value.EndsWith(".json") ? value : value + string.Format("\\{0}.json", Uuid);
            }
        }
        [NotNull]
        [MaxLength(150)]
        public string ProfileName { get; set; }
        public string DesirePosition { get; set; }
        public string Declaration { get; set; }
        /// <summary>
        /// This attribute comes from a different SQLite namespace than the other attributes in this
        /// file.
        /// </summary>
        [SQLite.Net.Attributes.Default(true, "")]
        public string ProfileImage { get; set; }
        public string SignatureImage { get; set; }
        public string CareerObjectives { get; set; }
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public ContactInformationModel ContactInfo { get; set; }
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<WorkExperienceModel> WorkExperiences { get; set; } = null;
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<ProjectModel> ProjectList { get; set; } = null;
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<EducationModel> EducationList { get; set; } = null;
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<SectionModel> SectionList { get; set; } = null;
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<ReferenceModel> ReferenceList { get; set; } = null;
        /// <summary>
        /// CascadeOperation.All lets insert, read and delete calls made with children reach this
        /// child too.
        /// </summary>
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public CoverLetterModel CoverLetter { get; set; } = null;

        public ProfileModel()
        {
            // A new Uuid is made for every instance, including ones created during
            // deserialization.
            Uuid = Guid.NewGuid();
            ProfileName = string.Empty;
            DesirePosition = string.Empty;
            Declaration = string.Empty;
            ProfileImage = string.Empty;
            SignatureImage = string.Empty;
            CareerObjectives = string.Empty;
        }


    }
}
