/*
 * Runs the app's reward video, interstitial and optional bottom banner ads through the
 * GoogleMobileAds Unity plugin, and other scripts reach it through the static Instance set in
 * Awake. Start waits for the AdmobConsent singleton to settle, then creates the ad objects, hooks
 * their SDK events and requests the first loads with one cached AdRequest. SDK callbacks only set
 * flags or State_Reward. Update picks those flags up each frame to resume music, pay rewards
 * through OnCompleteRewardVideo, reload closed ads and schedule retries. Check_Interstital paces
 * interstitials by combining a usage counter with the minutes since the last interstitial load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

// 1) 전면광고 닫힘 + 광고 준비가 되지 않은경우, 아무것도 하지 말고 전면광고 재로딩 요청
// 2) 전면광고 닫힘 호출시, 다시 광고 요청하기

public class Admob : MonoBehaviour
{
    /// <summary>
    /// Holds whichever Admob ran Awake most recently; Admob_NativeAdvanced uses it to get ad unit
    /// IDs and the shared request.
    /// </summary>
    public static Admob Instance = null;
    /// <summary>
    /// Reward video lifecycle: Load while a request is out, then Ready once loaded. NotReady means
    /// waiting between failed attempts, Fail comes after the sixth failure in a row, and Show means
    /// the video is on screen.
    /// </summary>
    public eState_Admob_Reward State_Reward = eState_Admob_Reward.None;


    public bool IsShowSmartBanner = false;
    public bool IsLoadSmartBanner = false;

    /// <summary>
    /// Setting the height, even to the same value, stores it and then fires
    /// OnChange_SmartBannerHeight; -1 means no banner has loaded yet, and the banner load handler
    /// sets 0.
    /// </summary>
    public int SmartBannerHeight { get => nSmartBannerHeight;
        set 
        { 
            nSmartBannerHeight = value; 
            if(OnChange_SmartBannerHeight != null )
            {
                OnChange_SmartBannerHeight();
            }
        }
    }
    private int nSmartBannerHeight = -1;
    public Action OnChange_SmartBannerHeight = null;

    public bool UseNative = true;

    private static Admob m_This;

    /// <summary>
    /// Get_ADID indexes this by the integer value of ADID_Type, so the order must match the enum
    /// values noted beside each entry.
    /// </summary>
    private string[] ADIDs = new string[6]
    {
        // 저장중, 다야몬드 및 보상 광고 사용
        "YOUR_ADMOB_REWARD_AD_UNIT_ID", //ADID_Type.Reward = 0
        "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID", //ADID_Type.Interstitial = 1
        "YOUR_ADMOB_BANNER_AD_UNIT_ID", //ADID_Type.Banner = 2
        "YOUR_ADMOB_NORMAL_BANNER_AD_UNIT_ID", //ADID_Type.Normal_Banner = 3
        "YOUR_ADMOB_NATIVE_LIST_AD_UNIT_ID", //ADID_Type.NativeAdvanced_List = 4
        "YOUR_ADMOB_NATIVE_AD_UNIT_ID", //ADID_Type.NativeAdvanced = 5
    };

    /// <summary>
    /// Usage counter for interstitial pacing: it starts at 30, grows in Check_Interstital and drops
    /// to 0 whenever an interstitial is shown.
    /// </summary>
    public int CountInterstital = 30;

    public BannerView adSmartBanner;
    public InterstitialAd adInterstitial;
    public RewardBasedVideoAd adRewardVideo;

    public Text Text_Debug;

    private float Adjust_Screen_Height;

    private AdRequest m_Request;

    /// <summary>
    /// Built on first access and reused for every later load, so the non-personalized extra
    /// reflects consent at that moment; Start waits for consent before its own first use.
    /// </summary>
    public AdRequest ADRequestInstance
    {
        get
        {
            if (m_Request == null)
                m_Request = this.CreateAdRequest();
            return m_Request;
        }
    }

    private bool isSetInsterstitalTime = false;
    /// <summary>
    /// Set when an interstitial finishes loading, not when one is viewed; until the first load it
    /// holds DateTime.MinValue, so the time limits in Check_Interstital already pass.
    /// </summary>
    public DateTime Last_ViewInterstital;

    /// <summary>
    /// Consecutive reward load failures; a successful load resets it to 0.
    /// </summary>
    int nRewardFailCount = 0;
    bool IsRewardVideo_Start = false;
    bool IsRewardVideo_Rewarded = false;
    bool IsRewardVideo_Close = false;
    public Action OnCompleteRewardVideo;

    bool IsInterstitialClose = false;
    object interstitalSender;
    bool IsRewardVideo_Loaded = false;
    bool IsRewardVideo_Fail = false;

    #region Initializer Private Default Define
    /// <summary>
    /// Adds the npa=1 extra, which asks for non-personalized ads, only for EEA users whose consent
    /// is NON_PERSONALIZED; everyone else gets a plain request.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        AdRequest.Builder ADRequestBuilder = new AdRequest.Builder();

        if ( AdmobConsent.Instance.IsEEA && AdmobConsent.Instance.ConsentStatus == ConsentStatus.NON_PERSONALIZED)
        {
            Debug.LogWarning("AddExtra : npa");
            ADRequestBuilder.AddExtra("npa", "1");
        }

        return ADRequestBuilder.Build();

    }

    private void DebugLog(object obj)
    {
    }

    // Use this for initialization
    private void Awake()
    {
        DebugLog("Awake ADMOB");

        Instance = this;

    }

    private void Update()
    {
        // Ad SDK callbacks can arrive off the main thread, so they only raise flags and the
        // Unity-side work (sound, reward callback, reload, retry) runs here on the main thread.
        if (IsRewardVideo_Rewarded == true)
        {
            Get_RewardVideo_Rewarded();
        }
        
        if(IsRewardVideo_Close == true)
        {
            // A video closed before its reward resumes the music too.
            Manager_Sound.Instance.PauseBGM(false);
            Load_RewardAD();
        }

        // Lets the 3D world refresh its reward buildings once per successful load, if that world
        // exists.
        if (IsRewardVideo_Loaded == true)
        {
            IsRewardVideo_Loaded = false;
            if (Control_3DWorld.Instance != null)
            {
                Control_3DWorld.Instance.Refresh_RewardBuilding();
            }
        }

        if (IsRewardVideo_Fail == true)
        {
            IsRewardVideo_Fail = false;
            // Retries in 30 seconds. Handle_Reward_Fail raises this flag only for the first five
            // failures in a row, so after the sixth nothing retries until something such as
            // Show_RewardVideo calls Load_RewardAD.
            Invoke("Load_RewardAD", 30.0f);
        }

        if (IsInterstitialClose == true)
        {
            IsInterstitialClose = false;
            Manager_Sound.Instance.PauseBGM(false);

            // Builds and loads a fresh interstitial object for the next showing.
            Create_Interstitial();
        }
    }


    System.Collections.IEnumerator Start()
    {

        // First waits until the consent lookup reports anything other than None; EEA users then
        // also wait until their status leaves UNKNOWN, checking twice a second.
        while (AdmobConsent.Instance.ConsentStatus == ConsentStatus.None)
        {
            Debug.Log("Wait Consent Info");
            yield return new WaitForSeconds(0.5f);
        }

        Debug.Log("AdmobConsent.Instance.IsEEA : " + AdmobConsent.Instance.IsEEA);
        Debug.Log("AdmobConsent.Instance.ConsentStatus : " + AdmobConsent.Instance.ConsentStatus);
        if ( AdmobConsent.Instance.IsEEA)
        {
            while( AdmobConsent.Instance.ConsentStatus ==  ConsentStatus.UNKNOWN )
            {
                Debug.Log("Wait Consent Select");
                yield return new WaitForSeconds(0.5f);
            }
        }

        Debug.Log("Admob Start()");

        // 인앱 광고 요청을 초기화(예를 들어 게임 시작시)
        Adjust_Screen_Height = 1280.0f;

        // Because UseNative is forced true here, no smart banner is created below,
        // IsLoadSmartBanner stays false, and Show_SmartBanner and Hide_SmartBanner do nothing.
        UseNative = true;


        if(UseNative == false)
        {
            // 광고 ID를 전달해 배너 광고 초기화
            adSmartBanner = new BannerView(Get_ADID(ADID_Type.Banner), AdSize.SmartBanner, AdPosition.Bottom);

            // 광고로딩 실패 이벤트 처리
            adSmartBanner.OnAdFailedToLoad += Smart_Handle_AdMob_Fail;
            adSmartBanner.OnAdLoaded += Handle_SmartBanner_Loaded;

            adSmartBanner.LoadAd(ADRequestInstance);

            // 광고 숨기기
            adSmartBanner.Hide();
        }
        
        // 풀스크린 광고
        adInterstitial = new InterstitialAd(Get_ADID(ADID_Type.Interstitial));
        adInterstitial.OnAdClosed += EventAdClose_Interstitial;
        adInterstitial.OnAdLoaded += Handle_Interstital_Loaded;
        adInterstitial.OnAdFailedToLoad += Handle_Interstitial_Fail;
        // 광고에 광고요청
        adInterstitial.LoadAd(ADRequestInstance);

        // RewardBasedVideoAd.Instance is one shared object, so these handlers stay attached and
        // its single loaded video serves every Show_RewardVideo call.
        adRewardVideo = RewardBasedVideoAd.Instance;
        adRewardVideo.OnAdLoaded += Handle_Reward_Loaded;
        adRewardVideo.OnAdFailedToLoad += Handle_Reward_Fail;
        adRewardVideo.OnAdOpening += Handle_Reward_Open;
        adRewardVideo.OnAdStarted += Handle_Reward_Start;
        adRewardVideo.OnAdRewarded += Handle_Reward_Rewarded;
        adRewardVideo.OnAdClosed += Handle_Reward_Close;
        adRewardVideo.OnAdLeavingApplication += Handle_Reward_LevingApplication;
        Load_RewardAD();
    }


    //-----------------------------------
    //   리워드
    private void Handle_Reward_Loaded(object sender, EventArgs args)
    {
        DebugLog("RewardVideo : Loaded!");
        nRewardFailCount = 0;
        State_Reward = eState_Admob_Reward.Ready;
        IsRewardVideo_Loaded = true;
    }
    /// <summary>
    /// Failures 1 to 5 set NotReady and flag Update to retry in 30 seconds; the sixth and later set
    /// Fail and schedule no retry. For example, five failures followed by a success resets the
    /// count to 0.
    /// </summary>
    private void Handle_Reward_Fail(object sender, AdFailedToLoadEventArgs args)
    {
        DebugLog("RewardVideo : Fail : " + args.Message);
        nRewardFailCount++;
        
        if( nRewardFailCount < 6)
        {
            State_Reward = eState_Admob_Reward.NotReady;
            DebugLog("재시도 : " + nRewardFailCount);
            IsRewardVideo_Fail = true;
        }
        else
        {
            State_Reward = eState_Admob_Reward.Fail;
        }
    }
    private void Handle_Reward_Open(object sender, EventArgs args)
    {
        DebugLog("RewardVideo : open");
    }
    private void Handle_Reward_Start(object sender, EventArgs args)
    {
        DebugLog("RewardVideo : start");
        IsRewardVideo_Start = true;
    }

    /// <summary>
    /// Runs from Update. The callback is cleared after it runs, so a reward pays once, and a later
    /// video shown without a new callback pays nothing.
    /// </summary>
    private void Get_RewardVideo_Rewarded()
    {
        Manager_Sound.Instance.PauseBGM(false);

        if (OnCompleteRewardVideo != null)
        {
            DebugLog("OnCompleteRewardVideo Invoke");
            OnCompleteRewardVideo();
        }
        else
        {
            DebugLog("Reward Complete Action is null");
        }
        OnCompleteRewardVideo = null;
        IsRewardVideo_Rewarded = false;
    }

    /// <summary>
    /// Clearing the close flag first stops Update calling this again next frame. A load is
    /// requested only while no video is ready, so a call while one is ready just clears the flag.
    /// </summary>
    public void Load_RewardAD()
    {
        DebugLog("Load_RewardAD IsLoaded : " + adRewardVideo.IsLoaded());
        IsRewardVideo_Close = false;
        if ( !adRewardVideo.IsLoaded() )
        {
            State_Reward = eState_Admob_Reward.Load;
            DebugLog("RewardVideo : LoadAD");
            adRewardVideo.LoadAd(ADRequestInstance, Get_ADID(ADID_Type.Reward));
        }
    }
    private void Handle_Reward_Close(object sender, EventArgs args)
    {
        DebugLog("RewardVideo : close");
        IsRewardVideo_Close = true;
    }
    private void Handle_Reward_Rewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        DebugLog("RewardVideo : rewarded - " + amount.ToString() + " " + type);

        IsRewardVideo_Rewarded = true;
    }
    private void Handle_Reward_LevingApplication(object sender, EventArgs args)
    {
        DebugLog("HandleRewardBasedVideoLeftApplication event received");
    }

    //-----------------------------------
    //   동영상

    private void Handle_Interstitial_Fail(object sender, AdFailedToLoadEventArgs args)
    {
        DebugLog(sender.ToString() + " Interstitial Fail: " + args.Message);
    }




    /// <summary>
    /// Before the banner has loaded, this does nothing and does not record the request; once
    /// loaded, Handle_SmartBanner_Loaded applies whatever IsShowSmartBanner holds.
    /// </summary>
    public void Show_SmartBanner()
    {
        if (IsLoadSmartBanner == true)
        {
            IsShowSmartBanner = true;
            adSmartBanner.Show();
        }
    }
    public void Hide_SmartBanner()
    {
        if (IsLoadSmartBanner == true)
        {
            IsShowSmartBanner = false;
            adSmartBanner.Hide();
        }
    }

    /// <summary>
    /// A non-null onComplete replaces any earlier callback, while null keeps the previous one.
    /// Returns true only when a loaded video is shown; otherwise it starts a load and returns
    /// false.
    /// </summary>
    public bool Show_RewardVideo(Action onComplete)
    {
         DebugLog("Show_RewardVideo() : " + adRewardVideo.IsLoaded());

        if ( adRewardVideo.IsLoaded())
        {
            if ( onComplete != null )
            {
                OnCompleteRewardVideo = null;
                OnCompleteRewardVideo += onComplete;
            }

            State_Reward = eState_Admob_Reward.Show;

            // Background music is paused while the video plays and resumed when it pays or
            // closes.
            Manager_Sound.Instance.PauseBGM(true);
            adRewardVideo.Show();
            
            return true;
        }
        else
        {
            Load_RewardAD();
        }

        return false;
    }
    /// <summary>
    /// Returns true only if a loaded interstitial is shown; showing resets CountInterstital to 0
    /// and pauses music until Update handles the close flag.
    /// </summary>
    public bool Show_InterstitialAD()
    {
        DebugLog("Show_InterstitialAD () ");

        if (adInterstitial.IsLoaded()  == false )
        {
            // Not ready, e.g. after a failed load: nothing shows and a new load is requested.
            Create_Interstitial();
            return false;
        }

        if ( adInterstitial.IsLoaded())
        {
            CountInterstital = 0;
            Manager_Sound.Instance.PauseBGM(true);

            adInterstitial.Show();

            return true;
        }
        else
        {
            adInterstitial.Destroy();
            EventAdClose_Interstitial(null, null);
        }

        return false;
    }

    /// <summary>
    /// Detaches the handlers before destroying the old object so its events no longer reach this
    /// class, then creates, hooks up and loads a new one.
    /// </summary>
    private void Create_Interstitial()
    {
        if ( adInterstitial != null)
        {
            adInterstitial.OnAdClosed -= EventAdClose_Interstitial;
            adInterstitial.OnAdLoaded -= Handle_Interstital_Loaded;
            adInterstitial.OnAdFailedToLoad -= Handle_Interstitial_Fail;
            adInterstitial.Destroy();
            adInterstitial = null;
        }

        adInterstitial = new InterstitialAd(Get_ADID(ADID_Type.Interstitial));
        adInterstitial.OnAdClosed += EventAdClose_Interstitial;
        adInterstitial.OnAdLoaded += Handle_Interstital_Loaded;
        adInterstitial.OnAdFailedToLoad += Handle_Interstitial_Fail;
        adInterstitial.LoadAd(ADRequestInstance);

    }
    /// <summary>
    /// &amp;&amp; binds tighter than ||, so a show is tried after more than 4 minutes with the
    /// counter at 130 or more, or after more than 10 minutes with it at 30 or more. For example,
    /// after a show resets the counter to 0, three default calls reach 30 but also need 10 minutes,
    /// while thirteen reach 130 and need only 4.
    /// </summary>
    public void Check_Interstital( int nAddCount = 10)
    {
        CountInterstital += nAddCount;
        if (Last_ViewInterstital.AddMinutes(4) < DateTime.Now && CountInterstital >= 130 || Last_ViewInterstital.AddMinutes(10) < DateTime.Now && CountInterstital >= 30)
        {
            // 전면광고, 동영상
            Show_InterstitialAD();
        }

    }

    /// <summary>
    /// Only flags the close; Update resumes the music and rebuilds the interstitial.
    /// </summary>
    public void EventAdClose_Interstitial(object sender, EventArgs args)
    {
        
        IsInterstitialClose = true;
        interstitalSender = sender;
    }



    #endregion


    /// <summary>
    /// The enum value indexes ADIDs directly, so a value outside 0 to 5 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public string Get_ADID(ADID_Type adType)
    {
        DebugLog(string.Format("Get_ADID({0}) : {1}", adType, ADIDs[(int)adType]));
        return ADIDs[(int)adType];
    }

    /// <summary>
    /// The first load is stamped 2 minutes ahead, so under the 4-minute rule the earliest
    /// interstitial comes just over 6 minutes after it. Later loads follow each close and restart
    /// the clock at load time.
    /// </summary>
    private void Handle_Interstital_Loaded(object sender, EventArgs args)
    {

        
        if (isSetInsterstitalTime == true)
        {
            Last_ViewInterstital = DateTime.Now;
        }
        else
        { // 예기치 못한 전면광고 호출 방지, 처음 로딩시 2분을 더해 조정
            Last_ViewInterstital = DateTime.Now.AddMinutes(2);
            isSetInsterstitalTime = true;
        }

        DebugLog(sender.ToString() + " Handle_Interstital_Loaded : " + args.ToString());

    }

   

    private void Handle_Banner_Loaded(object sender, EventArgs args)
    {
        DebugLog(sender.ToString() + " Handle_Admob_Loaded : " + args.ToString());
    }
    private void Banner_Handle_AdMob_Fail(object sender, AdFailedToLoadEventArgs args)
    {
        DebugLog("normal banner : " + sender.ToString() + " Handle_Admob Fail: " + args.Message);
    }

    private void Smart_Handle_AdMob_Fail(object sender, AdFailedToLoadEventArgs args)
    {
        DebugLog("smart banner : " + sender.ToString() + " Handle_Admob Fail: " + args.Message);
    }


    /// <summary>
    /// Marks the banner usable, reports a height of 0 through the setter, then applies the
    /// requested visibility.
    /// </summary>
    private void Handle_SmartBanner_Loaded(object sender, EventArgs args)
    {
        DebugLog(sender.ToString() + " Smart Banner Loaded : " + args.ToString());
        IsLoadSmartBanner = true;


        SmartBannerHeight = 0;


        DebugLog("fSmartBannerHeight : " + SmartBannerHeight);

        if ( IsShowSmartBanner )
        {
            Show_SmartBanner();
        }
        else
        {
            Hide_SmartBanner();
        }
    }

}
