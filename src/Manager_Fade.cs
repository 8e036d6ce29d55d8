using System;
using UnityEngine;

/// <summary>
/// Screen fades with callbacks. For now the callbacks run at once, in order; the menu issue adds
/// the fade itself.
/// </summary>
public class Manager_Fade : MonoBehaviour
{
    public static Manager_Fade Instance = null;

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
        if (onEnd != null)
            onEnd();
    }

    /// <summary>
    /// To black, then onBlack, back to clear, then onEnd.
    /// </summary>
    public static void FadeOnOff(Action onBlack, Action onEnd, float fTime)
    {
        if (onBlack != null)
            onBlack();
        if (onEnd != null)
            onEnd();
    }
}
