/*
 * Drives the app's home screen through a scripted phone from TestSetup.Home, where each command
 * returns a text dump of the screen that tests search for activity names, view texts, window flags
 * and sent intents. Stored settings are read back from the top activity's shared preferences.
 * Drawer opens the home menu and taps an item; Return makes home show again n times by visiting
 * Templates and going back, which advances the usage counter behind the rating prompt. Each test
 * starts its own phone under a distinct name.
 */
using System;
using Android.Content;
using Android.StandIn;
using Device;
using docxresumecreator.Constants;
using Xunit;

namespace docxresumecreator.Tests
{
    /// <summary>
    /// The home screen's drawer, the About and Settings screens and the rating prompt, on the device.
    /// </summary>
    public class HomeTests
    {
        /// <summary>
        /// Mode 0 is private mode.
        /// </summary>
        private static ISharedPreferences Prefs => Host.Top.GetSharedPreferences(Constant.SHARED_PREFERENCE, 0);

        private static string Text(int id) => Host.Top.GetString(id);

        private static string Drawer(Phone phone, string item)
        {
            // Opens the drawer through the home menu, then returns the dump after tapping the
            // item.
            phone.Run("menu home");
            return phone.Run("tap " + item);
        }

        /// <summary>Leaves home for Templates and comes back, n times; gives the last screen.</summary>
        private static string Return(Phone phone, int n)
        {
            for (int i = 0; i < n; i++)
            {
                // Each visit to Templates and back counts as one more show of home.
                phone.Run("tap template_btn");
                phone.Run("back");
            }
            return phone.Screen;
        }

        [Fact]
        public void DrawerItemsSendIntentsToOtherApps()
        {
            // The phone is disposed when the test method ends.
            using var phone = TestSetup.Home("drawer");
            var link = Drawer(phone, "nav_share_with_friends");
            Assert.Contains("intent to com.android.browser: action=android.intent.action.VIEW data=" + Text(Resource.String.share_with_friends_url), link);

            var share = Drawer(phone, "nav_share_button");
            Assert.Contains("intent to android: action=android.intent.action.CHOOSER android.intent.extra.INTENT={action=android.intent.action.SEND type=text/plain", share);
            Assert.Contains("android.intent.extra.SUBJECT=" + Text(Resource.String.share_subject_text), share);
            Assert.Contains("android.intent.extra.TEXT=" + Text(Resource.String.share_message_text) + "}", share);
            Assert.Contains("android.intent.extra.TITLE=" + Text(Resource.String.share_dialog_title), share);

            var feedback = Drawer(phone, "nav_feedback");
            Assert.Contains("{action=android.intent.action.SENDTO data=mailto: android.intent.extra.EMAIL=[" + Text(Resource.String.your_email) + "]", feedback);
            Assert.Contains("android.intent.extra.SUBJECT=" + Text(Resource.String.feedback_subject), feedback);
            Assert.Contains("android.intent.extra.TEXT=" + Text(Resource.String.feedback_text) + "}", feedback);
            Assert.Contains("android.intent.extra.TITLE=" + Text(Resource.String.feedback_dialog_title), feedback);

            var policy = Drawer(phone, "nav_privacy_policy");
            Assert.Contains("intent to com.android.browser: action=android.intent.action.VIEW data=" + Text(Resource.String.privacy_policy_url), policy);
            // After an intent leaves the app, the screen stays on MainActivity with the drawer
            // closed.
            Assert.StartsWith("activity: MainActivity", policy);
            Assert.Contains("drawer=closed", policy);
        }

        [Fact]
        public void AboutShowsManifestVersionAndCurrentYear()
        {
            using var phone = TestSetup.Home("about");
            var about = Drawer(phone, "nav_about");
            Assert.StartsWith("activity: AboutActivity", about);
            // The version text is the label followed by the manifest version 1.0.
            Assert.Contains("#AboutActivityVersionInfo \"" + Text(Resource.String.Version) + " 1.0\"", about);
            // The year comes from the current clock.
            Assert.Contains("#AboutActivityLastUpdateInfo \"" + DateTime.Now.Year + " " + Text(Resource.String.LastUpdate) + "\"", about);
            Assert.StartsWith("activity: MainActivity", phone.Run("menu home"));
        }

        [Fact]
        public void KeepScreenOnSwitchStoresFlagAndAppliesToLaterScreens()
        {
            using var phone = TestSetup.Home("keepscreen");
            // The flag is off at the start.
            Assert.DoesNotContain("window: KeepScreenOn", Drawer(phone, "nav_setting"));
            Assert.Contains("window: KeepScreenOn", phone.Run("check flag_keep_screen_switch"));
            Assert.True(Prefs.GetBoolean(Constant.FLAG_KEEP_SCREEN, false));
            // Going back home and opening later screens keeps the flag applied.
            Assert.Contains("window: KeepScreenOn", phone.Run("back"));
            Assert.Contains("window: KeepScreenOn", phone.Run("tap template_btn"));
            phone.Run("back");

            // The switch shows as checked on return to Settings.
            Assert.Contains("[x]", Drawer(phone, "nav_setting"));
            Assert.DoesNotContain("window: KeepScreenOn", phone.Run("check flag_keep_screen_switch"));
            Assert.False(Prefs.GetBoolean(Constant.FLAG_KEEP_SCREEN, true));
            Assert.DoesNotContain("window: KeepScreenOn", phone.Run("back"));
            Assert.DoesNotContain("window: KeepScreenOn", phone.Run("tap resume_btn"));
        }

