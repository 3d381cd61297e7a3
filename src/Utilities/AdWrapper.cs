using Android.Gms.Ads;

namespace docxresumecreator.Utilities
{
    /// <summary>
    /// Requests the banner ad for a screen's AdView.
    /// </summary>
    public static class AdWrapper
    {
        public static void CustomBuild(AdView adView)
        {
            var adRequest = new AdRequest.Builder().Build();
            adView.LoadAd(adRequest);
        }
    }
}
