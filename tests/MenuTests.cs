/*
 * Plays the main menu through the player and checks what its screen dump shows and what the game
 * saves: city, level and stage choices, page moves and the exit prompt, saved settings and the
 * restore of user data, quest claims and their rewards, and which stage rows are open.
 * ReturningUser writes an encrypted save and log straight into a new folder before any boot, and
 * Harness.ToMainMenu(dir) then starts the game as that user. Most checks search the text the
 * player prints for `screen`, and Count counts the objects listed in it.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static int Count(string screen, string name)
    {
        // Matches two spaces, the escaped name and " at", so counting Button_Stage_1 does not also
        // count Button_Stage_10.
        return Regex.Matches(screen, "  " + Regex.Escape(name) + " at").Count;
    }

    // A returning user who has cleared the first nCleared stages of Old Town (with the log the clears wrote).
    static string ReturningUser(int nCleared, int nMaxOpenCity = 0, int nCity = 0)
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        // Pointing Manager_File.Path at the new folder first makes both the user file and the log
        // go there.
        Manager_File.Path = dir;
        DataSave_User user = new DataSave_User { MaxOpenCity = nMaxOpenCity, CityIndex = nCity };
        // Each entry is the last cleared stage index of a level: nCleared 3 gives {2, -1}, stages
        // 0 to 2 of the first level cleared and none of the second.
        user.List_ClearCitys.Add(new Save_Data_Stage { List_ClearLevels = { nCleared - 1, -1 } });
        Manager_File.WriteEncryptJson("userdata.dat", user);
        DataSave_LogNew log = new DataSave_LogNew();
        log.Set("StageClearCount_0", nCleared);
        // Building counts for cities 0 and 1, which the last test expects the game to add up.
        log.Set("CreateBuildingCount_0", 2);
        log.Set("CreateBuildingCount_1", 3);
        DataSave_LogNew.Save(log);
        return dir;
    }

    static Sprite LockOf(int nStage)
    {
        // The lock image's sprite tells a locked stage (Sprite_Lock) from a building stage
        // (Sprite_BuildingStage).
        return GameObject.Find("Button_Stage_" + nStage).GetComponent<ControlMenuItem_ButtonStage>().Image_Lock.sprite;
    }

    [Fact]
    public void NewUserChoosesCityLevelAndStage()
    {
        Harness.ToMainMenu();
        string city = Harness.Run("screen");
        Assert.Contains("\"Harbor Town\"", city);
        Assert.Contains("\"Hill City\"", city);
        // A new user sees both city names, but only one city item is listed.
        Assert.Equal(1, Count(city, "Item_City(Clone)"));

        string level = Harness.Run("click Item_City(Clone)", "wait 1", "screen");
        Assert.Contains("\"Old Town\"", level);
        Assert.Contains("\"New Town\"", level);

        string stage = Harness.Run("click Item_Level(Clone)", "wait 1", "screen");
        // For a new user only stage 1 is drawn as a button.
        Assert.Equal(1, Count(stage, "Button_Stage_1"));
        Assert.Equal(0, Count(stage, "Button_Stage_2"));
        Assert.Equal("Sprite_Lock", LockOf(6).name);
        Assert.Equal("Sprite_BuildingStage", LockOf(5).name);
        Assert.Contains("Ad headline", stage);

        Harness.Run("click Button_Stage_1", "wait 1.5");
        // Starting stage 1 leaves the menu: the game state is Game and the city menu button is
        // gone.
        Assert.Equal(eState_Game.Game, Manager_Game.Instance.State);
        Assert.Equal(0, Count(Harness.Run("screen"), "Button_Menu_City"));
    }

    [Fact]
    public void BottomButtonsAndEscapeMoveBetweenPagesAndAskToExit()
    {
        Harness.ToMainMenu();
        Assert.Contains("Clear 1 stages", Harness.Run("click Button_Menu_Quest", "wait 1", "screen"));
        Assert.Contains("\"Old Town\"", Harness.Run("click Button_Menu_Level", "wait 1", "screen"));
        // Leaving a page releases a cancelled drag on its list.
        Control_ScrollRect levels = Manager_MainMenu.Instance.List_Menes[1].MyScrollRect;
        levels.isDragCancle = true;
        // Escape from the level page returns to the quest page shown before it.
        Assert.Contains("\"Clear 1 stages\"", Harness.Run("key Escape", "wait 1", "screen"));
        Assert.False(levels.isDragCancle);
        Assert.Contains("\"Hill City\"", Harness.Run("click Button_Menu_City", "wait 1", "screen"));

        string exit = Harness.Run("key Escape", "wait 1", "screen");
        // Escape on the city page opens the exit prompt, which hides the bottom buttons, and a
        // second Escape closes it again.
        Assert.Contains("Do you want exit game?", exit);
        Assert.Equal(0, Count(exit, "Button_Menu_City"));
        string closed = Harness.Run("key Escape", "wait 1", "screen");
        Assert.DoesNotContain("Do you want exit game?", closed);
        Assert.Equal(1, Count(closed, "Button_Menu_City"));
    }

    [Fact]
    public void SettingsAreSavedAndReadBackAndUserDataIsRestoredFromItsBackup()
    {
        Harness.ToMainMenu();
        string dir = Harness.DataDir;
        Harness.Run("set Slider_Music 30", "set Toggle_Graphic true", "wait 1");
        // Read after the wait, setting.dat holds the slider's 30 and the graphics flag.
        DataSave_UserSetting saved = Manager_File.ReadEncryptJson<DataSave_UserSetting>("setting.dat");
        Assert.Equal(30, saved.Volume_BGM);
        Assert.True(saved.IsGraphicHigh);

        // Choosing New Town twice leaves it in the backup as well.
        Harness.Run("click Button_Menu_Level", "wait 1", "tap 360 560", "wait 1", "click Button_Menu_Level", "wait 1", "tap 360 560", "wait 1");
        // With userdata.dat gone, the next boot on this folder must rebuild it from the backup,
        // keeping New Town chosen.
        File.Delete(Path.Combine(dir, "userdata.dat"));

        Harness.ToMainMenu(dir);
        string screen = Harness.Run("screen");
        // The dump shows the restored value beside each control, and the chosen level.
        Assert.Contains("Slider_Music at 270,820 [slider 30]", screen);
        Assert.Contains("Toggle_Graphic at 90,820 [toggle on]", screen);
        Assert.Contains("Harbor Town - New Town", screen);
        Assert.True(File.Exists(Path.Combine(dir, "userdata.dat")));
    }

    [Fact]
    public void QuestPageListsProgressClaimableFirstAndClaimsHints()
    {
        Harness.ToMainMenu(ReturningUser(3));
        // With three clears, the quest badge shows 2 quests to claim.
        Assert.Contains("Text_QuestClear at 693,107: \"2\"", Harness.Run("screen"));

        string quests = Harness.Run("click Button_Menu_Quest", "wait 1", "screen");
        // In screen order the claimable 1 / 1 and 3 / 3 come before the unfinished 3 / 10; [^$]*
        // matches any character but '$', newlines included, so the pattern spans lines.
        Assert.Matches("\"1 / 1\"[^$]*\"3 / 3\"[^$]*\"3 / 10\"", quests);
        Assert.Equal(2, Count(quests, "Item_Quest(Clone)"));

        // Clicking the first item claims it: the screen shows +3 and the saved hint count becomes
        // 6.
        string claimed = Harness.Run("click Item_Quest(Clone)", "wait 1", "screen");
        Assert.Contains("\"+3\"", claimed);
        Assert.Equal(6, Manager_File.ReadEncryptJson<DataSave_User>("userdata.dat").HintCount);
        // After Yes, the claimed quest comes back as 3 / 5 and sorts after the still claimable 3 /
        // 3.
        Assert.Matches("\"3 / 3\"[^$]*\"3 / 5\"[^$]*\"3 / 10\"", Harness.Run("click Button_Yes", "wait 1", "screen"));
    }

    [Fact]
    public void ClaimingTheBuildingQuestRecordsTheRewardBuilding()
    {
        Harness.ToMainMenu(ReturningUser(3));
        // Claiming the building quest logs quest_10000 once, adds building 1 to the rewarded list
        // and shows it, and leaves that quest slot with no more quests.
        Harness.Run("click Button_Menu_Quest", "wait 1", "tap 360 460", "wait 1");
        Assert.Equal(1, DataSave_LogNew.Load().Get("quest_10000"));
        Assert.Contains(1, Document.Instance.UserData.List_ClearCitys[0].List_GetRewardedBuildings);
        Assert.Contains(Control_3DWorld.Instance.List_CityObjects[0].List_RewardBuildings, b => b.Index == 1 && b.gameObject.activeSelf);
        Assert.Equal(eQuest_State.NoMoreQuest, Document.Instance.List_PlayingQuest[2].State);
        // The badge drops from 2 to 1.
        Assert.Contains("Text_QuestClear at 693,107: \"1\"", Harness.Run("screen"));
    }

    [Fact]
    public void ClaimingTheNewCityQuestOpensAndChoosesIt()
    {
        Harness.ToMainMenu(ReturningUser(10));
        // Ten clears finish the first level, so the new-city quest is claimable, and claiming it
        // greets Hill City.
        Assert.Contains("Welcome to Hill City", Harness.Run("click Button_Menu_Quest", "wait 1", "tap 360 260", "wait 1", "screen"));

        string city = Harness.Run("click Button_Yes", "wait 1", "screen");
        Assert.Equal(2, Count(city, "Item_City(Clone)"));
        Assert.Contains("\"Hill City\"", city);
        // After Yes, city 1 is both open and chosen in the saved file.
        DataSave_User user = Manager_File.ReadEncryptJson<DataSave_User>("userdata.dat");
        Assert.Equal(1, user.MaxOpenCity);
        Assert.Equal(1, user.CityIndex);
    }

    [Fact]
    public void ACityOpensOnItsFirstUnclearedLevel()
    {
        Harness.ToMainMenu(ReturningUser(10, 1, 1));
        // Old Town is shown as Complete and the page opens on New Town, the first level not yet
        // complete.
        string level = Harness.Run("tap 360 653", "wait 1", "screen");
        Assert.Contains("Harbor Town - New Town", level);
        Assert.Contains("Old Town\\n<color=yellow><size=30%>Complete", level);
    }

    [Fact]
    public void StageRowsOpenClearedAndCurrentStagesAndPlaceTheAdRow()
    {
        Harness.ToMainMenu(ReturningUser(3));
        string stage = Harness.Run("click Button_Menu_Stage", "wait 1", "screen");
        for (int i = 1; i <= 10; i++)
        {
            // With three clears, stages 1 to 4 are drawn as buttons (the three cleared and the
            // current one), and 5 to 10 are not.
            Assert.Equal(i <= 4 ? 1 : 0, Count(stage, "Button_Stage_" + i));
        }
        // The ad row's y lies between stage 1's and stage 6's, so it is placed inside the stage
        // list.
        Assert.True(Harness.Where("Button_Stage_1").y > Harness.Where("Text_AppName").y);
        Assert.True(Harness.Where("Text_AppName").y > Harness.Where("Button_Stage_6").y);
    }

    [Fact]
    public void QuestCheckAddsUpTheBuildingCountsOfEveryCity()
    {
        Harness.ToMainMenu(ReturningUser(10));
        DataSave_LogNew log = Document.Instance.DataLog;
        Assert.NotEqual(0, log.Get("CreateBuildingCount"));
        // The boot's quest check sums the per-city counts ReturningUser wrote, 2 + 3 = 5.
        Assert.Equal(log.Get("CreateBuildingCount_0") + log.Get("CreateBuildingCount_1"), log.Get("CreateBuildingCount"));
    }
}
