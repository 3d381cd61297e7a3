/*
 * Stores one project in the Project table, tied to a ProfileModel by ProfileId, with title,
 * duration, role, team size and description. The constructor starts the four strings empty rather
 * than null, and TeamSize starts at 0.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Security.Cryptography;

namespace docxresumecreator.Persistent.Entities
{
    [Table("Project")]
    public class ProjectModel : IEntity
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        [ForeignKey(typeof(ProfileModel))]
        public int ProfileId { get; set; }
        public string ProjectTitle { get; set; }
        public string Duration { get; set; }
        public string Role { get; set; }
        public int TeamSize { get; set; }
        public string Description { get; set; }

        public ProjectModel()
        {
            Description = string.Empty;
            Duration = string.Empty;
            ProjectTitle = string.Empty;
            Role = string.Empty;
        }
    }
}
