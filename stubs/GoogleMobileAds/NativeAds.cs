// Stand-in for GoogleMobileAds.Api's native ads (Google Mobile Ads Unity plugin): AdLoader loads an app-install or a content
// ad on the next frame (taking turns when the builder asked for both), or fails with "No fill" when PLAYER_ADS_NOFILL is
// "1"; the ads carry placeholder text and blank textures, and registering their objects succeeds.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public partial class AdLoader
    {
        internal readonly bool appInstall;
        internal readonly bool content;
        int loads;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<NativeAppInstallAdEventArgs> OnNativeAppInstallAdLoaded;
        public event EventHandler<NativeContentAdEventArgs> OnNativeContentAdLoaded;

        AdLoader(Builder builder)
        {
            appInstall = builder.appInstall;
            content = builder.content;
        }

        public void LoadAd(AdRequest request)
        {
            AdNetwork.Load(filled =>
            {
                if (!filled || (!appInstall && !content))
                {
                    OnAdFailedToLoad?.Invoke(this, AdNetwork.NoFill());
                    return;
                }
                // With both kinds asked for, the first load gives an app-install ad, the next a content ad, and so on.
                bool giveInstall = appInstall && (!content || loads % 2 == 0);
                loads++;
                // The plugin does not alternate like this: when both kinds are requested, the ad
                // that is served decides which loaded event is raised.
                if (giveInstall)
                {
                    OnNativeAppInstallAdLoaded?.Invoke(this, new NativeAppInstallAdEventArgs { nativeAd = new NativeAppInstallAd() });
                }
                else
                {
                    OnNativeContentAdLoaded?.Invoke(this, new NativeContentAdEventArgs { nativeAd = new NativeContentAd() });
                }
            });
        }

        public partial class Builder
        {
            internal bool appInstall;
            internal bool content;

            public Builder(string adUnitId)
            {
            }

            public Builder ForNativeAppInstallAd()
            {
                appInstall = true;
                return this;
            }

            public Builder ForNativeContentAd()
            {
                content = true;
                return this;
            }

            public AdLoader Build()
            {
                return new AdLoader(this);
            }
        }
    }

    public partial class NativeAppInstallAdEventArgs : EventArgs
    {
        public NativeAppInstallAd nativeAd { get; set; }
    }

    public partial class NativeContentAdEventArgs : EventArgs
    {
        public NativeContentAd nativeAd { get; set; }
    }

    public partial class NativeAppInstallAd
    {
        readonly Texture2D icon = new Texture2D(128, 128, TextureFormat.RGB24, false);
        readonly List<Texture2D> images = new List<Texture2D> { new Texture2D(1200, 627, TextureFormat.RGB24, false) };

        internal NativeAppInstallAd()
        {
        }

        public string GetHeadlineText()
        {
            return "Ad headline";
        }

        public string GetBodyText()
        {
            return "Ad body";
        }

        public string GetCallToActionText()
        {
            return "Install";
        }

        public Texture2D GetIconTexture()
        {
            return icon;
        }

        public List<Texture2D> GetImageTextures()
        {
            return images;
        }

        public bool RegisterHeadlineTextGameObject(GameObject gameObject)
        {
            return true;
        }

        public bool RegisterBodyTextGameObject(GameObject gameObject)
        {
            return true;
        }

        public bool RegisterCallToActionGameObject(GameObject gameObject)
        {
            return true;
        }

        public bool RegisterIconImageGameObject(GameObject gameObject)
        {
            return true;
        }

        public bool RegisterAdChoicesLogoGameObject(GameObject gameObject)
        {
            return true;
        }

        public int RegisterImageGameObjects(List<GameObject> gameObjects)
        {
            return gameObjects.Count;
        }
    }

    public partial class NativeContentAd
    {
        readonly List<Texture2D> images = new List<Texture2D> { new Texture2D(1200, 627, TextureFormat.RGB24, false) };

        internal NativeContentAd()
        {
        }

        public string GetHeadlineText()
        {
            return "Ad headline";
        }

        public string GetBodyText()
        {
            return "Ad body";
        }

        public string GetCallToActionText()
        {
            return "Learn more";
        }

        public List<Texture2D> GetImageTextures()
        {
            return images;
        }

        public bool RegisterHeadlineTextGameObject(GameObject gameObject)
        {
            return true;
        }

        public bool RegisterBodyTextGameObject(GameObject gameObject)
        {
            return true;
        }

        public bool RegisterCallToActionTextGameObject(GameObject gameObject)
        {
            return true;
        }

        public bool RegisterAdChoicesLogoGameObject(GameObject gameObject)
        {
            return true;
        }

        public int RegisterImageGameObjects(List<GameObject> gameObjects)
        {
            return gameObjects.Count;
        }
    }
}
