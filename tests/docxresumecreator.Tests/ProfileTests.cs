/*
 * Exercises the profile list by scripting the phone and then checking the shared database. Insert
 * stores the English sample under a fresh name, and Row finds that name's position in the current
 * screen dump so that taps hit the right row. Content turns a profile with its children into JSON
 * without ids, keys, name or position, so two profiles can be compared by content alone. Each test
 * uses a Guid-suffixed name, so tests can share the database without seeing one another's
 * profiles.
 */
using System;
using System.IO;
using System.Linq;
using Android.StandIn;
using Device;
using docxresumecreator.Constants;
using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace docxresumecreator.Tests
{
    /// <summary>
    /// The profile list's jobs through its screens: create, rename, clone, delete, details, and the
    /// export-import round trip through the Drive stand-in.
    /// </summary>
    public class ProfileTests
    {
        /// <summary>
        /// These property names are dropped anywhere in the JSON tree by Content, because ids and
        /// foreign keys differ between copies and the name and position are set per test.
        /// </summary>
        private static readonly string[] Keys = { "Id", "ProfileId", "SectionId", "Uuid", "ProfileName", "DesirePosition" };

        /// <summary>The English sample profile with all its children, stored under a name of its own.</summary>
        private static ProfileModel Insert(string name)
        {
            using (var reader = new StreamReader(Path.Combine(AppContext.BaseDirectory, "Assets", "Profile sample en.json")))
            {
                var profile = new ProfileStorageService().LoadFile(reader);
                profile.ProfileName = name;
                // Callers read the Id of the returned object after this insert.
                DatabaseRepository.InsertWithChildren(profile, true);
                return profile;
            }
        }

        private static ProfileModel[] Stored(string name)
        {
            // Each match is reloaded with its children so tests can compare whole profiles; an
            // empty array means no profile has that name.
            return DatabaseRepository.GetItems<ProfileModel>().Where(p => p.ProfileName == name)
                .Select(p => DatabaseRepository.GetWithChildren<ProfileModel>(p.Id, true)).ToArray();
        }

        /// <summary>A profile's content with its children, leaving out ids, keys and the name and position.</summary>
        private static string Content(ProfileModel profile)
        {
            var json = JObject.FromObject(profile);
            // ToList gathers every match before any is removed, so the tree is not changed under
            // the running Descendants enumeration.
            json.Descendants().OfType<JProperty>().Where(p => Keys.Contains(p.Name)).ToList().ForEach(p => p.Remove());
            return json.ToString();
        }

        /// <summary>The list row showing the profile of that name.</summary>
        private static int Row(Phone phone, string name)
        {
            // The screen dump has one line per view, and name lines come in list order, so a
            // profile's index among them is its row. Matching the quoted name at the line end
            // keeps "X" from matching "X copy".
            var names = phone.Screen.Split('\n').Where(l => l.Contains("TextView #id_profile_name ")).ToList();
            int row = names.FindIndex(l => l.Trim().EndsWith("\"" + name + "\""));
            Assert.True(row >= 0, name + " not listed in\n" + phone.Screen);
            return row;
        }

        private static string Text(int id)
        {
            // Texts come from the top activity's resources, so expected strings follow the app's
            // language.
            return Host.Top.Resources.GetString(id);
        }

        [Fact]
        public void CreateAddsProfileWithDefaultPhoto()
        {
            var name = "Create " + Guid.NewGuid().ToString("N");
            using (var phone = TestSetup.Home("profiles-create"))
            {
                phone.Run("tap profile_btn");
                phone.Run("menu toolbar_add");
                phone.Run("type profile_name " + name);
                phone.Run("type profile_job Tester");
                var list = phone.Run("tap profile_dialog_yes_button");

                Assert.StartsWith("activity: ProfileActivity", list);
                var lines = list.Split('\n');
                // The line right after the new name's line must show the job, so the name and the
                // position are in the same list row.
                Assert.Contains("TextView #id_job_name \"Tester\"", lines[Array.FindIndex(lines, l => l.Contains(name)) + 1]);
                var stored = Assert.Single(Stored(name));
                Assert.Equal("Tester", stored.DesirePosition);
                Assert.NotEmpty(stored.ProfileImage);
                // With no photo chosen, the stored image equals the default_profile_image drawable
                // as converted by Utils.ConvertDrawableToString.
                Assert.Equal(Utilities.Utils.ConvertDrawableToString(Host.Top.Resources, Resource.Drawable.default_profile_image), stored.ProfileImage);
            }
        }

        [Fact]
        public void RenameChangesNameAndPositionInPlace()
        {
            var name = "Rename " + Guid.NewGuid().ToString("N");
            var newName = name + " renamed";
            int id = Insert(name).Id.Value;
            using (var phone = TestSetup.Home("profiles-rename"))
            {
                phone.Run("tap profile_btn");
                var dialog = phone.Run("tap id_edit_btn " + Row(phone, name));
                // The rename dialog opens with the current name, followed by " - " and the
                // profile_rename string.
                Assert.Contains("EditText #profile_rename_name_edit \"" + name + " - " + Text(Resource.String.profile_rename) + "\"", dialog);
                phone.Run("type profile_rename_name_edit " + newName);
                phone.Run("type profile_rename_job_edit Lead");
                phone.Run("tap profile_rename_btn_ok");

                Row(phone, newName);
                var renamed = DatabaseRepository.GetWithChildren<ProfileModel>(id, true);
                // The same Id now holds both new values and no profile keeps the old name, so the
                // rename happened in place rather than as a copy.
                Assert.Equal((newName, "Lead"), (renamed.ProfileName, renamed.DesirePosition));
                Assert.Empty(Stored(name));
            }
        }

        [Fact]
        public void CloneCopiesEveryChildUnderNewName()
        {
            var name = "Clone " + Guid.NewGuid().ToString("N");
            var original = Insert(name);
            using (var phone = TestSetup.Home("profiles-clone"))
            {
                phone.Run("tap profile_btn");
                phone.Run("tap id_clone_btn " + Row(phone, name));
                phone.Run("type profile_clone_name_edit " + name + " copy");
                phone.Run("type profile_clone_job_edit Copyist");
                phone.Run("tap profile_clone_btn_ok");

                Row(phone, name + " copy");
                var copy = Assert.Single(Stored(name + " copy"));
                var source = Assert.Single(Stored(name));
                // The copy has its own Id and position and matches the source in all other
                // content. Its sections have entries, and it shares no work experience ids with
                // the source, so its children are new rows rather than shared ones.
                Assert.NotEqual(original.Id, copy.Id);
                Assert.Equal("Copyist", copy.DesirePosition);
                Assert.Equal(Content(source), Content(copy));
                Assert.NotEmpty(copy.SectionList.SelectMany(s => s.EntryList));
                Assert.Empty(copy.WorkExperiences.Select(w => w.Id).Intersect(source.WorkExperiences.Select(w => w.Id)));
            }
        }

        [Fact]
        public void DeleteAfterConfirmationRemovesProfileAndChildren()
        {
            var name = "Delete " + Guid.NewGuid().ToString("N");
            var profile = DatabaseRepository.GetWithChildren<ProfileModel>(Insert(name).Id, true);
            var sections = profile.SectionList.Select(s => s.Id).ToList();
            using (var phone = TestSetup.Home("profiles-delete"))
            {
                phone.Run("tap profile_btn");
                phone.Run("tap id_delete_btn " + Row(phone, name));
                // Declining the confirmation leaves the profile stored; only the second, confirmed
                // attempt deletes it.
                phone.Run("tap hya_button_no");
                Assert.Single(Stored(name));

                phone.Run("tap id_delete_btn " + Row(phone, name));
                var list = phone.Run("tap hya_button_yes");

                Assert.DoesNotContain(name, list);
                Assert.Empty(Stored(name));
                // Children are checked through the profile id and section ids captured before the
                // delete, since the profile itself can no longer be loaded.
                Assert.Empty(DatabaseRepository.Query<WorkExperienceModel>("select * from WorkExperience where ProfileId = ?", profile.Id));
                Assert.Empty(DatabaseRepository.Query<ContactInformationModel>("select * from ContactInformation where ProfileId = ?", profile.Id));
                Assert.DoesNotContain(DatabaseRepository.GetItems<EntryModel>(), e => sections.Contains(e.SectionId));
            }
        }

        [Fact]
        public void DetailsOpensEachSectionForTheProfile()
        {
            var name = "Details " + Guid.NewGuid().ToString("N");
            int id = Insert(name).Id.Value;
            // Each pair is a section name and the activity its tap must open; the view id is
            // Section plus the name plus Id, e.g. SectionContactInformationId.
            var sections = new[]
            {
                ("ContactInformation", "ContactInformationActivity"), ("CareerObjective", "CareerObjectivesActivity"),
                ("WorkExperience", "WorkExperienceActivity"), ("Project", "ProjectActivity"), ("Education", "EducationActivity"),
                ("Skill", "SkillActivity"), ("Language", "LanguageActivity"), ("Interest", "InterestActivity"),
                ("Achievement", "AchievementActivity"), ("OtherSection", "OtherSectionActivity"), ("Reference", "ReferenceActivity"),
                ("Declaration", "DeclarationActivity"), ("PhotoSignature", "PhotoSignatureActivity"), ("CoverLetter", "CoverLetterActivity"),
            };
            using (var phone = TestSetup.Home("profiles-details"))
            {
                phone.Run("tap profile_btn");
                Assert.StartsWith("activity: ProfileDetailActivity", phone.Run("tap id_layout_profile " + Row(phone, name)));
                foreach (var (section, activity) in sections)
                {
                    Assert.StartsWith("activity: " + activity, phone.Run("tap Section" + section + "Id"));
                    // The opened activity must carry this profile's id under Constant.PROFILE_ID;
                    // a missing extra returns -1, which fails the check.
                    Assert.Equal(id, Host.Top.Intent.GetIntExtra(Constant.PROFILE_ID, -1));
                    Assert.StartsWith("activity: ProfileDetailActivity", phone.Run("back"));
                }
            }
        }

        [Fact]
        public void ExportThenImportGivesSameProfile()
        {
            var name = "Export " + Guid.NewGuid().ToString("N");
            // The stored profile's content is the reference that both the exported file and the
            // imported copies must equal.
            var original = Content(DatabaseRepository.GetWithChildren<ProfileModel>(Insert(name).Id, true));
            // The Drive file is expected under this test's data directory, in a drive folder,
            // named after the profile.
            var file = Path.Combine(TestSetup.DataDir, "profiles-export", "drive", name + ".json");
            using (var phone = TestSetup.Home("profiles-export"))
            {
                phone.Run("tap profile_btn");
                // Upload waits on a Drive file-create request; picking the folder answers it, and
                // the app returns to the list with the success toast.
                Assert.Contains("waiting for Drive: create file " + name + ".json", phone.Run("tap id_upload_btn " + Row(phone, name)));
                var back = phone.Run("pick " + Path.GetDirectoryName(file));
                Assert.StartsWith("activity: ProfileActivity", back);
                Assert.Contains("toast: " + Text(Resource.String.export_to_google_drive_successful_text), back);
                using (var reader = new StreamReader(file))
                {
                    // The written JSON, read back the same way as the asset, must have the same
                    // content as the stored profile.
                    Assert.Equal(original, Content(new ProfileStorageService().LoadFile(reader)));
                }

                // Import waits for a file to be opened; picking the exported file adds a second
                // profile with the same name.
                Assert.Contains("waiting for Drive: open a file: " + file, phone.Run("menu toolbar_import_profile"));
                var list = phone.Run("pick " + file);
                Assert.StartsWith("activity: ProfileActivity", list);
                Assert.Contains("toast: " + Text(Resource.String.import_from_google_drive_successful_text), list);
            }
            // After the import, two profiles share the name and both equal the original content,
            // since names and ids are left out of the comparison.
            var both = Stored(name);
            Assert.Equal(2, both.Length);
            Assert.All(both, p => Assert.Equal(original, Content(p)));
        }

        [Fact]
        public void ExportCancelledAtDriveClosesTheBusyDialog()
        {
            var name = "Cancel " + Guid.NewGuid().ToString("N");
            Insert(name);
            using (var phone = TestSetup.Home("profiles-export-cancel"))
            {
                phone.Run("tap profile_btn");
                // The busy dialog shows while Drive is awaited; Back returns from Drive with the
                // dialog gone, a second Back reaches the list, and no file is written.
                Assert.Contains("dialog:", phone.Run("tap id_upload_btn " + Row(phone, name)));
                var screen = phone.Run("back");
                Assert.StartsWith("activity: GoogleDriveActivity", screen);
                Assert.DoesNotContain("dialog:", screen);
                Assert.StartsWith("activity: ProfileActivity", phone.Run("back"));
            }
            Assert.False(File.Exists(Path.Combine(TestSetup.DataDir, "profiles-export-cancel", "drive", name + ".json")));
        }

        [Fact]
        public void ImportOfFileThatIsNoProfileSaysItFailed()
        {
            var file = Path.Combine(TestSetup.DataDir, "profiles-import-bad", "drive", "notes.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Plain text that cannot be loaded as a profile.
            File.WriteAllText(file, "not a profile");
            using (var phone = TestSetup.Home("profiles-import-bad"))
            {
                phone.Run("tap profile_btn");
                // The count is taken once the list is open and compared after the import, to show
                // that nothing was added.
                int count = DatabaseRepository.GetItems<ProfileModel>().Count();
                phone.Run("menu toolbar_import_profile");
                var list = phone.Run("pick " + file);
                Assert.StartsWith("activity: ProfileActivity", list);
                Assert.Contains("toast: " + Text(Resource.String.import_to_google_drive_failed_text), list);
                Assert.DoesNotContain(Text(Resource.String.import_from_google_drive_successful_text), list);
                Assert.Equal(count, DatabaseRepository.GetItems<ProfileModel>().Count());
            }
        }

        /// <summary>
        /// Each row gives the command that opens a dialog, the field left empty, the field filled,
        /// the OK button, and whether it is the create dialog. The create dialog needs no row
        /// argument and shows its own error text.
        /// </summary>
        [Theory]
        [InlineData("menu toolbar_add", "profile_name", "profile_job", "profile_dialog_yes_button", true)]
        [InlineData("menu toolbar_add", "profile_job", "profile_name", "profile_dialog_yes_button", true)]
        [InlineData("tap id_edit_btn", "profile_rename_name_edit", "profile_rename_job_edit", "profile_rename_btn_ok", false)]
        [InlineData("tap id_edit_btn", "profile_rename_job_edit", "profile_rename_name_edit", "profile_rename_btn_ok", false)]
        [InlineData("tap id_clone_btn", "profile_clone_name_edit", "profile_clone_job_edit", "profile_clone_btn_ok", false)]
        [InlineData("tap id_clone_btn", "profile_clone_job_edit", "profile_clone_name_edit", "profile_clone_btn_ok", false)]
        public void EmptyFieldIsRefusedWithItsError(string open, string empty, string other, string ok, bool create)
        {
            var name = "Empty " + Guid.NewGuid().ToString("N");
            Insert(name);
            using (var phone = TestSetup.Home("profiles-empty-" + empty))
            {
                phone.Run("tap profile_btn");
                int count = DatabaseRepository.GetItems<ProfileModel>().Count();
                // Create opens from the toolbar menu; rename and clone need the row of the
                // inserted profile.
                phone.Run(create ? open : open + " " + Row(phone, name));
                phone.Run("type " + other + " Filled");
                // The type command gets no text for the field under test.
                phone.Run("type " + empty);
                var dialog = phone.Run("tap " + ok);

                var error = Text(create ? Resource.String.dialog_required_field_description : Resource.String.input_empty_error);
                // The dialog stays open with the error on the empty field and keeps the other
                // field's text. Carriage returns are removed so that the required line break after
                // "Filled" matches on any line ending.
                Assert.Contains("EditText #" + empty + " \"\" error=\"" + error + "\"", dialog);
                Assert.Contains("EditText #" + other + " \"Filled\"\n", dialog.Replace("\r", ""));
                // No profile is added, and the inserted one is still stored once under its name.
                Assert.Equal(count, DatabaseRepository.GetItems<ProfileModel>().Count());
                Assert.Single(Stored(name));
            }
        }
    }
}
