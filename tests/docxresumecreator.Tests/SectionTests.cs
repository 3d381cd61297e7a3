/*
 * Walks each section editor of a profile through the simulated phone and checks what reaches the
 * database after each way of leaving. Every test first builds its own profile with Details, whose
 * name is unique to that case, so the lookup by name finds exactly one row. Leaving an editor with
 * unsaved changes opens a Yes/No/Cancel dialog: yes saves and moves on, no moves on without
 * saving, and cancel or back stays on the editor. Ok checks which screen each command lands on and
 * that nothing crashed. Rows and Section then read back the profile's stored rows so they can be
 * compared with what was typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Device;
using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;
using Xunit;

namespace docxresumecreator.Tests
{
    /// <summary>
    /// The section editors: the four row editors, the four section-entry editors and the other sections.
    /// </summary>
    public class SectionTests
    {
        /// <summary>Creates a profile through its dialog and opens its details; gives back the phone and the profile id.</summary>
        private static (Phone, int) Details(string name)
        {
            var phone = TestSetup.Home(name);
            phone.Run("tap profile_btn");
            phone.Run("menu toolbar_add");
            phone.Run("type profile_name " + name);
            phone.Run("type profile_job Dev");
            // Keeps only the lines that name a profile, so FindIndex below gives the new profile's
            // row index in the list as shown.
            var rows = phone.Run("tap profile_dialog_yes_button").Split('\n').Where(l => l.Contains("#id_profile_name")).ToList();
            // Matching the quoted name picks the new profile even when the list holds other
            // profiles.
            phone.Run("tap id_layout_profile " + rows.FindIndex(l => l.Contains($"\"{name}\"")));
            Assert.StartsWith("activity: ProfileDetailActivity", phone.Screen);
            // Single needs the profile name to be unique in the database, which is why every test
            // case passes a different name.
            return (phone, DatabaseRepository.GetItems<ProfileModel>().Single(p => p.ProfileName == name).Id.Value);
        }

        private static void Ok(Phone phone, string command, string activity)
        {
            // Runs the command, then checks the resulting screen's activity and that it shows no
            // crash.
            phone.Run(command);
            Assert.StartsWith("activity: " + activity, phone.Screen);
            Assert.DoesNotContain("crash:", phone.Screen);
        }

        /// <summary>The first text field of each stored row of the profile.</summary>
        private static List<string> Rows(string screen, int pid) => screen switch
        {
            "WorkExperience" => DatabaseRepository.GetAllWithChildren<WorkExperienceModel>(m => m.ProfileId == pid).Select(m => m.CompanyName).ToList(),
            "Project" => DatabaseRepository.GetAllWithChildren<ProjectModel>(m => m.ProfileId == pid).Select(m => m.ProjectTitle).ToList(),
            "Education" => DatabaseRepository.GetAllWithChildren<EducationModel>(m => m.ProfileId == pid).Select(m => m.CourseDegree).ToList(),
            _ => DatabaseRepository.GetAllWithChildren<ReferenceModel>(m => m.ProfileId == pid).Select(m => m.FullName).ToList(),
        };

        /// <summary>
        /// Returns null when the profile has no section of that name yet, which the tests use to
        /// show a save never happened; two sections with the same name would throw.
        /// </summary>
        private static SectionModel Section(int pid, string name) =>
            DatabaseRepository.GetAllWithChildren<SectionModel>(s => s.ProfileId == pid && s.Name == name, true).SingleOrDefault();

        [Theory]
        [InlineData("WorkExperience", "action_add_work_experience id_company_name_ed id_delete_btn", "action_next ProjectActivity", "action_save_n_preview")]
        [InlineData("Project", "AddId id_project_name_ed id_delete_btn", "RedoEducationId EducationActivity", "UndoId")]
        [InlineData("Education", "action_add_education courseDegreeEd educationDeleteBtn", "action_skill SkillActivity", "action_Cancel")]
        [InlineData("Reference", "menuAdd fullNameEd referenceDeleteBtn", "menuNextPage DeclarationActivity", "menuPreview")]
        public void RowEditorAddsEditsDeletesAndAsksOnLeaving(string screen, string ids, string next, string preview)
        {
            // ids holds, space-separated, the add menu item, the row's first text field and the
            // row's delete button.
            var (add, field, delete) = (ids.Split(' ')[0], ids.Split(' ')[1], ids.Split(' ')[2]);
            var (phone, pid) = Details("Rows" + screen);
            using (phone)
            {
                var editor = screen + "Activity";
                // Each editor opens from the Section{screen}Id row on the details screen.
                Ok(phone, $"tap Section{screen}Id", editor);
                phone.Run("menu " + add);
                phone.Run($"type {field} Kept");
                phone.Run("menu " + add);
                // The 1 addresses the second row's field, the same index that the delete tap uses
                // below.
                phone.Run($"type {field} 1 Gone");
                // Deleting a row asks for confirmation first.
                Ok(phone, $"tap {delete} 1", "YesNoDialogActivity");
                Ok(phone, "tap hya_button_yes", editor);
                Assert.DoesNotContain("Gone", phone.Screen);

                // With unsaved rows, back brings up the dialog; a second back closes it and stays
                // on the editor.
                Ok(phone, "back", "YesNoCancelDialogActivity");
                Ok(phone, "back", editor);
                // The preview item asks as well, and cancel stays on the editor.
                Ok(phone, "menu " + preview, "YesNoCancelDialogActivity");
                Ok(phone, "tap button_cancel", editor);
                // No on the next prompt moves on to the following editor without saving, so
                // neither typed row reaches the database.
                Ok(phone, "menu " + next.Split(' ')[0], "YesNoCancelDialogActivity");
                Ok(phone, "tap button_no", next.Split(' ')[1]);
                Assert.Empty(Rows(screen, pid));

                // Back from the following editor returns here without Kept, so No threw the
                // unsaved changes away rather than keeping them on screen.
                Ok(phone, "back", editor);
                Assert.DoesNotContain("Kept", phone.Screen);
                phone.Run("menu " + add);
                phone.Run($"type {field} Kept");
                // Yes on the preview prompt saves and lands on the details screen, storing only
                // Kept.
                Ok(phone, "menu " + preview, "YesNoCancelDialogActivity");
                Ok(phone, "tap button_yes", "ProfileDetailActivity");
                Assert.Equal(new[] { "Kept" }, Rows(screen, pid));

                Ok(phone, $"tap Section{screen}Id", editor);
                // Without an index the tap hits row 0, the only row left.
                Ok(phone, $"tap {delete}", "YesNoDialogActivity");
                Ok(phone, "tap hya_button_yes", editor);
                // Saving after the last row is deleted removes it from the database.
                Ok(phone, "menu home", "YesNoCancelDialogActivity");
                Ok(phone, "tap button_yes", "ProfileDetailActivity");
                Assert.Empty(Rows(screen, pid));
            }
        }

        [Theory]
        [InlineData("WorkExperience", "action_add_work_experience", "id_joining_date_ed", "id_job_switch", "id_leaving_date_ed")]
        [InlineData("Education", "action_add_education", "startDateEd", "isPursuingSwitch", "endDateEd")]
        public void SwitchWritesPresentAndLocksTheEndDate(string screen, string add, string start, string check, string end)
        {
            var (phone, pid) = Details("Present" + screen);
            using (phone)
            {
                phone.Run($"tap Section{screen}Id");
                phone.Run("menu " + add);
                // The start date opens a date picker instead of taking typed text.
                Assert.Contains("date picker:", phone.Run("tap " + start));
                // The picked date 2020-03-15 is written as 15/03/2020.
                Assert.Contains($"#{start} \"15/03/2020\"", phone.Run("date 2020-03-15"));
                // Turning the switch on writes "Present" into the end date and disables that
                // field.
                Assert.Contains($"#{end} \"Present\" disabled", phone.Run("check " + check));
                phone.Run("menu home");
                Ok(phone, "tap button_yes", "ProfileDetailActivity");

                // After saving and reopening, the row comes back with "Present" and the end date
                // still locked.
                Assert.Contains($"#{end} \"Present\" disabled", phone.Run($"tap Section{screen}Id"));
                // Tapping the disabled end date only reports that it is disabled, and no picker
                // opens.
                Assert.Contains($"#{end} is disabled", phone.Run("tap " + end));
                // Turning the switch off empties the end date, but the phone is then closed
                // without saving this change.
                Assert.Contains($"#{end} \"\"", phone.Run("check " + check));
            }
            // Read after the phone is closed: the stored row still holds the saved state, so the
            // switch turned off above never reached storage. Education and work experience name
            // these three columns differently.
            var (started, ended, current) = screen == "Education"
                ? DatabaseRepository.GetAllWithChildren<EducationModel>(m => m.ProfileId == pid).Select(m => (m.StartDate, m.EndDate, m.IsPursuing)).Single()
                : DatabaseRepository.GetAllWithChildren<WorkExperienceModel>(m => m.ProfileId == pid).Select(m => (m.JoiningDate, m.LeavingDate, m.IsCurrentEmployed)).Single();
            Assert.Equal(("15/03/2020", "Present", true), (started, ended, current));
        }

        [Theory]
        [InlineData("Project", "AddId", "id_team_size_ed", "7", 7.0)]
        [InlineData("Project", "AddId", "id_team_size_ed", "abc", 0.0)]
        [InlineData("Education", "action_add_education", "markEd", "8.75", 8.75)]
        [InlineData("Education", "action_add_education", "markEd", "8,7x", 0.0)]
        public void NumberFieldKeepsANumberOrZero(string screen, string add, string field, string text, double stored)
        {
            // The typed text is part of the profile name, so each case gets a profile of its own.
            var (phone, pid) = Details($"Number{screen}{text}");
            using (phone)
            {
                phone.Run($"tap Section{screen}Id");
                phone.Run("menu " + add);
                // Text that doesn't parse as a number, such as "abc" or "8,7x", is stored as 0
                // rather than refused, while "7" and "8.75" are stored as they read.
                phone.Run($"type {field} {text}");
                // Back asks about the unsaved row, and yes saves it.
                phone.Run("back");
                Ok(phone, "tap button_yes", "ProfileDetailActivity");
            }
            Assert.Equal(stored, screen == "Project"
                ? DatabaseRepository.GetAllWithChildren<ProjectModel>(m => m.ProfileId == pid).Single().TeamSize
                : DatabaseRepository.GetAllWithChildren<EducationModel>(m => m.ProfileId == pid).Single().Mark);
        }

        [Theory]
        [InlineData("Skill", "Skills", "menuAdd", "menuNextPage LanguageActivity", "DeleteButton TitleEditText DetailEditText")]
        [InlineData("Language", "Languages", "action_add", "action_next InterestActivity", "DeleteButton TitleEditText DetailEditText")]
        [InlineData("Interest", "Interests", "action_add", "action_next AchievementActivity", "DeleteButton TitleEditText DetailEditText")]
        [InlineData("Achievement", "Achievements", "AddItemMenuItem", "AddOnMenuItem OtherSectionActivity", "id_delete_btn_achievement id_title_ed_achievement id_detail_ed_achievement")]
        public void SectionEditorSavesEntriesInItsNamedSection(string screen, string name, string add, string next, string ids)
        {
            // Here ids are ordered delete button, title field, detail field, unlike the row editor
            // test.
            var (delete, title, detail) = (ids.Split(' ')[0], ids.Split(' ')[1], ids.Split(' ')[2]);
            var (phone, pid) = Details("Entries" + screen);
            using (phone)
            {
                var editor = screen + "Activity";
                Ok(phone, $"tap Section{screen}Id", editor);
                phone.Run("menu " + add);
                phone.Run($"type {title} Kept");
                phone.Run($"type {detail} Well");
                // Back asks about the unsaved entry, and a second back stays on the editor.
                Ok(phone, "back", "YesNoCancelDialogActivity");
                Ok(phone, "back", editor);
                // Leaving with No saves nothing, and no section with this name exists, so the
                // section row is only created by a save.
                Ok(phone, "menu home", "YesNoCancelDialogActivity");
                Ok(phone, "tap button_no", "ProfileDetailActivity");
                Assert.Null(Section(pid, name));

                Ok(phone, $"tap Section{screen}Id", editor);
                phone.Run("menu " + add);
                phone.Run($"type {title} Kept");
                phone.Run($"type {detail} Well");
                phone.Run("menu " + add);
                phone.Run($"type {title} 1 Gone");
                Ok(phone, $"tap {delete} 1", "YesNoDialogActivity");
                Ok(phone, "tap hya_button_yes", editor);
                // Yes on the next prompt saves and moves on; the one entry left is stored with its
                // title and details joined here for comparison.
                Ok(phone, "menu " + next.Split(' ')[0], "YesNoCancelDialogActivity");
                Ok(phone, "tap button_yes", next.Split(' ')[1]);
                Assert.Equal(new[] { "Kept Well" }, Section(pid, name).EntryList.Select(e => e.Title + " " + e.Details));

                // Back from the following editor returns here with the saved entry.
                Ok(phone, "back", editor);
                // Deleting the only entry and saving leaves the section in place with an empty
                // entry list.
                Ok(phone, $"tap {delete}", "YesNoDialogActivity");
                Ok(phone, "tap hya_button_yes", editor);
                phone.Run("back");
                Ok(phone, "tap button_yes", "ProfileDetailActivity");
                Assert.Empty(Section(pid, name).EntryList);
            }
        }

        /// <summary>
        /// Unsaved rows and deletions outlast leaving the app and coming back; a save that fails on
        /// storage stays on the screen with them, still asking on leaving.
        /// </summary>
        [Theory]
        [InlineData("WorkExperience", "action_add_work_experience id_company_name_ed id_delete_btn", "WorkExperience CompanyName")]
        [InlineData("Project", "AddId id_project_name_ed id_delete_btn", "Project ProjectTitle")]
        [InlineData("Education", "action_add_education courseDegreeEd educationDeleteBtn", "Education CourseDegree")]
        [InlineData("Reference", "menuAdd fullNameEd referenceDeleteBtn", "Reference FullName")]
        [InlineData("Skill", "menuAdd TitleEditText DeleteButton", "Entry Title")]
        [InlineData("Language", "action_add TitleEditText DeleteButton", "Entry Title")]
        [InlineData("Interest", "action_add TitleEditText DeleteButton", "Entry Title")]
        [InlineData("Achievement", "AddItemMenuItem id_title_ed_achievement id_delete_btn_achievement", "Entry Title")]
        public void UnsavedRowsOutlastLeavingTheAppAndAFailedSave(string screen, string ids, string column)
        {
            // ids holds, space-separated, the add menu item, the entry's text field and its delete
            // button.
            var (add, field, delete) = (ids.Split(' ')[0], ids.Split(' ')[1], ids.Split(' ')[2]);
            // Sets up a storage failure on this table and column. Below, only the save that holds
            // "Full disk" fails, while the saves holding "Stored" and "New" go through.
            TestSetup.FailOnFullDisk(column.Split(' ')[0], column.Split(' ')[1]);
            var (phone, _) = Details("Kept" + screen);
            using (phone)
            {
                var editor = screen + "Activity";
                Ok(phone, $"tap Section{screen}Id", editor);
                phone.Run("menu " + add);
                phone.Run($"type {field} Stored");
                Ok(phone, "menu home", "YesNoCancelDialogActivity");
                // Stored is in the database before the failure part starts.
                Ok(phone, "tap button_yes", "ProfileDetailActivity");

                Ok(phone, $"tap Section{screen}Id", editor);
                // The stored row is deleted and a new unsaved row is added, so the screen now
                // differs from storage in both ways.
                Ok(phone, $"tap {delete}", "YesNoDialogActivity");
                Ok(phone, "tap hya_button_yes", editor);
                phone.Run("menu " + add);
                phone.Run($"type {field} Full disk");
                // Recents leaves the app and comes back; both the unsaved row and the deletion are
                // still on screen.
                Ok(phone, "recents", editor);
                Assert.Contains($"#{field} \"Full disk\"", phone.Screen);
                Assert.DoesNotContain("Stored", phone.Screen);
                // Yes tries to save, fails on storage and stays on the editor with the row still
                // there, instead of moving on to details.
                Ok(phone, "menu home", "YesNoCancelDialogActivity");
                Ok(phone, "tap button_yes", editor);
                Assert.Contains($"#{field} \"Full disk\"", phone.Screen);

                // With the text changed the save succeeds, and the reopened editor shows New from
                // storage while Stored stays deleted.
                phone.Run($"type {field} New");
                Ok(phone, "menu home", "YesNoCancelDialogActivity");
                Ok(phone, "tap button_yes", "ProfileDetailActivity");
                Ok(phone, $"tap Section{screen}Id", editor);
                Assert.Contains($"#{field} \"New\"", phone.Screen);
                Assert.DoesNotContain("Stored", phone.Screen);
            }
        }

        /// <summary>
        /// A custom section: coming back to the app marks nothing changed, keeps unsaved entries, and a
        /// save that fails on storage stays with them.
        /// </summary>
        [Fact]
        public void CustomSectionOutlastsLeavingTheAppAndAFailedSave()
        {
            // Sets up the same failure on the entries' Title column; only the "Full disk" save
            // below fails.
            TestSetup.FailOnFullDisk("Entry", "Title");
            var (phone, pid) = Details("CustomKept");
            using (phone)
            {
                phone.Run("tap SectionOtherSectionId");
                // This menu item opens the dialog that creates a custom section.
                phone.Run("menu otherSectionActivityMenuItem3");
                phone.Run("type other_section_name Volunteering");
                Ok(phone, "tap other_section_dialog_yes_button", "OtherSectionActivity");
                Ok(phone, "tap otherSectionLinearLayout", "OtherSectionItemActivity");
                // After leaving and returning with nothing typed, back leaves with no prompt, so
                // coming back does not count as a change.
                Ok(phone, "recents", "OtherSectionItemActivity");
                Ok(phone, "back", "OtherSectionActivity");

                Ok(phone, "tap otherSectionLinearLayout", "OtherSectionItemActivity");
                phone.Run("menu all_add_new");
                phone.Run("type titleEd Stored");
                // Stored is saved before the failure part starts.
                Ok(phone, "back", "YesNoCancelDialogActivity");
                Ok(phone, "tap button_yes", "OtherSectionActivity");
                Ok(phone, "tap otherSectionLinearLayout", "OtherSectionItemActivity");
                Ok(phone, "tap otherSectionItemDeleteBtn", "YesNoDialogActivity");
                Ok(phone, "tap hya_button_yes", "OtherSectionItemActivity");
                phone.Run("menu all_add_new");
                phone.Run("type titleEd Full disk");
                // Leaving the app and coming back keeps the unsaved entry and the deletion.
                Ok(phone, "recents", "OtherSectionItemActivity");
                Assert.Contains("#titleEd \"Full disk\"", phone.Screen);
                Assert.DoesNotContain("Stored", phone.Screen);
                // The failed save stays on the item screen with the entry still typed in.
                Ok(phone, "back", "YesNoCancelDialogActivity");
                Ok(phone, "tap button_yes", "OtherSectionItemActivity");
                Assert.Contains("#titleEd \"Full disk\"", phone.Screen);
                // Changing the text lets the save go through, and only Red Cross is stored.
                phone.Run("type titleEd Red Cross");
                Ok(phone, "back", "YesNoCancelDialogActivity");
                Ok(phone, "tap button_yes", "OtherSectionActivity");
                Assert.Equal(new[] { "Red Cross" }, Section(pid, "Volunteering").EntryList.Select(e => e.Title));
            }
        }

        [Fact]
        public void OtherSectionsCreateRenameFillAndDeleteCustomSections()
        {
            var (phone, pid) = Details("Custom");
            using (phone)
            {
                // Saving one empty entry in Skill and Achievement creates those named sections.
                // The custom list must still show no rows, and the delete at the end must leave
                // them alone.
                foreach (var (screen, add) in new[] { ("Skill", "menuAdd"), ("Achievement", "AddItemMenuItem") })
                {
                    phone.Run($"tap Section{screen}Id");
                    phone.Run("menu " + add);
                    phone.Run("menu home");
                    Ok(phone, "tap button_yes", "ProfileDetailActivity");
                }
                Ok(phone, "tap SectionOtherSectionId", "OtherSectionActivity");
                Assert.Contains("rows=0", phone.Screen);
                Ok(phone, "menu otherSectionActivityMenuItem3", "OtherSectionCreationDialogActivity");
                // An empty name is refused.
                Assert.Contains("error=\"This field is required.\"", phone.Run("tap other_section_dialog_yes_button"));
                phone.Run("type other_section_name resume");
                // "resume" is a reserved name and is refused.
                Assert.Contains("error=\"This name is reserved. Please choose another one.\"", phone.Run("tap other_section_dialog_yes_button"));
                phone.Run("type other_section_name Volunteering");
                Ok(phone, "tap other_section_dialog_yes_button", "OtherSectionActivity");
                // The new section appears as a row with its name.
                Assert.Contains("#sectionNameEd \"Volunteering\"", phone.Screen);

                Ok(phone, "tap otherSectionLinearLayout", "OtherSectionItemActivity");
                phone.Run("menu all_add_new");
                phone.Run("type titleEd Red Cross");
                phone.Run("menu all_add_new");
                // The 1 addresses the second entry's title.
                phone.Run("type titleEd 1 Gone");
                Ok(phone, "tap otherSectionItemDeleteBtn 1", "YesNoDialogActivity");
                Ok(phone, "tap hya_button_yes", "OtherSectionItemActivity");
                // The section is renamed to the built-in name "Education".
                phone.Run("type all_activity_other_section_ed Education");
                Ok(phone, "back", "YesNoCancelDialogActivity");
                Ok(phone, "back", "OtherSectionItemActivity");
                // The third back asks again; yes tries to save and is refused with the
                // reserved-name error, staying put.
                phone.Run("back");
                Assert.Contains("error=\"This name is reserved. Please choose another one.\"", phone.Run("tap button_yes"));
                // A free name lets the save go through and return to the section list with the new
                // name.
                phone.Run("type all_activity_other_section_ed Volunteer work");
                phone.Run("menu home");
                Ok(phone, "tap button_yes", "OtherSectionActivity");
                Assert.Contains("#sectionNameEd \"Volunteer work\"", phone.Screen);
                // The section is kept so its entries can still be looked up by id after it is
                // deleted.
                var saved = Section(pid, "Volunteer work");
                Assert.Equal(new[] { "Red Cross" }, saved.EntryList.Select(e => e.Title));

                Ok(phone, "tap otherSectionDeleteBtn", "YesNoDialogActivity");
                // No keeps the section.
                Ok(phone, "tap hya_button_no", "OtherSectionActivity");
                Assert.NotNull(Section(pid, "Volunteer work"));
                phone.Run("tap otherSectionDeleteBtn");
                // Yes removes the section and every entry of it, while the Skills section stays.
                Ok(phone, "tap hya_button_yes", "OtherSectionActivity");
                Assert.Contains("rows=0", phone.Screen);
                Assert.Null(Section(pid, "Volunteer work"));
                Assert.Empty(DatabaseRepository.GetAllWithChildren<EntryModel>(e => e.SectionId == saved.Id));
                Assert.NotNull(Section(pid, "Skills"));
            }
        }
    }
}
