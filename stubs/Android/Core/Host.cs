// Part of the Android stand-in: the host, playing the part of Android's system server for the app.
// It starts the application and its launcher activity, keeps the back stack and runs the lifecycle,
// delivers results, grants permissions, records what goes to other apps, holds the open dialogs and
// toasts, and runs the UI queue until the app is idle.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Provider;
using AndroidX.Core.Content;

namespace Android.StandIn
{
    /// <summary>The app's manifest, as the build copies it next to the assembly.</summary>
    internal class AppManifest
    {
        public string Package;
        public string VersionName;
        public string Label;
        public HashSet<string> Permissions = new HashSet<string>();
        public Dictionary<string, string> ProviderPaths = new Dictionary<string, string>();

        public static AppManifest Load()
        {
            var manifest = new AppManifest();
            var path = Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml");
            if (File.Exists(path))
            {
                XNamespace android = "http://schemas.android.com/apk/res/android";
                var root = XDocument.Load(path).Root;
                manifest.Package = (string)root.Attribute("package");
                manifest.VersionName = (string)root.Attribute(android + "versionName");
                manifest.Label = (string)root.Element("application")?.Attribute(android + "label");
                manifest.Permissions.UnionWith(root.Elements("uses-permission").Select(e => (string)e.Attribute(android + "name")));
                // A FileProvider's paths resource (@xml/NAME), by each of its authorities.
                foreach (var provider in root.Element("application")?.Elements("provider") ?? Enumerable.Empty<XElement>())
                {
                    var paths = provider.Elements("meta-data").FirstOrDefault(m => (string)m.Attribute(android + "name") == "android.support.FILE_PROVIDER_PATHS");
                    foreach (var authority in ((string)provider.Attribute(android + "authorities") ?? string.Empty).Split(';'))
                    {
                        manifest.ProviderPaths[authority] = ((string)paths?.Attribute(android + "resource"))?.Replace("@xml/", string.Empty);
                    }
                }
            }
            return manifest;
        }
    }

    /// <summary>
    /// An activity of another app, started for a result, waiting for the device's answer. An intent sender's
    /// screen (Drive's picker and create-file screen) is a dialog over the app: it pauses the app's activities
    /// without stopping them.
    /// </summary>
    internal class Waiting
    {
        public Activity Caller;
        public int RequestCode;
        public Intent Intent;
        public IntentSender Sender;
        public string App;
    }

    public static class Host
    {
        private static readonly string[] Dangerous = { Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage };
        private static readonly ConcurrentQueue<Action> Queue = new ConcurrentQueue<Action>();
        private static readonly List<Activity> Stack = new List<Activity>();
        private static readonly List<Dialog> OpenDialogs = new List<Dialog>();
        private static readonly List<string> Events = new List<string>();
        private static readonly object Token = new object();
        private static readonly AsyncLocal<object> Tracked = new AsyncLocal<object>(OnContextChanged);
        private static string sDataDir;
        private static AppManifest sManifest;
        private static Resources sResources;
        private static Application sApplication;
        private static Thread sUiThread;
        private static Waiting sWaiting;
        private static int sBusy;
        [ThreadStatic] private static bool tCounted;

        public static Assembly AppAssembly { get; private set; }

        /// <summary>The device's data folder; without a started device, the parent of HOME.</summary>
        public static string DataDir => sDataDir ?? Path.GetDirectoryName(Environment.GetEnvironmentVariable("HOME").TrimEnd('/'));

        public static string ExternalDir => Path.Combine(DataDir, "external");

        public static HashSet<string> Installed { get; } = new HashSet<string>();

        internal static HashSet<string> Granted { get; } = new HashSet<string>();

        internal static AppManifest Manifest => sManifest ?? (sManifest = AppManifest.Load());

        internal static Resources AppResources => sResources ?? (sResources = new Resources(new AssetManager(), new Configuration { Locale = Java.Util.Locale.Default }));

        internal static Context Application => sApplication ?? (sApplication = CreateApplication(typeof(Application)));

        public static Activity Top => Stack.LastOrDefault();

        /// <summary>The dialog in front, if one of the top activity's dialogs is open.</summary>
        public static Dialog TopDialog => OpenDialogs.LastOrDefault(d => Owner(d) == Top || Owner(d) == null);

