// Stand-in for the AndroidX bindings the app uses: AppCompatActivity and ActionBarDrawerToggle
// (AndroidX.AppCompat.App), fragments (AndroidX.Fragment.App), ContextCompat and FileProvider
// (AndroidX.Core.Content) and the AndroidX.Core.Content.Res namespace.
using System.IO;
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
            activity.Navigation = Toggle;
        }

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
    /// content:// uris for the app's files: content://&lt;authority&gt;/root/&lt;absolute path&gt;, as a
    /// root-path entry of FileProvider's paths gives them.
    /// </summary>
    public class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            return Android.Net.Uri.Parse("content://" + authority + "/root" + Path.GetFullPath(file.AbsolutePath));
        }

        /// <summary>The file behind a uri of the app's provider or a file:// uri; null for others.</summary>
        internal static string PathOf(Android.Net.Uri uri)
        {
            if (uri?.Scheme == "file")
            {
                return uri.Path;
            }
            var path = uri?.Path;
            return uri?.Scheme == "content" && path != null && path.StartsWith("/root/") ? path.Substring(5) : null;
        }
    }
}

namespace AndroidX.Core.Content.Res
{
    public static class ResourcesCompat
    {
    }
}
