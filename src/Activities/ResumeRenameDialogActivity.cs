/*
 * Dialog-styled screen that chooses the new file name when a résumé .docx file is renamed. The
 * field starts with the current file name, stripped of directory and extension, followed by HYPHEN
 * and the profile_rename label. Storage permission is checked when the screen opens, and the
 * callback can set mExternalStoragePermission to true later. Ok requires a non-empty name,
 * permission, and no existing .docx file in the résumé directory with the same name, ignoring
 * case. It then returns the old and the new file names, each with DOCX appended.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Widget;
using docxresumecreator.Constants;
using docxresumecreator.Utilities;
using Java.Interop;
using System;
using System.IO;

namespace docxresumecreator.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class ResumeRenameDialogActivity : LocaleActivity
    {
        /// <summary>
        /// Written by the permission check and its callback, and read by the Ok handler before it
        /// touches the directory.
        /// </summary>
        private bool mExternalStoragePermission;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.profile_rename);
            SetContentView(Resource.Layout.activity_resume_rename);
            // The dialog stays open on outside touches and ends only through its buttons.
            SetFinishOnTouchOutside(false);
            Intent intentIn = Intent;
            TextView alertTitle = FindViewById<TextView>(Android.Resource.Id.Title);
            if (alertTitle != null)
            {
                alertTitle.SetPadding(30, 0, 0, 0);
                alertTitle.CompoundDrawablePadding = 30;
                alertTitle.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_folder_blue_grey_dark, 0, 0, 0);
            }
            EditText resumeNameEd = FindViewById<EditText>(Resource.Id.activity_resume_rename_name_edit);
            // The directory and extension are removed: for example "/path/CV.docx" gives "CV",
            // which is reused for the returned old name.
            String renameFileName = Path.GetFileNameWithoutExtension(intentIn.GetStringExtra(Constant.RENAME_FILE_NAME));
            resumeNameEd.Text = renameFileName + Constant.HYPHEN + Resources.GetString(Resource.String.profile_rename);

            FindViewById<Button>(Resource.Id.resumeCloneActivity_btnCancel).Click += (a, b) =>
            {
                Finish();
            };
            FindViewById<Button>(Resource.Id.activity_resume_rename_btn_ok).Click += (a, b) =>
            {
                if (TextUtils.IsEmpty(resumeNameEd.Text))
                {
                    resumeNameEd.Error = Resources.GetString(Resource.String.input_empty_error);
                    return;
                }
                // Creating the directory needs storage access; without it the permission request
                // is made again and the tap ends with no result, before the directory is listed.
                if (mExternalStoragePermission)
                {
                    Java.IO.File dir = new Java.IO.File(Utils.GetResumeDirectory());
                    if (!dir.Exists())
                    {
                        dir.Mkdirs();
                    }
                }
                else
                {
                    CheckSelfPermissionExternalStorage();
                    return;
                }
                // Listed only with access, once the directory exists.
                String[] resFiles = Directory.GetFiles(Utils.GetResumeDirectory(), Constant.DOCX_EX);
                foreach (string str in resFiles)
                {
                    // The comparison ignores case, so "cv" and "CV.docx" count as the same file.
                    if (String.Equals(Path.GetFileName(str).ToLower(), (resumeNameEd.Text + Constant.DOCX).ToLower()
                        , StringComparison.OrdinalIgnoreCase))
                    {
                        resumeNameEd.Error = Resources.GetString(Resource.String.existent_name);
                        return;
                    }
                }

                // A tap without access has already ended above, so this check only guards the
                // result.
                if (!mExternalStoragePermission)
                {
                    return;
                }

                Intent intent = new Intent();
                // The old name is rebuilt from the stripped name plus DOCX, not copied from the
                // RENAME_FILE_NAME extra.
                intent.PutExtra(Constant.OLD_RENAME_RESUME_NAME, renameFileName + Constant.DOCX);
                intent.PutExtra(Constant.NEW_RENAME_RESUME_NAME, resumeNameEd.Text + Constant.DOCX);
                SetResult(Result.Ok, intent);
                Finish();
            };
            // The first permission check happens when the screen opens. A refusal leaves the
            // dialog open, and the next Ok tap requests again.
            CheckSelfPermissionExternalStorage();
        }

        private void CheckSelfPermissionExternalStorage()
        {
            // Both read and write access must be held. Either one missing triggers a request for
            // both.
            if (CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted ||
                CheckSelfPermission(Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted)
            {
                mExternalStoragePermission = false;
                RequestPermissions(new string[]
                {
                    Android.Manifest.Permission.ReadExternalStorage,
                    Android.Manifest.Permission.WriteExternalStorage
                }, Constant.EXTERNAL_STORAGE_PERMISSION_ACTIVITY_REQUEST_CODE);
                return;
            }
            mExternalStoragePermission = true;
        }

        /// <summary>
        /// The answer to RequestPermissions sets the flag when the first permission is granted; a
        /// refusal leaves it false, and the next Ok tap checks again.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Only grantResults[0] is looked at, which is ReadExternalStorage, the first entry in
            // the request array.
            if (requestCode == Constant.EXTERNAL_STORAGE_PERMISSION_ACTIVITY_REQUEST_CODE && grantResults.Length != 0 && grantResults[0] == Permission.Granted)
            {
                mExternalStoragePermission = true;
            }
        }
    }
}
