/*
 * Keeps a static Instance. Clear_Quest only logs the title of the main quest that the given detail
 * points to.
 */
using UnityEngine;
using DG.Tweening;

public class Manager_Quest : MonoBehaviour
{
    public static Manager_Quest Instance = null;

    private void Awake()
    {
        // A duplicate is logged but still replaces Instance, so the latest instance to wake wins.
        if(Instance != null)
        {
            Debug.LogError(name + " : duplicate");
        }

        Instance = this;
    }

    public void Clear_Quest(Data_Quest_Detail questDetail)
    {
        // Quest_Index must be a valid position in List_MainQuest.
        Debug.LogWarning("Clear! Quest" + Document.Instance.DataQuest.List_MainQuest[questDetail.Quest_Index].Title);
    }
}
