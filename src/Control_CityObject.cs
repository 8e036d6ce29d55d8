/*
 * Sets up one city's buildings and keeps its counts and unlock visuals current. Awake collects
 * group and reward buildings from two root objects and sorts both by Index. It decodes each group
 * building's level and final stage from List_BuildingLeveling and registers that stage in
 * Database. Refresh zeroes the counters and switches the city between colour and grayscale
 * according to MaxOpenCity. It then re-initialises every group building, logs the per-level totals
 * and hands off to Refresh_RewardBuilding. That method picks the reward building offered through
 * the video button, logs the combined building count and asks Document to check quests.
 */
using System.Collections.Generic;
using UnityEngine;

public class Control_CityObject : MonoBehaviour
{
    /// <summary>
    /// Index into Database.Instance.List_City; the default -1 is not a valid list index, so it must
    /// be set before Awake runs.
    /// </summary>
    public int CityIndex = -1;

    public GameObject Root_Group;
    public GameObject Root_Reward;

    public GameObject Button3D_RewardVideo;

    public Control_RewardBuilding Current_RewardBuilding;

    /// <summary>
    /// Sorted by Index in Awake, so position i lines up with List_BuildingLeveling[i].
    /// </summary>
    public List<Control_GroupBuilding> List_GroupBuildings = new List<Control_GroupBuilding>();
    public List<Control_RewardBuilding> List_RewardBuildings = new List<Control_RewardBuilding>();
    

    /// <summary>
    /// Each entry packs level * 10000 + final stage for the group building at the same sorted
    /// position.
    /// </summary>
    public List<int> List_BuildingLeveling = new List<int>();
    public List<GameObject> List_DisableObjects = new List<GameObject>();

    public Material Mat_SharedMaterial;

    public int BuildingCount = 0;
    public int RewardCount = 0;

    /// <summary>
    /// Sum of built group buildings (raised by AddBuildingCount) and built reward buildings
    /// (counted in Refresh_RewardBuilding).
    /// </summary>
    public int City_BuildingCount { get { return BuildingCount + RewardCount; } }

    /// <summary>
    /// Built group buildings per level, indexed by level and grown on demand by AddBuildingCount.
    /// </summary>
    public List<int> TownCountLevel = new List<int>();

    
    void Awake()
    {
        List_GroupBuildings.AddRange(Root_Group.GetComponentsInChildren<Control_GroupBuilding>());
        List_GroupBuildings.Sort((x, y) =>
        {
            // Ascending by Index; equal indices compare as 0, and List.Sort does not keep their
            // original order.
            if (x.Index < y.Index)
                return -1;
            else if (x.Index > y.Index)
                return 1;
            else
                return 0;
        });

        for (int i = 0; i < List_GroupBuildings.Count; ++i)
        {
            // Buildings beyond the end of List_BuildingLeveling keep their inspector values and
            // only log a warning.
            if(i < List_BuildingLeveling.Count)
            {
                List_GroupBuildings[i].StageStart = 0;
                // Example: 20035 gives Level 2 and StageEnd 35, and the object is renamed "20035";
                // 1005 gives Level 0, StageEnd 1005 and the name "01005".
                List_GroupBuildings[i].Level = List_BuildingLeveling[i] / 10000;
                List_GroupBuildings[i].StageEnd = List_BuildingLeveling[i] % 10000;
                List_GroupBuildings[i].name = string.Format("{0:00000}", List_BuildingLeveling[i]);

                // Requires a List_Levels entry for every decoded level, otherwise the index
                // throws.
                Database.Instance.List_City[CityIndex].List_Levels[List_GroupBuildings[i].Level].List_Building.Add(List_GroupBuildings[i].StageEnd);
            }
            else
                Debug.LogWarning("Need Build Leveling!");
        }
        // Starts at 1 because each building looks back to the previous one in sorted order, which
        // may belong to another level. Example: previous StageEnd 12 and current StageEnd 20 give
        // StageStart 12, while a StageEnd of 5 or less keeps StageStart 0.
        for (int i = 1; i < List_GroupBuildings.Count; ++i)
        {
            if(List_GroupBuildings[i].StageEnd > 5)
                List_GroupBuildings[i].StageStart = List_GroupBuildings[i - 1].StageEnd;
        }

        foreach (var item in List_GroupBuildings)
            item.Parents = this;

        List_RewardBuildings.AddRange(Root_Reward.GetComponentsInChildren<Control_RewardBuilding>());
        foreach (var item in List_RewardBuildings)
            item.Parents = this;
        List_RewardBuildings.Sort((x, y) =>
        {
            if (x.Index < y.Index)
                return -1;
            else if (x.Index > y.Index)
                return 1;
            else
                return 0;
        });
    }

    /// <summary>
    /// Grows TownCountLevel with zeros until control.Level is a valid index. Example: an empty list
    /// and Level 3 add four zeros, then slot 3 becomes 1.
    /// </summary>
    public void AddBuildingCount(Control_GroupBuilding control)
    {
        BuildingCount += 1;
        while (TownCountLevel.Count <= control.Level)
            TownCountLevel.Add(0);

        TownCountLevel[control.Level] += 1;
    }

