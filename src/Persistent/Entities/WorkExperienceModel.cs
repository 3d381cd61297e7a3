/*
 * Stores one job in the WorkExperience table, tied to a ProfileModel by ProfileId, with company,
 * designation, dates and description as text plus a current-employment flag; the constructor
 * starts the five strings empty.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace docxresumecreator.Persistent.Entities
{
    [Table("WorkExperience")]
    public class WorkExperienceModel : IEntity
    {
        /// <summary>
        /// A null or 0 Id makes DxDatabase.SaveItem insert rather than update.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int? Id { get; set; }
        [ForeignKey(typeof(ProfileModel))]
        public int ProfileId { get; set; }
        public string CompanyName { get; set; }
        public string Designation { get; set; }
        public Boolean IsCurrentEmployed { get; set; }
        public string JoiningDate { get; set; }
        public string LeavingDate { get; set; }
        public string JobDescription { get; set; }

        public WorkExperienceModel()
        {
            CompanyName = string.Empty;
            Designation = string.Empty;
            JoiningDate = string.Empty;
            LeavingDate = string.Empty;
            JobDescription = string.Empty;
        }

    }
}
