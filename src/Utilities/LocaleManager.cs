using Android.Content;
using docxresumecreator.Constants;
using Java.Util;

namespace docxresumecreator.Utilities
{
    /// <summary>
    /// Keeps the language the user chose and applies it to a context's configuration, so its
    /// resources load in that language.
    /// </summary>
    public class LocaleManager
    {
        public LocaleManager(Context context)
        {
        }

        /// <summary>
        /// Applies the saved language, if one was chosen, and returns the context to use.
        /// </summary>
        public Context SetLocale(Context context)
        {
            var language = GetPreferences(context).GetString(Constant.LANGUAGE_KEY, null);
            return language == null ? context : UpdateResources(context, language);
        }

        /// <summary>
        /// Saves the language code (e.g. "en") and applies it.
        /// </summary>
        public Context SetNewLocale(Context context, string language)
        {
            var editor = GetPreferences(context).Edit();
            editor.PutString(Constant.LANGUAGE_KEY, language);
            editor.Commit();
            return UpdateResources(context, language);
        }

        private static ISharedPreferences GetPreferences(Context context)
        {
            return context.GetSharedPreferences(Constant.SHARED_PREFERENCE, FileCreationMode.Private);
        }

        private static Context UpdateResources(Context context, string language)
        {
            var locale = new Locale(language);
            Locale.Default = locale;
            var resources = context.Resources;
            var configuration = resources.Configuration;
            configuration.SetLocale(locale);
            resources.UpdateConfiguration(configuration, resources.DisplayMetrics);
            return context;
        }
    }
}
