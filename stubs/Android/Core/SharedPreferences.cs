// Stand-in for Mono.Android's Android.Content.ISharedPreferences: one XML file per name under
// <data>/shared_prefs, in Android's own format, kept in memory while the app runs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.StandIn;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        bool GetBoolean(string key, bool defValue);

        int GetInt(string key, int defValue);

        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor Remove(string key);

        ISharedPreferencesEditor Clear();

        bool Commit();
    }

    internal class SharedPreferences : ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Open = new Dictionary<string, SharedPreferences>();

        private readonly string mPath;

        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        private SharedPreferences(string path)
        {
            mPath = path;
            if (!File.Exists(path))
            {
                return;
            }
            foreach (var element in XDocument.Load(path).Root.Elements())
            {
                var name = (string)element.Attribute("name");
                var value = (string)element.Attribute("value");
                switch (element.Name.LocalName)
                {
                    // Only boolean, int and string elements are read; long, float and string-set
                    // entries, which Android also writes, are skipped and then dropped on the next
                    // commit.
                    case "boolean": mValues[name] = bool.Parse(value); break;
                    case "int": mValues[name] = int.Parse(value); break;
                    case "string": mValues[name] = element.Value; break;
                }
            }
        }

        internal static SharedPreferences Get(string name)
        {
            lock (Open)
            {
                if (!Open.TryGetValue(name, out var prefs))
                {
                    prefs = new SharedPreferences(Path.Combine(Host.DataDir, "shared_prefs", name + ".xml"));
                    Open[name] = prefs;
                }
                return prefs;
            }
        }

        /// <summary>Forgets the files read, as a new process of the app would.</summary>
        internal static void Reset()
        {
            lock (Open)
            {
                Open.Clear();
            }
        }

        /// <summary>
        /// A value stored under another type gives defValue here, where Android throws
        /// ClassCastException.
        /// </summary>
        public bool GetBoolean(string key, bool defValue) => Read(key) is bool value ? value : defValue;

        public int GetInt(string key, int defValue) => Read(key) is int value ? value : defValue;

        public string GetString(string key, string defValue) => Read(key) is string value ? value : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private object Read(string key)
        {
            lock (mValues)
            {
                return mValues.TryGetValue(key, out var value) ? value : null;
            }
        }

        private void Write(Dictionary<string, object> changes, bool clear)
        {
            lock (mValues)
            {
                if (clear)
                {
                    mValues.Clear();
                }
                foreach (var change in changes)
                {
                    if (change.Value == null)
                    {
                        mValues.Remove(change.Key);
                    }
                    else
                    {
                        mValues[change.Key] = change.Value;
                    }
                }
                var map = new XElement("map", mValues.Select(pair => pair.Value is string text
                    ? new XElement("string", new XAttribute("name", pair.Key), text)
                    : new XElement(pair.Value is bool ? "boolean" : "int",
                        new XAttribute("name", pair.Key), new XAttribute("value", pair.Value.ToString().ToLowerInvariant()))));
                Directory.CreateDirectory(Path.GetDirectoryName(mPath));
                new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(mPath);
            }
        }

        private class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences mPrefs;

            private readonly Dictionary<string, object> mChanges = new Dictionary<string, object>();

            private bool mClear;

            public Editor(SharedPreferences prefs)
            {
                mPrefs = prefs;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            public ISharedPreferencesEditor Remove(string key) => Put(key, null);

            public ISharedPreferencesEditor Clear()
            {
                mClear = true;
                return this;
            }

            public bool Commit()
            {
                // mChanges and mClear are kept after Commit, so committing the same editor again
                // reapplies its earlier puts and its clear; Android's editor empties its pending
                // changes on commit.
                mPrefs.Write(mChanges, mClear);
                return true;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                mChanges[key] = value;
                return this;
            }
        }
    }
}
