// Stand-in for Mono.Android's Android.Content.Res: Resources read from the Resources folder next to the
// app assembly (values-<lang> before values), ids named through the app's generated Resource class,
// and AssetManager over the Assets folder.
using System;
using System.IO;
using System.Linq;
using Android.StandIn;

namespace Android.Content.Res
{
    public class Configuration
    {
        public Configuration()
        {
        }

        public Configuration(Configuration other)
        {
            Locale = other?.Locale;
        }

        public Java.Util.Locale Locale { get; set; }

        public void SetLocale(Java.Util.Locale locale)
        {
            Locale = locale;
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int color)
        {
            DefaultColor = color;
        }

        public int DefaultColor { get; }

        public override string ToString()
        {
            return "#" + DefaultColor.ToString("X8");
        }
    }

    public class AssetManager
    {
        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Assets");

        public Stream Open(string fileName)
        {
            return File.OpenRead(Path.Combine(Folder, fileName));
        }
    }

    public class Resources
    {
        private Configuration mConfiguration;

        internal Resources(AssetManager assets, Configuration configuration)
        {
            Assets = assets;
            mConfiguration = new Configuration(configuration);
        }

        internal AssetManager Assets { get; }

        public Configuration Configuration => mConfiguration;

        private string Language => mConfiguration.Locale?.Language;

        public string GetString(int id)
        {
            return ResourceTable.Value(Language, "string", Name("string", id)) ?? throw NotFound(id);
        }

        public string GetText(int id)
        {
            return GetString(id);
        }

        public string[] GetStringArray(int id)
        {
            return ResourceTable.Array(Language, Name("array", id)) ?? throw NotFound(id);
        }

        /// <summary>The ARGB value of a colour resource.</summary>
        internal int GetColorValue(int id)
        {
            var text = ResourceTable.Value(Language, "color", Name("color", id)) ?? throw NotFound(id);
            var hex = text.TrimStart('#');
            if (hex.Length <= 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }
            return (int)Convert.ToUInt32(hex.Length == 6 ? "FF" + hex : hex, 16);
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return ResourceTable.Id(defType, name, defPackage == "android");
        }

        public string GetResourceEntryName(int id)
        {
            return ResourceTable.Entry(id)?.Name ?? throw NotFound(id);
        }

        public string GetResourceTypeName(int id)
        {
            return ResourceTable.Entry(id)?.Type ?? throw NotFound(id);
        }

        public Stream OpenRawResource(int id)
        {
            return File.OpenRead(ResourceTable.FilePath("raw", Name("raw", id)) ?? throw NotFound(id));
        }

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        /// <summary>The picture of a drawable or mipmap resource.</summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            var entry = ResourceTable.Entry(id);
            var path = entry == null ? null : ResourceTable.FilePath(entry.Type, entry.Name);
            // Every file is decoded as a picture, so an XML drawable such as a vector or shape
            // gives a BitmapDrawable whose Bitmap is null, where Android would inflate it.
            return path == null ? throw NotFound(id)
                : new Android.Graphics.Drawables.BitmapDrawable(this, Android.Graphics.BitmapFactory.DecodeFile(path, null));
        }

        public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics)
        {
            // The metrics argument is ignored and DisplayMetrics keeps the object made with this
            // instance; Android applies the metrics passed in.
            mConfiguration = new Configuration(config);
        }

        private string Name(string type, int id)
        {
            var entry = ResourceTable.Entry(id);
            return entry != null && entry.Type == type ? entry.Name : throw NotFound(id);
        }

        private static NotFoundException NotFound(int id)
        {
            return new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}
