/*
 * Positions a UI marker over a 3D world object each frame and, when clicked, asks Control_3DWorld
 * to zoom the camera onto that object. Set_Target or Set_BuildingInfo_Target supplies the followed
 * transform and makes the marker visible. Update then projects that transform through the world
 * camera into the parent rect's local space, using the UI camera found in Start. OnClick_New zooms
 * by building size and destroys the marker, while OnClick zooms, types out a stage message and
 * then rewinds it. The isShowText flag keeps a second click from starting another coroutine while
 * one is running.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ControlUI_Follow_Object : MonoBehaviour
{
    public Vector3 movePosOffset = new Vector3(5f, 0f, 5f);

    public Image TargetImage;
    public Button MyButton;
    public Sprite Sprite_RewardNew;

    public GameObject CameraTarget;

    public Camera CameraWorld;
    public Camera CameraUI;
    public Transform TargetTrans;
    public TMPro.TextMeshProUGUI Text_Message;
    public RectTransform myRectTrans;
    public RectTransform parentRectTrans;

    public Control_Building targetBuilding;

    public bool isShowText;

    public Vector3 Offset = Vector3.zero;
    public CanvasGroup CanGroup;
    public Canvas canvas;

    private void Start()
    {
        if (Text_Message != null)
        {
            Text_Message.text = "!";
        }

        // GetComponentInChildren checks this object first, so on a UI object it returns its own
        // RectTransform; the parent of that rect is the space Update maps into.
        myRectTrans = GetComponentInChildren<RectTransform>();
        parentRectTrans = myRectTrans.parent as RectTransform;

        Canvas[] canvases = GetComponentsInParent<Canvas>();
        // If more than one root canvas is found, the camera of the last one wins.
        for (int i = 0; i < canvases.Length; i++)
        {
            if (canvases[i].isRootCanvas)
            {
                CameraUI = canvases[i].worldCamera;
            }
        }
    }

    public void Set_Target(Transform target)
    {
        TargetTrans = target;
        CanGroup.alpha = 1;
    }

    public void Set_BuildingInfo_Target(Control_Building target)
    {
        targetBuilding = target;
        TargetTrans = target.transform;
        CanGroup.alpha = 1;
    }

    private void Update()
    {
        Vector2 localPos = Vector2.zero;
        // Offset shifts the tracked point away from the target's pivot before it is projected to
        // the screen.
        Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(CameraWorld, TargetTrans.position + Offset);
        // A null CameraUI, as on a Screen Space Overlay canvas, maps the screen point into the
        // rectangle without a camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTrans, screenPoint, CameraUI, out localPos);
        myRectTrans.localPosition = localPos;
    }

    public void OnClick_New()
    {
        if (isShowText == false)
        {
            StartCoroutine(Show_New_Process());
        }
    }

    public void OnClick()
    {
        if (isShowText == false)
        {
            StartCoroutine(ShowText_Progress());
        }
    }

    private IEnumerator Show_New_Process()
    {
        isShowText = true;
        CanGroup.interactable = false;
        CanGroup.DOFade(0, 0.3f);

        float fZoomSize = 8;
        // Larger footprints get a wider zoom: volume 1 gives 8, volumes 2 to 4 give 9, volumes 6
        // to 9 give 10, and any other value, including 5, gives 12.
        switch (targetBuilding.Size.Volume)
        {
            case 1:
                {
                    fZoomSize = 8;
                    break;
                }
            case 2:
            case 3:
            case 4:
                {
                    fZoomSize = 9;
                    break;
                }
            case 6:
            case 7:
            case 8:
            case 9:
                {
                    fZoomSize = 10;
                    break;
                }
            default:
                {
                    fZoomSize = 12;
                    break;
                }
        }

        // SetZoom_Building returns how long the camera move takes, and the coroutine waits that
        // long before removing the marker.
        float fMoveTime = Control_3DWorld.Instance.SetZoom_Building(TargetTrans, movePosOffset, fZoomSize);
        yield return new WaitForSeconds(fMoveTime);

        Destroy(this.gameObject);

        MyButton.interactable = true;
    }

    private IEnumerator ShowText_Progress()
    {
        isShowText = true;
        MyButton.interactable = false;

        // Moving this marker to last sibling draws it above its siblings while the message shows.
        transform.SetAsLastSibling();

        float fMoveTime = Control_3DWorld.Instance.SetZoom_Building(TargetTrans, movePosOffset, 16);
        yield return new WaitForSeconds(fMoveTime);

        // The rich-text flag lets DOText type the markup without showing the tags. Auto-kill is
        // off so the finished tweener survives for SmoothRewind to erase the text, and it is then
        // killed by hand.
        Tweener t = Text_Message.DOText(string.Format("<size=70%>Completion of building\nin </size><color=#900000>[{0}]</color> <size=70%>stage</size> <color=#900000>{1}</color></size>", targetGroupBuilding.DataLevel.Name, targetGroupBuilding.StageEnd), 0.5f, true).SetEase(Ease.Linear).SetAutoKill(false);
        yield return new WaitForSeconds(4f);
        t.SmoothRewind();
        yield return new WaitForSeconds(0.5f);
        t.Kill();

        isShowText = false;
        MyButton.interactable = true;
    }

    /// <summary>
    /// Null when the building is not a Control_GroupBuilding.
    /// </summary>
    public Control_GroupBuilding targetGroupBuilding { get { return targetBuilding as Control_GroupBuilding; } }

}
