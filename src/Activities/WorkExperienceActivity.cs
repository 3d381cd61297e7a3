/*
 * Edits the list of work experiences for one profile in memory and saves them only when the user
 * confirms. The adapter holds the visible list, a list of removed entries and an IsDataChange
 * flag, which adding or deleting here sets. While the flag is set, back, next and save-and-preview
 * open YesNoCancelDialogActivity with the chosen menu id, and OnActivityResult completes that
 * action after Yes, which saves in the background, or No, which discards. OnResume reloads from
 * storage only when nothing is pending, and mRequestCode, set in OnActivityResult and reset in
 * OnPause, keeps that reload from running right after a dialog result.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;

using docxresumecreator.adapters;
using docxresumecreator.Constants;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using docxresumecreator.Persistent.Entities;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class WorkExperienceActivity : AppCompatLocaleActivity
    {
        private AdView mAdView;

        /// <summary>
        /// Profile the entries belong to, or -1 if the extra is missing; new entries take it as
        /// their ProfileId and it is passed on to the next screens.
        /// </summary>
        private int mProfileId;

        /// <summary>
        /// Last request code seen in OnActivityResult; read by the OnResume that follows it, then
        /// reset in OnPause.
        /// </summary>
        private int mRequestCode = Constant.DEFAULT_REQUEST_CODE;

        /// <summary>
        /// Kept as a field so a newly added entry can be scrolled into view.
        /// </summary>
        private LinearLayoutManager mLinearLayoutManager;

        private WorkExperienceViewModel mViewModel;

        private WorkExperienceAdapter mAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_work_experience_common);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back);
            toolbar.Title = Resources.GetString(Resource.String.work_experience_txt);

            mViewModel = new WorkExperienceViewModel();
            SetSupportActionBar(toolbar);

            ModifyAdView();

            SetupRecyclerView();

            // Read after the adapter is set up; the adapter is created without it, and the first
            // use is the load in OnResume.
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.adview);
            AdWrapper.CustomBuild(mAdView);
        }

        private void SetupRecyclerView()
        {
            var recyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.my_recycler_view_work_experience);

            mLinearLayoutManager = new LinearLayoutManager(this);
            recyclerView.AddItemDecoration(new DividerItemDecoration(this, mLinearLayoutManager.Orientation));

            recyclerView.SetLayoutManager(mLinearLayoutManager);

            mAdapter = new WorkExperienceAdapter();
            recyclerView.SetAdapter(mAdapter);
        }

        // Override method
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning true makes the inflated menu show.
            MenuInflater.Inflate(Resource.Menu.workexp_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    {
                        // With unsaved changes the dialog opens instead of leaving; the Home id
                        // travels through it and comes back in the result so the same action can
                        // finish afterwards.
                        if (mAdapter.IsDataChange)
                        {
                            var intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_warning);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.warning_txt);
                            intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.msg_warning_work_experience);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);

                            StartActivityForResult(intent, Constant.WORK_EXP_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            OnBackPressed();
                        }
                        
                        return true;
                    }

                // Next goes on to the project screen for the same profile, after the same
                // unsaved-change check.
                case Resource.Id.action_next:
                    {
                        if (mAdapter.IsDataChange)
                        {
                            var intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_warning);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.warning_txt);
                            intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.msg_warning_work_experience);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.action_next);

                            StartActivityForResult(intent, Constant.WORK_EXP_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            var intent = new Intent(this, typeof(ProjectActivity));

                            intent.PutExtra(Constant.PROFILE_ID, mProfileId);

                            StartActivity(intent);
                        }

                        return true;
                    }

                case Resource.Id.action_save_n_preview:
                {
                        if (mAdapter.IsDataChange)
                        {
                            var intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_warning);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.warning_txt);
                            intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.msg_warning_work_experience);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.action_save_n_preview);

                            StartActivityForResult(intent, Constant.WORK_EXP_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            var intent = new Intent(this, typeof(ProfileDetailActivity));
                            intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                            // ClearTop brings an existing ProfileDetailActivity in this task to
                            // the front and closes the screens above it, this one included,
                            // instead of stacking a new copy.
                            intent.SetFlags(ActivityFlags.ClearTop);
                            StartActivity(intent);
                        }
                        
                        return true;
                }

                case Resource.Id.action_add_work_experience:
                    {
                        // New entries start empty but already carry the profile id, so
                        // InsertOrReplaces stores them under that profile on save.
                        var workExperienceModel = new WorkExperienceModel();
                        workExperienceModel.ProfileId = mProfileId;

                        mAdapter.IsDataChange = true;
                        mAdapter.mList.Add(workExperienceModel);
                        mAdapter.NotifyDataSetChanged();

                        // Scrolls to the new last index; with three entries before the add, the
                        // count becomes 4 and the new entry sits at index 3.
                        mLinearLayoutManager.ScrollToPosition(mAdapter.mList.Count - 1);

                        return true;
                    }
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The system back key gets the same check as the toolbar Home button and sends the Home
        /// id, so both paths end in base.OnBackPressed.
        /// </summary>
        public override void OnBackPressed()
        {
            if (mAdapter.IsDataChange)
            {
                var intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_warning);
                intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.warning_txt);
                intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.msg_warning_work_experience);
                intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);

                StartActivityForResult(intent, Constant.WORK_EXP_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                base.OnBackPressed();
            }
        }
        

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);
            // Stored so the OnResume that Android runs right after this callback skips the reload
            // and keeps the in-memory list.
            mRequestCode = requestCode;
            // Result.Canceled, the dialog's Cancel, matches neither branch below, so the user
            // stays on the screen with the edits intact.
            if (requestCode == Constant.WORK_EXP_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // With no returned intent the id is -1, which matches no case in
                // OnOptionsItemSelectedEx, so no navigation follows.
                var optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;
                // Ok is the dialog's Yes: removed entries are deleted, then the remaining list is
                // inserted or replaced, all off the UI thread.
                if (resultCode == Result.Ok)
                {
                    var dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();

                    Task.Run(() =>
                    {
                        mViewModel.Deletes(mAdapter.mDeleteList);
                        mViewModel.InsertOrReplaces(mAdapter.mList);

                        // Cleared on the worker thread before the continuation runs, so the action
                        // that follows sees no pending changes.
                        mAdapter.IsDataChange = false;
                    }).ContinueWith(t =>
                    {
                        // A faulted save stays on the screen with the edits still marked.
                        RunOnUiThread((() =>
                        {
                            if (!t.IsFaulted)
                            {
                                OnOptionsItemSelectedEx(optionId);
                            }
                            dialog.Dismiss();
                        }));
                    });
                }
                else if (resultCode == Result.FirstUser)
                {
                    // FirstUser is the dialog's No: the flag is cleared and the chosen action runs
                    // at once; the discarded edits are replaced by stored data the next time
                    // OnResume loads.
                    mAdapter.IsDataChange = false;
                    OnOptionsItemSelectedEx(optionId);
                }
            }

            // A confirmed delete carries the row position; the entry moves to mDeleteList and
            // leaves storage only on the next save. Example: position 1 of [A, B, C] leaves [A, C]
            // with B queued for deletion.
            if (requestCode == Constant.WORK_EXP_ACTIVITY_DELETE_REQUEST_CODE && resultCode == Result.Ok)
            {
                var deletePosition = intentIn.GetIntExtra(Constant.WORK_EXP_DELETE_POSITION, -1);

                mAdapter.mDeleteList.Add(mAdapter.mList[deletePosition]);

                mAdapter.mList.RemoveAt(deletePosition);
                mAdapter.IsDataChange = true;
                mAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Finishes the action chosen before the unsaved-changes dialog; Home calls
        /// base.OnBackPressed directly so the override's check is not run again, and an id matching
        /// no case does nothing.
        /// </summary>
        private void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    {
                        base.OnBackPressed();
                        return;
                    }

                case Resource.Id.action_next:
                    {
                        var intent = new Intent(this, typeof(ProjectActivity));

                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);

                        StartActivity(intent);
                        return;
                    }

                case Resource.Id.action_save_n_preview:
                    {
                        var intent = new Intent(this, typeof(ProfileDetailActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        intent.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(intent);
                        return;
                    }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            mAdView.Resume();

            // Re-applies the saved keep-screen-on setting every time the screen comes back.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // Skips reloading after a save or delete result, and while there are unsaved edits, so
            // in-memory edits such as a pending deletion are not overwritten by stored data.
            if (!mAdapter.IsDataChange &&
                mRequestCode != Constant.WORK_EXP_ACTIVITY_SAVE_REQUEST_CODE &&
                mRequestCode != Constant.WORK_EXP_ACTIVITY_DELETE_REQUEST_CODE)
            {
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                Task.Run(() =>
                {
                    return mViewModel.QueryWorkExpsByForeignId(mProfileId);
                }).ContinueWith(list =>
                {
                    RunOnUiThread(() =>
                    {
                        // A successful load replaces the list and also empties mDeleteList, since
                        // the shown entries now come from storage; a failed load keeps the old
                        // list and only closes the progress dialog.
                        if (!list.IsFaulted)
                        {
                            mAdapter.mDeleteList.Clear();
                            mAdapter.mList = list.Result;
                            mAdapter.NotifyDataSetChanged();
                        }

                        dialog.Dismiss();
                    });
                });
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            mAdView.Pause();

            // Clears the stored code so a later return to this screen reloads from storage.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            mAdView.Destroy();
        }
    }
}
