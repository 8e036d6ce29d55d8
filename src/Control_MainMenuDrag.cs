/*
 * Switches between main menu pages. PlaceMenu highlights the chosen tab button with a sprite swap,
 * a colour fade and a punch, and slides Rect_MainMenu by one page width plus 200 per index. It
 * also cancels the old page's drag and updates the MenuIndex shared through Manager_MainMenu.
 * FixedUpdate turns the panel's x offset into a fraction of the full travel and shifts the
 * background layers by different amounts, giving a parallax effect. Start picks the first page
 * depending on whether the user has a saved stage.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class Control_MainMenuDrag : MonoBehaviour
{
    /// <summary>
    /// Reads and writes Manager_MainMenu's index, so the current page is shared state held there.
    /// </summary>
    private int MenuIndex
    {
        get { return Manager_MainMenu.Instance.MenuIndex; }
        set { Manager_MainMenu.Instance.MenuIndex = value; }
    }


    public SVGImporter.SVGImage Current_SelectImage;
    public List<UI_Button> List_MenuButtons = new List<UI_Button>();

    /// <summary>
    /// Applied to the page slide through tweenParam, which Start builds.
    /// </summary>
    public Ease EaseType = Ease.Flash;
    DG.Tweening.TweenParams tweenParam;

    int prevMenuIndex = 0;

    public List<ControlMenu> List_Menus;
    public List<RectTransform> List_LayerRect = new List<RectTransform>();

    public float DeltaX;
    public Vector2 PrevPosition = new Vector2();
    public Vector2 PrevPosition2 = new Vector2();

    public CanvasGroup CanvasGroup_Block;

    public float MenuSize_Max;
    public float PrevPositionPercent;

    public int Prev_Index_SelectedButton = -1;
    public List<Sprite> List_Sprite_MenuButton;
    public UnityEngine.UI.Text Text_Debug;
    public UI_Button Selected_MeneuButton;


    // Start is called before the first frame update
    void Start()
    {
        List_Menus = Manager_MainMenu.Instance.List_Menes;

        tweenParam = new DG.Tweening.TweenParams();
        tweenParam.SetEase(EaseType);

        // A StageIndex of -1 opens page 0; any other value opens the stage page.
        if (Document.Instance.UserData.StageIndex == -1)
        {
            PlaceMenu(0);

        }
        else
        {
            PlaceMenu((int)eMenu_Type.Stage);
        }

        // Total travel is one page step for every page except the first. For example, 4 menus on a
        // 1080-wide panel give 3 × 1280 = 3840.
        MenuSize_Max = (List_Menus.Count - 1) * (Manager_MainMenu.Instance.Rect_MainMenu.rect.width + 200f);
    }

    void FixedUpdate()
    {
        // The slide moves the panel toward negative x, so this fraction grows more negative as
        // later pages open.
        float fPercent = Manager_MainMenu.Instance.Rect_MainMenu.anchoredPosition.x / MenuSize_Max;

        if (fPercent != PrevPositionPercent)
        {
            PrevPositionPercent = fPercent;

            // How far the first layer extends beyond the panel width; every layer scales this as
            // its maximum shift.
            float fMax = List_LayerRect[0].rect.width - Manager_MainMenu.Instance.Rect_MainMenu.rect.width;
            // Factors rise by 0.2 per layer, and the last layer always gets 0.6. With 3 layers
            // they are 0.2, 0.4 and 0.6, so later layers move further.
            float fStart = 0.8f - List_LayerRect.Count * 0.2f;

            for (int i = 0; i < List_LayerRect.Count; i++)
            {
                List_LayerRect[i].anchoredPosition = new Vector2(fPercent * fStart * fMax, List_LayerRect[i].anchoredPosition.y);
                fStart += 0.2f;
            }
        }
    }


    public void PlaceMenu(int nMenuIndex)
    {
        if (Selected_MeneuButton != null)
        {
            Selected_MeneuButton.DOKill(true);
        }

        // Tapping the tab that is already selected only replays the bounce; there is no slide and
        // no index change.
        if (Selected_MeneuButton == List_MenuButtons[nMenuIndex])
        {
            var seq = DOTween.Sequence();
            seq.Append(Selected_MeneuButton.transform.DOPunchScale(new Vector3(1f, 1f, 1f), 0.2f, 3, 0.2f));
            seq.Append(Selected_MeneuButton.transform.DOScale(1f, 0.1f).SetEase(Ease.OutBack));
            seq.SetAutoKill(true);
            seq.Play();
        }
        else
        {
            if (Selected_MeneuButton != null)
            {
                Selected_MeneuButton.targetGraphic.DOColor(new Color32(140,140,140,255), 0.5f);
                // The first half of List_Sprite_MenuButton holds unselected sprites by button
                // index, and the second half holds selected ones at index plus half the count.
                // With 8 sprites, for example, button 2 uses 2 and 6.
                Selected_MeneuButton.image.sprite = List_Sprite_MenuButton[Prev_Index_SelectedButton];
            }

            Selected_MeneuButton = List_MenuButtons[nMenuIndex];
            Selected_MeneuButton.DOKill(true);

            Prev_Index_SelectedButton = nMenuIndex;
            Selected_MeneuButton.image.sprite = List_Sprite_MenuButton[nMenuIndex + (List_Sprite_MenuButton.Count / 2)];
            Selected_MeneuButton.targetGraphic.DOColor(Color.white, 0.5f);

            var seq = DOTween.Sequence();
            seq.Append(Selected_MeneuButton.transform.DOPunchScale(new Vector3(1f, 1f, 1f), 0.2f, 3, 0.2f));
            seq.Append(Selected_MeneuButton.transform.DOScale(1f, 0.1f).SetEase(Ease.OutBack));
            seq.Play();

            // Each page step is the panel width plus a 200 gap, the same step used for
            // MenuSize_Max.
            var tween = Manager_MainMenu.Instance.Rect_MainMenu.DOLocalMoveX(-nMenuIndex * (Manager_MainMenu.Instance.Rect_MainMenu.rect.width + 200f), 0.5f)
            .SetAs(tweenParam);

            // CancleDrag(false) on the page being left clears its cancel flag, so that page can be
            // dragged again.
            if (List_Menus[MenuIndex].MyScrollRect != null)
            {
                List_Menus[MenuIndex].MyScrollRect.CancleDrag(false);
            }

            // The previous index is saved before MenuIndex is overwritten.
            Manager_MainMenu.Instance.PrevMenuIndex = MenuIndex;
            prevMenuIndex = MenuIndex;

            MenuIndex = nMenuIndex;
        }
    }
}
