/*
 * Shows a modal yes/no confirmation dialog. Its title, title icon and description come as resource
 * ids in the launching intent. A boolean extra picks which button gets a red tint. Tapping No
 * finishes without setting a result. Tapping Yes copies a fixed set of identifying extras (ids,
 * delete positions and a resume name) from the incoming intent into the result intent and returns
 * Ok, so the caller can tell which item the confirmation was about.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.Core.Content;
using docxresumecreator.Constants;

namespace docxresumecreator.Activities
{
    /// <summary>
    /// Declaring these configuration changes makes the activity handle rotation and keyboard
    /// changes itself instead of being recreated, and the portrait lock keeps the layout fixed.
    /// </summary>
    [Activity(Theme = "@android:style/Theme.Holo.Light.Dialog", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class YesNoDialogActivity : LocaleActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_yes_or_no);
            // Outside touches do not close the dialog, so the choice has to come from the buttons
            // or from back navigation.
            SetFinishOnTouchOutside(false);

            var intentIn = Intent;
            // If the extra is missing, the title id falls back to -1, so the caller is expected to
            // pass a valid string resource id.
            SetTitle(intentIn.GetIntExtra(Constant.YES_NO_TITLE_ID, -1));

            var setBackgroundTintToYes = intentIn.GetBooleanExtra(Constant.SET_BACKGOUND_TINT_TO_YES, false);

            // The window title view comes from the platform theme rather than this layout and may
            // be absent, so it is null-checked.
            var title = FindViewById<TextView>(Android.Resource.Id.Title);
            if (title != null)
            {
                title.SetPadding(30, 0, 0, 0);
                title.CompoundDrawablePadding = 30;
                // The icon resource is drawn to the left of the title text, with 30 pixels between
                // them.
                title.SetCompoundDrawablesWithIntrinsicBounds(intentIn.GetIntExtra(Constant.YES_NO_ICON_ID,-1), 0, 0, 0);
            }

            var description = FindViewById<TextView>(Resource.Id.descriptionViewYesNo);
            description.SetText(intentIn.GetIntExtra(Constant.YES_NO_DESCRIPTION_ID, -1));

            var btnNo = FindViewById<Button>(Resource.Id.hya_button_no);
            var btnYes = FindViewById<Button>(Resource.Id.hya_button_yes);

            // Only one button is tinted red. When the extra is missing it defaults to false, so No
            // is the one highlighted.
            if (setBackgroundTintToYes)
            {
                btnYes.BackgroundTintList = ContextCompat.GetColorStateList(this, Resource.Color.colorRed);
            }
            else
            {
                btnNo.BackgroundTintList = ContextCompat.GetColorStateList(this, Resource.Color.colorRed);
            }

            btnNo.Click += (a, b) =>
            {
                // No result is set here, so the caller receives Android's default Canceled result.
                Finish();
            };
            btnYes.Click += (a, b) =>
            {
                // Each integer extra is echoed back with -1 when absent, and the string comes back
                // null when absent. For example, a caller that sent only PROJECT_DELETE_POSITION=3
                // gets 3 for that key and -1 for every other key.
                var returnIntent = new Intent();
                returnIntent.PutExtra(Constant.ID, intentIn.GetIntExtra(Constant.ID, -1));
                returnIntent.PutExtra(Constant.PROJECT_DELETE_POSITION, intentIn.GetIntExtra(Constant.PROJECT_DELETE_POSITION, -1));
                returnIntent.PutExtra(Constant.WORK_EXP_DELETE_POSITION, intentIn.GetIntExtra(Constant.WORK_EXP_DELETE_POSITION, -1));
                returnIntent.PutExtra(Constant.EDUCATION_DELETE_POSITION,
                    intentIn.GetIntExtra(Constant.EDUCATION_DELETE_POSITION, -1));
                returnIntent.PutExtra(Constant.SKILL_DELETE_POSITION,
                    intentIn.GetIntExtra(Constant.SKILL_DELETE_POSITION, -1));
                returnIntent.PutExtra(Constant.LANGUAGE_DELETE_POSITION,
                    intentIn.GetIntExtra(Constant.LANGUAGE_DELETE_POSITION, -1));
                returnIntent.PutExtra(Constant.INTEREST_DELETE_POSITION,
                    intentIn.GetIntExtra(Constant.INTEREST_DELETE_POSITION, -1));
                returnIntent.PutExtra(Constant.ACHIEVEMENT_DELETE_POSITION,
                    intentIn.GetIntExtra(Constant.ACHIEVEMENT_DELETE_POSITION, -1));
                returnIntent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID,
                    intentIn.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1));
                returnIntent.PutExtra(Constant.SECTION_ID, intentIn.GetIntExtra(Constant.SECTION_ID, -1));
                returnIntent.PutExtra(Constant.SECTION_OTHER_DELETE_ID, intentIn.GetIntExtra(Constant.SECTION_OTHER_DELETE_ID, -1));
                returnIntent.PutExtra(Constant.OTHER_SECTION_ITEM_DELETE_POSITION, intentIn.GetIntExtra(Constant.OTHER_SECTION_ITEM_DELETE_POSITION, -1));
                returnIntent.PutExtra(Constant.REFERENCE_DELETE_POSITION, intentIn.GetIntExtra(Constant.REFERENCE_DELETE_POSITION, -1));
                returnIntent.PutExtra(Constant.RESUME_NAME_DELETE, intentIn.GetStringExtra(Constant.RESUME_NAME_DELETE));

                // The result must be set before Finish so that it is delivered to the caller.
                SetResult(Result.Ok, returnIntent);
                Finish();
            };
        }
    }
}