        /// <summary>
        /// Starts the app as Android does after install: the [Application] class, then the MainLauncher activity.
        /// </summary>
        public static void Start(Assembly app, string dataDir, IEnumerable<string> installed)
        {
            Stop();
            AppAssembly = app;
            sDataDir = Path.GetFullPath(dataDir);
            foreach (var dir in new[] { "files", "shared_prefs", "external" })
            {
                Directory.CreateDirectory(Path.Combine(sDataDir, dir));
            }
            // Xamarin maps the Personal folder to the files dir; .NET reads it from XDG_DOCUMENTS_DIR.
            Environment.SetEnvironmentVariable("HOME", Path.Combine(sDataDir, "files"));
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", Path.Combine(sDataDir, "files"));
            Installed.Clear();
            Installed.UnionWith(installed ?? new string[0]);
            Granted.Clear();
            // Declared permissions other than the three in Dangerous are granted at start. So
            // runtime permissions such as location or contacts start out granted, unlike on
            // Android, where each must be requested.
            Granted.UnionWith(Manifest.Permissions.Except(Dangerous));

            var types = app.GetTypes();
            var appType = types.FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
            var launcher = types.First(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Post(() =>
            {
                sApplication = CreateApplication(appType ?? typeof(Application));
                ((Application)sApplication).OnCreate();
                Launch(null, new Intent(sApplication, launcher).SetAction(Intent.ActionMain), -1);
            });
            RunUntilIdle();
        }

        /// <summary>
        /// Ends the app's process, as Android kills it: no more callbacks, its windows, loaded preferences,
        /// resources and default locale go; the data folder follows HOME again.
        /// </summary>
        public static void Stop()
        {
            RunUntilIdle();
            Stack.Clear();
            Queue.Clear();
            OpenDialogs.Clear();
            Events.Clear();
            lock (Android.Widget.Toast.Shown)
            {
                Android.Widget.Toast.Shown.Clear();
            }
            sWaiting = null;
            sApplication = null;
            sUiThread = null;
            sDataDir = null;
            sResources = null;
            Android.Content.SharedPreferences.Reset();
            Java.Util.Locale.Default = null;
        }

        private static Application CreateApplication(Type type)
        {
            var application = type == typeof(Application) ? new Application()
                : (Application)Activator.CreateInstance(type, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
            application.Attach(new ContextImpl(AppResources));
            return application;
        }

        public static void Post(Action action)
        {
            Queue.Enqueue(action);
        }

        internal static void RunOnUiThread(Action action)
        {
            if (sUiThread == null || Thread.CurrentThread == sUiThread)
            {
                // When no UI thread has been recorded yet, or after Stop, the action runs at once
                // on the calling thread, whatever thread that is.
                action();
            }
            else
            {
                Post(action);
            }
        }

        /// <summary>Counts the threads running work that the app started (its tasks and their continuations).</summary>
        private static void OnContextChanged(AsyncLocalValueChangedArgs<object> args)
        {
            if (!args.ThreadContextChanged || Thread.CurrentThread == sUiThread)
            {
                return;
            }
            if (args.CurrentValue != null && !tCounted)
            {
                tCounted = true;
                Interlocked.Increment(ref sBusy);
            }
            else if (args.CurrentValue == null && tCounted)
            {
                tCounted = false;
                Interlocked.Decrement(ref sBusy);
            }
        }

        /// <summary>
        /// Runs the UI queue on the calling thread (the UI thread) until it is empty and no task the app
        /// started is running.
        /// </summary>
        public static void RunUntilIdle()
        {
            sUiThread = Thread.CurrentThread;
            Tracked.Value = Token;
            var clock = Stopwatch.StartNew();
            long quietSince = -1;
            while (clock.ElapsedMilliseconds < 120000)
            {
                if (Queue.TryDequeue(out var action))
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        // A thrown exception only becomes a crash line in the screen's events, and
                        // the queue goes on. On Android, an uncaught exception on the main thread
                        // ends the process.
                        AddEvent("crash: " + e);
                    }
                    quietSince = -1;
                    continue;
                }
                if (Volatile.Read(ref sBusy) == 0 && ThreadPool.PendingWorkItemCount == 0)
                {
                    if (quietSince < 0)
                    {
                        quietSince = clock.ElapsedMilliseconds;
                    }
                    else if (clock.ElapsedMilliseconds - quietSince >= 20)
                    {
                        return;
                    }
                }
                else
                {
                    quietSince = -1;
                }
                Thread.Sleep(1);
            }
            AddEvent("still busy after 120 s");
        }

