/*
 * Groups a template's name, its cover letter text, and virtual and actual template PDF names.
 */
using System;

namespace docxresumecreator.Models
{
    public class TemplateModel
    {
        public string CoverLetter { get; set; }
        public String TemplateName { get; set; }
        public String VirtualTempatePdfName { get; set; }
        public String ActualTempatePdfName { get; set; }
    }
}
