// Stand-in for Mono.Android's Android.Views.Window: one per activity, keeping its flags (e.g. KeepScreenOn).
using System;
using Android.Content;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 128
    }

    public class Window
    {
        public Window(Context context)
        {
        }

        public WindowManagerFlags Flags { get; private set; }

        public void AddFlags(WindowManagerFlags flags)
        {
            Flags |= flags;
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
            Flags &= ~flags;
        }
    }
}

namespace Android.Views.Animations
{
    /// <summary>
    /// The app imports this namespace but calls nothing of it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
