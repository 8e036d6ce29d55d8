/*
 * Keeps one scene-wide stack of popups on the UI canvas. Static CreatePopup_* helpers pick an
 * entry of List_PrefabPopup by a fixed index. They clone the OK and Yes/No entries under
 * Root_Popup and reuse the listed object itself for the other kinds, then hand it to AddPopup and
 * call Init with texts and callbacks. AddPopup animates the popup in, pushes it onto List_Popup
 * and shows Button_Block, whose click closes the newest popup through ReleaseLast. Release pops an
 * entry, and once the stack is empty it hides the blocker and turns the main-menu native ad
 * colliders back on.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Manager_Popup : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every static helper reaches the lists and the block button through it, so it
    /// must exist before any popup is created.
    /// </summary>
    public static Manager_Popup Instance = null;

    public Canvas Canvas_Root;
    public Camera Camera_Game;
    public Camera Camera_UI;
    public Camera Camera_3DUI;

    public RectTransform Rect_PopupRoot;
    public Button Button_Block;
    public Transform Root_Popup;

    /// <summary>
    /// Open popups in the order they were added; the last entry is the one ReleaseLast closes.
    /// </summary>
    public List<Control_Popup> List_Popup       = new List<Control_Popup>();
    /// <summary>
    /// Used by position: 0 OK, 1 Yes/No, 2 exit, 3 hint reward, 4 building reward, 5 new city.
    /// </summary>
    public List<Control_Popup> List_PrefabPopup = new List<Control_Popup>();

    /// <summary>
    /// Indexed by the int value of ePopup_Reward_Type in CreatePopup_RewardBuilding.
    /// </summary>
    public List<GameObject> List_RewardObjects = new List<GameObject>();

    public bool IsShowPopup;

    public Transform Transform_RewardPosition;

    private void Awake()
    {
        // A second instance only logs an error; the assignment below still runs, so the manager
        // that ran Awake last becomes Instance.
        if (Instance != null)
        {
            Debug.LogError(name + " duplicate");
        }

        Instance = this;
    }

    public void Set_Camera_UI()
    {
        Canvas_Root.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        Canvas_Root.worldCamera = Camera_UI;
        Rect_PopupRoot.localRotation = Quaternion.identity;
    }

    public void Set_Camera_Game()
    {
        Canvas_Root.worldCamera = Camera_Game;
    }

    public void Set_Camera_Full3D(DeviceOrientation orientation)
    {
        Canvas_Root.worldCamera = Camera_3DUI;
        Canvas_Root.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);

        // Only LandscapeRight gets +90 degrees; every other orientation value, including
        // non-landscape ones, gets -90.
        if ( orientation == DeviceOrientation.LandscapeRight )
        {
            Rect_PopupRoot.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }
        else
        {
            Rect_PopupRoot.transform.localRotation = Quaternion.Euler(0, 0, -90);
        }
    }

    public static void CreatePopup_NewCity(string title, string desc, int nCityIndex, Action yes = null)
    {
        Debug.Log("CreatePopup Newcity : " + nCityIndex);

        var popup = Instance.List_PrefabPopup[5];
        Debug.Log(popup.name);
        // The city texture is set before AddPopup, so the image is in place when the scale tween
        // starts; passing yes twice makes both buttons run the same callback.
        popup.Image_Desc.texture = Manager_Resource.Instance.List_CityTextures[nCityIndex];
        Instance.AddPopup(popup);
        popup.Init(title, desc, yes, yes);
    }

    public static void CreatePopup_OK(string title, string desc, Action yes=null)
    {
        Debug.Log("CreatePopup OK");

        var popup = Instantiate(Instance.List_PrefabPopup[0], Instance.Root_Popup);
        Instance.AddPopup(popup);
        popup.Init(title, desc, yes, yes);
    }

    public static void CreatePopup_OK(string title, string desc, string okstring, Action yes = null, Action no = null)
    {
        Debug.Log("CreatePopup OK 2");

        var popup = Instantiate(Instance.List_PrefabPopup[0], Instance.Root_Popup);
        Instance.AddPopup(popup);
        // okstring goes to the Init overload that takes it, and unlike the other OK variant, yes
        // and no stay separate.
        popup.Init(title, desc, okstring, yes, no);
    }
    
    public static void CreatePopup_YesNo(string title, string desc, Action yes=null, Action no=null)
    {
        Debug.Log("CreatePopup Yes No");

        var popup = Instantiate(Instance.List_PrefabPopup[1], Instance.Root_Popup);
        Instance.AddPopup(popup);
        popup.Init(title, desc, yes, no);
    }
    
    public static void CreatePopup_Exit()
    {
        Debug.Log("CreatePopup Exit");

        // Reused rather than cloned. The ad collider inside it is enabled while shown, and either
        // answer disables it again before quitting or closing.
        var popup = Instance.List_PrefabPopup[2];
        popup.GetComponentInChildren<Admob_NativeAdvanced>().SetEnable_Collider();
        Instance.AddPopup(popup);
        Debug.Log(popup.name);
        popup.Init("Exit Game", "Do you want exit game?", ()=>
        {
            popup.GetComponentInChildren<Admob_NativeAdvanced>().SetDisable_Collier();
            Application.Quit();
        }
        ,() =>
        {
            popup.GetComponentInChildren<Admob_NativeAdvanced>().SetDisable_Collier();
        });
    }
    
    public static void CreatePopup_RewardHint(int nHintCount)
    {
        Manager_Sound.Instance.Play_Effect(eSound_Effect.GetItem);
        Debug.Log ("CreatePopup RewardHint");
        var popup = Instance.List_PrefabPopup[3];
        Instance.AddPopup(popup);
        Debug.Log(popup.name);
        // The title is the count with a plus sign, e.g. 3 gives "+3"; no callbacks are passed.
        popup.Init(string.Format("+{0}",nHintCount), string.Empty, null, null);
    }

    public void AddPopup(Control_Popup popup)
    {
        Manager_Sound.Instance.Play_Effect(eSound_Effect.Popup_Open);

        popup.gameObject.SetActive(true);
        if (popup.Particle != null)
        {
            popup.Particle.Play();
        }
        // Starts from zero scale and grows to 1 over 0.5 seconds with the overshooting OutBack
        // ease.
        popup.transform.localScale = Vector3.zero;
        popup.transform.DOScale(1.0f, 0.5f)
            .SetEase(Ease.OutBack)
            .OnComplete(() =>
            {
                // This runs when the tween ends, so it reads the stack size at that moment. Only a
                // popup that is alone then rewires Button_Block, replacing any earlier listener
                // with ReleaseLast.
                if (Instance.List_Popup.Count == 1)
                {
                    Instance.Button_Block.onClick.RemoveAllListeners();
                    Instance.Button_Block.onClick.AddListener(ReleaseLast);
                }
            });

        // The list and blocker change at once, before the opening animation finishes.
        Instance.List_Popup.Add(popup);
        IsShowPopup = true;
        Instance.Button_Block.gameObject.SetActive(true);
        // Both main-menu native ad colliders stay off while any popup is open; Release turns them
        // back on when the stack empties.
        Manager_MainMenu.Instance.Control_Natives[0].SetDisable_Collier();
        Manager_MainMenu.Instance.Control_Natives[1].SetDisable_Collier();
    }
    
    public static void CreatePopup_RewardBuilding(ePopup_Reward_Type typeBuilding, Action yes)
    {
        Manager_Sound.Instance.Play_Effect(eSound_Effect.GetItem);
        Debug.Log ("CreatePopup Reward Buidling : " + typeBuilding);

        var popup = Instance.List_PrefabPopup[4];

        Instance.AddPopup(popup);

        // The enum value picks the model, e.g. a type with int value 2 clones
        // List_RewardObjects[2]. It is parented to Transform_RewardPosition rather than to the
        // popup, and its local transform is reset so it sits exactly at that anchor.
        popup.Obj_Added = Instantiate(Instance.List_RewardObjects[(int) typeBuilding]);
        popup.Obj_Added.name = "Object_Popup_Reward";

        popup.Obj_Added.transform.SetParent(Instance.Transform_RewardPosition);

        popup.Obj_Added.transform.localPosition = Vector3.zero;
        popup.Obj_Added.transform.localScale    = Vector3.one;
        popup.Obj_Added.transform.localRotation = Quaternion.identity;

        popup.Init(string.Empty, string.Empty, yes, yes);
    }

    public static void ReleaseLast()
    {
        // Closes the newest popup through its own No handler. An empty stack gives index -1, and
        // the List indexer then throws ArgumentOutOfRangeException.
        Instance.List_Popup[Instance.List_Popup.Count-1].OnClick_No();

        if (Instance.List_Popup.Count == 1)
        {
            Instance.Button_Block.onClick.RemoveListener(ReleaseLast);
        }
            
        Debug.LogWarning("ReleaseLast()");
    }

    public static void Release(Control_Popup popup, bool isDelete)
    {
        // A reward model lives outside the popup hierarchy, so it has to be destroyed explicitly
        // here.
        if (popup.Obj_Added != null)
        {
            Destroy(popup.Obj_Added);
        }
        
        // List.Remove drops the first matching entry and does nothing if the popup is not listed.
        Instance.List_Popup.Remove(popup);
        
        if (isDelete)
        {
            Destroy(popup.gameObject);
        }
        else
        {
            if (popup.Particle != null)
            {
                popup.Particle.Stop();
            }
            popup.gameObject.SetActive(false);
        }

        // The shared flag, the blocker and the ad colliders are reset only when the last popup
        // closes.
        if (Instance.List_Popup.Count == 0)
        {
            Instance.IsShowPopup = false;
            Instance.Button_Block.gameObject.SetActive(false);
            Manager_MainMenu.Instance.Control_Natives[0].SetEnable_Collider();
            Manager_MainMenu.Instance.Control_Natives[1].SetEnable_Collider();
        }
    }
}