        private static void AddEvent(string line)
        {
            lock (Events)
            {
                Events.Add(line);
            }
        }

        internal static void StartActivity(Activity caller, Intent intent, int requestCode)
        {
            if (intent.ComponentType != null)
            {
                Post(() => Launch(caller, intent, requestCode));
                return;
            }
            var app = AppFor(intent) ?? throw new ActivityNotFoundException("No Activity found to handle " + intent);
            AddEvent("intent to " + app + ": " + intent);
            if (requestCode >= 0 && caller != null)
            {
                Post(() => Wait(new Waiting { Caller = caller, RequestCode = requestCode, Intent = intent, App = app }));
            }
        }

        internal static void StartIntentSender(Activity caller, IntentSender sender, int requestCode)
        {
            AddEvent("intent sender: " + sender.Description);
            Post(() => Wait(new Waiting { Caller = caller, RequestCode = requestCode, Sender = sender, App = sender.Description }));
            if (sender.AnswersItself)
            {
                Post(() => EndWait(Result.Ok, sender.Answer(null)));
            }
        }

        /// <summary>
        /// The package on the device that answers an implicit intent: its own browser, share sheet, mail,
        /// files, camera and crop, the store and viewers only when installed (--installed).
        /// </summary>
        internal static string AppFor(Intent intent)
        {
            var scheme = intent.Data?.Scheme;
            switch (intent.Action)
            {
                case Intent.ActionChooser:
                    return "android";
                case Intent.ActionSend:
                    return "com.android.messaging";
                case Intent.ActionSendto:
                    return scheme == "mailto" ? "com.android.email" : null;
                case Intent.ActionGetContent:
                    return "com.android.documentsui";
                case MediaStore.ActionImageCapture:
                case "com.android.camera.action.CROP":
                    return "com.android.camera";
                case Intent.ActionView:
                    if (scheme == "http" || scheme == "https")
                    {
                        return "com.android.browser";
                    }
                    if (scheme == "market")
                    {
                        return Installed.Contains("com.android.vending") ? "com.android.vending" : null;
                    }
                    // Any ActionView with a type goes to the first installed package other than
                    // the store, whatever the type is. Android picks the app by each app's intent
                    // filters.
                    return intent.Type == null ? null : Installed.FirstOrDefault(p => p != "com.android.vending");
            }
            return null;
        }

        private static void Launch(Activity caller, Intent intent, int requestCode)
        {
            var flags = intent.Flags;
            var type = intent.ComponentType;
            var existing = Stack.LastOrDefault(a => a.GetType() == type);
            var top = Top;
            if (top?.State == LifeState.Resumed)
            {
                top.Perform(LifeState.Paused);
            }
            if (existing != null && flags.HasFlag(ActivityFlags.ReorderToFront) && !flags.HasFlag(ActivityFlags.ClearTop))
            {
                Stack.Remove(existing);
                Stack.Add(existing);
                Show();
                return;
            }
            if (flags.HasFlag(ActivityFlags.NewTask) && flags.HasFlag(ActivityFlags.ClearTask))
            {
                for (int i = Stack.Count - 1; i >= 0; i--)
                {
                    Destroy(Stack[i]);
                }
            }
            else if (existing != null && flags.HasFlag(ActivityFlags.ClearTop))
            {
                // The existing one and all above it go (its index is taken before it leaves the stack).
                for (int i = Stack.Count - 1, from = Stack.IndexOf(existing); i >= from; i--)
                {
                    Destroy(Stack[i]);
                }
            }
            var attribute = type.GetCustomAttribute<ActivityAttribute>();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            activity.NoHistory = attribute?.NoHistory == true || flags.HasFlag(ActivityFlags.NoHistory);
            activity.DialogTheme = IsDialogTheme(attribute?.Theme);
            activity.Attach(new ContextImpl(AppResources));
            var label = Manifest.Label ?? string.Empty;
            // The title always comes from the application's label, and the Label in the activity's
            // own attribute is not read. Android uses the activity's label when it has one.
            activity.Title = label.StartsWith("@string/") ? activity.GetString(activity.Resources.GetIdentifier(label.Substring(8), "string", null)) : Manifest.Label;
            Stack.Add(activity);
            activity.Perform(LifeState.Created);
            activity.Perform(LifeState.Started);
            activity.Perform(LifeState.Resumed);
            CreateMenu(activity);
            Hide();
        }

