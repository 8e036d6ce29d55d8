/*
 * Sets up and runs one puzzle stage, from building its pieces through input to the clear and the
 * hints. StartGame first releases the previous stage, then makes one Unit_Block per piece number
 * found in the stage map. It lays the board grid out from the dock and creates a tile for each
 * empty board cell. Update drives a fade pulse and, while play is on, turns press, drag and
 * release into picking, moving and dropping a block. FillTile, SetEmpty, SetFill and
 * CheckEmptyPosition subtract Position_Solve from a grid point to reach Data_PlayStage's cells.
 * When a drop leaves CellCount at 0, ClearStage records the clear and then either shows a
 * completed building or goes on through LevelUp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a stage: its board, its pieces in the dock, the input, the clear and the hints.
/// </summary>
public class Manager_Stage : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a second instance logs an error but still replaces the first.
    /// </summary>
    public static Manager_Stage Instance = null;

    public Control_BlockDock Control_Dock;
    public CanvasScaler CanvasScaler_Game;
    public Control_GameUI Control_GameUI;

    public Transform Root_Stage;
    public Transform Root_Map;

    public Unit_Block Prefab_Block;
    public Unit_Tile Prefab_Tile;

    /// <summary>
    /// Rebuilt by StartGame and destroyed with their objects by Release, as are the hint blocks
    /// below.
    /// </summary>
    public List<Unit_Block> List_Blocks = new List<Unit_Block>();
    public List<Unit_Block> List_HintBlocks = new List<Unit_Block>();
    public List<Sprite> List_BlockSprite = new List<Sprite>();

    /// <summary>
    /// Data_GameStage's Map holds piece numbers, which give the blocks; Data_PlayStage, built from
    /// Field, holds the board's cells.
    /// </summary>
    public GameData_Stage Data_GameStage;
    public GameData_Stage Data_PlayStage;
    public PlayData_Stage PlayData;

    public float DockSize;
    /// <summary>
    /// Pulses between 0.3 and 1 over two seconds; see Update.
    /// </summary>
    public float FadeValue;
    public int RewardHintCount = 3;

    public bool IsPlay;
    public Unit_Block Current_Block;
    float m_fFade;

    public Point Position_Solve
    {
        get { return Control_Dock.Position_Solve; }
    }

    private void Awake()
    {
        if (Instance != null)
        {
            Debug.LogError(name + " duplicate");
        }

        Instance = this;
    }

    private void Start()
    {
        Document.Instance.OnChange_HintCount += Refresh_HintCount;
    }

    public void StartGame(int nStageIndex)
    {
        // Clears the blocks and tiles of any earlier stage, so LevelUp can call StartGame again
        // without leaving objects behind.
        Release();

        Document.Instance.StageIndex = nStageIndex;
        PlayData = new PlayData_Stage();
        PlayData.DataStage = Document.Instance.Current_Stage();

        Data_GameStage = new GameData_Stage();
        Data_GameStage.Init(PlayData.DataStage.Data);

        // Pieces are numbered 1 to Slice, and each block gets every map cell carrying its number:
        // cells of value 2 at (0,0) and (1,0) give block 2 those two points.
        for (int n = 1; n <= Data_GameStage.Slice; n++)
        {
            List<Point> listPt = new List<Point>();
            for (int x = 0; x < Data_GameStage.MapSizeX; x++)
            {
                for (int y = 0; y < Data_GameStage.MapSizeY; y++)
                {
                    if (Data_GameStage.Map[x, y] == n)
                    {
                        listPt.Add(new Point(x, y));
                    }
                }
            }
            Unit_Block block = Instantiate(Prefab_Block, Root_Stage);
            block.Init(this, listPt, (byte)n, (byte)n);
            List_Blocks.Add(block);
        }

        CanvasScaler_Game.gameObject.SetActive(true);
        Control_Dock.Init(this);
        foreach (Unit_Block block in List_Blocks)
        {
            block.ResetStartPosition();
        }

        // The board's grid: the dock's cell size, its columns, and row 0 just above the dock.
        float fCell = Control_Dock.CellSize;
        Root_Stage.localScale = Vector3.one * fCell;
        // With FieldX 5 and a cell of 100, x moves by (100 - 500) * 0.5 = -200, so columns 0 to 4
        // centre at -200, -100, 0, 100 and 200 about the dock's position; y puts row 0's centres
        // half a cell above the dock rect's top.
        Root_Stage.localPosition = Control_Dock.transform.localPosition + new Vector3((fCell - Control_Dock.FieldX * fCell) * 0.5f, ((RectTransform)Control_Dock.transform).rect.yMax + fCell * 0.5f, 0);

        Data_PlayStage = new GameData_Stage();
        // Only cells of value 0 get a tile; the others stay null in Units, which Release relies
        // on.
        Data_PlayStage.Init(Data_GameStage.Field, Data_GameStage.MapSizeX);
        Data_PlayStage.Units = new Unit_Tile[Data_GameStage.MapSizeX, Data_GameStage.MapSizeY];
        for (int x = 0; x < Data_GameStage.MapSizeX; x++)
        {
            for (int y = 0; y < Data_GameStage.MapSizeY; y++)
            {
                if (Data_PlayStage.Map[x, y] == 0)
                {
                    Unit_Tile tile = Instantiate(Prefab_Tile, Root_Map);
                    tile.name = string.Format("board[{0},{1}]", x, y);
                    tile.transform.localScale = Vector3.one * 0.01f;
                    // Tiles sit in the same grid coordinates the blocks use, offset by
                    // Position_Solve.
                    tile.transform.localPosition = new Vector3(Position_Solve.X + x, Position_Solve.Y + y, 1);
                    tile.Init(0, -1);
                    Data_PlayStage.Units[x, y] = tile;
                }
            }
        }

        Manager_Touch.Instance.SetCurrentCamera(eState_Camera.Game);
        Refresh_HintCount();
        // Set last, so Update takes no input until the whole stage is built.
        IsPlay = true;
    }

    void Release()
    {
        foreach (Unit_Block block in List_Blocks)
        {
            Destroy(block.gameObject);
        }
        foreach (Unit_Block block in List_HintBlocks)
        {
            Destroy(block.gameObject);
        }
        List_Blocks.Clear();
        List_HintBlocks.Clear();
        // Units is null before the first stage, and it holds null wherever no tile was made.
        if (Data_PlayStage.Units != null)
        {
            foreach (Unit_Tile tile in Data_PlayStage.Units)
            {
                if (tile != null)
                {
                    Destroy(tile.gameObject);
                }
            }
        }
        // Drops any block still held, so a later release cannot act on a destroyed block.
        Current_Block = null;
        IsPlay = false;
    }

    private void Update()
    {
        // Triangle wave: a phase of 0.5 and a phase of 1.5 both give 0.3 + 0.7 * 0.5 = 0.65, and a
        // phase of 1 gives 1. It is computed before the early return, so it runs even while play
        // is paused.
        m_fFade = (m_fFade + Time.deltaTime) % 2f;
        FadeValue = 0.3f + 0.7f * (m_fFade < 1f ? m_fFade : 2f - m_fFade);

        // Input and play time stop while no stage is playing, while the game is outside its Game
        // state, or while a popup shows.
        if (!IsPlay || Manager_Game.Instance.State != eState_Game.Game || Manager_Popup.Instance.IsShowPopup)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClick_Back();
            return;
        }

        PlayData.PlayTime += Time.deltaTime;
        Manager_Touch touch = Manager_Touch.Instance;
        switch (touch.CurrentTouch)
        {
            case Touch_State.Press:
                Vector3 pos = touch.CurrentCamera.ScreenToWorldPoint(touch.Current_Position);
                // Only a hit score above 0 picks a block, and on a tie the earlier block in
                // List_Blocks keeps it.
                int nMaxHit = 0;
                foreach (Unit_Block block in List_Blocks)
                {
                    int nHit = block.Check_RectHit(pos);
                    if (nHit > nMaxHit)
                    {
                        nMaxHit = nHit;
                        Current_Block = block;
                    }
                }
                if (Current_Block != null)
                {
                    Current_Block.Change_State(BlockState_Move.Instance);
                }
                break;
            case Touch_State.Drag:
                if (Current_Block != null)
                {
                    // Moves by the negated WorldDelta, in world units, and leaves z alone.
                    Current_Block.transform.position -= new Vector3(touch.WorldDelta.x, touch.WorldDelta.y, 0);
                }
                break;
            case Touch_State.Release:
                if (Current_Block != null)
                {
                    Current_Block.DragRelease();
                    Current_Block = null;
                    // Every drop of a held block counts as a move, whatever it did on the board.
                    PlayData.MoveCount++;
                    if (Data_PlayStage.CellCount == 0)
                    {
                        StartCoroutine(ClearStage());
                    }
                }
                break;
        }
    }

    IEnumerator ClearStage()
    {
        // Turned off first, so input and hints stop during the two-second clear sequence.
        IsPlay = false;
        bool bFirstClear = Document.Instance.ClearStage(PlayData);
        Admob.Instance.Check_Interstital();

        yield return new WaitForSeconds(0.5f);
        foreach (Unit_Block block in List_Blocks)
        {
            block.MakeBlockBomb();
        }
        yield return new WaitForSeconds(1.5f);

        Data_Stage stage = PlayData.DataStage;
        Control_GroupBuilding building = null;
        // A completed building is looked for only on a first clear; otherwise, or when none is
        // found, play goes on with LevelUp.
        if (bFirstClear)
        {
            building = Control_3DWorld.Instance.List_CityObjects[Document.Instance.CityIndex].Find_CompleteBuilding(Document.Instance.LevelIndex, stage.Index);
        }
        if (building != null)
        {
            // ShowBlock undoes this later, hiding the building and showing the game canvas again.
            Release();
            CanvasScaler_Game.gameObject.SetActive(false);
            Control_3DWorld.Instance.Show_CompleteBuilding(building);
        }
        else
        {
            LevelUp();
        }
    }

    public void ChangeDockSize(float fDockSize)
    {
        DockSize = fDockSize;
    }

    /// <summary>
    /// pt is a cell of the board's grid; 0xFF empties it, any other index fills it.
    /// </summary>
    public void FillTile(Point pt, byte nTile)
    {
        // 0xFF marks an empty cell; any other value is written into the cell as it is.
        if (nTile == 0xFF)
        {
            SetEmpty(pt);
        }
        else
        {
            SetFill(pt, nTile);
        }
    }

    public void SetEmpty(Point pt)
    {
        // pt must lie on the board, because unlike CheckEmptyPosition this method makes no range
        // check.
        Data_PlayStage[pt.X - Position_Solve.X, pt.Y - Position_Solve.Y] = 0;
    }

    public void SetFill(Point pt, byte nTile)
    {
        Data_PlayStage[pt.X - Position_Solve.X, pt.Y - Position_Solve.Y] = nTile;
    }

    public bool CheckEmptyPosition(Point pt)
    {
        int x = pt.X - Position_Solve.X;
        int y = pt.Y - Position_Solve.Y;
        // With Position_Solve at (2,3), the point (4,3) maps to cell (2,0); the result is true
        // only inside the map and on a cell holding 0.
        return x >= 0 && y >= 0 && x < Data_PlayStage.MapSizeX && y < Data_PlayStage.MapSizeY && Data_PlayStage[x, y] == 0;
    }

    public void ShowBlock()
    {
        Control_3DWorld.Instance.Hide_CompleteBuilding();
        CanvasScaler_Game.gameObject.SetActive(true);
    }

    public void LevelUp()
    {
        int nNext = Document.Instance.StageIndex + 1;
        // With 10 stages and StageIndex 9, nNext is 10, which is not below 10, so play returns to
        // the menu instead.
        if (nNext < Document.Instance.Current_ListStage().Count)
        {
            Manager_Fade.FadeOnOff(() => StartGame(nNext), null, 0.5f);
        }
        else
        {
            OnClick_Back();
        }
    }

    public void OnClick_Back()
    {
        Manager_Fade.FadeOnOff(() =>
        {
            // All of the teardown and the switch back to the menu run inside the fade.
            Release();
            CanvasScaler_Game.gameObject.SetActive(false);
            Manager_Touch.Instance.SetCurrentCamera(eState_Camera.Menu);
            Manager_Popup.Instance.Set_Camera_UI();
            Control_3DWorld.Instance.Show();
            Manager_MainMenu.Instance.ReturnStage((int)eMenu_Type.Stage);
        }, null, 0.5f);
    }

    public void Refresh_HintCount()
    {
        Control_GameUI.Text_HintCount.text = Document.Instance.HintCount.ToString();
    }

    public void OnClick_Hint()
    {
        if (!IsPlay)
        {
            return;
        }

        if (Document.Instance.HintCount > 0)
        {
            // Takes the first block that has not shown a hint yet, passing over blocks that are in
            // BlockState_Stage and resting at their start position.
            Unit_Block block = List_Blocks.Find(b => !b.UseHint && !(b.Current_State.CurrentState == BlockState_Stage.Instance && b.Position.Equals(b.StartPosition)));
            if (block != null)
            {
                block.ShowHint();
                PlayData.UseHintCount++;
                Document.Instance.HintCount--;
                // Saved right away, so the spent hint persists.
                Document.Instance.Save();
            }
        }
        else if (Document.Instance.Next_VideoTime() < DateTime.Now)
        {
            Manager_Popup.CreatePopup_YesNo("Hint", string.Format("Watch a video for {0} hints?", RewardHintCount), OnYes_RewardVideo);
        }
        else
        {
            TimeSpan wait = Document.Instance.Next_VideoTime() - DateTime.Now;
            // A wait of 125 seconds shows as "2:05".
            Manager_Popup.CreatePopup_OK("Hint", string.Format("Next video in {0}:{1:00}", (int)wait.TotalMinutes, wait.Seconds));
        }
    }

    void OnYes_RewardVideo()
    {
        if (!Admob.Instance.Show_RewardVideo(OnComplete_RewardVideo))
        {
            Manager_Popup.CreatePopup_OK("Sorry", "Not yet ready to video");
        }
    }

    void OnComplete_RewardVideo()
    {
        // Adds the reward to this play's record, logs it, and shows the reward popup.
        PlayData.GetHintCount += RewardHintCount;
        Document.Instance.SetLog_RewardVideo_Hint(RewardHintCount);
        Manager_Popup.CreatePopup_RewardHint(RewardHintCount);
    }
}
