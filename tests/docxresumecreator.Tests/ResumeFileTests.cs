/*
 * Tests the résumé list screen by writing .docx files straight into the résumé folder and driving
 * a simulated phone with text commands. Each test checks the screen text, the intents the phone
 * reports and the folder contents. AtList starts the phone and fills the folder before it opens
 * the list, so the screen reads files that already exist. Names reads row names back from the
 * screen in display order, and Files reads the folder sorted by name, so a test can compare what
 * is shown with what is on disk. Rows are picked by index in the list's current order, which
 * starts from Z down to A.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Content;
using Android.StandIn;
using Device;
using docxresumecreator.Activities;
using docxresumecreator.Utilities;
using Xunit;

namespace docxresumecreator.Tests
{
    /// <summary>
    /// The résumé list and its row buttons through the screen, on files put into the résumé folder.
    /// </summary>
    public class ResumeFileTests
    {
        /// <summary>
        /// Package name of Word; when the phone lists it as installed, tapping a row sends the file
        /// to it instead of asking first.
        /// </summary>
        private const string Word = "com.microsoft.office.word";

        /// <summary>
        /// Prefix that open and share intents must carry: files go out as content URIs from this
        /// provider, not as file paths.
        /// </summary>
        private const string Uri = "content://com.garmedor.docxresumecreator.Provider/";

        /// <summary>A phone at the résumé list, its folder holding these .docx files (file 0 of 3000 bytes).</summary>
        private static Phone AtList(string name, string[] files, params string[] installed)
        {
            // installed is passed on to TestSetup.Home; the open tests use it to put Word or only
            // the store package on the phone.
            var phone = TestSetup.Home(name, installed);
            var dir = Utils.GetResumeDirectory();
            Directory.CreateDirectory(dir);
            for (int i = 0; i < files.Length; i++)
            {
                // File 0 gets 3000 bytes and every other file 10, so sizes can be checked against
                // a known length. For example, in the clone and rename cases Original is file 0,
                // so Copy.docx must come out at 3000 bytes.
                File.WriteAllBytes(Path.Combine(dir, files[i] + ".docx"), new byte[i == 0 ? 3000 : 10]);
            }
            // The list opens only after every file is written, so its first load already shows
            // them all.
            Assert.StartsWith("activity: ResumeActivity", phone.Run("tap resume_btn"));
            return phone;
        }

        private static string[] Names(string screen)
        {
            // The capture stops at the first quote after the id, and matches come back in screen
            // order, which is the list's row order.
            return Regex.Matches(screen, "#resume_item_view_profile_name_tv \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
        }

        private static string[] Files()
        {
            // Only bare file names, sorted, so the assertions don't depend on the order the file
            // system returns them in.
            return Directory.GetFiles(Utils.GetResumeDirectory()).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void ListShowsNameDateAndSizeInTheChosenOrderKeptForTheNextVisit()
        {
            using (var phone = AtList("files-sort", new[] { "Beta", "Alpha", "Gamma" }))
            {
                var list = phone.Screen;
                // No sort has been chosen yet, and the list runs in descending name order.
                Assert.Equal(new[] { "Gamma.docx", "Beta.docx", "Alpha.docx" }, Names(list));
                var beta = Path.Combine(Utils.GetResumeDirectory(), "Beta.docx");
                // Beta's date is its file creation time, shown as day/month/year and a 12-hour
                // clock.
                Assert.Contains("\"" + File.GetCreationTime(beta).ToString("dd/MM/yyyy hh:mm") + "\"", list);
                // Beta is file 0, so its 3000 bytes show as "3 kb".
                Assert.Contains("#resume_item_view_last_updated_date_tv \"3 kb\"", list);

                // This non-.docx file is added before the list reloads, and it must not appear in
                // any of the name lists below.
                File.WriteAllText(Path.Combine(Utils.GetResumeDirectory(), "notes.txt"), "not a résumé");
                Assert.Contains("item 1: Ascending", phone.Run("menu resume_activity_menu_sort"));
                Assert.Equal(new[] { "Alpha.docx", "Beta.docx", "Gamma.docx" }, Names(phone.Run("item 1")));
                // Leaving the list and opening it again from home must keep the ascending order,
                // so the choice is stored and not only held by the screen.
                phone.Run("back");
                Assert.Equal(new[] { "Alpha.docx", "Beta.docx", "Gamma.docx" }, Names(phone.Run("tap resume_btn")));
                phone.Run("menu resume_activity_menu_sort");
                // Item 0 puts the descending order back.
                Assert.Equal(new[] { "Gamma.docx", "Beta.docx", "Alpha.docx" }, Names(phone.Run("item 0")));
            }
        }

        [Fact]
        public void OpenWithWordInstalledSendsTheViewIntentForTheFile()
        {
            using (var phone = AtList("files-open-word", new[] { "Open me" }, Word))
            {
                var screen = phone.Run("tap resume_item_view_item_layout 0");
                // With Word installed the tap goes straight to Word as a VIEW intent, with no
                // prompt.
                Assert.Contains("intent to " + Word + ": action=android.intent.action.VIEW data=" + Uri, screen);
                // The space in "Open me" is percent-escaped in the URI, and the intent carries the
                // .docx MIME type and a read grant for the provider URI.
                Assert.Matches("data=content://.*/Open%20me\\.docx type=application/vnd.openxmlformats-officedocument.wordprocessingml.document flags=GrantReadUriPermission", screen);
            }
        }

        [Fact]
        public void OpenWithoutWordAsksToInstallAndYesOpensTheStorePage()
        {
            // Only the store is installed here, so the tap shows a prompt instead of opening the
            // file.
            using (var phone = AtList("files-open-store", new[] { "Open me" }, "com.android.vending"))
            {
                var prompt = phone.Run("tap resume_item_view_item_layout 0");
                Assert.StartsWith("activity: YesNoDialogActivity", prompt);
                Assert.Contains("title: Microsoft Word", prompt);
                // No closes the prompt and sends nothing, so the row must be tapped again to get
                // the prompt back.
                Assert.DoesNotContain("intent to", phone.Run("tap hya_button_no"));

                phone.Run("tap resume_item_view_item_layout 0");
                var store = phone.Run("tap hya_button_yes");
                Assert.Contains("intent to com.android.vending: action=android.intent.action.VIEW data=market://details?id=" + Word, store);
            }
        }

        [Fact]
        public void ShareSendsTheFile()
        {
            using (var phone = AtList("files-share", new[] { "Share me" }))
            {
                var screen = phone.Run("tap resume_item_view_share_profile_button 0");
                // Share sends a SEND intent that carries the file's content URI in the stream
                // extra.
                Assert.Matches("action=android.intent.action.SEND .*android.intent.extra.STREAM=content://.*/Share%20me\\.docx", screen);
            }
        }

        [Theory]
        [InlineData("resume_item_view_download_all_resume_button", "resumeCloneActivity_resumeName", "resumeCloneActivity_btnOk", "Copy.docx,Original.docx,Other.docx")]
        [InlineData("resume_item_view_rename_button", "activity_resume_rename_name_edit", "activity_resume_rename_btn_ok", "Copy.docx,Other.docx")]
        public void CloneAndRenameRefuseEmptyAndExistingNames(string button, string field, string ok, string expected)
        {
            // In descending order, row 0 is Other and row 1 is Original, which is file 0 and holds
            // 3000 bytes.
            using (var phone = AtList("files-" + button, new[] { "Original", "Other" }))
            {
                // The dialog opens with a suggested name that starts with "Original - ".
                Assert.Contains("\"Original - ", phone.Run("tap " + button + " 1"));
                // A blank name must be refused with the empty-field error.
                phone.Run("type " + field + " ");
                Assert.Contains("error=\"This field cannot be empty.\"", phone.Run("tap " + ok));
                // "other" differs from Other.docx only in case, yet it still counts as an existing
                // name.
                phone.Run("type " + field + " other");
                Assert.Contains("error=\"A file with this name already exists.\"", phone.Run("tap " + ok));

                phone.Run("type " + field + " Copy");
                var list = phone.Run("tap " + ok);
                // Cloning keeps Original and adds Copy, giving three files. Renaming replaces
                // Original with Copy, giving two.
                Assert.Equal(expected.Split(','), Files());
                // After OK the list matches the folder, shown in reverse (descending) order.
                Assert.Equal(Files().Reverse(), Names(list));
                // Copy has Original's 3000 bytes, so its content came over whole.
                Assert.Equal(3000, new FileInfo(Path.Combine(Utils.GetResumeDirectory(), "Copy.docx")).Length);
            }
        }

        [Theory]
        [InlineData("resume_item_view_download_all_resume_button", "resumeCloneActivity_resumeName", "resumeCloneActivity_btnOk")]
        [InlineData("resume_item_view_rename_button", "activity_resume_rename_name_edit", "activity_resume_rename_btn_ok")]
        public void CloneOrRenameThatFailsKeepsTheListAndClosesTheWait(string button, string field, string ok)
        {
            using (var phone = AtList("files-fail-" + button, new[] { "Original", "Other" }))
            {
                phone.Run("tap " + button + " 1");
                // The slash places the target under a "2024" subfolder that doesn't exist, so the
                // copy or move fails.
                phone.Run("type " + field + " 2024/Copy");
                var list = phone.Run("tap " + ok);
                // The failure brings back the list without a crash, with no wait message left open
                // and with both files still listed as before.
                Assert.StartsWith("activity: ResumeActivity", list);
                Assert.DoesNotContain("crash", list);
                Assert.DoesNotContain("Please wait", list);
                Assert.Equal(new[] { "Other.docx", "Original.docx" }, Names(list));
            }
        }

        [Theory]
        [InlineData(typeof(ResumeCloneDialogActivity), "CLONE_FILE_NAME", "resumeCloneActivity_btnOk")]
        [InlineData(typeof(ResumeRenameDialogActivity), "RENAME_FILE_NAME", "activity_resume_rename_btn_ok")]
        public void CloneAndRenameDialogsTakeTheGrantOnAFreshInstall(Type dialog, string extra, string ok)
        {
            // AtList is not used here, so the résumé folder is never created, as on a fresh
            // install.
            using (var phone = TestSetup.Home("files-fresh-" + dialog.Name))
            {
                Assert.False(Directory.Exists(Utils.GetResumeDirectory()));
                // The dialog is started over the home screen on the host, with a file name in the
                // extra key that this dialog type takes.
                Host.Post(() => Host.Top.StartActivityForResult(new Intent(Host.Top, dialog).PutExtra(extra, "CV.docx"), 45));
                // The dialog first asks for permissions.
                Assert.Contains("permissions asked", phone.Run("show"));
                var home = phone.Run("tap " + ok);
                // OK returns to home without a crash, and afterwards the résumé folder exists.
                Assert.StartsWith("activity: MainActivity", home);
                Assert.DoesNotContain("crash", home);
                Assert.True(Directory.Exists(Utils.GetResumeDirectory()));
            }
        }

        [Fact]
        public void DeleteRemovesTheFileAfterTheConfirmation()
        {
            // Descending order puts Keep at row 0 and Drop at row 1.
            using (var phone = AtList("files-delete", new[] { "Keep", "Drop" }))
            {
                Assert.Contains("title: Delete resume", phone.Run("tap resume_item_view_bin_profile_button 1"));
                // No leaves both rows in place.
                Assert.Equal(new[] { "Keep.docx", "Drop.docx" }, Names(phone.Run("tap hya_button_no")));

                phone.Run("tap resume_item_view_bin_profile_button 1");
                Assert.Equal(new[] { "Keep.docx" }, Names(phone.Run("tap hya_button_yes")));
                // Yes removes Drop from the folder as well as from the list.
                Assert.Equal(new[] { "Keep.docx" }, Files());
            }
        }
    }
}
