using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen fades over Image_Fade, a full-screen image hidden while clear.
/// </summary>
public class Manager_Fade : MonoBehaviour
{
    public static Manager_Fade Instance = null;

    public Image Image_Fade;

    private void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError(name + " duplicate");
        }

        Instance = this;
    }

    /// <summary>
    /// From black to clear, then onEnd.
    /// </summary>
    public static void FadeOff(Action onEnd, float fTime)
    {
        Image image = Instance.Image_Fade;
        image.DOKill();
        image.gameObject.SetActive(true);
        image.color = Color.black;
        image.DOFade(0, fTime).OnComplete(() =>
        {
            image.gameObject.SetActive(false);
            if (onEnd != null)
                onEnd();
        });
    }

    /// <summary>
    /// To black, then onBlack, back to clear, then onEnd.
    /// </summary>
    public static void FadeOnOff(Action onBlack, Action onEnd, float fTime)
    {
        Image image = Instance.Image_Fade;
        image.DOKill();
        image.gameObject.SetActive(true);
        image.color = new Color(0, 0, 0, 0);
        image.DOFade(1, fTime).OnComplete(() =>
        {
            if (onBlack != null)
                onBlack();
            FadeOff(onEnd, fTime);
        });
    }
}
