/*
 * Home screen: sets up the toolbar, the navigation drawer and a banner ad. Three buttons open the
 * profile, template and resume screens, and drawer items lead to share, feedback, about, settings
 * and external pages. A rating prompt runs off a usage counter in shared preferences. OnResume
 * reads the counter and opens RatingDialogActivity on every fourteenth resume until a rated flag
 * is stored, and OnActivityResult sets that flag when the user rates or declines for good. The
 * AdView is resumed, paused and destroyed in step with the activity's own lifecycle.
 */
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using docxresumecreator.Constants;
using docxresumecreator.Utilities;
using Google.Android.Material.Navigation;
using System;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme.NoActionBar", MainLauncher = false, ScreenOrientation = 
        ScreenOrientation.Portrait, ConfigurationChanges =
        Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class MainActivity : AppCompatLocaleActivity, NavigationView.IOnNavigationItemSelectedListener
    {
        private static string TAG = "MainActivity";

        private AdView mAdView;
        private Android.Gms.Ads.Rewarded.RewardedAd mRewardedAd;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.main_activity);

            // Set up toolbar and drawer menu
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.Title = this.Resources.GetString(Resource.String.main_activity_title);

            SetSupportActionBar(toolbar);
            var drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            // The toggle links the toolbar's navigation icon to the drawer; SyncState then draws
            // the icon to match the drawer's current open or closed state.
            var drawerToggle = new ActionBarDrawerToggle(this, drawerLayout, toolbar, Resource.String.navigation_drawer_open, Resource.String.navigation_drawer_close);
            drawerLayout.AddDrawerListener(drawerToggle);

            drawerToggle.SyncState();
            var navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
            navigationView.SetNavigationItemSelectedListener(this);

            this.SetupTableEvents();
            this.ModifyAdView();

            MobileAds.Initialize(this);
        }

        /// <summary>
        /// Stores the rated flag that OnResume checks; once it is true the counter stops and the
        /// rating prompt is not shown again. Commit writes synchronously, so the flag is saved
        /// before the next resume reads it.
        /// </summary>
        private void SetAlreadyRated()
        {
            var prefs = this.GetSharedPreferences(Constant.SHARED_PREFERENCE, FileCreationMode.Private);
            var editor = prefs.Edit();
            editor.PutBoolean(Constant.ALREADY_RATED, true);
            editor.Commit();
        }

        private bool CheckAlreadyRated()
        {
            var prefs = this.GetSharedPreferences(Constant.SHARED_PREFERENCE, FileCreationMode.Private);
            return prefs.GetBoolean(Constant.ALREADY_RATED, false);
        }

        /// <summary>
        /// Read-modify-write of the counter; because GetUsageCount defaults to 1, the first call
        /// stores 2.
        /// </summary>
        private void IncreaseUsageCount()
        {
            var prefs = this.GetSharedPreferences(Constant.SHARED_PREFERENCE, FileCreationMode.Private);
            var editor = prefs.Edit();
            editor.PutInt(Constant.USAGE_COUNT, this.GetUsageCount() + 1);
            editor.Commit();
        }

        /// <summary>
        /// Returns 1 when no count has been stored yet, so the first resume reads 1 and, since 1 %
        /// 14 is not 0, does not show the prompt.
        /// </summary>
        private int GetUsageCount()
        {
            var prefs = this.GetSharedPreferences(Constant.SHARED_PREFERENCE, FileCreationMode.Private);
            return prefs.GetInt(Constant.USAGE_COUNT, 1);
        }

        /// <summary>
        /// Keeps the banner view in a field so OnResume, OnPause and OnDestroy can forward
        /// lifecycle calls to it, after AdWrapper has configured it.
        /// </summary>
        private void ModifyAdView()
        {
            this.mAdView = FindViewById<AdView>(Resource.Id.avMainActivity);
            AdWrapper.CustomBuild(this.mAdView);
        }

        /// <summary>
        /// Each button starts its screen for a result with its own request code; OnActivityResult
        /// acts only on the rating code, so results from these screens go to the base class and are
        /// otherwise ignored.
        /// </summary>
        private void SetupTableEvents()
        {
            this.FindViewById(Resource.Id.profile_btn).Click += (Object, EventArgs) =>
            {
                var profileActivity = new Intent(this, typeof(ProfileActivity));
                this.StartActivityForResult(profileActivity, Constant.PROFILE_REQUEST_CODE);
            };

            this.FindViewById(Resource.Id.template_btn).Click += (Object, EventArgs) =>
            {
                var templateActivity = new Intent(this, typeof(TemplateActivity));
                this.StartActivityForResult(templateActivity, Constant.TEMPLATE_REQUEST_CODE);
            };

            this.FindViewById(Resource.Id.resume_btn).Click += (Object, EventArgs) =>
            {
                var resumeActivity = new Intent(this, typeof(ResumeActivity));
                this.StartActivityForResult(resumeActivity, Constant.RESUME_REQUEST_CODE);
            };
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
        {
            base.OnActivityResult(requestCode, resultCode, intent);

            // Only the rating screen's result is handled. Result.Ok means the user chose to rate:
            // the store page for this package is opened, and the rated flag is set whether the
            // store app or the browser fallback was used.
            if (Constant.RATING_REQUEST_CODE == requestCode)
            {   
                if (Result.Ok == resultCode)
                {
                    // https://stackoverflow.com/questions/10816757/rate-this-app-link-in-google-play-store-app-on-the-phone
                    var uri = Android.Net.Uri.Parse("market://details?id=" + this.PackageName);
                    var goToMarket = new Intent(Intent.ActionView, uri);
                    // NoHistory keeps the opened page out of the back stack once the user leaves
                    // it, and MultipleTask with NewDocument opens it as its own task rather than
                    // inside this one.
                    goToMarket.AddFlags(ActivityFlags.NoHistory | ActivityFlags.MultipleTask | ActivityFlags.NewDocument);
                    try
                    {
                        this.StartActivity(goToMarket);
                    }
                    catch (ActivityNotFoundException)
                    {
                        // if market is not installed, open in a browser.
                        this.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + this.PackageName)));
                    }
                    this.SetAlreadyRated();
                }
                else if (resultCode == Result.Canceled)
                {
                    // A plain back press yields null data here, which counts as "later".
                    var noThanks = intent?.GetIntExtra(Constant.NO_THANKS, -1);

                    // A GetIntExtra default of -1 and a null from a missing intent both fail this
                    // test, so only an explicit "no thanks" stops future prompts. Any other cancel
                    // leaves the counter running, and the prompt returns at the next multiple of
                    // 14.
                    if (noThanks == Constant.NO_THANKS_CODE)
                    {
                        this.SetAlreadyRated();
                    }
                }
            }
        }

        /// <summary>
        /// Back first closes an open drawer; only when the drawer is already closed does it fall
        /// through to the default behaviour, which finishes the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            var drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            if (drawerLayout.IsDrawerOpen(GravityCompat.Start))
            {
                drawerLayout.CloseDrawer(GravityCompat.Start);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.top_nav_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_information)
            {
                // The dialog cannot be cancelled by back or outside taps, so its confirm button,
                // whose handler is empty, is the only way to dismiss it.
                new AlertDialog.Builder(this).SetPositiveButton(text: GetString(Resource.String.alert_dialog_confirm_title), (sender, args) => { }).SetCancelable(false).SetMessage(GetString(Resource.String.web_update_contents)).SetTitle(GetString(Resource.String.web_update_title)).Show();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Every branch, and an unmatched id, ends by closing the drawer; returning false tells
        /// NavigationView not to mark the tapped item as selected.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            if (id == Resource.Id.nav_share_with_friends)
            {
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(this.GetString(Resource.String.share_with_friends_url)));
                intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.MultipleTask | ActivityFlags.NewDocument);
                this.StartActivity(intent);
            }

            else if (id == Resource.Id.nav_share_button)
            {
                var shareIntent = new Intent();
                shareIntent.SetAction(Intent.ActionSend);
                // Text Subject
                shareIntent.PutExtra(Intent.ExtraSubject, this.GetString(Resource.String.share_subject_text));
                // Text Body
                shareIntent.PutExtra(Intent.ExtraText, this.GetString(Resource.String.share_message_text));

                shareIntent.SetType("text/plain");

                shareIntent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.MultipleTask | ActivityFlags.NewDocument);
                // Sharing text with custom share dialog.
                this.StartActivity(Intent.CreateChooser(shareIntent, this.GetString(Resource.String.share_dialog_title)));
            }

            else if (id == Resource.Id.nav_feedback)
            {
                // ActionSendto with a bare mailto URI limits the chooser to email apps; ExtraEmail
                // must be a string array, here holding one recipient address from resources.
                var intent = new Intent(Intent.ActionSendto);
                intent.SetData(Android.Net.Uri.Parse("mailto:"));
                intent.PutExtra(Intent.ExtraEmail, new string[] { this.GetString(Resource.String.your_email) });
                intent.PutExtra(Intent.ExtraSubject, this.GetString(Resource.String.feedback_subject));
                intent.PutExtra(Intent.ExtraText, this.GetString(Resource.String.feedback_text));
                this.StartActivity(Intent.CreateChooser(intent, this.GetString(Resource.String.feedback_dialog_title)));
            }

            else if (id == Resource.Id.nav_about)
            {
                Intent about = new Intent(this, typeof(AboutActivity));
                this.StartActivity(about);
            }

            else if (id == Resource.Id.nav_setting)
            {
                Intent settingActivity = new Intent(this, typeof(SettingActivity));
                this.StartActivity(settingActivity);
            }

            else if (id == Resource.Id.nav_privacy_policy)
            {
                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(this.GetString(Resource.String.privacy_policy_url)));
                intent.AddFlags(ActivityFlags.NoHistory | ActivityFlags.MultipleTask | ActivityFlags.NewDocument);
                this.StartActivity(intent);
            }

            DrawerLayout drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            drawer.CloseDrawer(GravityCompat.Start);
            return false;
        }

        protected override void OnResume()
        {
            base.OnResume();
            this.mAdView.Resume();

            // Check the keep screen flag
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // The counter is read before it is incremented, so the prompt shows when the stored
            // count is 14, 28, 42 and so on. Example: resumes read 1 through 13 with no prompt;
            // the fourteenth reads 14, opens the dialog and stores 15. Unless the user's choice
            // set the rated flag, returning from the dialog resumes again, reads 15 and keeps
            // counting.
            if (this.CheckAlreadyRated() == false)
            {
                var usageCount = this.GetUsageCount();
                if (usageCount % 14 == 0)
                {
                    var ratingActivity = new Intent(this, typeof(RatingDialogActivity));
                    this.StartActivityForResult(ratingActivity, Constant.RATING_REQUEST_CODE);
                }
                this.IncreaseUsageCount();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            this.mAdView.Pause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.mAdView.Destroy();
        }
    }
}
