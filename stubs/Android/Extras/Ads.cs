// Stand-in for the Google Mobile Ads binding (Android.Gms.Ads): the banner view takes requests and, with no ad network, loads nothing.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Gms.Ads
{
    public class AdView : View
    {
        public AdView(Context context) : base(context)
        {
        }

        public AdView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// There is no ad network here, so no ad is ever loaded into the banner.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
        }

        public void Resume()
        {
        }

        public void Pause()
        {
        }

        public void Destroy()
        {
        }
    }

    public class AdRequest : Java.Lang.Object
    {
        private AdRequest()
        {
        }

        public class Builder : Java.Lang.Object
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public static class MobileAds
    {
        public static void Initialize(Context context)
        {
        }
    }
}

namespace Android.Gms.Ads.Rewarded
{
    public abstract class RewardedAd : Java.Lang.Object
    {
    }
}
