/*
 * Dialog-styled screen that names a new résumé .docx file and, optionally, a matching cover
 * letter. Storage permission is checked when the screen opens. A refusal finishes the screen with
 * Canceled, while a grant sets mExternalStoragePermission. Ok needs that flag and a non-empty
 * name. It then creates the résumé directory if needed and rejects the name if a .docx file there
 * already uses it, or, with the box checked, if the cover-letter file name is taken. On success it
 * returns the file name, the checkbox state, and the TEMPLATE_NAME and COVER_LETTER_NAME extras
 * from the intent, unchanged.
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
    public class ResumeCreationDialogActivity : LocaleActivity
    {
        /// <summary>
        /// Set in CheckSelfPermissionExternalStorage and in the permission callback. The Ok handler
        /// does nothing while it is false.
        /// </summary>
        private bool mExternalStoragePermission;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.resume_create);
            SetContentView(Resource.Layout.activity_resume_creation);
            // Outside touches do not close the dialog.
            SetFinishOnTouchOutside(false);
            Intent intentIn = Intent;
            TextView alertTitle = FindViewById<TextView>(Android.Resource.Id.Title);
            if (alertTitle != null)
            {
                alertTitle.SetPadding(30, 0, 0, 0);
                alertTitle.CompoundDrawablePadding = 30;
                alertTitle.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_folder_blue_grey_dark, 0, 0, 0);
            }
            EditText resumeName = FindViewById<EditText>(Resource.Id.activity_resume_creation_name_edit);
            CheckBox checkBox = FindViewById<CheckBox>(Resource.Id.activity_resume_creation_checkbox);

            FindViewById<Button>(Resource.Id.resumeCloneActivity_btnCancel).Click += (a, b) =>
            {
                Finish();
            };
            FindViewById<Button>(Resource.Id.activity_resume_creation_btn_ok).Click += (a, b) =>
            {
                // Without permission the tap does nothing at all: no error is shown and no new
                // request is made. A refusal already closes the screen, so this case lasts only
                // while a request is unanswered.
                if (!mExternalStoragePermission)
                {
                    return;
                }
                if (TextUtils.IsEmpty(resumeName.Text))
                {
                    resumeName.Error = Resources.GetString(Resource.String.input_empty_error);
                    return;
                }

                Java.IO.File dir = new Java.IO.File(Utils.GetResumeDirectory());
                if (!dir.Exists())
                {
                    // Mkdirs also creates any missing parent directories.
                    dir.Mkdirs();
                }

                String[] resFiles = Directory.GetFiles(Utils.GetResumeDirectory(), Constant.DOCX_EX);
                // Each existing file is checked against the résumé name first and then, if the box
                // is checked, against the cover-letter name. The first clash found sets the error
                // and ends the tap.
                foreach (string str in resFiles)
                {
                    if (String.Equals(Path.GetFileName(str).ToLower(), (resumeName.Text + Constant.DOCX).ToLower()
                        , StringComparison.OrdinalIgnoreCase))
                    {
                        resumeName.Error = Resources.GetString(Resource.String.existent_name);
                        return;
                    }
                    // With the box checked, the cover letter file name (résumé name + HYPHEN +
                    // cover_letter_txt label + DOCX, as TemplateActivity writes it) must also be unused.
                    if (checkBox.Checked)
                    {
                        // For example "CV" checks both "CV.docx" and "CV" + hyphen + label + ".docx",
                        // ignoring case.
                        if (String.Equals(Path.GetFileName(str).ToLower(), (resumeName.Text + Constant.HYPHEN + Resources.GetString(Resource.String.cover_letter_txt) + Constant.DOCX).ToLower()
                                   , StringComparison.OrdinalIgnoreCase))
                        {
                            resumeName.Error = Resources.GetString(Resource.String.existent_name_cover);
                            return;
                        }
                    }
                }

                Intent intent = new Intent();
                // DOCX is appended here, so the caller receives the full file name, not the typed
                // text.
                intent.PutExtra(Constant.RESUME_NAME, resumeName.Text + Constant.DOCX);
                intent.PutExtra(Constant.IS_GENERATE_COVE_LETTER, checkBox.Checked);
                // Both extras are passed through unchanged, so the caller gets back the template
                // choice it sent.
                intent.PutExtra(Constant.TEMPLATE_NAME, intentIn.GetStringExtra(Constant.TEMPLATE_NAME));
                intent.PutExtra(Constant.COVER_LETTER_NAME, intentIn.GetStringExtra(Constant.COVER_LETTER_NAME));
                SetResult(Result.Ok, intent);
                Finish();
            };
            // The permission check runs once at open, so a refusal can close the dialog before any
            // input is made.
            CheckSelfPermissionExternalStorage();
        }

        private void CheckSelfPermissionExternalStorage()
        {
            // Both read and write access are needed. If either is missing, both are requested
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
        /// A grant of the first requested permission (read) sets the flag. Any other outcome
        /// returns Canceled and closes the dialog, whether a refusal, an empty result array or
        /// another request code.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            if (requestCode == Constant.EXTERNAL_STORAGE_PERMISSION_ACTIVITY_REQUEST_CODE && grantResults.Length != 0 && grantResults[0] == Permission.Granted)
            {
                mExternalStoragePermission = true;
                return;
            }
            // The empty intent carries no extras, so the caller receives only the Canceled code.
            Intent intent = new Intent();
            SetResult(Result.Canceled, intent);
            Finish();
        }
    }
}
