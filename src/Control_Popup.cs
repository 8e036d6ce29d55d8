/*
 * Shows a yes/no popup and closes it once. Init fills the texts, hooks the buttons to OnClick_Yes
 * and OnClick_No, and appends the caller's callbacks. A click runs the matching callback, clears
 * both callbacks and the button listeners, plays sounds, and scales the popup to zero before
 * passing it to Manager_Popup.Release with IsDelete. isClosing makes further clicks do nothing
 * until the close tween finishes.
 */
using System;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using TMPro;

public class Control_Popup : MonoBehaviour
{
    /// <summary>
    /// GameExit makes the yes path skip the sounds, the close tween and the release.
    /// </summary>
    public ePopup_Type Type = ePopup_Type.None;
    public bool IsDelete = false;
    public Action ActionYes;
    public Action ActionNo;

    public TextMeshProUGUI Text_Title;
    public TextMeshProUGUI Text_Desc;
    public RawImage Image_Desc;

    public UI_Button Button_Yes;
    public UI_Button Button_No;

    public RectTransform rectTransform;
    public GameObject Obj_Added;
    public ParticleSystem Particle;

    public bool isClosing = false;
    /// <summary>
    /// Unlike the other overload, writes title and description without null checks and sets the Yes
    /// button's label to strOK.
    /// </summary>
    public void Init(string title, string desc, string strOK, Action yes, Action no = null)
    {
        rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = Vector2.zero;

        Text_Title.text = title;
        Text_Desc.text = desc;

        if (Button_Yes != null)
        {
            Button_Yes.GetComponentInChildren<TextMeshProUGUI>().text = strOK;
            Button_Yes.onClick.AddListener(OnClick_Yes);
        }
        if (Button_No != null)
        {
            Button_No.onClick.AddListener(OnClick_No);
        }
        // += appends to any callbacks already held; they are cleared only by a click.
        ActionYes += yes;
        if (no != null)
            ActionNo += no;
    }
    /// <summary>
    /// A null title or description keeps the current text.
    /// </summary>
    public void Init(string title, string desc, Action yes = null, Action no = null)
    {
        rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = Vector2.zero;

        if(title != null && Text_Title != null)
            Text_Title.text = title;

        if (desc != null && Text_Desc != null)
            Text_Desc.text = desc;

        if (Button_Yes != null)
        {
            Button_Yes.onClick.AddListener(OnClick_Yes);
        }
        if (Button_No != null)
        {
            Button_No.onClick.AddListener(OnClick_No);
        }
        if (yes != null)
            ActionYes += yes;
        if (no != null)
            ActionNo += no;
    }

    public void OnClick_Yes()
    {
        if (isClosing)
            return;

        isClosing = true;
        if (ActionYes != null)
            ActionYes();
        // Both callbacks are dropped, so a reused popup does not run them again.
        ActionYes = null;
        ActionNo = null;

        Release_Listener();

        // For GameExit, isClosing stays true and nothing is released, so the popup ignores any
        // later click.
        if (Type != ePopup_Type.GameExit)
        {
            Manager_Sound.Instance.Play_Effect(eSound_Effect.Diring);
            Manager_Sound.Instance.Play_Effect_Delay(eSound_Effect.Popup_Move, 0.1f);
            transform.DOScale(0.0f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                isClosing = false;
                Manager_Popup.Release(this, IsDelete);
            });
        }
    }

    void Release_Listener()
    {
        if (Button_Yes != null)
            Button_Yes.onClick.RemoveAllListeners();
        if (Button_No != null)
            Button_No.onClick.RemoveAllListeners();
    }

    public void OnClick_No()
    {
        if (isClosing)
            return;

        isClosing = true;

        if (ActionNo != null)
            ActionNo();

        ActionYes = null;
        ActionNo = null;


        Manager_Sound.Instance.Play_Effect(eSound_Effect.Negative_Push);
        Manager_Sound.Instance.Play_Effect_Delay(eSound_Effect.Popup_Move, 0.1f);

        Release_Listener();
        // isClosing is cleared only when the tween completes, just before the release.
        transform.DOScale(0.0f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            isClosing = false;
            Manager_Popup.Release(this, IsDelete);
        });
    }
}
