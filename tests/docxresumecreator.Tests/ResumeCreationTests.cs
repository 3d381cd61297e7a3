/*
 * Drives résumé creation on the phone, then reads the produced .docx files with the Open XML SDK
 * to check their text. AddProfile puts a profile in the shared database: either the English sample
 * with a distinct full name, or a bare one with only a name and position. OpenNameDialog walks
 * from the profile list through the section ticks and the template list to the name dialog. Row
 * locates a list row by the quoted text its view shows, and Text returns a document body's plain
 * text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Device;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Services;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using DocumentFormat.OpenXml.Packaging;
using Xunit;

namespace docxresumecreator.Tests
{
    /// <summary>
    /// Templates from the home screen and a résumé made from a profile, through the screens.
    /// </summary>
    public class ResumeCreationTests
    {
        /// <summary>A profile of its own in the shared database: the English sample, or a bare one.</summary>
        private static void AddProfile(string name, bool complete)
        {
            // A bare profile has no contact details, which the refusal test relies on.
            var profile = new ProfileModel { ProfileName = name, DesirePosition = "Tester" };
            if (complete)
            {
                using (var reader = new StreamReader(Path.Combine(AppContext.BaseDirectory, "Assets", "Profile sample en.json")))
                {
                    profile = new ProfileStorageService().LoadFile(reader);
                }
                profile.ProfileName = name;
                // Deriving the full name from the profile name lets text in a résumé be traced
                // back to this profile.
                profile.ContactInfo.Fullname = name + " Person";
            }
            new DatabaseRepositoryViewModel().InsertWithChildren(profile, true);
        }

        /// <summary>The row of the list where the view with this id shows this text.</summary>
        internal static int Row(string screen, string id, string text)
        {
            // Each match captures the quoted text after #id, so #id_profile_name "Creation flow"
            // yields Creation flow; its index among the matches is the row.
            var rows = Regex.Matches(screen, "#" + id + " \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToList();
            Assert.Contains(text, rows);
            return rows.IndexOf(text);
        }

        private static string Text(string path)
        {
            using (var doc = WordprocessingDocument.Open(path, false))
            {
                // InnerText joins the body's text without paragraph breaks, which is enough for
                // Contains checks.
                return doc.MainDocumentPart.Document.Body.InnerText;
            }
        }

        /// <summary>From the profile list to the résumé-name dialog over the templates (Modern blue).</summary>
        private static void OpenNameDialog(Phone phone, string profile, params int[] untick)
        {
            var list = phone.Run("tap profile_btn");
            Assert.StartsWith("activity: TemplateCustomActivity", phone.Run("tap id_create_cv_btn " + Row(list, "id_profile_name", profile)));
            foreach (var row in untick)
            {
                // Each given row's isVisibleChkBx is toggled, so a ticked section becomes
                // unticked.
                phone.Run("check isVisibleChkBx " + row);
            }
            var templates = phone.Run("tap save_and_move");
            Assert.StartsWith("activity: TemplateActivity", templates);
            // Opened from a profile, the Select buttons are visible, unlike the list reached from
            // home; selectBtn 3 picks the fourth template.
            Assert.DoesNotContain("\"Select\" gone", templates);
            Assert.StartsWith("activity: ResumeCreationDialogActivity", phone.Run("tap selectBtn 3"));
        }

        [Fact]
        public void TemplatesShowNamesInTheAppLanguageAndThePreview()
        {
            using (var phone = Phone.Start(Path.Combine(TestSetup.DataDir, "templates-fr")))
            {
                // After item 6 in the first-launch list, template names must show in French.
                phone.Run("item 6");
                var list = phone.Run("tap template_btn");
                Assert.Equal(12, Regex.Matches(list, "#templateName ").Count);
                Assert.Contains("#templateName \"Bleu moderne.docx\"", list);
                Assert.Contains("Button #selectBtn \"Select\" gone", list);

                // Tapping row 3 opens a viewer that shows that template's French preview PDF.
                var viewer = phone.Run("tap templateLinearLayout 3");
                Assert.StartsWith("activity: TemplateViewerActivity", viewer);
                Assert.Contains("PdfView #templateViewer pdf=\"Modern blue fr.pdf\"", viewer);
            }
        }

        [Fact]
        public void ResumeFromProfileRowLeavesOutUntickedSectionsAndAddsCoverLetter()
        {
            AddProfile("Creation flow", true);
            using (var phone = TestSetup.Home("create-flow"))
            {
                // Rows 3 and 7 are unticked; the checks below expect Projects and Interests to be
                // absent from the résumé.
                OpenNameDialog(phone, "Creation flow", 3, 7);
                phone.Run("type activity_resume_creation_name_edit Flow CV");
                // Ticking the checkbox also makes a cover letter, written beside the résumé as
                // "<name> - Cover letter.docx".
                phone.Run("check activity_resume_creation_checkbox");
                var resumes = phone.Run("tap activity_resume_creation_btn_ok");

                Assert.StartsWith("activity: ResumeActivity", resumes);
                Assert.Contains("\"Flow CV.docx\"", resumes);
                Assert.Contains("\"Flow CV - Cover letter.docx\"", resumes);
                var dir = Utils.GetResumeDirectory();
                var resume = Text(Path.Combine(dir, "Flow CV.docx"));
                Assert.Contains("Creation flow Person", resume);
                Assert.Contains("Example Software Ltd.", resume);
                Assert.Contains("Skills", resume);
                Assert.Contains("Volunteer work", resume);
                Assert.DoesNotContain("Projects", resume);
                Assert.DoesNotContain("Online booking app", resume);
                Assert.DoesNotContain("Interests", resume);
                Assert.DoesNotContain("Hiking", resume);
                var letter = Text(Path.Combine(dir, "Flow CV - Cover letter.docx"));
                Assert.Contains("Hiring Manager, Example Tech Inc.", letter);
                Assert.Contains("Creation flow Person", letter);
            }
        }

        [Fact]
        public void SectionTicksStayWhenComingBackFromTheTemplates()
        {
            AddProfile("Creation ticks", true);
            using (var phone = TestSetup.Home("create-ticks"))
            {
                var list = phone.Run("tap profile_btn");
                phone.Run("tap id_create_cv_btn " + Row(list, "id_profile_name", "Creation ticks"));
                // Toggling row 3 must show it unticked; after going to the templates and back,
                // exactly one box may still be unticked.
                Assert.Contains("CheckBox #isVisibleChkBx [ ]", phone.Run("check isVisibleChkBx 3"));
                phone.Run("tap save_and_move");
                var sections = phone.Run("back");
                Assert.StartsWith("activity: TemplateCustomActivity", sections);
                Assert.Single(Regex.Matches(sections, "CheckBox #isVisibleChkBx \\[ \\]"));
            }
        }

        [Fact]
        public void ProfileWithoutContactDetailsIsRefusedWithTheAlert()
        {
            AddProfile("Bare creation", false);
            using (var phone = TestSetup.Home("create-refused"))
            {
                var list = phone.Run("tap profile_btn");
                var screen = phone.Run("tap id_create_cv_btn " + Row(list, "id_profile_name", "Bare creation"));
                // Creation is refused on the list itself, with a message naming Contact
                // Information as missing.
                Assert.StartsWith("activity: ProfileActivity", screen);
                Assert.Contains("message: Some information is missing: Contact Information", screen);
            }
        }

        [Fact]
        public void NameDialogRefusesEmptyAndExistingNamesAndAnExistingCoverLetter()
        {
            AddProfile("Creation names", true);
            using (var phone = TestSetup.Home("create-names"))
            {
                // Files placed in the résumé directory beforehand; the typed name "taken" must be
                // refused against Taken.docx.
                var dir = Utils.GetResumeDirectory();
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "Taken.docx"), "old");
                File.WriteAllText(Path.Combine(dir, "Letter - Cover letter.docx"), "old letter");
                OpenNameDialog(phone, "Creation names");

                Assert.Contains("error=\"This field cannot be empty.\"", phone.Run("tap activity_resume_creation_btn_ok"));
                phone.Run("type activity_resume_creation_name_edit taken");
                Assert.Contains("error=\"A file with this name already exists.\"", phone.Run("tap activity_resume_creation_btn_ok"));
                phone.Run("type activity_resume_creation_name_edit Letter");
                phone.Run("check activity_resume_creation_checkbox");
                // With the cover letter ticked, "Letter" is refused because Letter - Cover
                // letter.docx exists.
                Assert.Contains("error=\"A cover letter with this name already exists.\"", phone.Run("tap activity_resume_creation_btn_ok"));

                // Unticking the cover letter lets "Letter" through; only the résumé is written,
                // and both old files keep their text.
                phone.Run("check activity_resume_creation_checkbox");
                Assert.StartsWith("activity: ResumeActivity", phone.Run("tap activity_resume_creation_btn_ok"));
                Assert.Contains("Creation names Person", Text(Path.Combine(dir, "Letter.docx")));
                Assert.Equal("old letter", File.ReadAllText(Path.Combine(dir, "Letter - Cover letter.docx")));
                Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "Taken.docx")));
            }
        }
    }
}
