/*
 * Dialog-styled activity that collects a profile name and a job name for a new profile and returns
 * them to the caller. Cancel finishes without setting a result, so the caller sees a canceled
 * result. Confirm requires both fields to be non-empty and then returns them under the
 * PROFILE_NAME and JOB_NAME extras with Result.Ok.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Widget;
using docxresumecreator.Constants;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@android:style/Theme.Holo.Light.Dialog", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation)]
    public class ProfileCreationDialogActivity : LocaleActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetTitle(Resource.String.action_new_profile_dialog);
            SetContentView(Resource.Layout.activity_profile_creation_dialog);

            // Keep the dialog open when touched outside
            SetFinishOnTouchOutside(false);

            // The title view may be absent for some themes, so the icon and padding are applied
            // only when it is found.
            Android.Widget.TextView title = FindViewById<Android.Widget.TextView>(Android.Resource.Id.Title);
            if (title != null)
            {
                title.SetPadding(30, 0, 0, 0);
                title.CompoundDrawablePadding = 30;
                title.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_account_details, 0, 0, 0);
            }

            EditText profileName = FindViewById<EditText>(Resource.Id.profile_name);
            EditText jobName = FindViewById<EditText>(Resource.Id.profile_job);

            Button cancelBtn = FindViewById<Button>(Resource.Id.profile_dialog_cancel_button);
            cancelBtn.Click += (a, b) =>
            {
                Finish();
            };

            Button confirmBtn = FindViewById<Button>(Resource.Id.profile_dialog_yes_button);
            confirmBtn.Click += (a, b) =>
            {
                // Fields are checked in order, so each tap flags at most one field, the first
                // empty one. The dialog stays open until both are filled.
                if (TextUtils.IsEmpty(profileName.Text))
                {
                    profileName.Error = Resources.GetString(Resource.String.dialog_required_field_description);
                }
                else if (TextUtils.IsEmpty(jobName.Text))
                {
                    jobName.Error = Resources.GetString(Resource.String.dialog_required_field_description);
                }
                else
                {
                    // This is the only path that sets Ok, and it always returns both extras
                    // together.
                    Intent resultIntent = new Intent();
                    resultIntent.PutExtra(Constant.PROFILE_NAME, profileName.Text);
                    resultIntent.PutExtra(Constant.JOB_NAME, jobName.Text);
                    SetResult(Android.App.Result.Ok, resultIntent);
                    Finish();
                }
            };
        }
    }
}
