using Heyzap;
using System;
using UnityEngine;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class HeyzapAdManager : MonoBehaviour
    {
        public static HeyzapAdManager Instance;
        private Action completedRewardBasedVideo;

        public delegate void RewardVideoSeen();

        public static Action completeInterstitialSeen;
        public static RewardVideoSeen incompleteRewardVideoClosed;
        public static Action adOpened;
        public static Action adClosed;

        private void OnCompletedRewardBasedVideo()
        {
            if (completedRewardBasedVideo != null)
            {
                completedRewardBasedVideo();
                completedRewardBasedVideo = null;
            }
        }

        private void OnCompleteInterstitialSeen()
        {
            if (completeInterstitialSeen != null)
            {
                completeInterstitialSeen();
                completeInterstitialSeen = null;
            }
        }

        private void OnIncompletedRewardBasedVideoClosed()
        {
            if (incompleteRewardVideoClosed != null)
            {
                incompleteRewardVideoClosed();
                incompleteRewardVideoClosed = null;
            }
        }

        private void OnAdOpened()
        {
            if (adOpened != null)
            {
                adOpened();
            }
        }

        private void OnAdClosed()
        {
            if (adClosed != null)
            {
                adClosed();
            }
        }

        public void ShowInterstitialAd()
        {
            HZInterstitialAd.Show();
        }

        public bool IsRewardVideoAvailable() { return HZIncentivizedAd.IsAvailable(); }

        public bool IsInterstitialAvailable() { return HZInterstitialAd.IsAvailable(); }

        void ViewRewardBasedVideo(string tag)
        {
            if (HZIncentivizedAd.IsAvailable())
            {
                DebugHelper.Log("Video available");
                var options = new HZIncentivizedShowOptions();
                options.Tag = tag;
                HZIncentivizedAd.ShowWithOptions(options);
            }
        }

        public void ViewRewardBasedVideo(Action oncomplete = null, Action videoNotAvailableAction = null,
            bool showAdThoughPurchased = false, string tag = "default")
        {
            if (Application.isEditor)
            {
                if (oncomplete != null)
                    oncomplete();
                return;
            }

            if (DataManager.Instance.Gamedata.AdFreePurchased && !showAdThoughPurchased)
            {
                if (oncomplete != null)
                    oncomplete();
                return;
            }
            if (oncomplete != null)
            {
                completedRewardBasedVideo = oncomplete;
            }
            if (HZIncentivizedAd.IsAvailable())
            {
                ViewRewardBasedVideo(tag);
            }
            else
            {
                if (videoNotAvailableAction != null)
                {
                    videoNotAvailableAction();
                }
                RequestRewardBasedVideo();
            }

        }

        public void ViewInterstitialAd(Action oncomplete = null, Action videoNotAvailableAction = null,
            bool showAdThoughPurchased = false, string tag = "default")
        {
            if (Application.isEditor)
            {
                if (oncomplete != null)
                    oncomplete();
                return;
            }
            if (DataManager.Instance.Gamedata.AdFreePurchased && !showAdThoughPurchased)
            {
                if (oncomplete != null)
                    oncomplete();
                return;
            }
            if (oncomplete != null)
            {
                completeInterstitialSeen = oncomplete;
            }
            if (HZInterstitialAd.IsAvailable())
            {
                HZShowOptions options = new HZShowOptions();
                options.Tag = tag;
                HZInterstitialAd.ShowWithOptions(options);
            }
            else
            {
                RequestInterstitial();
                if (videoNotAvailableAction != null)
                {
                    videoNotAvailableAction();
                }
            }

        }

        private void OnRewardVideoAdWatched()
        {
            int tempVal = PlayerPrefs.GetInt("rewardVideo", 0);
            tempVal = tempVal + 1;
            if (tempVal >= UpdateChecker.Instance.VideoWatchCountForSync)
            {
                DebugHelper.Log("Syncing from VideoAd");
                AWSManager.Instance.SyncOnVideoAd();
                tempVal = 0;
            }

            PlayerPrefs.SetInt("rewardVideo", tempVal);


        }

        private void RequestRewardBasedVideo()
        {
            if (Application.isEditor)
            {
                return;
            }
#if U_CLUB
            HZIncentivizedAd.Fetch();
#else
            HZIncentivizedAd.Fetch();
#endif
        }

        private void RequestInterstitial()
        {
            if (Application.isEditor)
            {
                return;
            }
            HZInterstitialAd.Fetch();

        }

        private void Awake()

        {

            Utility.InitializeSingleton<HeyzapAdManager>(ref Instance, this, true);

        }

        void Start()
        {
            if (Application.isEditor)
            {
                return;
            }
#if U_CLUB
            HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 1);

#else
            HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 1);
#endif



            HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag)
            {
                if (adState.Equals("show"))
                {
                    OnAdOpened();
                }


                if (adState.Equals("hide"))
                {
                    OnAdClosed();
                }


                if (adState.Equals("fetch_failed"))
                {
                    RequestRewardBasedVideo();
                }


                if (adState.Equals("incentivized_result_complete"))
                {
                    RequestRewardBasedVideo();
                    OnCompletedRewardBasedVideo();
                    OnRewardVideoAdWatched();
                }


                if (adState.Equals("incentivized_result_incomplete"))
                {
                    RequestRewardBasedVideo();

                    OnIncompletedRewardBasedVideoClosed();
                }


                if (adState.Equals("audio_starting"))
                {
                    AudioManager.Instance.PauseAllAudio(true);
                }


                if (adState.Equals("audio_finished"))
                {
                    AudioManager.Instance.PauseAllAudio(false);
                }
            };
            HZIncentivizedAd.SetDisplayListener(incentivizedListener);

            HZInterstitialAd.AdDisplayListener interstitialListener = delegate (string adState, string adTag)
            {
                if (adState.Equals("show"))
                {
                    OnAdOpened();
                }


                if (adState.Equals("hide"))
                {
                    OnAdClosed();

                    OnCompleteInterstitialSeen();
                    RequestInterstitial();
                }


                if (adState.Equals("click"))
                {
                }


                if (adState.Equals("failed"))
                {
                }

                if (adState.Equals("available"))
                {
                }


                if (adState.Equals("fetch_failed"))
                {
                    RequestInterstitial();
                }


                if (adState.Equals("audio_starting"))
                {
                    AudioManager.Instance.PauseAllAudio(true);
                }


                if (adState.Equals("audio_finished"))
                {
                    AudioManager.Instance.PauseAllAudio(false);
                }
            };
            HZInterstitialAd.SetDisplayListener(interstitialListener);
            RequestRewardBasedVideo();
            RequestInterstitial();
        }

    }
}
