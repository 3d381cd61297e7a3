/*
 * Names the placeholders used to fill a resume template: string tags for each section's title,
 * list and item fields, plus image relationship ids for the section icons, the profile photo and
 * the signature. The image ids are the keys that RelationshipIDs.GetRelationshipID looks up per
 * template, and it turns them into the id a given template file actually uses. ProfileImageId
 * (rId1001) and SignatureImageId (rId1002) are keys in every template map there. The section image
 * ids rId5 to rId13 are keys only for the Modern green, Modern blue and Modern tan templates.
 */
using System;

namespace docxresumecreator.Constants
{
    public class DocxTagConstants
    {
        /// <summary>
        /// Each tag value equals its field name. All are const, so they can serve as switch case
        /// labels, and their values are copied into calling code at build time, so callers must be
        /// rebuilt after a change.
        /// </summary>
        public const string DesirePosition = "DesirePosition";

        //Profile image Id
        public const string ProfileImageId = "rId1001";
        //WorkExp image Id
        public const string WorkExpImageId = "rId5";

        //Project image Id
        public const string ProjectImageId = "rId6";

        //Skill image Id
        public const string SkillImageId = "rId7";

        //Language image Id
        public const string LanguageImageId = "rId8";

        //Interest image Id
        public const string InterestImageId = "rId9";

        //Achievement image Id
        public const string AchievementImageId = "rId10";

        //Reference image Id
        public const string ReferenceImageId = "rId11";

        //Declaration image Id
        public const string DeclarationImageId = "rId12";

        //Custom section image Id
        public const string CustomSectionImageId = "rId13";

        //Signature image Id
        public const string SignatureImageId = "rId1002";

        //Contact info section
        public const string ContactInfoTitle = "ContactInfoTitle";
        public const string FullName = "FullName";
        public const string EmailAddress = "EmailAddress";
        public const string PhoneNumber = "PhoneNumber";
        public const string Address = "Address";
        public const string DateOfBirth = "DateOfBirth";
        public const string MaritalStatus = "MaritalStatus";

        //Objective section
        public const string ObjectiveTitle = "ObjectiveTitle";
        public const string Objectives = "Objectives";


        //Work experience section
        public const string WorkExpTitle = "WorkExpTitle";
        /// <summary>
        /// Each list section pairs a *List tag with the item tags that follow it, such as
        /// CompanyName, Position, WorkDuration and JobDesc for work experience.
        /// </summary>
        public const string WorkExpList = "WorkExpList";

        public const string CompanyName = "CompanyName";
        public const string Position = "Position";
        public const string WorkDuration = "WorkDuration";
        public const string JobDesc = "JobDesc";

        //Projects section
        public const string ProjectTitle = "ProjectTitle";
        public const string ProjectList = "ProjectList";

        public const string ProjectName = "ProjectName";
        public const string ProjectDuration = "ProjectDuration";
        public const string Role = "Role";
        public const string TeamSize = "TeamSize";
        public const string ProjectDesc = "ProjectDesc";

        //Education section
        public const string EducationTitle = "EducationTitle";
        public const string EducationList = "EducationList";

        public const string Course = "Course";
        public const string EduOrganization = "EduOrganization";
        public const string Mark = "Mark";
        public const string LearningDuration = "LearningDuration";

        //Skill section
        public const string SkillTitle = "SkillTitle";
        public const string SkillList = "SkillList";

        public const string Skill = "Skill";
        public const string SkillDesc = "SkillDesc";

        //Language section
        public const string LanguageTitle = "LanguageTitle";
        public const string LanguageList = "LanguageList";

        public const string Language = "Language";
        public const string LanguageDesc = "LanguageDesc";

        //Interest section
        public const string InterestTitle = "InterestTitle";
        public const string InterestList = "InterestList";

        public const string Interest = "Interest";
        public const string InterestDesc = "InterestDesc";

        //Achievement section
        public const string AchievementTitle = "AchievementTitle";
        public const string AchievementList = "AchievementList";

        public const string Achievement = "Achievement";
        public const string AchievementDesc = "AchievementDesc";

        //Reference section
        public const string ReferenceTitle = "ReferenceTitle";
        public const string ReferenceList = "ReferenceList";

        public const string RefName = "RefName";
        public const string RefPosition = "RefPosition";
        public const string RefOrganization = "RefOrganization";
        public const string RefEmailAddress = "RefEmailAddress";
        public const string RefPhoneNumber = "RefPhoneNumber";

        //Declaration section
        public const string DeclarationTitle = "DeclarationTitle";

        /// <summary>
        /// Inside this class the simple name DateTime refers to the string constant declared here,
        /// so code added to the class must write System.DateTime to reach the framework type.
        /// </summary>
        public const string Declaration = "Declaration";
        public const string DateTime = "DateTime";
        public const string AddressTo = "AddressTo";
        public const string Body = "Body";

        //Custom section
        public const string CustomSectionTitle = "CustomSectionTitle";
        /// <summary>
        /// Custom sections use CustomSectionList for the list, CustomSection for a section's name,
        /// and CustomItem with CustomItemDesc for each entry.
        /// </summary>
        public const string CustomSectionList = "CustomSectionList";

        public const string CustomSection = "CustomSection";
        public const string CustomItem = "CustomItem";
        public const string CustomItemDesc = "CustomItemDesc";
    }
}
