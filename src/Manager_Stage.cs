using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a stage: its board, its pieces in the dock and the hints. The members are those its
/// callers use; the play itself is filled in by the stage issue.
/// </summary>
public class Manager_Stage : MonoBehaviour
{
    public static Manager_Stage Instance = null;

    public Control_BlockDock Control_Dock;
    public CanvasScaler CanvasScaler_Game;

    public Transform Root_Stage;
    public Transform Root_Map;

    public Unit_Block Prefab_Block;
    public Unit_Tile Prefab_Tile;

    public List<Unit_Block> List_Blocks = new List<Unit_Block>();
    public List<Unit_Block> List_HintBlocks = new List<Unit_Block>();
    public List<Sprite> List_BlockSprite = new List<Sprite>();

    public GameData_Stage Data_GameStage;

    public float DockSize;
    public float FadeValue;

    /// <summary>
    /// The board's cell offset inside the dock field, which Control_Dock works out when it lays
    /// the stage out.
    /// </summary>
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

    public void StartGame(int nStageIndex)
    {
    }

    public void ChangeDockSize(float fDockSize)
    {
        DockSize = fDockSize;
    }

    public void FillTile(Point pt, byte nTile)
    {
    }

    public void SetEmpty(Point pt)
    {
    }

    public void SetFill(Point pt, byte nTile)
    {
    }

    public bool CheckEmptyPosition(Point pt)
    {
        return false;
    }

    public void ShowBlock()
    {
    }

    public void LevelUp()
    {
    }
}
