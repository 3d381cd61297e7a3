/*
 * Edits the entries of a profile's languages section, with the same load, edit, save-prompt and
 * navigation flow as the interest screen, but with its own request codes and delete-position key.
 * OnResume reads the section for the profile id from the starting intent, or makes a new one, and
 * binds its entries to LanguageAdapter. Adding and deleting rows only change the adapter's lists
 * and set IsDataChange. Leaving through home, back, next or previous while that flag is set goes
 * through YesNoCancelDialogActivity. Its result decides between saving in the background,
 * discarding or staying, and next leads to InterestActivity.
 */
using System;
using System.Text;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Graphics;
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

using Java.Lang;

using static Android.App.Assist.AssistStructure;

using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class LanguageActivity : AppCompatLocaleActivity
    {
        /// <summary>
        /// Banner ad that is built once and then resumed, paused and destroyed with this activity.
        /// </summary>
        AdView mAdView;
        /// <summary>
        /// Profile id from the PROFILE_ID extra, or -1 when it is absent. It is used for the
        /// section query and forwarded to neighbouring screens.
        /// </summary>
        int mProfileId;

        LinearLayoutManager mLinearLayoutManager;
        SectionViewModel mViewModel;
        LanguageAdapter mAdapter;
        /// <summary>
        /// Null until the first OnResume load completes, and then either the stored languages
        /// section or a new one for this profile.
        /// </summary>
        SectionModel mSectionModel;

        /// <summary>
        /// Holds the code of the most recent activity result until OnPause, so that the OnResume
        /// right after a dialog does not replace unsaved edits.
        /// </summary>
        private int mRequestCode = Constant.DEFAULT_REQUEST_CODE;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_language);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.baseline_arrow_back_24);
            toolbar.Title = Resources.GetString(Resource.String.languages);

            SetSupportActionBar(toolbar);

            // Created before SetupRecyclerView and before the first OnResume, which relies on it
            // for the query.
            mViewModel = new SectionViewModel();

            ModifyAdView();

            SetupRecyclerView();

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
            // Dividers are drawn between rows along the list's orientation, vertical by default.
            recyclerView.AddItemDecoration(new DividerItemDecoration(this, mLinearLayoutManager.Orientation));
            recyclerView.SetLayoutManager(mLinearLayoutManager);

            mAdapter = new LanguageAdapter();
            recyclerView.SetAdapter(mAdapter);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.options_menu, menu);
            return true;
        }

        /// <summary>
        /// Navigation items either act at once or, with pending edits, defer to the save dialog.
        /// The item id travels in the intent so the same move can run after the answer.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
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
                            // Results come back under LANGUAGE_ACTIVITY_SAVE_REQUEST_CODE, which
                            // OnActivityResult and OnResume both check.
                            StartActivityForResult(intent, Constant.LANGUAGE_ACTIVITY_SAVE_REQUEST_CODE);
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
                            StartActivityForResult(intent, Constant.LANGUAGE_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            // Next in the editor's order is the interest screen, for the same
                            // profile.
                            Intent intent = new Intent(this, typeof(InterestActivity));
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
                            StartActivityForResult(intent, Constant.LANGUAGE_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            Intent intent = new Intent(this, typeof(ProfileDetailActivity));
                            intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                            // Returns to an existing ProfileDetailActivity and finishes the
                            // screens stacked above it, including this one.
                            intent.SetFlags(ActivityFlags.ClearTop);
                            StartActivity(intent);
                        }
                    }
                    return true;
                case Resource.Id.action_add:
                    {
                        // Adds a blank entry tied to the current section's Id. With 2 entries it
                        // lands at index 2, and the list scrolls to it.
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
        /// Same rule as the toolbar home item: pending edits open the save prompt, with Home as the
        /// option to carry out afterwards.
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
                StartActivityForResult(intent, Constant.LANGUAGE_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);
            // Read by the OnResume that Android calls after this method, before OnPause resets it.
            mRequestCode = requestCode;

            if (requestCode == Constant.LANGUAGE_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // Back on the dialog gives a null intent; -1 then matches no option.
                int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;

                // Ok saves and then navigates, FirstUser navigates without saving, and any other
                // result, such as Canceled, keeps the screen and its edits.
                if (resultCode == Result.Ok)
                {
                    var dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();

                    Task.Run(() =>
                    {
                        // Removed rows are only in mDeleteList, so they are deleted first. The
                        // section is then written with the adapter's current list as its entries.
                        mViewModel.DeleteEntries(mAdapter.mDeleteList);

                        mSectionModel.EntryList = mAdapter.mList;
                        mViewModel.InsertOrReplaceWithChildren(mSectionModel, true);
                        // Reached only when both database calls return without throwing.
                        mAdapter.IsDataChange = false;

                    }).ContinueWith(t =>
                    {
                        RunOnUiThread(() =>
                        {
                            // If the background save threw, the screen stays with the edits still
                            // marked.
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
                    // Discards by clearing the flag. The stored entries are read again on a later
                    // resume.
                    mAdapter.IsDataChange = false;
                    OnOptionsItemSelectedEx(optionId);
                }
            }

            // A confirmed delete carries the row position in LANGUAGE_DELETE_POSITION. For
            // example, position 0 of [X, Y] moves X into mDeleteList and leaves [Y].
            if (requestCode == Constant.LANGUAGE_ACTIVITY_DELETE_REQUEST_CODE && resultCode == Result.Ok)
            {
                var deletePosition = intentIn.GetIntExtra(Constant.LANGUAGE_DELETE_POSITION, -1);
                mAdapter.mDeleteList.Add(mAdapter.mList[deletePosition]);
                mAdapter.mList.RemoveAt(deletePosition);
                mAdapter.IsDataChange = true;
                mAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Performs the move chosen before the save dialog. An unknown id, such as -1, leaves the
        /// screen as it is.
        /// </summary>
        void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    {
                        // Goes straight to the base handler, so the overridden OnBackPressed does
                        // not prompt again.
                        base.OnBackPressed();
                    }
                    break;
                case Resource.Id.action_next:
                    {
                        Intent intent = new Intent(this, typeof(InterestActivity));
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

            // Applies the saved keep-screen-on preference each time the screen returns.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // Skips the reload after the save or delete dialog, and while there are unsaved edits,
            // so that in-memory edits are kept.
            if (!mAdapter.IsDataChange &&
                mRequestCode != Constant.LANGUAGE_ACTIVITY_SAVE_REQUEST_CODE &&
                mRequestCode != Constant.LANGUAGE_ACTIVITY_DELETE_REQUEST_CODE)
            {
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                Task.Run(() =>
                {
                    // The query key is the profile id plus the localized languages string, which
                    // is also the Name set on a new section.
                    return mViewModel.QuerySections(mProfileId, Resources.GetString(Resource.String.languages));
                }).ContinueWith(sectionList =>
                {
                    RunOnUiThread(() =>
                    {
                        if (!sectionList.IsFaulted)
                        {
                            // The first match is used. A null, empty or failed result yields a new
                            // section that is only stored on a later save.
                            if (sectionList.Result != null && sectionList.Result.Count > 0)
                            {
                                mSectionModel = sectionList.Result[0];
                            }
                            else
                            {
                                mSectionModel = new SectionModel();
                                mSectionModel.ProfileId = mProfileId;
                                mSectionModel.Name = Resources.GetString(Resource.String.languages);
                            }
                        }
                        else
                        {
                            mSectionModel = new SectionModel();
                            mSectionModel.ProfileId = mProfileId;
                            mSectionModel.Name = Resources.GetString(Resource.String.languages);
                        }

                        // A section without an entry list leaves the adapter's list and pending
                        // deletions unchanged.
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
            // Cleared so that a later resume, after leaving and returning, reads the section from
            // the database again.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Frees the banner ad when the activity is destroyed.
            mAdView.Destroy();
        }
    }
}
