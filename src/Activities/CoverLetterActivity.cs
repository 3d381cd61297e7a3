/*
 * Lets the user edit the cover letter (date, addressee, body) of the profile whose id arrives in
 * the intent, and puts an unsaved-changes prompt on every exit. OnResume loads the stored letter
 * in the background and only then attaches the text-change listeners, so filling the fields does
 * not count as an edit. After that, any change sets IsDataChange. While IsDataChange is set, the
 * back button, toolbar items and create-resume button launch YesNoCancelDialogActivity instead of
 * leaving. OnActivityResult then saves and navigates, navigates without saving, or stays.
 * mRequestCode is set in OnActivityResult and cleared in OnPause, and tells OnResume whether to
 * keep the edits or reload.
 */
using System;

using Android.App;
using Android.OS;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using Android.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.Content;
using docxresumecreator.ViewModels;
using docxresumecreator.Utilities;
using Android.Gms.Ads;
using Android.Views;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Constants;
using System.Threading.Tasks;
using Android.Content.PM;

namespace docxresumecreator.Activities
{
	/// <summary>
	/// The screen is locked to portrait, and the listed configuration changes are delivered to the
	/// running activity instead of recreating it, so the fields and state fields survive them.
	/// </summary>
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
	public class CoverLetterActivity : AppCompatLocaleActivity
	{
		/// <summary>
		/// Banner ad whose Resume, Pause and Destroy are driven from the matching lifecycle methods
		/// below.
		/// </summary>
		AdView mAdView;

		/// <summary>
		/// Profile whose letter is edited; it is -1 when the intent carries no PROFILE_ID extra.
		/// </summary>
		int mProfileId;
		/// <summary>
		/// Dirty flag: set by any text change made after a load finishes, cleared only when
		/// OnResume reloads, and checked on every exit path to decide whether to ask about saving.
		/// </summary>
		bool IsDataChange;

		Button mBrowseBtn;
		EditText mDate, mAddressToEd, mBodyEd;
		/// <summary>
		/// Letter returned by the last successful load; if it is still null when saving, a new
		/// model is created from the fields.
		/// </summary>
		CoverLetterModel mCoverLetter;

		CoverLetterViewModel mViewModel;

		/// <summary>
		/// Request code of the last result delivered here; OnResume runs after OnActivityResult and
		/// reads it, and OnPause resets it so ordinary resumes reload.
		/// </summary>
		int mRequestCode = Constant.DEFAULT_REQUEST_CODE;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_cover_letter);

			var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			toolbar.SetNavigationIcon(Resource.Drawable.arrow_back);
			toolbar.Title = Resources.GetString(Resource.String.title_cover_letter);
			SetSupportActionBar(toolbar);

			mViewModel = new CoverLetterViewModel();

			ModifyAdView();

			mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);

			mBrowseBtn = FindViewById<Button>(Resource.Id.coverletter_browse_sample_btn);
			mDate = FindViewById<EditText>(Resource.Id.coverletter_date_ed);
			mAddressToEd = FindViewById<EditText>(Resource.Id.coverletter_addressto_ed);
			mBodyEd = FindViewById<EditText>(Resource.Id.coverletter_body_ed);

			// Create-resume flow: the whole profile with its children is validated first; a
			// non-empty message describes the problem, is shown in an alert, and stops the flow.
			FindViewById<Button>(Resource.Id.coverletter_create_resumme_btn).Click += (a, b) =>
			{
				var profileVM = new ProfileViewModel();
				var profileToValidate = profileVM.GetWithChildren(mProfileId, true);
				var message = Utils.IsProfileModelValidated(profileToValidate, this);
				if (!string.IsNullOrEmpty(message))
				{
					new AlertDialog.Builder(this)
					.SetPositiveButton(
						GetString(Resource.String.lbl_ok),
						(sender, args) => { return; })
					.SetCancelable(false)
					.SetMessage(GetString(Resource.String.msg_resume_create) + message)
					.SetTitle(GetString(Resource.String.title_alert)).Show();
					return;
				}

				// With unsaved edits the user is asked first; the answer returns to
				// OnActivityResult under the create-resume request code, which saves or skips
				// saving and then opens TemplateCustomActivity.
				if (IsDataChange)
				{
					var intentYesNoCarryData =
						new Intent(this, typeof(YesNoCancelDialogActivity));
					intentYesNoCarryData
						.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_error_black);
					intentYesNoCarryData
						.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.title_warning);
					intentYesNoCarryData
						.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.msg_are_you_sure_you_want_to_leave_the_page);
					this.StartActivityForResult(intentYesNoCarryData, Constant.COVER_LETTER_ACTIVITY_SAVE_CREATE_RESUMME_REQUEST_CODE);
					return;
				}
				else
				{
					var intentTemplateCustom = 
						new Intent(this, typeof(TemplateCustomActivity));
					intentTemplateCustom
						.PutExtra(Constant.PROFILE_ID, mProfileId);
					this.StartActivity(intentTemplateCustom);
				}
			};

			// The sample picker returns only a position, and OnActivityResult looks it up in the
			// same selectionType array passed here, so both places must name the same array.
			mBrowseBtn.Click += (a, b) =>
			{
				var intentSelection = new Intent(this, typeof(BrowseDialogActivity));
				intentSelection
					.PutExtra(Constant.BROWSE_ARRAY_ID, Resource.Array.selectionType);
				this.StartActivityForResult(intentSelection, Constant.COVER_LETTER_ACTIVITY_SELECTION_REQUEST_CODE);
			};

			// Tapping the date field opens a date picker that is given mDate as its target view.
			mDate.Click += (a, b) =>
			{
				var fragment = new DatePickerFragment();
				fragment.SetDateView(mDate);
				fragment.Show(this.SupportFragmentManager, "datePicker");
			};
		}

		private void ModifyAdView()
		{
			mAdView = FindViewById<AdView>(Resource.Id.coverletter_adView);
			AdWrapper.CustomBuild(mAdView);
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			this.MenuInflater.Inflate(Resource.Menu.coverletter_menu, menu);
			return true;
		}

		/// <summary>
		/// Each handled item either navigates at once or, with unsaved edits, launches the
		/// confirmation dialog with its own item id in OPTION_ITEM_SELECTED_ID, so
		/// OnOptionsItemSelectedEx can finish the same navigation after the answer.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch(item.ItemId)
			{
				case Android.Resource.Id.Home:
					{
						if (IsDataChange)
						{
							var intentYesNoCarryData =
									new Intent(this, typeof(YesNoCancelDialogActivity));
							intentYesNoCarryData
								.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_error_black);
							intentYesNoCarryData
								.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.title_warning);
							intentYesNoCarryData
								.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.msg_are_you_sure_you_want_to_leave_the_page);
							intentYesNoCarryData
								.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
							this.StartActivityForResult(intentYesNoCarryData, Constant.COVER_LETTER_ACTIVITY_SAVE_REQUEST_CODE);
						} else
						{
							base.OnBackPressed();
						}
						return true;
					}
				case Resource.Id.menu_resumepage:
					{
						if (IsDataChange)
						{
							var intentYesNoCarryData =
									new Intent(this, typeof(YesNoCancelDialogActivity));
							intentYesNoCarryData
								.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_error_black);
							intentYesNoCarryData
								.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.title_warning);
							intentYesNoCarryData
								.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.msg_are_you_sure_you_want_to_leave_the_page);
							intentYesNoCarryData
								.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.menu_resumepage);
							this.StartActivityForResult(intentYesNoCarryData, Constant.COVER_LETTER_ACTIVITY_SAVE_REQUEST_CODE);
						}
						else
						{
							var intentResumeSummary =
								new Intent(this, typeof(MainActivity));
							// ClearTop reuses an existing MainActivity in the task and finishes
							// the activities above it, instead of stacking a new copy.
							intentResumeSummary.SetFlags(ActivityFlags.ClearTop);
							this.StartActivity(intentResumeSummary);
						}
						return true;
					}
				case Resource.Id.menu_profile:
					{
						if (IsDataChange)
						{
							var intentYesNoCarryData =
									new Intent(this, typeof(YesNoCancelDialogActivity));
							intentYesNoCarryData
								.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_error_black);
							intentYesNoCarryData
								.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.title_warning);
							intentYesNoCarryData
								.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.msg_are_you_sure_you_want_to_leave_the_page);
							intentYesNoCarryData
								.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.menu_profile);
							this.StartActivityForResult(intentYesNoCarryData, Constant.COVER_LETTER_ACTIVITY_SAVE_REQUEST_CODE);
						} else
						{
							var intentProfileDetail = 
								new Intent(this, typeof(ProfileDetailActivity));
							intentProfileDetail
								.PutExtra(Constant.PROFILE_ID, mProfileId);
							intentProfileDetail.SetFlags(ActivityFlags.ClearTop);
							this.StartActivity(intentProfileDetail);
						}
						return true;
					}
				// Items not handled here go to the base class.
				default:
					return base.OnOptionsItemSelected(item);
			}
		}

		/// <summary>
		/// The hardware back button follows the Home path and sends Home as the option id, so a
		/// confirmed exit ends in base.OnBackPressed.
		/// </summary>
		public override void OnBackPressed()
		{
			if (IsDataChange)
			{
				var intentYesNoCarryData =
						new Intent(this, typeof(YesNoCancelDialogActivity));
				intentYesNoCarryData
					.PutExtra(Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_error_black);
				intentYesNoCarryData
					.PutExtra(Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.title_warning);
				intentYesNoCarryData
					.PutExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.msg_are_you_sure_you_want_to_leave_the_page);
				intentYesNoCarryData
					.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
				this.StartActivityForResult(intentYesNoCarryData, Constant.COVER_LETTER_ACTIVITY_SAVE_REQUEST_CODE);
			}
			else
			{
				base.OnBackPressed();
			}
		}

		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent intentIn)
		{
			base.OnActivityResult(requestCode, resultCode, intentIn);

			// Recorded before the branches so the OnResume that follows skips its reload and keeps
			// the user's edits and any picked sample.
			mRequestCode = requestCode;
			// Only Ok and FirstUser act here; any other result, such as a cancel, leaves the page
			// and its edits as they were.
			if (requestCode == Constant.COVER_LETTER_ACTIVITY_SAVE_REQUEST_CODE)
			{
				// If the dialog returns no intent, optionId is -1, which matches no case in
				// OnOptionsItemSelectedEx, so the screen stays.
				int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;
				// Ok saves the fields and then navigates; FirstUser ("don't save") navigates without saving.
				if (resultCode == Result.Ok)
				{
					// No letter was loaded for this profile, so a new model is filled from the
					// fields and given mProfileId, the same key OnResume queries by.
					if (mCoverLetter == null)
					{
						mCoverLetter = new CoverLetterModel();
					}
					mCoverLetter.Date = mDate.Text;
					mCoverLetter.AddressTo = mAddressToEd.Text;
					mCoverLetter.Body = mBodyEd.Text;
					mCoverLetter.ProfileId = mProfileId;

					// The dialog stays up while the background save runs and is dismissed in the
					// continuation, whether or not the save failed.
					var dialog = DialogService.CreateAlertDialog(this);
					dialog.Show();

					// The save runs off the UI thread. Navigation waits in the continuation, so
					// the record is written before the next screen opens; a failed save stays here.
					Task.Run(() =>
					{
						mViewModel.InsertOrReplace(mCoverLetter);
					}).ContinueWith((t) =>
					{
						this.RunOnUiThread(() =>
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

			if (requestCode == Constant.COVER_LETTER_ACTIVITY_SELECTION_REQUEST_CODE &&
				resultCode == Result.Ok)
			{
				// The position indexes the selectionType array; the chosen sample replaces the
				// whole body, and with the listeners attached this counts as an edit.
				int position = intentIn.GetIntExtra(Constant.BROWSE_DIALOG_POSITION, -1);
				var sample = this.Resources.GetStringArray(Resource.Array.selectionType)[position];
				mBodyEd.Text = sample;
			}

			// Same save-or-skip choice as above, but the destination is always
			// TemplateCustomActivity for this profile rather than a menu item.
			if (requestCode == Constant.COVER_LETTER_ACTIVITY_SAVE_CREATE_RESUMME_REQUEST_CODE)
			{
				if (resultCode == Result.Ok)
				{
					if (mCoverLetter == null)
					{
						mCoverLetter = new CoverLetterModel();
					}
					mCoverLetter.Date = mDate.Text;
					mCoverLetter.AddressTo = mAddressToEd.Text;
					mCoverLetter.Body = mBodyEd.Text;
					mCoverLetter.ProfileId = mProfileId;

					var dialog = DialogService.CreateAlertDialog(this);
					dialog.Show();

					// TemplateCustomActivity opens only after the write has finished without a
					// fault; if it fails, the user stays here with the edits.
					Task.Run(() =>
					{
						mViewModel.InsertOrReplace(mCoverLetter);
					}).ContinueWith((t) =>
					{
						this.RunOnUiThread(() =>
						{
							if (!t.IsFaulted)
							{
								var intentTemplateCustom =
									new Intent(this, typeof(TemplateCustomActivity));
								intentTemplateCustom
									.PutExtra(Constant.PROFILE_ID, mProfileId);
								this.StartActivity(intentTemplateCustom);
							}
							dialog.Dismiss();
						});
					});
				} else if (resultCode == Result.FirstUser)
				{
					var intentTemplateCustom =
						new Intent(this, typeof(TemplateCustomActivity));
					intentTemplateCustom
						.PutExtra(Constant.PROFILE_ID, mProfileId);
					this.StartActivity(intentTemplateCustom);
				}
			}
		}

		/// <summary>
		/// Finishes a navigation deferred by the confirmation dialog; Home calls base.OnBackPressed
		/// directly so the overridden OnBackPressed does not prompt again, and unknown ids do
		/// nothing.
		/// </summary>
		private void OnOptionsItemSelectedEx(int optionId)
		{
			switch (optionId)
			{
				case Android.Resource.Id.Home:
					base.OnBackPressed();
					break;
				case Resource.Id.menu_resumepage:
					var intentResumeSummary = 
						new Intent(this, typeof(MainActivity));
					intentResumeSummary.SetFlags(ActivityFlags.ClearTop);
					this.StartActivity(intentResumeSummary);
					break;
				case Resource.Id.menu_profile:
					var intentProfileDetail = new Intent(this, typeof(ProfileDetailActivity));
					intentProfileDetail
						.PutExtra(Constant.PROFILE_ID, mProfileId);
					intentProfileDetail.SetFlags(ActivityFlags.ClearTop);
					this.StartActivity(intentProfileDetail);
					break;
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			mAdView.Resume();

			// The keep-screen-on setting is read and applied again on every resume.
			FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

			// Reloads only on a fresh show, not on return from the save or sample dialogs, where
			// the fields hold edits that a reload would overwrite.
			if (mRequestCode != Constant.COVER_LETTER_ACTIVITY_SAVE_REQUEST_CODE &&
				mRequestCode != Constant.COVER_LETTER_ACTIVITY_SELECTION_REQUEST_CODE &&
				mRequestCode != Constant.COVER_LETTER_ACTIVITY_SAVE_CREATE_RESUMME_REQUEST_CODE)
			{
				// The listeners are removed before the fields are filled and added back
				// afterwards, so loading is not taken for a user edit; removing them first also
				// stops them from being attached twice across resumes.
				mDate.AfterTextChanged -= EditText_AfterTextChanged;
				mAddressToEd.AfterTextChanged -= EditText_AfterTextChanged;
				mBodyEd.AfterTextChanged -= EditText_AfterTextChanged;
				IsDataChange = false;

				var dialog = DialogService.CreateAlertDialog(this);
				dialog.Show();

				Task.Run(() => 
				{
					return mViewModel.QueryByForeignId(mProfileId);
				}).ContinueWith((coverLetterRtn) =>
				{
					this.RunOnUiThread(() =>
					{
						// If the query faults, the fields keep their text and mCoverLetter its
						// previous value, but the listeners are still reattached.
						if (!coverLetterRtn.IsFaulted)
						{
							mCoverLetter = coverLetterRtn.Result;
							mDate.Text = coverLetterRtn.Result.Date;
							mAddressToEd.Text = coverLetterRtn.Result.AddressTo;
							mBodyEd.Text = coverLetterRtn.Result.Body;
						}
						mDate.AfterTextChanged += EditText_AfterTextChanged;
						mAddressToEd.AfterTextChanged += EditText_AfterTextChanged;
						mBodyEd.AfterTextChanged += EditText_AfterTextChanged;

						dialog.Dismiss();
					});
				});
			}
		}

		void EditText_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			IsDataChange = true;
		}

		protected override void OnPause()
		{
			base.OnPause();
			mAdView.Pause();
			// Clearing this means that any resume not preceded by a result from this screen's
			// dialogs reloads from storage.
			mRequestCode = Constant.DEFAULT_REQUEST_CODE;
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			mAdView.Destroy();
		}
	}
}
