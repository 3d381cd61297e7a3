/*
 * List activity base that applies the shared App.mLocaleManager locale to its base context,
 * creating the manager lazily when first needed.
 */
using Android.App;
using Android.Content;

namespace docxresumecreator.Activities
{
    public class LocaleListActivity : ListActivity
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
