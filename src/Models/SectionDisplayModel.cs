/*
 * Describes one section's display: its name, its SectionTitle value, and visible and changeable
 * flags.
 */
using docxresumecreator.Enums;

namespace docxresumecreator.Models
{
    public class SectionDisplayModel
    {
        public string SectionName { get; set; }
        public bool IsChangeable { get; set; }
        public bool IsVisible { get; set; }
        public SectionTitle Title { get; set; }
    }
}