        private static bool IsDialogTheme(string theme)
        {
            if (theme == null)
            {
                return false;
            }
            var name = theme.Substring(theme.IndexOf('/') + 1);
            return ResourceTable.StyleChain(name).Any(n => n.Split('.').Contains("Dialog"));
        }

        internal static void CreateMenu(Activity activity)
        {
            var menu = new Android.Views.MenuBuilder();
            activity.OnCreateOptionsMenu(menu);
            activity.Menu = menu;
        }

        /// <summary>The activities that can be seen: the top one and those under dialog-themed ones.</summary>
        private static List<Activity> Visible()
        {
            var visible = new List<Activity>();
            for (int i = Stack.Count - 1; i >= 0 && (sWaiting == null || sWaiting.Sender != null); i--)
            {
                visible.Add(Stack[i]);
                if (!Stack[i].DialogTheme)
                {
                    break;
                }
            }
            return visible;
        }

        /// <summary>Stops what is no longer seen; a stopped NoHistory activity is finished.</summary>
        private static void Hide()
        {
            var visible = Visible();
            for (int i = Stack.Count - 1; i >= 0; i--)
            {
                var activity = Stack[i];
                if (visible.Contains(activity))
                {
                    continue;
                }
                if (activity.State == LifeState.Resumed)
                {
                    activity.Perform(LifeState.Paused);
                }
                if (activity.State == LifeState.Paused || activity.State == LifeState.Started)
                {
                    activity.Perform(LifeState.Stopped);
                    if (activity.NoHistory)
                    {
                        Destroy(activity);
                    }
                }
            }
        }

        /// <summary>Brings back what becomes visible and resumes the top activity, with its results first.</summary>
        private static void Show()
        {
            var visible = Visible();
            for (int i = visible.Count - 1; i >= 0; i--)
            {
                if (visible[i].State == LifeState.Stopped)
                {
                    visible[i].Perform(LifeState.Started);
                }
            }
            if (Top != null && Top.State != LifeState.Resumed && sWaiting == null)
            {
                Top.Perform(LifeState.Resumed);
            }
            Hide();
        }

        internal static void FinishActivity(Activity activity)
        {
            if (!Stack.Contains(activity))
            {
                return;
            }
            bool wasTop = activity == Top;
            if (activity.State == LifeState.Resumed)
            {
                activity.Perform(LifeState.Paused);
            }
            Stack.Remove(activity);
            SendResult(activity);
            if (wasTop)
            {
                Show();
            }
            Destroy(activity);
        }

        private static void Destroy(Activity activity)
        {
            Stack.Remove(activity);
            if (activity.State == LifeState.Destroyed)
            {
                return;
            }
            if (activity.State == LifeState.Resumed)
            {
                activity.Perform(LifeState.Paused);
            }
            if (activity.State != LifeState.Stopped)
            {
                activity.Perform(LifeState.Stopped);
            }
            SendResult(activity);
            activity.Perform(LifeState.Destroyed);
            OpenDialogs.RemoveAll(d => Owner(d) == activity);
        }

        private static void SendResult(Activity activity)
        {
            if (activity.RequestCode >= 0 && activity.Caller != null && activity.Caller.State != LifeState.Destroyed)
            {
                activity.Caller.PendingResults.Add(Tuple.Create(activity.RequestCode, activity.ResultCode, activity.ResultData));
                activity.RequestCode = -1;
            }
        }

        /// <summary>Another app's screen covers the app until the device answers it or backs out.</summary>
        private static void Wait(Waiting waiting)
        {
            if (Top?.State == LifeState.Resumed)
            {
                Top.Perform(LifeState.Paused);
            }
            sWaiting = waiting;
            Hide();
        }

