// Part of the Android stand-in (the host): the app's resources. Ids and names come from the app's
// generated Resource class (and Android.Resource for android: ids); values come from the XML files in
// the Resources folder next to the app assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Android.StandIn
{
    internal class ResourceEntry
    {
        public string Type;
        public string Name;
    }

    internal static class ResourceTable
    {
        private static Dictionary<int, ResourceEntry> sEntries;
        private static Dictionary<string, int> sIds;
        private static readonly Dictionary<string, Dictionary<string, XElement>> sValues = new Dictionary<string, Dictionary<string, XElement>>();

        public static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The app assembly: the one with the generated Resource class.</summary>
        public static Assembly App => Host.AppAssembly ?? AppDomain.CurrentDomain.GetAssemblies()
            .FirstOrDefault(a => !a.IsDynamic && a != typeof(ResourceTable).Assembly && ResourceClass(a) != null);

        private static Type ResourceClass(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
            }
            catch (ReflectionTypeLoadException)
            {
                return null;
            }
        }

        private static void Load()
        {
            if (sEntries != null)
            {
                return;
            }
            var entries = new Dictionary<int, ResourceEntry>();
            var ids = new Dictionary<string, int>();
            void Add(Type root, string prefix, Func<string, string> name)
            {
                foreach (var nested in root?.GetNestedTypes() ?? new Type[0])
                {
                    var type = nested.Name.ToLowerInvariant();
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        var entry = new ResourceEntry { Type = type, Name = name(field.Name) };
                        int value = (int)field.GetValue(null);
                        entries.TryAdd(value, entry);
                        ids[prefix + type + "/" + entry.Name] = value;
                    }
                }
            }
            Add(typeof(Android.Resource), "android:", n => char.ToLowerInvariant(n[0]) + n.Substring(1));
            Add(App == null ? null : ResourceClass(App), string.Empty, n => n);
            sEntries = entries;
            sIds = ids;
        }

        public static ResourceEntry Entry(int id)
        {
            Load();
            return sEntries.TryGetValue(id, out var entry) ? entry : null;
        }

        public static int Id(string type, string name, bool android)
        {
            Load();
            return sIds.TryGetValue((android ? "android:" : string.Empty) + type + "/" + name, out var id) ? id : 0;
        }

        /// <summary>The file of a drawable, mipmap, raw, layout or menu resource.</summary>
        public static string FilePath(string type, string name)
        {
            if (!Directory.Exists(Folder))
            {
                return null;
            }
            // Chooses the matching folder with the shortest path, so drawable is taken before
            // drawable-hdpi, then the first file of that name with any extension; Android instead
            // picks the qualified folder that best fits the device's configuration, such as its
            // screen density.
            return Directory.GetDirectories(Folder)
                .Where(d => Path.GetFileName(d) == type || Path.GetFileName(d).StartsWith(type + "-"))
                .OrderBy(d => d.Length)
                .SelectMany(d => Directory.GetFiles(d, name + ".*"))
                .FirstOrDefault();
        }

        /// <summary>The text of a string or colour, from values-&lt;language&gt; first, then values.</summary>
        public static string Value(string language, string type, string name)
        {
            var element = Element(language, type, name);
            if (element == null)
            {
                return null;
            }
            var text = Text(element);
            var reference = Regex.Match(text, @"^@(\w+)/(\w+)$");
            return reference.Success ? Value(language, reference.Groups[1].Value, reference.Groups[2].Value) : text;
        }

        public static string[] Array(string language, string name)
        {
            var element = Element(language, "array", name);
            return element?.Elements("item").Select(item =>
            {
                var text = Text(item);
                var reference = Regex.Match(text, @"^@string/(\w+)$");
                return reference.Success ? Value(language, "string", reference.Groups[1].Value) : text;
            }).ToArray();
        }

        /// <summary>The parent chain of a style, by name, as values/styles give it.</summary>
        public static IEnumerable<string> StyleChain(string name)
        {
            while (!string.IsNullOrEmpty(name))
            {
                yield return name;
                var element = Element(null, "style", name);
                var parent = (string)element?.Attribute("parent");
                // Parents written as @android:style/... are looked up in the app's own values
                // files once the prefix is stripped, because no framework styles are read here;
                // Android would resolve them among the platform's styles.
                name = parent != null ? Regex.Replace(parent, "^@(android:)?style/", string.Empty)
                    : name.Contains('.') && element != null ? name.Substring(0, name.LastIndexOf('.')) : null;
            }
        }

        private static XElement Element(string language, string type, string name)
        {
            // Only values-<language> and then values are tried; Android also weighs region and
            // other qualifiers, such as values-en-rGB or values-night.
            foreach (var folder in string.IsNullOrEmpty(language) ? new[] { "values" } : new[] { "values-" + language, "values" })
            {
                if (Values(folder).TryGetValue(type + "/" + name, out var element))
                {
                    return element;
                }
            }
            return null;
        }

        private static Dictionary<string, XElement> Values(string folder)
        {
            lock (sValues)
            {
                if (sValues.TryGetValue(folder, out var map))
                {
                    return map;
                }
                map = new Dictionary<string, XElement>();
                var dir = Path.Combine(Folder, folder);
                foreach (var file in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml") : new string[0])
                {
                    foreach (var element in XDocument.Load(file).Root.Elements())
                    {
                        var type = element.Name.LocalName;
                        type = type == "string-array" || type == "integer-array" ? "array" : type == "item" ? (string)element.Attribute("type") : type;
                        map[type + "/" + (string)element.Attribute("name")] = element;
                    }
                }
                sValues[folder] = map;
                return map;
            }
        }

        /// <summary>The text of a value as aapt compiles it: quotes kept whole, escapes resolved.</summary>
        private static string Text(XElement element)
        {
            var raw = element.Value;
            var sb = new StringBuilder();
            bool quoted = false;
            // Whitespace outside quotes collapses to one space, written only before more text, so the
            // value is trimmed outside the quotes while spaces inside them are kept, as aapt does.
            bool space = false;
            for (int i = 0; i < raw.Length; i++)
            {
                char c = raw[i];
                if (char.IsWhiteSpace(c) && !quoted)
                {
                    space = true;
                    continue;
                }
                if (space && c != '"' && sb.Length > 0 && sb[sb.Length - 1] != ' ')
                {
                    sb.Append(' ');
                }
                space = space && c == '"';
                if (c == '\\' && i + 1 < raw.Length)
                {
                    char e = raw[++i];
                    if (e == 'u' && i + 4 < raw.Length)
                    {
                        sb.Append((char)Convert.ToInt32(raw.Substring(i + 1, 4), 16));
                        i += 4;
                    }
                    else
                    {
                        sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e);
                    }
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
