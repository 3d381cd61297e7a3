/*
 * Persists the keep-screen-on choice as a boolean in the app's private preferences, and applies a
 * choice to an activity's window by adding or clearing the KeepScreenOn flag. Storing and applying
 * are separate calls, so changing the setting takes both, and a screen applies the stored value by
 * passing GetFlagKeepScreen's result to SetFlagKeepScreenToApp.
 */
using Android.App;
using Android.Content;
using Android.Views;
using docxresumecreator.Constants;

namespace docxresumecreator.Utilities
{
    /// <summary>
    /// The keep-screen-on setting: stored in the preferences and applied to each screen's window.
    /// </summary>
    public static class FlagKeepScreen
    {
        public static bool GetFlagKeepScreen(Context context)
        {
            // Gives false when the value was never stored.
            return GetPreferences(context).GetBoolean(Constant.FLAG_KEEP_SCREEN, false);
        }

        public static void SetFlagKeepScreenToMemory(Context context, bool keepScreenOn)
        {
            var editor = GetPreferences(context).Edit();
            editor.PutBoolean(Constant.FLAG_KEEP_SCREEN, keepScreenOn);
            // Commit writes synchronously before returning.
            editor.Commit();
        }

        public static void SetFlagKeepScreenToApp(Activity activity, bool keepScreenOn)
        {
            if (keepScreenOn)
            {
                activity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            }
            else
            {
                activity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
            }
        }

        private static ISharedPreferences GetPreferences(Context context)
        {
            return context.GetSharedPreferences(Constant.SHARED_PREFERENCE, FileCreationMode.Private);
        }
    }
}
