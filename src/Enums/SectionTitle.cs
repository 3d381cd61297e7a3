/*
 * Names the resume section titles, from contact info through to a custom section, with implicit
 * values 0 to 11 in declared order.
 */
namespace docxresumecreator.Enums
{
    public enum SectionTitle
    {
        ContactInfoTitle,
        ObjectiveTitle,
        WorkExpTitle,
        ProjectTitle,
        EducationTitle,
        SkillTitle,
        LanguageTitle,
        InterestTitle,    
        AchievementTitle,
        ReferenceTitle,
        DeclarationTitle,
        CustomSectionTitle
    }
}
