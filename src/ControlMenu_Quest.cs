/*
 * Quest menu that lists Document's playing quests and grants a quest's reward when its row is
 * clicked. The quest is first marked cleared, then a hint, building or city reward is handed out
 * according to its type, and the list is reloaded from the updated quests.
 */
using UnityEngine;

public class ControlMenu_Quest : ControlMenu
{
    public Your.Namespace.Here18Mar14031740099.Lists.ListSRIAQuest ControlList;

    /// <summary>
    /// Declares its own Awake without calling the base one, so MyScrollRect is not looked up for
    /// this menu.
    /// </summary>
    private void Awake()
    {
        ControlList = GetComponentInChildren<Your.Namespace.Here18Mar14031740099.Lists.ListSRIAQuest>();    
    }

    public override void Init()
    {
        base.Init();

        ControlList.SetItems(Document.Instance.List_PlayingQuest);

    }

    public override void Set_Select(int nIndex)
    {
        Debug.LogWarning("OnClick Quest Reward : " + nIndex);
        base.Set_Select(nIndex);

        // nIndex is the row position and indexes List_PlayingQuest directly, so rows must follow
        // that list's order.
        var questData = Document.Instance.List_PlayingQuest[nIndex];
        Debug.LogWarning(questData);

        // Marked cleared before the reward is granted and before ChangeData reloads the list.
        Document.Instance.Set_QuestClear(questData);

        switch (questData.Detail.Reward_Type)
        {
            case eReward_Type.Hint:
                Manager_Popup.CreatePopup_RewardHint(questData.Detail.Reward_Count);  
                Document.Instance.SetLog_QuestReward_Hint(questData.Detail.Reward_Count);
                break;
            case eReward_Type.Building:
                Control_3DWorld.Instance.GetRewardBuilding_FromQuest(questData.Detail.Reward_Index);
                break;
            case eReward_Type.OpenCity:

                // For OpenCity, Reward_Count holds a city index rather than an amount.
                var cityName = Database.Get_City(questData.Detail.Reward_Count).Name;
                Manager_Popup.CreatePopup_NewCity(string.Format("Welcome to {0}", cityName), string.Format("Play now city of {0}", cityName), questData.Detail.Reward_Count, 
                    
                    ()=> {

                        // Runs only when the popup invokes the callback. It opens the city, makes
                        // it current at its first level, refreshes the lists and the world, and
                        // returns to menu 0.
                        Document.Instance.Set_MaxOpenCity(questData.Detail.Reward_Count);

                        Document.Instance.CityIndex = questData.Detail.Reward_Count;
                        Document.Instance.LevelIndex = 0;

                        Manager_MainMenu.Instance.Refresh_List();
                        Control_3DWorld.Instance.Refresh_CityObject();

                        Manager_MainMenu.Instance.SetMenu(0);
                    }
                ); 
                break;

        }

        // Runs straight away, without waiting for the city popup's callback.
        ChangeData();
    }

    public override void ChangeData()
    {
        base.ChangeData();

        ControlList.SetItems(Document.Instance.List_PlayingQuest);
    }

    
}
