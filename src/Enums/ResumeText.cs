/*
 * Named keys for fixed pieces of resume text, numbered from zero in declared order.
 */
namespace docxresumecreator.Enums
{
    public enum ResumeText
    {
        PresentTxt,
        MarriedTxt,
        SingleTxt,
        MarkTxt,
        TeamSizeTxt
    }
}
