/*
 * Edits the achievement section of one resume profile as a list of title and detail entries held
 * in memory by an AchievementAdapter. OnResume loads the section for the profile id from the
 * intent on a background task, or starts a new one, and the adapter's list is then edited in place
 * while removed entries collect in its delete list. With IsDataChange set, leaving, adding another
 * section or viewing the resume first opens a yes/no/cancel dialog for result, carrying the chosen
 * menu item id. OnActivityResult then saves (OK) or discards (FirstUser) and replays that action
 * through OnOptionsItemSelectedEx, and mRequestCode keeps OnResume from reloading over unsaved
 * edits after a dialog.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using System;
using Android.Gms.Ads;
using docxresumecreator.Adapters;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.ViewModels;
using docxresumecreator.Utilities;
using System.Threading.Tasks;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.Fragment.App;
using Android.Content.Res;
using AndroidX.Core.Content.Res;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class AchievementActivity : AppCompatLocaleActivity
    {
        /// <summary>
        /// Holds the request code of the last result received. OnActivityResult runs before
        /// OnResume when a launched activity returns, so OnResume can tell a return from a dialog
        /// from an ordinary resume; OnPause resets the value to the default.
        /// </summary>
        private int mRequestCode = Constant.DEFAULT_REQUEST_CODE;

        private AdView mAdView;
        private int mProfileId;
        private LinearLayoutManager mLinearLayoutManager;
        private SectionViewModel mViewModel;
        private AchievementAdapter mAdapter;
        /// <summary>
        /// The section being edited. Only the load started in OnResume sets it, so the add-item
        /// action and the save path rely on that load having finished.
        /// </summary>
        private SectionModel mSectionModel;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_achievement);

            // create toolbar
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.ToolbarId);
            toolbar.SetNavigationIcon(Resource.Drawable.Back);
            toolbar.Title = Resources.GetString(Resource.String.Achievement); // Set title toolbar

            mViewModel = new SectionViewModel();

            SetSupportActionBar(toolbar);

            ModifyAdView();
            SetupRecyclerView();


            // The profile id from the launching intent, or -1 when the extra is absent. It is read
            // before OnResume starts the first load.
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);
        }
        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.AdView);
            AdWrapper.CustomBuild(this.mAdView);
        }
        private void SetupRecyclerView()
        {
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.RecyclerView);

            mLinearLayoutManager = new LinearLayoutManager(this);
            // The divider follows the layout manager's orientation, which is vertical by default
            // for a LinearLayoutManager.
            recyclerView.AddItemDecoration(new DividerItemDecoration(this, mLinearLayoutManager.Orientation));
            recyclerView.SetLayoutManager(mLinearLayoutManager);

            mAdapter = new AchievementAdapter();
            recyclerView.SetAdapter(mAdapter);
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_section_page, menu);
                        
            return true;
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    {
                        // Unsaved edits send this action through YesNoCancelDialogActivity. The
                        // selected item id travels in the intent so that OnActivityResult can
                        // perform the same action once the user has chosen.
                        if (mAdapter.IsDataChange)
                        {
                            Intent intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.SaveBlue);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.UnsavedChanges);
                            intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.AreYouSure);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                            StartActivityForResult(intent, Constant.ACHIEVEMENT_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            OnBackPressed();
                        }

                    }
                    return true;
                // Opens the screen for another section, with the same unsaved-changes check as
                // Home.
                case (Resource.Id.AddOnMenuItem):
                    {
                        if (mAdapter.IsDataChange)
                        {
                            Intent intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.SaveBlue);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.UnsavedChanges);
                            intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.AreYouSure);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.AddOnMenuItem);
                            StartActivityForResult(intent, Constant.ACHIEVEMENT_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(OtherSectionActivity));
                            intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                            StartActivity(intent);
                        }
                    }
                    return true;
                case (Resource.Id.ViewResumeMenuItem):
                    {
                        if (mAdapter.IsDataChange)
                        {
                            Intent intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.SaveBlue);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.UnsavedChanges);
                            intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.AreYouSure);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.ViewResumeMenuItem);
                            StartActivityForResult(intent, Constant.ACHIEVEMENT_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(ProfileDetailActivity));
                            intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                            // ClearTop brings an existing ProfileDetailActivity in the task back
                            // to the top and finishes the activities above it, this one included.
                            intent.SetFlags(ActivityFlags.ClearTop);
                            StartActivity(intent);
                        }
                    }
                    return true;
                // Appends a blank entry tied to the loaded section and scrolls to it; with three
                // entries, the new one lands at index 3, which is Count - 1 after the add. No
                // dialog is needed, but the list is marked changed so the new row is later saved
                // or discarded.
                case (Resource.Id.AddItemMenuItem):
                    {
                        var entryModel = new EntryModel();
                        entryModel.SectionId = mSectionModel.Id;

                        mAdapter.IsDataChange = true;
                        mAdapter.mList.Add(entryModel);
                        mAdapter.NotifyDataSetChanged();
                        mLinearLayoutManager.ScrollToPosition(mAdapter.mList.Count - 1);
                    }
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
        
        /// <summary>
        /// Hardware back follows the same rule as the toolbar Home item and sends Home as the
        /// option to replay.
        /// </summary>
        public override void OnBackPressed()
        {
            if (mAdapter.IsDataChange)
            {
                Intent intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.SaveBlue);
                intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.UnsavedChanges);
                intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.AreYouSure);
                intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                StartActivityForResult(intent, Constant.ACHIEVEMENT_ACTIVITY_SAVE_REQUEST_CODE);
                return;
            }

            base.OnBackPressed();
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);
            // Recorded before any branch so that OnResume, which runs next, skips its reload for
            // the save and delete codes.
            mRequestCode = requestCode;
            
            if (requestCode == Constant.ACHIEVEMENT_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // This is -1 when the result has no intent or no extra. No case in
                // OnOptionsItemSelectedEx matches -1, so no navigation follows.
                int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;

                // OK means save then continue, and FirstUser means discard then continue. Any
                // other result, such as cancel, leaves the edits and the screen as they are.
                if (resultCode == Result.Ok)
                {
                    var dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();

                    // Storage work runs off the UI thread while the progress dialog is shown; the
                    // continuation goes back to the UI thread to navigate (unless the save faulted)
                    // and close the dialog.
                    Task.Run(() =>
                    {
                        // Entries the user removed are deleted from storage first; then the
                        // section is written together with its current entry list.
                        mViewModel.DeleteEntries(mAdapter.mDeleteList);

                        mSectionModel.EntryList = mAdapter.mList;
                        mViewModel.InsertOrReplaceWithChildren(mSectionModel, true);

                        // Cleared only when both storage calls return without throwing. If either
                        // throws, the flag stays set and the failed task skips navigation below.
                        mAdapter.IsDataChange = false;
                    }).ContinueWith((t) =>
                    {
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
                    // Discard clears the flag without touching storage. A later ordinary resume
                    // then reloads the stored section over the discarded in-memory edits.
                    mAdapter.IsDataChange = false;
                    OnOptionsItemSelectedEx(optionId);
                }
                
            }
            // The confirmed row's position comes back in the result intent of the delete dialog.
            if (requestCode == Constant.ACHIEVEMENT_ACTIVITY_DELETE_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    // The entry moves from the visible list to the delete list instead of being
                    // dropped, so storage loses it only when the user saves. For a list [A, B, C]
                    // and position 1, B joins mDeleteList and the list becomes [A, C].
                    int position = intentIn.GetIntExtra(Constant.ACHIEVEMENT_DELETE_POSITION, -1);
                    mAdapter.mDeleteList.Add(mAdapter.mList[position]);
                    mAdapter.mList.RemoveAt(position);
                    mAdapter.IsDataChange = true;
                    mAdapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Performs the action a dialog was opened for, without checking IsDataChange again. Home
        /// calls the base OnBackPressed so that the override's unsaved-changes check is not
        /// consulted a second time.
        /// </summary>
        private void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    base.OnBackPressed();
                    return;
                case Resource.Id.AddOnMenuItem:
                    {
                        Intent intent = new Intent(this, typeof(OtherSectionActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        StartActivity(intent);
                    }
                    return;
                case Resource.Id.ViewResumeMenuItem:
                    {
                        Intent intent = new Intent(this, typeof(ProfileDetailActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        intent.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(intent);
                    }
                    return;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // Reload only on a normal resume without unsaved edits; returning from the save or
            // delete dialog keeps the unsaved in-memory list.
            if (!mAdapter.IsDataChange &&
                mRequestCode != Constant.ACHIEVEMENT_ACTIVITY_SAVE_REQUEST_CODE &&
                mRequestCode != Constant.ACHIEVEMENT_ACTIVITY_DELETE_REQUEST_CODE)
            {
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                Task.Run(() =>
                {
                    // Passes the profile id and the Achievement string of the current locale as
                    // the section name, and runs on the background task while the progress dialog
                    // is shown.
                    return mViewModel.QuerySections(mProfileId, Resources.GetString(Resource.String.Achievement));
                }).ContinueWith((sectionList) =>
                {
                    RunOnUiThread(() =>
                    {
                        if (!sectionList.IsFaulted)
                        {
                            // The first matching section is used. When none exists or the query
                            // task failed, a new unsaved section is built with the profile id and
                            // the localized name, so mSectionModel is set on every path through
                            // this continuation.
                            if (sectionList.Result != null && sectionList.Result.Count > 0)
                            {
                                mSectionModel = sectionList.Result[0];
                            }
                            else
                            {
                                mSectionModel = new SectionModel();
                                mSectionModel.ProfileId = mProfileId;
                                mSectionModel.Name = Resources.GetString(Resource.String.Achievement);
                            }
                        }
                        else
                        {
                            mSectionModel = new SectionModel();
                            mSectionModel.ProfileId = mProfileId;
                            mSectionModel.Name = Resources.GetString(Resource.String.Achievement);
                        }

                        // The adapter takes the section's own list object, so edits made through
                        // the adapter also change mSectionModel.EntryList. The delete list is
                        // cleared because pending removals belong to the previous load; when
                        // EntryList is null, the adapter keeps its current list.
                        if (mSectionModel.EntryList != null)
                        {
                            mAdapter.mDeleteList.Clear();
                            mAdapter.mList = mSectionModel.EntryList;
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
            // Resetting here means the next resume reloads, unless it follows a dialog result or
            // edits are pending.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            mAdView.Destroy();
        }
    }

}
