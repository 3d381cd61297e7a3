// Stand-in for Mono.Android's Android.Views.LayoutInflater: builds views from Resources/layout/<name>.xml next to the
// app assembly; each element becomes the stand-in view class named by its last dot-segment.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater
    {
        internal const string AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
        private readonly Context mContext;

        private LayoutInflater(Context context)
        {
            mContext = context;
        }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = InflateFile(resource);
            // Unless the view is attached, root is unused here, whereas Android's inflater still
            // builds the view's layout params from root's.
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        /// <summary>
        /// The XML of a resource id, e.g. Resources/menu/main.xml for a Resource.Menu id; an alias in values/
        /// (&lt;item type="layout" name="Main"&gt;@layout/main&lt;/item&gt;) leads to the file it names.
        /// </summary>
        internal static XElement Load(Context context, int resource)
        {
            var res = context.Resources;
            var type = res.GetResourceTypeName(resource);
            var name = res.GetResourceEntryName(resource);
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            var path = Path.Combine(folder, type, name + ".xml");
            if (File.Exists(path))
            {
                return XDocument.Load(path).Root;
            }
            var alias = Directory.GetFiles(Path.Combine(folder, "values"), "*.xml")
                .SelectMany(f => XDocument.Load(f).Root.Elements("item"))
                .First(e => (string)e.Attribute("type") == type && (string)e.Attribute("name") == name);
            return Load(context, Resolve(context, alias.Value.Trim()));
        }

        /// <summary>
        /// The id of a reference such as "@string/name", "@+id/name" or "@menu/name".
        /// </summary>
        internal static int Resolve(Context context, string reference)
        {
            var parts = reference.TrimStart('@', '+').Split('/');
            return context.Resources.GetIdentifier(parts[1], parts[0], context.PackageName);
        }

        /// <summary>
        /// A text attribute: a "@string/..." reference resolved, or the literal text.
        /// </summary>
        internal static string Text(Context context, string value)
        {
            // Only @string/ references are resolved; any other value, even a reference of another
            // kind, stays as literal text, whereas Android resolves resource references of every
            // kind.
            return value.StartsWith("@string/") ? context.Resources.GetString(Resolve(context, value)) : value;
        }

        private View InflateFile(int resource)
        {
            return Create(Load(mContext, resource));
        }

        private View Create(XElement element)
        {
            if (element.Name.LocalName == "include")
            {
                var included = InflateFile(Resolve(mContext, (string)element.Attribute("layout")));
                // Only the include's id passes to the included view, whereas Android also applies
                // the include's visibility and android:layout_* attributes.
                ApplyId(included, element);
                return included;
            }
            var type = FindType(element.Name.LocalName);
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = withAttrs != null
                ? (View)withAttrs.Invoke(new object[] { mContext, new XmlAttributeSet(element) })
                : (View)Activator.CreateInstance(type, mContext);
            Apply(view, element);
            if (view is ViewGroup group)
            {
                foreach (var child in element.Elements())
                {
                    // Children are added in document order and nothing follows them here, whereas
                    // Android's inflater then calls the group's OnFinishInflate.
                    group.AddView(Create(child));
                }
            }
            return view;
        }

        private void ApplyId(View view, XElement element)
        {
            var id = (string)element.Attribute(XName.Get("id", AndroidNs));
            if (id != null)
            {
                view.Id = Resolve(mContext, id);
                view.IdName = id.Split('/')[1];
            }
        }

        private void Apply(View view, XElement element)
        {
            ApplyId(view, element);
            string Attr(string name) => (string)element.Attribute(XName.Get(name, AndroidNs));
            if (Attr("text") != null && view is TextView textView)
            {
                textView.Text = Text(mContext, Attr("text"));
            }
            if (Attr("checked") != null && view is CompoundButton button)
            {
                button.Checked = Attr("checked") == "true";
            }
            if (Attr("enabled") != null)
            {
                view.Enabled = Attr("enabled") != "false";
            }
            if (Attr("visibility") != null)
            {
                view.Visibility = Enum.Parse<ViewStates>(Attr("visibility"), true);
            }
        }

        /// <summary>
        /// The View class named by an element: "LinearLayout" (Android.Widget or Android.Views first) or
        /// "androidx.recyclerview.widget.RecyclerView" (the class whose namespace ends the element's prefix first).
        /// </summary>
        private static Type FindType(string elementName)
        {
            lock (sTypes)
            {
                if (sTypes.TryGetValue(elementName, out var known))
                {
                    return known;
                }
                var dot = elementName.LastIndexOf('.');
                var name = elementName.Substring(dot + 1);
                var prefix = dot < 0 ? null : elementName.Substring(0, dot).ToLowerInvariant();
                var candidates = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(LoadableTypes)
                    .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract
                        && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase))
                    .ToList();
                var type = candidates
                    .OrderByDescending(t => prefix == null
                        ? t.Namespace == "Android.Widget" || t.Namespace == "Android.Views"
                        : prefix.EndsWith(t.Namespace.ToLowerInvariant()))
                    .FirstOrDefault();
                if (type == null)
                {
                    throw new InvalidOperationException("No stand-in view class for layout element " + elementName);
                }
                sTypes[elementName] = type;
                return type;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private class XmlAttributeSet : IAttributeSet
        {
            private readonly XElement mElement;

            public XmlAttributeSet(XElement element)
            {
                mElement = element;
            }

            public string GetAttributeValue(string namespaceURI, string name)
            {
                return (string)mElement.Attribute(XName.Get(name, namespaceURI ?? string.Empty));
            }
        }
    }
}