        private static void EndWait(Result result, Intent data)
        {
            var waiting = sWaiting;
            sWaiting = null;
            if (waiting.Caller.State != LifeState.Destroyed)
            {
                waiting.Caller.PendingResults.Add(Tuple.Create(waiting.RequestCode, result, data));
            }
            Show();
        }

        /// <summary>
        /// Answers the other app's screen with a file: a picker hands back its uri, a camera or crop writes
        /// it to the output uri it was given.
        /// </summary>
        public static bool Pick(string file)
        {
            if (sWaiting == null)
            {
                return false;
            }
            var path = Path.GetFullPath(file);
            Intent data;
            if (sWaiting.Sender != null)
            {
                data = sWaiting.Sender.Answer(path);
            }
            else
            {
                var intent = sWaiting.Intent.Action == Intent.ActionChooser ? (Intent)sWaiting.Intent.Extras.Get(Intent.ExtraIntent) : sWaiting.Intent;
                var output = intent.GetParcelableExtra(MediaStore.ExtraOutput) as Android.Net.Uri;
                if (output != null && intent.Action == "com.android.camera.action.CROP")
                {
                    if (!Crop(path, intent, FileProvider.PathOf(output)))
                    {
                        Post(() => EndWait(Result.Canceled, null));
                        return true;
                    }
                }
                else if (output != null)
                {
                    File.Copy(path, FileProvider.PathOf(output), true);
                }
                data = new Intent().SetData(output ?? Android.Net.Uri.FromFile(new Java.IO.File(path)));
            }
            Post(() => EndWait(Result.Ok, data));
            return true;
        }

        /// <summary>
        /// The crop app's output: the middle of the picture at aspectX:aspectY, scaled to outputX by
        /// outputY (where given), written as a JPEG; false (cancelled) for a file that is no picture.
        /// </summary>
        private static bool Crop(string source, Intent intent, string output)
        {
            using (var picture = SkiaSharp.SKBitmap.Decode(source))
            {
                if (picture == null)
                {
                    return false;
                }
                int aspectX = intent.GetIntExtra("aspectX", 0), aspectY = intent.GetIntExtra("aspectY", 0);
                int width = picture.Width, height = picture.Height;
                if (aspectX > 0 && aspectY > 0)
                {
                    width = Math.Min(picture.Width, picture.Height * aspectX / aspectY);
                    height = width * aspectY / aspectX;
                }
                var area = SkiaSharp.SKRectI.Create((picture.Width - width) / 2, (picture.Height - height) / 2, width, height);
                var info = new SkiaSharp.SKImageInfo(intent.GetIntExtra("outputX", width), intent.GetIntExtra("outputY", height));
                using (var cropped = new SkiaSharp.SKBitmap(info))
                using (var canvas = new SkiaSharp.SKCanvas(cropped))
                using (var image = SkiaSharp.SKImage.FromBitmap(picture))
                using (var stream = File.Create(output))
                {
                    canvas.DrawImage(image, area, SkiaSharp.SKRect.Create(info.Width, info.Height), new SkiaSharp.SKSamplingOptions(SkiaSharp.SKFilterMode.Linear));
                    cropped.Encode(stream, SkiaSharp.SKEncodedImageFormat.Jpeg, 90);
                }
            }
            return true;
        }

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Post(() =>
            {
                // Every permission the manifest declares is granted without a prompt, and every
                // other one is denied. On Android, the user may refuse a declared permission.
                var results = permissions.Select(p => Manifest.Permissions.Contains(p) ? Permission.Granted : Permission.Denied).ToArray();
                Granted.UnionWith(permissions.Where(p => Manifest.Permissions.Contains(p)));
                AddEvent("permissions asked: " + string.Join(", ", permissions.Select((p, i) => p + " " + results[i])));
                bool resumed = activity.State == LifeState.Resumed;
                if (resumed)
                {
                    activity.Perform(LifeState.Paused);
                }
                activity.OnRequestPermissionsResult(requestCode, permissions, results);
                if (resumed)
                {
                    activity.Perform(LifeState.Resumed);
                }
            });
        }

        internal static void ShowDialog(Dialog dialog)
        {
            OpenDialogs.Add(dialog);
        }

        internal static void DismissDialog(Dialog dialog)
        {
            OpenDialogs.Remove(dialog);
        }

