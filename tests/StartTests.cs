/*
 * Boots the game from scratch, taps past the title to the first city's menu, checks that the user,
 * setting and log saves exist, then boots again from that data folder and reaches the same menu.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void BootsToTheMainMenuAndSavesItsFiles()
    {
        Harness.Start();
        Assert.Contains("TAP TO CONTINUE", Harness.Run("screen").ToUpperInvariant());

        Harness.Run("tap 360 640", "wait 3");
        Assert.Contains("Harbor Town - Old Town", Harness.Run("screen"));

        Assert.NotNull(Manager_File.ReadEncryptJson<DataSave_User>("userdata.dat"));
        Assert.NotNull(Manager_File.ReadEncryptJson<DataSave_UserSetting>("setting.dat"));
        Assert.NotNull(DataSave_LogNew.Load());

        Harness.ToMainMenu(Harness.DataDir);
        Assert.Contains("Harbor Town - Old Town", Harness.Run("screen"));
    }
}
