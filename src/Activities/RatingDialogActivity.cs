/*
 * Shows a dialog-themed screen with three buttons and reports the tapped one to the activity that
 * started it for a result. The store button finishes with Ok and an intent with no extras.
 * Remind-me-later and no-thanks both finish with Canceled, so the caller tells them apart by which
 * extra, REMIND_ME_LATER or NO_THANKS, the returned intent carries.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using System;
using docxresumecreator.Constants;
using static Android.Views.View;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@android:style/Theme.Holo.Light.Dialog", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
    public class RatingDialogActivity : LocaleActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetTitle(Resource.String.rating_dialog_title);
            SetContentView(Resource.Layout.rating_dialog);
            // Touches outside the dialog no longer close it, so the screen ends through a button;
            // pressing back still finishes with Canceled and no data.
            SetFinishOnTouchOutside(false);

            // The title view comes from the dialog theme and may be absent, hence the null check;
            // when it is present, the logo is drawn left of the title with 30 pixels of left
            // padding and 30 pixels between logo and text.
            TextView titleTextView = FindViewById<TextView>(Android.Resource.Id.Title);
            if (titleTextView != null)
            {
                titleTextView.SetPadding(30, 0, 0, 0);
                titleTextView.CompoundDrawablePadding = 30;
                titleTextView.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.logo, 0, 0, 0);
            }

            FindViewById(Resource.Id.store_button).Click += RatingDialogActivity_Click;
            FindViewById(Resource.Id.remind_me_later).Click += RatingDialogActivity_Click1;
            FindViewById(Resource.Id.no_thanks).Click += RatingDialogActivity_Click2;
        }

        private void RatingDialogActivity_Click2(object sender, EventArgs e)
        {
            Intent iIntent = new Intent();
            iIntent.PutExtra(Constant.NO_THANKS, Constant.NO_THANKS_CODE);
            SetResult(Result.Canceled, iIntent);
            Finish();
        }

        private void RatingDialogActivity_Click1(object sender, EventArgs e)
        {
            Intent iIntent = new Intent();
            iIntent.PutExtra(Constant.REMIND_ME_LATER, Constant.REMIND_ME_LATER_CODE);
            SetResult(Result.Canceled, iIntent);
            Finish();
        }

        private void RatingDialogActivity_Click(object sender, EventArgs e)
        {
            Intent iIntent = new Intent();
            SetResult(Result.Ok, iIntent);
            Finish();
        }
    }
}
