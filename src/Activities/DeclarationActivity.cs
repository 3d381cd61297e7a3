/*
 * Edits the declaration text of the profile whose id arrives in the intent, and asks about saving
 * before leaving with unsaved changes. OnResume loads the whole profile in the background and
 * fills the text box, then attaches the change listener, so only later typing sets IsDataChange.
 * While that flag is set, leaving by back, Home or a menu item launches YesNoCancelDialogActivity.
 * OnActivityResult then writes the text into the loaded profile and saves it before navigating,
 * navigates without saving, or stays. mRequestCode lets OnResume skip reloading when it follows
 * one of this screen's own dialogs.
 */
using System;

using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Widget;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.Gms.Ads;
using docxresumecreator.ViewModels;
using Android.Views;
using Android.Content;
using docxresumecreator.Utilities;
using docxresumecreator.Persistent.Entities;
using System.Threading.Tasks;
using docxresumecreator.Constants;
using Android.Content.PM;

namespace docxresumecreator.Activities
{
	/// <summary>
	/// The screen is locked to portrait, and the listed configuration changes do not recreate the
	/// activity, so the text and state fields survive them.
	/// </summary>
	[Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
	public class DeclarationActivity : AppCompatLocaleActivity
	{
		AdView mAdView;

		/// <summary>
		/// Profile being edited; it is -1 when the intent carries no PROFILE_ID extra.
		/// </summary>
		int mProfileId;
		/// <summary>
		/// Dirty flag: set by typing after a load, cleared only when OnResume reloads, and checked
		/// on every exit path.
		/// </summary>
		bool IsDataChange;
		/// <summary>
		/// Whole profile loaded by OnResume; saving writes this object back, so every other field
		/// goes with the declaration exactly as it was loaded.
		/// </summary>
		ProfileModel mProfile;

		Button mBrowseBtn;
		EditText mDeclarationEd;

		ProfileViewModel mViewModel;

		/// <summary>
		/// Last request code delivered to OnActivityResult, read by the OnResume that follows and
		/// reset in OnPause.
		/// </summary>
		int mRequestCode = Constant.DEFAULT_REQUEST_CODE;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetContentView(Resource.Layout.activity_declaration);

			var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			toolbar.SetNavigationIcon(Resource.Drawable.arrow_back);
			toolbar.Title = Resources.GetString(Resource.String.title_declaration);
			SetSupportActionBar(toolbar);

			mViewModel = new ProfileViewModel();

			ModifyAdView();

			mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);

			mBrowseBtn = FindViewById<Button>(Resource.Id.declaration_sample_btn);
			mDeclarationEd = FindViewById<EditText>(Resource.Id.declaration_ed);

			// The picker returns a position that OnActivityResult looks up in the same declaration
			// array, so both places must name the same array.
			mBrowseBtn.Click += (a, b) =>
			{
				var intentSelection = new Intent(this, typeof(BrowseDialogActivity));
				intentSelection
					.PutExtra(Constant.BROWSE_ARRAY_ID, Resource.Array.declaration);
				this.StartActivityForResult(intentSelection, Constant.DECLARATION_ACTIVITY_SELECTION_REQUEST_CODE);
			};
		}

		private void ModifyAdView()
		{
			mAdView = FindViewById<AdView>(Resource.Id.declaration_adView);
			AdWrapper.CustomBuild(mAdView);
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			this.MenuInflater.Inflate(Resource.Menu.defaultpage_menu, menu);
			return true;
		}

