// Stand-in for namespaces and types of Mono.Android and the SignaturePad component that the app names only in using
// directives: nothing of them is called, so each holds a type without members.

namespace Java.Interop
{
    internal static class NamespaceMarker
    {
    }
}

namespace Android.Locations
{
    internal static class NamespaceMarker
    {
    }
}

namespace Android.Icu.Util
{
    internal static class NamespaceMarker
    {
    }
}

namespace SignaturePad
{
    /// <summary>
    /// The old SignaturePad component's namespace; its control is now Xamarin.Controls.SignaturePadView.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Android.Icu.Text
{
    public abstract class IDNA
    {
    }

    public abstract class LocaleDisplayNames
    {
    }

    public abstract class Transliterator
    {
    }
}

namespace Android.App.Assist
{
    public sealed class AssistStructure
    {
        private AssistStructure()
        {
        }
    }
}