    public void Refresh()
    {
        // Zeroed before the Init calls below, so any AddBuildingCount calls made during this
        // refresh count from zero instead of adding to the previous totals.
        BuildingCount = 0;
        TownCountLevel.Clear();

        // Cities up to and including MaxOpenCity count as open.
        if (CityIndex <= Document.Instance.UserData.MaxOpenCity)
        {
            // Changing the shader on a shared material recolours every renderer that uses
            // Mat_SharedMaterial at once.
            Mat_SharedMaterial.shader = Shader.Find("Mobile/Diffuse");

            for (int i = 0; i < List_DisableObjects.Count; ++i)
                List_DisableObjects[i].gameObject.SetActive(true);
        }
        else
        {
            for (int i = 0; i < List_DisableObjects.Count; ++i)
                List_DisableObjects[i].gameObject.SetActive(false);
            
            Mat_SharedMaterial.shader = Shader.Find("Mobile/DiffuseGrayScale");
        }

        foreach (var item in List_GroupBuildings)
            item.Init();

        // One log value per level, keyed e.g. "CreateBuilding_Level_Count_1_2" for city 1, level
        // 2.
        for(int i = 0; i < TownCountLevel.Count; ++i)
            Document.Instance.SetLog_Set(string.Format("{0}_{1}_{2}", eQuest_Type.CreateBuilding_Level_Count.ToString(), CityIndex, i), TownCountLevel[i]);

        Refresh_RewardBuilding();
    }

    public void Refresh_RewardBuilding()
    {
        // Reset here as well as recounted below, because this method is also called on its own,
        // without Refresh.
        RewardCount = 0;
        foreach (var item in List_RewardBuildings)
            item.Init();

        // Runs after the Init calls so that it reads the buildings' refreshed State.
        int nCurrentIndex = Find_NextRewardBuilding();
        if(nCurrentIndex != -1)
        {
            Current_RewardBuilding = List_RewardBuildings[nCurrentIndex];

            Button3D_RewardVideo.gameObject.SetActive(true);
            // Puts the video button six units above the chosen reward building.
            Button3D_RewardVideo.transform.position = Current_RewardBuilding.transform.position + new Vector3(0, 6, 0);
        }
        else
        {
            Current_RewardBuilding = null;
            Button3D_RewardVideo.gameObject.SetActive(false);
        }

        for (int i = 0; i < List_RewardBuildings.Count; ++i)
        {
            if(List_RewardBuildings[i].State == eBuilding_State.Built)
            {
                RewardCount += 1;
            }
        }


        // The total includes BuildingCount from the last Refresh together with the RewardCount
        // just recounted.
        Document.Instance.SetLog_Set(string.Format("{0}_{1}", eQuest_Type.CreateBuildingCount.ToString(), CityIndex), City_BuildingCount);
        Document.Instance.Check_QuestClear();

        Control_3DWorld.Instance.Refresh_RenderCamera();
    }

    /// <summary>
    /// Returns the list position of the first reward building a rewarded video can unlock, or -1.
    /// It returns -1 before five stage clears are logged and while the rewarded ad is not Ready.
    /// </summary>
    public int Find_NextRewardBuilding()
    {
        if (Document.Instance.GetLog(eQuest_Type.StageClearCount) < 5)
            return -1;

        Debug.Log("reward building video : " + Admob.Instance.State_Reward);
        if (Admob.Instance.State_Reward != eState_Admob_Reward.Ready)
            return -1;

        for (int i = 0; i < List_RewardBuildings.Count; ++i)
        {
            if (List_RewardBuildings[i].State == eBuilding_State.Built)
                continue;

            // Quest-type reward buildings are never offered through the video button.
            if (List_RewardBuildings[i].RewardBuildingType == eRewardBuilding_Type.Quest)
                continue;
            
            // ActiveID names the building that must already be built; group buildings are searched
            // first, then reward buildings. Both are assignable to Control_Building.
            Control_Building control = List_GroupBuildings.Find(obj => obj.Index == List_RewardBuildings[i].ActiveID);
            if(control == null)
            {
                control = List_RewardBuildings.Find(obj => obj.Index == List_RewardBuildings[i].ActiveID);
                if (control == null)
                {
                    Debug.LogError("Not Found Building : " + List_RewardBuildings[i].ActiveID);
                }
            }

            if(control.State == eBuilding_State.Built)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns how many more stages must be cleared before the nearest unfinished building of
    /// nLevel is done, or 1000 if none remains. Example: StageEnds 10 and 20 with nClearStage 4
    /// give counts 5 and 15, so the result is 5; with nClearStage 25 the result is 1000.
    /// </summary>
    public int Find_NextBuildingStage(int nLevel, int nClearStage)
    {
        int result = 1000;

        foreach (var item in List_GroupBuildings)
        {
            if(item.Level == nLevel)
            {
                int count = item.StageEnd - 1 - nClearStage;
                if (count >= 0)
                    result = Mathf.Min(count, result);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first building of nLevel, in Index order, whose last stage (StageEnd - 1) has
    /// not been passed, or null.
    /// </summary>
    public Control_GroupBuilding Find_NextBuilding(int nLevel, int nClearStage)
    {
        for(int i = 0; i < List_GroupBuildings.Count; ++i)
        {
            if (List_GroupBuildings[i].Level == nLevel && List_GroupBuildings[i].StageEnd - 1 >= nClearStage)
            {
                return List_GroupBuildings[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the building of nLevel that finishes at exactly nClearStage, e.g. nClearStage 9
    /// matches StageEnd 10, or null.
    /// </summary>
    public Control_GroupBuilding Find_CompleteBuilding(int nLevel, int nClearStage)
    {
        foreach (var item in List_GroupBuildings)
        {
            if (item.Level == nLevel && item.StageEnd - 1 == nClearStage)
            {
                return item;
            }
        }

        return null;
    }

    

}