		/// <summary>
		/// With unsaved edits each handled item launches the confirmation dialog carrying its item
		/// id; otherwise it navigates directly.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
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
							this.StartActivityForResult(intentYesNoCarryData, Constant.DECLARATION_ACTIVITY_SAVE_REQUEST_CODE);
						}
						else
						{
							base.OnBackPressed();
						}
						return true;
					}
				case Resource.Id.menu_photosignature:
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
								.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.menu_photosignature);
							this.StartActivityForResult(intentYesNoCarryData, Constant.DECLARATION_ACTIVITY_SAVE_REQUEST_CODE);
						}
						else
						{
							// PhotoSignatureActivity is started without ClearTop, so it stacks
							// above this screen, unlike the profile destination.
							var intentPhotoSignature = 
								new Intent(this, typeof(PhotoSignatureActivity));
							intentPhotoSignature
								.PutExtra(Constant.PROFILE_ID, mProfileId);
							this.StartActivity(intentPhotoSignature);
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
							this.StartActivityForResult(intentYesNoCarryData, Constant.DECLARATION_ACTIVITY_SAVE_REQUEST_CODE);
						}
						else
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
		/// The hardware back button takes the Home path, so a confirmed exit ends in
		/// base.OnBackPressed.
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
				this.StartActivityForResult(intentYesNoCarryData, Constant.DECLARATION_ACTIVITY_SAVE_REQUEST_CODE);
			}
			else
			{
				base.OnBackPressed();
			}
		}

		protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent intentIn)
		{
			base.OnActivityResult(requestCode, resultCode, intentIn);

			// Recorded so the OnResume that follows does not reload and overwrite the edits or the
			// picked sample.
			mRequestCode = requestCode;
			if (requestCode == Constant.DECLARATION_ACTIVITY_SAVE_REQUEST_CODE)
			{
				// With no returned intent optionId is -1, which OnOptionsItemSelectedEx ignores,
				// so the screen stays.
				int optionId = intentIn?.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;
				// Ok writes the text into the loaded profile and saves it, then navigates;
				// FirstUser ("don't save") navigates without saving.
				if (resultCode == Result.Ok)
				{
					// Relies on mProfile having been loaded by OnResume; only Declaration is taken
					// from the screen.
					mProfile.Declaration = mDeclarationEd.Text;

					var dialog = DialogService.CreateAlertDialog(this);
					dialog.Show();
					// Navigation waits in the continuation until InsertOrReplace has finished, and
					// runs on the UI thread; a failed save stays here with the edits.
					Task.Run(() =>
					{
						mViewModel.InsertOrReplace(mProfile);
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

			if (requestCode == Constant.DECLARATION_ACTIVITY_SELECTION_REQUEST_CODE &&
				resultCode == Result.Ok)
			{
				// The position indexes the declaration array, and the sample replaces the whole
				// text, which counts as an edit once the listener is attached.
				int position = intentIn.GetIntExtra(Constant.BROWSE_DIALOG_POSITION, -1);
				var sample = this.Resources.GetStringArray(Resource.Array.declaration)[position];
				mDeclarationEd.Text = sample;
			}
		}

		/// <summary>
		/// Completes a navigation deferred by the confirmation dialog; Home calls
		/// base.OnBackPressed so the override does not prompt again, and unknown ids do nothing.
		/// </summary>
		private void OnOptionsItemSelectedEx(int optionId)
		{
			switch (optionId)
			{
				case Android.Resource.Id.Home:
					base.OnBackPressed();
					break;
				case Resource.Id.menu_photosignature:
					var intentPhotoSignature = 
						new Intent(this, typeof(PhotoSignatureActivity));
					intentPhotoSignature
						.PutExtra(Constant.PROFILE_ID, mProfileId);
					this.StartActivity(intentPhotoSignature);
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

			FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

			// Reloads only when not returning from this screen's save or sample dialogs.
			if (mRequestCode != Constant.DECLARATION_ACTIVITY_SAVE_REQUEST_CODE &&
				mRequestCode != Constant.DECLARATION_ACTIVITY_SELECTION_REQUEST_CODE)
			{
				// The listener is removed before the text is filled and attached again afterwards,
				// so the load is not counted as an edit and the listener is never attached twice.
				mDeclarationEd.AfterTextChanged -= MDeclarationEd_AfterTextChanged;
				IsDataChange = false;

				var dialog = DialogService.CreateAlertDialog(this);
				dialog.Show();

				Task.Run(() => 
				{
					return mViewModel.QueryById(mProfileId);
				}).ContinueWith((profile) => 
				{
					this.RunOnUiThread(() =>
					{
						// The loaded profile is kept for the save path, and its declaration is
						// placed in the box before the listener returns.
						mProfile = profile.Result;
						mDeclarationEd.Text = profile.Result.Declaration;

						mDeclarationEd.AfterTextChanged += MDeclarationEd_AfterTextChanged;

						dialog.Dismiss();
					});
				});
			}
		}

		private void MDeclarationEd_AfterTextChanged(object sender, Android.Text.AfterTextChangedEventArgs e)
		{
			IsDataChange = true;
		}

		protected override void OnPause()
		{
			base.OnPause();
			mAdView.Pause();
			// Reset so that the next resume reloads unless a dialog result arrives first.
			mRequestCode = Constant.DEFAULT_REQUEST_CODE;
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			mAdView.Destroy();
		}
	}
}
