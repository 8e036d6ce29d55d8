// Stand-in for GoogleMobileAds.Api (Google Mobile Ads Unity plugin): a plain ad network. A load succeeds on the next frame,
// or fails with "No fill" when PLAYER_ADS_NOFILL is "1"; Show raises the ad's events in order and prints "Ad shown: ...",
// marked "(non-personalised)" when the ad was loaded with the request extra npa=1.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public partial class AdRequest
    {
        internal Dictionary<string, string> extras = new Dictionary<string, string>();

        public partial class Builder
        {
            readonly AdRequest request = new AdRequest();

            public Builder AddExtra(string key, string value)
            {
                request.extras[key] = value;
                return this;
            }

            public AdRequest Build()
            {
                AdRequest built = new AdRequest();
                built.extras = new Dictionary<string, string>(request.extras);
                return built;
            }
        }
    }

    public partial class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom = 1
    }

    public partial class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public partial class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    // The network's answer to a load, on the next frame: true when filled.
    internal static class AdNetwork
    {
        internal static void Load(Action<bool> answer)
        {
            Engine.NextFrame(() => answer(Environment.GetEnvironmentVariable("PLAYER_ADS_NOFILL") != "1"));
        }

        // Raises the ad's loaded event, or its failed event with no fill.
        internal static void Answer(object ad, bool filled, EventHandler<EventArgs> loaded, EventHandler<AdFailedToLoadEventArgs> failed)
        {
            if (filled)
            {
                loaded?.Invoke(ad, EventArgs.Empty);
            }
            else
            {
                failed?.Invoke(ad, NoFill());
            }
        }

        internal static AdFailedToLoadEventArgs NoFill()
        {
            return new AdFailedToLoadEventArgs { Message = "No fill" };
        }

        internal static void Shown(string what, AdRequest request)
        {
            Engine.Out.WriteLine("Ad shown: " + what + (request != null && request.extras.ContainsKey("npa") ? " (non-personalised)" : ""));
        }
    }

    public partial class BannerView
    {
        internal bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            AdNetwork.Load(filled =>
            {
                loaded = filled;
                AdNetwork.Answer(this, filled, OnAdLoaded, OnAdFailedToLoad);
            });
        }

        public void Show()
        {
            if (loaded)
            {
                // In this stub a banner counts as shown only when Show is called, and it is never
                // marked non-personalised because its request is not kept. The plugin displays a
                // banner as soon as it has loaded.
                AdNetwork.Shown("banner", null);
            }
        }

        public void Hide()
        {
        }
    }

    public partial class InterstitialAd
    {
        bool loaded;
        bool destroyed;
        AdRequest request;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            this.request = request;
            AdNetwork.Load(filled =>
            {
                if (destroyed)
                {
                    return;
                }
                loaded = filled;
                AdNetwork.Answer(this, filled, OnAdLoaded, OnAdFailedToLoad);
            });
        }

        public bool IsLoaded()
        {
            return loaded && !destroyed;
        }

        public void Show()
        {
            if (!IsLoaded())
            {
                return;
            }
            loaded = false;
            AdNetwork.Shown("interstitial", request);
            // Here the closed event fires at once inside Show, and no opening event exists. In the
            // plugin OnAdOpening fires when the ad opens, and OnAdClosed fires only after the user
            // dismisses it.
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
        }
    }

    public partial class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd instance;
        bool loaded;
        bool loading;
        AdRequest request;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        RewardBasedVideoAd()
        {
        }

        // One video ad per app run: an Engine.Reset forgets it.
        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RewardBasedVideoAd();
                    Engine.Resetting += Forget;
                }
                return instance;
            }
        }

        static void Forget()
        {
            Engine.Resetting -= Forget;
            instance = null;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            // As the plugin, a load while one is under way or a video is ready is ignored.
            if (loading || loaded)
            {
                return;
            }
            loading = true;
            this.request = request;
            AdNetwork.Load(filled =>
            {
                if (instance != this)
                {
                    return;
                }
                loading = false;
                loaded = filled;
                AdNetwork.Answer(this, filled, OnAdLoaded, OnAdFailedToLoad);
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            AdNetwork.Shown("rewarded video", request);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // The reward here is always one "Hint", and all four events fire at once inside Show.
            // In the plugin the type and amount come from the ad unit's settings, and the events
            // follow the user watching and closing the video.
            OnAdRewarded?.Invoke(this, new Reward { Type = "Hint", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
