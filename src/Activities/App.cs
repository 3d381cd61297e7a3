/*
 * Creates the shared LocaleManager when the application's base context is attached and attaches
 * the context that SetLocale returns. SetLocale is called again on each configuration change, and
 * activities deriving from AppCompatLocaleActivity reuse this same static instance.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using docxresumecreator.Utilities;

namespace docxresumecreator.Activities
{
    [Application]
    public class App : Application
    {
        public static LocaleManager mLocaleManager;

        public App(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void AttachBaseContext(Context context)
        {
            mLocaleManager = new LocaleManager(context);
            base.AttachBaseContext(mLocaleManager.SetLocale(context));
        }

        public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            mLocaleManager.SetLocale(this);
        }
    }
}
