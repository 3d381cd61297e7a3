/*
 * Lists the file names of the twelve resume templates, extension included; ten of them are keys in
 * RelationshipIDs, but Simple brown and Simple orange are not, so image id lookups for those two
 * return an empty string.
 */
namespace docxresumecreator.Constants
{
    public class TemplateNames
    {
        /// <summary>
        /// The Professinal field names are spelled differently from their values, which read
        /// Professional; comparisons go by the value.
        /// </summary>
        public const string Professinal_yellow = "Professional yellow.docx";
        public const string Creative_purple = "Creative purple.docx";
        public const string Creative_red = "Creative red.docx";
        public const string Modern_blue = "Modern blue.docx";
        public const string Modern_dark_blue = "Modern dark blue.docx";
        public const string Modern_green = "Modern green.docx";
        public const string Modern_tan = "Modern tan.docx";
        public const string Simple_brown = "Simple brown.docx";
        public const string Simple_orange = "Simple orange.docx";
        public const string Professinal_modern = "Professional modern.docx";
        public const string Professinal = "Professional.docx";
        public const string Organic_shapes = "Organic shapes.docx";
    }
}
