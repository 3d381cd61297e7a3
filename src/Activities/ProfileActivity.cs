/*
 * Lists the stored profiles and applies create, delete, clone and rename results coming back from
 * dialog activities. Each result handler shows a progress dialog and does the database work
 * through ProfileViewModel on a background task. It then re-queries all profiles and, on the UI
 * thread, swaps the adapter's list, refreshes it and dismisses the dialog. mRequestCode is shared
 * by OnActivityResult, OnResume and OnPause: Android delivers a result before OnResume, so a
 * handled code makes OnResume skip its own reload, and OnPause resets it so later resumes reload.
 */
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Runtime;
using Android.Views;
using docxresumecreator.adapters;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using System.Threading.Tasks;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges =
        Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class ProfileActivity : AppCompatLocaleActivity
    {
        private AdView                   mAdView;
        private ProfileViewModel         mViewModel;
        private ProfileAdapter           mAdapter;
        /// <summary>
        /// Last request code seen by OnActivityResult; DEFAULT_REQUEST_CODE means no result has
        /// arrived since the last pause, which makes OnResume reload the list.
        /// </summary>
        private int                      mRequestCode = Constant.DEFAULT_REQUEST_CODE;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.activity_profile);

            this.mViewModel = new ProfileViewModel();
            // Set up toolbar and drawer menu
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back);
            toolbar.Title = this.Resources.GetString(Resource.String.profile_title);

            SetSupportActionBar(toolbar);

            this.ModifyAdView();
            this.SetupRecyclerView();
        }

        /// <summary>
        /// Keeps the banner view so OnResume, OnPause and OnDestroy can forward lifecycle calls to
        /// it.
        /// </summary>
        private void ModifyAdView()
        {
            this.mAdView = FindViewById<AdView>(Resource.Id.profile_activity_av);
            AdWrapper.CustomBuild(this.mAdView);
        }

        /// <summary>
        /// The divider follows the layout manager's orientation, vertical by default for
        /// LinearLayoutManager. The adapter gets its list later, from OnResume or a result handler.
        /// </summary>
        private void SetupRecyclerView()
        {
            var recyclerView = this.FindViewById<RecyclerView>(Resource.Id.recycler_view);

            var manager = new LinearLayoutManager(this);
            recyclerView.AddItemDecoration(new DividerItemDecoration(this, manager.Orientation));
            recyclerView.SetLayoutManager(manager);

            this.mAdapter = new ProfileAdapter();
            recyclerView.SetAdapter(this.mAdapter);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.profile_activity, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Home is the toolbar's back arrow: it sets an Ok result with an empty intent for
                // the caller, then goes back as the system back key would.
                case Android.Resource.Id.Home:
                    this.SetResult(Result.Ok, new Intent());
                    this.OnBackPressed();
                    return true;

                case Resource.Id.toolbar_add:
                    var createDialog = new Intent(this, typeof(ProfileCreationDialogActivity));
                    this.StartActivityForResult(createDialog, Constant.PROFILE_ACTIVITY_CREATION_REQUEST_CODE);
                    return true;

                // Started without a request code, so on return mRequestCode is still the default
                // and OnResume reloads the list, picking up any imported profile.
                case Resource.Id.toolbar_import_profile:
                    var importActivity = new Intent(this, typeof(GoogleDriveActivity));
                    importActivity.PutExtra(Constant.IS_IMPORT_PROFILE, true);
                    this.StartActivity(importActivity);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
        {
            Android.Util.Log.Info("My test", "OnActivityResult<");
            base.OnActivityResult(requestCode, resultCode, intent);
            // Recorded before any branch so OnResume can tell that this resume follows a result;
            // the code is kept even when resultCode is not Ok, which also suppresses OnResume's
            // reload.
            this.mRequestCode = requestCode;

            // Creation profile dialog
            if (requestCode == Constant.PROFILE_ACTIVITY_CREATION_REQUEST_CODE && Result.Ok == resultCode)
            {
                // The new profile takes its name and desired position from the dialog's extras,
                // and the bundled default image converted to a string.
                var profile = new ProfileModel();
                profile.ProfileName = intent.GetStringExtra(Constant.PROFILE_NAME);
                profile.DesirePosition = intent.GetStringExtra(Constant.JOB_NAME);

                // Profile image
                profile.ProfileImage = Utils.ConvertDrawableToString(this.Resources, Resource.Drawable.default_profile_image);

                // Show progress dialog
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                // Insert and reload run off the UI thread; the continuation returns through
                // RunOnUiThread because the adapter and the dialog must be touched on the UI
                // thread.
                Task.Run(() =>
                {
                    this.mViewModel.Insert(profile);
                    return this.mViewModel.QueryAllProfiles();
                }).ContinueWith(list =>
                {
                    this.RunOnUiThread(() =>
                    {
                        this.mAdapter.mList = list.Result;
                        this.mAdapter.NotifyDataSetChanged();
                        dialog.Dismiss();
                    });
                });
            }

            // Deletion profile dialog
            if (Constant.PROFILE_ACTIVITY_DELETE_REQUEST_CODE == requestCode && Result.Ok == resultCode)
            {
                // Show progress dialog
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                Task.Run(() =>
                {
                    // The id comes from the result's ID extra, with -1 when that extra is missing.
                    this.mViewModel.DeleteById(intent.GetIntExtra(Constant.ID, -1), true);
                    return this.mViewModel.QueryAllProfiles();
                }).ContinueWith(list =>
                {
                    this.RunOnUiThread(() =>
                    {
                        this.mAdapter.mList = list.Result;
                        this.mAdapter.NotifyDataSetChanged();
                        dialog.Dismiss();
                    });
                });
            }

            // Clone profile
            if (Constant.PROFILE_ACTIVITY_CLONE_REQUEST_CODE == requestCode && Result.Ok == resultCode)
            {
                // Show progress dialog
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                Task.Run(() =>
                {
                    // CLONE_POSITION is an index into the adapter's current list, read on the
                    // background thread; Id is nullable and Value takes its stored key. The loaded
                    // profile, with its children, gets the new name and position and is inserted
                    // together with them.
                    var id = this.mAdapter.mList[intent.GetIntExtra(Constant.CLONE_POSITION, -1)].Id.Value;
                    var profileWithChildren = this.mViewModel.GetWithChildren(id, true);
                    profileWithChildren.ProfileName = intent.GetStringExtra(Constant.CLONE_PROFILE_NAME);
                    profileWithChildren.DesirePosition = intent.GetStringExtra(Constant.CLONE_JOB_NAME);
                    this.mViewModel.InsertWithChildren(profileWithChildren, true);
                    return this.mViewModel.QueryAllProfiles();
                }).ContinueWith(list =>
                {
                    this.RunOnUiThread(() =>
                    {
                        this.mAdapter.mList = list.Result;
                        this.mAdapter.NotifyDataSetChanged();
                        dialog.Dismiss();
                    });
                });
            }

            // Rename profile
            if (Constant.PROFILE_ACTIVITY_RENAME_REQUEST_CODE == requestCode && Result.Ok == resultCode)
            {
                // Show progress dialog
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                Task.Run(() =>
                {
                    // Changes the adapter's own item object in place before writing it with
                    // InsertOrReplace, so the list holds the new values even before the fresh
                    // query replaces it.
                    var profile = this.mAdapter.mList[intent.GetIntExtra(Constant.RENAME_POSITION, -1)];
                    profile.ProfileName = intent.GetStringExtra(Constant.RENAME_PROFILE_NAME);
                    profile.DesirePosition = intent.GetStringExtra(Constant.RENAME_JOB_NAME);
                    this.mViewModel.InsertOrReplace(profile);
                    return this.mViewModel.QueryAllProfiles();
                }).ContinueWith(list =>
                {
                    this.RunOnUiThread(() =>
                    {
                        this.mAdapter.mList = list.Result;
                        this.mAdapter.NotifyDataSetChanged();
                        dialog.Dismiss();
                    });
                });
            }
        }

        protected override void OnResume()
        {
            Android.Util.Log.Info("My test", "OnResume<");
            base.OnResume();
            this.mAdView.Resume();

            // Check the keep screen flag
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // Show progress dialog
            if (this.mRequestCode != Constant.PROFILE_ACTIVITY_CREATION_REQUEST_CODE
                && this.mRequestCode != Constant.PROFILE_ACTIVITY_DELETE_REQUEST_CODE
                && this.mRequestCode != Constant.PROFILE_ACTIVITY_RENAME_REQUEST_CODE
                && this.mRequestCode != Constant.PROFILE_ACTIVITY_CLONE_REQUEST_CODE)
            {
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();
                Android.Util.Log.Info("My test", "OnResume in<");
                Task.Run(() =>
                {
                    return this.mViewModel.QueryAllProfiles();
                }).ContinueWith(list =>
                {
                    this.RunOnUiThread(() =>
                    {
                        this.mAdapter.mList = list.Result;
                        this.mAdapter.NotifyDataSetChanged();
                        dialog.Dismiss();
                    });
                });
            }
        }

        protected override void OnPause()
        {
            Android.Util.Log.Info("My test", "OnPause<");
            base.OnPause();
            this.mAdView.Pause();

            // Resetting here makes the next resume reload unless a new result arrives first.
            this.mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            this.mAdView.Destroy();
        }
    }
}
