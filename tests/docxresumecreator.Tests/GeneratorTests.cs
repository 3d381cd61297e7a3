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
        private static readonly byte[] Photo = { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 };
        private static readonly byte[] Signature = { 0x89, 0x50, 0x4E, 0x47, 7, 8, 9 };

        private static Context Ctx => Android.App.Application.Context;

        /// <summary>
        /// The sample with a photo and a signature, stored and read back with its children.
        /// </summary>
        private static ProfileModel Sample()
        {
            using (var reader = new StreamReader(Path.Combine(AppContext.BaseDirectory, "Assets", "Profile sample en.json")))
            {
                var profile = new ProfileStorageService().LoadFile(reader);
                profile.ProfileImage = Convert.ToBase64String(Photo);
                profile.SignatureImage = Convert.ToBase64String(Signature);
                new DatabaseRepositoryViewModel().InsertWithChildren(profile, true);
                return new ProfileViewModel().GetWithChildren(profile.Id.Value, true);
            }
        }

        /// <summary>
        /// The sections as TemplateCustomActivity hands them to TemplateActivity, through JSON.
        /// </summary>
        private static List<SectionDisplayModel> Sections()
        {
            var json = JsonConvert.SerializeObject(new TemplateCustomViewModel().QueryAllDefaultSections(Ctx));
            return JsonConvert.DeserializeObject<List<SectionDisplayModel>>(json);
        }

        private static WordprocessingDocument Generate(string template, ProfileModel profile, List<SectionDisplayModel> sections)
        {
            var resumeText = new Dictionary<ResumeText, string>
            {
                { ResumeText.PresentTxt, Ctx.GetString(Resource.String.present) },
                { ResumeText.MarriedTxt, Ctx.GetString(Resource.String.married) },
                { ResumeText.SingleTxt, Ctx.GetString(Resource.String.single) },
                { ResumeText.MarkTxt, Ctx.GetString(Resource.String.mark) },
                { ResumeText.TeamSizeTxt, Ctx.GetString(Resource.String.team_size) }
            };
            var stream = new MemoryStream();
            Ctx.Assets.Open(template).CopyTo(stream);
            new DocxGenerationService().GenerateDocxResume(stream, profile, sections.ToDictionary(s => s.Title), resumeText, template, Ctx);
            stream.Seek(0, SeekOrigin.Begin);
            return WordprocessingDocument.Open(stream, false);
        }

        private static string Text(WordprocessingDocument doc) => doc.MainDocumentPart.Document.Body.InnerText;

        private static void AssertHasLines(string text, params string[] values)
        {
            foreach (var line in values.SelectMany(v => v.Split('\n')).Where(l => l.Length > 0))
            {
                Assert.Contains(line, text);
            }
        }

        private static byte[] Image(WordprocessingDocument doc, string id)
        {
            using (var stream = doc.MainDocumentPart.GetPartById(id).GetStream())
            {
                var bytes = new MemoryStream();
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        [Fact]
        public void VisibleSectionsGetEveryItemAndTheImages()
        {
            var p = Sample();
            var sections = Sections();
            using (var doc = Generate("Modern green.docx", p, sections))
            {
                var text = Text(doc);
                var c = p.ContactInfo;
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
                Assert.Equal(5, p.SectionList.Count);
                foreach (var s in p.SectionList)
                {
                    AssertHasLines(text, s.Name);
                    AssertHasLines(text, s.EntryList.SelectMany(e => new[] { e.Title, e.Details }).ToArray());
                }
                Assert.Empty(doc.MainDocumentPart.Document.Descendants<SdtElement>());

                // Photo rId4 and signature rId14: the part starts with the profile's image.
                Assert.Equal(Photo, Image(doc, "rId4").Take(Photo.Length));
                Assert.Equal(Signature, Image(doc, "rId14").Take(Signature.Length));
            }
        }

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
            Assert.True(hidden.IsChangeable);
            hidden.IsVisible = false;
            using (var doc = Generate("Modern blue.docx", Sample(), sections))
            {
                var text = Text(doc);
                Assert.DoesNotContain(hidden.SectionName, text);
                Assert.DoesNotContain(item, text);
                var blips = doc.MainDocumentPart.Document.Descendants<Blip>().Select(b => b.Embed.Value).ToList();
                Assert.DoesNotContain(icon, blips);
                Assert.Equal(10, blips.Count);
            }
        }

        [Fact]
        public void CoverLetterGetsContactDetailsDateAddresseeAndBody()
        {
            var p = Sample();
            var template = new TemplateViewModel().QueryAllTemplates(Ctx)[0].CoverLetter;
            var stream = new MemoryStream();
            Ctx.Assets.Open(template).CopyTo(stream);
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
            Assert.Equal(12, templates.Select(t => t.TemplateName).Distinct().Count());
            Assert.Contains(templates, t => t.TemplateName == "Modern blue.docx" && t.VirtualTempatePdfName == "Modern blue.docx" && t.ActualTempatePdfName == "Modern blue en.pdf");
            foreach (var t in templates)
            {
                Ctx.Assets.Open(t.ActualTempatePdfName).Dispose();
                using (var doc = Generate(t.TemplateName, p, Sections()))
                {
                    Assert.Contains(p.ContactInfo.Fullname, Text(doc));
                    Assert.Empty(doc.MainDocumentPart.Document.Descendants<SdtElement>());
                }
            }

            var localeManager = new LocaleManager(Ctx);
            localeManager.SetNewLocale(Ctx, "fr");
            try
            {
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
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
            Assert.Empty(vm.QueryAllResumes(-1));

            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "first.docx"), new byte[3000]);
            System.Threading.Thread.Sleep(50);
            File.WriteAllText(Path.Combine(dir, "second.docx"), "x");
            Assert.Equal(new[] { "second.docx", "first.docx" }, vm.QueryAllResumes(0).Select(f => f.FileName));
            Assert.Equal(new[] { "first.docx", "second.docx" }, vm.QueryAllResumes(1).Select(f => f.FileName));
            Assert.Equal(3, vm.QueryAllResumes(1)[0].FileSize);

            vm.Clone("first.docx", "copy.docx");
            vm.Rename("second.docx", "renamed.docx");
            vm.Delete(Path.Combine(dir, "first.docx"));
            var files = vm.QueryAllResumes(1);
            Assert.Equal(new[] { "copy.docx", "renamed.docx" }, files.Select(f => f.FileName).OrderBy(n => n));
            Assert.Equal(3000, new FileInfo(files.Single(f => f.FileName == "copy.docx").FilePath).Length);
        }
    }
}
