// Stand-in for Mono.Android's Android.Content.PM: the package manager knows the app's own package (from
// its manifest), the packages the device was started with (--installed) and the device's own apps.
using System;
using System.Linq;
using Android.StandIn;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    [Flags]
    public enum ConfigChanges
    {
        Locale = 0x4,
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenLayout = 0x100,
        ScreenSize = 0x400
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 0x1
    }

    public class PackageInfo
    {
        public string PackageName { get; internal set; }

        public string VersionName { get; internal set; }
    }

    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == Host.Manifest.Package)
            {
                return new PackageInfo { PackageName = packageName, VersionName = Host.Manifest.VersionName };
            }
            if (Host.Installed.Contains(packageName))
            {
                return new PackageInfo { PackageName = packageName };
            }
            throw new NameNotFoundException(packageName);
        }

        /// <summary>The activity that would answer the intent, or null when nothing on the device does.</summary>
        internal ComponentName ResolveActivity(Intent intent)
        {
            if (intent.ComponentType != null)
            {
                return intent.Component;
            }
            var app = Host.AppFor(intent);
            return app == null ? null : new ComponentName(app, intent.Action);
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
