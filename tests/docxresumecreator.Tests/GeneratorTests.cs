/*
 * Tests résumé and cover-letter generation by storing a sample profile and checking the body text,
 * leftover content controls and image parts of the output. Sample stores the profile and reads it
 * back, Sections copies the default section list through JSON, and Generate fills either a bundled
 * asset or a hand-built template stream, rewinds it and reopens it read-only. The small XML
 * builders (Sdt, P, R, Table, Row) and Template let a test write its own template body with tagged
 * content controls. The last test works on real files in the résumé folder: listing, sort order,
 * size, clone, rename and delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using docxresumecreator.Enums;
using docxresumecreator.Models;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Services;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using Newtonsoft.Json;
using Xunit;
using Blip = DocumentFormat.OpenXml.Drawing.Blip;

namespace docxresumecreator.Tests
{
    /// <summary>
    /// The résumé and cover-letter generator on the English sample profile, driven as TemplateActivity
    /// drives it, the template and section lists, and the résumé folder jobs.
    /// </summary>
    public class GeneratorTests
    {
        /// <summary>
        /// Two byte arrays that differ only in their last three bytes, so a test can tell which
        /// image landed in which part.
        /// </summary>
        private static readonly byte[] Photo = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
        private static readonly byte[] Signature = { 0x89, 0x50, 0x4E, 0x47, 7, 8, 9 };

        /// <summary>
        /// Every helper and test takes assets, strings and locale from this application context.
        /// </summary>
        private static Context Ctx => Android.App.Application.Context;

        /// <summary>
        /// The sample with a photo and a signature, stored and read back with its children.
        /// </summary>
        private static ProfileModel Sample()
        {
            // The sample JSON is read from the test output's Assets folder on disk, not through
            // the app's asset manager.
            using (var reader = new StreamReader(Path.Combine(AppContext.BaseDirectory, "Assets", "Profile sample en.json")))
            {
                // The two images are set after loading, so they replace whatever the JSON holds.
                var profile = new ProfileStorageService().LoadFile(reader);
                profile.ProfileImage = Convert.ToBase64String(Photo);
                profile.SignatureImage = Convert.ToBase64String(Signature);
                // Inserting and then reading back gives the profile an Id and returns the children
                // as the database stores them; if Id stayed null, Id.Value would throw.
                new DatabaseRepositoryViewModel().InsertWithChildren(profile, true);
                return new ProfileViewModel().GetWithChildren(profile.Id.Value, true);
            }
        }

        /// <summary>
        /// The sections as TemplateCustomActivity hands them to TemplateActivity, through JSON.
        /// </summary>
        private static List<SectionDisplayModel> Sections()
        {
            // Deserializing creates new section objects on every call, so a test that flips
            // IsVisible leaves other tests' lists untouched.
            var json = JsonConvert.SerializeObject(new TemplateCustomViewModel().QueryAllDefaultSections(Ctx));
            return JsonConvert.DeserializeObject<List<SectionDisplayModel>>(json);
        }

        /// <summary>
        /// Generates from the bundled template of that name, or from the given template stream.
        /// </summary>
        private static WordprocessingDocument Generate(string template, ProfileModel profile, List<SectionDisplayModel> sections, MemoryStream stream = null)
        {
            // The fixed labels the generator receives; tests build expected text from the same
            // resources, e.g. the team size label + ": " + TeamSize.
            var resumeText = new Dictionary<ResumeText, string>
            {
                { ResumeText.PresentTxt, Ctx.GetString(Resource.String.present) },
                { ResumeText.MarriedTxt, Ctx.GetString(Resource.String.married) },
                { ResumeText.SingleTxt, Ctx.GetString(Resource.String.single) },
                { ResumeText.MarkTxt, Ctx.GetString(Resource.String.mark) },
                { ResumeText.TeamSizeTxt, Ctx.GetString(Resource.String.team_size) }
            };
            // When a test supplies its own template stream, it is filled instead of the asset,
            // while the template name is still passed to the generator.
            if (stream == null)
            {
                stream = new MemoryStream();
                Ctx.Assets.Open(template).CopyTo(stream);
            }
            // Sections are keyed by Title, so a duplicate Title would make ToDictionary throw; the
            // generator writes its result back into the same stream.
            new DocxGenerationService().GenerateDocxResume(stream, profile, sections.ToDictionary(s => s.Title), resumeText, template, Ctx);
            // Rewinds so the package is opened from its first byte.
            stream.Seek(0, SeekOrigin.Begin);
            // Opened read-only; the caller owns and disposes the returned document.
            return WordprocessingDocument.Open(stream, false);
        }

        /// <summary>
        /// InnerText joins all run texts without separators, so assertions look for substrings that
        /// may span several runs.
        /// </summary>
        private static string Text(WordprocessingDocument doc) => doc.MainDocumentPart.Document.Body.InnerText;

        /// <summary>
        /// A block content control whose tag names the field or section the generator fills or
        /// removes.
        /// </summary>
        private static string Sdt(string tag, string content) => "<w:sdt><w:sdtPr><w:tag w:val=\"" + tag + "\"/></w:sdtPr><w:sdtContent>" + content + "</w:sdtContent></w:sdt>";

        private static string P(string inner) => "<w:p>" + inner + "</w:p>";

        private static string R(string text) => "<w:r><w:t>" + text + "</w:t></w:r>";

        /// <summary>
        /// The grid always declares two columns; rows bring their own cells.
        /// </summary>
        private static string Table(params string[] rows) => "<w:tbl><w:tblPr/><w:tblGrid><w:gridCol/><w:gridCol/></w:tblGrid>" + string.Concat(rows) + "</w:tbl>";

        private static string Row(params string[] cells) => "<w:tr>" + string.Concat(cells.Select(c => "<w:tc>" + c + "</w:tc>")) + "</w:tr>";

        /// <summary>A template of its own, holding just this body.</summary>
        private static MemoryStream Template(string body)
        {
            var stream = new MemoryStream();
            using (var doc = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                // The root declares the w namespace so the raw w: prefixes in the body parse;
                // disposing the document at the end of the using block saves the package into the
                // stream.
                doc.AddMainDocumentPart().Document = new Document("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" + body + "</w:body></w:document>");
            }
            return stream;
        }

        private static void AssertHasLines(string text, params string[] values)
        {
            // Each value is split on '\n' and empty pieces are skipped, because multiline fields
            // come out as separate paragraphs with no newline in InnerText; "a\nb" checks "a" and
            // "b" separately, and a null value would throw.
            foreach (var line in values.SelectMany(v => v.Split('\n')).Where(l => l.Length > 0))
            {
                Assert.Contains(line, text);
            }
        }

        /// <summary>
        /// Copies a part's raw bytes, found by its relationship id in the main part.
        /// </summary>
        private static byte[] Image(WordprocessingDocument doc, string id)
        {
            using (var stream = doc.MainDocumentPart.GetPartById(id).GetStream())
            {
                var bytes = new MemoryStream();
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        /// <summary>
        /// Uses the Modern green template with every section visible and checks each profile field,
        /// section name and item, then the two images.
        /// </summary>
        [Fact]
        public void VisibleSectionsGetEveryItemAndTheImages()
        {
            var p = Sample();
            var sections = Sections();
            using (var doc = Generate("Modern green.docx", p, sections))
            {
                var text = Text(doc);
                var c = p.ContactInfo;
                // The sample's marital status is expected to appear as the single label.
                AssertHasLines(text, c.Fullname, p.DesirePosition, c.Email, c.Phone, c.Address, c.DateOfBirth, Ctx.GetString(Resource.String.single), p.CareerObjectives, p.Declaration);
                AssertHasLines(text, sections.Select(s => s.SectionName).ToArray());
                foreach (var w in p.WorkExperiences)
                {
                    AssertHasLines(text, w.CompanyName, w.Designation, w.JoiningDate + " - " + w.LeavingDate, w.JobDescription);
                }
                foreach (var x in p.ProjectList)
                {
                    AssertHasLines(text, x.ProjectTitle, x.Duration, x.Role, Ctx.GetString(Resource.String.team_size) + ": " + x.TeamSize, x.Description);
                }
                foreach (var e in p.EducationList)
                {
                    AssertHasLines(text, e.CourseDegree, e.Organization, e.StartDate + " - " + e.EndDate, Ctx.GetString(Resource.String.mark) + ": " + e.Mark);
                }
                foreach (var r in p.ReferenceList)
                {
                    AssertHasLines(text, r.FullName, r.Designation, r.Organization, r.PhoneNumber, r.EmailAddress);
                }
                // Pins the fixture: the sample holds five custom sections.
                Assert.Equal(5, p.SectionList.Count);
                foreach (var s in p.SectionList)
                {
                    AssertHasLines(text, s.Name);
                    AssertHasLines(text, s.EntryList.SelectMany(e => new[] { e.Title, e.Details }).ToArray());
                }
                // No content control may remain: each one was unwrapped or removed.
                Assert.Empty(doc.MainDocumentPart.Document.Descendants<SdtElement>());

                // Photo rId4 and signature rId14: the part holds just the profile's image, though
                // the template's image is larger.
                Assert.Equal(Photo, Image(doc, "rId4"));
                Assert.Equal(Signature, Image(doc, "rId14"));
            }
        }

        /// <summary>
        /// Null and the empty string both count as no photo.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void ProfileWithoutPhotoKeepsTheTemplatePhotoAndGetsItsSignature(string photo)
        {
            var p = Sample();
            p.ProfileImage = photo;
            byte[] templatePhoto;
            using (var asset = Ctx.Assets.Open("Modern green.docx"))
            using (var template = WordprocessingDocument.Open(asset, false))
            {
                // Reads the template's own photo bytes for comparison.
                templatePhoto = Image(template, "rId4");
            }
            using (var doc = Generate("Modern green.docx", p, Sections()))
            {
                Assert.Equal(templatePhoto, Image(doc, "rId4"));
                Assert.Equal(Signature, Image(doc, "rId14"));
            }
        }

        /// <summary>
        /// Each row gives a hidden section, the relationship id of its icon in Modern blue, and a
        /// sample string found only in that section.
        /// </summary>
        [Theory]
        [InlineData(SectionTitle.WorkExpTitle, "rId5", "Built and maintained")]
        [InlineData(SectionTitle.ProjectTitle, "rId6", "Online booking app")]
        [InlineData(SectionTitle.SkillTitle, "rId7", "Database design")]
        [InlineData(SectionTitle.LanguageTitle, "rId8", "Intermediate")]
        [InlineData(SectionTitle.InterestTitle, "rId9", "Weekend trips")]
        [InlineData(SectionTitle.AchievementTitle, "rId10", "Employee of the year")]
        [InlineData(SectionTitle.ReferenceTitle, "rId12", "John Brown")]
        [InlineData(SectionTitle.DeclarationTitle, "rId13", "I hereby declare")]
        [InlineData(SectionTitle.CustomSectionTitle, "rId11", "Code club mentor")]
        public void HiddenSectionLosesTitleIconAndList(SectionTitle title, string icon, string item)
        {
            var sections = Sections();
            var hidden = sections.Single(s => s.Title == title);
            // Only changeable sections can be hidden.
            Assert.True(hidden.IsChangeable);
            hidden.IsVisible = false;
            using (var doc = Generate("Modern blue.docx", Sample(), sections))
            {
                var text = Text(doc);
                Assert.DoesNotContain(hidden.SectionName, text);
                Assert.DoesNotContain(item, text);
                var blips = doc.MainDocumentPart.Document.Descendants<Blip>().Select(b => b.Embed.Value).ToList();
                Assert.DoesNotContain(icon, blips);
                // Ten images remain whichever section is hidden, so hiding one section drops that
                // section's icon and no other image.
                Assert.Equal(10, blips.Count);
            }
        }

        /// <summary>
        /// Hiding a title that sits in a table cell removes its row, and a table left with no rows
        /// goes too.
        /// </summary>
        [Fact]
        public void HiddenTitleInATableCellTakesItsRowAndALoneRowItsTable()
        {
            var sections = Sections();
            sections.Single(s => s.Title == SectionTitle.WorkExpTitle).IsVisible = false;
            sections.Single(s => s.Title == SectionTitle.SkillTitle).IsVisible = false;
            // Two rows: the first holds the hidden WorkExpTitle and the second the visible
            // ProjectTitle.
            var layout = Table(Row(P(R("left 1")), Sdt("WorkExpTitle", P(R("Work")))), Row(P(R("left 2")), Sdt("ProjectTitle", P(R("Projects")))));
            // A one-row table whose only title, SkillTitle, is hidden, so the whole table should
            // vanish.
            var header = Table(Row(P(R("icon")), Sdt("SkillTitle", P(R("Skills")))));
            // The trailing empty paragraph keeps the body from ending in a table.
            using (var doc = Generate("Two columns.docx", Sample(), sections, Template(layout + header + P(""))))
            {
                var table = doc.MainDocumentPart.Document.Body.Elements<Table>().Single();
                // Only the second row survives, and its control text "Projects" is replaced by the
                // project section's name.
                Assert.Equal("left 2" + sections.Single(s => s.Title == SectionTitle.ProjectTitle).SectionName, table.InnerText);
            }
        }

        [Fact]
        public void CustomSectionTableRowGetsEveryControlFilled()
        {
            var p = Sample();
            // One row template holding an item control and a description control around a literal
            // " - ".
            var row = Row(P(Sdt("CustomItem", R("Item")) + R(" - ") + Sdt("CustomItemDesc", R("Item desc"))));
            // List, then section, then a name paragraph plus the row table: the nesting the
            // generator expands for each custom section.
            var body = Sdt("CustomSectionList", Sdt("CustomSection", P(Sdt("CustomSectionName", R("Section name"))) + Table(row))) + P("");
            using (var doc = Generate("Custom table.docx", p, Sections(), Template(body)))
            {
                var custom = p.SectionList.Single(s => s.Name == "Volunteer work");
                var rows = doc.MainDocumentPart.Document.Body.Descendants<TableRow>().Select(r => r.InnerText);
                // Every row in the body must equal this section's entries, in order, each as
                // title, " - ", details.
                Assert.Equal(custom.EntryList.Select(e => e.Title + " - " + e.Details), rows);
                Assert.Empty(doc.MainDocumentPart.Document.Descendants<SdtElement>());
            }
        }

        [Fact]
        public void CoverLetterGetsContactDetailsDateAddresseeAndBody()
        {
            var p = Sample();
            // The cover letter asset of the first listed template.
            var template = new TemplateViewModel().QueryAllTemplates(Ctx)[0].CoverLetter;
            var stream = new MemoryStream();
            Ctx.Assets.Open(template).CopyTo(stream);
            // Cover letter generation takes only the contact info and the cover letter, with no
            // sections or labels.
            new DocxGenerationService().GenerateCoverLetter(stream, p.ContactInfo, p.CoverLetter);
            stream.Seek(0, SeekOrigin.Begin);
            using (var doc = WordprocessingDocument.Open(stream, false))
            {
                var c = p.ContactInfo;
                AssertHasLines(Text(doc), c.Fullname, c.Email, c.Phone, c.Address, p.CoverLetter.Date, p.CoverLetter.AddressTo, p.CoverLetter.Body);
                Assert.Empty(doc.MainDocumentPart.Document.Descendants<SdtElement>());
            }
        }

        [Fact]
        public void EveryTemplateGeneratesAndNamesFollowTheLanguage()
        {
            var p = Sample();
            var templates = new TemplateViewModel().QueryAllTemplates(Ctx);
            // Twelve distinct template file names.
            Assert.Equal(12, templates.Select(t => t.TemplateName).Distinct().Count());
            // In English the shown name equals the file name, and the preview PDF carries the "
            // en" suffix.
            Assert.Contains(templates, t => t.TemplateName == "Modern blue.docx" && t.VirtualTempatePdfName == "Modern blue.docx" && t.ActualTempatePdfName == "Modern blue en.pdf");
            foreach (var t in templates)
            {
                // Opening and disposing only checks that the preview PDF asset exists; Open throws
                // if it does not.
                Ctx.Assets.Open(t.ActualTempatePdfName).Dispose();
                using (var doc = Generate(t.TemplateName, p, Sections()))
                {
                    Assert.Contains(p.ContactInfo.Fullname, Text(doc));
                    Assert.Empty(doc.MainDocumentPart.Document.Descendants<SdtElement>());
                }
            }

            var localeManager = new LocaleManager(Ctx);
            // Switches to French; the finally block restores English so later tests see English
            // names.
            localeManager.SetNewLocale(Ctx, "fr");
            try
            {
                // SetLocale returns a context for the stored locale, and the template list is
                // built from that context.
                var french = new TemplateViewModel().QueryAllTemplates(localeManager.SetLocale(Ctx));
                Assert.Contains(french, t => t.TemplateName == "Modern blue.docx" && t.VirtualTempatePdfName == "Bleu moderne.docx" && t.ActualTempatePdfName == "Modern blue fr.pdf");
            }
            finally
            {
                localeManager.SetNewLocale(Ctx, "en");
            }
        }

        [Fact]
        public void ResumeFolderJobsChangeTheFiles()
        {
            var vm = new ResumeViewModel();
            var dir = Utils.GetResumeDirectory();
            // Starts with no résumé folder, which must list as empty.
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Assert.Empty(vm.QueryAllResumes(-1));

            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "first.docx"), new byte[3000]);
            // The pause gives the two files different write times, so the time sort is
            // predictable.
            System.Threading.Thread.Sleep(50);
            File.WriteAllText(Path.Combine(dir, "second.docx"), "x");
            // Sort 0 puts the newer file first; sort 1 lists first.docx before second.docx.
            Assert.Equal(new[] { "second.docx", "first.docx" }, vm.QueryAllResumes(0).Select(f => f.FileName));
            Assert.Equal(new[] { "first.docx", "second.docx" }, vm.QueryAllResumes(1).Select(f => f.FileName));
            // A 3000-byte file reports a size of 3.
            Assert.Equal(3, vm.QueryAllResumes(1)[0].FileSize);

            // Clone and Rename take bare file names, while Delete takes a full path.
            vm.Clone("first.docx", "copy.docx");
            vm.Rename("second.docx", "renamed.docx");
            vm.Delete(Path.Combine(dir, "first.docx"));
            var files = vm.QueryAllResumes(1);
            Assert.Equal(new[] { "copy.docx", "renamed.docx" }, files.Select(f => f.FileName).OrderBy(n => n));
            // The copy keeps all 3000 bytes of its source.
            Assert.Equal(3000, new FileInfo(files.Single(f => f.FileName == "copy.docx").FilePath).Length);
        }
    }
}
