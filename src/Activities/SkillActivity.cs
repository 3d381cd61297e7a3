/*
 * Edits the skill list of one profile, stored as the entries of a section named by the localized
 * phSkill string, through SectionViewModel and SkillAdapter. OnResume loads that section, or
 * builds a new one in memory if none is found or the query fails, and hands its EntryList to the
 * adapter. Adds and removals then stay in the adapter's mList and mDeleteList, marked by
 * IsDataChange. Leaving by home, back, next page or preview with IsDataChange set starts
 * YesNoCancelDialogActivity for a result. OnActivityResult then saves the section with its
 * entries, discards, or stays, and replays the action via OnOptionsItemSelectedEx; mRequestCode,
 * set there and reset in OnPause, stops OnResume from reloading right after a dialog returns.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using docxresumecreator.Adapters;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;

namespace docxresumecreator.Activities
{
    /// <summary>
    /// Fixed to portrait; because Orientation and ScreenSize are declared as handled, the activity
    /// is not recreated on those changes and keeps its unsaved list.
    /// </summary>
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SkillActivity : AppCompatLocaleActivity
    {
        AdView mAdView;
        int mProfileId;
        /// <summary>
        /// Holds the request code from OnActivityResult until OnPause; OnResume compares it with
        /// the save and delete codes to decide whether to reload.
        /// </summary>
        int mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        LinearLayoutManager mLinearLayoutManager;
        private SectionViewModel mViewModel;

        private SkillAdapter mAdapter;
        /// <summary>
        /// Section that owns the skill entries; it is set only in OnResume's load callback, so the
        /// add action and the save depend on that load having run.
        /// </summary>
        private SectionModel mSectionModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Uses the generic list layout; the toolbar title is what marks this page as the skill
            // page.
            SetContentView(Resource.Layout.activity_generic);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_back);
            toolbar.Title = Resources.GetString(Resource.String.phSkill);

            mViewModel = new SectionViewModel();

            SetSupportActionBar(toolbar);

            ModifyAdView();

            SetupRecyclerView();

            // -1 when the PROFILE_ID extra is missing; first used in OnResume's section query.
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
            rv.AddItemDecoration(new DividerItemDecoration(this, mLinearLayoutManager.Orientation));
            rv.SetLayoutManager(mLinearLayoutManager);
            mAdapter = new SkillAdapter();
            rv.SetAdapter(mAdapter);
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            // Shared menu with the next page, preview and add items handled below.
            MenuInflater.Inflate(Resource.Menu.menu_below, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Toolbar back arrow: prompts to save if there are edits, otherwise goes back
                // through base.OnBackPressed, skipping the override's repeated check.
                case Android.Resource.Id.Home:
                    if (mAdapter.IsDataChange)
                    {
                        // The extras give the dialog its icon, title and text, plus the action id
                        // that OnActivityResult reads back from the returned intent under the same
                        // OPTION_ITEM_SELECTED_ID key.
                        var intentYesNoCancelDialogActivity = new Intent(this, typeof(YesNoCancelDialogActivity));
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_toolbar_yncdialog_save);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.PRGeneralWarning);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.PRSave);
                        intentYesNoCancelDialogActivity.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                        StartActivityForResult(intentYesNoCancelDialogActivity, Constant.SKILL_ACTIVITY_SAVE_REQUEST_CODE);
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
                        StartActivityForResult(intentYesNoCancelDialogActivity, Constant.SKILL_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        // No unsaved edits: opens the language page for the same profile and
                        // leaves this one in the back stack.
                        var intent = new Intent(this, typeof(LanguageActivity));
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
                        StartActivityForResult(intentYesNoCancelDialogActivity, Constant.SKILL_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        var intent = new Intent(this, typeof(ProfileDetailActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        // ClearTop returns to an existing ProfileDetailActivity in the task and
                        // finishes the activities stacked above it, this one included.
                        intent.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(intent);
                    }
                    return true;
                case Resource.Id.menuAdd:
                    var entryModel = new EntryModel();
                    // The entry is tied to the section loaded in OnResume and exists only in
                    // memory until a save.
                    entryModel.SectionId = mSectionModel.Id;
                    mAdapter.IsDataChange = true;
                    mAdapter.mList.Add(entryModel);
                    mAdapter.NotifyDataSetChanged();
                    // Count - 1 is the new row's index: with 4 entries already present, the list
                    // scrolls to position 4.
                    mLinearLayoutManager.ScrollToPosition(mAdapter.mList.Count - 1);
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// The back key follows the same path as the toolbar home item, with Home as the action to
        /// replay after the prompt.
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
                StartActivityForResult(intentYesNoCancelDialogActivity, Constant.SKILL_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Runs the chosen action once the prompt is settled. Home uses base.OnBackPressed so the
        /// prompt is not raised again, and -1 or an unknown id does nothing.
        /// </summary>
        private void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    base.OnBackPressed();
                    break;
                case Resource.Id.menuNextPage:
                    var intent = new Intent(this, typeof(LanguageActivity));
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
            // Recorded for every result, before the checks, because OnResume runs after this
            // callback and reads it.
            mRequestCode = requestCode;

            if (requestCode == Constant.SKILL_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // -1 when no intent comes back, which makes OnOptionsItemSelectedEx do nothing
                // after the save or discard.
                int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;

                // Ok saves and FirstUser discards; any other result keeps the edits and the
                // IsDataChange flag and stays on this page.
                if (resultCode == Result.Ok)
                {
                    var dialog = DialogService.CreateAlertDialog(this);

                    dialog.Show();
                    Task.Run(() =>
                    {
                        // Removed entries are deleted first. The section is then written together
                        // with the current rows, which also stores a section that was built in
                        // memory. The flag is cleared only when both database calls return.
                        mViewModel.DeleteEntries(mAdapter.mDeleteList);
                        // Needed because the adapter may hold a different list object than
                        // EntryList, for instance when the loaded section had no EntryList and the
                        // adapter kept its own list.
                        mSectionModel.EntryList = mAdapter.mList;
                        mViewModel.InsertOrReplaceWithChildren(mSectionModel, true);
                        mAdapter.IsDataChange = false;

                    }).ContinueWith((t) =>
                    {
                        // A faulted save stays on the screen with the edits still marked; the
                        // dialog is dismissed either way.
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
                    // Discarding clears only the flag; the in-memory rows stay until the next
                    // OnResume without a pending request code reloads the section.
                    mAdapter.IsDataChange = false;
                    OnOptionsItemSelectedEx(optionId);
                }
            }

            if (requestCode == Constant.SKILL_ACTIVITY_DELETE_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    // Position of the row confirmed for deletion. The entry is read before
                    // RemoveAt, which shifts later rows down, and is kept in mDeleteList so the
                    // next save deletes it from the database.
                    int position = intentIn.GetIntExtra(Constant.SKILL_DELETE_POSITION, -1);
                    mAdapter.mDeleteList.Add(mAdapter.mList[position]);
                    mAdapter.mList.RemoveAt(position);

                    // The removal exists only in memory, so it counts as an unsaved change.
                    mAdapter.IsDataChange = true;
                    mAdapter.NotifyDataSetChanged();
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The ad view follows the activity through resume, pause and destroy.
            mAdView.Resume();
            // Reapplies the stored keep-screen setting whenever this page returns to the front.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // The reload is skipped right after the save or delete dialogs return, and while there
            // are unsaved edits, so pending edits are not replaced.
            if (!mAdapter.IsDataChange &&
                mRequestCode != Constant.SKILL_ACTIVITY_SAVE_REQUEST_CODE &&
                mRequestCode != Constant.SKILL_ACTIVITY_DELETE_REQUEST_CODE)
            {
                var dialog = DialogService.CreateAlertDialog(this);

                dialog.Show();

                Task.Run(() =>
                {
                    // Looks the section up by profile and by the localized skill name; the same
                    // string is given to a new section below, so both paths agree on the name.
                    return mViewModel.QuerySections(mProfileId, Resources.GetString(Resource.String.phSkill));

                }).ContinueWith((sectionList) =>
                {
                    RunOnUiThread(() =>
                    {
                        if (!sectionList.IsFaulted)
                        {
                            if (sectionList.Result != null && sectionList.Result.Count > 0)
                            {
                                // If several sections match, only the first is used.
                                mSectionModel = sectionList.Result[0];
                            }
                            else
                            {
                                // No section yet: one is built in memory with the profile and the
                                // skill name, and it is stored on the first save.
                                mSectionModel = new SectionModel();
                                mSectionModel.ProfileId= mProfileId;
                                mSectionModel.Name = this.Resources.GetString(Resource.String.phSkill);
                            }
                        }
                        else
                        {
                            // A failed query is treated like an empty result, so the page still
                            // opens, with a new empty section.
                            mSectionModel = new SectionModel();
                            mSectionModel.ProfileId = mProfileId;
                            mSectionModel.Name = this.Resources.GetString(Resource.String.phSkill);
                        }

                        // With a null EntryList the adapter keeps its current rows. Otherwise the
                        // adapter shares the section's list object, so later adds and removals
                        // change EntryList too. Pending deletions are dropped because the list now
                        // comes from the database.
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
            // Resets the marker so that a later ordinary return to this page reloads the section.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mAdView.Destroy();
        }
    }
}
