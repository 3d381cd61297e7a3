/*
 * Dialog-styled screen that asks for a new profile name and job name and returns them to the
 * caller. Both fields are prefilled with the current names from the intent, followed by HYPHEN and
 * the localized profile_rename label. Ok refuses an empty field. Otherwise it returns the two
 * names and echoes back the list position it received. Cancel only finishes, which the caller sees
 * as Canceled.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Widget;
using docxresumecreator.Constants;
using System;

namespace docxresumecreator.Activities
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, Theme = "@android:style/Theme.Holo.Light.Dialog")]
    public class ProfileRenameDialogActivity : LocaleActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.profile_rename);
            SetContentView(Resource.Layout.activity_profile_rename);
            // Outside touches are ignored, so the dialog ends only through its buttons.
            SetFinishOnTouchOutside(false);
            // The title view belongs to the dialog theme and may be missing, hence the null check.
            TextView alertTitle = FindViewById<TextView>(Android.Resource.Id.Title);
            if (alertTitle != null)
            {
                alertTitle.SetPadding(30, 0, 0, 0);
                alertTitle.CompoundDrawablePadding = 30;
                alertTitle.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_edit, 0, 0, 0);
            }
            Intent intentIn = Intent;
            EditText profileName = FindViewById<EditText>(Resource.Id.profile_rename_name_edit);
            EditText jobName = FindViewById<EditText>(Resource.Id.profile_rename_job_edit);

            profileName.Text = intentIn.GetStringExtra(Constant.RENAME_PROFILE_NAME) + Constant.HYPHEN + Resources.GetString(Resource.String.profile_rename);
            // For a missing extra the null string concatenates as empty, leaving HYPHEN plus the
            // label.
            jobName.Text = intentIn.GetStringExtra(Constant.RENAME_JOB_NAME) + Constant.HYPHEN + Resources.GetString(Resource.String.profile_rename);

            FindViewById<Button>(Resource.Id.profile_clone_btn_cancel).Click += (a, b) =>
            {
                Finish();
            };
            FindViewById<Button>(Resource.Id.profile_rename_btn_ok).Click += (a, b) =>
            {
                // The first empty field gets the error and stops the tap. The second is checked
                // only once the first has text.
                if (TextUtils.IsEmpty(profileName.Text))
                {
                    profileName.Error = Resources.GetString(Resource.String.input_empty_error);
                    return;
                }
                if (TextUtils.IsEmpty(jobName.Text))
                {
                    jobName.Error = Resources.GetString(Resource.String.input_empty_error);
                    return;
                }

                Intent intent = new Intent();
                intent.PutExtra(Constant.RENAME_PROFILE_NAME, profileName.Text);
                intent.PutExtra(Constant.RENAME_JOB_NAME, jobName.Text);
                // Returned unchanged, or -1 if absent, so the caller knows which row to update.
                intent.PutExtra(Constant.RENAME_POSITION, intentIn.GetIntExtra(Constant.RENAME_POSITION, -1));
                SetResult(Result.Ok, intent);
                Finish();
            };
        }
    }
}
