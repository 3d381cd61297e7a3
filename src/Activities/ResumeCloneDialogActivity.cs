/*
 * Dialog-styled screen that picks the file name for a copy of a résumé .docx file. The field
 * starts with the source file's name, without directory or extension, followed by HYPHEN and the
 * profile_clone label. Storage permission is checked when the screen opens and records its outcome
 * in mExternalStoragePermission, which the permission callback can later set to true. Ok accepts
 * the name only when it is not empty, permission is held, and no .docx file in the résumé
 * directory already has that name. It then returns both the source and the new file names, each
 * with DOCX appended.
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
    public class ResumeCloneDialogActivity : LocaleActivity
    {
        /// <summary>
        /// Written by CheckSelfPermissionExternalStorage and OnRequestPermissionsResult, and read
        /// by the Ok handler.
        /// </summary>
        private bool mExternalStoragePermission;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.profile_clone);
            SetContentView(Resource.Layout.activity_resume_clone);
            SetFinishOnTouchOutside(false);
            Intent intentIn = Intent;
            TextView alertTitle = FindViewById<TextView>(Android.Resource.Id.Title);
            if (alertTitle != null)
            {
                alertTitle.SetPadding(30, 0, 0, 0);
                alertTitle.CompoundDrawablePadding = 30;
                alertTitle.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_folder_blue_grey_dark, 0, 0, 0);
            }
            EditText resumeNameEd = FindViewById<EditText>(Resource.Id.resumeCloneActivity_resumeName);
            // GetFileNameWithoutExtension drops the directory and the extension: for example
            // "/path/CV.docx" gives "CV".
            String cloneFileName = Path.GetFileNameWithoutExtension(intentIn.GetStringExtra(Constant.CLONE_FILE_NAME));
            resumeNameEd.Text = cloneFileName + Constant.HYPHEN + Resources.GetString(Resource.String.profile_clone);

            FindViewById<Button>(Resource.Id.resumeCloneActivity_btnCancel).Click += (a, b) =>
            {
                Finish();
            };
            FindViewById<Button>(Resource.Id.resumeCloneActivity_btnOk).Click += (a, b) =>
            {
                if (TextUtils.IsEmpty(resumeNameEd.Text))
                {
                    resumeNameEd.Error = Resources.GetString(Resource.String.input_empty_error);
                    return;
                }

                // The directory is created only when permission is held; otherwise the permission
                // request is made again and the tap ends there, as the directory cannot be listed.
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
                // Listed only with permission, once the directory exists.
                String[] resFiles = Directory.GetFiles(Utils.GetResumeDirectory(), Constant.DOCX_EX);
                foreach (string str in resFiles)
                {
                    // Both sides are lowercased and compared ignoring case. For example, typing
                    // "cv" clashes with an existing "CV.docx".
                    if (String.Equals(Path.GetFileName(str).ToLower(), (resumeNameEd.Text + Constant.DOCX).ToLower()
                        , StringComparison.OrdinalIgnoreCase))
                    {
                        resumeNameEd.Error = Resources.GetString(Resource.String.existent_name);
                        return;
                    }
                }

                // A tap without permission has already ended above, so this check only guards the
                // result.
                if (!mExternalStoragePermission)
                {
                    return;
                }

                Intent intent = new Intent();
                // The source name is rebuilt as the stripped name plus DOCX, not copied from the
                // incoming extra.
                intent.PutExtra(Constant.CLONE_RESUME_NAME, cloneFileName + Constant.DOCX);
                intent.PutExtra(Constant.NEW_CLONE_RESUME_NAME, resumeNameEd.Text + Constant.DOCX);
                SetResult(Result.Ok, intent);
                Finish();
            };
            // Runs once when the dialog opens, so a request is usually answered before the first
            // Ok tap.
            CheckSelfPermissionExternalStorage();
        }

        private void CheckSelfPermissionExternalStorage()
        {
            // Both read and write access must be held. If either is missing, both are requested
            // together.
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
            // Only grantResults[0] is checked, which is ReadExternalStorage, the first entry in
            // the request array.
            if (requestCode == Constant.EXTERNAL_STORAGE_PERMISSION_ACTIVITY_REQUEST_CODE && grantResults.Length != 0 && grantResults[0] == Permission.Granted)
            {
                mExternalStoragePermission = true;
            }
        }
    }
}
