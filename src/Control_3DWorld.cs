/*
 * Drives a 3D world map shown through two matched orthographic cameras. Camera_Map renders the
 * scene and Camera_Animation is used for ray picking and follows the same animations. Update runs
 * only in the main menu. Each frame it advances the day/night lighting from the sun altitude, then
 * decides whether the live map stays visible or is replaced by a captured snapshot on a RawImage
 * when the low graphics setting is used. It then handles touch input unless a popup, the banner
 * flight or an orientation rotation is running. Flags such as IsRenderProcess, IsRotating,
 * IsBannerProcess and IsShowBanner are shared across these paths and gate each other. Reward
 * buildings, banner clicks, the building-completion show and portrait/landscape camera rotation
 * all run through this single component, reached through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Control_3DWorld : MonoBehaviour
{    
    /// <summary>
    /// Lower and upper limits for the orthographic size during a pinch zoom. ZoomCamera clamps
    /// every new size to the range 5 to 40.
    /// </summary>
    private static readonly float[] ZoomBounds = new float[] { 5f, 40f };
    /// <summary>
    /// Set in Awake. A second instance logs an error but still overwrites the reference, so the
    /// last component to wake wins.
    /// </summary>
    public static Control_3DWorld Instance = null;
    /// <summary>
    /// Scales the pixel change in finger spread into orthographic size. A spread that grows by 20
    /// px lowers the size by 2.
    /// </summary>
    private static readonly float ZoomSpeedTouch = 0.1f;

    public bool Is_Test_AllStart = false;
    public bool Is_Test_AllEnd = false;

    public bool Is_Test_JapanOn = false;

    public RectTransform Root_InfoIcon = null;
    public RectTransform Root_NewIcon = null;

    public RectTransform Rect_OnlyPortrait = null; // UI + 건물 회전 위치값이 필요 없는 UI

    public bool IsFirst = true;
    /// <summary>
    /// Indexed by city index everywhere in this class: RewardCityIndex, the nID / 10000 part in
    /// FindRewardBuilding, and Parents.CityIndex of reward buildings.
    /// </summary>
    public List<Control_CityObject> List_CityObjects = new List<Control_CityObject>();
    public GameObject Obj_Root_World3D;

    public RectTransform RectTransform_UI; // 스케일링을 위해서 필요
    public int RenderTextureType = 0;

    public bool isMapDrag = false;
    /// <summary>
    /// The live map. It is kept in the opposite state to Image_Render: while the snapshot is shown
    /// this object is off, and while the map is live the snapshot is hidden.
    /// </summary>
    public GameObject ActiveMap = null; // 맵 렌더를 끄고 캡쳐
    /// <summary>
    /// Filled once in Start with every point and spot light under this object, inactive ones
    /// included. The lighting methods switch these lights and their halos together.
    /// </summary>
    public List<Light> List_Lights = new List<Light>();

    public UnityEngine.UI.Text Text_CameraWorldPosition = null;
    public Texture2D Texture_Capture = null;
    public Camera Camera_Map = null;
    public Camera Camera_Animation = null;
    public Camera Camera_3DUI = null;
    public UnityEngine.UI.RawImage Image_Render = null;
    
    public Hessburg.SunLight SunLight = null;

    public Material Material_Window = null;
    public Material Material_Lamp = null;
    
    public bool isNight = false;
    /// <summary>
    /// Timer that Update grows by deltaTime. The gradual branch of UpdateLight spends it in steps
    /// of fLightCheckTime, one light change per step.
    /// </summary>
    public float fLightCheck = 0f;    
    public Plane[] BlockPlanes = null;
    public GameObject Camera_Target = null;

    public Collider Collider_Land = null;
    public bool IsOver = false;

    public float Currentzoom;
    public float ToZoom = 0;
    public bool useOvercastSkyboxShader = true;

    /// <summary>
    /// WorldMin and WorldMax clamp the local x and z of Camera_Target while dragging. The Y of a
    /// Point is used as z. Refresh_CityObject replaces WorldMax according to the number of open
    /// cities.
    /// </summary>
    public Point WorldMin = new Point(-50, -50);
    public Point WorldMax = new Point(50, 50);

    /// <summary>
    /// Euler rotation applied to the drag movement in both landscape orientations, so panning
    /// follows the rotated camera.
    /// </summary>
    public Vector3 Rot_Left;
    public bool IsZoom = false;

    /// <summary>
    /// Holds only the icons made by Add_BuildingInfo. Release_BuildingInfo removes entries from it,
    /// and IsShowBuildingInfo scans it.
    /// </summary>
    public List<ControlUI_Follow_Object> List_ButtonBuildingInfo = new List<ControlUI_Follow_Object>();

    public int FrameRender_Count = 0;

    public ControlUI_Follow_Object Prefab_BuildingInfo = null;
    public ControlUI_Follow_Object Prefab_NewBuilding = null;

    public float ZoomSpeed = 20f;
    private float zoomSensivility = 1f;
    /// <summary>
    /// Index of the city whose reward object was last tapped. The value -1 means none, and
    /// rewardBuilding returns null in that case.
    /// </summary>
    public int RewardCityIndex = -1;
    private float fLightCheckTime = 0.03f;

    /// <summary>
    /// WindowLightColor, WindowEmissionColor and LampColor are read from the materials in Start.
    /// CheckLightOnOff puts them back as its night colours.
    /// </summary>
    private Color WindowLightColor;
    private Color WindowEmissionColor;
    private Color LampColor;

    public Control_Skytree Control_SkyTree = null;

    public Camera Banner_Camera = null;
    public Camera Banner_Camera_Full = null;
    /// <summary>
    /// storeTransformCamera and storeCameraSize save the map camera pose and size at the moment the
    /// banner flight starts.
    /// </summary>
    public StoreTransform storeTransformCamera;
    public float storeCameraSize;

    public ParticleSound Particle_FireWorks = null;

    /// <summary>
    /// Ground point under the finger in the previous drag frame. Each drag step is measured against
    /// it.
    /// </summary>
    private Vector3 Prev_Touch_Position;
    public float elapsed;
    public float zoomDirection;
    public bool PrevZooming = false;
    public bool IsHitUI = false;

    private Vector3 lastPanPosition;
    private int panFingerId;
    /// <summary>
    /// The two finger positions from the previous pinch frame. They are compared with the current
    /// positions to get the change in spread.
    /// </summary>
    private Vector2[] lastZoomPositions;

    public Button Button_ZoomIn = null;
    public Button Button_ZoomOut = null;
    public Button Button_Banner_Install = null;
    public RectTransform RectTrans_Banner = null;
    public GameObject Obj_GameLogo = null;
    public float fUItoZ;

    public bool IsUseRenderTexture
    {
        // Snapshot mode is used whenever the user has not chosen high graphics. In that mode the
        // map is shown as a captured image while nothing is moving.
        get
        {
            return !Document.Instance.UserSetting.IsGraphicHigh;
        }
    }
    public void DoKill_CameraTween()
    {
        // Stops tweens whose target is either camera component (the ortho-size tweens) or the
        // follow target's transform. This keeps a new move, zoom or drag from fighting one already
        // running.
        Camera_Map.DOKill();
        Camera_Animation.DOKill();
        Camera_Target.transform.DOKill();
    }
               
    /// <summary>
    /// Map camera states from the previous and current frame. Update compares them to detect any
    /// camera change that needs the live map.
    /// </summary>
    private Data_CameraInfo PrevCameraInfo;
    private Data_CameraInfo CurrentCameraInfo;

    void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError(name + " : duplicate");
        }

        Instance = this;
    }
    public void Change_RenderSpec(bool isHigh)
    {
        // High spec shows the live map and hides the snapshot. Low spec starts a capture, which
        // ends with the live map switched off again.
        if (isHigh)
        {
            ActiveMap.gameObject.SetActive(true);
            Image_Render.gameObject.SetActive(false);
        }
        else
        {
            Refresh_RenderCamera();
        }
    }
    public void MoveToCamera(Vector3 movePos, float fMoveTime, float fZoom = 0)
    {
        Debug.Log("MoveToCamera : " + movePos);

        DoKill_CameraTween();
        // A zoom of 0 or less keeps the current size. Otherwise both cameras tween to the new size
        // over a fixed 0.5 s, independent of fMoveTime.
        if(fZoom > 0)
        {
            Camera_Animation.DOOrthoSize(fZoom, 0.5f);
            Camera_Map.DOOrthoSize(fZoom, 0.5f);
        }
        Camera_Target.transform.DOMove(movePos, fMoveTime).SetEase(Ease.OutCirc);        
    }
    public float SetZoom_Building(Transform target)
    {
        // Uses a default offset of 2 units on x and z from the building.
        return SetZoom_Building(target, new Vector3(2, 0, 2));
    }
    public float SetZoom_Building(Transform target, Vector3 moveOffset, float fZoom = -1)
    {
        DoKill_CameraTween();
        // A non-positive fZoom means "keep the current size". The tweens below then run to the
        // size the camera already has.
        if(fZoom <= 0)
        {
            fZoom = Camera_Map.orthographicSize;
        }
        Camera_Animation.DOOrthoSize(fZoom, 0.5f);
        Camera_Map.DOOrthoSize(fZoom, 0.5f);

        Vector3 targetPosition = target.position + moveOffset;
        // The height is dropped so the follow target stays on the ground plane at y = 0.
        targetPosition.y = 0;

        Vector3 gap = targetPosition - Camera_Target.transform.position;

        float moveTime = 1f;
        // Travel time grows with distance at 40 units per second and is capped at one second. A
        // 20-unit move takes 0.5 s; a 100-unit move takes 1 s. The returned time lets callers wait
        // for arrival.
        moveTime = gap.magnitude / 40f;
        moveTime = Mathf.Min(1f, moveTime);

        Camera_Target.transform.DOMove(targetPosition, moveTime).SetEase(Ease.OutCirc);

        return moveTime;
    }
    public bool IsShowBanner = false;
    public TMPro.TextMeshProUGUI Text_BannerInstall;
    IEnumerator Start()
    {   
        DataCameraRotation = new Data_CameraRotation();

        Button_ZoomIn.gameObject.SetActive(true);
        Button_ZoomOut.gameObject.SetActive(false);

        Obj_GameLogo.transform.localScale = Vector3.one * 0.5f;

        // The sun starts at the device's local time of day.
        DateTime currentTime = System.DateTime.Now;

        SunLight.SetTime(currentTime.Hour, currentTime.Minute, currentTime.Second);

        WindowLightColor = Material_Window.GetColor("_Color");
        WindowEmissionColor = Material_Window.GetColor("_EmissionColor");
        LampColor = Material_Lamp.GetColor("_Color");

        // The view always starts in portrait. The rotation methods later compare against
        // PrevOrientation to decide how to rescale the zoom.
        Orientation = DeviceOrientation.Portrait;
        PrevOrientation = DeviceOrientation.Portrait;

        OrgRect = new Rect(Camera_Map.rect);
        // OrthValue is the screen height times the camera's viewport height, divided by the screen
        // width. It is recomputed below once the portrait strip is set. For 1080x1920 with a 0.25
        // strip, it is 1920*0.25/1080 ≈ 0.444.
        OrthValue = Screen.height * OrgRect.height / Screen.width;

        SunLight.progressTime = false;
        SunLight.timeProgressFactor = 0f;

        // Waits one frame before the screen sizes are read for the layout.
        yield return 0;
        
        // ==========================================
        float w = Screen.width;
        // fSizeYAspect is the share of the screen height that the map strip takes in portrait.
        float h = Screen.height;
        float fSizeYAspect = 0.25f;
        
        float fFullSize = 1f - fSizeYAspect;

        // All three cameras share one viewport: the top quarter of the screen, starting at y 0.75
        // with height 0.25.
        Camera_Map.rect = Camera_Animation.rect = Camera_3DUI.rect = new Rect(0, fFullSize, 1f, fSizeYAspect);
        // The UI below the strip is sized in a 1920-high reference, so 0.75 of it gives 1440
        // units.
        RectTransform_UI.sizeDelta = new Vector2(RectTransform_UI.sizeDelta.x, 1920f * Camera_Map.rect.y);

        fFullSize = 1f - fSizeYAspect;
        if (fFullSize < 0.6f)
        {
            fFullSize = 1f - fSizeYAspect;
        }

        Camera_Map.rect = Camera_Animation.rect = Camera_3DUI.rect = new Rect(0, fFullSize, 1f, fSizeYAspect);

        // The portrait strip is saved as OrgRect. Portrait() animates back to this rectangle.
        OrgRect = new Rect(Camera_Map.rect);
        OrthValue = Screen.height * OrgRect.height / Screen.width;

        Refresh_CityObject();

        yield return 0;

        // Converts the screen height into units of a 1080-wide reference. A 1440x2560 screen gives
        // 1920, and a 1080x2340 screen gives 2340. The UI height then takes the share below the
        // strip.
        float fScaledHeight = h / (w / 1080);
        RectTransform_UI.sizeDelta = new Vector2(RectTransform_UI.sizeDelta.x, fScaledHeight * Camera_Map.rect.y);

        // ==========================================
        SetMoveSize(200, 100);

        // The lamp starts with its day colour; UpdateLight below sets the real state.
        Material_Lamp.color = new Color32(80, 90, 105, 255);

        // ==========================================
        Light[] arrLights = this.gameObject.GetComponentsInChildren<Light>(true);
        // Only point and spot lights are collected. Directional lights such as the sun stay
        // outside the night switching.
        foreach (Light light in arrLights)
        {
            if (light.type == LightType.Point || light.type == LightType.Spot)
            {
                List_Lights.Add(light);
            }
        }

        float fSunAltitude = SunLight.GetSunAltitude();
        isNight = true; // 일단 켜줘
        // The forced update recomputes isNight from the sun altitude and switches all materials
        // and lights at once, whatever value was set just before.
        UpdateLight(true);

        yield return 0;

        // Night music starts only once the game has reached the main menu. The first snapshot is
        // then taken.
        yield return new WaitUntil(() => Manager_Game.Instance.State == eState_Game.MainMenu);
        if (isNight)
        {
            Manager_Sound.Instance.Play_BGM(2);
        }

        Refresh_RenderCamera();
    }

    public void OnClick_BannerInstall()
    {        
        bool isError = false;
        string packageName = "com.quadatro.jigsawmaster";

        // Uses the Android activity's package manager to ask for a launch intent. If the lookup
        // throws or returns null, the store URL from Manager_Game opens instead; otherwise the app
        // is started. All Java objects are disposed afterwards.
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");

        AndroidJavaObject launchIntent = null;
        try
        {
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
        }
        catch (Exception)
        {
            isError = true;
        }

        if (isError || launchIntent == null)
        {
            Application.OpenURL(Manager_Game.Instance.GetUrl_Jigsaw("field_banner"));
        }
        else
        {
            activity.Call("startActivity", launchIntent);
        }

        unityPlayer.Dispose();
        activity.Dispose();
        packageManager.Dispose();
        if (launchIntent != null)
        {
            launchIntent.Dispose();
        }
    }
    public bool IsBannerProcess = false;
    public void Show_Banner()
    {
        // A flight or restore already running makes the click do nothing.
        if (IsBannerProcess)
        {
            return;
        }

        Manager_MainMenu.Instance.Show_VersionCheck(true);
        // The button label depends on whether Manager_Game reports the target app as installed.
        if (Manager_Game.Instance.IsInstalledJigsawPuzzle)
        {
            Text_BannerInstall.text = "Play";
        }
        else
        {
            Text_BannerInstall.text = "Install";
        }
        Button_ZoomIn.gameObject.SetActive(false);
        Button_ZoomOut.gameObject.SetActive(false);

        Obj_GameLogo.gameObject.SetActive(false);
        IsBannerProcess = true;

        storeTransformCamera = Camera_Map.transform.SaveWorld();
        storeCameraSize = Camera_Map.orthographicSize;

        // Set before the flight starts, so Update keeps the live map rendering while the cameras
        // move and input stays blocked.
        IsShowBanner = true;

        Camera camera = Banner_Camera;
        // Portrait flies to Banner_Camera; any other orientation flies to Banner_Camera_Full.
        if (Orientation == DeviceOrientation.Portrait)
        {
            camera = Banner_Camera;
        }
        else
        {
            camera = Banner_Camera_Full;
        }

        seqMap = DG.Tweening.DOTween.Sequence();
        seqAnimation = DG.Tweening.DOTween.Sequence();

        // Both sequences move the camera to the chosen camera's position and size over 0.5 s and
        // rotate over 0.45 s. SetAutoKill(false) keeps them alive so Restore_Banner_Process can
        // play them backwards to the start pose.
        seqAnimation
           .Append(Camera_Animation.transform.DOMove(camera.transform.position, 0.5f).SetEase(Ease.OutSine))
           .Join(Camera_Animation.DOOrthoSize(camera.orthographicSize, 0.5f))
           .Join(Camera_Animation.transform.DORotate(camera.transform.rotation.eulerAngles, 0.45f, RotateMode.Fast).SetEase(Ease.InSine))
           .SetAutoKill(false)
           ;

        seqMap
           .Append(Camera_Map.transform.DOMove(camera.transform.position, 0.5f).SetEase(Ease.OutSine))
           .Join(Camera_Map.DOOrthoSize(camera.orthographicSize, 0.5f))
           .Join(Camera_Map.transform.DORotate(camera.transform.rotation.eulerAngles, 0.45f, RotateMode.Fast).SetEase(Ease.InSine))
           .SetAutoKill(false)
           .OnComplete(()=>
           {   
               // When the map camera arrives, the banner becomes clickable and fades in. Clearing
               // IsBannerProcess lets input and a later restore run again.
               Button_Banner_Install.interactable = true;
               RectTrans_Banner.GetComponent<CanvasGroup>().interactable = true;
               RectTrans_Banner.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
               Debug.Log("IsShowBanner off");
               IsShowBanner = true;
               IsBannerProcess = false;
           })
           ;
        seqMap.PlayForward();
    }

    DG.Tweening.Sequence seqMap;
    DG.Tweening.Sequence seqAnimation;

    public void OnClick_Banner()
    {
        if (IsShowBanner)
        {
            Restore_Banner();
        }else
        {
            Show_Banner();
        }        
    }

    public void Restore_Banner()
    {
        // Ignored while a flight or restore is running, so the two sequences are never reversed
        // halfway through a show.
        if (IsBannerProcess)
        {
            return;
        }

        StartCoroutine(Restore_Banner_Process());
    }

    IEnumerator Restore_Banner_Process()
    {
        IsBannerProcess = true;

        // Reversing the sequences returns both cameras to the pose they had when the flight began.
        seqMap.PlayBackwards();
        seqAnimation.PlayBackwards();

        Button_Banner_Install.interactable = false;
        RectTrans_Banner.GetComponent<CanvasGroup>().interactable = false;
        RectTrans_Banner.GetComponent<CanvasGroup>().DOFade(0f, 0.3f);

        // The 0.6 s wait outlasts the 0.5 s sequences and the 0.3 s fade before the sequences are
        // killed.
        yield return new WaitForSeconds(0.6f);

        seqMap.Kill();
        seqAnimation.Kill();

        // Brings back only the zoom button that matches the current orientation, as the rotation
        // methods do.
        if (Orientation == DeviceOrientation.Portrait)
        {
            Button_ZoomIn.gameObject.SetActive(true);
        }
        else
        {
            Button_ZoomOut.gameObject.SetActive(true);
        }

        Obj_GameLogo.gameObject.SetActive(true);
        Manager_MainMenu.Instance.Show_VersionCheck(false);

        IsShowBanner = false;
        IsBannerProcess = false;
    }

    IEnumerator Show_Banner_Process()
    {
        float fPlayTime = 0;
        // Moves the map camera to Banner_Camera over one second, then waits until about a second
        // of frame time has passed.
        Camera_Map.transform.DOMove(Banner_Camera.transform.position, 1f);
        Camera_Map.DOOrthoSize(Banner_Camera.orthographicSize, 1f);

        while (fPlayTime < 1f)
        {
            fPlayTime += Time.deltaTime;
            yield return 0;
        }
    }

    /// <summary>
    /// With isForceLight the night flag comes from the sun altitude alone (night below 20 or above
    /// 90), and the lamp and window materials and every point and spot light are switched at once.
    /// Without it, the lamp and window materials switch with hysteresis (night below 10, day again
    /// above 10, only checked under 14), and lights change at most one per fLightCheckTime (0.03
    /// s), picked at random, so they fade in and out over many frames.
    /// </summary>
    public void UpdateLight(bool isForceLight = false)
    {
        // Altitude comes from the sun component, so it follows the time set on it by Start,
        // UpdateTime, Show_CompleteBuilding or the R test key.
        float sunAltitude = SunLight.GetSunAltitude();

        // The forced path sets isNight, the lamp and window materials and the lights.
        if(isForceLight)
        {
            // Night is below 20 or above 90 degrees of altitude. For example, 15 gives night and
            // 45 gives day.
            if (sunAltitude > 90 || sunAltitude < 20)
            {
                isNight = true;
            }
            else
            {
                isNight = false;
            }
        }        

        if (isForceLight)
        {            
            if (isNight)
            {
                Material_Lamp.color = new Color32(210, 176, 116, 255);
                Material_Window.SetColor("_Color", new Color32(80, 80, 80, 206));
                Material_Window.EnableKeyword("_EMISSION");
                Material_Window.SetColor("_EmissionColor", new Color32(210, 176, 116, 255));

                foreach (Light light in List_Lights)
                {
                    if (!light.enabled)
                    {
                        light.enabled = true;

                        // Halo has no public component type, so it is fetched by name and switched
                        // through Behaviour.
                        Behaviour halo = (Behaviour)light.GetComponent("Halo");
                        if (halo != null)
                        {
                            halo.enabled = true;
                        }
                    }
                }
            }
            else
            {
                Material_Lamp.color = new Color32(80, 90, 105, 255);
                Material_Window.SetColor("_Color", new Color32(120, 200, 255, 120));
                Material_Window.SetColor("_EmissionColor", new Color32(76, 76, 76, 255));
                Material_Window.DisableKeyword("_EMISSION");

                foreach (Light light in List_Lights)
                {
                    if (light.enabled)
                    {
                        light.enabled = false;
                        Behaviour halo = (Behaviour)light.GetComponent("Halo");
                        if (halo != null)
                        {
                            halo.enabled = false;
                        }
                    }
                }
            }
        }
        else
        {            
            // Above 14 degrees the night flag is left as it is. A lamp state set by a forced
            // update therefore holds through the day.
            if(sunAltitude < 14)
            {
                if (!isNight)
                {
                    // Night starts only once the sun drops below 10. Between 10 and 14 an unlit
                    // town stays unlit. For example, 12 does nothing by day, and 8 turns the night
                    // on.
                    if(sunAltitude < 10)
                    {
                        Material_Lamp.color = new Color32(210, 176, 116, 255);
                        Material_Window.SetColor("_Color", new Color32(80, 80, 80, 206));
                        Material_Window.EnableKeyword("_EMISSION");
                        Material_Window.SetColor("_EmissionColor", new Color32(210, 176, 116, 255));
                        isNight = true;

                        Manager_Sound.Instance.Play_BGM(2);
                    }
                }
                else if (isNight && sunAltitude > 10)
                {                    
                    Material_Lamp.color = new Color32(80, 90, 105, 255);
                    Material_Window.SetColor("_Color", new Color32(120, 200, 255, 120));
                    Material_Window.SetColor("_EmissionColor", new Color32(76, 76, 76, 255));
                    Material_Window.DisableKeyword("_EMISSION");

                    isNight = false;
                    Manager_Sound.Instance.Play_BGM((int)eSound_BGM.InGame);
                }                                
            }
            if (isNight)
            {
                // At most one step is spent per frame. After a slow frame, fLightCheck at 0.05
                // allows one change and leaves 0.02 for the next frame.
                if (fLightCheck > fLightCheckTime)
                {
                    fLightCheck -= fLightCheckTime;

                    int nCheckCount = List_Lights.Count;
                    for (int i = 0; i < nCheckCount; i++)
                    {
                        // Lights are tried in list order, each with a 40% chance. The loop stops
                        // at the first one switched on, so one light changes per step at most.
                        if (!List_Lights[i].enabled && UnityEngine.Random.Range(0, 100) < 40)
                        {
                            List_Lights[i].enabled = true;

                            Behaviour halo = (Behaviour)List_Lights[i].GetComponent("Halo");
                            if (halo != null)
                            {
                                halo.enabled = true;
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                if (fLightCheck > fLightCheckTime)
                {
                    fLightCheck -= fLightCheckTime;

                    int nCheckCount = List_Lights.Count;
                    for (int i = 0; i < nCheckCount; i++)
                    {
                        // Each lit light has a 60% chance of going out, again one per step.
                        if (List_Lights[i].enabled && UnityEngine.Random.Range(0, 100) < 60)
                        {
                            List_Lights[i].enabled = false;

                            Behaviour halo = (Behaviour)List_Lights[i].GetComponent("Halo");
                            if (halo != null)
                            {
                                halo.enabled = false;
                            }
                            break;
                        }
                    }
                }
            }
        }
        
        if (Control_SkyTree != null)
        {
            // The sky tree's lights follow the night flag on every call, forced or not.
            Control_SkyTree.OnOff_Light(isNight);
        }        
    }
        
    private void CheckLightOnOff()
    {
        // Switches at altitude 3 in one go. Night restores the colours read from the materials in
        // Start rather than fixed values, and every light and halo follows at once.
        float sunAltitude = SunLight.GetSunAltitude();
        
        if (sunAltitude < 3)
        {
            Material_Lamp.color = LampColor;
            Material_Window.SetColor("_Color", WindowLightColor);
            Material_Window.EnableKeyword("_EMISSION");
            Material_Window.SetColor("_EmissionColor", WindowEmissionColor);
            isNight = true;
            if (Control_SkyTree != null)
            {
                Control_SkyTree.OnOff_Light(true);
            }
        }
        else
        {
            Material_Lamp.color = new Color32(80, 90, 105, 255);
            Material_Window.SetColor("_Color", new Color32(120, 200, 255, 120));
            Material_Window.SetColor("_EmissionColor", new Color32(76, 76, 76, 255));
            Material_Window.DisableKeyword("_EMISSION");
            isNight = false;
            if (Control_SkyTree != null)
            {
                Control_SkyTree.OnOff_Light(false);
            }
        }

        // OnOff Lights
        if (isNight)
        {
            foreach (Light light in List_Lights)
            {
                if (!light.enabled)
                {
                    light.enabled = true;

                    Behaviour halo = (Behaviour)light.GetComponent("Halo");
                    if (halo != null)
                    {
                        halo.enabled = true;
                    }
                }
            }
        }
        else
        {
            foreach (Light light in List_Lights)
            {
                if (light.enabled)
                {
                    light.enabled = false;
                    Behaviour halo = (Behaviour)light.GetComponent("Halo");
                    if (halo != null)
                    {
                        halo.enabled = false;
                    }
                }
            }
        }
    }

    private void UpdateTime()
    {
        // Matches the sun to the device clock and stops its time from running. The forced lighting
        // update then sets lamps and lights for that time.
        DateTime currentTime = System.DateTime.Now;
        SunLight.SetTime(currentTime.Hour, currentTime.Minute, currentTime.Second);
        SunLight.UpdateLight();
        SunLight.progressTime = false; 

        UpdateLight(true);                
    }
    public void Hide_CompleteBuilding()
    {
        // Turns the map camera back on and hides the whole 3D world root and the live map.
        Camera_Map.gameObject.SetActive(true);
        Obj_Root_World3D.SetActive(false);
        ActiveMap.SetActive(false);
    }

    public void Show_CompleteBuilding(Control_GroupBuilding target)
    {
        // The sun is fixed at 13:00 so the finished building is shown in daylight.
        SunLight.SetTime(13, 0, 0);
        SunLight.progressTime = false;
        SunLight.UpdateLight();

        Debug.Log("Show_CompleteBuilding");

        Obj_Root_World3D.SetActive(true);
        ActiveMap.SetActive(true);

        Particle_FireWorks.transform.position = target.transform.position;
        Particle_FireWorks.Restart();
        
        // Plays the tweens with the id "ButtonCloseBuilding" and logs how many were started.
        Debug.Log("DoPlay Test : " + DG.Tweening.DOTween.PlayForward("ButtonCloseBuilding"));

        // The map camera is off during the show, so only the other cameras draw the scene.
        Camera_Map.gameObject.SetActive(false);

        target.Init();

        // Invoke calls Show_CompleteUI by its name after six seconds. Renaming that method would
        // silently stop the close button from appearing.
        Invoke("Show_CompleteUI", 6f);
    }

    public Button Button_CloseBuilding = null;
    /// <summary>
    /// Invoked by name six seconds into the completion show: shows the button whose click ends the
    /// show (End_CompleteBuidling).
    /// </summary>
    void Show_CompleteUI()
    {
        Button_CloseBuilding.gameObject.SetActive(true);
    }

    public void End_CompleteBuidling()
    {
        // The main camera returns to a solid-colour clear. Map rendering resumes before the stage
        // manager shows its block view and raises the level.
        Camera.main.clearFlags = CameraClearFlags.SolidColor;
        Camera_Map.gameObject.SetActive(true);
        Manager_Stage.Instance.ShowBlock();
        Manager_Stage.Instance.LevelUp();        
    }

    public void SetMoveSize(int x, int y)
    {
        // Each Plane(normal, d) holds the points where dot(normal, p) + d = 0, with the positive
        // side inside. With (200, 100), x runs from -20 to 200 and z from -20 to 100.
        BlockPlanes = new Plane[4];
        BlockPlanes[0] = new Plane(new Vector3(-1, 0, 0), x);
        BlockPlanes[1] = new Plane(new Vector3(1, 0, 0), 20);
        BlockPlanes[2] = new Plane(new Vector3(0, 0, -1), y);
        BlockPlanes[3] = new Plane(new Vector3(0, 0, 1), 20);
    }

    private bool mouseOverViewport()
    {
        // The touch position is turned into viewport coordinates of the main camera and tested
        // against the map camera's rectangle. In portrait, only touches on the top quarter count.
        Vector3 point = Camera.main.ScreenToViewportPoint(Manager_Touch.Instance.Current_Position);
        return Camera_Map.rect.Contains(point);
    }

    private void UpdateInput()
    {
        bool isRender = false;
        // Shows the map camera's world position on a text field every frame.
        Text_CameraWorldPosition.text = string.Format("{0}", Camera_Map.transform.position);

        IsOver = mouseOverViewport();

        if (IsOver)
        {
            // A two-finger drag zooms unless the banner is shown. The first frame only stores the
            // finger positions, so the first measured change is not a jump from stale data.
            if (!IsShowBanner && Manager_Touch.Instance.CurrentTouch == Touch_State.Double_Touch_Drag)
            {
                Vector2[] touchPositions = new Vector2[]
                {
                    Manager_Touch.Instance.List_DataTouches[0].touch.position,
                    Manager_Touch.Instance.List_DataTouches[1].touch.position
                };

                if (!IsZoom)
                {
                    lastZoomPositions = touchPositions;
                    IsZoom = true;
                }else
                {
                    float distance = Vector2.Distance(touchPositions[0], touchPositions[1]);
                    float distanceOld = Vector2.Distance(lastZoomPositions[0], lastZoomPositions[1]);
                    // A growing spread gives a positive offset, and ZoomCamera lowers the size, so
                    // spreading fingers zooms in.
                    float offset = distance - distanceOld;

                    ZoomCamera(offset, ZoomSpeedTouch);
                    lastZoomPositions = touchPositions;
                }
            }
            else
            {
                // Any other touch state ends the pinch, so the next two-finger drag starts fresh.
                IsZoom = false;

                if (Manager_Touch.Instance.CurrentTouch == Touch_State.Double_Touch_OneRelease ||
                    Manager_Touch.Instance.CurrentTouch == Touch_State.Press)
                {
                    PointerEventData pe = new PointerEventData(EventSystem.current);
                    pe.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

                    List<RaycastResult> hits = new List<RaycastResult>();
                    EventSystem.current.RaycastAll(pe, hits);

                    // IsHitUI depends only on whether the currently selected UI object is on layer
                    // 14. When it is, the tap does not reach the world.
                    if(EventSystem.current.currentSelectedGameObject != null)
                    {
                        if(EventSystem.current.currentSelectedGameObject.layer == 14)
                        {
                            IsHitUI = true;
                        }else
                        {
                            IsHitUI = false;
                        }
                    }else
                    {
                        IsHitUI = false;
                    }

                    if (!IsHitUI)
                    {
                        // The pick ray is cast from the animation camera through the touch point,
                        // up to 1000 units.
                        Ray ray = Camera_Animation.ScreenPointToRay(Manager_Touch.Instance.Current_Position);

                        RaycastHit hit;

                        if (Physics.Raycast(ray, out hit, 1000f))
                        {
                            // A "Reward" tag opens the reward flow and a "Banner" tag starts the
                            // banner flight. A hit on the land collider starts a drag from the
                            // ground point and stops any camera tweens.
                            if (hit.collider.tag.Equals("Reward"))
                            {
                                OnClick_Reward3D(hit);
                            }
                            else if (hit.collider.tag.Equals("Banner"))
                            {
                                if (!IsShowBanner)
                                {
                                    OnClick_Banner();
                                }
                            }
                            else if (hit.collider == Collider_Land)
                            {
                                Prev_Touch_Position = hit.point;
                                isMapDrag = true;

                                DoKill_CameraTween();
                            }                            
                        }
                    }                    
                }
                else if (Manager_Touch.Instance.CurrentTouch == Touch_State.Drag && isMapDrag)
                {
                    // Running tweens are stopped on every drag frame, so a late MoveToCamera
                    // cannot pull the target away from the finger.
                    DoKill_CameraTween();

                    Ray ray = Camera_Animation.ScreenPointToRay(Manager_Touch.Instance.Current_Position);
                    RaycastHit hit;

                    // The drag moves the camera by the opposite of the finger's ground movement,
                    // so the ground point under the finger stays under it.
                    // A finger off the land moves nothing.
                    if (Collider_Land.Raycast(ray, out hit, 1000f))
                    {
                        Vector3 travel = -(hit.point - Prev_Touch_Position);

                        Vector3 destinationPoint = Camera_Target.transform.position + travel;

                        // Portrait applies the movement as is. Both landscape sides rotate it by
                        // Rot_Left. Any other orientation value does not move the target.
                        switch (Orientation)
                        {
                            case DeviceOrientation.Portrait:
                                Camera_Target.transform.position += travel;
                                break;
                            case DeviceOrientation.LandscapeLeft:
                                Camera_Target.transform.position += Quaternion.Euler(Rot_Left) * travel;
                                break;
                            case DeviceOrientation.LandscapeRight:
                                Camera_Target.transform.position += Quaternion.Euler(Rot_Left) * travel;
                                break;
                        }
                        // The clamps work on local position and reset the height to 0 whenever a
                        // bound is hit.
                        if (Camera_Target.transform.localPosition.x < WorldMin.X)
                        {
                            Camera_Target.transform.localPosition = new Vector3(WorldMin.X, 0, Camera_Target.transform.localPosition.z);
                        }
                        if (Camera_Target.transform.localPosition.x > WorldMax.X)
                        {
                            Debug.Log("Max out");
                            Camera_Target.transform.localPosition = new Vector3(WorldMax.X, 0, Camera_Target.transform.localPosition.z);
                        }

                        if (Camera_Target.transform.localPosition.z < WorldMin.Y)
                        {
                            Camera_Target.transform.localPosition = new Vector3(Camera_Target.transform.localPosition.x, 0, WorldMin.Y);
                        }
                        if (Camera_Target.transform.localPosition.z > WorldMax.Y)
                        {
                            Camera_Target.transform.localPosition = new Vector3(Camera_Target.transform.localPosition.x, 0, WorldMax.Y);
                        }

                        // Re-picks the ground point under the same screen position after the move.
                        // The next frame then measures only new finger movement, not the camera's
                        // own shift.
                        ray = Camera_Animation.ScreenPointToRay(Manager_Touch.Instance.Current_Position);
                        
                        if (Collider_Land.Raycast(ray, out hit, 1000f))
                        {
                            Prev_Touch_Position = hit.point;
                        }
                    }
                }
            }
        }                
                
        if (isMapDrag)
        {
            // Releasing ends the drag and asks for a new snapshot of the final view.
            if (Manager_Touch.Instance.CurrentTouch == Touch_State.Release ||
                Manager_Touch.Instance.CurrentTouch == Touch_State.None)
            {
                isRender = true;               
                isMapDrag = false;
            }
        }

        if(isRender)
        {
            Refresh_RenderCamera();
        }
        
        // Stores this frame's pinch state for the check in Update.
        PrevZooming = IsZoom;
    }

    public void OnClick_Reward3D(RaycastHit hit)
    {
        // The city index is read from the end of the parent object's name; the log prints its last
        // two characters.
        Debug.Log("Reward City : " + hit.collider.transform.parent.name.Substring(hit.collider.transform.parent.name.Length - 2));
        RewardCityIndex = hit.collider.transform.parent.name.LastSubStringToInt(2);
        
        // The reward with index 1000 in city 0 is granted without a video. It is recorded in the
        // saved list of rewarded buildings for city 0, and the city and menu list are refreshed.
        if (RewardCityIndex == 0 && rewardBuilding.Index == 1000)
        {
            Manager_Popup.CreatePopup_RewardBuilding(rewardBuilding.PopupType, rewardBuilding.Show_GettedEffect);

            Document.Instance.UserData.List_ClearCitys[0].List_GetRewardedBuildings.Add(rewardBuilding.Index);
            List_CityObjects[RewardCityIndex].Refresh_RewardBuilding();
            Manager_MainMenu.Instance.Refresh_List();
            return;
        }
        
        // Every other reward asks before showing a reward video. Only a yes answer continues, in
        // OnYes_ShowRewardVideo.
        Manager_Popup.CreatePopup_YesNo("Reward", "Watch the reward video and receive special objects?", OnYes_ShowRewardVideo, null);
    }

    public bool IsShowBuildingInfo
    {
        get
        {
            // True as soon as any info icon shows its text. Update then keeps the live map
            // rendering.
            for (int i = 0; i < List_ButtonBuildingInfo.Count; i++)
            {
                if (List_ButtonBuildingInfo[i].isShowText)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public Control_RewardBuilding questRewardBuilding;
    public Control_RewardBuilding FindRewardBuilding(int nID)
    {
        questRewardBuilding = null;

        // nID packs city and building as city*10000 + building. For example, 10025 gives city 1
        // and building 25. The result is also kept in questRewardBuilding and is null when no
        // index matches.
        int cityIndex = nID / 10000;
        int buildingIndex = nID % 10000;

        for (int i = 0; i < List_CityObjects[cityIndex].List_RewardBuildings.Count; i++)
        {
            if (List_CityObjects[cityIndex].List_RewardBuildings[i].Index == buildingIndex)
            {
                questRewardBuilding = List_CityObjects[cityIndex].List_RewardBuildings[i];
                break;
            }
        }
        return questRewardBuilding;
    }

    public void Release()
    {
        
    }

    public void Release_BuildingInfo(Control_GroupBuilding building)
    {
        // Destroys and removes only the first icon that targets this building.
        for(int i = 0; i < List_ButtonBuildingInfo.Count; i++)
        {
            if(List_ButtonBuildingInfo[i].targetBuilding == building)
            {
                Destroy(List_ButtonBuildingInfo[i].gameObject);
                List_ButtonBuildingInfo.RemoveAt(i);
                return;
            }
        }
    }

    public ControlUI_Follow_Object Last_NewBuilding = null;
    public ControlUI_Follow_Object Add_NewBuilding(Control_Building building)
    {
        Debug.LogWarning("Add new Building! : " + building);
        // Icons for new buildings are not added to List_ButtonBuildingInfo. Only the latest one is
        // kept in Last_NewBuilding.
        ControlUI_Follow_Object newBuilding = Instantiate(Prefab_NewBuilding, Root_NewIcon.transform);

        // Anything that is not a group building gets the reward "new" sprite.
        if(!(building is Control_GroupBuilding))
        {
            newBuilding.TargetImage.sprite = newBuilding.Sprite_RewardNew;
        }

        newBuilding.gameObject.SetActive(true);

        newBuilding.Set_BuildingInfo_Target(building);

        // Refresh_CityObject moves the camera to this building once and then clears the reference.
        Last_NewBuilding = newBuilding;

        return newBuilding;
    }

    public ControlUI_Follow_Object Add_BuildingInfo(Control_GroupBuilding building)
    {
        ControlUI_Follow_Object newBuilding = Instantiate(Prefab_BuildingInfo, Root_InfoIcon.transform);
        
        // Tracked in the list so IsShowBuildingInfo and Release_BuildingInfo can find it.
        List_ButtonBuildingInfo.Add(newBuilding);
        newBuilding.gameObject.SetActive(true);

        newBuilding.Set_BuildingInfo_Target(building);        

        return newBuilding;
    }

    public void Refresh_RewardBuilding()
    {
        // Asks every city to refresh its reward buildings.
        for (int i = 0; i < List_CityObjects.Count; i++)
        {
            List_CityObjects[i].Refresh_RewardBuilding();
        }
    }
    void OnYes_ShowRewardVideo()
    {
        // When the ad component cannot show a video, a popup says it is not ready. Otherwise
        // OnComplete_RewardVideo runs when the video completes.
        if (!Admob.Instance.Show_RewardVideo(OnComplete_RewardVideo))
        {
            Debug.Log("show rewardvideo fail");
            Manager_Popup.CreatePopup_OK("Sorry", "Not yet ready to video", null);
        }
    }

    public Control_RewardBuilding rewardBuilding
    {
        get
        {
            // Returns null before any reward has been tapped; otherwise the current reward
            // building of that city.
            if (RewardCityIndex == -1)
            {
                return null;
            }

            return List_CityObjects[RewardCityIndex].Current_RewardBuilding;
        }
    }

    public void GetRewardBuilding_FromQuest(int nRewardID)
    {
        Debug.LogWarning("RewardIndex : " + nRewardID);
        // Zooms to the found building, shows the popup and records the building under its own
        // city. It then refreshes that city and the menu list.
        Control_RewardBuilding questBuilding = FindRewardBuilding(nRewardID);
        if (questBuilding != null)
        {
            Instance.SetZoom_Building(questBuilding.transform);
            Manager_Popup.CreatePopup_RewardBuilding(questBuilding.PopupType, questBuilding.Show_GettedEffect);

            Document.Instance.UserData.List_ClearCitys[questBuilding.Parents.CityIndex].List_GetRewardedBuildings.Add(questBuilding.Index);
            List_CityObjects[questBuilding.Parents.CityIndex].Refresh();
            Manager_MainMenu.Instance.Refresh_List();
        }
        else
        {
            Debug.LogError("quest building not found");
        }
    }

    void OnComplete_RewardVideo()
    {        
        // Logs the reward through Document for the tapped city and building, then shows the popup
        // and refreshes that city and the menu list.
        Document.Instance.SetLog_RewardVideo_Building(rewardBuilding.Parents.CityIndex, rewardBuilding.Index);
        Manager_Popup.CreatePopup_RewardBuilding(rewardBuilding.PopupType, rewardBuilding.Show_GettedEffect);       
        
        List_CityObjects[RewardCityIndex].Refresh();
        Manager_MainMenu.Instance.Refresh_List();
    }

    void Update()
    {
        // Outside the main menu, none of the lighting, capture or input below runs.
        if (Manager_Game.Instance.State != eState_Game.MainMenu)
        {
            return;
        }

        // On the first frame the previous camera state equals the current one, so nothing counts
        // as a change yet.
        if(PrevCameraInfo == null)
        {
            PrevCameraInfo = new Data_CameraInfo(Camera_Map);
        }
        CurrentCameraInfo = new Data_CameraInfo(Camera_Map);

        fLightCheck += Time.deltaTime;
        if (Manager_Game.Instance.State != eState_Game.MainMenu)
        {
            return;
        }
         // The R key sets a random hour and forces the lighting, for testing. Otherwise the
         // gradual light update runs.
         if (Input.GetKeyDown(KeyCode.R))
        {
            int randHour = UnityEngine.Random.Range(0, 24);
            Debug.LogWarning("randHour : " + randHour);
            SunLight.SetTime(randHour, 0, 0);
            SunLight.UpdateLight();
            SunLight.progressTime = false;
            Debug.Log("SunLight.GetSunAltitude () : " + SunLight.GetSunAltitude());

            UpdateLight(true);
        }
        else
        {            
            UpdateLight(false);
        }

        if (IsUseRenderTexture)
        {
            // Any camera change, banner, drag, pinch start, rotation or shown info text keeps the
            // live map on. Once a frame passes with none of these, the next branch captures a new
            // snapshot.
            if (!PrevCameraInfo.Equals(CurrentCameraInfo) || IsShowBanner || isMapDrag ||
                ((!PrevZooming && IsZoom) || IsRotating || IsShowBanner || IsShowBuildingInfo))
            {
                ActiveMap.gameObject.SetActive(true);
                Image_Render.gameObject.SetActive(false);

                PrevCameraInfo = CurrentCameraInfo;
            }
            else if (ActiveMap.gameObject.activeSelf && !IsRenderProcess)
            {
                Refresh_RenderCamera();
            }            
        }

        // A popup, a banner flight or a rotation blocks all map input for the frame.
        if (Manager_Popup.Instance.IsShowPopup)
        {
            return;
        }

        if (IsBannerProcess)
        {
            return;
        }

        if (IsRotating)
        {
            return;
        }

        UpdateInput();
    }

    public void Refresh_RenderCamera()
    {
        // The flag is set before the coroutine starts, so repeated calls in one frame start only
        // one capture.
        if (IsUseRenderTexture && !IsRenderProcess)
        {
            IsRenderProcess = true;
            StartCoroutine(GetRTPixels_Process3());
        }
    }
    public void OnChange_RenderType(UnityEngine.UI.Text text)
    {
        // Cycles through 0, 1, 2 and 3 and shows the value on the given text.
        RenderTextureType = (RenderTextureType + 1) % 4;
        text.text = "Render : " + RenderTextureType;
    }

    bool IsRenderProcess = false;
    /// <summary>
    /// Created at screen size with a 24-bit depth buffer the first time a capture needs it, then
    /// reused by later captures.
    /// </summary>
    public RenderTexture RenderTexture = null;
    IEnumerator GetRTPixels_Process4()
    {
        IsRenderProcess = true;
        yield return 0;
        
        // 목표하는 타켓 텍스쳐로 Render 실행
        yield return new WaitForEndOfFrame();
        RenderTexture currentActiveRT = RenderTexture.active;
        // Renders the map camera into the shared render texture and copies the whole texture. The
        // full uvRect shows all of it.
        if (RenderTexture == null)
        {
            Debug.Log("RenderTexture is null");
            RenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        }
        
        Camera_Map.targetTexture = RenderTexture;        
        Texture2D tex = new Texture2D(RenderTexture.width, RenderTexture.height, TextureFormat.RGB565, false);
        
        RenderTexture.active = Camera_Map.targetTexture;
        Camera_Map.Render(); // 카메라 Render가 완료되어야 Camrea.Targetexture->RenderTexture.active에 결과가 그림
        
        int nY = Screen.height - Camera_Map.targetTexture.height;
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);

        Debug.Log("Texture Size : " + tex.width + " x " + tex.height);
        Image_Render.uvRect = new Rect(0f, 0f, 1f, 1f);

        RenderTexture.active = currentActiveRT;
        Camera_Map.targetTexture = null;

        tex.Apply();
        yield return 0;

        if (Image_Render.texture != null)
        {
            DestroyImmediate(Image_Render.texture);
        }
        
        Image_Render.texture = tex;
        Image_Render.gameObject.SetActive(true);
        ActiveMap.gameObject.SetActive(false);

        IsRenderProcess = false;        
    }

    IEnumerator GetRTPixels_Process3()
    {
        // The live map must be on and the snapshot off when the frame ends. The loop waits frames
        // until both states hold, in case something flips them meanwhile.
        Image_Render.gameObject.SetActive(false);
        ActiveMap.gameObject.SetActive(true);

        yield return new WaitForEndOfFrame();

        while(Image_Render.gameObject.activeSelf || !ActiveMap.gameObject.activeSelf)
        {
            Image_Render.gameObject.SetActive(false);
            ActiveMap.gameObject.SetActive(true);

            yield return new WaitForEndOfFrame();
        }

        // 목표하는 타켓 텍스쳐로 Render 실행
        RenderTexture currentActiveRT = RenderTexture.active;
        // Camera.Render draws into the target texture. ReadPixels then copies from the active
        // render texture, so both must point at the same texture for the read.
        if (RenderTexture == null)
        {
            RenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        }

        Camera_Map.targetTexture = RenderTexture;
        Texture2D tex = new Texture2D(RenderTexture.width, RenderTexture.height, TextureFormat.RGB565, false);
        
        RenderTexture.active = Camera_Map.targetTexture;
        Camera_Map.Render(); // 카메라 Render가 완료되어야 Camrea.Targetexture->RenderTexture.active에 결과가 그림

        int nY = Screen.height - Camera_Map.targetTexture.height;
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);

        // The camera draws only into its viewport rectangle of the full-size texture. Using that
        // rectangle as uvRect crops the image to it; the portrait strip shows the top quarter.
        Image_Render.uvRect = Camera_Map.rect;

        // Restores the previous active texture and clears the camera target so the camera draws to
        // the screen again.
        RenderTexture.active = currentActiveRT;
        Camera_Map.targetTexture = null;

        tex.Apply();
        yield return 0;

        // The old snapshot is destroyed only after a frame and just before the swap, so the image
        // never points at a freed texture.
        if (Image_Render.texture != null)
        {
            DestroyImmediate(Image_Render.texture);
        }

        Image_Render.texture = tex;
        Image_Render.gameObject.SetActive(true);
        ActiveMap.gameObject.SetActive(false);

        // Clearing the flag allows the next Refresh_RenderCamera to start a capture.
        IsRenderProcess = false;
    }

    IEnumerator GetRTPixels_Process2()
    {
        IsRenderProcess = true;
        yield return 0;

        // 목표하는 타켓 텍스쳐로 Render 실행
        yield return new WaitForEndOfFrame();
        RenderTexture currentActiveRT = RenderTexture.active;
        if (RenderTexture == null)
        {
            Debug.Log("RenderTexture is null");
            RenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
        }

        Camera_Map.targetTexture = RenderTexture;
        // Reads a texture the size of the camera's pixel area, starting nY rows up in the render
        // texture.
        Texture2D tex = new Texture2D(Camera_Map.pixelWidth, Camera_Map.pixelHeight, TextureFormat.RGB565, false);

        RenderTexture.active = Camera_Map.targetTexture;
        Camera_Map.Render(); // 카메라 Render가 완료되어야 Camrea.Targetexture->RenderTexture.active에 결과가 그림

        int nY = Screen.height - Camera_Map.targetTexture.height;
        tex.ReadPixels(new Rect(0, nY, tex.width, tex.height), 0, 0);

        Debug.Log("Texture Size : " + tex.width + " x " + tex.height);
        RenderTexture.active = currentActiveRT;
        Camera_Map.targetTexture = null;

        tex.Apply();
        yield return 0;

        if (Image_Render.texture != null)
        {
            DestroyImmediate(Image_Render.texture);
        }

        Image_Render.texture = tex;
        Image_Render.gameObject.SetActive(true);
        ActiveMap.gameObject.SetActive(false);

        IsRenderProcess = false;
    }

    IEnumerator GetRTPixels_Process()
    {
        IsRenderProcess = true;
        ActiveMap.gameObject.SetActive(true);
        Image_Render.gameObject.SetActive(false);

        FrameRender_Count = 0;
        // Waits 60 frames with the live map on, then reads the camera-sized strip at the top of
        // the screen. Texture rows count from the bottom, hence the Screen.height - height offset.
        while (FrameRender_Count < 60)
        {
            FrameRender_Count++;
            yield return 0;
        }

        // The animation camera is off for the read and switched on again after the swap.
        Camera_Animation.enabled = false;
        yield return new WaitForEndOfFrame();
        
        Texture2D tex = new Texture2D(Camera_Map.pixelWidth, Camera_Map.pixelHeight, TextureFormat.RGB24, false);
                        
        tex.ReadPixels(new Rect(0, Screen.height - tex.height, tex.width, tex.height), 0, 0);
        tex.Apply();
               
        if (Image_Render.texture != null)
        {
            DestroyImmediate(Image_Render.texture);
        }

        Image_Render.texture = tex;

        Image_Render.gameObject.SetActive(true);
        ActiveMap.gameObject.SetActive(false);

        Camera_Animation.enabled = true;

        IsRenderProcess = false;
    }

    public RectTransform RectTransform_WorldUI = null;

    public RotatedNodeFillParent Rect_Fill;
    public RectTransform RectTransform_CanvasUI;

    private void ZoomCamera(float offset, float speed)
    {
        // A zero change leaves the size untouched.
        if (offset == 0)
        {
            return;
        }

        // The new size is the current one minus offset*speed, kept within ZoomBounds. Size 20 with
        // offset 30 and speed 0.1 gives 17, and offset -300 gives 40. Both cameras get the same
        // size.
        float zoom = Mathf.Clamp(Camera_Map.orthographicSize - offset * speed, ZoomBounds[0], ZoomBounds[1]);
        Camera_Map.orthographicSize = zoom;
        Camera_Animation.orthographicSize = zoom;
    }

    /// <summary>
    /// OrgRect is the portrait strip, OrthValue the ratio between portrait and landscape sizes, and
    /// ProgressAccel the speed of the rotation. An accel of 4 makes the rotation last about a
    /// quarter second.
    /// </summary>
    public Rect OrgRect = new Rect();
    public float ProgressTime = 0f;
    public float ProgressAccel = 4f;
    public float OrthValue = 0;

    public DeviceOrientation PrevOrientation;
    public DeviceOrientation Orientation;

    /// <summary>
    /// Filled by Rotation_Left, Rotation_Right and Portrait with start and end values, then read by
    /// CameraTo.
    /// </summary>
    public Data_CameraRotation DataCameraRotation = null;
    IEnumerator CameraTo()
    {
        ActiveMap.gameObject.SetActive(true);
        Image_Render.gameObject.SetActive(false);

        DoKill_CameraTween();

        // IsRotating blocks input in Update and forces the live map until the animation ends. The
        // raised depths keep these cameras drawn in front during it.
        IsRotating = true;
        ProgressTime = 0f;

        Camera_Map.depth = 30;
        Camera_Animation.depth = 31;
        Camera_3DUI.depth = 32;

        if (Orientation == DeviceOrientation.Portrait)
        {
            Rect_Fill.Portrait();
        }
        
        // Viewport, size, camera rotation and world UI roll are interpolated together from 0 to 1.
        // All three cameras stay in one pose.
        while (ProgressTime < 1f)
        {
            Camera_Map.orthographicSize = Camera_Animation.orthographicSize = Mathf.Lerp(DataCameraRotation.fromOrth, DataCameraRotation.toOrth, ProgressTime);
            Camera_Map.rect = Camera_Animation.rect = Camera_3DUI.rect = Util.Rect.Lerp(DataCameraRotation.fromRect, DataCameraRotation.toRect, ProgressTime);

            Camera_Map.transform.localRotation = Camera_Animation.transform.localRotation = Camera_3DUI.transform.localRotation = Quaternion.Lerp(DataCameraRotation.fromRot, DataCameraRotation.toRot, ProgressTime);
            RectTransform_WorldUI.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(0f, 0f, DataCameraRotation.fromUIz), Quaternion.Euler(0f, 0f, DataCameraRotation.toUIz), ProgressTime);

            if (Orientation == DeviceOrientation.Portrait)
            {
                Rect_Fill.Portrait();
            }
            else
            {
                Rect_Fill.RotateUpdate();
            }

            ProgressTime += Time.deltaTime * ProgressAccel;
            yield return 0;
        }
        
        // The last step usually stops short of 1, so every value is set to its end state here. The
        // rect transforms are forced to update so layouts use the final rotation.
        RectTransform_WorldUI.transform.localRotation = Quaternion.Euler(0f, 0f, DataCameraRotation.toUIz);
        RectTransform_WorldUI.ForceUpdateRectTransforms();
        Button_ZoomOut.GetComponent<RectTransform>().ForceUpdateRectTransforms();
        Button_ZoomIn.GetComponent<RectTransform>().ForceUpdateRectTransforms();
        Obj_GameLogo.GetComponent<RectTransform>().ForceUpdateRectTransforms();

        Camera_Map.orthographicSize = Camera_Animation.orthographicSize = DataCameraRotation.toOrth;
        Camera_Map.rect = Camera_Animation.rect = Camera_3DUI.rect = DataCameraRotation.toRect;

        Camera_Map.transform.localRotation = Camera_Animation.transform.localRotation = Camera_3DUI.transform.localRotation = DataCameraRotation.toRot;
        yield return 0;

        // A frame later the fill rectangle is laid out again for the final pose.
        if (Orientation == DeviceOrientation.Portrait)
        {
            Rect_Fill.Portrait();
        }
        else
        {
            Rect_Fill.RotateUpdate();
        }

        // Depths return to 10, 11 and 12 only after a rotation to portrait.
        if (Orientation == DeviceOrientation.Portrait)
        {
            Camera_Map.depth = 10f;
            Camera_Animation.depth = 11f;
            Camera_3DUI.depth = 12f;
        }
        Refresh_RenderCamera();
        IsRotating = false;
    }

    /// <summary>
    /// The number of open cities last applied here. A different saved value means a city was just
    /// opened.
    /// </summary>
    public int MaxOpenCity = 0;
    public void Refresh_CityObject()
    {
        // Every city refreshes its state before the bounds and camera are set.
        for (int i = 0; i < List_CityObjects.Count; i++)
        {
            List_CityObjects[i].Refresh();
        }

        // prevWorldMax holds the old bounds before the switch.
        Point prevWorldMax = new Point(WorldMax);

        // Sets the drag bounds for the number of open cities; any other value keeps the previous
        // bounds.
        switch (Document.Instance.UserData.MaxOpenCity)
        {
            case 0:
                WorldMax = new Point(50, 50);
                break;
            case 1:
                WorldMax = new Point(150, 50);
                break;
            case 2:
                WorldMax = new Point(10, 10);
                break;
            case 3:
                WorldMax = new Point(10, 10);                
                break;
        }

        // A change to one open city flies the camera over 3 s at size 40 to a fixed point.
        // Otherwise a pending new building pulls the camera next to it in 1 s without zooming.
        if(Document.Instance.UserData.MaxOpenCity != MaxOpenCity)
        {
            if(Document.Instance.UserData.MaxOpenCity == 1)
            {
                MoveToCamera(new Vector3(-19915, 0, 18), 3f, 40); // 일본쪽
            }

            MaxOpenCity = Document.Instance.UserData.MaxOpenCity;
        }else if(Last_NewBuilding != null)
        {
            MoveToCamera(new Vector3(Last_NewBuilding.targetBuilding.transform.position.x + 2, 0, Last_NewBuilding.targetBuilding.transform.position.z + 2), 1f, 0f);
            Last_NewBuilding = null;
        }

        // Ends with a capture so the snapshot shows the refreshed cities.
        Refresh_RenderCamera();
    }

    public void OnClick_MapZoomIn()
    {
        // The button toggles between portrait and the left landscape view.
        if (Orientation != DeviceOrientation.Portrait)
        {
            OnScreenRotationEvent(DeviceOrientation.Portrait);
        }
        else
        {
            OnScreenRotationEvent(DeviceOrientation.LandscapeLeft);
        }
    }

    public void Rotation_Left()
    {
        // Popups switch to the full 3D camera setup, the zoom buttons swap, and the logo grows to
        // full size.
        Manager_Popup.Instance.Set_Camera_Full3D(DeviceOrientation.LandscapeLeft);

        Button_ZoomIn.gameObject.SetActive(false);
        Button_ZoomOut.gameObject.SetActive(true);

        Obj_GameLogo.transform.localScale = Vector3.one;

        float orthoSize = Camera_Map.orthographicSize;
        // Coming from portrait, the size is divided by OrthValue, and Portrait() multiplies it
        // back. With OrthValue 0.444, size 10 becomes 22.5 and later returns to 10. From the other
        // landscape side, the size stays.
        if (PrevOrientation == DeviceOrientation.Portrait)
        {
            orthoSize = Camera_Map.orthographicSize / OrthValue;
        }

        DataCameraRotation.fromRect = new Rect(Camera_Map.rect);
        DataCameraRotation.toRect = new Rect(0f, 0f, 1f, 1f);
        DataCameraRotation.fromRot = Camera_Map.transform.rotation;
        // The target is the full screen with the camera rolled 90 degrees and the world UI turned
        // -90.
        DataCameraRotation.toRot = Quaternion.Euler(30, 45, 90);

        DataCameraRotation.fromOrth = Camera_Map.orthographicSize;
        DataCameraRotation.toOrth = orthoSize;

        DataCameraRotation.fromUIsizeDelta = RectTransform_WorldUI.sizeDelta;
        DataCameraRotation.toUIsizeDelta = new Vector2(RectTransform_WorldUI.sizeDelta.y, RectTransform_WorldUI.sizeDelta.x);
        DataCameraRotation.fromUIz = RectTransform_WorldUI.localRotation.eulerAngles.z;

        DataCameraRotation.toUIz = -90f;
        cameraRotationCoroutine = StartCoroutine(CameraTo());

        // Recorded after the animation starts; the next rotation reads it to decide how to
        // rescale.
        PrevOrientation = DeviceOrientation.LandscapeLeft;
    }

    Coroutine cameraRotationCoroutine;
    public void Rotation_Right()
    {
        Manager_Popup.Instance.Set_Camera_Full3D(DeviceOrientation.LandscapeRight);

        Button_ZoomIn.gameObject.SetActive(false);
        Button_ZoomOut.gameObject.SetActive(true);

        Obj_GameLogo.transform.localScale = Vector3.one;
        
        float orthoSize = Camera_Map.orthographicSize;
        if (PrevOrientation == DeviceOrientation.Portrait)
        {
            orthoSize = Camera_Map.orthographicSize / OrthValue;
        }

        DataCameraRotation.fromRect = new Rect(Camera_Map.rect);
        DataCameraRotation.toRect = new Rect(0f, 0f, 1f, 1f);
        DataCameraRotation.fromRot = Camera_Map.transform.rotation;
        // Mirror of Rotation_Left: the camera rolls -90 and the world UI +90.
        DataCameraRotation.toRot = Quaternion.Euler(30, 45, -90);
        DataCameraRotation.fromOrth = Camera_Map.orthographicSize;
        
        DataCameraRotation.fromUIsizeDelta = RectTransform_WorldUI.sizeDelta;
        DataCameraRotation.toUIsizeDelta = new Vector2(RectTransform_WorldUI.sizeDelta.y, RectTransform_WorldUI.sizeDelta.x);
        DataCameraRotation.fromUIz = RectTransform_WorldUI.localRotation.eulerAngles.z;

        DataCameraRotation.toOrth = orthoSize;
        DataCameraRotation.toUIz = 90f;
        cameraRotationCoroutine = StartCoroutine(CameraTo());

        PrevOrientation = DeviceOrientation.LandscapeRight;
    }

    public void Portrait()
    {
        // Popups go back to the UI camera, the zoom-in button returns, and the logo is halved.
        Manager_Popup.Instance.Set_Camera_UI();

        Button_ZoomIn.gameObject.SetActive(true);
        Button_ZoomOut.gameObject.SetActive(false);

        Obj_GameLogo.transform.localScale = Vector3.one * 0.5f;

        float orthoSize = Camera_Map.orthographicSize;
        if(PrevOrientation != DeviceOrientation.Portrait)
        {
            // Leaving landscape multiplies by OrthValue, undoing the division done when entering
            // it.
            orthoSize = Camera_Map.orthographicSize * OrthValue;
        }

        DataCameraRotation.fromRect = new Rect(Camera_Map.rect);
        // Returns to the strip saved in Start with no roll on the cameras or the world UI.
        DataCameraRotation.toRect = OrgRect;
        DataCameraRotation.fromRot = Camera_Map.transform.rotation;
        DataCameraRotation.toRot = Quaternion.Euler(30, 45, 0);
        DataCameraRotation.fromOrth = Camera_Map.orthographicSize;
        DataCameraRotation.toOrth = orthoSize;

        DataCameraRotation.fromUIsizeDelta = RectTransform_WorldUI.sizeDelta;
        DataCameraRotation.toUIsizeDelta = new Vector2(RectTransform_WorldUI.sizeDelta.y, RectTransform_WorldUI.sizeDelta.x);
        DataCameraRotation.fromUIz = RectTransform_WorldUI.localRotation.eulerAngles.z;

        DataCameraRotation.toUIz = 0f;
        cameraRotationCoroutine = StartCoroutine(CameraTo());

        PrevOrientation = DeviceOrientation.Portrait;
    }

    public bool IsRotating = false;


    public void OnScreenRotationEvent(DeviceOrientation orientation)
    {
        // Ignored outside the main menu or while this object is inactive.
        if (Manager_Game.Instance.State == eState_Game.MainMenu)
        {
            if (!this.gameObject.activeSelf)
            {
                return;
            }

            Debug.Log("OnScreenRotationEvent : " + orientation);
            Orientation = orientation;

            if (IsRotating)
            {
                // Only the rotation is stopped; a running capture or banner restore goes on.
                StopCoroutine(cameraRotationCoroutine);
                // An unfinished rotation is stopped and its end values are applied. The new
                // animation then starts from a settled pose.
                Camera_Map.orthographicSize = Camera_Animation.orthographicSize = DataCameraRotation.toOrth;
                Camera_Map.transform.rotation = Camera_Animation.transform.rotation = Camera_3DUI.transform.rotation = DataCameraRotation.toRot;
                Camera_Map.rect = Camera_Animation.rect = Camera_3DUI.rect = DataCameraRotation.toRect;
            }

            // Any orientation other than the two landscape sides is treated as portrait.
            if (orientation == DeviceOrientation.LandscapeLeft)
            {
                Rotation_Left();
            }
            else if (orientation == DeviceOrientation.LandscapeRight)
            {
                Rotation_Right();
            }
            else
            {
                Portrait();
            }
        }
    }
    public void Hide()
    {
        Release();
        // Hides the whole 3D world root.
        Obj_Root_World3D.SetActive(false);
    }
    public void Show()
    {
        // Shows the world, refreshes the cities and bounds, matches the sun to the device clock,
        // then takes a new snapshot.
        Obj_Root_World3D.SetActive(true);
        Refresh_CityObject();

        UpdateTime();

        Refresh_RenderCamera();
    }

    public void OnClick_Test_AllStart()
    {
        // Test toggles flip their flag and refresh all cities.
        Is_Test_AllStart = !Is_Test_AllStart;
        Refresh_CityObject();
    }

    public void OnClick_Test_AllEnd()
    {
        Is_Test_AllEnd = !Is_Test_AllEnd;
        Refresh_CityObject();
    }

    public void OnClick_Test_Japan()
    {
        // Shows or hides the city at index 1.
        List_CityObjects[1].gameObject.SetActive(!List_CityObjects[1].gameObject.activeSelf);
    }

    public void OnClick_Test_Time()
    {
        // Starts or stops the sun's own time progression.
        SunLight.progressTime = !SunLight.progressTime;
    }
}
