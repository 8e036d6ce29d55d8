using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MenuTests
{
    static int Count(string screen, string name)
    {
        return Regex.Matches(screen, "  " + Regex.Escape(name) + " at").Count;
    }

    [Fact]
    public void NewUserChoosesCityLevelAndStage()
    {
        Harness.ToMainMenu();
        string city = Harness.Run("screen");
        Assert.Contains("\"Harbor Town\"", city);
        Assert.Contains("\"Hill City\"", city);
        Assert.Equal(1, Count(city, "Item_City(Clone)"));

        string level = Harness.Run("click Item_City(Clone)", "wait 1", "screen");
        Assert.Contains("\"Old Town\"", level);
        Assert.Contains("\"New Town\"", level);

        string stage = Harness.Run("click Item_Level(Clone)", "wait 1", "screen");
        Assert.Equal(1, Count(stage, "Button_Stage_1"));
        Assert.Equal(0, Count(stage, "Button_Stage_2"));
        Assert.Contains("Ad headline", stage);

        Harness.Run("click Button_Stage_1", "wait 1.5");
        Assert.Equal(eState_Game.Game, Manager_Game.Instance.State);
        Assert.Equal(0, Count(Harness.Run("screen"), "Button_Menu_City"));
    }
}
