/*
 * Dialog-styled screen that asks whether to save pending changes before an action and reports the
 * answer as an activity result. Title, icon and message arrive as resource ids in the starting
 * intent, and each of the three buttons finishes with its own result code while echoing
 * OPTION_ITEM_SELECTED_ID back, so the caller can resume the action that was interrupted.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.OS;

using docxresumecreator.Constants;

using Android.Content.PM;
using Android.Runtime;
using Android.Content.Res;

using docxresumecreator.Utilities;
using Android.Graphics.Drawables;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@android:style/Theme.Holo.Light.Dialog", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.Portrait)]
    public class YesNoCancelDialogActivity : LocaleActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.dialog_warning);
            // Touches outside do not close the dialog, so it ends only through a button or the
            // system back key, which returns Canceled with no intent.
            this.SetFinishOnTouchOutside(false);

            var intentIn = Intent;

            SetTitle(intentIn.GetIntExtra(Constant.YES_NO_CANCEL_TITLE_ID, -1));

            var titleTxt = FindViewById<TextView>(Android.Resource.Id.Title);

            // The platform title view is found only under some dialog themes, so the icon and the
            // 30-pixel padding are applied only when it exists.
            if (titleTxt != null)
            {
                titleTxt.SetPadding(30, 0, 0, 0);
                titleTxt.CompoundDrawablePadding = 30;
                titleTxt.SetCompoundDrawablesWithIntrinsicBounds(intentIn.GetIntExtra(Constant.YES_NO_CANCEL_ICON_ID, -1), 0, 0, 0);
            }

            var messageTxt = FindViewById<TextView>(Resource.Id.message_textView);
            messageTxt.SetText(intentIn.GetIntExtra(Constant.YES_NO_CANCEL_DESCRIPTION_ID, -1));

            FindViewById(Resource.Id.button_cancel).Click += (sender, args) =>
            {
                var intent = new Intent();
                intent.PutExtra(Constant.RESULT_NO, false);
                intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, intentIn.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1));

                SetResult(Result.Canceled, intent);
                Finish();
            };

            // No returns FirstUser and is the only button that sets RESULT_NO to true; Cancel
            // returns Canceled and Yes returns Ok.
            FindViewById(Resource.Id.button_no).Click += (sender, args) =>
            {
                var intent = new Intent();
                intent.PutExtra(Constant.RESULT_NO, true);
                intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, intentIn.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1));

                SetResult(Result.FirstUser, intent);
                Finish();
            };

            FindViewById(Resource.Id.button_yes).Click += (sender, args) => 
            {
                var intent = new Intent();
                intent.PutExtra(Constant.RESULT_NO, false);
                intent.PutExtra(Constant.OPTION_ITEM_SELECTED_ID, intentIn.GetIntExtra(Constant.OPTION_ITEM_SELECTED_ID, -1));

                SetResult(Result.Ok, intent);
                Finish();
            };
        }
    }
}
