/*
 * Builds the template picker's list from a fixed array of template names. For each name,
 * MappingFileName supplies the display and preview file names for the current language, and
 * English is tried when that lookup gives no actual name. Every template carries the same cover
 * letter asset.
 */
using System.Collections.Generic;
using Android.Content;
using docxresumecreator.Constants;
using docxresumecreator.Data;
using docxresumecreator.Models;

namespace docxresumecreator.ViewModels
{
    public class TemplateViewModel
    {
        /// <summary>
        /// The asset every template's cover letter is made from.
        /// </summary>
        private const string CoverLetterTemplate = "cover letter.docx";

        /// <summary>
        /// The returned list keeps the order of this array.
        /// </summary>
        private static readonly string[] Templates =
        {
            TemplateNames.Professinal_yellow, TemplateNames.Creative_purple, TemplateNames.Creative_red,
            TemplateNames.Modern_blue, TemplateNames.Modern_dark_blue, TemplateNames.Modern_green,
            TemplateNames.Modern_tan, TemplateNames.Simple_brown, TemplateNames.Simple_orange,
            TemplateNames.Professinal_modern, TemplateNames.Professinal, TemplateNames.Organic_shapes
        };

        /// <summary>
        /// Every bundled template with its display and preview names in the context's language
        /// (English names for a language the mapping does not know).
        /// </summary>
        public List<TemplateModel> QueryAllTemplates(Context context)
        {
            // Configuration.Locale can be null, in which case the default locale's language code
            // is passed to the mapping.
            var language = (context.Resources.Configuration.Locale ?? Java.Util.Locale.Default).Language;
            var templates = new List<TemplateModel>();
            foreach (var template in Templates)
            {
                var mapping = MappingFileName.GetMapping(template, language);
                // A null ActualTempatePdfName means no mapping for this language; if the English
                // mapping lacks one too, the entry is still added with its null names.
                if (mapping.ActualTempatePdfName == null)
                {
                    mapping = MappingFileName.GetMapping(template, Constant.ENGLISH);
                }
                templates.Add(new TemplateModel
                {
                    TemplateName = template,
                    VirtualTempatePdfName = mapping.VirtualTempatePdfName,
                    ActualTempatePdfName = mapping.ActualTempatePdfName,
                    CoverLetter = CoverLetterTemplate
                });
            }
            return templates;
        }
    }
}
