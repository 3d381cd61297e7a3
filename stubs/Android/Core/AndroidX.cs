// Stand-in for the AndroidX bindings the app uses: AppCompatActivity and ActionBarDrawerToggle
// (AndroidX.AppCompat.App), fragments (AndroidX.Fragment.App), ContextCompat and FileProvider
// (AndroidX.Core.Content) and the AndroidX.Core.Content.Res namespace.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
        private AndroidX.Fragment.App.FragmentManager mFragmentManager;

        public AndroidX.Fragment.App.FragmentManager SupportFragmentManager =>
            mFragmentManager ?? (mFragmentManager = new AndroidX.Fragment.App.FragmentManager(this));

        /// <summary>The toolbar's navigation button sends Home to OnOptionsItemSelected.</summary>
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            // Only keeps the toolbar. Unlike AppCompat, this does not make the toolbar the
            // activity's action bar, so the title and options menu are not moved onto it.
            SupportToolbar = toolbar;
        }

        internal AndroidX.AppCompat.Widget.Toolbar SupportToolbar { get; private set; }
    }

    /// <summary>
    /// Ties the toolbar's navigation button to the drawer: a tap opens or closes it.
    /// </summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, global::AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        private readonly global::AndroidX.DrawerLayout.Widget.DrawerLayout mDrawer;

        public ActionBarDrawerToggle(Activity activity, global::AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, AndroidX.AppCompat.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            mDrawer = drawerLayout;
            // The toolbar and both content description ids go unused. The toggle only takes over
            // the activity's Navigation, which Host.Menu calls for the Home item.
            activity.Navigation = Toggle;
        }

        /// <summary>
        /// Empty here. The library's SyncState sets the drawer indicator to match whether the
        /// drawer is open.
        /// </summary>
        public void SyncState()
        {
        }

        private void Toggle()
        {
            if (mDrawer.IsDrawerOpen(AndroidX.Core.View.GravityCompat.Start))
            {
                mDrawer.CloseDrawer(AndroidX.Core.View.GravityCompat.Start);
            }
            else
            {
                mDrawer.OpenDrawer(AndroidX.Core.View.GravityCompat.Start);
            }
        }

        public void OnDrawerClosed(View drawerView)
        {
        }

        public void OnDrawerOpened(View drawerView)
        {
        }

        public void OnDrawerSlide(View drawerView, float slideOffset)
        {
        }

        public void OnDrawerStateChanged(int newState)
        {
        }
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentManager
    {
        internal FragmentManager(Activity activity)
        {
            Activity = activity;
        }

        internal Activity Activity { get; }
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }

    }

    /// <summary>
    /// A fragment whose content is the dialog made by OnCreateDialog.
    /// </summary>
    public class DialogFragment : Fragment
    {
        public Dialog Dialog { get; private set; }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Dialog(Activity);
        }

        public void Show(FragmentManager manager, string tag)
        {
            // The library commits a fragment transaction and creates the dialog later. Here the
            // dialog is created and shown at once, the tag is ignored and no saved state is
            // passed.
            Activity = manager.Activity;
            Dialog = OnCreateDialog(null);
            Dialog.Show();
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Content.Res.ColorStateList GetColorStateList(Context context, int id)
        {
            return new Android.Content.Res.ColorStateList(context.Resources.GetColorValue(id));
        }
    }

    /// <summary>
    /// content:// uris for the app's files as FileProvider gives them: content://&lt;authority&gt;/&lt;name&gt;/&lt;path&gt;,
    /// after the most specific root of the provider's paths resource (manifest meta-data
    /// android.support.FILE_PROVIDER_PATHS) that holds the file; a file under none of them is refused.
    /// </summary>
    public class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var path = Path.GetFullPath(file.AbsolutePath);
            var root = Roots(authority).Where(r => path == r.Dir || path.StartsWith(r.Dir.TrimEnd('/') + "/"))
                .OrderByDescending(r => r.Dir.Length).FirstOrDefault();
            if (root.Name == null)
            {
                // The library throws IllegalArgumentException here, but this throws a plain
                // RuntimeException.
                throw new Java.Lang.RuntimeException("Failed to find configured root that contains " + path);
            }
            var relative = path.Substring(root.Dir.Length).TrimStart('/');
            return Android.Net.Uri.Parse("content://" + authority + "/" + System.Uri.EscapeDataString(root.Name) + "/" +
                string.Join("/", relative.Split('/').Select(System.Uri.EscapeDataString)));
        }

        /// <summary>The file behind a uri of the app's provider or a file:// uri; null for others.</summary>
        internal static string PathOf(Android.Net.Uri uri)
        {
            if (uri?.Scheme == "file")
            {
                return uri.Path;
            }
            var authority = uri?.Scheme == "content" ? uri.ToString().Substring("content://".Length).Split('/')[0] : null;
            var parts = uri?.Path?.TrimStart('/').Split('/', 2);
            var root = authority == null || parts == null ? default : Roots(authority).FirstOrDefault(r => r.Name == parts[0]);
            return root.Name == null ? null : Path.Combine(root.Dir, parts.Length > 1 ? parts[1] : string.Empty);
        }

        /// <summary>The named roots of the provider's paths resource, as folders of the device.</summary>
        private static List<(string Name, string Dir)> Roots(string authority)
        {
            var roots = new List<(string Name, string Dir)>();
            if (!Host.Manifest.ProviderPaths.TryGetValue(authority, out var resource) || resource == null)
            {
                return roots;
            }
            var file = Path.Combine(ResourceTable.Folder, "xml", resource + ".xml");
            var external = Host.Application.GetExternalFilesDir(null).AbsolutePath;
            foreach (var entry in File.Exists(file) ? XDocument.Load(file).Root.Elements() : Enumerable.Empty<XElement>())
            {
                XNamespace android = "http://schemas.android.com/apk/res/android";
                string dir = entry.Name.LocalName switch
                {
                    "root-path" => "/",
                    "files-path" => Path.Combine(Host.DataDir, "files"),
                    "cache-path" => Path.Combine(Host.DataDir, "cache"),
                    "external-path" => Host.ExternalDir,
                    "external-files-path" => external,
                    "external-cache-path" => Path.Combine(Path.GetDirectoryName(external), "cache"),
                    _ => null,
                };
                var name = (string)entry.Attribute("name") ?? (string)entry.Attribute(android + "name");
                var sub = (string)entry.Attribute("path") ?? (string)entry.Attribute(android + "path") ?? string.Empty;
                if (dir != null && name != null)
                {
                    roots.Add((name, Path.GetFullPath(Path.Combine(dir, sub))));
                }
            }
            return roots;
        }
    }
}

namespace AndroidX.Core.Content.Res
{
    /// <summary>
    /// Empty in this stub. The library's ResourcesCompat has static helpers such as GetDrawable and
    /// GetColor.
    /// </summary>
    public static class ResourcesCompat
    {
    }
}
