// Stand-in for Mono.Android's Android.Content: Context, ContextWrapper and the app's own base context,
// which give resources, assets, preferences, folders and activity starts from the device's data folder.
using System;
using System.IO;
using Android.Content.PM;
using Android.Content.Res;
using Android.StandIn;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768
    }

    public abstract class Context : Java.Lang.Object
    {
        public abstract Resources Resources { get; }

        public abstract AssetManager Assets { get; }

        public abstract string PackageName { get; }

        public abstract PackageManager PackageManager { get; }

        public abstract Java.IO.File GetExternalFilesDir(string type);

        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);

        public abstract void StartActivity(Intent intent);

        public abstract Permission CheckSelfPermission(string permission);

        public abstract void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags);

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        public string GetText(int resId)
        {
            return Resources.GetText(resId);
        }
    }

    /// <summary>
    /// Hands every call on to the base context given by AttachBaseContext.
    /// </summary>
    public class ContextWrapper : Context
    {
        private Context mBase;

        public ContextWrapper()
        {
        }

        public ContextWrapper(Context baseContext)
        {
            mBase = baseContext;
        }

        public Context BaseContext => mBase;

        protected virtual void AttachBaseContext(Context baseContext)
        {
            if (mBase != null)
            {
                // The platform throws IllegalStateException with this message. Here it is
                // InvalidOperationException.
                throw new InvalidOperationException("Base context already set");
            }
            mBase = baseContext;
        }

        internal void Attach(Context baseContext)
        {
            AttachBaseContext(baseContext);
        }

        public override Resources Resources => mBase.Resources;

        public override AssetManager Assets => mBase.Assets;

        public override string PackageName => mBase.PackageName;

        public override PackageManager PackageManager => mBase.PackageManager;

        public override Java.IO.File GetExternalFilesDir(string type) => mBase.GetExternalFilesDir(type);

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => mBase.GetSharedPreferences(name, mode);

        public override void StartActivity(Intent intent) => mBase.StartActivity(intent);

        public override Permission CheckSelfPermission(string permission) => mBase.CheckSelfPermission(permission);

        public override void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags) => mBase.GrantUriPermission(toPackage, uri, modeFlags);
    }

    /// <summary>
    /// The context the host gives the application and each activity (Android's ContextImpl).
    /// </summary>
    internal class ContextImpl : Context
    {
        private readonly Resources mResources;

        public ContextImpl(Resources resources)
        {
            mResources = resources;
        }

        public override Resources Resources => mResources;

        public override AssetManager Assets => mResources.Assets;

        public override string PackageName => Host.Manifest.Package;

        public override PackageManager PackageManager { get; } = new PackageManager();

        public override Java.IO.File GetExternalFilesDir(string type)
        {
            var dir = Path.Combine(Host.ExternalDir, "Android", "data", PackageName, "files");
            return Dir(type == null ? dir : Path.Combine(dir, type));
        }

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            // The mode is ignored, and the preferences are found by name alone.
            return SharedPreferences.Get(name);
        }

        public override void StartActivity(Intent intent)
        {
            Host.StartActivity(null, intent, -1);
        }

        public override Permission CheckSelfPermission(string permission)
        {
            return Host.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
        }

        public override void GrantUriPermission(string toPackage, Android.Net.Uri uri, ActivityFlags modeFlags)
        {
            // Every app on the device may read the app's files, so a grant changes nothing here.
        }

        private static Java.IO.File Dir(string path)
        {
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}
