// Stand-in for Google's ads library (Android.Gms.Ads). There is no ad network here: every load fails with a
// network error, reported later on the UI thread; a tap on the banner is the user opening the ad, leaving
// for it and coming back.
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public const int ErrorCodeNetworkError = 2;

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public abstract class AdListener
    {
        public virtual void OnAdClosed()
        {
        }

        public virtual void OnAdFailedToLoad(int errorCode)
        {
        }

        public virtual void OnAdLeftApplication()
        {
        }

        public virtual void OnAdLoaded()
        {
        }

        public virtual void OnAdOpened()
        {
        }
    }

    public class AdView : View
    {
        public AdView(Context context) : base(context)
        {
        }

        public AdSize AdSize { get; set; }

        public string AdUnitId { get; set; }

        public AdListener AdListener { get; set; }

        public void LoadAd(AdRequest request)
        {
            UiThread.Post(() =>
            {
                if (AdListener != null)
                {
                    AdListener.OnAdFailedToLoad(AdRequest.ErrorCodeNetworkError);
                }
            });
        }

        internal void Tap()
        {
            if (AdListener != null)
            {
                AdListener.OnAdOpened();
                AdListener.OnAdLeftApplication();
                AdListener.OnAdClosed();
            }
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }

        public void Destroy()
        {
        }
    }

    public class InterstitialAd
    {
    }
}
