// Stand-in for Mono.Android's Android.Text (TextUtils, the text-changed event arguments) and Android.Util (Log,
// IAttributeSet, DisplayMetrics).
using System;
using System.Diagnostics;

namespace Android.Text
{
    public static class TextUtils
    {
        public static bool IsEmpty(string str)
        {
            return string.IsNullOrEmpty(str);
        }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
    }
}

namespace Android.Text.Style
{
    /// <summary>
    /// The app imports this namespace but calls nothing of it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Android.Util
{
    /// <summary>
    /// The attributes of a layout element, handed to a view's (Context, IAttributeSet) constructor.
    /// </summary>
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceURI, string name);
    }

    public class DisplayMetrics
    {
    }

    /// <summary>
    /// Writes to the trace listeners, as Android's Log writes to logcat (not the device screen).
    /// </summary>
    public static class Log
    {
        public static void Info(string tag, string msg)
        {
            Trace.WriteLine("I/" + tag + ": " + msg);
        }

        public static void Info(string tag, string format, params object[] args)
        {
            Info(tag, string.Format(format, args));
        }
    }
}
