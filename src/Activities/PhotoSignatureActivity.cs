/*
 * Screen for editing the photo and signature of one profile, identified by the PROFILE_ID extra. A
 * new photo comes from the gallery or the camera, is copied or captured into an app-owned temp
 * file, and is cropped in place before it is shown. The signature is added through a separate
 * dialog and can be removed here. Each result handler records its request code in mRequestCode,
 * and OnResume reads it to decide whether to reload from storage; OnPause resets it to the
 * default. IsDataChange marks unsaved edits, and back or menu navigation then opens a save prompt
 * whose answer is handled in OnActivityResult before the navigation is replayed.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Ads;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Content;
using docxresumecreator.Constants;
using docxresumecreator.Persistent.Entities;
using docxresumecreator.Utilities;
using docxresumecreator.ViewModels;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation)]
    public class PhotoSignatureActivity : AppCompatLocaleActivity
    {
        /// <summary>
        /// Paused, resumed and destroyed in step with the activity lifecycle.
        /// </summary>
        private AdView mAdView;

        /// <summary>
        /// Defaults to -1 when the extra is missing. It is used to load and store the profile and
        /// is passed on to the signature dialog and the navigation targets.
        /// </summary>
        private int mProfileId;

        /// <summary>
        /// Set after a successful crop or a signature removal, and cleared after a save or a
        /// discard. While it is true, back and the menu items open the save prompt, and OnResume
        /// skips its reload so the edits in the view are kept.
        /// </summary>
        private bool IsDataChange;

        /// <summary>
        /// Set only by the signature close button and cleared when the signature dialog returns Ok.
        /// On save, a true value blanks the stored signature; otherwise the stored signature is
        /// left as it is.
        /// </summary>
        private bool IsSignatureEmpty;

        private ImageButton mPhotoGalleryBtn;

        private ImageButton mPhotoCameraBtn;

        private ImageView mPhotoIv;

        private ImageButton mAddSignatureBtn;

        private FrameLayout mSignatureFrame;

        private ImageView mSignatureIv;

        private ImageButton mSignatureCloseBtn;

        /// <summary>
        /// Reflects only the camera permission, not the storage permission that is requested along
        /// with it.
        /// </summary>
        private bool mCameraPermission;

        private ProfileViewModel mViewModel;

        /// <summary>
        /// Shared by the gallery, camera and crop steps. It must still point at the file being
        /// edited when the camera and crop results arrive, because the crop result is decoded from
        /// this file.
        /// </summary>
        private Java.IO.File mPhotoFile;

        /// <summary>
        /// Last request code seen by OnActivityResult or OnRequestPermissionsResult. It is consumed
        /// by OnResume and reset in OnPause.
        /// </summary>
        private int mRequestCode = Constants.Constant.DEFAULT_REQUEST_CODE;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_photo_signature);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.activity_photo_signature_toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.abc_ic_ab_back_material);
            toolbar.Title = Resources.GetString(Resource.String.title_photo_and_signature);
            mViewModel = new ProfileViewModel();

            SetSupportActionBar(toolbar);

            ModifyAdView();

            mProfileId = Intent.GetIntExtra(Constants.Constant.PROFILE_ID, -1);
            mPhotoGalleryBtn = FindViewById<ImageButton>(Resource.Id.photo_signature_select_in_gallery_button);
            mPhotoCameraBtn = FindViewById<ImageButton>(Resource.Id.photo_signature_take_from_camera_button);
            mPhotoIv = FindViewById<ImageView>(Resource.Id.photo_signature_photo_card_iv);
            mAddSignatureBtn = FindViewById<ImageButton>(Resource.Id.photo_signature_add_signature_button);
            mSignatureFrame = FindViewById<FrameLayout>(Resource.Id.svg_image_card);
            mSignatureIv = FindViewById<ImageView>(Resource.Id.svg_image_view);
            mSignatureCloseBtn = FindViewById<ImageButton>(Resource.Id.svg_image_close_icon);

            // Requests the permissions up front if the camera permission is missing; the answer
            // arrives in OnRequestPermissionsResult.
            CheckSelfPermissions();

            // The picker result is handled in OnActivityResult, which copies the chosen image into
            // a temp file before cropping.
            mPhotoGalleryBtn.Click += (a, b) =>
            {
                Intent intent = new Intent(Intent.ActionGetContent);
                intent.SetType("image/*");
                StartActivityForResult(Intent.CreateChooser(intent, GetString(Resource.String.select_photo)), Constants.Constant.PHOTO_SIGNATURE_GALLERY_ACTIVITY_SELECTION_REQUEST_CODE);
            };

            mPhotoCameraBtn.Click += (a, b) =>
            {
                // Without the permission a tap only re-requests it, so after granting, the user
                // has to tap the camera button again.
                if (mCameraPermission)
                {
                    Intent photoCaptureIntent = new Intent(MediaStore.ActionImageCapture);
                    // A null result means no camera app can handle the capture, and the tap does
                    // nothing.
                    if (photoCaptureIntent.ResolveActivity(PackageManager) != null)
                    {
                        // The camera app writes the full image into this file through a
                        // FileProvider URI. The URI_PROVIDER authority must match the provider
                        // declared in the manifest, or GetUriForFile throws.
                        mPhotoFile = CreateImageFile();

                        Android.Net.Uri u = FileProvider.GetUriForFile(this, Constants.Constant.URI_PROVIDER, mPhotoFile);

                        photoCaptureIntent.PutExtra(MediaStore.ExtraOutput, u);
                        photoCaptureIntent.PutExtra(MediaStore.ExtraReturnData, true);
                        StartActivityForResult(photoCaptureIntent, Constants.Constant.PHOTO_SIGNATURE_CAMERA_ACTIVITY_SELECTION_REQUEST_CODE);
                    }
                }
                else
                {
                    CheckSelfPermissions();
                }
            };

            // OnActivityResult only clears IsSignatureEmpty for this request; the signature image
            // itself is read back from storage in OnResume.
            mAddSignatureBtn.Click += (a, b) =>
            {
                Intent signatureIntent = new Intent(this, typeof(SignatureDialogActivity));
                signatureIntent.PutExtra(Constants.Constant.PROFILE_ID, mProfileId);
                StartActivityForResult(signatureIntent, Constants.Constant.SIGN_SIGNATURE_ACTIVITY_DIALOG_REQUEST_CODE);
            };

            // Removal only changes the view and the flags. The stored signature is blanked later,
            // when the user saves.
            mSignatureCloseBtn.Click += (a, b) =>
            {
                mSignatureIv.SetImageBitmap(null);
                mAddSignatureBtn.Visibility = ViewStates.Visible;
                mSignatureFrame.Visibility = ViewStates.Gone;
                IsDataChange = true;
                IsSignatureEmpty = true;
            };
        }

        /// <summary>
        /// CreateTempFile adds a generated number between the "JPEG_&lt;timestamp&gt;_" prefix and
        /// ".jpg", so two calls within the same second still get distinct files. The file is placed
        /// in the app-specific external Pictures directory.
        /// </summary>
        private Java.IO.File CreateImageFile()
        {
            string timeStamp = new Java.Text.SimpleDateFormat("yyyyMMdd_HHmmss").Format(new Java.Util.Date());
            string imageFileName = "JPEG_" + timeStamp + "_";

            Java.IO.File storageDir = GetExternalFilesDir(Android.OS.Environment.DirectoryPictures);
            return Java.IO.File.CreateTempFile(imageFileName, ".jpg", storageDir);
        }

        /// <summary>
        /// Asks the camera package's crop activity to cut a 4:4 (square) region scaled to 180x180
        /// and write it back to the same URI, overwriting the source file. The read and write
        /// grants let that package open the FileProvider URI. The cropped image is then decoded
        /// from mPhotoFile when CROP_IMAGE_REQUEST_CODE returns Ok.
        /// </summary>
        private void CropImage(Android.Net.Uri uri)
        {
            GrantUriPermission("com.android.camera", uri, ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
            Intent cropIntent = new Intent("com.android.camera.action.CROP");

            cropIntent.SetDataAndType(uri, "image/*");
            cropIntent.AddFlags(ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantReadUriPermission);

            cropIntent.PutExtra("crop", "true");
            cropIntent.PutExtra("outputX", 180);
            cropIntent.PutExtra("outputY", 180);
            cropIntent.PutExtra("aspectX", 4);
            cropIntent.PutExtra("aspectY", 4);
            cropIntent.PutExtra("scaleUpIfNeeded", true);
            cropIntent.PutExtra("return-data", true);
            cropIntent.PutExtra(MediaStore.ExtraOutput, uri);

            StartActivityForResult(cropIntent, Constants.Constant.CROP_IMAGE_REQUEST_CODE);
        }

        /// <summary>
        /// Returns silently when the source is missing, which leaves the destination as the empty
        /// temp file. Otherwise the whole source is copied in one channel transfer starting at
        /// position 0. I/O exceptions are not caught here and propagate to the caller.
        /// </summary>
        public void CopyFile(Java.IO.File sourceFile, Java.IO.File destFile)
        {
            if (!sourceFile.Exists())
            {
                return;
            }

            Java.IO.FileInputStream f1 = new Java.IO.FileInputStream(sourceFile);
            Java.Nio.Channels.FileChannel src = f1.Channel;
            Java.IO.FileOutputStream f2 = new Java.IO.FileOutputStream(destFile);
            Java.Nio.Channels.FileChannel dst = f2.Channel;
            if (dst != null && src != null)
            {
                dst.TransferFrom(src, 0, src.Size());
            }

            src?.Close();

            dst?.Close();
        }

        private void CheckSelfPermissions()
        {
            if (CheckSelfPermission(Android.Manifest.Permission.Camera) != Android.Content.PM.Permission.Granted)
            {
                mCameraPermission = false;
                RequestPermissions(new string[] { Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadExternalStorage }, Constants.Constant.CAMERA_PERMISSION_ACTIVITY_REQUEST_CODE);
            }
            else
            {
                mCameraPermission = true;
            }
        }

        /// <summary>
        /// Only the first grant result, the camera, is checked; denial leaves mCameraPermission
        /// false.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Stored like an activity result, so the OnResume that follows the permission dialog
            // keeps the photo in the view.
            mRequestCode = requestCode;

            if (requestCode == Constants.Constant.CAMERA_PERMISSION_ACTIVITY_REQUEST_CODE && grantResults.Length > 0)
            {
                if (grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    mCameraPermission = true;
                }
            }
        }

        private void ModifyAdView()
        {
            mAdView = FindViewById<AdView>(Resource.Id.adView);
            AdWrapper.CustomBuild(mAdView);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.profile_detail_appbar, menu);

            return true;
        }

        /// <summary>
        /// Each of the three items checks IsDataChange. When there are unsaved edits, it passes its
        /// own id to the prompt so that OnActivityResult can replay the same navigation after the
        /// user answers.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    if (IsDataChange)
                    {
                        Intent yesNoCancelDialogIntent = new Intent(this, typeof(YesNoCancelDialogActivity));
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_information);
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.confirm);
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.changes_saved_complete);
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home);
                        StartActivityForResult(yesNoCancelDialogIntent, Constants.Constant.PHOTO_SIGNATURE_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        base.OnBackPressed();
                    }
                    return true;
                case Resource.Id.action_cover_letter:
                    if (IsDataChange)
                    {
                        Intent yesNoCancelDialogIntent = new Intent(this, typeof(YesNoCancelDialogActivity));
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_information);
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.confirm);
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.changes_saved_complete);
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.action_cover_letter);
                        StartActivityForResult(yesNoCancelDialogIntent, Constants.Constant.PHOTO_SIGNATURE_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        Intent coverLetterIntent = new Intent(this, typeof(CoverLetterActivity));
                        coverLetterIntent.PutExtra(Constants.Constant.PROFILE_ID, mProfileId);
                        StartActivity(coverLetterIntent);
                    }
                    return true;
                case Resource.Id.action_job_description:
                    if (IsDataChange)
                    {
                        Intent yesNoCancelDialogIntent = new Intent(this, typeof(YesNoCancelDialogActivity));
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_information);
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.confirm);
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.changes_saved_complete);
                        yesNoCancelDialogIntent.PutExtra(Constants.Constant.OPTION_ITEM_SELECTED_ID, Resource.Id.action_job_description);
                        StartActivityForResult(yesNoCancelDialogIntent, Constants.Constant.PHOTO_SIGNATURE_ACTIVITY_SAVE_REQUEST_CODE);
                    }
                    else
                    {
                        Intent resumeIntent = new Intent(this, typeof(ProfileDetailActivity));
                        resumeIntent.PutExtra(Constants.Constant.PROFILE_ID, mProfileId);
                        // ReorderToFront brings an existing instance of the activity to the front
                        // of the task instead of stacking a new one.
                        resumeIntent.SetFlags(ActivityFlags.ReorderToFront);
                        StartActivity(resumeIntent);
                    }
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Back is routed through the same prompt as the Home item, so the replayed action after
        /// the prompt is base.OnBackPressed.
        /// </summary>
        public override void OnBackPressed()
        {
            if (IsDataChange)
            {
                Intent yesNoCancelDialogIntent = new Intent(this, typeof(YesNoCancelDialogActivity));
                yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_ICON_ID, Resource.Drawable.ic_information);
                yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_TITLE_ID, Resource.String.confirm);
                yesNoCancelDialogIntent.PutExtra(Constants.Constant.YES_NO_CANCEL_DESCRIPTION_ID, Resource.String.changes_saved_complete);
                yesNoCancelDialogIntent.PutExtra(Constants.Constant.OPTION_ITEM_SELECTED_ID, Android.Resource.Id.Home); // Because of custom back button
                StartActivityForResult(yesNoCancelDialogIntent, Constants.Constant.PHOTO_SIGNATURE_ACTIVITY_SAVE_REQUEST_CODE);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        /// <summary>
        /// Android delivers this before OnResume, so the request code stored here tells the
        /// following OnResume which reload to run or skip.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent intentIn)
        {
            base.OnActivityResult(requestCode, resultCode, intentIn);

            mRequestCode = requestCode;

            if (requestCode == Constants.Constant.PHOTO_SIGNATURE_ACTIVITY_SAVE_REQUEST_CODE)
            {
                // The prompt echoes back the menu id that opened it, so the same navigation can
                // resume after saving or discarding. -1 matches no case and does nothing; a prompt
                // closed with Back returns no intent.
                int optionId = intentIn?.GetIntExtra(Constants.Constant.OPTION_ITEM_SELECTED_ID, -1) ?? -1;

                // Ok means save. The photo is always re-encoded from the current view, whether or
                // not it changed. The signature is only blanked when it was removed, and the
                // database work runs off the UI thread behind a progress dialog.
                if (resultCode == Result.Ok)
                {
                    AndroidX.AppCompat.App.AlertDialog dialog = DialogService.CreateAlertDialog(this);
                    dialog.Show();

                    System.Threading.Tasks.Task.Run(() =>
                    {
                        ProfileModel profileModel = mViewModel.QueryById(mProfileId);
                        profileModel.ProfileImage = Utils.ConvertDrawableToBase64String(mPhotoIv.Drawable);

                        if (IsSignatureEmpty)
                        {
                            profileModel.SignatureImage = string.Empty;
                        }

                        mViewModel.InsertOrReplace(profileModel);
                        IsDataChange = false;
                    }).ContinueWith(t =>
                    {
                        // A faulted save stays on the screen with the changes still marked.
                        RunOnUiThread(() =>
                        {
                            dialog.Dismiss();
                            if (!t.IsFaulted)
                            {
                                OnOptionsItemSelectedEx(optionId);
                            }
                        });
                    });
                }
                else if (resultCode == Result.FirstUser) // not save option
                {
                    IsDataChange = false;
                    OnOptionsItemSelectedEx(optionId);
                }
            }

            // The picked content URI is resolved to a file path and copied into the app's own temp
            // file, so the crop edits a private copy that can be shared through FileProvider.
            if (requestCode == Constants.Constant.PHOTO_SIGNATURE_GALLERY_ACTIVITY_SELECTION_REQUEST_CODE)
            {
                if (resultCode == Result.Ok && intentIn != null)
                {
                    mPhotoFile = CreateImageFile();

                    Java.IO.File originalPhotoFile = new Java.IO.File(UriUtil.GetPathFromURI(this, intentIn.Data));

                    // Only Java IOException is caught and logged; a failed copy skips the crop,
                    // and the view is left unchanged.
                    try
                    {
                        CopyFile(originalPhotoFile, mPhotoFile);

                        Android.Net.Uri u = FileProvider.GetUriForFile(this, Constants.Constant.URI_PROVIDER, mPhotoFile);
                        CropImage(u);
                    }
                    catch (Java.IO.IOException e)
                    {
                        e.PrintStackTrace();
                    }
                }
            }

            // The camera has already written the image into mPhotoFile, so it goes straight to
            // cropping.
            if (requestCode == Constants.Constant.PHOTO_SIGNATURE_CAMERA_ACTIVITY_SELECTION_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    Android.Net.Uri u = FileProvider.GetUriForFile(this, Constants.Constant.URI_PROVIDER, mPhotoFile);
                    CropImage(u);
                }
            }

            if (requestCode == Constants.Constant.CROP_IMAGE_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    // The file now holds the cropped image written by the crop activity. Showing
                    // it marks the screen as changed, which is what later enables the save prompt.
                    Bitmap bitmap = BitmapFactory.DecodeFile(mPhotoFile.AbsolutePath, new BitmapFactory.Options());
                    mPhotoIv.SetImageBitmap(bitmap);
                    IsDataChange = true;
                }
            }

            if (requestCode == Constants.Constant.SIGN_SIGNATURE_ACTIVITY_DIALOG_REQUEST_CODE)
            {
                if (resultCode == Result.Ok)
                {
                    IsSignatureEmpty = false;
                }
            }
        }

        /// <summary>
        /// Replays the navigation chosen before the prompt. Home calls base.OnBackPressed so that
        /// the override does not prompt again. An id of -1, or any other unknown id, matches no
        /// case and does nothing.
        /// </summary>
        private void OnOptionsItemSelectedEx(int optionId)
        {
            switch (optionId)
            {
                case Android.Resource.Id.Home:
                    base.OnBackPressed();
                    break;
                case Resource.Id.action_cover_letter:
                    Intent coverLetterIntent = new Intent(this, typeof(CoverLetterActivity));
                    coverLetterIntent.PutExtra(Constants.Constant.PROFILE_ID, mProfileId);
                    StartActivity(coverLetterIntent);
                    break;
                case Resource.Id.action_job_description:
                    Intent resumeIntent = new Intent(this, typeof(ProfileDetailActivity));
                    resumeIntent.PutExtra(Constants.Constant.PROFILE_ID, mProfileId);
                    resumeIntent.SetFlags(ActivityFlags.ReorderToFront);
                    StartActivity(resumeIntent);
                    break;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            mAdView.Resume();

            // Reapplies the stored keep-screen-on setting each time the screen becomes visible.
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));

            // A fresh progress dialog is created on every resume but is shown only inside the
            // reload branches below.
            AndroidX.AppCompat.App.AlertDialog dialog = DialogService.CreateAlertDialog(this);
            // The full reload from storage runs only when resuming from somewhere else, such as
            // first launch or another screen, without unsaved changes. After the save prompt,
            // gallery, camera, permission or crop, a reload would overwrite the photo in the view
            // before it is saved.
            if (!IsDataChange &&
                Constants.Constant.PHOTO_SIGNATURE_ACTIVITY_SAVE_REQUEST_CODE != mRequestCode &&
                mRequestCode != Constants.Constant.PHOTO_SIGNATURE_GALLERY_ACTIVITY_SELECTION_REQUEST_CODE &&
                mRequestCode != Constants.Constant.PHOTO_SIGNATURE_CAMERA_ACTIVITY_SELECTION_REQUEST_CODE &&
                mRequestCode != Constants.Constant.CAMERA_PERMISSION_ACTIVITY_REQUEST_CODE &&
                mRequestCode != Constants.Constant.SIGN_SIGNATURE_ACTIVITY_DIALOG_REQUEST_CODE &&
                mRequestCode != Constants.Constant.CROP_IMAGE_REQUEST_CODE)
            {
                dialog.Show();
                System.Threading.Tasks.Task.Run(() =>
                {
                    return mViewModel.QueryById(mProfileId);
                }).ContinueWith((profileRtn) =>
                {
                    RunOnUiThread(() =>
                    {
                        mPhotoIv.SetImageBitmap(Utils.ConvertBase64StringToBitmap(profileRtn.Result.ProfileImage));

                        // A null or empty stored signature shows the add button instead of the
                        // signature frame.
                        if (profileRtn.Result.SignatureImage != null && !TextUtils.IsEmpty(profileRtn.Result.SignatureImage))
                        {
                            mSignatureIv.SetImageBitmap(Utils.ConvertBase64StringToBitmap(profileRtn.Result.SignatureImage));
                            mSignatureFrame.Visibility = ViewStates.Visible;
                            mAddSignatureBtn.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            mSignatureFrame.Visibility = ViewStates.Gone;
                            mAddSignatureBtn.Visibility = ViewStates.Visible;
                        }

                        dialog.Dismiss();
                    });
                });
            }

            // After the signature dialog only the signature is reloaded, so a new photo that has
            // not been saved yet stays in the view.
            if (mRequestCode == Constants.Constant.SIGN_SIGNATURE_ACTIVITY_DIALOG_REQUEST_CODE)
            {
                dialog.Show();
                System.Threading.Tasks.Task.Run(() =>
                {
                    return mViewModel.QueryById(mProfileId);
                }).ContinueWith((profileRtn) =>
                {
                    RunOnUiThread(() =>
                    {
                        if (profileRtn.Result.SignatureImage != null && !TextUtils.IsEmpty(profileRtn.Result.SignatureImage))
                        {
                            mSignatureIv.SetImageBitmap(Utils.ConvertBase64StringToBitmap(profileRtn.Result.SignatureImage));
                            mSignatureFrame.Visibility = ViewStates.Visible;
                            mAddSignatureBtn.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            mSignatureFrame.Visibility = ViewStates.Gone;
                            mAddSignatureBtn.Visibility = ViewStates.Visible;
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

            // Resetting here means the next resume counts as arriving from elsewhere unless a
            // result handler sets a code first.
            mRequestCode = Constants.Constant.DEFAULT_REQUEST_CODE;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            mAdView.Destroy();
        }
    }
}
