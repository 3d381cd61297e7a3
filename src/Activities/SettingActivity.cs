/*
 * Settings screen with a switch for the keep-screen flag and a row that opens
 * LanguageSettingDialogActivity for a result. The switch applies the flag to the current window
 * and stores it through FlagKeepScreen, and OnResume reapplies the stored value. When the language
 * dialog returns Ok with a flag drawable id, the matching locale constant goes to
 * App.mLocaleManager and MainActivity is restarted in a cleared task.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using docxresumecreator.Constants;
using docxresumecreator.Utilities;
using Java.Util;
using System;

namespace docxresumecreator.Activities
{
    [Activity(Theme = "@style/AppTheme", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]

    public class SettingActivity : AppCompatLocaleActivity
    {
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            this.SetContentView(Resource.Layout.setting_activity);

            AndroidX.AppCompat.Widget.Toolbar toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            toolbar.SetNavigationIcon(Resource.Drawable.back_arrow);
            toolbar.Title = this.Resources.GetString(Resource.String.setting_activity_title);
            SetSupportActionBar(toolbar);

            var flag_keep_sreen = FindViewById<Switch>(Resource.Id.flag_keep_screen_switch);
            // Checked is set before the handler is attached, so loading the stored value does not
            // fire the handler and write the value back.
            flag_keep_sreen.Checked = FlagKeepScreen.GetFlagKeepScreen(this);
            flag_keep_sreen.CheckedChange += Flag_keep_sreen_CheckedChange;
            FindViewById<TextView>(Resource.Id.active_language_textview).Text = GetLanguageName();
            FindViewById<LinearLayout>(Resource.Id.switch_language_layout).Click += (object sender, EventArgs eventArgs) =>
            {
                Intent eIntent = new Intent(this, typeof(LanguageSettingDialogActivity));
                // The result comes back to OnActivityResult under SETTING_ACTIVITY_REQUEST_CODE.
                StartActivityForResult(eIntent, Constant.SETTING_ACTIVITY_REQUEST_CODE);
            };
        }

        /// <summary>
        /// Applies the new value to this window at once and stores it, so screens that read the
        /// flag on resume pick it up.
        /// </summary>
        private void Flag_keep_sreen_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            SetFlagKeepScreenToApp(e.IsChecked);
            SetFlagKeepScreenToMemory(e.IsChecked);
        }

        private void SetFlagKeepScreenToMemory(bool isChecked)
        {
            FlagKeepScreen.SetFlagKeepScreenToMemory(this, isChecked);
        }

        private void SetFlagKeepScreenToApp(bool isChecked)
        {
            FlagKeepScreen.SetFlagKeepScreenToApp(this, isChecked);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int itemId = item.ItemId;
            switch (itemId)
            {
                case Android.Resource.Id.Home:
                    base.OnBackPressed();
                    return true;

            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnResume()
        {
            base.OnResume();
            FlagKeepScreen.SetFlagKeepScreenToApp(this, FlagKeepScreen.GetFlagKeepScreen(this));
        }

        /// <summary>
        /// Looks up a string resource named after the current language code; for example "fr" gives
        /// the string named fr. An unknown code yields identifier 0, GetString throws, and the
        /// English name is shown instead.
        /// </summary>
        private string GetLanguageName()
        {
            try
            {
                return this.Resources.GetString(this.Resources.GetIdentifier(Locale.Default.Language, "string", this.PackageName));
            }
            catch
            {
                return this.Resources.GetString(Resource.String.english_name);
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (Constant.SETTING_ACTIVITY_REQUEST_CODE == requestCode && resultCode == Result.Ok)
            {
                // Gets -1 when the extra is missing, and -1 matches no case below.
                int flagResourceId = data.GetIntExtra(Constant.LANGUAGE_FLAG_RESOUCE_ID, -1);               
                // Maps the tapped flag drawable to a locale constant; an id with no case leaves
                // the locale unchanged, but MainActivity is still restarted.
                switch (flagResourceId)
                {
                    case Resource.Drawable.english:
                        App.mLocaleManager.SetNewLocale(this, Constant.ENGLISH);
                        break;
                    case Resource.Drawable.vietnamese:
                        App.mLocaleManager.SetNewLocale(this, Constant.VIETNAMESE);
                        break;
                    case Resource.Drawable.spanish:
                        App.mLocaleManager.SetNewLocale(this, Constant.SPAINISH);
                        break;
                    case Resource.Drawable.hindi:
                        App.mLocaleManager.SetNewLocale(this, Constant.HINDI);
                        break;
                    case Resource.Drawable.japanese:
                        App.mLocaleManager.SetNewLocale(this, Constant.JAPANESE);
                        break;
                    case Resource.Drawable.korean:
                        App.mLocaleManager.SetNewLocale(this, Constant.KOREAN);
                        break;
                    case Resource.Drawable.french:
                        App.mLocaleManager.SetNewLocale(this, Constant.FRENCH);
                        break;
                    case Resource.Drawable.russian:
                        App.mLocaleManager.SetNewLocale(this, Constant.RUSSIAN);
                        break;
                }
                // ClearTask with NewTask drops every activity in the current task and starts
                // MainActivity fresh, so screens are recreated under the new locale.
                Intent localeIntent = new Intent(this, typeof(MainActivity));
                StartActivity(localeIntent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask));
            }
        }
    }
}
