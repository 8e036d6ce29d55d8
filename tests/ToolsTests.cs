/*
 * Loads single tool scenes through Harness and drives them with commands, then reads results back
 * from drawn rect sizes and centres, inspect text and printed output. The generator tests parse
 * the printed MapByte list and symbol grid. The camera tests follow the Board's drawn size as it
 * is panned, pinched and reset, and the widget tests check layout and objects that remove
 * themselves.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ToolsTests
{
    // "WxH center CX,CY" of a find's rect: the size and centre on screen (empty when not drawn as a rect).
    static string Where(string name)
    {
        // Groups[1] succeeds only when the find matched a rect, so any other find gives an empty
        // string that Assert.Empty and Assert.NotEmpty can test.
        Match m = Harness.Find(name);
        return m.Groups[1].Success ? m.Value : "";
    }

    [Fact]
    public void GeneratorPartitionsTheBoardIntoPiecesOfTheirSizes()
    {
        Harness.Scene("Generator");
        string output = Harness.Run("click Button_Solve");
        Assert.Contains("□□▦▦□□", output);
        Assert.Contains("<color=#", Harness.Run("screen"));
        Assert.Contains("children 400", Harness.Run("inspect BG"));

        // The list holds a first byte of 6 and 36 cell bytes; 255 marks cells left out, and every
        // other value numbers the piece that owns the cell.
        byte[] map = Regex.Match(output, @"MapByte: ([\d,]+)").Groups[1].Value.Split(',').Select(byte.Parse).ToArray();
        Assert.Equal(37, map.Length);
        Assert.Equal(6, map[0]);
        Assert.All(new[] { 15, 16, 21, 22 }, i => Assert.Equal(255, map[i]));
        // Grouping the remaining bytes gives one group per piece, and each group's count is that
        // piece's size: four pieces of 2 to 16 cells are expected.
        var pieces = map.Skip(1).Where(b => b != 255).GroupBy(b => b).ToList();
        Assert.Equal(new byte[] { 1, 2, 3, 4 }, pieces.Select(g => g.Key).OrderBy(b => b));
        Assert.All(pieces, g => Assert.InRange(g.Count(), 2, 16));

        // Each of eight pieces prints with a symbol of its own.
        output = Harness.Run("set Slider_Slice 8", "click Button_Solve");
        // Counts the distinct characters above '~' in the grid printed before the MapByte list,
        // not counting □ and ▦, so eight pieces need eight symbols.
        Assert.Equal(8, output.Substring(0, output.IndexOf("MapByte")).Where(c => c > '~' && c != '□' && c != '▦').Distinct().Count());
    }

    [Fact]
    public async System.Threading.Tasks.Task GeneratorGivesNullWhenPiecesCannotReachTheirSizes()
    {
        Harness.Scene("Generator");
        // The default four pieces must fill 32 free cells: sizes of at most 7 cover only 28, and
        // sizes of at least 9 need 36.
        Assert.Contains("Solve: null", Harness.Run("set Slider_MaxBlockSize 7", "click Button_Solve"));
        Assert.Contains("Solve: null", Harness.Run("set Slider_MaxBlockSize 16", "set Slider_MinBlockSize 9", "click Button_Solve"));

        // More pieces than the 32 free cells can seed: the seeding gives up (a hang fails the wait).
        System.Threading.Tasks.Task<string> solve = System.Threading.Tasks.Task.Run(() => Harness.Run("set Slider_MinBlockSize 2", "set Slider_Slice 17", "click Button_Solve"));
        Assert.Same(solve, await System.Threading.Tasks.Task.WhenAny(solve, System.Threading.Tasks.Task.Delay(30000)));
        Assert.Contains("Solve: null", await solve);
    }

    [Fact]
    public void CameraWalkPansAndPinchesBetweenFittedAndMaximumScale()
    {
        Harness.Scene("CameraWalk");
        // At the fitted scale the board spans 1080 pixels, and a drag doesn't move it.
        Assert.Equal("1080x1080 center 540,960", Where("Board"));
        Harness.Run("drag 540 960 1040 960");
        Assert.Equal("1080x1080 center 540,960", Where("Board"));

        // Pinching from 200 to 400 pixels apart doubles the board to 2160.
        Harness.Run("pinch 540 960 200 400");
        Assert.Equal("2160x2160 center 540,960", Where("Board"));
        // The 500 pixel drag right moves the centre to 1040, but the 940 pixel drag down stops 540
        // pixels off centre, at 1500.
        Harness.Run("drag 540 960 1040 960", "drag 540 960 540 1900");
        Assert.Equal("2160x2160 center 1040,1500", Where("Board"));

        // Spreading the fingers sixfold reaches only 2700, 2.5 times the fitted size, and pinching
        // in goes back to the fitted view and no smaller.
        Harness.Run("pinch 540 960 100 600");
        Assert.StartsWith("2700x2700", Where("Board"));
        Harness.Run("pinch 540 960 600 100");
        Assert.Equal("1080x1080 center 540,960", Where("Board"));
    }

    [Fact]
    public void CameraWalkEndingReturnsToTheFittedViewOverHalfASecond()
    {
        Harness.Scene("CameraWalk");
        Harness.Run("pinch 540 960 200 400", "click Button_Ending", "wait 0.2");
        // At 0.2 seconds the board is between 2160 and 1080; by 0.6 it is fitted again, and a
        // pinch no longer zooms.
        Assert.StartsWith("1692x1692", Where("Board"));
        Harness.Run("wait 0.4", "pinch 540 960 200 400");
        Assert.Equal("1080x1080 center 540,960", Where("Board"));

        Harness.Run("click Button_NewGame", "pinch 540 960 200 400");
        Assert.StartsWith("2160x2160", Where("Board"));

        // Two fingers down when the next ending starts, lifted during it: the next game forgets them.
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Stationary })
        {
            Engine.Touches.Clear();
            Engine.Touches.Add(new Touch { fingerId = 1, position = new Vector2(400, 960), phase = phase });
            Engine.Touches.Add(new Touch { fingerId = 2, position = new Vector2(700, 960), phase = phase });
            Harness.Run("wait 0.02");
        }
        // The ending starts with both fingers held, and clearing the list during it lifts them.
        Harness.Run("click Button_Ending", "wait 0.1");
        Engine.Touches.Clear();
        Harness.Run("wait 0.6");

        Harness.Run("click Button_NewGame", "pinch 540 960 200 400");
        // The next game zooms just like the first one, so the lifted fingers leave no trace.
        Assert.StartsWith("2160x2160", Where("Board"));
    }

    [Fact]
    public void FollowTargetFollowsTheBoardsX()
    {
        Harness.Scene("CameraWalk");
        Harness.Run("pinch 540 960 200 400", "drag 540 960 840 1260");
        // After the zoom and a 300 pixel drag on both axes, the marker's x matches the board's
        // centre of 840.
        Assert.Equal("60x60 center 840,1860", Where("Marker"));
    }

    [Fact]
    public void MapControlPansAndZoomsWithinItsLimits()
    {
        Harness.Scene("MapControl");
        // The wheel steps come to one net step and size 4, and the 400 pixel drag left moves the
        // camera 0.6 units right.
        Harness.Run("wheel 540 960 -0.1", "wheel 540 960 0.1", "wheel 540 960 0.1", "drag 540 960 140 960");
        string camera = Harness.Run("inspect Camera_Map");
        Assert.Contains("orthographicSize = 4", camera);
        Assert.Contains("position = (0.6, 0.0, -10.0)", camera);

        // Six more steps in stop at size 2, and seven steps out stop at 5; the newline in the
        // check rules out values such as 2.5.
        for (int i = 0; i < 6; i++)
        {
            Harness.Run("wheel 540 960 0.1");
        }
        Assert.Contains("orthographicSize = 2\n", Harness.Run("inspect Camera_Map"));
        for (int i = 0; i < 7; i++)
        {
            Harness.Run("wheel 540 960 -0.1");
        }
        Assert.Contains("orthographicSize = 5\n", Harness.Run("inspect Camera_Map"));
    }

    [Fact]
    public void AutoGridLayoutSizesItsCellsFromItsRect()
    {
        Harness.Scene("Widgets");
        // The grid works out a 190 by 180 cell from its rect, and Cell_2 is drawn at that size.
        Assert.Contains("cellSize = (190.0, 180.0)", Harness.Run("inspect Grid"));
        Assert.Equal("190x180 center 735,1720", Where("Cell_2"));
    }

    [Fact]
    public void FirstActiveSwitchesItsObjectsOnAndRemovesItself()
    {
        Harness.Scene("Widgets");
        Assert.Contains("FIRST ACTIVE", Harness.Run("screen"));
        // Once its objects are on, inspecting FirstActive gives text that starts with error.
        Assert.StartsWith("error", Harness.Run("inspect FirstActive"));
    }

    [Fact]
    public void SimpleAnimationPlaysOrRemovesItself()
    {
        Harness.Scene("Widgets");
        // At 2.9 seconds the removing animation still exists and by 3.1 it is gone, while the
        // played one stays.
        Harness.Run("click Button_Play", "wait 2.9");
        Assert.NotEmpty(Where("Anim_Removed"));
        Harness.Run("wait 0.2");
        Assert.Empty(Where("Anim_Removed"));
        Assert.NotEmpty(Where("Anim_Played"));
    }
}
