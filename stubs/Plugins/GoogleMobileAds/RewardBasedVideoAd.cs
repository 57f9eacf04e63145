// Stand-in for the Google Mobile Ads SDK (an ad service): no ad is ever filled; see README.md.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                }
                return instance;
            }
        }

        public bool IsLoaded()
        {
            return false;
        }

        public void Show()
        {
            Debug.LogWarning("RewardBasedVideoAd: no ad loaded, nothing shown");
        }
    }
}
