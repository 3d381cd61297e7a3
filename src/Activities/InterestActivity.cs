/*
 * Edits the entries of a profile's interest section and moves between the profile editor's screens
 * from here. OnResume loads the section for the profile id passed in the intent, or starts an
 * empty one, and gives its entry list to InterestAdapter. The add item and delete results change
 * that list in memory and set the adapter's IsDataChange flag. While that flag is set, back, next
 * and previous first open YesNoCancelDialogActivity with the chosen menu id. OnActivityResult then
 * saves on a background task and navigates, navigates without saving, or stays put; mRequestCode
 * stops the following OnResume from reloading over the edits, and OnPause clears it.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Graphics;
using Android.Icu.Util;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;

using docxresumecreator.Adapters;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;

using Java.Util;

using static Android.App.Assist.AssistStructure;
using static Android.Icu.Text.IDNA;
using static Android.Icu.Text.LocaleDisplayNames;

using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class InterestActivity : AppCompatLocaleActivity
    {
        /// <summary>
        /// Banner ad whose Resume, Pause and Destroy calls follow this activity's lifecycle.
        /// </summary>
        AdView mAdView;
        /// <summary>
        /// Profile whose section is edited. It is -1 when the starting intent has no PROFILE_ID
        /// extra, and it is passed on to the next and previous screens.
        /// </summary>
        int mProfileId;

        LinearLayoutManager mLinearLayoutManager;
        SectionViewModel mViewModel;
        InterestAdapter mAdapter;
        /// <summary>
        /// Section loaded or created in OnResume. It stays null until that load finishes, and its
        /// Id becomes the SectionId of each entry added here.
        /// </summary>
        SectionModel mSectionModel;

        /// <summary>
        /// Request code of the last activity result, kept from OnActivityResult until the next
        /// OnPause so OnResume can tell a return from a dialog from a normal resume.
        /// </summary>
        private int mRequestCode = Constant.DEFAULT_REQUEST_CODE;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_interest);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.baseline_arrow_back_24);
            toolbar.Title = Resources.GetString(Resource.String.interest);

            mViewModel = new SectionViewModel();

            SetSupportActionBar(toolbar);

            ModifyAdView();

            SetupRecyclerView();

            // Only used later, by OnResume and by the navigation intents, so reading it after the
            // views are set up is enough.
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);
        }

        void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.adView);
            AdWrapper.CustomBuild(mAdView);
        }

        void SetupRecyclerView()
        {
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            mLinearLayoutManager = new LinearLayoutManager(this);
            // The divider follows the layout manager's orientation, which is vertical by default
            // for a LinearLayoutManager.
            recyclerView.AddItemDecoration(new DividerItemDecoration(this, mLinearLayoutManager.Orientation));
            recyclerView.SetLayoutManager(mLinearLayoutManager);

            mAdapter = new InterestAdapter();
            recyclerView.SetAdapter(mAdapter);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.options_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Each navigation item checks the adapter's unsaved-edit flag. If it is set, the
            // dialog gets the item id in OPTION_ITEM_SELECTED_ID, so OnActivityResult can repeat
            // the same move through OnOptionsItemSelectedEx after the user answers.
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    {
                        if (mAdapter.IsDataChange)
                        {
                            Intent intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.warning);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.save);
                            intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.save_yes_no_cancel_description);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                            // No navigation happens yet; it waits for the result under
                            // INTEREST_ACTIVITY_SAVE_REQUEST_CODE.
                            StartActivityForResult(intent, Constant.INTEREST_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            base.OnBackPressed();
                        }
                    }
                    return true;
                case Resource.Id.action_next:
                    {
                        if (mAdapter.IsDataChange)
                        {
                            Intent intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.warning);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.save);
                            intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.save_yes_no_cancel_description);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.action_next);
                            StartActivityForResult(intent, Constant.INTEREST_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(AchievementActivity));
                            intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                            StartActivity(intent);
                        }
                    }
                    return true;
                case Resource.Id.action_previous:
                    {
                        if (mAdapter.IsDataChange)
                        {
                            Intent intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.warning);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.save);
                            intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.save_yes_no_cancel_description);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.action_previous);
                            StartActivityForResult(intent, Constant.INTEREST_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(ProfileDetailActivity));
                            intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                            // ClearTop returns to an existing ProfileDetailActivity in the back
                            // stack and finishes the screens above it, including this one, instead
                            // of stacking a new copy.
                            intent.SetFlags(ActivityFlags.ClearTop);
                            StartActivity(intent);
                        }
                    }
                    return true;
                case Resource.Id.action_add:
                    {
                        // The new entry is blank and exists only in memory until saved. For
                        // example, with 3 entries it becomes index 3, and the list scrolls there
                        // so it is visible.
                        EntryModel entryModel = new EntryModel();
                        entryModel.SectionId = mSectionModel.Id;

                        mAdapter.IsDataChange = true;
                        mAdapter.mList.Add(entryModel);
                        mAdapter.NotifyDataSetChanged();
                        mLinearLayoutManager.ScrollToPosition(mAdapter.mList.Count - 1);
                    }
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// The back key behaves like the toolbar's home arrow: it shows a save prompt when edits
        /// are pending, and otherwise goes back as normal.
        /// </summary>
        public override void OnBackPressed()
        {
            if (mAdapter.IsDataChange)
            {
                Intent intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.warning);
                intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.save);
                intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.save_yes_no_cancel_description);
                intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                StartActivityForResult(intent, Constant.INTEREST_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);

            // Kept for the OnResume that Android runs after this callback, so that it skips the
            // reload.
            mRequestCode = requestCode;

            if (requestCode == Constant.INTEREST_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // Back on the dialog gives a null intent; -1 then matches no option.
                int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;

                // Ok saves and then navigates. FirstUser drops the edits and navigates. Any other
                // result, such as Canceled, leaves both the edits and the screen as they are.
                if (resultCode == Result.Ok)
                {
                    var dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();

                    // The database work runs off the UI thread while the loading dialog is shown,
                    // and the continuation returns to the UI thread to navigate and dismiss it.
                    Task.Run(() =>
                    {
                        // Entries removed from the screen are no longer in mList, so they are
                        // deleted from the database on their own, before the remaining list is
                        // written with the section.
                        mViewModel.DeleteEntries(mAdapter.mDeleteList);

                        mSectionModel.EntryList = mAdapter.mList;
                        mViewModel.InsertOrReplaceWithChildren(mSectionModel, true);
                        // Cleared only after both writes return; if either throws, the flag stays
                        // set.
                        mAdapter.IsDataChange = false;

                    }).ContinueWith(t =>
                    {
                        RunOnUiThread(() =>
                        {
                            // Navigates only if the save did not fault; otherwise the screen stays
                            // with the edits still marked.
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
                    // The edits are dropped only by clearing the flag. The in-memory list is
                    // replaced when a later resume reloads from the database.
                    mAdapter.IsDataChange = false;
                    OnOptionsItemSelectedEx(optionId);
                }
            }

            // A delete result carries the row's position in INTEREST_DELETE_POSITION. For example,
            // with [A, B, C] and position 1, B moves to mDeleteList and the list becomes [A, C],
            // still unsaved.
            if (requestCode == Constant.INTEREST_ACTIVITY_DELETE_REQUEST_CODE && resultCode == Result.Ok)
            {
                var deletePosition = intentIn.GetIntExtra(Constant.INTEREST_DELETE_POSITION, -1);
                mAdapter.mDeleteList.Add(mAdapter.mList[deletePosition]);
                mAdapter.mList.RemoveAt(deletePosition);
                mAdapter.IsDataChange = true;
                mAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Carries out the navigation chosen before the save dialog. An id that matches no case,
        /// such as the -1 from a dialog closed without an intent, does nothing.
        /// </summary>
        void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    {
                        // Calls the base back handler directly, so the overridden OnBackPressed
                        // does not open the save prompt again.
                        base.OnBackPressed();
                    }
                    break;
                case Resource.Id.action_next:
                    {
                        Intent intent = new Intent(this, typeof(AchievementActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        StartActivity(intent);
                    }
                    break;
                case Resource.Id.action_previous:
                    {
                        Intent intent = new Intent(this, typeof(ProfileDetailActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        intent.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(intent);
                    }
                    break;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();

            // Applies the stored keep-screen-on setting again on every resume.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // Reloads from the database only on a normal resume without unsaved edits; after the
            // save or delete dialog the unsaved in-memory edits would otherwise be overwritten.
            if (!mAdapter.IsDataChange &&
                mRequestCode != Constant.INTEREST_ACTIVITY_SAVE_REQUEST_CODE &&
                mRequestCode != Constant.INTEREST_ACTIVITY_DELETE_REQUEST_CODE)
            {
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                Task.Run(() =>
                {
                    // The section is looked up by profile id and by the interest string from
                    // resources, the same name given to a newly created section.
                    return mViewModel.QuerySections(mProfileId, Resources.GetString(Resource.String.interest));
                }).ContinueWith(sectionList =>
                {
                    RunOnUiThread(() =>
                    {
                        if (!sectionList.IsFaulted)
                        {
                            // Only the first section returned is used. An empty, null or failed
                            // query gives a new, unsaved section for this profile.
                            if (sectionList.Result != null && sectionList.Result.Count > 0)
                            {
                                mSectionModel = sectionList.Result[0];
                            }
                            else
                            {
                                mSectionModel = new SectionModel();
                                mSectionModel.ProfileId = mProfileId;
                                mSectionModel.Name = Resources.GetString(Resource.String.interest);
                            }
                        }
                        else
                        {
                            mSectionModel = new SectionModel();
                            mSectionModel.ProfileId = mProfileId;
                            mSectionModel.Name = Resources.GetString(Resource.String.interest);
                        }

                        // When the section has no entry list, the adapter keeps its current list
                        // and its pending deletions.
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
            // Reset so that the next resume, after leaving this screen and returning, reloads from
            // the database.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the banner ad together with the activity.
            mAdView.Destroy();
        }
    }
}
