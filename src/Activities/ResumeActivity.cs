/*
 * Lists saved resumes in a RecyclerView and refills it from ResumeViewModel when the screen
 * resumes, when the sort order changes, or when a delete, clone or rename screen returns Ok. Each
 * refill shows a dialog from DialogService and runs QueryAllResumes on a background task with the
 * sort value kept in shared preferences. Back on the UI thread it swaps the adapter's list and
 * dismisses the dialog. mRequestCode carries the last activity-result code from OnActivityResult
 * into OnResume so the two don't both reload, and OnPause resets it. Storage permissions are
 * requested on create, and resume-time loading waits until they are granted.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.Constants;
using docxresumecreator.ViewModels;
using docxresumecreator.Models;
using docxresumecreator.adapters;
using System.Threading.Tasks;
using Android;
using Android.Net;
using docxresumecreator.Utilities;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]

    public class ResumeActivity : AppCompatLocaleActivity
    {
        private AdView mAdView;
        private ResumeViewModel mViewModel;
        private ResumeAdapter mAdapter;
        /// <summary>
        /// Set by the permission check in OnCreate and by the permission result; OnResume loads the
        /// list only while this is true.
        /// </summary>
        private bool mExternalStoragePermission;
        /// <summary>
        /// Holds the request code of the last OnActivityResult, which OnResume reads to skip its
        /// own reload and OnPause resets. Android delivers OnActivityResult before OnResume, so the
        /// value is set in time.
        /// </summary>
        private int mRequestCode = Constant.DEFAULT_REQUEST_CODE;



        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.resume_activity);
            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.back_arrow);
            toolbar.Title = this.Resources.GetString(Resource.String.resume_activity_title);
            mViewModel = new ResumeViewModel();
            SetSupportActionBar(toolbar);

            SetupRecyclerView();
            ModifyAdView();
            // Runs after the adapter exists; OnResume loads the list only once this check or a
            // later grant has set the permission flag.
            CheckSelfPermissionExternalStorage();
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.templateActivityAdView);
            AdWrapper.CustomBuild(mAdView);
        }

        private void SetupRecyclerView()
        {
            var resumeRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            var linearLayoutManager = new LinearLayoutManager(this);
            resumeRecyclerView.AddItemDecoration(new DividerItemDecoration(this, linearLayoutManager.Orientation));
            resumeRecyclerView.SetLayoutManager(linearLayoutManager);
            mAdapter = new ResumeAdapter();
            resumeRecyclerView.SetAdapter(mAdapter);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.resume_activity_menu, menu);
            return true;
        }

        private void CheckSelfPermissionExternalStorage()
        {
            // Both permissions must already be granted to skip the request; if either is missing,
            // both are requested together and the flag stays false until the result arrives.
            if (CheckSelfPermission(Manifest.Permission.WriteExternalStorage) != Android.Content.PM.Permission.Granted ||
                CheckSelfPermission(Manifest.Permission.ReadExternalStorage) != Android.Content.PM.Permission.Granted)
            {
                mExternalStoragePermission = false;
                RequestPermissions(new String[] { Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage }, Constant.EXTERNAL_STORAGE_PERMISSION_ACTIVITY_REQUEST_CODE);
            }
            else mExternalStoragePermission = true;
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (requestCode == Constant.EXTERNAL_STORAGE_PERMISSION_ACTIVITY_REQUEST_CODE)
            {
                 // Only the first result is checked, which is the read permission given the order
                 // of the request array; a denied or empty result leaves the flag false.
                 if ((grantResults.Length > 0) && grantResults[0] == Android.Content.PM.Permission.Granted)
                     mExternalStoragePermission = true;
            }
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Returns Ok with an empty intent before going back, so the caller gets a result
                // from the up button.
                case Android.Resource.Id.Home:
                    Intent mIntent = new Intent();
                    SetResult(Result.Ok, mIntent);
                    base.OnBackPressed();
                    return true;
                case Resource.Id.resume_activity_menu_sort:
                    // Index 0 is descending and index 1 is ascending; DialogClick stores the
                    // tapped index as the sort value.
                    string[] items = new string[] { GetString(Resource.String.descending_op), GetString(Resource.String.ascending_op) };
                    AndroidX.AppCompat.App.AlertDialog.Builder mDialog = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
                    mDialog.SetTitle(GetString(Resource.String.sortby));
                    mDialog.SetItems(items, DialogClick);
                    // Not cancelable, so back and outside touches leave it open and it closes only
                    // when an option is tapped.
                    mDialog.SetCancelable(false);
                    AndroidX.AppCompat.App.AlertDialog alertBuilder = mDialog.Create();
                    alertBuilder.Show();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }


        private void SetSortBy(int which)
        {
            // Commit writes synchronously, so the GetSortBy call that follows in DialogClick reads
            // the new value.
            ISharedPreferences pres = GetSharedPreferences(Constant.SHARED_PREFERENCE, 0);
            ISharedPreferencesEditor editor = pres.Edit();
            editor.PutInt(Constant.SORT_NAME, which);
            editor.Commit();
        }

        /// <summary>
        /// Returns -1 when no sort choice has ever been saved, and that value is passed to
        /// QueryAllResumes as is.
        /// </summary>
        private int GetSortBy()
        {
            ISharedPreferences pres = GetSharedPreferences(Constant.SHARED_PREFERENCE, 0);
            return pres.GetInt(Constant.SORT_NAME, -1);
        }

        /// <summary>
        /// Example: tapping ascending stores 1, shows the dialog, queries with sort value 1 off the
        /// UI thread, then swaps the adapter list and dismisses the dialog back on the UI thread.
        /// </summary>
        private void DialogClick(object sender, DialogClickEventArgs e)
        {
            SetSortBy(e.Which);
            var dialog = DialogService.CreateAlertDialog(this);
            dialog.Show();
            Task.Run(() =>
            {
                return mViewModel.QueryAllResumes(GetSortBy());
            }).ContinueWith(list =>
            {
                RunOnUiThread(() =>
                {
                    // Reading Result of a faulted task would throw, so on failure the old list
                    // stays and only the dialog is dismissed.
                    if (!list.IsFaulted)
                    {
                        mAdapter.mList = list.Result;
                        mAdapter.NotifyDataSetChanged();
                    }

                    dialog.Dismiss();
                });
            });
        }

        /// <summary>
        /// Each Ok branch runs its change and the following query in one background task, so the
        /// refreshed list includes the change. Results that are not Ok do nothing here, yet
        /// mRequestCode still records the code, so OnResume skips its reload.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);
            mRequestCode = requestCode;
            if (requestCode == Constant.RESUME_ACTIVITY_DELETE_REQUEST_CODE && resultCode == Result.Ok)
            {
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();
                Task.Run(() =>
                {
                    // The name to delete comes from the RESUME_NAME_DELETE extra set by the screen
                    // that returned the result.
                    mViewModel.Delete(intentIn.GetStringExtra(Constant.RESUME_NAME_DELETE));
                    return mViewModel.QueryAllResumes(GetSortBy());
                }).ContinueWith(list =>
                {
                    RunOnUiThread(() =>
                    {
                        if (!list.IsFaulted)
                        {
                            mAdapter.mList = list.Result;
                            mAdapter.NotifyDataSetChanged();
                        }

                        dialog.Dismiss();
                    });
                });
            }
            else if (requestCode == Constant.RESUME_ACTIVITY_CLONE_DIALOG_REQUEST_CODE && resultCode == Result.Ok)
            {
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();
                Task.Run(() =>
                {
                    // Source name and new name arrive in two separate extras, and the clone
                    // finishes before the list is queried again.
                    mViewModel.Clone(intentIn.GetStringExtra(Constant.CLONE_RESUME_NAME), intentIn.GetStringExtra(Constant.NEW_CLONE_RESUME_NAME));
                    return mViewModel.QueryAllResumes(GetSortBy());
                }).ContinueWith(list =>
                {
                    RunOnUiThread(() =>
                    {
                        if (!list.IsFaulted)
                        {
                            mAdapter.mList = list.Result;
                            mAdapter.NotifyDataSetChanged();
                        }

                        dialog.Dismiss();
                    });
                });
            }
            else if (requestCode == Constant.RESUME_ACTIVITY_RENAME_DIALOG_REQUEST_CODE && resultCode == Result.Ok)
            {
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();
                Task.Run(() =>
                {
                    mViewModel.Rename(intentIn.GetStringExtra(Constant.OLD_RENAME_RESUME_NAME), intentIn.GetStringExtra(Constant.NEW_RENAME_RESUME_NAME));
                    return mViewModel.QueryAllResumes(GetSortBy());
                }).ContinueWith(list =>
                {
                    RunOnUiThread(() =>
                    {
                        if (!list.IsFaulted)
                        {
                            mAdapter.mList = list.Result;
                            mAdapter.NotifyDataSetChanged();
                        }

                        dialog.Dismiss();
                    });
                });
            }
            else if (requestCode == Constant.RESUME_ACTIVITY_INSTALL_MICROSOFT_WORD_REQUEST_CODE && resultCode == Result.Ok)
            {
                Intent marketIntent = new Intent();
                marketIntent.SetAction(Intent.ActionView);
                // NoHistory keeps the store screen out of the back stack once it is left, and
                // NewTask starts it in its own task.
                marketIntent.AddFlags(ActivityFlags.NoHistory);
                marketIntent.AddFlags(ActivityFlags.NewTask);
                // Opens the store details page for the package named in MS_WORD_PACKAGE_NAME
                // through a market: URI.
                marketIntent.SetData(Android.Net.Uri.Parse("market://details?id=" + Constant.MS_WORD_PACKAGE_NAME));
                StartActivity(marketIntent);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();

            // Reapplies the stored keep-screen flag each time the screen comes to the front, so a
            // change made in settings takes effect here.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));
            if (mExternalStoragePermission)
            {
                // Skips the reload when OnActivityResult has just handled one of these codes,
                // since that method either starts its own query or leaves the screen for the
                // store; other codes reload.
                if (mRequestCode != Constant.RESUME_ACTIVITY_DELETE_REQUEST_CODE && mRequestCode != Constant.RESUME_ACTIVITY_CLONE_DIALOG_REQUEST_CODE && mRequestCode != Constant.RESUME_ACTIVITY_RENAME_DIALOG_REQUEST_CODE && mRequestCode != Constant.RESUME_ACTIVITY_INSTALL_MICROSOFT_WORD_REQUEST_CODE && mRequestCode != Constant.EXTERNAL_STORAGE_PERMISSION_ACTIVITY_REQUEST_CODE)
                {
                    var dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();
                    Task.Run(() =>
                    {
                        return mViewModel.QueryAllResumes(GetSortBy());
                    }).ContinueWith(list =>
                    {
                        RunOnUiThread(() =>
                        {
                            if (!list.IsFaulted)
                            {
                                mAdapter.mList = list.Result;
                                mAdapter.NotifyDataSetChanged();
                            }

                            dialog.Dismiss();
                        });
                    });
                }
            }
            
        }

        protected override void OnPause()
        {
            base.OnPause();
            mAdView.Pause();
            // Resetting here means a later resume reloads unless a new activity result sets the
            // code again first.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mAdView.Destroy();
        }
    }
}
