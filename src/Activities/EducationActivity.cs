/*
 * Lets the user edit the education entries of one profile, holding additions and removals in the
 * adapter until they choose to save. OnResume loads the entries for the profile id from the
 * launching intent through the view model on a worker task. Adding appends a blank entry, and a
 * delete result moves an entry into the adapter's delete list. While the adapter reports unsaved
 * changes, back, home, skill and cancel first open a yes/no/cancel dialog, whose result saves,
 * discards or stays before the chosen navigation is replayed. mRequestCode carries the last
 * result's request code to OnResume so a reload does not overwrite edits.
 */
using Android.App;
using Android.OS;
using Android.Views;
using docxresumecreator.adapters;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using System.Threading.Tasks;
using Android.Content;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Content.PM;
using Android.Gms.Ads;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.ScreenLayout)]
    public class EducationActivity : AppCompatLocaleActivity
    {
        private AdView mAdView = null;
        /// <summary>
        /// Read in OnCreate and -1 when the intent has none; it is stamped on new entries and
        /// passed on to the next screens as is.
        /// </summary>
        private int mProfileId;

        private LinearLayoutManager mLinearLayoutManager = null;
        private EducationViewModel mViewModel = null;
        private EducationAdapter mAdapter = null;

        /// <summary>
        /// Request code of the latest activity result. OnPause resets it, and OnActivityResult,
        /// which runs before OnResume on return, sets it so OnResume can tell a return from the
        /// save or delete dialog.
        /// </summary>
        private int mRequestCode = Constant.DEFAULT_REQUEST_CODE;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.education);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.ic_arrow_back);
            toolbar.Title = Resources.GetString(Resource.String.education_text);
            SetSupportActionBar(toolbar);

            // The view model, ad view and adapter are all created here because OnResume, which
            // follows OnCreate, uses each of them.
            mViewModel = new EducationViewModel();
            ModifyAdView();
            SetupRecyclerView();
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.adView);
            AdWrapper.CustomBuild(mAdView);
        }

        private void SetupRecyclerView()
        {
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            mLinearLayoutManager = new LinearLayoutManager(this);
            // The divider follows the layout manager's orientation, so one line is drawn between
            // rows.
            recyclerView.AddItemDecoration(new DividerItemDecoration(this, mLinearLayoutManager.Orientation));
            recyclerView.SetLayoutManager(mLinearLayoutManager);

            // The adapter starts empty; OnResume replaces its list with the query result.
            mAdapter = new EducationAdapter();
            recyclerView.SetAdapter(mAdapter);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.education_menu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Each navigating item checks IsDataChange first. With unsaved edits it opens the save
            // dialog and passes its own item id, so OnOptionsItemSelectedEx can repeat the action
            // afterwards; otherwise it navigates at once.
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    {
                        if (mAdapter.IsDataChange)
                        {
                            var intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_save);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.save_title_text); intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.save_description_text);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                            StartActivityForResult(intent, Constant.EDUCATION_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            // Calls the base directly, skipping this class's OnBackPressed and its
                            // second check of IsDataChange.
                            base.OnBackPressed();
                        }
                        return true;
                    }
                case Resource.Id.action_skill:
                    {
                        if (mAdapter.IsDataChange)
                        {
                            var intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_save);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.save_title_text); intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.save_description_text);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.action_skill);
                            StartActivityForResult(intent, Constant.EDUCATION_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            var intent = new Intent(this, typeof(SkillActivity));
                            intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                            StartActivity(intent);
                        }
                        return true;
                    }
                case Resource.Id.action_Cancel:
                    {
                        if (mAdapter.IsDataChange)
                        {
                            var intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                            intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_save);
                            intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.save_title_text); intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.save_description_text);
                            intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.action_Cancel);
                            StartActivityForResult(intent, Constant.EDUCATION_ACTIVITY_SAVE_REQUEST_CODE);
                        }
                        else
                        {
                            var intent = new Intent(this, typeof(ProfileDetailActivity));
                            intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                            // ClearTop returns to an existing profile detail screen in the task
                            // and finishes the screens above it, this one included.
                            intent.SetFlags(ActivityFlags.ClearTop);
                            StartActivity(intent);
                        }
                        return true;
                    }
                case Resource.Id.action_add_education:
                    {
                        // The new entry is linked to the profile at once and counted as a change,
                        // so leaving prompts to save even if it stays blank.
                        var education = new EducationModel() { ProfileId = mProfileId };
                        mAdapter.IsDataChange = true;
                        mAdapter.mList.Add(education);
                        mAdapter.NotifyDataSetChanged();
                        // With three entries the new one sits at index 3, and the list scrolls to
                        // it.
                        mLinearLayoutManager.ScrollToPosition(mAdapter.mList.Count - 1);
                        return true;
                    }
                default:
                    {
                        return base.OnOptionsItemSelected(item);
                    }
            }
        }

        public override void OnBackPressed()
        {
            if (mAdapter.IsDataChange)
            {
                var intent = new Intent(this, typeof(YesNoCancelDialogActivity));
                intent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_save);
                intent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.save_title_text); intent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.save_description_text);
                // Back reuses the Home id, so after the dialog it ends in the same base back
                // navigation.
                intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                StartActivityForResult(intent, Constant.EDUCATION_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);
            // Kept for OnResume, which runs after this method on return from the dialog.
            mRequestCode = requestCode;
            if (requestCode == Constant.EDUCATION_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // Option id echoed back by the dialog. It is -1 when the result has no intent,
                // which matches no case in OnOptionsItemSelectedEx, so nothing navigates.
                int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;
                // Ok saves and then navigates, FirstUser discards and navigates, and any other
                // result leaves the screen and its edits as they are.
                if (resultCode == Result.Ok)
                {
                    //https://forums.xamarin.com/discussion/8139/how-to-update-ui-from-task-c-sharp
                    //  This code will update UI controls from the new thread
                    var dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();

                    Task.Run(async () =>
                    {
                        // mDeleteList is not cleared after the save; it is emptied by the next
                        // reload in OnResume, which happens on a later return because OnPause
                        // resets mRequestCode.
                        mViewModel.Deletes(mAdapter.mDeleteList);
                        mViewModel.InsertOrReplaces(mAdapter.mList);
                        mAdapter.IsDataChange = false;
                    }).ContinueWith(t =>
                    {
                        // The continuation has no scheduler, so it runs off the UI thread; the
                        // dialog and navigation must go through RunOnUiThread. A faulted save stays
                        // on the screen with the edits still marked.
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
                    // Discarding only clears the flag. The edited list stays in the adapter until
                    // OnResume reloads on a later return.
                    mAdapter.IsDataChange = false;
                    OnOptionsItemSelectedEx(optionId);
                }
            }
            if (requestCode == Constant.EDUCATION_ACTIVITY_DELETE_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    // The confirmed position indexes mList. The entry moves to mDeleteList so the
                    // next save also removes it from storage.
                    var index = intentIn.GetIntExtra(Constant.EDUCATION_DELETE_POSITION, -1);
                    mAdapter.mDeleteList.Add(mAdapter.mList[index]);
                    mAdapter.mList.RemoveAt(index);
                    mAdapter.IsDataChange = true;
                    mAdapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Replays the navigation that was pending behind the save dialog. Ids other than the three
        /// handled cases do nothing.
        /// </summary>
        private void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    {
                        base.OnBackPressed();
                        break;
                    }
                case Resource.Id.action_skill:
                    {
                        var intent = new Intent(this, typeof(SkillActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        StartActivity(intent);
                        break;
                    }
                case Resource.Id.action_Cancel:
                    {
                        var intent = new Intent(this, typeof(ProfileDetailActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        intent.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(intent);
                        break;
                    }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();
            // Applies the stored keep-screen-on setting each time the screen comes to the front.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));
            // Reloading here after a save or delete dialog, or with unsaved edits, would overwrite
            // the list in the adapter, so it only happens on a fresh entry or after other screens.
            if (!mAdapter.IsDataChange && mRequestCode != Constant.EDUCATION_ACTIVITY_SAVE_REQUEST_CODE
                && mRequestCode != Constant.EDUCATION_ACTIVITY_DELETE_REQUEST_CODE)
            {
                //https://forums.xamarin.com/discussion/8139/how-to-update-ui-from-task-c-sharp
                //  This code will update UI controls from the new thread
                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();

                Task.Run(() =>
                {
                    // The query runs on a worker task, and its result reaches the adapter only
                    // through RunOnUiThread.
                    return mViewModel.QueryEducationByForeignId(mProfileId);
                }).ContinueWith(list =>
                {
                    RunOnUiThread(() =>
                    {
                        if (!list.IsFaulted)
                        {
                            // The delete list refers to entries of the earlier list, so it is
                            // emptied when the adapter takes the freshly queried list.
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
            // After this reset, only a result delivered during this pause, before the next
            // OnResume, can block the reload.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The ad view follows the activity lifecycle: it resumes, pauses and is destroyed
            // together with the screen.
            mAdView.Destroy();
        }
    }
}
