using Android.Content;
using AndroidX.AppCompat.App;

namespace docxresumecreator.Utilities
{
    /// <summary>
    /// Builds the busy dialog shown while the screens load or save.
    /// </summary>
    public static class DialogService
    {
        /// <summary>
        /// A modal "please wait" dialog the user cannot dismiss; the caller shows and dismisses it.
        /// </summary>
        public static AlertDialog CreateAlertDialog(Context context)
        {
            return new AlertDialog.Builder(context)
                .SetMessage(context.GetString(Resource.String.please_wait))
                .SetCancelable(false)
                .Create();
        }
    }
}