        [Fact]
        public void ChosenLanguageRestartsAtHomeAndLaterScreensFollowIt()
        {
            using var phone = TestSetup.Home("language");
            Assert.Contains("#active_language_textview \"English\"", Drawer(phone, "nav_setting"));
            phone.Run("tap switch_language_layout");
            // Row 4 picks Japanese; choosing a language restarts at MainActivity.
            var home = phone.Run("item 4");
            Assert.StartsWith("activity: MainActivity", home);
            Assert.Equal(Constant.JAPANESE, Prefs.GetString(Constant.LANGUAGE_KEY, null));
            Assert.Contains("#active_language_textview \"日本語\"", Drawer(phone, "nav_setting"));
            phone.Run("back");
            // Template names follow the new language.
            Assert.Contains("#templateName \"プロフェッショナル.docx\"", phone.Run("tap template_btn"));
            phone.Run("back");
            // After the restart only home remains, so one more back closes the app.
            Assert.Equal("(no activity: the app is closed)", phone.Run("back").Trim());
        }

        /// <summary>
        /// Row 4 is left out here because the previous test covers it.
        /// </summary>
        [Theory]
        [InlineData(0, "en", "English")]
        [InlineData(1, "vi", "Tiếng Việt")]
        [InlineData(2, "es", "Español")]
        [InlineData(3, "hi", "हिन्दी")]
        [InlineData(5, "ko", "한국어")]
        [InlineData(6, "fr", "Français")]
        [InlineData(7, "ru", "Русский")]
        public void EachLanguageRowSavesItsCode(int row, string code, string name)
        {
            using var phone = TestSetup.Home("language-" + code);
            Drawer(phone, "nav_setting");
            phone.Run("tap switch_language_layout");
            phone.Run("item " + row);
            Assert.Equal(code, Prefs.GetString(Constant.LANGUAGE_KEY, null));
            Assert.Contains("#active_language_textview \"" + name + "\"", Drawer(phone, "nav_setting"));
        }

        [Fact]
        public void RatingPromptOpensOnTheFourteenthShowOfHome()
        {
            using var phone = TestSetup.Home("rating");
            // Each show of home reads USAGE_COUNT (1 when unset) and stores the next number; the
            // prompt opens when it reads a multiple of 14, so on the 13th return (the 14th show).
            Assert.StartsWith("activity: MainActivity", Return(phone, 12));
            // Twelve returns give thirteen shows, so the stored counter is 14.
            Assert.Equal(14, Prefs.GetInt(Constant.USAGE_COUNT, 0));
            Assert.StartsWith("activity: RatingDialogActivity (dialog over MainActivity)", Return(phone, 1));
        }

        [Theory]
        [InlineData("web", "tap store_button", "intent to com.android.browser: action=android.intent.action.VIEW data=http://play.google.com/store/apps/details?id=")]
        [InlineData("market", "tap store_button", "intent to com.android.vending: action=android.intent.action.VIEW data=market://details?id=")]
        [InlineData("nothanks", "tap no_thanks", null)]
        public void RateOrNoThanksStopsThePrompt(string name, string command, string intent)
        {
            // The store app answers market: links only where it is installed; elsewhere the web page opens.
            using var phone = name == "market" ? TestSetup.Home("stop-market", "com.android.vending") : TestSetup.Home("stop-" + name);
            // Thirteen returns reach the fourteenth show, where the prompt opens.
            Return(phone, 13);
            var home = phone.Run(command);
            Assert.StartsWith("activity: MainActivity", home);
            if (intent != null)
            {
                // The store link ends with the app's package name.
                Assert.Contains(intent + Host.Top.PackageName, home);
            }
            Assert.True(Prefs.GetBoolean(Constant.ALREADY_RATED, false));
            // Fourteen more returns reach another multiple of 14 and still show no prompt.
            Assert.StartsWith("activity: MainActivity", Return(phone, 14));
        }

        [Theory]
        [InlineData("tap remind_me_later")]
        [InlineData("back")]
        public void LaterKeepsThePromptForFourteenShowsOn(string command)
        {
            // The command length keeps the two phones' names distinct.
            using var phone = TestSetup.Home("later-" + command.Length);
            Return(phone, 13);
            // Closing the dialog shows home again: the 15th show.
            Assert.StartsWith("activity: MainActivity", phone.Run(command));
            Assert.False(Prefs.GetBoolean(Constant.ALREADY_RATED, false));
            // Twelve returns reach the 27th show and the next one the 28th, the next multiple of
            // 14, so the prompt opens again.
            Assert.StartsWith("activity: MainActivity", Return(phone, 12));
            Assert.StartsWith("activity: RatingDialogActivity", Return(phone, 1));
        }
    }
}
