/*
 * Drives the app's editor screens through the in-process Phone, one text command per step. Each
 * test checks both the printed screen and the rows that DatabaseRepository returns. Each test
 * starts its own phone through TestSetup.Home under its own name and creates a uniquely named
 * profile with NewProfile. That keeps the lookups by profile name and ProfileId to exactly its
 * rows. PromptStays checks the leave prompt and FillContact fills the contact form. In the
 * failing-save tests, TestSetup.FailOnFullDisk is called before the phone starts.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Device;
using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;
using Xunit;

namespace docxresumecreator.Tests
{
    /// <summary>
    /// Contact information, career objectives, declaration and cover letter: load, edit, and the
    /// save / don't save / cancel prompt on leaving (also closed with Back); the refused résumé.
    /// </summary>
    public class EditorTests
    {
        /// <summary>Creates a profile on the list screen, opens its details and returns its id.</summary>
        private static int NewProfile(Phone phone, string name)
        {
            // Opens the profile list, adds a profile through the toolbar and fills the dialog
            // before confirming it.
            phone.Run("tap profile_btn");
            phone.Run("menu toolbar_add");
            phone.Run("type profile_name " + name);
            phone.Run("type profile_job Tester");
            var row = -1;
            // The list prints each row as an index line such as "  [1]", followed by its views.
            // The last index seen before the line with the new name is that profile's row. For
            // example, the lines "  [0]", "#id_profile_name "Other"", "  [1]", "#id_profile_name
            // "Contact8"" give row 1.
            foreach (var line in phone.Run("tap profile_dialog_yes_button").Split('\n'))
            {
                // The \s*$ also takes up a '\r' left over when a "\r\n" screen is split on '\n'.
                var m = Regex.Match(line, @"^\s+\[(\d+)\]\s*$");
                if (m.Success)
                {
                    row = int.Parse(m.Groups[1].Value);
                }
                if (line.Contains("#id_profile_name \"" + name + "\""))
                {
                    break;
                }
            }
            // With no index line, row stays -1. Find then reports no view, so the screen begins
            // with "error:" and StartsWith fails.
            Assert.StartsWith("activity: ProfileDetailActivity", phone.Run("tap id_layout_profile " + row));
            // Single throws unless exactly one profile has this name, which is why every test
            // passes its own name.
            return DatabaseRepository.GetItems<ProfileModel>().Single(p => p.ProfileName == name).Id.Value;
        }

        /// <summary>
        /// SingleOrDefault gives null while nothing is saved for the profile; the tests assert this
        /// after Don't save or Cancel.
        /// </summary>
        private static ContactInformationModel Contact(int id) =>
            DatabaseRepository.GetItems<ContactInformationModel>().SingleOrDefault(c => c.ProfileId == id);

        private static CoverLetterModel Letter(int id) =>
            DatabaseRepository.GetItems<CoverLetterModel>().SingleOrDefault(c => c.ProfileId == id);

        private static ProfileModel Profile(int id) =>
            DatabaseRepository.GetItems<ProfileModel>().Single(p => p.Id == id);

        /// <summary>Cancel and Back on the prompt stay with the edits; nothing crashes.</summary>
        private static void PromptStays(Phone phone, string leave, string screen, string text)
        {
            // The leave action must raise the prompt, and Cancel must return to the screen. Back
            // on the screen must raise the prompt again, and Back on the prompt must close it like
            // Cancel. The final screen must show no crash and still hold the edited text.
            Assert.Contains("YesNoCancelDialogActivity", phone.Run(leave));
            Assert.StartsWith("activity: " + screen, phone.Run("tap button_cancel"));
            Assert.Contains("YesNoCancelDialogActivity", phone.Run("back"));
            var back = phone.Run("back");
            Assert.StartsWith("activity: " + screen, back);
            Assert.DoesNotContain("crash", back);
            Assert.Contains(text, back);
        }

        private static void FillContact(Phone phone, string phoneNumber)
        {
            phone.Run("type FullNameEd Ann Example");
            phone.Run("type EmailAddressEd ann@example.org");
            // A null number leaves the phone field empty; the refused-résumé test uses this for a
            // contact without a phone.
            if (phoneNumber != null)
            {
                phone.Run("type PhoneEd " + phoneNumber);
            }
        }

        [Fact]
        public void ContactInformationAsksOnLeavingAndSavesOnNext()
        {
            using var phone = TestSetup.Home("contact");
            var id = NewProfile(phone, "Contact8");
            phone.Run("tap SectionContactInformationId");
            FillContact(phone, "555-0108");
            phone.Run("type AddressEd Main Street 8");
            // Tapping the field opens the date picker. Without it, the date command answers "no
            // date picker open". The picked 1990-08-09 shows as "09/08/1990", day first.
            phone.Run("tap DateOfBirthEd");
            Assert.Contains("\"09/08/1990\"", phone.Run("date 1990-08-09"));
            phone.Run("check MaritalStatusEd");
            PromptStays(phone, "menu home", "ContactInformationActivity", "\"Ann Example\"");
            // Nothing is stored when the prompt was only cancelled or closed with Back.
            Assert.Null(Contact(id));

            phone.Run("menu home");
            // Don't save goes to the details screen and stores nothing, and reopening the form
            // shows it empty again.
            Assert.StartsWith("activity: ProfileDetailActivity", phone.Run("tap button_no"));
            Assert.Null(Contact(id));
            Assert.Contains("#FullNameEd \"\"", phone.Run("tap SectionContactInformationId"));

            FillContact(phone, "555-0108");
            phone.Run("type AddressEd Main Street 8");
            phone.Run("tap DateOfBirthEd");
            phone.Run("date 1990-08-09");
            phone.Run("check MaritalStatusEd");
            phone.Run("menu action_work_experience");
            // Yes on leaving through action_work_experience stores the contact; the test expects
            // CareerObjectivesActivity to come next.
            Assert.StartsWith("activity: CareerObjectivesActivity", phone.Run("tap button_yes"));
            var c = Contact(id);
            // The date of birth is stored as the same day-first text that the field showed.
            Assert.Equal(new[] { "Ann Example", "ann@example.org", "555-0108", "Main Street 8", "09/08/1990" },
                new[] { c.Fullname, c.Email, c.Phone, c.Address, c.DateOfBirth });
            Assert.True(c.MaritalStatus);
        }

        [Fact]
        public void CareerObjectivesSampleFillsTextAndPromptSavesOrNot()
        {
            using var phone = TestSetup.Home("career");
            var id = NewProfile(phone, "Career8");
            phone.Run("tap SectionCareerObjectiveId");
            phone.Run("tap browseBtn");
            // The expected text is read from the app's own string array; index 1 is the entry that
            // "item 1" picks.
            var sample = Android.StandIn.Host.Top.Resources.GetStringArray(Resource.Array.CareerObjectives)[1];
            Assert.Contains("\"" + sample + "\"", phone.Run("item 1"));
            PromptStays(phone, "menu home", "CareerObjectivesActivity", sample);

            phone.Run("menu action_profile_detail");
            Assert.StartsWith("activity: ProfileDetailActivity", phone.Run("tap button_no"));
            // Don't save leaves CareerObjectives null or empty.
            Assert.True(string.IsNullOrEmpty(Profile(id).CareerObjectives));

            phone.Run("tap SectionCareerObjectiveId");
            phone.Run("type careerObjectivesEd Lead a small team");
            phone.Run("menu action_work_experience");
            Assert.StartsWith("activity: WorkExperienceActivity", phone.Run("tap button_yes"));
            Assert.Equal("Lead a small team", Profile(id).CareerObjectives);
        }

        [Fact]
        public void DeclarationSampleFillsTextAndPromptSavesOrNot()
        {
            using var phone = TestSetup.Home("declaration");
            var id = NewProfile(phone, "Declaration8");
            phone.Run("tap SectionDeclarationId");
            phone.Run("tap declaration_sample_btn");
            // Index 2 of the declaration array is the entry that "item 2" picks.
            var sample = Android.StandIn.Host.Top.Resources.GetStringArray(Resource.Array.declaration)[2];
            Assert.Contains("\"" + sample + "\"", phone.Run("item 2"));
            // Here the way out is menu_profile, and its prompt must act as the home button's does.
            PromptStays(phone, "menu menu_profile", "DeclarationActivity", sample);

            phone.Run("menu menu_profile");
            Assert.StartsWith("activity: ProfileDetailActivity", phone.Run("tap button_no"));
            Assert.True(string.IsNullOrEmpty(Profile(id).Declaration));

            phone.Run("tap SectionDeclarationId");
            phone.Run("type declaration_ed All of this is true");
            phone.Run("menu menu_photosignature");
            Assert.StartsWith("activity: PhotoSignatureActivity", phone.Run("tap button_yes"));
            Assert.Equal("All of this is true", Profile(id).Declaration);
        }

        [Fact]
        public void CoverLetterPromptSavesOrNotAndCreateResumeOpensSections()
        {
            using var phone = TestSetup.Home("letter");
            var id = NewProfile(phone, "Letter8");
            phone.Run("tap SectionContactInformationId");
            // Contact information with a phone is saved first. Without it, Create Resume shows the
            // refusal alert instead of the prompt, as CreateResumeIsRefusedWithoutFullContact
            // checks.
            FillContact(phone, "555-0100");
            phone.Run("menu home");
            phone.Run("tap button_yes");

            phone.Run("tap SectionCoverLetterId");
            phone.Run("tap coverletter_date_ed");
            // 2024-05-06 is shown as "06/05/2024", day first.
            Assert.Contains("\"06/05/2024\"", phone.Run("date 2024-05-06"));
            phone.Run("type coverletter_addressto_ed Dear Acme");
            phone.Run("tap coverletter_browse_sample_btn");
            var sample = Android.StandIn.Host.Top.Resources.GetStringArray(Resource.Array.selectionType)[0];
            Assert.Contains("\"" + sample + "\"", phone.Run("item 0"));
            PromptStays(phone, "menu home", "CoverLetterActivity", "\"Dear Acme\"");

            phone.Run("menu menu_profile");
            Assert.StartsWith("activity: ProfileDetailActivity", phone.Run("tap button_no"));
            Assert.Null(Letter(id));

            phone.Run("tap SectionCoverLetterId");
            phone.Run("type coverletter_addressto_ed Dear Acme");
            // The Create Resume button also counts as leaving and must raise the same prompt.
            PromptStays(phone, "tap coverletter_create_resumme_btn", "CoverLetterActivity", "\"Dear Acme\"");
            phone.Run("tap coverletter_create_resumme_btn");
            // Yes saves the letter and opens the template screen that asks to choose sections.
            var sections = phone.Run("tap button_yes");
            Assert.StartsWith("activity: TemplateCustomActivity", sections);
            Assert.Contains("\"Choose sections\"", sections);
            Assert.Equal("Dear Acme", Letter(id).AddressTo);
        }

        /// <summary>A save that fails on storage stays on the screen with the edits, still asking on leaving.</summary>
        [Theory]
        [InlineData("ContactInformation", "FullNameEd", "ContactInformation Fullname")]
        [InlineData("CareerObjective", "careerObjectivesEd", "Profile CareerObjectives")]
        [InlineData("Declaration", "declaration_ed", "Profile Declaration")]
        [InlineData("CoverLetter", "coverletter_addressto_ed", "CoverLetter AddressTo")]
        public void FailedSaveStaysWithTheEdits(string section, string field, string column)
        {
            // column holds "Table Column", split here into the two arguments FailOnFullDisk takes.
            TestSetup.FailOnFullDisk(column.Split(' ')[0], column.Split(' ')[1]);
            using var phone = TestSetup.Home("full" + section);
            NewProfile(phone, "Full" + section);
            // The first line of the section's screen, its "activity:" line, is kept to check that
            // the failed save stays on that screen.
            var screen = phone.Run($"tap Section{section}Id").Split('\n')[0];
            phone.Run($"type {field} Full disk");
            Assert.Contains("YesNoCancelDialogActivity", phone.Run("menu home"));
            var stayed = phone.Run("tap button_yes");
            Assert.StartsWith(screen, stayed);
            Assert.Contains($"#{field} \"Full disk\"", stayed);
            // The prompt comes again, so the edits still count as unsaved after the failed save.
            Assert.Contains("YesNoCancelDialogActivity", phone.Run("menu home"));
        }

        [Fact]
        public void CreateResumeAfterAFailedLetterSaveStaysOnTheLetter()
        {
            TestSetup.FailOnFullDisk("CoverLetter", "AddressTo");
            using var phone = TestSetup.Home("fullcreate");
            NewProfile(phone, "FullCreate");
            // The contact is saved first so that Create Resume reaches the prompt rather than the
            // refusal alert.
            phone.Run("tap SectionContactInformationId");
            FillContact(phone, "555-0100");
            phone.Run("menu home");
            phone.Run("tap button_yes");
            phone.Run("tap SectionCoverLetterId");
            phone.Run("type coverletter_addressto_ed Full disk");
            Assert.Contains("YesNoCancelDialogActivity", phone.Run("tap coverletter_create_resumme_btn"));
            Assert.StartsWith("activity: CoverLetterActivity", phone.Run("tap button_yes"));
            // phone.Screen still holds the screen printed by the last Run.
            Assert.Contains("#coverletter_addressto_ed \"Full disk\"", phone.Screen);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CreateResumeIsRefusedWithoutFullContact(bool contactWithoutPhone)
        {
            // The bool prints as "False" or "True", giving each case its own phone name and
            // profile name.
            using var phone = TestSetup.Home("refused" + contactWithoutPhone);
            var id = NewProfile(phone, "Refused8" + contactWithoutPhone);
            // With false, no contact row exists at all. With true, one is saved without a phone
            // number. Both must be refused.
            if (contactWithoutPhone)
            {
                phone.Run("tap SectionContactInformationId");
                FillContact(phone, null);
                phone.Run("menu home");
                phone.Run("tap button_yes");
                Assert.NotNull(Contact(id));
            }
            phone.Run("tap SectionCoverLetterId");
            var alert = phone.Run("tap coverletter_create_resumme_btn");
            Assert.StartsWith("activity: CoverLetterActivity", alert);
            Assert.Contains("title: Alert", alert);
            // The " ?" accepts the message with or without a space before "Contact Information".
            Assert.Matches("message: Please complete this before creating a resume: ?Contact Information", alert);
            // The alert's positive button closes it and leaves the letter screen in front.
            Assert.StartsWith("activity: CoverLetterActivity", phone.Run("button positive"));
        }
    }
}
