/*
 * Dialog-styled screen that asks for the profile and job names of a profile copy and returns them
 * to the caller. Both fields start with the source names from the intent, followed by HYPHEN and
 * the localized profile_clone label. Ok rejects an empty field and otherwise returns both names
 * together with the list position it was given. Cancel finishes without calling SetResult, so the
 * caller gets Canceled.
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
    public class ProfileCloneDialogActivity : LocaleActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.profile_clone);
            SetContentView(Resource.Layout.activity_profile_clone);
            // Touching outside the window does not close it, so only the two buttons end the
            // dialog.
            SetFinishOnTouchOutside(false);
            // This is the title view of the dialog theme. It can be absent, hence the null check
            // before adding padding and the icon.
            TextView alertTitle = FindViewById<TextView>(Android.Resource.Id.Title);
            if (alertTitle != null)
            {
                alertTitle.SetPadding(30, 0, 0, 0);
                alertTitle.CompoundDrawablePadding = 30;
                alertTitle.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_edit, 0, 0, 0);
            }
            Intent intentIn = Intent;
            EditText profileName = FindViewById<EditText>(Resource.Id.profile_clone_name_edit);
            EditText jobName = FindViewById<EditText>(Resource.Id.profile_clone_job_edit);

            // A missing extra gives null, which C# concatenation treats as empty, so the field
            // then starts with HYPHEN and the label.
            profileName.Text = intentIn.GetStringExtra(Constant.CLONE_PROFILE_NAME) +Constant.HYPHEN + Resources.GetString(Resource.String.profile_clone);
            jobName.Text = intentIn.GetStringExtra(Constant.CLONE_JOB_NAME) + Constant.HYPHEN + Resources.GetString(Resource.String.profile_clone);

            FindViewById<Button>(Resource.Id.profile_clone_btn_cancel).Click += (a, b) =>
            {
                Finish();
            };
            FindViewById<Button>(Resource.Id.profile_clone_btn_ok).Click += (a, b) =>
            {
                // The fields are checked in order, and only the first empty one gets an error on
                // this tap.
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
                intent.PutExtra(Constant.CLONE_PROFILE_NAME, profileName.Text);
                intent.PutExtra(Constant.CLONE_JOB_NAME, jobName.Text);
                // The position is handed back unchanged, or -1 if it was absent, so the caller can
                // find the row it started from.
                intent.PutExtra(Constant.CLONE_POSITION, intentIn.GetIntExtra(Constant.CLONE_POSITION, -1));
                SetResult(Result.Ok, intent);
                Finish();
            };
        }
    }
}
