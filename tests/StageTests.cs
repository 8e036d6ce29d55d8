/*
 * Drives stage play through Harness text commands and raw frames of Engine.Touches, then checks
 * the game's singletons and save data. Pieces dragged onto the board either stay there or go back
 * to the dock, a full board clears the stage, and five clears finish a building. Hints are spent,
 * or earned by watching a video. ToStage1 or StartWith must run first, because every helper reads
 * Manager_Stage.Instance for the stage that is open. Place turns a piece's board cell into screen
 * pixels, and both Drag and the hint test aim with it, while HintTests writes a save file into a
 * new temporary folder before each boot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StageTests
{
    // Stage 1 of the first level through the stage page.
    static void ToStage1(Dictionary<string, string> settings = null)
    {
        Harness.ToMainMenu(null, settings);
        Harness.Run("click Item_City(Clone)", "wait 1", "click Item_Level(Clone)", "wait 1", "click Button_Stage_1", "wait 1.5");
    }

    // Screen point of the centre of block at its solved place moved by dx, dy cells.
    internal static Vector2 Place(Unit_Block block, float dx, float dy)
    {
        // The cell size is the x distance between the first two board cells, and it is used for
        // the y axis too.
        Vector2 cell0 = Harness.Where("board[0,0]");
        float cell = Harness.Where("board[1,0]")[0] - cell0[0];
        Point solve = Manager_Stage.Instance.Position_Solve;
        // Cells count from Position_Solve, and block.Center moves the point to the piece's centre;
        // e.g. cell0 (100, 200), cell 50, StartPosition (3, 2), Position_Solve (1, 1), Center
        // (0.5, 0.5) and no offset give x = 100 + (3 - 1 + 0.5) * 50 = 225 and y = 200 + (2 - 1 +
        // 0.5) * 50 = 275.
        return new Vector2(cell0[0] + (block.StartPosition.X + dx - solve.X + block.Center.x) * cell, cell0[1] + (block.StartPosition.Y + dy - solve.Y + block.Center.y) * cell);
    }

    // Drags piece n (1-based) so that it lands dx, dy cells off its solved place; a piece still in the
    // dock is lifted two cells above the finger.
    static void Drag(int n, int dx, int dy)
    {
        Unit_Block block = Manager_Stage.Instance.List_Blocks[n - 1];
        // A docked piece is aimed two cells lower so that, once lifted, it lands at dy; e.g. dy 0
        // aims at the row for dy -2.
        Vector2 from = Harness.Where(block.name), to = Place(block, dx, dy - (block.Current_State.CurrentState == BlockState_Dock.Instance ? 2 : 0));
        // Invariant culture keeps decimal points in the command text whatever the machine's
        // locale.
        Harness.Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", from[0], from[1], to[0], to[1]), "wait 1");
    }

    static string Cell(int x, int y)
    {
        // Returns the digits after mTileIndex in the inspect text, or an empty string when nothing
        // matches; the tests read "0" as a free cell and "1" as one filled by piece 1.
        return Regex.Match(Harness.Run($"inspect board[{x},{y}]"), @"mTileIndex = (\d+)").Groups[1].Value;
    }

    // One frame with these touches: finger id, screen position and phase for each.
    static void Touches(params (int id, Vector2 at, TouchPhase phase)[] touches)
    {
        // Clearing the list before and after means these touches last for just this one short wait
        // and don't leak into the next call or later commands.
        Engine.Touches.Clear();
        foreach (var t in touches)
        {
            Engine.Touches.Add(new Touch { fingerId = t.id, position = t.at, phase = t.phase });
        }
        Harness.Run("wait 0.01");
        Engine.Touches.Clear();
    }

    static bool InDock(int n)
    {
        // A piece counts as docked only while its transform sits directly under the dock's root.
        return Manager_Stage.Instance.List_Blocks[n - 1].transform.parent == Manager_Stage.Instance.Control_Dock.Root_Map;
    }

    [Fact]
    public void PiecesSnapOrReturnAndAFullBoardClearsTheStage()
    {
        ToStage1();
        string screen = Harness.Run("screen");
        Assert.Contains("board[0,0]", screen);
        Assert.Contains("1_tile_", screen);
        Assert.Contains("2_tile_", screen);

        Drag(1, 0, 0);
        Assert.False(InDock(1));
        // The start relative to Position_Solve, plus the first tile's position, gives the board
        // cell that tile should fill.
        Point start = Manager_Stage.Instance.List_Blocks[0].StartPosition - Manager_Stage.Instance.Position_Solve;
        Point tile = Manager_Stage.Instance.List_Blocks[0].List_Tiles[0].Position + start;
        Assert.Equal("1", Cell(tile.X, tile.Y));

        // One cell off its place, piece 2 meets piece 1 or the edge and goes back; piece 1 dropped off the
        // board goes back and frees its cells.
        Drag(2, -1, 0);
        Assert.True(InDock(2));
        Drag(1, 5, 0);
        Assert.True(InDock(1));
        // Once piece 1 has left the board, the cell its first tile filled reads 0 again.
        Assert.Equal("0", Cell(tile.X, tile.Y));

        // Dropped on its place, piece 1 leaves its ghost to fade; picked up again while it settles, it
        // follows the finger.
        Unit_Block block = Manager_Stage.Instance.List_Blocks[0];
        // Piece 1 is back in the dock here, so aiming two cells below its place drops it onto that
        // place; the 0.05 wait is short enough that the ghost clone can still be found.
        Vector2 from = Harness.Where(block.name), to = Place(block, 0, -2), place = Place(block, 0, 0);
        Harness.Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", from[0], from[1], to[0], to[1]), "wait 0.05");
        Assert.NotNull(GameObject.Find(block.name + "(Clone)"));
        // y is the piece's local height at its place, and cell is the pixel size of one cell.
        float y = block.transform.localPosition.y, cell = Harness.Where("board[1,0]")[0] - Harness.Where("board[0,0]")[0];
        Harness.Run(string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {0} {2} 0.3", place[0], place[1], place[1] - 400));
        // Local units are cells here, so a 400 pixel drag lowers the piece by 400 / cell, e.g. 8
        // when cell is 50, compared to zero decimal places.
        Assert.Equal(y - 400 / cell, block.transform.localPosition.y, 0);
        Harness.Run("wait 1");
        // Released 400 pixels below its place, piece 1 does not fit and goes back to the dock.
        Assert.True(InDock(1));

        // A second finger that comes and goes while piece 2 is dragged doesn't make it jump.
        Unit_Block piece = Manager_Stage.Instance.List_Blocks[1];
        Vector2 at = Harness.Where(piece.name), up = at + new Vector2(0, 100), far = at + new Vector2(0, 300);
        Touches((0, at, TouchPhase.Began));
        Touches((0, up, TouchPhase.Moved));
        Touches((0, far, TouchPhase.Moved), (1, new Vector2(100, 100), TouchPhase.Began));
        // The position is taken after the second finger has begun, so the check covers finger 1
        // ending and two stationary frames of finger 0.
        Vector3 held = piece.transform.position;
        Touches((0, far, TouchPhase.Moved), (1, new Vector2(100, 100), TouchPhase.Ended));
        Touches((0, far, TouchPhase.Stationary));
        Touches((0, far, TouchPhase.Stationary));
        Assert.Equal(held, piece.transform.position);
        Touches((0, far, TouchPhase.Ended));
        Harness.Run("wait 1");
        // Released away from its place, piece 2 goes back to the dock.
        Assert.True(InDock(2));

        // Both pieces on their places fill the board and clear stage 1; after the wait, the stage
        // index reads 1 and the saved log counts one clear.
        Drag(2, 0, 0);
        Drag(1, 0, 0);
        Harness.Run("wait 3");
        Assert.Equal(1, Document.Instance.StageIndex);
        Assert.Equal(1, DataSave_LogNew.Load().Get("StageClearCount"));

        Harness.Run("click Button_Back", "wait 1.5");
        Assert.Matches("  Button_Stage_2 at", Harness.Run("screen"));
    }

    [Fact]
    public void ClearingABuildingsLastStageShowsItsCompletion()
    {
        ToStage1();
        // Each of the five rounds places every piece of the open stage; the count is read again
        // each round because each stage has its own pieces.
        for (int stage = 0; stage < 5; stage++)
        {
            for (int n = 1; n <= Manager_Stage.Instance.List_Blocks.Count; n++)
            {
                Drag(n, 0, 0);
            }
            Harness.Run("wait 3");
        }
        Assert.Contains("Button_CloseBuilding", Harness.Run("wait 5", "screen"));
        Control_3DWorld world = Control_3DWorld.Instance;
        Control_GroupBuilding building = world.List_CityObjects[0].List_GroupBuildings[0];
        // The == comparison, rather than Assert.Null, also treats a destroyed Unity object as
        // missing.
        Assert.True(building.Obj_Fence == null);
        Assert.NotNull(building.Icon_New);
        Assert.Equal(eBuilding_State.Built, building.State);
        Assert.Equal(eBuilding_State.BuildComplete, building.PrevState);

        // The new building's icon moves the camera to it and goes.
        Harness.Run("click Prefab_NewBuilding(Clone)", "wait 1.5");
        // The camera target ends 5 world units to the right of the building, within one decimal
        // place, and the map camera size is 8.
        Assert.Equal(building.transform.position.x + 5, world.Camera_Target.transform.position.x, 1);
        Assert.Equal(8, world.Camera_Map.orthographicSize);
        Assert.DoesNotContain("Prefab_NewBuilding(Clone)", Harness.Run("screen"));

        Harness.Run("click Button_CloseBuilding", "wait 2");
        Assert.True(world.Camera_Map.gameObject.activeSelf);
        // Closing shows the map camera again and returns to a board, with the stage index at 5.
        Assert.Equal(5, Document.Instance.StageIndex);
        Assert.Contains("board[0,0]", Harness.Run("screen"));
    }
}

public class HintTests
{
    static string StartWith(int nHint, double fMinutesSinceVideo, Dictionary<string, string> settings = null)
    {
        // Manager_File points at the new folder before the save is written, so the game boots from
        // exactly this save.
        string dir = System.IO.Directory.CreateTempSubdirectory().FullName;
        Manager_File.Path = dir;
        // The last video time is set fMinutesSinceVideo minutes in the past, e.g. 60 for one long
        // ago and 4 for one inside the five minute wait.
        DataSave_User user = new DataSave_User { HintCount = nHint, Last_ViewRewardHint = DateTime.Now.AddMinutes(-fMinutesSinceVideo) };
        Manager_File.WriteEncryptJson("userdata.dat", user);
        Harness.ToMainMenu(dir, settings);
        return Harness.Run("click Item_City(Clone)", "wait 1", "click Item_Level(Clone)", "wait 1", "click Button_Stage_1", "wait 1.5", "screen");
    }

    [Fact]
    public void AHintMovesACopyToItsPlaceAndSpendsOne()
    {
        Assert.Contains("Text_HintCount at 653,1213: \"3\"", StartWith(3, 60));
        Unit_Block block = Manager_Stage.Instance.List_Blocks[0];

        Assert.Contains("Text_HintCount at 653,1213: \"2\"", Harness.Run("click Button_Hint", "wait 1.5", "screen"));
        // The spent hint is already written back to the save file.
        Assert.Equal(2, Manager_File.ReadEncryptJson<DataSave_User>("userdata.dat").HintCount);
        // The hint copy's centre must lie within one pixel of the piece's solved place on both
        // axes.
        Vector2 place = StageTests.Place(block, 0, 0), copy = Harness.Where("Block_01_Clone");
        Assert.InRange(copy[0] - place[0], -1, 1);
        Assert.InRange(copy[1] - place[1], -1, 1);

        Harness.Run("key Escape", "wait 1.5");
        // Escape leaves the stage for the stage page, and the piece no longer holds a hint copy.
        Assert.True(block.HintBlock == null);
        Assert.Contains("Button_Stage_1 at", Harness.Run("screen"));
    }

    [Fact]
    public void WithNoHintsAVideoGivesHintsAtMostEveryFiveMinutes()
    {
        StartWith(0, 60);
        // With no hints left, the button offers a video; accepting it adds 3 hints, shows "+3" and
        // saves them.
        Assert.Contains("Watch a video", Harness.Run("click Button_Hint", "wait 0.5", "screen"));
        string reward = Harness.Run("click Button_Yes", "wait 1", "screen");
        Assert.Contains("\"+3\"", reward);
        Assert.Contains("Text_HintCount at 653,1213: \"3\"", reward);
        Assert.Equal(3, Manager_File.ReadEncryptJson<DataSave_User>("userdata.dat").HintCount);

        StartWith(0, 4);
        // Four minutes after the last video, a countdown to the next one takes the place of the
        // offer.
        Assert.Contains("Next video in 0:5", Harness.Run("click Button_Hint", "wait 0.5", "screen"));

        // With PLAYER_ADS_NOFILL set, accepting the offer shows the not-ready message instead.
        StartWith(0, 60, new Dictionary<string, string> { { "PLAYER_ADS_NOFILL", "1" } });
        Assert.Contains("Not yet ready to video", Harness.Run("click Button_Hint", "wait 0.5", "click Button_Yes", "wait 1", "screen"));
    }
}
