/*
 * Shows the non-standard sections of one profile and lets the user add or remove them. The profile
 * id arrives as an intent extra. OnCreate builds the toolbar, the ad banner and the list. OnResume
 * reloads the list on a background task, passing four localized section names (phSkill,
 * Achievement, section_languages, section_interests) to QueryOtherSections. Sections are created
 * through OtherSectionCreationDialogActivity, and results under the creation or delete request
 * code are handled in OnActivityResult. OnActivityResult stores the code in mRequestCode so that
 * the following OnResume does not load the list a second time, and OnPause clears it again.
 */
using Android.App;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Content;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.ViewModels;
using docxresumecreator.adapters;
using docxresumecreator.Utilities;
using System.Collections.Generic;
using System;
using Android.Content.PM;
using System.Threading.Tasks;

namespace docxresumecreator.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, Theme = "@style/AppTheme")]
    public class OtherSectionActivity : AppCompatLocaleActivity
    {
        /// <summary>
        /// Ad banner whose Resume, Pause and Destroy calls follow the activity's own lifecycle
        /// methods.
        /// </summary>
        private AdView mAdView;
        private int mProfileId;
        private LinearLayoutManager mLinearLayoutManager;
        /// <summary>
        /// Shared by the background tasks in OnActivityResult and OnResume for inserts, deletes and
        /// queries.
        /// </summary>
        private SectionViewModel mViewModel;
        /// <summary>
        /// Its mList is replaced as a whole, and only on the UI thread, after each query finishes.
        /// </summary>
        private OtherSectionAdapter mAdapter;
        /// <summary>
        /// The request code of the last result until OnPause resets it; OnResume leaves the reload
        /// to OnActivityResult after its own dialogs.
        /// </summary>
        private int mRequestCode = Constant.DEFAULT_REQUEST_CODE;

        /// <summary>
        /// The section list is loaded in OnResume, not here, so it is refreshed every time the
        /// screen comes back into view from another screen.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_other_section);
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.other_section_activity_toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_back);
            toolbar.Title = Resources.GetString(Resource.String.section_additional_information);
            mViewModel = new SectionViewModel();
            SetSupportActionBar(toolbar);
            ModifyAdView();
            SetupRecyclerView();
            // Falls back to -1 when the caller passed no PROFILE_ID. The value is forwarded to
            // other screens, stored on new sections and used in every query.
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.other_section_activity_adView);
            AdWrapper.CustomBuild(mAdView);
        }

        private void SetupRecyclerView()
        {
            RecyclerView recyclerView = FindViewById<RecyclerView>(Resource.Id.other_section_rcv);
            mLinearLayoutManager = new LinearLayoutManager(this);
            // The divider uses the layout manager's orientation, so the lines follow the list
            // direction.
            recyclerView.AddItemDecoration(new DividerItemDecoration(this, mLinearLayoutManager.Orientation));
            recyclerView.SetLayoutManager(mLinearLayoutManager);
            mAdapter = new OtherSectionAdapter();
            recyclerView.SetAdapter(mAdapter);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.other_section_toolbar, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the toolbar's navigation icon, the back arrow set in OnCreate, and it
                // behaves like the device back button.
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    return true;
                case Resource.Id.otherSectionActivityMenuItem1:
                    Intent referenceIntent = new Intent(this, typeof(ReferenceActivity));
                    referenceIntent.PutExtra(Constant.PROFILE_ID, mProfileId);
                    StartActivity(referenceIntent);
                    return true;
                case Resource.Id.otherSectionActivityMenuItem2:
                    Intent profileIntent = new Intent(this, typeof(ProfileDetailActivity));
                    profileIntent.PutExtra(Constant.PROFILE_ID, mProfileId);
                    // ReorderToFront brings an existing ProfileDetailActivity in the task forward
                    // instead of stacking a new copy.
                    profileIntent.SetFlags(ActivityFlags.ReorderToFront);
                    StartActivity(profileIntent);
                    return true;
                case Resource.Id.otherSectionActivityMenuItem3:
                    Intent createOtherSectionIntent = new Intent(this, typeof(OtherSectionCreationDialogActivity));
                    // The dialog's answer comes back to OnActivityResult under this request code.
                    StartActivityForResult(createOtherSectionIntent, Constant.OTHER_SECTION_ACTIVITY_CREATION_REQUEST_CODE);
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);
            // Android delivers the result before the activity resumes, so the code stored here is
            // already set when the next OnResume checks it.
            mRequestCode = requestCode;

            if (requestCode == Constant.OTHER_SECTION_ACTIVITY_CREATION_REQUEST_CODE && resultCode == Result.Ok)
            {
                // The new section takes the name typed in the creation dialog and belongs to the
                // current profile.
                SectionModel section = new SectionModel();
                section.Name = intentIn.GetStringExtra(Constant.OTHER_SECTION_NAME);
                section.ProfileId = mProfileId;
                AndroidX.AppCompat.App.AlertDialog dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();
                // The insert and the query run in one background task, one after the other, so the
                // reloaded list already contains the new row.
                Task.Run(() =>
                {
                    mViewModel.Insert(section);
                    return mViewModel.QueryOtherSections(mProfileId, new List<string>()
                    {
                        Resources.GetString(Resource.String.phSkill),
                        Resources.GetString(Resource.String.Achievement),
                        Resources.GetString(Resource.String.section_languages),
                        Resources.GetString(Resource.String.section_interests)
                    });
                }).ContinueWith(list =>
                {
                    // The adapter is a view object and is updated only on the UI thread, while the
                    // query result comes from a worker thread.
                    RunOnUiThread(() =>
                    {
                        mAdapter.mList = list.Result;
                        mAdapter.NotifyDataSetChanged();

                        // The progress dialog closes only after the new list is shown.
                        dialog.Dismiss();
                    });
                });
            }
            if (Constant.OTHER_SECTION_ACTIVITY_DELETE_REQUEST_CODE == requestCode && resultCode == Result.Ok)
            {
                AndroidX.AppCompat.App.AlertDialog dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();
                Task.Run(() =>
                {
                    // The id defaults to -1 when the extra is missing. The query runs after the
                    // delete, so the removed row no longer appears.
                    mViewModel.DeleteById(intentIn.GetIntExtra(Constant.SECTION_OTHER_DELETE_ID, -1), true);
                    return mViewModel.QueryOtherSections(mProfileId, new List<string>()
                    {
                        Resources.GetString(Resource.String.phSkill),
                        Resources.GetString(Resource.String.Achievement),
                        Resources.GetString(Resource.String.section_languages),
                        Resources.GetString(Resource.String.section_interests)
                    });
                }).ContinueWith(list =>
                {
                    RunOnUiThread(() =>
                    {
                        mAdapter.mList = list.Result;
                        mAdapter.NotifyDataSetChanged();
                        dialog.Dismiss();
                    });
                });
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();
            // The keep-screen-on setting is applied again on every resume, so a change made on
            // another screen takes effect here.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));
            // Each resume shows its own progress dialog and starts its own reload, except right
            // after the creation or delete dialog, whose result reloads in OnActivityResult.
            if (mRequestCode != Constant.OTHER_SECTION_ACTIVITY_CREATION_REQUEST_CODE &&
                mRequestCode != Constant.OTHER_SECTION_ACTIVITY_DELETE_REQUEST_CODE)
            {
                AndroidX.AppCompat.App.AlertDialog dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();
                Task.Run(() =>
                {
                    // Query only, with no write: this is the plain reload when returning from any
                    // other screen or on first start.
                    return mViewModel.QueryOtherSections(mProfileId, new List<string>()
                    {
                        Resources.GetString(Resource.String.phSkill),
                        Resources.GetString(Resource.String.Achievement),
                        Resources.GetString(Resource.String.section_languages),
                        Resources.GetString(Resource.String.section_interests)
                    });
                }).ContinueWith(list =>
                {
                    RunOnUiThread(() =>
                    {
                        mAdapter.mList = list.Result;
                        mAdapter.NotifyDataSetChanged();

                        dialog.Dismiss();
                    });
                });
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // The banner pauses together with the activity.
            mAdView.Pause();
            // Cleared so that the next resume not preceded by a creation or delete result reloads
            // the list itself.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The banner is released when the activity is destroyed.
            mAdView.Destroy();
        }
    }
}
