// Stand-in for Mono.Android: Android.Runtime, Android.OS, Android.Net, Android.Provider and the platform
// constants (Android.Manifest, Android.Resource) that the app uses.
using System;
using System.Collections.Generic;
using Android.StandIn;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2
    }
}

namespace Android.OS
{
    public interface IParcelable
    {
    }

    /// <summary>
    /// A map of values by key, as Intent extras and saved state hold them.
    /// </summary>
    public class Bundle
    {
        internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();

        public object Get(string key)
        {
            return Map.TryGetValue(key, out var value) ? value : null;
        }
    }

    public static class Environment
    {
        public static readonly string DirectoryPictures = "Pictures";

        /// <summary>The device's shared storage: the folder external under the data folder.</summary>
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Host.ExternalDir);
    }
}

namespace Android.Net
{
    /// <summary>
    /// A parsed URI reference: scheme, authority, path and the text it came from.
    /// </summary>
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string mText;

        private Uri(string text)
        {
            mText = text;
        }

        public static Uri Parse(string text)
        {
            return new Uri(text);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            // The path goes in without percent-encoding, so a space or % stays raw in the text and
            // Path later unescapes it, which turns a file named a%20b into a b; Android's
            // Uri.fromFile encodes the path.
            return new Uri("file://" + file.AbsolutePath);
        }

        public string Scheme
        {
            get
            {
                int colon = mText.IndexOf(':');
                int slash = mText.IndexOf('/');
                return colon > 0 && (slash < 0 || colon < slash) ? mText.Substring(0, colon) : null;
            }
        }

        public string Path
        {
            get
            {
                var part = Scheme == null ? mText : mText.Substring(Scheme.Length + 1);
                if (part.StartsWith("//"))
                {
                    int start = part.IndexOf('/', 2);
                    part = start < 0 ? string.Empty : part.Substring(start);
                }
                else if (Scheme != null)
                {
                    return null;
                }
                int query = part.IndexOfAny(new[] { '?', '#' });
                return System.Uri.UnescapeDataString(query < 0 ? part : part.Substring(0, query));
            }
        }

        public override string ToString()
        {
            return mText;
        }

        public override bool Equals(object obj)
        {
            return obj is Uri other && other.mText == mText;
        }

        public override int GetHashCode()
        {
            return mText.GetHashCode();
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
        public const string ExtraReturnData = "return-data";
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>The platform's own resource ids (android.R), with Android's values.</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
            public const int List = 16908298;
            public const int Title = 16908310;
        }
    }
}
