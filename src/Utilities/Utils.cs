using System;

namespace docxresumecreator.Utilities
{
    /// <summary>
    /// Paths of the app's data and helpers shared by the screens.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The app's private files folder, where the database lives.
        /// </summary>
        public static string StorageDir()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }
    }
}
