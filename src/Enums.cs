/// <summary>
/// The names are keys in the saved quest log (log.dat), so they must not be renamed.
/// </summary>
public enum eQuest_Type
{
    StagePlayCount,
    StageClearCount,
    NoHintClear,
    CreateBuildingCount,
    CreateBuilding_Level_Count,
    GetHintCount,
    ViewRewardVideoCount_WantHint,
    ViewRewardVideoCount_WantReward,
    Clear_Quest,
    Review,
}

public enum eQuest_State
{
    None,
    Progress,
    Clear,
    NoMoreQuest,
}

public enum eReward_Type
{
    None,
    Hint,
    Building,
    OpenCity,
}

public enum eBuilding_State
{
    None,
    NotStart,
    BuildStart,
    BuildComplete,
    Built,
}

public enum eRewardBuilding_Type
{
    None,
    Quest,
}

public enum ePopup_Type
{
    None,
    GameExit,
}

/// <summary>
/// The value indexes Manager_Popup.List_RewardObjects.
/// </summary>
public enum ePopup_Reward_Type
{
    None,
}

/// <summary>
/// The value indexes Manager_Sound.Effects. Click is 0, the sound a UI_Button plays by default.
/// </summary>
public enum eSound_Effect
{
    Click,
    Back,
    Toggle_On,
    Toggle_Off,
    Popup_Open,
    Popup_Move,
    Popup_Dingdong,
    Diring,
    Negative_Push,
    GetItem,
    Block_Place,
}

/// <summary>
/// The value indexes Manager_Sound.BGMs. The city plays 1 by day and 2 by night, and the day track
/// is the one started at launch.
/// </summary>
public enum eSound_BGM
{
    InGame = 1,
}

public enum eState_Game
{
    None,
    Initialize,
    Title,
    MainMenu,
    Game,
}

public enum eState_Title
{
    Start,
    Loading,
    Wait,
    Fade,
    End,
}

public enum eState_Admob_Reward
{
    None,
    Load,
    Ready,
    NotReady,
    Fail,
    Show,
}

/// <summary>
/// The value indexes Manager_Touch.List_Cameras: the menu camera first, the game camera second.
/// </summary>
public enum eState_Camera
{
    Menu = 0,
    Game = 1,
}

public enum eGame_Platform
{
    Google,
    iPhone,
    iPad,
}

/// <summary>
/// The value indexes Admob.ADIDs.
/// </summary>
public enum ADID_Type
{
    Reward = 0,
    Interstitial = 1,
    Banner = 2,
    Normal_Banner = 3,
    NativeAdvanced_List = 4,
    NativeAdvanced = 5,
}

/// <summary>
/// Page index on the main menu strip (Manager_MainMenu.List_Menes).
/// </summary>
public enum eMenu_Type
{
    Level = 1,
    Stage = 2,
}

/// <summary>
/// Scene build index.
/// </summary>
public enum eScene
{
    Title = 0,
    MainMenu = 1,
}

public enum Touch_State
{
    None,
    Press,
    Drag,
    Release,
    Double_Touch_Press,
    Double_Touch_Drag,
    Double_Touch_OneRelease,
    Multi_Touch,
}

public enum eStage_City
{
}

public enum eStage_Level
{
}
