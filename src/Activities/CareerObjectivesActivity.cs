/*
 * Edits the career objectives text of one profile, identified by the PROFILE_ID extra. OnResume
 * loads the profile on a background task behind a progress dialog and then watches the text box,
 * so any edit, including a pick from BrowseDialogActivity, sets IsDataChange. While that flag is
 * set, Home, Back and both menu destinations first open YesNoCancelDialogActivity with the chosen
 * item id. OnActivityResult then saves and replays that item, replays it without saving, or stays.
 * mRequestCode, set in OnActivityResult and reset in OnPause, tells OnResume whether it is
 * returning from one of its own dialogs and must keep the unsaved text instead of reloading.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;

namespace docxresumecreator.Activities
{
    [Activity(
        Theme = "@style/AppTheme",
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class CareerObjectivesActivity : AppCompatLocaleActivity
    {
        AdView mAdView;
        /// <summary>
        /// Holds the request code of the last result received. OnActivityResult runs before
        /// OnResume when a started activity returns, so OnResume can read it, and OnPause puts it
        /// back to DEFAULT_REQUEST_CODE so any other resume reloads.
        /// </summary>
        int mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        int mProfileId;
        /// <summary>
        /// True once the text box has changed after the last load; it decides whether leaving asks
        /// about unsaved changes.
        /// </summary>
        bool IsDataChange;
        /// <summary>
        /// The loaded profile; OnActivityResult writes the edited text into it before saving the
        /// whole object back.
        /// </summary>
        ProfileModel mProfile;

        Button mBrowseBtn;
        EditText mCareerObjectivesEd;
        ProfileViewModel mViewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_career_objectives);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.back_64);
            toolbar.Title = Resources.GetString(Resource.String.Text_CareerObjectives);
            mViewModel = new ProfileViewModel();

            SetSupportActionBar(toolbar);
            ModifyAdView();

            // This is -1 when the extra is absent; the id is passed on unchanged to the query and
            // to the next screens.
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);

            mBrowseBtn = FindViewById<Button>(Resource.Id.browseBtn);
            mCareerObjectivesEd = FindViewById<EditText>(Resource.Id.careerObjectivesEd);

            // The browse dialog is started for a result, so the picked position comes back to
            // OnActivityResult under the selection request code.
            mBrowseBtn.Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(BrowseDialogActivity));
                intent.PutExtra(Constant.BROWSE_ARRAY_ID, Resource.Array.CareerObjectives);
                StartActivityForResult(intent, Constant.CAREER_OBJECTIVES_ACTIVITY_SELECTION_REQUEST_CODE);
            };
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.adView);
            AdWrapper.CustomBuild(mAdView);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.CareerObjectivesMenu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // The item id travels with the dialog, and OnActivityResult reads it back
                    // under OPTION_ITEM_SELECTED_ID, so OnOptionsItemSelectedEx can carry out the
                    // same navigation after the answer.
                    if (IsDataChange)
                    {
                        var resultIntent = new Intent(this, typeof(YesNoCancelDialogActivity));
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.unsavedprofile_64);
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.Message_Title_Unsaved_Profile);
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.Text_Profile_Unsaved_Changes);
                        resultIntent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                        StartActivityForResult(resultIntent, Constant.CAREER_OBJECTIVES_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        // The base call is used so the overridden OnBackPressed does not check the
                        // flag a second time.
                        base.OnBackPressed();
                    }
                    return true;
                case Resource.Id.action_work_experience:
                    if (IsDataChange)
                    {
                        var resultIntent = new Intent(this, typeof(YesNoCancelDialogActivity));
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.unsavedprofile_64);
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.Message_Title_Unsaved_Profile);
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.Text_Profile_Unsaved_Changes);
                        resultIntent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.action_work_experience);
                        StartActivityForResult(resultIntent, Constant.CAREER_OBJECTIVES_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        var intent = new Intent(this, typeof(WorkExperienceActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        StartActivity(intent);
                    }
                    return true;
                case Resource.Id.action_profile_detail:
                    if (IsDataChange)
                    {
                        var resultIntent = new Intent(this, typeof(YesNoCancelDialogActivity));
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.unsavedprofile_64);
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.Message_Title_Unsaved_Profile);
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.Text_Profile_Unsaved_Changes);
                        resultIntent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.action_profile_detail);
                        StartActivityForResult(resultIntent, Constant.CAREER_OBJECTIVES_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        var intent = new Intent(this, typeof(ProfileDetailActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        // ClearTop brings an existing ProfileDetailActivity in the task to the
                        // front and finishes the activities above it, this one included, instead
                        // of stacking a new copy.
                        intent.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(intent);
                    }
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Back follows the same rule as the toolbar Home item and passes Home as the option, so a
        /// confirmed dialog ends by going back.
        /// </summary>
        public override void OnBackPressed()
        {
            if (IsDataChange)
            {
                var resultIntent = new Intent(this, typeof(YesNoCancelDialogActivity));
                resultIntent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.unsavedprofile_64);
                resultIntent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.Message_Title_Unsaved_Profile);
                resultIntent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.Text_Profile_Unsaved_Changes);
                resultIntent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                StartActivityForResult(resultIntent, Constant.CAREER_OBJECTIVES_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);

            // This is recorded before the branches so OnResume, which runs next, skips the reload
            // for both dialogs and keeps the text the user saw.
            mRequestCode = requestCode;

            if (requestCode == Constant.CAREER_OBJECTIVES_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // This is -1 when there is no result intent or no option id in it;
                // OnOptionsItemSelectedEx matches no case for -1 and does nothing.
                int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;
                // Ok saves the text and then navigates, and FirstUser navigates and drops the
                // edits. Any other result code leaves the screen as it is, with the flag still
                // set.
                if (resultCode == Result.Ok)
                {
                    mProfile.CareerObjectives = mCareerObjectivesEd.Text;
                    var dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();
                    // The dialog stays up until the save finishes. Only then does navigation run,
                    // on the UI thread, because views and activities can only be touched there.
                    // A faulted save stays on the screen with the edits.
                    Task.Run(() => mViewModel.InsertOrReplace(mProfile)).ContinueWith((Task t) =>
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
                    OnOptionsItemSelectedEx(optionId);
                }
            }

            if (requestCode == Constant.CAREER_OBJECTIVES_ACTIVITY_SELECTION_REQUEST_CODE && resultCode == Result.Ok)
            {
                // The position indexes the same CareerObjectives array the dialog listed, so a tap
                // on the third row gives position 2 and puts array[2] into the box. Setting Text
                // fires AfterTextChanged, so the pick counts as an unsaved change.
                var position = intentIn.GetIntExtra(Constant.BROWSE_DIALOG_POSITION, -1);
                var array = Resources.GetStringArray(Resource.Array.CareerObjectives);
                var strSelection = array[position];
                mCareerObjectivesEd.Text = strSelection;
            }
        }

        /// <summary>
        /// Performs the navigation held back by the unsaved-changes dialog, mirroring the non-dirty
        /// branches of OnOptionsItemSelected; ids other than the three handled do nothing.
        /// </summary>
        private void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    // The base call leaves without asking again, even though IsDataChange may
                    // still be true after the save.
                    base.OnBackPressed();
                    return;
                case Resource.Id.action_work_experience:
                    var intentWorkExperience = new Intent(this, typeof(WorkExperienceActivity));
                    intentWorkExperience.PutExtra(Constant.PROFILE_ID, mProfileId);
                    StartActivity(intentWorkExperience);
                    return;
                case Resource.Id.action_profile_detail:
                    var intentDetail = new Intent(this, typeof(ProfileDetailActivity));
                    intentDetail.PutExtra(Constant.PROFILE_ID, mProfileId);
                    intentDetail.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(intentDetail);
                    return;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // Returning from the save or browse dialog keeps the current text and flag. Every
            // other resume, the first one included, reloads from storage and discards unsaved
            // edits.
            if (mRequestCode != Constant.CAREER_OBJECTIVES_ACTIVITY_SAVE_REQUEST_CODE && mRequestCode != Constant.CAREER_OBJECTIVES_ACTIVITY_SELECTION_REQUEST_CODE)
            {
                // The handler is removed before loading so that writing the loaded text does not
                // mark the profile changed, and so that adding it again later never subscribes it
                // twice.
                mCareerObjectivesEd.AfterTextChanged -= MCareerObjectivesEd_AfterTextChanged;
                IsDataChange = false;

                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();
                // The progress dialog stays up while the query runs; the model, the text and the
                // handler are set together once it returns.
                Task.Run(() => mViewModel.QueryById(mProfileId)).ContinueWith((Task<ProfileModel> profile) =>
                {
                    RunOnUiThread(() =>
                    {
                        mProfile = profile.Result;
                        mCareerObjectivesEd.Text = profile.Result.CareerObjectives;
                        mCareerObjectivesEd.AfterTextChanged += MCareerObjectivesEd_AfterTextChanged;
                        dialog.Dismiss();
                    });
                });
            }

        }

        /// <summary>
        /// Any text change after the handler is attached, whether typed or from a browse pick,
        /// marks the profile as changed.
        /// </summary>
        private void MCareerObjectivesEd_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            IsDataChange = true;
        }

        protected override void OnPause()
        {
            base.OnPause();
            mAdView.Pause();
            // Clearing the code here makes the next OnResume reload, unless a new result sets it
            // again first.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mAdView.Destroy();
        }
    }
}
