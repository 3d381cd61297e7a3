/*
 * Stores one education entry in the Education table, tied to a ProfileModel by ProfileId. Start
 * and end dates are plain strings, the mark a double and IsPursuing a flag; the constructor starts
 * the four strings empty rather than null.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace docxresumecreator.Persistent.Entities
{
    [Table("Education")]
    public class EducationModel : IEntity
    {
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        [ForeignKey(typeof(ProfileModel))]
        public int ProfileId { get; set; }
        public string CourseDegree { get; set; }
        public string Organization { get; set; }
        public Double Mark { get; set; }
        public Boolean IsPursuing { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }

        public EducationModel()
        {
            CourseDegree = string.Empty;
            Organization = string.Empty;
            StartDate = string.Empty;
            EndDate = string.Empty;
        }


    }
}
