/*
 * Dialog-styled screen where the user draws a signature for one profile. Save converts the drawing
 * to a Base64 string, stores it on the profile through ProfileViewModel on a background task and
 * finishes with Result.Ok. Cancel finishes without setting a result.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using docxresumecreator.Constants;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;
using System.Threading.Tasks;
using Xamarin.Controls;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/Theme.AppCompat.Light.Dialog.Alert", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SignatureDialogActivity : AppCompatLocaleActivity
    {
        SignaturePadView mSignaturePadView;
        int mProfileId;

        private ProfileViewModel mViewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.dialog_signature);

            mViewModel = new ProfileViewModel();

            // Touches outside the dialog do not close it, so the screen is left only through the
            // two buttons or the back key.
            SetFinishOnTouchOutside(false);

            SetTitle(Resource.String.prTitleSignature);

            // -1 when the caller passed no PROFILE_ID extra.
            mProfileId = Intent.GetIntExtra(Constant.PROFILE_ID, -1);

            mSignaturePadView = FindViewById<SignaturePadView>(Resource.Id.signatureView);
            mSignaturePadView.SetBackgroundColor(Android.Graphics.Color.Gray);

            var cancelButton = FindViewById<Button>(Resource.Id.cancelButton);
            cancelButton.Click += delegate
            {
                // No result is set, so the caller receives Canceled, the Android default.
                Finish();
            };

            var saveButton = FindViewById<Button>(Resource.Id.saveButton);
            saveButton.Click += delegate
            {
                var return_intent = new Intent();

                // When GetImage returns null, nothing happens and the dialog stays open.
                if (mSignaturePadView.GetImage(true) != null)
                {
                    var dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();
                    Task.Run(() =>
                    {
                        // The whole profile is loaded, given the new signature image and written
                        // back, so its other fields are stored as they were read.
                        var profileModel = mViewModel.QueryById(mProfileId);
                        profileModel.SignatureImage = Utils.ConvertBitmapToBase64String(mSignaturePadView.GetImage(true));
                        mViewModel.InsertOrReplace(profileModel);

                    }).ContinueWith((t) =>
                    {
                        // Ok is returned only if the database work did not fault; otherwise the
                        // dialog stays open with the drawing.
                        RunOnUiThread(() =>
                        {
                            if (!t.IsFaulted)
                            {
                                SetResult(Result.Ok, return_intent);

                                Finish();
                            }

                            dialog.Dismiss();
                        });
                    });
                }
            };
        }
    }
}
