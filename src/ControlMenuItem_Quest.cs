/*
 * A quest row that shows a PlayData_Quest: progress text and a slider from Progress against
 * Target_Count, a description with the count filled in, and a reward icon with its count. The
 * button is enabled for a cleared quest and disabled for one in progress or with no more quests. A
 * click passes the row index to the parent menu, which grants the reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ControlMenuItem_Quest : ControlMenuItem
{
    public PlayData_Quest Data;
    public TextMeshProUGUI Text_Desc;
    public TextMeshProUGUI Text_Progress;
    public Slider Slider;

    public Transform Image_Current;

    public Image Icon_Reward;
    public TextMeshProUGUI Text_RewardCount;
    public List<Sprite> List_RewardOff = new List<Sprite>();
    public List<Sprite> List_RewardOn = new List<Sprite>();

    public void SetData(ControlMenu parents, PlayData_Quest data, int nUIIndex)
    {        
        Init(parents, nUIIndex);

        Data = data;

        Text_Progress.text = string.Format("{0} / {1}", Data.Progress, Data.Detail.Target_Count);
        Text_Title.text = string.Format("{0}", Data.Quest.Title);

        // Descriptions containing [cnt] get the target count substituted; any other description
        // has the progress and target appended instead.
        if(Data.Quest.Description.Contains("[cnt]"))
        {
            Text_Desc.text = Data.Quest.Description.Replace("[cnt]",Data.Detail.Target_Count.ToString());
        }
        else
        {
            Text_Desc.text = string.Format("{0} {1},{2}", Data.Quest.Description, Data.Progress, Data.Detail.Target_Count);    
        }
        


        // Scaled to 0–100; for example, progress 3 of 12 gives 25. A Target_Count of zero makes
        // the float division produce infinity or NaN.
        Slider.value = (float)data.Progress / (float)data.Detail.Target_Count * 100f;

        // A negative Reward_Count is shown as a single reward.
        if(data.Detail.Reward_Count < 0)
        {
            Text_RewardCount.text = "x 1";
        }
        else
        {
            Text_RewardCount.text = string.Format("x {0}", data.Detail.Reward_Count);
        }

        if (data.State == eQuest_State.Clear)
        {
            // Reward_Type, cast to int, indexes both sprite lists, so each list needs one entry
            // per reward type.
            Icon_Reward.sprite = List_RewardOn[(int)data.Detail.Reward_Type];
        }
        else
        {
            Icon_Reward.sprite = List_RewardOff[(int)data.Detail.Reward_Type];
        }

        // Other states leave interactable as it was before this call.
        if(data.State == eQuest_State.Progress)
        {
            MyButton.interactable = false;
        }
        else if (data.State == eQuest_State.Clear) 
        {
            MyButton.interactable = true;
        }

        // Comes last so that it replaces the progress text set above.
        if (data.State == eQuest_State.NoMoreQuest )
        {
            MyButton.interactable = false;
            Text_Progress.text = "Complete";
        }

    }
}
