/*
 * Keeps the player's progress in one scene singleton, Document.Instance, and the Control_ building
 * classes read that progress to show or hide city buildings. Awake publishes the instance. Start
 * then runs Load, which reads the quest definitions from Resources and the user data, settings and
 * quest log from encrypted files, then pads the progress lists to fit the city database. During
 * play, ClearStage and the SetLog_ methods raise named counters in DataLog. Check_QuestClear turns
 * those counters into List_PlayingQuest. User data, settings and the log each have their own save
 * call and file.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

/// <summary>
/// Scene singleton. Members that touch UserData, UserSetting, DataQuest or DataLog need Start to
/// have run Load first.
/// </summary>
public class Document : MonoBehaviour
{
    /// <summary>
    /// When true, Start skips Load, so the user data, settings, quest data and log stay unset.
    /// </summary>
    public bool isMapEditor = false;
    public static Document Instance;
    public eStage_City City;
    /// <summary>
    /// A separate copy of the saved settings. FixedUpdate compares it with UserSetting to detect
    /// edits, and Save_Setting copies UserSetting back into it.
    /// </summary>
    public DataSave_UserSetting Prev_UserSetting;
    /// <summary>
    /// Stages that ClearStage saw cleared for the first time. Control_GroupBuilding.Init removes a
    /// stage when it shows that stage's building finishing, so each completion is shown once.
    /// </summary>
    public List<Data_Stage> List_ClearedStage;
    /// <summary>
    /// Set by Load only when no user save could be read.
    /// </summary>
    public bool IsFirst;
    public System.Action OnChange_HintCount;

    /// <summary>
    /// Rebuilt from scratch on each Check_QuestClear call, with one entry per main quest in display
    /// order.
    /// </summary>
    public List<PlayData_Quest> List_PlayingQuest = new List<PlayData_Quest>();

    public Data_City CurrentCity
    {
        // Both accessors index the database with the saved CityIndex and LevelIndex, so they need
        // Load to have run and the saved indices to lie inside the database lists.
        get { return Database.DataCity.List_City[CityIndex]; }
    }

    public Data_City_Level CurrentLevel
    {
        get { return Database.DataCity.List_City[CityIndex].List_Levels[LevelIndex]; }
    }

    /// <summary>
    /// Starts at -1, while Check_QuestClear never produces a negative count, so its first call
    /// always counts as a change and fires OnChange_QuestClearCount.
    /// </summary>
    int m_ClearQuestCount = -1;

    public int ClearQuestCount
    {
        get { return m_ClearQuestCount; }
        set
        {
            // Listeners hear only real changes; assigning the same count again does nothing.
            if (m_ClearQuestCount != value)
            {
                m_ClearQuestCount = value;
                if (OnChange_QuestClearCount != null)
                {
                    OnChange_QuestClearCount();
                }

                m_ClearQuestCount = value;
            }
        }
    }

    public System.Action OnChange_QuestClearCount;
   public DataSave_User UserData;

    public DataSave_UserSetting UserSetting;

    /// <summary>
    /// The CityIndex and LevelIndex setters write userdata.dat at once, while the StageIndex setter
    /// only changes memory until the next Save.
    /// </summary>
    public int CityIndex
    {
        get { return UserData.CityIndex; }
        set
        {
            UserData.CityIndex = value;
            Save();
        }
    }
    public int LevelIndex
    {
        get { return UserData.LevelIndex; }
        set
        {
            UserData.LevelIndex = value;
            Save();
        }
    }
    public int StageIndex
    {
        get { return UserData.StageIndex; }
        set {
            UserData.StageIndex = value;
        }
    }

    public Data_Quest_Container DataQuest;


    public DataSave_LogNew DataLog;



   /// <summary>
   /// Returns the highest cleared stage index saved for a city level (-1 after Load's padding when
   /// none), or 0 when the city or level lies beyond the saved lists. Creates an empty
   /// DataSave_User when none exists, so callers never meet a null.
   /// </summary>
   public int GetClearStage(int nCity, int nLevelIndex)
    {
        if (UserData == null)
        {
            UserData = new DataSave_User();
        }

        if (UserData.List_ClearCitys.Count <= nCity)
        { 
            return 0; 
        }
        if(UserData.List_ClearCitys[nCity].List_ClearLevels.Count <= nLevelIndex)
        {
            return 0;
        }
        return UserData.List_ClearCitys[nCity].List_ClearLevels[nLevelIndex];
    }

    /// <summary>
    /// Marks detail Detail.Index as done by storing Index + 1 under the quest's key, so the next
    /// Check_QuestClear moves on to the next detail. Example: quest 3, detail 0 stores 1 under
    /// "quest_30000". It then saves the log and rebuilds the quest list.
    /// </summary>
    public void Set_QuestClear(PlayData_Quest quest)
    {
        DataLog.Set(string.Format("quest_{0:00000}", quest.Quest.Index * 10000), quest.Detail.Index + 1);
        DataLog.Save();
        Check_QuestClear();
    }


    /// <summary>
    /// return clear quest count
    /// </summary>
    public int Check_QuestClear()
    {
        // Returns how many quests have a current step that meets its target, not counting quests
        // whose last step is already recorded.
        List_PlayingQuest.Clear();
        int nClearCount = 0;
        {
            // Sums the per-city counters "CreateBuildingCount_0", "CreateBuildingCount_1" and so
            // on into the plain CreateBuildingCount key, so a quest without a target city reads
            // the total.
            int nBuilding = 0;
            for (int i = 0; i < Database.Instance.List_City.Count; ++i)
            {
                nBuilding += DataLog.Get(eQuest_Type.CreateBuildingCount, i);
            }
            DataLog.Set(eQuest_Type.CreateBuildingCount, nBuilding);
        }
        for (int i = 0; i < DataQuest.List_MainQuest.Count; ++i)
        {
            Data_Quest quest = DataQuest.List_MainQuest[i];


            // How many details Set_QuestClear has recorded for this quest; 0 when it never ran.
            int nCurrentClear = DataLog.Get(string.Format("quest_{0:00000}", quest.Index * 10000));
            bool bFull = false;
            // Once every detail is recorded, the index is pulled back from one past the end to the
            // last detail, and the quest is flagged to show as NoMoreQuest below. Example: 3
            // details with 3 stored gives index 2.
            if (nCurrentClear >= quest.List_DetailQuest.Count)
            {
                bFull = true;
                nCurrentClear--;
            }

            // For a building reward quest, the building of each cleared detail is added to the
            // target city's rewarded list, which also restores any that are missing. Reading
            // detail 0 means every main quest needs at least one detail.
            if (quest.List_DetailQuest[0].Reward_Type == eReward_Type.Building)
            {
                int nCity = quest.Quest_Target_Index;
                int nClearQuestValue = nCurrentClear;
                // nCurrentClear was lowered by one for a full quest, so it is added back here to
                // cover every detail. Example: 3 of 3 cleared loops j over 0, 1 and 2.
                if(bFull)
                {
                    nClearQuestValue++;
                }
                for (int j = 0; j < nClearQuestValue; ++j)
                {
                    // Keeps the last four digits as the building index, e.g. 20005 gives 5. The
                    // IndexOf check keeps the list free of duplicates.
                    int index = quest.List_DetailQuest[j].Reward_Index % 10000;
                    if (UserData.List_ClearCitys[nCity].List_GetRewardedBuildings.IndexOf(index) == -1)
                    {
                        UserData.List_ClearCitys[nCity].List_GetRewardedBuildings.Add(index);
                    }
                }
            }

            Data_Quest_Detail data_detail = quest.List_DetailQuest[nCurrentClear];

            PlayData_Quest data_play = new PlayData_Quest();
            data_play.Quest = quest;
            data_play.Detail = data_detail;

            // The counter key depends on the targets: no target reads "Type", a target reads
            // "Type_target", and both targets read "Type_target_sub". The two-part form matches
            // what SetLog_PlusPlus and DataLog.Get(type, index) write.
            int nCountOrigine = -1;
            if (quest.Quest_Target_Index == -1)
            { 
                nCountOrigine = DataLog.Get(quest.Quest_Type.ToString());
            }
            else if(quest.Quest_Sub_Target_Index == -1)
            {
                nCountOrigine = DataLog.Get(string.Format("{0}_{1}", quest.Quest_Type.ToString(),quest.Quest_Target_Index));
            }
            else
            {
                nCountOrigine = DataLog.Get(string.Format("{0}_{1}_{2}", quest.Quest_Type.ToString(), quest.Quest_Target_Index, quest.Quest_Sub_Target_Index));
            }

            // Progress is capped at the target, e.g. a counter of 12 with target 10 shows 10.
            data_play.Progress = Mathf.Min(nCountOrigine, data_detail.Target_Count);

            if (nCountOrigine >= data_detail.Target_Count)
            {
                nClearCount++;

                data_play.State = eQuest_State.Clear;
            }
            else
            {
                data_play.State = eQuest_State.Progress;
            }

            // A finished quest always shows as NoMoreQuest. If it was counted as Clear above, it
            // is taken back off the count.
            if (bFull)
            {
                if (data_play.State == eQuest_State.Clear)
                {
                    nClearCount--;
                }
                data_play.State = eQuest_State.NoMoreQuest;
            }

            List_PlayingQuest.Add(data_play);
        }


        // Cleared quests come first, then those in progress, then finished ones, with ties ordered
        // by quest Index.
        List_PlayingQuest.Sort((PlayData_Quest x, PlayData_Quest y) => {
            if(x.State == eQuest_State.NoMoreQuest && y.State != eQuest_State.NoMoreQuest)
            {
                return 1;
            }

            if(y.State == eQuest_State.NoMoreQuest && x.State != eQuest_State.NoMoreQuest)
            {
                return -1;
            }

            if (x.State == eQuest_State.Clear && y.State != eQuest_State.Clear)
            {
                return -1;
            }
            else if (x.State != eQuest_State.Clear && y.State == eQuest_State.Clear)
            {
                return 1;
            }

            return x.Quest.Index.CompareTo(y.Quest.Index);
        });


        // Fires OnChange_QuestClearCount only when the count differs from the previous call.
        ClearQuestCount = nClearCount;


        return nClearCount;
    }



    private void Awake()
    {
        // A second instance is logged but still replaces Instance, so the newest one wins.
        if (Instance != null)
        { 
            Debug.LogError(name + " douplicate");
        }
        Instance = this;
    }
    float fCheck_SaveUserSettingTime = 0;
    private void FixedUpdate()
    {
        // Each physics step adds Time.fixedTime, the seconds since start, and the sum resets once
        // it passes 0.2. At that point any setting edit is written.
        fCheck_SaveUserSettingTime += Time.fixedTime;
        if (fCheck_SaveUserSettingTime > 0.2f)
        {
            fCheck_SaveUserSettingTime = 0;
            // Uses DataSave_UserSetting's Equals, which compares the two volumes and the graphics
            // flag. A changed graphics flag also switches the 3D world's render quality before
            // saving.
            if (Prev_UserSetting.Equals(UserSetting) == false)
            {
                if(Prev_UserSetting.IsGraphicHigh != UserSetting.IsGraphicHigh)
                {
                    Control_3DWorld.Instance.Change_RenderSpec(UserSetting.IsGraphicHigh);
                }
                Save_Setting();
            }
        }
    }

    public DateTime Next_VideoTime()
    {
        // Five minutes after the last rewarded hint video, as stamped by SetLog_RewardVideo_Hint.
        return UserData.Last_ViewRewardHint.AddMinutes(5);
    }

    private void Start()
    {
        if(isMapEditor == false)
        {
            Load();
        }
    }

    /// <summary>
    /// Checks city indices -1 up to the city count minus 2 and returns the last one found cleared;
    /// -1 always passes. Example: three cities with city 0 cleared and city 1 not: -1 and 0 pass
    /// and 1 fails, so the result is 0.
    /// </summary>
    public int MaxClearCity()
    {
        int nMaxClear = -1;
        for (int i = 0; i < Database.Instance.List_City.Count; ++i)
        { 
            if(IsClearCity(i-1) == true)
            {
                nMaxClear = i-1;
            }
        }   

        return nMaxClear;
    }

    public bool IsClearCity(int nCityIndex)
    {
        // -1 stands for the position before the first city, so it always counts as cleared.
        if(nCityIndex == -1)
        {
            return true;
        }

        Data_City city = Database.Get_City(nCityIndex);
        // A city is cleared only when every level is cleared, so a city with no levels counts as
        // cleared.
        for(int i =0; i < city.List_Levels.Count; ++i)
        {
            if(IsClearLevel(city.List_Levels[i]) == false)
            {
                return false;
            }
        }
        return true;
    }

    public bool IsClearLevel(Data_City_Level level)
    {
        // A level is cleared when its highest cleared stage index equals its last stage index,
        // e.g. a level of 10 stages needs 9.
        int nCurrentClear = GetClearStage(level.Parents, level.Index);
        if(level.List_Stage.Count - 1 == nCurrentClear )
        {
            return true;
        }
        return false;

    }


    public void Set_MaxOpenCity(int nCityIndex)
    {
        // Never lowers the open city: asking for 1 after 2 keeps 2. The result is written at once.
        UserData.MaxOpenCity = Mathf.Max(UserData.MaxOpenCity, nCityIndex);
        Save();
    }

    void Load()
    {
        DataQuest = Manager_File.ReadEncryptJsonFromResources<Data_Quest_Container>("quest");
        UserData = Manager_File.ReadEncryptJson<DataSave_User>("userdata.dat");
        // A missing or unreadable user save marks a new player.
        if (UserData == null)
        {
            IsFirst = true;
            UserData = new DataSave_User();
        }

        UserSetting = Manager_File.ReadEncryptJson<DataSave_UserSetting>("setting.dat");
        // Reads the file a second time to fill the comparison copy that FixedUpdate checks.
        Prev_UserSetting = Manager_File.ReadEncryptJson<DataSave_UserSetting>("setting.dat");
        // Without a settings file, defaults are written. Save_Setting also creates
        // Prev_UserSetting, because the second read was null too.
        if (UserSetting == null)
        {
            UserSetting = new DataSave_UserSetting();
            Save_Setting();
        }

        // Adds an empty progress entry for each city the database gained since the save, so every
        // city index fits List_ClearCitys.
        for (int i = UserData.List_ClearCitys.Count; i < Database.DataCity.List_City.Count; ++i)
        {
            UserData.List_ClearCitys.Add(new Save_Data_Stage());
        }


        DataLog = DataSave_LogNew.Load();
        if(DataLog == null)
        {
            DataLog = new DataSave_LogNew();
            DataSave_LogNew.Save(DataLog);
        }

        // Pads each city's level list with -1, meaning no stage cleared. This needs
        // List_ClearCitys to hold no more entries than the database has cities.
        for (int i = 0; i < UserData.List_ClearCitys.Count; ++i)
        {
            for (int j = UserData.List_ClearCitys[i].List_ClearLevels.Count; j < Database.DataCity.List_City[i].List_Levels.Count; ++j)
            {
                UserData.List_ClearCitys[i].List_ClearLevels.Add(-1);
            }
        }

        // Counts cleared stages as each saved index plus one, so -1 adds 0 and 4 adds 5. The total
        // overwrites the StageClearCount counter.
        int nCount = 0;
        int nPerCity = 0;
        for (int i = 0; i < UserData.List_ClearCitys.Count; i++)
        {
            nPerCity = 0;
            for (int j = 0; j < UserData.List_ClearCitys[i].List_ClearLevels.Count; j++)
            {
                nPerCity += UserData.List_ClearCitys[i].List_ClearLevels[j] + 1;
                nCount += UserData.List_ClearCitys[i].List_ClearLevels[j] + 1;
            }
        }

        AdmobConsent.Instance.ConsentStatus = UserData.ConsentStatus;
        SetLog_Set(eQuest_Type.StageClearCount.ToString(), nCount);


        // Writes back the padded progress and the consent state.
        Save();
    }

    /// <summary>
    /// Records a played stage and returns true only when this is its first clear.
    /// </summary>
    public bool ClearStage(PlayData_Stage stage)
    {
        bool bFirstClear = false;
        Data_City_Level level = Database.Get_Level(stage.DataStage);
        Data_City city = Database.Get_City(stage.DataStage);
        // Highest cleared stage index in the stage's level. Keeping the maximum means replaying an
        // earlier stage never lowers it.
        int nMaxClear = UserData.List_ClearCitys[city.Index].List_ClearLevels[level.Index];
        UserData.List_ClearCitys[city.Index].List_ClearLevels[level.Index] = Mathf.Max(nMaxClear, stage.DataStage.Index);

        // The play counter is keyed by the current CityIndex, not by the city looked up from the
        // stage.
        SetLog_PlusPlus(eQuest_Type.StagePlayCount, CityIndex);
        SetLog_PlusPlus(eQuest_Type.Review);

        // Only a stage above the old maximum is new. Example: old maximum 3 with stage 4 is a
        // first clear, but stage 2 is not. A new clear joins List_ClearedStage and raises the
        // clear counters, plus NoHintClear when no hint was used.
        if (nMaxClear < stage.DataStage.Index)
        {
            List_ClearedStage.Add(stage.DataStage);
            bFirstClear = true;
            SetLog_PlusPlus(eQuest_Type.StageClearCount, CityIndex);
            if (stage.UseHintCount == 0)
            {
                SetLog_PlusPlus(eQuest_Type.NoHintClear, CityIndex);
            }
        }

        Save();
        return bFirstClear;
    }

    public int GetLog(eQuest_Type type)
    {
        // Reads the plain counter; a missing key returns 0 and is added to the log.
        return DataLog.Get(type.ToString());
    }

    /// <summary>
    /// Appends the building index to the city's rewarded list and counts the video. It then
    /// rebuilds the quest list and saves both the log and the user data.
    /// </summary>
    public void SetLog_RewardVideo_Building(int nCity, int nBuilding)
    {
        Debug.LogFormat("SetLog_RewardVideo_Building : {0}, {1}", nCity, nBuilding);
        UserData.List_ClearCitys[nCity].List_GetRewardedBuildings.Add(nBuilding);
        DataLog.PlusPlus(eQuest_Type.ViewRewardVideoCount_WantReward.ToString());
        Check_QuestClear();
        DataLog.Save();
        Save();
    }

    /// <summary>
    /// The setter fires OnChange_HintCount on every assignment, even an equal one, but does not
    /// save; callers call Save afterwards.
    /// </summary>
    public int HintCount
    {
        get { return UserData.HintCount;}
        set
        {
            UserData.HintCount = value;
            if(OnChange_HintCount != null)
            {
                OnChange_HintCount();
            }
        }
    }

    /// <summary>
    /// Adds hints from a rewarded video, stamps the time that Next_VideoTime reads, and adds the
    /// hints to the GetHintCount total.
    /// </summary>
    public void SetLog_RewardVideo_Hint(int nHintCount)
    {
        HintCount = HintCount + nHintCount;

        UserData.Last_ViewRewardHint = DateTime.Now;
        DataLog.Append(eQuest_Type.GetHintCount.ToString(), nHintCount );
        DataLog.PlusPlus(eQuest_Type.ViewRewardVideoCount_WantHint.ToString());
        Check_QuestClear();
        DataLog.Save();
        Save();
    }

    public void SetLog_MaxOpenCity(int nCityIndex)
    {

    }

    /// <summary>
    /// Adds hints from a quest reward and counts a Clear_Quest. It neither rebuilds the quest list
    /// nor touches the video time.
    /// </summary>
    public void SetLog_QuestReward_Hint(int nHintCount)
    {
        HintCount += nHintCount;

        DataLog.Append(eQuest_Type.GetHintCount.ToString(), nHintCount);
        DataLog.PlusPlus(eQuest_Type.Clear_Quest.ToString());
        DataLog.Save();
        Save();
    }

    /// <summary>
    /// Raises the plain counter, and also "Type_data" when data is given. Example: (StagePlayCount,
    /// 2) adds one to both "StagePlayCount" and "StagePlayCount_2". The log is saved on each call.
    /// </summary>
    public void SetLog_PlusPlus(eQuest_Type type, object data = null)
    {
        if (data != null)
        {
            DataLog.PlusPlus(string.Format("{0}_{1}", type, data));
        }
        DataLog.PlusPlus(type.ToString());
        DataLog.Save();
    }

    /// <summary>
    /// data must print as an integer, since int.Parse throws otherwise. Null data only saves the
    /// log.
    /// </summary>
    public void SetLog_Set(string key, object data = null)
    {
        if (data != null)
        {
            DataLog.Set(key, int.Parse(data.ToString()));
        }
        DataLog.Save();
    }

    /// <summary>
    /// Writes only userdata.dat; the log and the settings have their own save methods.
    /// </summary>
    public void Save()
    {
        Manager_File.WriteEncryptJson("userdata.dat", UserData);
    }
    /// <summary>
    /// After writing, Prev_UserSetting receives a copy of the values, so FixedUpdate stops seeing a
    /// difference.
    /// </summary>
    public void Save_Setting()
    {
        Debug.LogWarning("Save User Setting");
        Manager_File.WriteEncryptJson("setting.dat", UserSetting);

        if(Prev_UserSetting == null)
        {
            Prev_UserSetting = new DataSave_UserSetting();
        }
        Prev_UserSetting.Set(UserSetting);
    }

    /// <summary>
    /// Indexes the saved lists directly, so indices outside them throw, where GetClearStage returns
    /// 0.
    /// </summary>
    public int CityLevel_MaxClear(int nCity, int nLevel)
    {
        return UserData.List_ClearCitys[nCity].List_ClearLevels[nLevel];
    }

    public int Current_MaxClear()
    {
        return CityLevel_MaxClear(CityIndex, LevelIndex);
    }

    /// <summary>
    /// StageIndex starts at -1 in a new save, so it must be set before this is called.
    /// </summary>
    public Data_Stage Current_Stage()
    {
        return Database.DataCity.List_City[CityIndex].List_Levels[LevelIndex].List_Stage[StageIndex];
    }

    public List<Data_Stage> Current_ListStage()
    {
        Debug.Log("CityIndex : " + CityIndex +" / " + LevelIndex);
        return Database.DataCity.List_City[CityIndex].List_Levels[LevelIndex].List_Stage;
    }

}
/// <summary>
/// One main quest as shown to the player: its current detail step, progress capped at that step's
/// target, and the state set by Check_QuestClear.
/// </summary>
[System.Serializable]
public class PlayData_Quest
{
    public Data_Quest Quest;
    public Data_Quest_Detail Detail;
    public int Progress = 0;
    public eQuest_State State = eQuest_State.None;
    public int GetRewardIndex = -1;

    public override string ToString()
    {
        return string.Format("[{0}][{1}] : {2} - {3}/{4}  / {5}", Quest.Index, Detail.Index, State, this.Progress, this.Detail.Target_Count, this.Detail.Reward_Type);
    }
}
/// <summary>
/// Player progress saved to userdata.dat. A new save starts with 3 hints, an open city of 0 and
/// StageIndex -1.
/// </summary>
[System.Serializable]
public class DataSave_User
{
    public int CityIndex;
    public int LevelIndex;
    public int StageIndex = -1;
    public int HintCount = 3;
    public long nLast_Time_VideoRewardHint;
    public long nLast_Time_Interstital;
    public int nLastPlayStage = 0;
    public int MaxOpenCity = 0;
    public bool IsReview = false;
    public List<Save_Data_Stage> List_ClearCitys = new List<Save_Data_Stage>();

    public ConsentStatus ConsentStatus = ConsentStatus.None;

    /// <summary>
    /// Stored as ticks in a long so it serializes. The default 0 gives the earliest DateTime, so a
    /// new player's next video time is already past.
    /// </summary>
    public DateTime Last_ViewRewardHint
    {
        get { return new DateTime(nLast_Time_VideoRewardHint); }
        set { nLast_Time_VideoRewardHint = value.Ticks; }
    }
}

/// <summary>
/// Named integer counters behind the quests. The dictionary is not serialized, so Save copies it
/// into List_LogItems before writing log.dat, and Load rebuilds it and empties the list.
/// </summary>
[System.Serializable]
public class DataSave_LogNew
{
    public List<Log_Item> List_LogItems = new List<Log_Item>();
    [NonSerialized]
    public Dictionary<string, int> Dic_Log = new Dictionary<string, int>();

    public int Get(eQuest_Type questType, int nIndex)
    {
        // The key the writers use: city 3 gives "CreateBuildingCount_3".
        return Get(string.Format("{0}_{1}", questType, nIndex));
    }

    /// <summary>
    /// Reading an unknown key stores it with 0, so plain reads also add entries to the saved log.
    /// </summary>
    public int Get(string key)
    {
        if (Dic_Log.ContainsKey(key) == false)
        {
            Dic_Log[key] = 0;
        }
        return Dic_Log[key];
    }

    public void Set(eQuest_Type questType, int nValue)
    {
        Set(questType.ToString(), nValue);
    }

    public void Set(string key, int value)
    {
        Dic_Log[key] = value;
    }

    /// <summary>
    /// Adds value to the current count, treating a missing key as 0.
    /// </summary>
    public void Append(string key, int value)
    {
        Dic_Log[key] = Get(key) + value;
    }

    public void PlusPlus(string key)
    {
        Dic_Log[key] = Get(key) + 1;
    }

    public void Save()
    {
        Save(this);
    }

    public static void Save(DataSave_LogNew log)
    {
        // Cleared first so that each write holds exactly the dictionary's pairs.
        log.List_LogItems.Clear();
        foreach (var item in log.Dic_Log)
        {
            log.List_LogItems.Add(new Log_Item(item.Key, item.Value));
        }
        Manager_File.WriteEncryptJson("log.dat", log);
    }

    public static DataSave_LogNew Load()
    {
        DataSave_LogNew log = Manager_File.ReadEncryptJson<DataSave_LogNew>("log.dat");
        // Null when no file could be read; Document.Load then creates and saves an empty log.
        if (log == null)
        {
            return log;
        }

        for (int i = 0; i < log.List_LogItems.Count; ++i)
        {
            // Add throws if the file repeats a key. Save never writes a key twice, because its
            // keys come from a dictionary.
            log.Dic_Log.Add(log.List_LogItems[i].Key, log.List_LogItems[i].Value);
        }
        log.List_LogItems.Clear();

        return log;
    }
}


[Serializable]
public class Log_Item
{
    public string Key;
    public int Value;

    public Log_Item(string key, int value)
    {
        this.Key = key;
        this.Value = value;
    }
}


[Serializable]
public class DataSave_Log
{
    public int Continuous_Login_Day = 0;
    public int Total_Login_Day;
    public DateTime Last_App_Login;
    public int NoHintClear;
    public int UseHintCount;
    public int ViewRewardVideo_WantBuildingCount = 0;
    public int ViewRewardVideo_WantHintCount = 0;

    public List<int> List_StagePlayCount = new List<int>();
    public List<int> List_ClearStageCount = new List<int>();
    public List<int> List_CreateBuilding = new List<int>();
    public List<int> List_CityInBuildings = new List<int>();
}


/// <summary>
/// Progress for one city: List_ClearLevels holds the highest cleared stage index per level (-1 for
/// none), and List_GetRewardedBuildings holds the indices of unlocked reward buildings.
/// </summary>
[Serializable]
public class Save_Data_Stage
{
    public List<int> List_ClearLevels = new List<int>();
    public List<int> List_GetRewardedBuildings = new List<int>();
}
[Serializable]
public class Data_Quest_Container
{
    public List<Data_Quest> List_MainQuest = new List<Data_Quest>();
    public List<Data_Quest> List_DailyQuest = new List<Data_Quest>();
}

/// <summary>
/// A quest definition whose details are steps done in order. A target of -1 means none, which
/// selects the counter key form in Check_QuestClear.
/// </summary>
[Serializable]
public class Data_Quest
{
    public string Title;
    public string Description;
    public eQuest_Type Quest_Type;
    public int Index = -1;
    public int Quest_Target_Index = -1;
    public int Quest_Sub_Target_Index = -1;

    public List<Data_Quest_Detail> List_DetailQuest = new List<Data_Quest_Detail>();
}

/// <summary>
/// Target_Count is the counter value that clears this step. For building rewards, the last four
/// digits of Reward_Index give the building index.
/// </summary>
[Serializable]
public class Data_Quest_Detail
{
    public int Index = 0;
    public string Title;
    public string Description;
    public int Target_Count;
    public int Quest_Index = -1;
    public eReward_Type Reward_Type = eReward_Type.None;
    public int Reward_Index = -1;
    public int Reward_Count = -1;
}

[Serializable]
public class Data_City_Container
{
    public List<Data_City> List_City = new List<Data_City>();
}

[Serializable]
public class Data_City
{
    public int ID = -1;
    public int Index = -1;
    public string Name = string.Empty;

    public List<Data_City_Level> List_Levels = new List<Data_City_Level>();
}

/// <summary>
/// IsClearLevel passes Parents as the city index and Index as the level index to GetClearStage.
/// </summary>
[Serializable]
public class Data_City_Level
{
    public int Level;
    public int ID = -1;
    public int Index = -1;
    public int CityID = -1;
    public int Parents = -1;
    public string Name = string.Empty;

    public List<Data_Stage> List_Stage = new List<Data_Stage>();
    public List<int> List_Building = new List<int>();
}

[Serializable]
public class Data_Stage
{
    public int ID = -1;
    public int Index = -1;
    public int Parents = -1;
    public int LevelID = -1;
    public int Leveling = -1;
    public byte[] Data;

    /// <summary>
    /// Looks the level up through Database on every read.
    /// </summary>
    public Data_City_Level Data_Level
    {
        get { return Database.Get_Level(this); }
    }
}


[Serializable]
public class DataSave_UserSetting
{
    public bool IsGraphicHigh;
    public int Volume_BGM = 65;
    public int Volume_Effect = 100;

    /// <summary>
    /// Equal only to another DataSave_UserSetting with the same two volumes and graphics flag; null
    /// or any other type is unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if(obj is DataSave_UserSetting)
        {
            DataSave_UserSetting other = obj as DataSave_UserSetting;
            if(this.Volume_BGM == other.Volume_BGM && this.Volume_Effect == other.Volume_Effect &&
                this.IsGraphicHigh == other.IsGraphicHigh)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Copies the three values, so later edits to data do not reach this object.
    /// </summary>
    public void Set(DataSave_UserSetting data)
    {
        this.Volume_BGM = data.Volume_BGM;
        this.Volume_Effect = data.Volume_Effect;
        this.IsGraphicHigh = data.IsGraphicHigh;
    }

}


public class Control_Building : MonoBehaviour
{
    public Control_CityObject Parents;//건물이 속한 도시
    public int Index = -1;
    public Point Size;
    public eBuilding_State PrevState = eBuilding_State.None;
    public eBuilding_State State = eBuilding_State.None;
    public ControlUI_Follow_Object Icon_New;

    /// <summary>
    /// Forwards to the parent city object's CityIndex.
    /// </summary>
    public int City
    {
        get { return Parents.CityIndex; }
    }


    void Start()
    {

    }
}


public class Control_GroupBuilding : Control_Building
{
    public int Level;
    public int StageStart;
    public int StageEnd;
    public Data_City_Level DataLevel;
    public ControlUI_Follow_Object Icon_Info;

    public Control_SimpleAnimation Obj_Fence;
    public Data_Stage Stage;
    /// <summary>
    /// Records the old state and applies the new one. BuildComplete adds the new-building icon and
    /// then switches to Built, so afterwards PrevState is BuildComplete and State is Built.
    /// </summary>
    public void SetState(eBuilding_State state)
    {
        PrevState = State;
        State = state;
        switch (state)
        {
            case eBuilding_State.None:
            case eBuilding_State.NotStart:
                gameObject.SetActive(false);
                break;
            case eBuilding_State.BuildStart:
                gameObject.SetActive(true);
                SetState_BuildStart();
                break;
            case eBuilding_State.BuildComplete:
                Control_3DWorld.Instance.Release_BuildingInfo(this);
                gameObject.SetActive(true);
                SetState_BuildComplete();
                break;

            case eBuilding_State.Built:
                Control_3DWorld.Instance.Release_BuildingInfo(this);
                if (Obj_Fence != null)
                {
                    Destroy(Obj_Fence.gameObject);
                }
                gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Adds at most one fence, picked by building Size and placed at the building's origin. When no
    /// fence fits, only a warning is logged.
    /// </summary>
    void MakeFence()
    {
        if (Obj_Fence != null)
        {
            return;
        }

        Obj_Fence = Manager_World.Instance.GetFence(Size);
        if (Obj_Fence == null)
        {
            Debug.LogWarning(name + " Not found fence");
            return;
        }

        Obj_Fence.transform.SetParent(transform);
        Obj_Fence.transform.localScale = Vector3.one;
        Obj_Fence.transform.localPosition = Vector3.zero;
        Obj_Fence.transform.localRotation = Quaternion.identity;
    }

    void SetState_BuildStart()
    {
        // The info icon is skipped in the all-start test mode and is added at most once.
        if (Control_3DWorld.Instance.Is_Test_AllStart == false)
        {
            if (Icon_Info == null)
            {
                Icon_Info = Control_3DWorld.Instance.Add_BuildingInfo(this);
            }
        }
        MakeFence();
    }

    void SetState_BuildComplete()
    {
        if (Obj_Fence != null)
        {
            Destroy(Obj_Fence.gameObject);
        }

        if (Icon_New == null)
        {
            Icon_New = Control_3DWorld.Instance.Add_NewBuilding(this);
        }
        SetState(eBuilding_State.Built);
    }

    void RemoveFence()
    {
        if (Obj_Fence != null)
        {
            Destroy(Obj_Fence.gameObject);
        }
    }

    void SetState_Built()
    {
        gameObject.SetActive(true);
    }
    /// <summary>
    /// Chooses the state from saved progress, where lv is the number of cleared stages in this
    /// building's level. Example: StageStart 3 and StageEnd 6 give NotStart for lv 2, BuildStart
    /// for lv 3 to 5, and Built or BuildComplete for lv 6 or more.
    /// </summary>
    public void Init()
    {
        eBuilding_State state = eBuilding_State.None;
        // Cities above MaxOpenCity stay NotStart.
        if (Parents.CityIndex <= Document.Instance.UserData.MaxOpenCity)
        {
            DataLevel = Database.Get_CityLevel(Parents.CityIndex, Level);
            int lv = Document.Instance.GetClearStage(City, this.Level);
            // Turns the highest cleared index into a count, so -1 becomes 0 cleared stages.
            lv = lv + 1;
            if (StageStart > lv)
            {
                state = eBuilding_State.NotStart;
            }
            else
            {
                gameObject.SetActive(true);
                if (StageStart <= lv)
                {
                    if (lv < StageEnd)
                    {
                        state = eBuilding_State.BuildStart;


                    }
                    else
                    {
                        // StageEnd - 1 is the last stage of the building's range. If that stage
                        // was just cleared, it is removed from the list so the completion plays
                        // only once.
                        Stage = DataLevel.List_Stage[StageEnd - 1];
                        if (Document.Instance.List_ClearedStage.IndexOf(Stage) != -1)
                        {
                            state = eBuilding_State.BuildComplete;
                            Document.Instance.List_ClearedStage.Remove(Stage);
                        }
                        else
                        {
                            state = eBuilding_State.Built;
                        }
                    }
                }
            }
        }
        else
        {
            state = eBuilding_State.NotStart;
        }



        // Counted before the test flags below, so the test modes do not change the parent's
        // building count.
        if (state == eBuilding_State.BuildComplete || state == eBuilding_State.Built)
        {
            Parents.AddBuildingCount(this);
        }

        // Test overrides; when both flags are set, AllEnd wins because it is applied last.
        if (Control_3DWorld.Instance.Is_Test_AllStart == true)
        {
            state = eBuilding_State.BuildStart;
        }
        if (Control_3DWorld.Instance.Is_Test_AllEnd == true)
        {
            state = eBuilding_State.BuildComplete;
        }

        SetState(state);
    }

    void Show_Create()
    {
        // Gives every child Animation a random clip from its own set and plays it; Random.Range's
        // upper bound is excluded, so the index stays below the clip count.
        Animation[] all = GetComponentsInChildren<Animation>();
        for (int i = 0; i < all.Length; ++i)
        {
            all[i].clip = GetClipByIndex(all[i], UnityEngine.Random.Range(0, all[i].GetClipCount()));
            all[i].Play();
        }
    }

    /// <summary>
    /// Walks the states in enumeration order and returns the clip at that position, or null when
    /// index is past the end.
    /// </summary>
    AnimationClip GetClipByIndex(Animation ani, int index)
    {
        int nCount = 0;
        foreach (AnimationState state in ani)
        {
            Debug.Log(nCount);
            if (nCount == index)
            {
                return state.clip;
            }

            nCount++;
        }

        Debug.Log("return null");
        return null;
    }
}

public class Control_RewardBuilding : Control_Building
{
    public int ActiveID = -1;
    public bool IsRewardVideo = true;
    public ePopup_Reward_Type PopupType = ePopup_Reward_Type.None;
    public eRewardBuilding_Type RewardBuildingType = eRewardBuilding_Type.None;

    Control_RewardBuilding clone;
    public Material cloneMaterial;

    private void Update()
    {
      
    }

    /// <summary>
    /// The all-end test mode shows the building. Otherwise it is shown as Built only when its Index
    /// is in its city's rewarded list, and stays hidden in any other case.
    /// </summary>
    public void Init()
    {
        if(Control_3DWorld.Instance.Is_Test_AllEnd == true)
        {
            gameObject.SetActive(true);
            return;
        }

        if(Document.Instance.UserData.List_ClearCitys[Parents.CityIndex].List_GetRewardedBuildings.IndexOf(Index) != -1)
        {
            State = eBuilding_State.Built;
            gameObject.SetActive(true);
            return;
        }

        State = eBuilding_State.None;
        gameObject.SetActive(false);
    }
 
    /// <summary>
    /// Plays a ten-second glow: a light-free copy of the building drawn with an additive copy of
    /// its "City" material. A call while a copy exists logs an error and returns.
    /// </summary>
    public void Show_GettedEffect()
    {
		if(clone != null)
		{
			Debug.LogError("!!!??!?!?");
			return;
		}
        Debug.LogWarning("Show_GettedEffect()! : " + name);
        Control_3DWorld.Instance.SetZoom_Building(transform, Vector3.zero, 8.0f);

        // The copy takes this building's position and rotation.
        clone = Instantiate<Control_RewardBuilding>(this, transform.position, transform.rotation);
        Renderer[] all = clone.GetComponentsInChildren<Renderer>();
        Light[] alllight = clone.GetComponentsInChildren<Light>();
        for (int i = 0; i < alllight.Length; ++i)
        {
            Destroy(alllight[i]);
        }

        for (int i = 0; i < all.Length; ++i)
        {
            // Only the first renderer whose material name contains "City" is used as the source.
            if (all[i].material.name.Contains("City"))
            {
                cloneMaterial = new Material(all[i].material);
                break;
            }
        }
        // Without a matching material there is no effect, and the clone goes at once.
        if (cloneMaterial == null)
        {
            DestroyImmediate(clone.gameObject);
            clone = null;
            return;
        }
        cloneMaterial.shader = Shader.Find("Particles/Additive");
        cloneMaterial.name = "Mat_EffectClone";
        cloneMaterial.color = new Color(1, 1, 1, 1);
        // The tint pulses between white and dim in 9 one-second yoyo loops, roughly the ten
        // seconds before cleanup.
        cloneMaterial.DOColor(new Color(0.2f, 0.2f, 0.2f, 0.5f), "_TintColor", 1.0f).SetLoops(9, DG.Tweening.LoopType.Yoyo);

        // Moves the copy's whole hierarchy to the World3D_Always layer.
        Util.ChangeLayers(clone.gameObject, LayerMask.NameToLayer("World3D_Always"));
        // all was collected from the copy, so only the copy's renderers change and the original
        // keeps its materials.
        foreach (var item in all)
        {
            if (item.material.name.Contains("City"))
            {
                item.sharedMaterial = cloneMaterial;
            }
        }

        // Calls the Destroy method below by name after ten seconds.
        Invoke("Destroy", 10.0f);
    }


    /// <summary>
    /// Removes the material first, then the copy, and clears clone so the effect can play again.
    /// </summary>
    void Destroy()
    {
        Debug.LogWarning("Destroy!");
        DestroyImmediate(cloneMaterial);
        DestroyImmediate(clone.gameObject);
        clone = null;
    }

}


public class Control_GameUI : MonoBehaviour
{
    public TextMeshProUGUI Text_HintCount;

    private void Start()
    {

    }
}

/// <summary>
/// Resets the object's up axis to world up on every physics step, whatever its parent's rotation.
/// </summary>
public class Control_LookUp_Up : MonoBehaviour
{
    void FixedUpdate()
    {
        transform.up = new Vector3(0.0f, 1.0f, 0.0f);
    }
}
