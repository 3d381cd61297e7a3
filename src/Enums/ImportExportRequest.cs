/*
 * Lists the three import/export requests: importing JSON, exporting JSON and exporting a docx
 * file.
 */
namespace docxresumecreator.Enums
{
    public enum ImportExportRequest
    {
        ImportJsonFile,
        ExportJsonFile,
        ExportDocxFile
    }
}
