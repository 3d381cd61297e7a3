/*
 * Shows the default sections in a RecyclerView and hands the list on to TemplateActivity. On
 * resume, while the adapter list is empty, TemplateCustomViewModel loads the default sections on a
 * background task behind a DialogService dialog, and the result is set into the adapter on the UI
 * thread. The save button serializes the adapter's current list to JSON. It then starts
 * TemplateActivity with that JSON, the profile id from the starting intent, and IS_SCENARIO set to
 * true.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using Android.Widget;
using docxresumecreator.adapters;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.Constants;
using docxresumecreator.ViewModels;
using docxresumecreator.Models;
using Newtonsoft.Json;
using docxresumecreator.Utilities;
using System.Threading.Tasks;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
    public class TemplateCustomActivity : AppCompatLocaleActivity
    {
        private AdView mAdView;
        private TemplateCustomViewModel mViewModel;
        private TemplateCustomAdapter mAdapter;
        //mProfileId use for TemplateActivity
        private int mProfileId;




        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.template_custom_activity);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.back_arrow);
            toolbar.Title = this.Resources.GetString(Resource.String.template_custom_activity_title);
            // Created before SetupRecyclerView and before OnResume, which uses it to query the
            // sections.
            mViewModel = new TemplateCustomViewModel();
            SetSupportActionBar(toolbar);
            ModifyAdView();

            SetupRecyclerView();

            // Gets -1 when the starting intent has no PROFILE_ID; the value is forwarded
            // unchanged.
            mProfileId = this.Intent.GetIntExtra(Constant.PROFILE_ID, -1);
            FindViewById<Button>(Resource.Id.save_and_move).Click += (object sender, EventArgs e) =>
            {
                Intent mIntent = new Intent(this, typeof(TemplateActivity));
                // Serializes the adapter's list as it stands at tap time, so TemplateActivity
                // receives the user's edits as a JSON string.
                mIntent.PutExtra(Constant.TEMPLATE_CUSTOM, JsonConvert.SerializeObject(mAdapter.mList));
                mIntent.PutExtra(Constant.PROFILE_ID, mProfileId);
                mIntent.PutExtra(Constant.IS_SCENARIO, true);
                StartActivity(mIntent);
            };
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.templateCustomActivityAdView);
            AdWrapper.CustomBuild(mAdView);
        }

        private void SetupRecyclerView()
        {
            var sectionRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            var linearLayoutManager = new LinearLayoutManager(this);
            sectionRecyclerView.AddItemDecoration(new DividerItemDecoration(this, linearLayoutManager.Orientation));
            sectionRecyclerView.SetLayoutManager(linearLayoutManager);
            mAdapter = new TemplateCustomAdapter();
            sectionRecyclerView.SetAdapter(mAdapter);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent mIntent;
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    mIntent = new Intent();
                    // The caller gets Ok with no extras whenever the up button is used.
                    SetResult(Result.Ok, mIntent);
                    base.OnBackPressed();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The ad view is resumed, paused and destroyed alongside the activity.
            mAdView.Resume();

            // Reapplies the stored keep-screen flag on each resume, picking up changes made in
            // settings.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));
            // The default sections are loaded on the first resume only, so the section changes the
            // user made here are kept when the screen returns.
            if (mAdapter.mList.Count == 0)
            {
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();
                Task.Run(() =>
                {
                    // Runs off the UI thread, with the activity passed as context.
                    return mViewModel.QueryAllDefaultSections(this);
                }).ContinueWith(list =>
                {
                    RunOnUiThread(() =>
                    {

                        // The list is replaced only on the UI thread, where the adapter and
                        // RecyclerView are touched.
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
            mAdView.Pause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mAdView.Destroy();
        }
    }
}