        private static Activity Owner(Dialog dialog)
        {
            var context = dialog.Context;
            while (context is ContextWrapper wrapper && !(context is Activity))
            {
                context = wrapper.BaseContext;
            }
            return context as Activity;
        }

        /// <summary>The Back key: another app's screen (it covers the app's dialogs) or a dialog first, then the top activity.</summary>
        public static void Back()
        {
            var dialog = TopDialog;
            if (dialog != null && sWaiting == null)
            {
                if (dialog.Cancelable)
                {
                    dialog.Cancel();
                }
            }
            else if (sWaiting != null)
            {
                Post(() => EndWait(Result.Canceled, null));
            }
            else
            {
                Top?.OnBackPressed();
            }
        }

        /// <summary>
        /// The Home key, then the app picked again from the recent apps: what can be seen pauses and
        /// stops, then starts and resumes.
        /// </summary>
        public static void Recents()
        {
            foreach (var activity in Visible())
            {
                if (activity.State == LifeState.Resumed)
                {
                    activity.Perform(LifeState.Paused);
                }
                activity.Perform(LifeState.Stopped);
            }
            Show();
        }

        /// <summary>Presses positive, negative or neutral on the open dialog.</summary>
        public static bool Button(string which)
        {
            int code = which == "positive" ? -1 : which == "negative" ? -2 : which == "neutral" ? -3 : 0;
            return TopDialog?.Press(code) == true;
        }

        public static bool Item(int n)
        {
            return TopDialog?.Choose(n) == true;
        }

        public static bool Date(DateTime date)
        {
            if (!(TopDialog is DatePickerDialog picker))
            {
                return false;
            }
            picker.UpdateDate(date.Year, date.Month - 1, date.Day);
            return picker.Press(-1);
        }

        /// <summary>
        /// An options item of the top activity, by id; Home taps the toolbar's navigation button.
        /// </summary>
        public static bool Menu(int id)
        {
            var activity = Top;
            if (activity == null)
            {
                return false;
            }
            if (id == Android.Resource.Id.Home && activity.Navigation != null)
            {
                activity.Navigation();
                return true;
            }
            var item = id == Android.Resource.Id.Home ? new Android.Views.MenuItemImpl(id, "home", null) : activity.Menu?.FindItem(id);
            if (item == null)
            {
                return false;
            }
            activity.OnOptionsItemSelected(item);
            return true;
        }

        /// <summary>The content view of what is in front: the open dialog's, or the top activity's.</summary>
        public static Android.Views.View FrontView => TopDialog != null ? TopDialog.ContentView : Top?.ContentView;

        /// <summary>
        /// The screen as text: the activity and its title, its views, its menu, an open dialog, and what
        /// happened since the last screen (toasts, intents to other apps, crashes).
        /// </summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            var top = Top;
            if (top == null)
            {
                sb.AppendLine("(no activity: the app is closed)");
            }
            else
            {
                var under = Stack.Count > 1 && top.DialogTheme ? " (dialog over " + Stack[Stack.Count - 2].GetType().Name + ")" : string.Empty;
                sb.AppendLine("activity: " + top.GetType().Name + under);
                if (top.Title != null)
                {
                    sb.AppendLine("title: " + top.Title);
                }
                if (top.WindowFlags != 0)
                {
                    sb.AppendLine("window: " + top.WindowFlags);
                }
                top.ContentView?.Describe(sb, 1);
                if (top.Menu is Android.Views.MenuBuilder menu && menu.Size() > 0)
                {
                    sb.AppendLine("menu:");
                    menu.Describe(sb, 1);
                }
            }
            var dialog = TopDialog;
            if (dialog != null)
            {
                sb.AppendLine("dialog:");
                dialog.Describe(sb);
            }
            if (sWaiting != null)
            {
                sb.AppendLine("waiting for " + sWaiting.App + ": pick FILE or back");
            }
            lock (Android.Widget.Toast.Shown)
            {
                foreach (var toast in Android.Widget.Toast.Shown)
                {
                    AddEvent("toast: " + toast);
                }
                Android.Widget.Toast.Shown.Clear();
            }
            lock (Events)
            {
                foreach (var line in Events)
                {
                    sb.AppendLine(line);
                }
                Events.Clear();
            }
            return sb.ToString();
        }
    }
}
