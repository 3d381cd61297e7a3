/*
 * Edits the contact details of one profile: full name, email, phone, address, date of birth and a
 * marital status switch. OnResume loads the contact record by profile id on a background task,
 * fills the fields, and only then attaches the change handlers, so later edits set IsDataChange.
 * While that flag is set, Home, Back and the work-experience item open YesNoCancelDialogActivity
 * with the item id. OnActivityResult then saves the fields and replays that item, replays it
 * without saving, or stays. mRequestCode lets OnResume tell a return from that dialog, where edits
 * must survive, from any other resume, which reloads.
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
    public class ContactInformationActivity : AppCompatLocaleActivity
    {
        AdView mAdView;
        /// <summary>
        /// The last result code received. OnResume runs after OnActivityResult, so it sees the save
        /// dialog's code and skips the reload; OnPause sets it back to DEFAULT_REQUEST_CODE.
        /// </summary>
        int mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        int mProfileId;
        /// <summary>
        /// Set by either change handler and cleared before each reload; a true value routes leaving
        /// through the unsaved-changes dialog.
        /// </summary>
        bool IsDataChange = false;

        EditText mFullName;
        EditText mEmailAddress;
        EditText mPhone;
        EditText mAddress;
        EditText mDateOfBirth;
        Switch mMaritalStatus;
        /// <summary>
        /// The contact row for this profile, or null until a load succeeds.
        /// </summary>
        ContactInformationModel mContact;
        ContactInformationViewModel mViewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_contact_information);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.back_64);
            toolbar.Title = Resources.GetString(Resource.String.Text_Contact_Information);
            mViewModel = new ContactInformationViewModel();

            SetSupportActionBar(toolbar);
            ModifyAdView();

            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);

            mFullName = FindViewById<EditText>(Resource.Id.FullNameEd);
            mEmailAddress = FindViewById<EditText>(Resource.Id.EmailAddressEd);
            mPhone = FindViewById<EditText>(Resource.Id.PhoneEd);
            mAddress = FindViewById<EditText>(Resource.Id.AddressEd);
            mDateOfBirth = FindViewById<EditText>(Resource.Id.DateOfBirthEd);
            mMaritalStatus = FindViewById<Switch>(Resource.Id.MaritalStatusEd);

            // The date field opens a date picker fragment that is given the field to write into.
            // Showing a fragment does not pause this activity, so OnResume does not run and reload
            // over the unsaved fields.
            mDateOfBirth.Click += (sender, e) =>
            {
                var fragment = new DatePickerFragment();
                fragment.SetDateView(mDateOfBirth);
                fragment.Show(SupportFragmentManager, "datePicker");
            };
        }

        /// <summary>
        /// The switch has its own handler because CheckedChange carries different event arguments
        /// from AfterTextChanged.
        /// </summary>
        private void MaritalStatus_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            IsDataChange = true;
        }

        /// <summary>
        /// Shared by all five text fields; any text change after loading marks the contact as
        /// changed.
        /// </summary>
        private void EditText_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            IsDataChange = true;
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.adView);
            AdWrapper.CustomBuild(mAdView);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.ContactMenu, menu);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // The item id goes with the dialog, and OnActivityResult reads it back under
                    // OPTION_ITEM_SELECTED_ID, so the same navigation can run once the user has
                    // answered.
                    if (IsDataChange)
                    {
                        var resultIntent = new Intent(this, typeof(YesNoCancelDialogActivity));
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.unsavedprofile_64);
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.Message_Title_Unsaved_Profile);
                        resultIntent.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.Text_Profile_Unsaved_Changes);
                        resultIntent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                        StartActivityForResult(resultIntent, Constant.CONTACT_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        // The base call goes back directly, without the dirty check in this
                        // class's OnBackPressed.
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
                        StartActivityForResult(resultIntent, Constant.CONTACT_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        // This item opens CareerObjectivesActivity, passing the profile id so that
                        // screen loads the same profile.
                        var intent = new Intent(this, typeof(CareerObjectivesActivity));
                        intent.PutExtra(Constant.PROFILE_ID, mProfileId);
                        StartActivity(intent);
                    }
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Back uses the Home option id, so after the dialog it ends in base.OnBackPressed, like
        /// the toolbar Home item.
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
                StartActivityForResult(resultIntent, Constant.CONTACT_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);

            // This is stored before branching so the following OnResume keeps the fields instead
            // of reloading them.
            mRequestCode = requestCode;

            if (requestCode == Constant.CONTACT_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // This is -1 when there is no result intent or no option id in it; no case in
                // OnOptionsItemSelectedEx matches -1, so nothing happens after the save.
                int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;
                // Ok saves and then navigates, and FirstUser navigates and loses the edits. Any
                // other result keeps the screen, with IsDataChange still true.
                if (resultCode == Result.Ok)
                {
                    // mContact is still null when no load succeeded, for example when the query in
                    // OnResume faulted, so a fresh model is filled and saved instead.
                    if (mContact == null)
                    {
                        mContact = new ContactInformationModel();
                    }
                    mContact.Fullname = mFullName.Text;
                    mContact.Email = mEmailAddress.Text;
                    mContact.Phone = mPhone.Text;
                    mContact.Address = mAddress.Text;
                    mContact.DateOfBirth = mDateOfBirth.Text;
                    mContact.MaritalStatus = mMaritalStatus.Checked;
                    // The profile id is set on every save, which links a new model to its profile
                    // and keeps an existing one linked.
                    mContact.ProfileId = mProfileId;
                    var dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();
                    // Navigation waits until InsertOrReplace has finished, so the next screen
                    // never reads data that has not been saved yet; a failed save stays here.
                    Task.Run(() => mViewModel.InsertOrReplace(mContact)).ContinueWith((Task t) =>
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
        }

        /// <summary>
        /// Runs the navigation held back by the dialog, matching the non-dirty branches of
        /// OnOptionsItemSelected; other ids do nothing.
        /// </summary>
        private void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    // Goes back without asking again, even though IsDataChange is still true.
                    base.OnBackPressed();
                    return;
                case Resource.Id.action_work_experience:
                    var intentCareerObjectives = new Intent(this, typeof(CareerObjectivesActivity));
                    intentCareerObjectives.PutExtra(Constant.PROFILE_ID, mProfileId);
                    StartActivity(intentCareerObjectives);
                    return;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            mAdView.Resume();
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // Only a return from the save dialog keeps the current fields. The first resume and
            // every later one reload the stored contact and drop unsaved edits.
            if (mRequestCode != Constant.CONTACT_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // The handlers are detached before loading so that filling the fields does not
                // mark the contact changed, and so that re-adding them below never subscribes a
                // handler twice.
                mFullName.AfterTextChanged -= EditText_AfterTextChanged;
                mEmailAddress.AfterTextChanged -= EditText_AfterTextChanged;
                mPhone.AfterTextChanged -= EditText_AfterTextChanged;
                mAddress.AfterTextChanged -= EditText_AfterTextChanged;
                mDateOfBirth.AfterTextChanged -= EditText_AfterTextChanged;
                mMaritalStatus.CheckedChange -= MaritalStatus_CheckedChange;
                IsDataChange = false;

                var dialog = DialogService.CreateAlertDialog(this);
                dialog.Show();
                Task.Run(() => mViewModel.QueryByForeignId(mProfileId)).ContinueWith((Task<ContactInformationModel> contact) =>
                {
                    RunOnUiThread(() =>
                    {                    
                        // On a faulted query, the fields keep their contents and mContact stays as
                        // it was. The handlers are still attached and the progress dialog still
                        // closes, so later edits are tracked.
                        if(!contact.IsFaulted)
                        {
                            mContact = contact.Result;
                            mFullName.Text = mContact.Fullname;
                            mEmailAddress.Text = mContact.Email;
                            mPhone.Text = mContact.Phone;
                            mAddress.Text = mContact.Address;
                            mDateOfBirth.Text = mContact.DateOfBirth;
                            // Setting Checked while the handler is detached keeps the loaded value
                            // from counting as a change.
                            mMaritalStatus.Checked = mContact.MaritalStatus;
                        }
                        mFullName.AfterTextChanged += EditText_AfterTextChanged;
                        mEmailAddress.AfterTextChanged += EditText_AfterTextChanged;
                        mPhone.AfterTextChanged += EditText_AfterTextChanged;
                        mAddress.AfterTextChanged += EditText_AfterTextChanged;
                        mDateOfBirth.AfterTextChanged += EditText_AfterTextChanged;
                        mMaritalStatus.CheckedChange += MaritalStatus_CheckedChange;
                        dialog.Dismiss();

                    });
                });
            }

        }

        protected override void OnPause()
        {
            base.OnPause();
            mAdView.Pause();
            // Resetting here means the next OnResume reloads, unless a new save-dialog result
            // arrives first.
            mRequestCode = Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mAdView.Destroy();
        }
    }
}
