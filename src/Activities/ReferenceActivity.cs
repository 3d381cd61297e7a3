/*
 * Shows and edits the list of references for one profile, loaded from and saved through
 * ReferenceViewModel. Added and removed rows are held in the ReferenceAdapter's mList and
 * mDeleteList, with IsDataChange marking them, until the user confirms a save. Every way off the
 * screen (toolbar home, back key, next page, preview) checks IsDataChange. If it is set, it starts
 * YesNoCancelDialogActivity for a result, attaching the chosen action's id; OnActivityResult then
 * saves in the background, discards, or does nothing, and replays that action through
 * OnOptionsItemSelectedEx. mRequestCode is set in OnActivityResult and reset in OnPause, and it
 * tells OnResume whether it is returning from one of those dialogs, so the reload does not
 * overwrite in-memory edits.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.adapters;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;

namespace docxresumecreator.Activities
{
    /// <summary>
    /// Portrait only; listing Orientation and ScreenSize in ConfigurationChanges keeps Android from
    /// recreating the activity on those changes, so the unsaved adapter state survives them.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ReferenceActivity : AppCompatLocaleActivity
    {
        private AdView mAdView;
        /// <summary>
        /// Profile whose references are shown; read from the PROFILE_ID extra in OnCreate, -1 when
        /// the extra is missing, and passed on to every page this screen opens.
        /// </summary>
        private int mProfileId;
        /// <summary>
        /// Request code of the last activity result, kept from OnActivityResult until OnPause so
        /// the OnResume in between can see which dialog just returned. Example: after the save
        /// dialog returns, OnActivityResult sets REFERENCE_ACTIVITY_SAVE_REQUEST_CODE, OnResume
        /// skips the reload, and OnPause sets it back to DEFAULT_REQUEST_CODE.
        /// </summary>
        private int mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        private ReferenceViewModel mViewModel;

        private ReferenceAdapter mAdapter;
        /// <summary>
        /// Kept as a field so the add action can scroll to the new last row.
        /// </summary>
        private LinearLayoutManager mLinearLayoutManager;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_reference);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_back);
            toolbar.Title = Resources.GetString(Resource.String.PHResume);

            mViewModel = new ReferenceViewModel();
            
            SetSupportActionBar(toolbar);

            ModifyAdView();

            SetupRecyclerView();

            // Read after the views are set up; OnResume, which runs after OnCreate, is the first
            // place it is used for a database query.
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.adView);

            AdWrapper.CustomBuild(mAdView);
        }

        private void SetupRecyclerView()
        {
            var rv = FindViewById<RecyclerView>(Resource.Id.rv);

            mLinearLayoutManager = new LinearLayoutManager(this);
            // The divider orientation is taken from the layout manager, which is vertical by
            // default, so rows are separated by horizontal lines.
            rv.AddItemDecoration(new DividerItemDecoration(this, mLinearLayoutManager.Orientation));
            rv.SetLayoutManager(mLinearLayoutManager);
            mAdapter = new ReferenceAdapter();
            rv.SetAdapter(mAdapter);
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {

            // Inflates the shared menu whose next page, preview and add items are handled in
            // OnOptionsItemSelected; returning true makes the menu show.
            MenuInflater.Inflate(Resource.Menu.menu_below, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Toolbar back arrow: same test as OnBackPressed; with no changes it calls
                // base.OnBackPressed directly, because the override would only repeat the
                // IsDataChange check.
                case Android.Resource.Id.Home:
                    if (mAdapter.IsDataChange)
                    {
                        // The dialog gets the icon, title and text to show, plus the id of this
                        // action; OnActivityResult reads the same OPTION_ITEM_SELECTED_ID key from
                        // the returned intent to decide which action to replay.
                        var intentYesNoCancelDialogActivity = new Intent(this, typeof(YesNoCancelDialogActivity));
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_toolbar_yncdialog_save);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.PRGeneralWarning);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.PRSave);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                        StartActivityForResult(intentYesNoCancelDialogActivity, Constant.REFERENCE_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        base.OnBackPressed();
                    }
                    return true;
                case Resource.Id.menuNextPage:
                    if (mAdapter.IsDataChange)
                    {
                        var intentYesNoCancelDialogActivity = new Intent(this, typeof(YesNoCancelDialogActivity));
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_toolbar_yncdialog_save);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.PRGeneralWarning);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.PRSave);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.menuNextPage);
                        StartActivityForResult(intentYesNoCancelDialogActivity, Constant.REFERENCE_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        // No pending edits, so the next page opens straight away with the same
                        // profile, and this activity stays in the back stack.
                        var intent = new Intent(this, typeof(DeclarationActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        StartActivity(intent);
                    }
                    return true;
                case Resource.Id.menuPreview:
                    if (mAdapter.IsDataChange)
                    {
                        var intentYesNoCancelDialogActivity = new Intent(this, typeof(YesNoCancelDialogActivity));
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_toolbar_yncdialog_save);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.PRGeneralWarning);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.PRSave);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.menuPreview);
                        StartActivityForResult(intentYesNoCancelDialogActivity, Constant.REFERENCE_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        var intent = new Intent(this, typeof(ProfileDetailActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        // ClearTop brings an existing ProfileDetailActivity in the task to the
                        // front and finishes the activities above it, this one included.
                        intent.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(intent);
                    }
                    return true;
                case Resource.Id.menuAdd:
                    // The new reference exists only in memory until a save; setting IsDataChange
                    // makes every exit path ask before leaving.
                    var referenceModel = new ReferenceModel();
                    referenceModel.ProfileId = mProfileId;
                    mAdapter.IsDataChange = true;
                    mAdapter.mList.Add(referenceModel);
                    mAdapter.NotifyDataSetChanged();
                    // Count - 1 is the index of the row just added: with 3 existing rows the new
                    // one is at position 3.
                    mLinearLayoutManager.ScrollToPosition(mAdapter.mList.Count - 1);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// The hardware back key goes through the same save prompt as the toolbar home item, with
        /// Home as the action to replay.
        /// </summary>
        public override void OnBackPressed()
        {
            if (mAdapter.IsDataChange)
            {
                var intentYesNoCancelDialogActivity = new Intent(this, typeof(YesNoCancelDialogActivity));
                intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_toolbar_yncdialog_save);
                intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.PRGeneralWarning);
                intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.PRSave);
                intentYesNoCancelDialogActivity.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                StartActivityForResult(intentYesNoCancelDialogActivity, Constant.REFERENCE_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Carries out an action once the save prompt has been answered. Home calls
        /// base.OnBackPressed rather than the override, so the prompt is not shown again. An id of
        /// -1, or any other value, matches no case and does nothing.
        /// </summary>
        private void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    base.OnBackPressed();
                    break;
                case Resource.Id.menuNextPage:
                    var intent = new Intent(this, typeof(DeclarationActivity));
                    intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                    StartActivity(intent);
                    break;
                case Resource.Id.menuPreview:
                    var intentTwo = new Intent(this, typeof(ProfileDetailActivity));
                    intentTwo.PutExtra(Constant.PROFILE_ID, mProfileId);
                    intentTwo.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(intentTwo);
                    break;
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);
            // Stored before the branches so that OnResume, which runs after this callback, sees
            // every returning request code, not only the handled ones.
            mRequestCode = requestCode;

            if (requestCode == Constant.REFERENCE_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // Falls back to -1 when the dialog returns no intent; -1 matches no case in
                // OnOptionsItemSelectedEx, so the data is still saved or discarded but no
                // navigation happens.
                int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;

                // Result.Ok saves and Result.FirstUser discards; any other result, such as
                // Canceled, leaves the edits and IsDataChange as they are and stays on this
                // screen.
                if (resultCode == Result.Ok)
                {
                    var dialog = DialogService.CreateAlertDialog(this);

                    dialog.Show();
                    Task.Run(() =>
                    {
                        // Removed references are deleted first, then every row still in the list
                        // is written, new ones included. IsDataChange is cleared only if both
                        // calls return, so a throw in either keeps the edits marked as unsaved.
                        mViewModel.Deletes(mAdapter.mDeleteList);
                        mViewModel.InsertOrReplaces(mAdapter.mList);
                        mAdapter.IsDataChange = false;

                    }).ContinueWith((t) =>
                    {
                        // A faulted save stays on the screen with the edits still marked; the
                        // progress dialog is dismissed either way.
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
                else if (resultCode == Result.FirstUser)
                {
                    // Discarding only clears the flag: the rows stay in memory, and the next
                    // OnResume without a pending request code reloads from the database over them.
                    mAdapter.IsDataChange = false;
                    OnOptionsItemSelectedEx(optionId);
                }
            }

            if (requestCode == Constant.REFERENCE_ACTIVITY_DELETE_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    // The row is read before RemoveAt because removal shifts later rows down one
                    // index. Keeping it in mDeleteList lets the next save delete it from the
                    // database.
                    int position = intentIn.GetIntExtra(Constant.REFERENCE_DELETE_POSITION, -1);
                    mAdapter.mDeleteList.Add(mAdapter.mList[position]);
                    mAdapter.mList.RemoveAt(position);

                    // The deletion exists only in memory until a save, so it counts as an unsaved
                    // change.
                    mAdapter.IsDataChange = true;
                    mAdapter.NotifyDataSetChanged();
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The ad view is resumed, paused and destroyed along with the activity.
            mAdView.Resume();
            // Reapplies the stored keep-screen setting each time this screen comes to the front.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // The list is reloaded from the database only on a fresh resume without unsaved edits,
            // not when coming back from the save or delete dialogs.
            if (!mAdapter.IsDataChange &&
                mRequestCode != Constant.REFERENCE_ACTIVITY_SAVE_REQUEST_CODE &&
                mRequestCode != Constant.REFERENCE_ACTIVITY_DELETE_REQUEST_CODE)
            {
                var dialog = DialogService.CreateAlertDialog(this);

                dialog.Show();

                Task.Run(() =>
                {
                    return mViewModel.QueryReferenceByForeignId(mProfileId);

                }).ContinueWith((list) =>
                {
                    RunOnUiThread(() =>
                    {
                        if (!list.IsFaulted)
                        {
                            // Pending deletions are dropped because the fresh list from the
                            // database replaces the rows they came from; after a failed query the
                            // old list stays.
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
            // Resets the marker so the next OnResume after an ordinary return, rather than a
            // dialog result, reloads the list.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mAdView.Destroy();
        }
    }
}
