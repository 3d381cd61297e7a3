/*
 * Displays a PDF from the app's assets in a PdfView, taking the asset name from the
 * TEMPLATE_PDF_NAME extra of the starting intent. The name is read once in OnCreate, and the
 * document is loaded again in each OnResume, fitted to page width with page snapping and
 * double-tap zoom. The ad view is resumed, paused and destroyed with the activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using docxresumecreator.Constants;
using docxresumecreator.Utilities;
using PdfViewer;
using System;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
    public class TemplateViewerActivity : AppCompatLocaleActivity
    {
        private AdView mAdView;
        private string mTempatePdfName;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.template_viewer_activity);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.back_arrow);
            toolbar.Title = this.Resources.GetString(Resource.String.template_viewer_activity_title);
            SetSupportActionBar(toolbar);
            ModifyAdView();

            // Null when the extra is missing; OnResume uses the value as the asset path.
            mTempatePdfName = this.Intent.GetStringExtra(Constant.TEMPLATE_PDF_NAME);

        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.templateViewerActivityAdView);
            AdWrapper.CustomBuild(mAdView);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    base.OnBackPressed();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }


        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();

            // Reapplies the stored keep-screen flag on each resume.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));
            var pdfView = FindViewById<PdfView>(Resource.Id.templateViewer);

            // Loading here rather than in OnCreate reloads the document each time the screen
            // returns to the front, for example when the app comes back from the background.
            pdfView.FromAsset(mTempatePdfName)
.SetPageFitPolicy(PdfViewer.Util.FitPolicy.Width)
.SetPageSnap(true)
.EnableDoubletap(true)
.Load();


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
