/*
 * Shows the About screen: a toolbar with a back arrow, a banner ad, the installed version name and
 * a year line. The ad view looked up in OnCreate is then resumed, paused and destroyed along with
 * the activity, so OnCreate must run before the other lifecycle methods touch mAdView.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.App;
using System;
using Google.Android.Material.BottomSheet;
using Android.Text.Style;
using Android.Text;
using Android.Gms.Ads;
using docxresumecreator;
using docxresumecreator.Utilities;
using docxresumecreator.Constants;
using AndroidX.Fragment.App;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class AboutActivity : AppCompatLocaleActivity
    {
        private AdView mAdView;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_about);

            // create toolbar
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.ToolbarId);
            toolbar.SetNavigationIcon(Resource.Drawable.Back);
            toolbar.Title = this.Resources.GetString(Resource.String.About); // Set title toolbar
            SetSupportActionBar(toolbar);

            ModifyAdView();

            try
            {
                TextView versionInfo = FindViewById<TextView>(Resource.Id.AboutActivityVersionInfo);
                // The version name comes from the package manager for this app's own package.
                // GetPackageInfo throws NameNotFoundException when the package is not found; that
                // is caught below, and both text views keep their layout text because the year
                // line is set after this call.
                versionInfo.Text = GetString(Resource.String.Version) + " " + PackageManager.GetPackageInfo(PackageName, 0).VersionName;

                TextView createDateInfo = FindViewById<TextView>(Resource.Id.AboutActivityLastUpdateInfo);
                // The year is read from the device calendar each time the screen is created. The
                // line is the current calendar year, then a space, then the LastUpdate string, not
                // a stored build date.
                createDateInfo.Text = Java.Util.Calendar.Instance.Get(Java.Util.CalendarField.Year).ToString() + " " + GetString(Resource.String.LastUpdate);
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException e)
            {
                e.PrintStackTrace();
            }
        }
        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.AdView);
            AdWrapper.CustomBuild(this.mAdView);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int itemId = item.ItemId;
            // The toolbar navigation icon set in OnCreate reports Android.Resource.Id.Home, which
            // is handled here as an ordinary back press.
            if (itemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();
            // The keep-screen-on preference is read again and applied on every resume, so its
            // current value holds whenever this screen is in the foreground.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));
        }
        protected override void OnPause()
        {
            base.OnPause();
            mAdView.Pause();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mAdView.Destroy();
        }
    }

}
