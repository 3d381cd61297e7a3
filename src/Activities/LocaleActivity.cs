/*
 * Base activity that wraps its base context with the locale from the shared App.mLocaleManager,
 * creating that manager on the first attach.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace docxresumecreator.Activities
{
    public class LocaleActivity : Activity
    {
        protected override void AttachBaseContext(Context context)
        {
            if (App.mLocaleManager == null)
            {
                App.mLocaleManager = new Utilities.LocaleManager(context);
            }

            base.AttachBaseContext(App.mLocaleManager.SetLocale(context));
        }
    }
}
