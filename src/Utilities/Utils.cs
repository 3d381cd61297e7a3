using System;
using System.IO;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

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

        /// <summary>
        /// The folder the résumés are written to, without a trailing separator; callers create it.
        /// </summary>
        public static string GetResumeDirectory()
        {
            return Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/" + Constants.Constant.RESUME_LOCATION;
        }

        /// <summary>
        /// Names what the profile lacks for a résumé (the contact details: full name, e-mail, phone),
        /// or "" when nothing is missing.
        /// </summary>
        public static string IsProfileModelValidated(Persistent.Entities.ProfileModel profile, Android.Content.Context context)
        {
            var contact = profile.ContactInfo;
            if (contact == null || string.IsNullOrWhiteSpace(contact.Fullname) || string.IsNullOrWhiteSpace(contact.Email) || string.IsNullOrWhiteSpace(contact.Phone))
            {
                return context.GetString(Resource.String.Text_Contact_Information);
            }
            return string.Empty;
        }

        /// <summary>
        /// Decodes the Base64 text of a whole image file; null when the text is empty or no image.
        /// </summary>
        public static Bitmap ConvertBase64StringToBitmap(string base64)
        {
            if (string.IsNullOrEmpty(base64))
            {
                return null;
            }
            try
            {
                var bytes = Convert.FromBase64String(base64);
                return BitmapFactory.DecodeByteArray(bytes, 0, bytes.Length);
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>
        /// The bitmap as the Base64 text of a PNG file (keeps a signature's transparency).
        /// </summary>
        public static string ConvertBitmapToBase64String(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// The picture of a bitmap drawable as Base64 PNG text; empty for no picture.
        /// </summary>
        public static string ConvertDrawableToBase64String(Drawable drawable)
        {
            var bitmap = (drawable as BitmapDrawable)?.Bitmap;
            return bitmap == null ? string.Empty : ConvertBitmapToBase64String(bitmap);
        }

        public static string ConvertDrawableToString(Resources resources, int drawableId)
        {
            return ConvertDrawableToBase64String(resources.GetDrawable(drawableId));
        }
    }
}
