/*
 * Fills a UI panel with a native ad of either the app-install or the content kind. Init disables
 * the panel's child colliders and requests both kinds through one AdLoader, using Admob's ad unit
 * ID and shared request. Load callbacks only store the ad and set a flag; Update then fills the
 * text, sets the image and sizes it to the texture's aspect ratio. Two frames later a coroutine
 * registers the headline, body, call-to-action and AdChoices objects through trigger colliders and
 * removes the panel's UI_Button components, which until then open a URL from Manager_Game. A
 * failed load schedules Init again in 30 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;



public class Admob_NativeAdvanced : MonoBehaviour
{
    public RectTransform rectTransform;

    private AdLoader adLoader;

    int RetryCount = 0;

    /// <summary>
    /// The headline limit counts bytes of Encoding.Default, not characters; longer headlines are
    /// cut with Util.StringCutOff and get three dots appended.
    /// </summary>
    const int MAX_LENGTH = 25;

    public NativeAppInstallAd InstalledAD;
    public NativeContentAd ContentsAD;

    /// <summary>
    /// Forces sizing from the image's current height; portrait textures use that mode even when
    /// this is false.
    /// </summary>
    public bool FixHeight = false;
    public bool Use25Length = true;

    NativeAppInstallAd nativeAD_Advanced;

    /// <summary>
    /// Selects the ad unit through Admob.Get_ADID and, by its name, the fallback URL in
    /// OnClick_Banner.
    /// </summary>
    public ADID_Type ADType = ADID_Type.NativeAdvanced_List;

    /// <summary>
    /// Child BoxColliders gathered by Init and disabled until UseCollider enables the ones an ad is
    /// registered with.
    /// </summary>
    public List<BoxCollider> List_Colliders = new List<BoxCollider>();


    public RawImage ADIcon;
    public RawImage ADImage;
    public RawImage ADBadge;
    public RawImage ADChoice;


    public Image Image_Action;
    public Text Text_AppName;
    public Text Text_AppDesc;
    public Text Text_CallToAction;

    public UI_Button[] Buttons;

    public bool isInit = false;
    public bool isNativeADLoad = false;
    public bool isContentsADLoad = false;
    public bool TestLeftToRight = false;

    /// <summary>
    /// Whether the badge and AdChoices currently sit in swapped parents for a right-to-left
    /// culture.
    /// </summary>
    public bool isRightToLeft = false;

    public void SetDisable_Collier()
    {
        foreach( BoxCollider Col in List_Colliders )
        {
            Col.enabled = false;
        }
    }
    public void SetEnable_Collider()
    {
        foreach (BoxCollider Col in List_Colliders)
        {
            Col.enabled = true;
        }
    }



    /// <summary>
    /// The badge and AdChoices stay hidden until an ad is applied; every child UI_Button opens the
    /// fallback URL until the register coroutines remove it.
    /// </summary>
    private void Start()
    {
        ADBadge.transform.parent.gameObject.SetActive(false);
        ADChoice.transform.parent.gameObject.SetActive(false);

        Buttons = GetComponentsInChildren<UI_Button>();
        foreach (UI_Button Button in Buttons)
        {
            Debug.Log("Button Insert : " + Button.name );
            Button.onClick.AddListener(OnClick_Banner);
        }
    }
    /// <summary>
    /// Runs every frame from Update but swaps only when the stored layout disagrees with the
    /// current culture, then records the new state, so each culture change causes one swap.
    /// </summary>
    public void Change_LeftToRight()
    {
        if ( isRightToLeft == true && CultureInfo.CurrentCulture.TextInfo.IsRightToLeft == false )
        {
            Util.SwapParents(ADBadge.rectTransform, ADChoice.rectTransform);
            isRightToLeft = false;
        }
        else if ( isRightToLeft == false && CultureInfo.CurrentCulture.TextInfo.IsRightToLeft == true)
        {
            Util.SwapParents(ADBadge.rectTransform, ADChoice.rectTransform);
            isRightToLeft = true;
        }
    }



    /// <summary>
    /// Only the load handlers set isInit, so a retry after a failed load gets past this check and
    /// requests again, while calls after a success return at once.
    /// </summary>
    public void Init()
    {
        if (isInit == true )
            return;

        List_Colliders.AddRange(GetComponentsInChildren<BoxCollider>());
        SetDisable_Collier();

        Request_NativeAD();
    }

    /// <summary>
    /// The loader is built once and reused by retries; Admob.Instance must already exist, which
    /// holds after Admob's Awake has run.
    /// </summary>
    private void Request_NativeAD()
    {
        string adUnitId = Admob.Instance.Get_ADID(ADType);
            Debug.LogWarning("Native : " + ADType + " - " + adUnitId);
        if (adLoader == null)
        {
            adLoader = new AdLoader.Builder(adUnitId)
            .ForNativeAppInstallAd()
            .ForNativeContentAd()
            .Build();

            adLoader.OnNativeAppInstallAdLoaded += HandleNativeAppInstallAdLoaded;
            adLoader.OnAdFailedToLoad += HandleNativeAdFailedToLoad;

            adLoader.OnNativeContentAdLoaded += HandleNativeContentAdLoaded;
        }
        adLoader.LoadAd(Admob.Instance.ADRequestInstance);
    }

    /// <summary>
    /// There is no retry limit: every failure schedules Init again in 30 seconds, and RetryCount
    /// only feeds the log line.
    /// </summary>
    private void HandleNativeAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log(name + " " + RetryCount + " - Native ad failed to load: " + args.Message);
        ++RetryCount;
        Invoke("Init", 30.0f);
    }

    /// <summary>
    /// Only stores the ad and raises a flag; Update does the UI work.
    /// </summary>
    private void HandleNativeContentAdLoaded(object sender, NativeContentAdEventArgs args)
    {
        Debug.Log(name + " Content ad loaded.");
        ContentsAD = args.nativeAd;

        isInit = true;
        isContentsADLoad = true;
    }
    public void HandleNativeAppInstallAdLoaded(object sender, NativeAppInstallAdEventArgs args)
    {

        Debug.Log("HandleNativeAppInstallAdLoaded : " + args.nativeAd);

        InstalledAD = args.nativeAd;

        isInit = true;
        isNativeADLoad = true;
    }

    /// <summary>
    /// Finds the first BoxCollider on target or its children, inactive ones included. On a child,
    /// that child's rect takes target's size and the collider matches it; on target itself, the
    /// collider is sized and centered on target's rect. It is enabled as a trigger and its object
    /// is returned for registration; with no collider, an error is logged and target is returned.
    /// </summary>
    public static GameObject UseCollider(GameObject target)
    {
        BoxCollider collider = target.GetComponentInChildren<BoxCollider>(true);
        if (collider == null)
        {
            Debug.LogError(target.name + " not have collider");
            return target;
        }

        // 콜라이더 사이즈 사용
        RectTransform targetRect = target.GetComponent<RectTransform>();
		if( collider.gameObject != target.gameObject )
		{
			RectTransform tempRect = collider.GetComponent<RectTransform>();
			tempRect.sizeDelta = targetRect.rect.size;
            collider.size = tempRect.rect.size;
		}
		else 
		{
			collider.size = targetRect.rect.size;
			collider.center = targetRect.rect.center;
		}
        collider.enabled = true;
        collider.isTrigger = true;

        return collider.gameObject;
    }



    public void InitInstall(NativeAppInstallAd ad)
    {

        ADBadge.transform.parent.gameObject.SetActive(true);
        ADChoice.transform.parent.gameObject.SetActive(true);

        Debug.Log("1");

        string text = ad.GetHeadlineText();
        Text_AppName.text = text;

        Debug.Log("2");

        // Counting bytes rather than characters means text whose characters take several bytes in
        // the default encoding is cut at fewer than 25 characters.
        if( Use25Length == true )
        {
            if (System.Text.Encoding.Default.GetBytes(text).Length > MAX_LENGTH)
            {
                text = Util.StringCutOff(text, MAX_LENGTH);
                Text_AppName.text = text + "...";
            }
        }
        Debug.Log("3");

        if( Text_AppDesc != null)
        {
            Text_AppDesc.text = ad.GetBodyText();
        }

        Text_CallToAction.text = ad.GetCallToActionText();

        Debug.Log("4");

        Texture2D tex = null;
        RawImage target = null;
        bool useAdvanced = false;
        // The icon is used when assigned; otherwise the ad's first image texture goes on ADImage
        // and that object is registered as the ad image.
        if (ADIcon != null)
        {
            Debug.Log("5");
            target = ADIcon;

            useAdvanced = true;

            tex = ad.GetIconTexture();
            
            ad.RegisterIconImageGameObject(UseCollider(target.gameObject));
        }
        else if (ADImage != null)
        {
            Debug.Log("6");
            target = ADImage;

            tex = ad.GetImageTextures()[0];
            List<GameObject> ClickObject = new List<GameObject>();
            ClickObject.Add(UseCollider(target.gameObject));
            ad.RegisterImageGameObjects(ClickObject);
        }

        target.texture = tex;

        Debug.LogFormat("ADTex Size : {0}, {1}", tex.width, tex.height);

        float heightVal = 0;
        float ratioVal = 0;
        float widthVal = 0;

        Debug.Log("7");

        LayoutElement layout = target.GetComponent<LayoutElement>();


        // Portrait textures keep the image's current height. For example, height 100 and a 50 by
        // 100 texture give ratio 0.5 and width 50.
        bool useFixHeight = FixHeight;
        if (tex.width < tex.height)
        {
           useFixHeight = true;
        }

        if (useFixHeight )
        {
            
            Debug.Log("8");
            heightVal = target.rectTransform.rect.height;
            ratioVal = (float)tex.width / (float)tex.height;
            widthVal = heightVal * ratioVal;

            // The LayoutElement minimum keeps a layout group from shrinking the image below the
            // computed size.
            if(layout != null)
            {
                layout.minWidth = widthVal;
            }
            target.rectTransform.sizeDelta = new Vector2(widthVal, heightVal);
        }
        else
        {
            
            Debug.Log("9");
            // Otherwise width is kept: width 300 and a 1200 by 628 texture give ratio about 0.523
            // and height about 157.
            widthVal = target.rectTransform.rect.width;
            ratioVal = (float)tex.height / (float)tex.width;
            heightVal = widthVal * ratioVal;

            if (layout != null)
            {
                layout.minHeight = heightVal;
            }
            target.rectTransform.sizeDelta = new Vector2(widthVal, heightVal);
        }

        Debug.LogFormat(FixHeight + " ADImage Size : {0}, {1}, {2}", widthVal, ratioVal, heightVal);


        Debug.Log("10");

        // The remaining registrations size colliders from rects, so they run in the coroutine
        // after the layout has had frames to apply these sizes.
        StartCoroutine(SetDirty_Install());

    }

    /// <summary>
    /// Same steps as InitInstall, except a content ad always uses ADImage with its first image
    /// texture and never an icon.
    /// </summary>
    public void InitContents(NativeContentAd ad)
    {
        
        ADBadge.transform.parent.gameObject.SetActive(true);
        ADChoice.transform.parent.gameObject.SetActive(true);


        string text = ad.GetHeadlineText();
        Text_AppName.text = text;

        if (Use25Length == true)
        {
            if (System.Text.Encoding.Default.GetBytes(text).Length > MAX_LENGTH)
            {
                text = Util.StringCutOff(text, MAX_LENGTH);
                Text_AppName.text = text + "...";
            }
        }

        if (Text_AppDesc != null)
        {
            Text_AppDesc.text = ad.GetBodyText();
        }

        Text_CallToAction.text = ad.GetCallToActionText();

        List<GameObject> ClickObject = new List<GameObject>();
        Texture2D tex = ad.GetImageTextures()[0];
        ADImage.texture = tex;

        Debug.LogFormat("ADTex Size : {0}, {1}", tex.width, tex.height);

        float heightVal = 0;
        float ratioVal = 0;
        float widthVal = 0;

        Debug.Log(name + "-na 1");
        LayoutElement layout = ADImage.GetComponent<LayoutElement>();
        Debug.Log(name + "-na 2");
        bool useFixHeight = FixHeight;
        if (tex.width < tex.height)
        {
            useFixHeight = true;
        }

        if (useFixHeight)
        {
            Debug.Log(name + "-na 3");
            
            heightVal = ADImage.rectTransform.rect.height;
            ratioVal = (float)tex.width / (float)tex.height;
            widthVal = heightVal * ratioVal;

            if (layout != null)
            {
                layout.minWidth = widthVal;
            }

            ADImage.rectTransform.sizeDelta = new Vector2(widthVal, heightVal);
        }
        else
        {
            Debug.Log(name + "-na 4");
            widthVal = ADImage.rectTransform.rect.width;
            ratioVal = (float)tex.height / (float)tex.width;
            heightVal = widthVal * ratioVal;

            if (layout != null)
            {
                layout.minHeight = heightVal;
            }

            ADImage.rectTransform.sizeDelta = new Vector2(widthVal, heightVal);

        }

        Debug.LogFormat(FixHeight + " ADImage Size : {0}, {1}, {2}", widthVal, ratioVal, heightVal);


        ClickObject.Add(UseCollider(ADImage.gameObject));
        ad.RegisterImageGameObjects(ClickObject);
        

        StartCoroutine(SetDirty_Contents());
    }


    /// <summary>
    /// Each flag is cleared after its panel is filled, so each loaded ad is applied once.
    /// </summary>
    private void Update()
    {
        if (isNativeADLoad == true)
        {
            InitInstall(InstalledAD);
            isNativeADLoad = false;
        }
        if (isContentsADLoad == true)
        {
            InitContents(ContentsAD);
            isContentsADLoad = false;
        }

        // 광고 레이아웃 확인
        Change_LeftToRight();
    }

    /// <summary>
    /// Two frames pass before UseCollider reads the rects, so the sizes set in InitInstall have
    /// been laid out.
    /// </summary>
    System.Collections.IEnumerator SetDirty_Install()
    {
        Debug.LogWarning("Install SetDirty");
        yield return 0;
        yield return 0;

        //콜라이더 삽입
        if (Text_AppName != null)
        {
            InstalledAD.RegisterHeadlineTextGameObject(UseCollider(Text_AppName.gameObject));
        }
        if (Text_AppDesc != null)
        {
            InstalledAD.RegisterBodyTextGameObject(UseCollider(Text_AppDesc.gameObject));
        }
        InstalledAD.RegisterCallToActionGameObject(UseCollider(Image_Action.gameObject));

        Debug.Log("NativeAD Buttons : " + Buttons.Length);

        // 버튼 제거
        foreach (UI_Button Button in Buttons)
        {
            // Only the UI_Button component is destroyed, not its GameObject, so the fallback URL
            // stops opening once the ad's objects are registered.
            Button.onClick.RemoveListener(OnClick_Banner);
            Destroy(Button);
        }


        InstalledAD.RegisterAdChoicesLogoGameObject(UseCollider(ADChoice.gameObject));
    }
    /// <summary>
    /// Same order as SetDirty_Install for a content ad, with the call-to-action registered as a
    /// text object.
    /// </summary>
    System.Collections.IEnumerator SetDirty_Contents()
    {
        Debug.LogWarning(name + " Contents SetDirty");
        yield return 0;
        yield return 0;

        //콜라이더 삽입
        if (Text_AppName != null)
        {
            Debug.Log(name + " 4");
            ContentsAD.RegisterHeadlineTextGameObject(UseCollider(Text_AppName.gameObject));
        }
        if (Text_AppDesc != null)
        {
            Debug.Log(name + " 5");
            ContentsAD.RegisterBodyTextGameObject(UseCollider(Text_AppDesc.gameObject));
        }
        Debug.Log(name + " 6");
        ContentsAD.RegisterCallToActionTextGameObject(UseCollider(Image_Action.gameObject));

        Debug.Log(name + " Contents Buttons : " + Buttons.Length);
        // 버튼 제거
        foreach (UI_Button Button in Buttons)
        {
            Button.onClick.RemoveListener(OnClick_Banner);
            Destroy(Button);
        }

        Debug.Log("7");
        ContentsAD.RegisterAdChoicesLogoGameObject(UseCollider(ADChoice.gameObject));
    }
    /// <summary>
    /// Fallback click before an ad is applied: asks Manager_Game for a URL keyed by ADType's name
    /// and opens it only when it is not empty.
    /// </summary>
    void OnClick_Banner()
    {
        string strUrl = Manager_Game.Instance.GetUrl_Jigsaw(ADType.ToString());
        if (!string.IsNullOrEmpty(strUrl))
        {
            Application.OpenURL(strUrl);
        }
    }
}
