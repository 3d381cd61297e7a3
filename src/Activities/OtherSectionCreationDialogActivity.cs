/*
 * Dialog-styled activity that asks for a name for a new custom section and hands it back to the
 * activity that started it. Cancel just finishes, so the caller sees a canceled result and no
 * data. Confirm checks the single text field in two steps: it must not be empty, and it must not
 * equal, ignoring case, any of four reserved section titles. Only when both checks pass is the
 * name returned under the OTHER_SECTION_NAME extra with Result.Ok.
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
    public class OtherSectionCreationDialogActivity : LocaleActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetTitle(Resource.String.title_new_other_section);
            SetContentView(Resource.Layout.activity_other_section_creation_dialog);

            // Keep the dialog open when touched outside
            SetFinishOnTouchOutside(false);

            // The window title view is found by the platform title id and may not exist for every
            // theme. The null check makes the icon and padding purely cosmetic and skippable.
            Android.Widget.TextView title = FindViewById<Android.Widget.TextView>(Android.Resource.Id.Title);
            if (title != null)
            {
                title.SetPadding(30, 0, 0, 0);
                title.CompoundDrawablePadding = 30;
                title.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.ic_information, 0, 0, 0);
            }

            EditText otherSectionName = FindViewById<EditText>(Resource.Id.other_section_name);

            Button cancelBtn = FindViewById<Button>(Resource.Id.other_section_dialog_cancel_button);
            cancelBtn.Click += (a, b) =>
            {
                Finish();
            };

            Button confirmBtn = FindViewById<Button>(Resource.Id.other_section_dialog_yes_button);
            confirmBtn.Click += (a, b) =>
            {
                // Setting Error shows the message on the field and leaves the dialog open, so the
                // user can correct the input and tap again.
                if (TextUtils.IsEmpty(otherSectionName.Text))
                {
                    otherSectionName.Error = Resources.GetString(Resource.String.dialog_required_field_description);
                }
                else
                {
                    // Both sides are lowercased before comparing, so "Profile", "PROFILE" and
                    // "profile" all match the profile title. The reserved titles are read from
                    // resources, so the check follows the current language's wording.
                    if (string.Compare(otherSectionName.Text.ToLower(), Resources.GetString(Resource.String.title_resume).ToLower()) == 0 ||
                        string.Compare(otherSectionName.Text.ToLower(), Resources.GetString(Resource.String.title_profile).ToLower()) == 0 ||
                        string.Compare(otherSectionName.Text.ToLower(), Resources.GetString(Resource.String.title_cover_letter).ToLower()) == 0 ||
                        string.Compare(otherSectionName.Text.ToLower(), Resources.GetString(Resource.String.title_photo_and_signature).ToLower()) == 0)
                    {
                        otherSectionName.Error = Resources.GetString(Resource.String.dialog_restrict_other_section_title_description);
                    }
                    else
                    {
                        // This is the only path that sets Ok; both error branches return without
                        // finishing.
                        Intent resultIntent = new Intent();
                        resultIntent.PutExtra(Constant.OTHER_SECTION_NAME, otherSectionName.Text);
                        SetResult(Android.App.Result.Ok, resultIntent);
                        Finish();
                    }
                }
            };
        }
    }
}
