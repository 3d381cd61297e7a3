// Stand-in for Mono.Android's Android.Content intents: Intent with its extras and flags, ComponentName,
// IntentSender, DialogClickEventArgs and ActivityNotFoundException.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        ClearTask = 0x8000,
        ReorderToFront = 0x20000,
        NewDocument = 0x80000,
        ClearTop = 0x4000000,
        MultipleTask = 0x8000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
        NoHistory = 0x40000000
    }

    public class ComponentName
    {
        public ComponentName(string packageName, string className)
        {
            // A null package or class name is accepted here, unlike Android, which throws on
            // either.
            PackageName = packageName;
            ClassName = className;
        }

        public string PackageName { get; }

        public string ClassName { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly Bundle mExtras = new Bundle();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
            // The component's class name here is the .NET type's full name, unlike Mono.Android,
            // which takes the name of the Java class registered for the type.
            Component = new ComponentName(packageContext.PackageName, type.FullName);
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public ComponentName Component { get; private set; }

        /// <summary>The app's activity class an explicit intent names.</summary>
        internal Type ComponentType { get; private set; }

        /// <summary>
        /// This stub hands out its own live bundle, so edits through it change the intent, unlike
        /// Android, which returns a copy of the extras.
        /// </summary>
        public Bundle Extras => mExtras.Map.Count == 0 ? null : mExtras;

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            Type = null;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            Data = null;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, int value) => Put(name, value);

        public Intent PutExtra(string name, bool value) => Put(name, value);

        public Intent PutExtra(string name, string[] value) => Put(name, value);

        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        private Intent Put(string name, object value)
        {
            mExtras.Map[name] = value;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return mExtras.Get(name) is int value ? value : defaultValue;
        }

        public bool GetBooleanExtra(string name, bool defaultValue)
        {
            return mExtras.Get(name) is bool value ? value : defaultValue;
        }

        public string GetStringExtra(string name)
        {
            return mExtras.Get(name) as string;
        }

        public IParcelable GetParcelableExtra(string name)
        {
            return mExtras.Get(name) as IParcelable;
        }

        public ComponentName ResolveActivity(PM.PackageManager pm)
        {
            return pm.ResolveActivity(this);
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.mExtras.Map[ExtraIntent] = target;
            // The title is stored even when null, unlike Android, which puts the title extra only
            // for a non-null title.
            chooser.mExtras.Map[ExtraTitle] = title;
            return chooser;
        }

        /// <summary>One line for the device screen: action, data, type, flags and extras.</summary>
        public override string ToString()
        {
            // The format differs from Android's, which wraps the fields in "Intent { }", labels
            // them "act=" and "dat=", and shows only "(has extras)" instead of the extras' values.
            var parts = new List<string>();
            if (Component != null)
            {
                parts.Add("component=" + Component.ClassName);
            }
            if (Action != null)
            {
                parts.Add("action=" + Action);
            }
            if (Data != null)
            {
                parts.Add("data=" + Data);
            }
            if (Type != null)
            {
                parts.Add("type=" + Type);
            }
            if (Flags != 0)
            {
                parts.Add("flags=" + Flags);
            }
            foreach (var pair in mExtras.Map)
            {
                var value = pair.Value is string[] list ? "[" + string.Join(", ", list) + "]"
                    : pair.Value is Intent inner ? "{" + inner + "}" : pair.Value?.ToString();
                parts.Add(pair.Key + "=" + value);
            }
            return string.Join(" ", parts);
        }
    }

    /// <summary>
    /// A screen of another app that the app starts for a result; the device answers it.
    /// </summary>
    public class IntentSender : Java.Lang.Object
    {
        /// <param name="description">What the device screen shows while it waits.</param>
        /// <param name="answer">Makes the result data from the file the user picks (`pick FILE`).</param>
        /// <param name="answersItself">The screen needs no pick: it answers Ok at once (answer gets null).</param>
        public IntentSender(string description, Func<string, Intent> answer, bool answersItself = false)
        {
            Description = description;
            Answer = answer;
            AnswersItself = answersItself;
        }

        internal string Description { get; }

        internal Func<string, Intent> Answer { get; }

        internal bool AnswersItself { get; }

        public class SendIntentException : Java.Lang.Exception
        {
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message)
        {
        }
    }
}
