using Android.Content;

namespace docxresumecreator.Utilities
{
    public static class UriUtil
    {
        /// <summary>
        /// The file-system path behind a file:// uri, as the gallery hands back a picked picture;
        /// null for a uri with no file behind it.
        /// </summary>
        public static string GetPathFromURI(Context context, Android.Net.Uri uri)
        {
            return uri != null && uri.Scheme == "file" ? uri.Path : null;
        }
    }
}
