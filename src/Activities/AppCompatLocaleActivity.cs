/*
 * Base activity that attaches each screen to the context returned by the shared LocaleManager's
 * SetLocale, creating that manager first if App has not set it.
 */
using Android.Content;
using AndroidX.AppCompat.App;

namespace docxresumecreator.Activities
{
    public class AppCompatLocaleActivity : AppCompatActivity
    {
        protected override void AttachBaseContext(Context context)
        {
            if (App.mLocaleManager == null)
            {
                App.mLocaleManager = new docxresumecreator.Utilities.LocaleManager(context);
            }

            base.AttachBaseContext(App.mLocaleManager.SetLocale(context));
        }
    }
}
