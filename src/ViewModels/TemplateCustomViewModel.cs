/*
 * Builds the entries for the résumé section titles, pairing each title with its name resolved from
 * the given context's string resources. Every entry starts visible, and the changeable flag is
 * derived from the title alone.
 */
using System.Collections.Generic;
using Android.Content;
using docxresumecreator.Enums;
using docxresumecreator.Models;

namespace docxresumecreator.ViewModels
{
    public class TemplateCustomViewModel
    {
        /// <summary>
        /// One visible entry for each section title, named in the context's language. The generator
        /// never hides the contact information, objectives and education, so those cannot be changed.
        /// </summary>
        public List<SectionDisplayModel> QueryAllDefaultSections(Context context)
        {
            // Maps each title to the resource id of its display name; a title that has no pair
            // here gets no entry in the returned list.
            var names = new Dictionary<SectionTitle, int>
            {
                { SectionTitle.ContactInfoTitle, Resource.String.Text_Contact_Information },
                { SectionTitle.ObjectiveTitle, Resource.String.Text_CareerObjectives },
                { SectionTitle.WorkExpTitle, Resource.String.work_experience_txt },
                { SectionTitle.ProjectTitle, Resource.String.project_activity_title },
                { SectionTitle.EducationTitle, Resource.String.education_text },
                { SectionTitle.SkillTitle, Resource.String.skill_pageTitle },
                { SectionTitle.LanguageTitle, Resource.String.language_pageTitle },
                { SectionTitle.InterestTitle, Resource.String.interests_pageTitle },
                { SectionTitle.AchievementTitle, Resource.String.achievement_pageTitle },
                { SectionTitle.ReferenceTitle, Resource.String.PHResume },
                { SectionTitle.DeclarationTitle, Resource.String.title_declaration },
                { SectionTitle.CustomSectionTitle, Resource.String.section_additional_information }
            };

            var sections = new List<SectionDisplayModel>();
            foreach (var name in names)
            {
                // SectionName is resolved at call time, so the list reflects the context's current
                // language and must be rebuilt to show another language.
                sections.Add(new SectionDisplayModel
                {
                    SectionName = context.Resources.GetString(name.Value),
                    Title = name.Key,
                    IsVisible = true,
                    IsChangeable = name.Key != SectionTitle.ContactInfoTitle && name.Key != SectionTitle.ObjectiveTitle && name.Key != SectionTitle.EducationTitle
                });
            }
            return sections;
        }
    }
}
