// Stand-in for the Google Mobile Ads plug-in (GoogleMobileAds.Api): no ad is requested or drawn; loading
// and showing a banner only log a line.
namespace GoogleMobileAds.Api
{
    /// <summary>Size of an ad in density-independent pixels.</summary>
    public class AdSize
    {
        /// <summary>The standard 320 x 50 banner.</summary>
        public static readonly AdSize Banner = new AdSize(320, 50);

        readonly int m_Width;
        readonly int m_Height;

        AdSize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public override string ToString()
        {
            return m_Width + "x" + m_Height;
        }
    }

    /// <summary>Where a banner sits on the screen.</summary>
    public enum AdPosition
    {
        Bottom,
    }

    /// <summary>A request for an ad, made by AdRequest.Builder.</summary>
    public class AdRequest
    {
        AdRequest()
        {
        }

        /// <summary>Builds an ad request.</summary>
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    /// <summary>A banner ad of one ad unit, at a fixed size and place.</summary>
    public class BannerView
    {
        readonly string m_AdUnitId;
        readonly AdSize m_Size;
        readonly AdPosition m_Position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            m_AdUnitId = adUnitId;
            m_Size = adSize;
            m_Position = position;
        }

        public void LoadAd(AdRequest request)
        {
            UnityEngine.Debug.Log("Google Mobile Ads: banner " + m_AdUnitId + " (" + m_Size + ") loaded");
        }

        public void Show()
        {
            UnityEngine.Debug.Log("Google Mobile Ads: banner " + m_AdUnitId + " shown at " + m_Position);
        }
    }
}
