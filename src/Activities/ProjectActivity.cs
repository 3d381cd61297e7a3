/*
 * Edits the list of projects attached to one profile. A RecyclerView adapter holds the working
 * list, a separate list of removed entries and an IsDataChange flag. Menu actions append blank
 * entries, and a delete result moves an entry from the working list to the removed list. When the
 * flag is set, leaving through back, up or the two navigation menu items opens a yes/no/cancel
 * dialog, and its result either saves on a background task or discards before the chosen
 * navigation finishes. OnResume reloads from the view model only when nothing is pending, using
 * mRequestCode, which OnActivityResult sets and OnPause resets, to skip reloads when returning
 * from this screen's own dialogs.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.adapters;
using docxresumecreator.Constants;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace docxresumecreator.Activities
{
    /// <summary>
    /// Because locale and screen-layout changes are handled without recreation, the adapter's
    /// unsaved edits stay in memory across them.
    /// </summary>
    [Activity(Theme = "@style/AppTheme",
        ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.ScreenLayout,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProjectActivity : AppCompatLocaleActivity
    {
        private AdView mAdView;
        private int mProfileId;
        /// <summary>
        /// Kept as a field so that AddId can scroll to the newly appended row.
        /// </summary>
        private LinearLayoutManager mLinearLayoutManager;
        private ProjectViewModel mViewModel;
        /// <summary>
        /// Owns the working list (mList), the pending deletions (mDeleteList) and IsDataChange.
        /// Every save, discard and reload below reads or writes these directly.
        /// </summary>
        private ProjectAdapter mAdapter;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ProjectLayout);

            var toolbar = FindViewById<Toolbar>(Resource.Id.ToolbarId);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back_white_24dp);
            toolbar.Title = Resources.GetString(Resource.String.project_activity_title);
            mViewModel = new ProjectViewModel();
            SetSupportActionBar(toolbar);
            ModifyAdView();
            SetupRecyclerView();
            // Read before OnResume runs, which matters because the first OnResume loads projects
            // by this id. It is -1 if the extra is missing.
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);
        }

        private void ModifyAdView()
        {
            // Find Ad View
            mAdView = FindViewById<AdView>(Resource.Id.AdViewId);
            // Add your customize Build
            AdWrapper.CustomBuild(mAdView);
        }

        private void SetupRecyclerView()
        {
            var recyclerView = FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.RecyclerViewId);
            mLinearLayoutManager = new LinearLayoutManager(this);
            // The divider follows the layout manager's orientation, which is vertical by default
            // for a LinearLayoutManager.
            recyclerView.AddItemDecoration(new DividerItemDecoration(this, mLinearLayoutManager.Orientation));
            recyclerView.SetLayoutManager(mLinearLayoutManager);
            // The adapter starts empty, and the query in OnResume fills its list.
            mAdapter = new ProjectAdapter();
            recyclerView.SetAdapter(mAdapter);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Inflates the menu whose AddId, UndoId and RedoEducationId items are handled in
            // OnOptionsItemSelected.
            MenuInflater.Inflate(Resource.Menu.project_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // With unsaved edits, the dialog is started instead of leaving. The pressed
                    // item id travels in the intent as OPTION_ITEM_SELECTED_ID, so
                    // OnActivityResult can finish the same navigation after the user chooses.
                    // Without edits, OnBackPressed finds the flag clear and goes back at once.
                    if (mAdapter.IsDataChange)
                    {
                        var yesNoCancelDialog = new Intent(this, typeof(YesNoCancelDialogActivity));
                        yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_error_24dp);
                        yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.yes_no_cancel_title);
                        yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.yes_no_cancel_description);
                        yesNoCancelDialog.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, item.ItemId);
                        StartActivityForResult(yesNoCancelDialog, Constant.PROJECT_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        OnBackPressed();
                    }

                    return true;

                // Uses the same guard as Home. With no pending edits, it opens the education
                // screen for this profile without finishing this one.
                case Resource.Id.RedoEducationId:
                    if (mAdapter.IsDataChange)
                    {
                        var yesNoCancelDialog = new Intent(this, typeof(YesNoCancelDialogActivity));
                        yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_error_24dp);
                        yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.yes_no_cancel_title);
                        yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.yes_no_cancel_description);
                        yesNoCancelDialog.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, item.ItemId);
                        StartActivityForResult(yesNoCancelDialog, Constant.PROJECT_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        var educationActivity = new Intent(this, typeof(EducationActivity));
                        educationActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                        StartActivity(educationActivity);
                    }

                    return true;

                // Returns to the profile screen. ClearTop removes the activities stacked above an
                // existing profile screen instead of piling a new copy on top.
                case Resource.Id.UndoId:
                    if (mAdapter.IsDataChange)
                    {
                        var yesNoCancelDialog = new Intent(this, typeof(YesNoCancelDialogActivity));
                        yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_error_24dp);
                        yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.yes_no_cancel_title);
                        yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.yes_no_cancel_description);
                        yesNoCancelDialog.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, item.ItemId);
                        StartActivityForResult(yesNoCancelDialog, Constant.PROJECT_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        var profileDetailActivity = new Intent(this, typeof(ProfileDetailActivity));
                        profileDetailActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                        profileDetailActivity.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(profileDetailActivity);
                    }

                    return true;

                // Appends a blank entry tied to this profile and marks the list as changed, so
                // leaving now triggers the save prompt. For example, with 3 rows the new entry
                // lands at index 3 and the list scrolls to position 3 (Count 4 minus 1). Nothing
                // is written to storage until a save.
                case Resource.Id.AddId:
                    var projectModel = new Persistent.Entities.ProjectModel();
                    projectModel.ProfileId = mProfileId;
                    mAdapter.IsDataChange = true;
                    mAdapter.mList.Add(projectModel);
                    mAdapter.NotifyDataSetChanged();
                    mLinearLayoutManager.ScrollToPosition(mAdapter.mList.Count - 1);
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Also covers the system back button, where no menu item exists. Home is stored as the
        /// option id, so a confirmed save or discard ends in base.OnBackPressed.
        /// </summary>
        public override void OnBackPressed()
        {
            if (mAdapter.IsDataChange)
            {
                var yesNoCancelDialog = new Intent(this, typeof(YesNoCancelDialogActivity));
                yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_error_24dp);
                yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.yes_no_cancel_title);
                yesNoCancelDialog.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.yes_no_cancel_description);
                yesNoCancelDialog.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                StartActivityForResult(yesNoCancelDialog, Constant.PROJECT_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Holds the last request code seen by OnActivityResult. Android delivers results before
        /// OnResume, so OnResume can tell it is returning from this screen's save or delete dialog
        /// and skip a reload that would overwrite the in-memory list. OnPause resets it so that
        /// later resumes reload normally.
        /// </summary>
        private int mRequestCode = Constant.DEFAULT_REQUEST_CODE;

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);
            mRequestCode = requestCode;

            if (requestCode == Constant.PROJECT_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // This is a null-safe read: a dialog closed without a result intent yields -1,
                // which matches no case in OnOptionsItemSelectedEx, so no navigation happens.
                int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;

                // Save
                if (resultCode == Result.Ok)
                {
                    // Result.Ok means save. A dialog stays up while the view model calls run off
                    // the UI thread.
                    AndroidX.AppCompat.App.AlertDialog dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();

                    // Deletes run before insert-or-replace, and the flag is cleared only after
                    // both. A failed save stays on the screen with the edits still marked.
                    Task.Run(() =>
                    {
                        mViewModel.Deletes(mAdapter.mDeleteList);
                        mViewModel.InsertOrReplaces(mAdapter.mList);
                        mAdapter.IsDataChange = false;
                    })
                        .ContinueWith(t =>
                        {
                            // UI work must return to the main thread. Navigation runs only when
                            // the save task did not throw, and the dialog is dismissed in both
                            // cases.
                            RunOnUiThread(() =>
                            {
                                if (!t.IsFaulted)
                                {
                                    OnOptionsItemSelectedEx(optionId);
                                }
                                dialog.Dismiss();
                            });
                        });
                }
                // Leaving
                else if (resultCode == Result.FirstUser)
                {
                    // Result.FirstUser means discard. Clearing the flag lets a later OnResume
                    // reload the stored list instead of keeping the discarded edits. Any other
                    // result, such as a cancel, leaves the screen and its edits as they are.
                    mAdapter.IsDataChange = false;
                    OnOptionsItemSelectedEx(optionId);
                }
            }

            if (requestCode == Constant.PROJECT_ACTIVITY_DELETE_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    // The position comes from the result intent. The entry is recorded in
                    // mDeleteList before removal so that a later save can delete it from storage;
                    // the next reload in OnResume clears that list.
                    int position = intentIn.GetIntExtra(Constant.PROJECT_DELETE_POSITION, -1);
                    // Add to the delete list
                    mAdapter.mDeleteList.Add(mAdapter.mList[position]);
                    // Remove from the array
                    mAdapter.mList.RemoveAt(position);
                    mAdapter.IsDataChange = true;
                    mAdapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Finishes the navigation the user first asked for once the dialog has been answered. It
        /// calls base.OnBackPressed directly, bypassing this class's override, so the
        /// unsaved-changes check is not repeated. Ids that match no case, such as -1, do nothing.
        /// </summary>
        private void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    base.OnBackPressed();
                    return;

                case Resource.Id.RedoEducationId:
                    var educationActivity = new Intent(this, typeof(EducationActivity));
                    educationActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                    StartActivity(educationActivity);
                    return;

                case Resource.Id.UndoId:
                    var profileDetailActivity = new Intent(this, typeof(ProfileDetailActivity));
                    profileDetailActivity.PutExtra(Constant.PROFILE_ID, mProfileId);
                    profileDetailActivity.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(profileDetailActivity);
                    return;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();

            // Applies the keep-screen setting again on each resume, as the profile screen does.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // The cases would get out after come back from the other activity, or with unsaved edits
            if (!mAdapter.IsDataChange && mRequestCode != Constant.PROJECT_ACTIVITY_SAVE_REQUEST_CODE && mRequestCode != Constant.PROJECT_ACTIVITY_DELETE_REQUEST_CODE)
            {
                AndroidX.AppCompat.App.AlertDialog dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                // The query runs off the UI thread behind a dialog. On success, the pending
                // deletions are cleared and the adapter's list is replaced wholesale, because the
                // loaded rows become the new baseline. On failure, the previous list stays and
                // only the dialog is dismissed.
                Task.Run(() => mViewModel.QueryProjectsByForeignId(mProfileId))
                    .ContinueWith(list =>
                    {
                        RunOnUiThread(() =>
                        {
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
            // Everytime we are leaving this this activity, we need to back to the default
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the banner when the activity is destroyed.
            mAdView.Destroy();
        }
    }
}
