/*
 * Drives a first start of the app on a fresh data directory. It checks that the language choice is
 * stored and that exactly one profile matching the Japanese sample file is added. It then starts
 * again on the same directory and expects the home screen to come up directly.
 */
using System;
using System.IO;
using System.Linq;
using Device;
using docxresumecreator.Constants;
using docxresumecreator.Persistent;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Services;
using Xunit;

namespace docxresumecreator.Tests
{
    /// <summary>
    /// The first launch on the device: splash, language dialog, sample profile, home screen.
    /// </summary>
    public class LaunchTests
    {
        [Fact]
        public void FirstLaunchChoosesLanguageLoadsSampleAndOpensHome()
        {
            var data = Path.Combine(TestSetup.DataDir, "launch");
            // The database is shared with other tests, so the ids present beforehand are kept to
            // single out the profile this launch adds.
            var before = DatabaseRepository.GetItems<ProfileModel>().Select(p => p.Id).ToList();
            using (var phone = Phone.Start(data))
            {
                Assert.Contains("activity: LanguageSettingDialogActivity (dialog over SplashActivity)", phone.Screen);
                // Picking item 4 in the dialog must reach MainActivity and leave Constant.JAPANESE
                // under LANGUAGE_KEY in the shared preferences.
                var home = phone.Run("item 4");
                Assert.Contains("activity: MainActivity", home);
                Assert.Contains("Button #profile_btn", home);
                var prefs = Android.StandIn.Host.Top.GetSharedPreferences(Constant.SHARED_PREFERENCE, 0);
                Assert.Equal(Constant.JAPANESE, prefs.GetString(Constant.LANGUAGE_KEY, null));
            }

            ProfileModel sample;
            using (var reader = new StreamReader(Path.Combine(AppContext.BaseDirectory, "Assets", "Profile sample ja.json")))
            {
                sample = new ProfileStorageService().LoadFile(reader);
            }
            // Exactly one new row must appear; it is reloaded with its children so its counts can
            // be compared with the sample read from the asset.
            var added = DatabaseRepository.GetItems<ProfileModel>().Where(p => !before.Contains(p.Id)).ToList();
            Assert.Single(added);
            var loaded = DatabaseRepository.GetWithChildren<ProfileModel>(added[0].Id, true);
            Assert.Equal(sample.ProfileName, loaded.ProfileName);
            Assert.Equal(sample.WorkExperiences.Count, loaded.WorkExperiences.Count);
            Assert.Equal(sample.SectionList.Count, loaded.SectionList.Count);

            // The same data directory is reused, so the second start already has a stored language
            // and must open MainActivity without the dialog.
            using (var phone = Phone.Start(data))
            {
                Assert.StartsWith("activity: MainActivity", phone.Screen);
            }
        }
    }
}
