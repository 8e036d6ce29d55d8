/*
 * Lays out a stage's puzzle blocks in a dock grid under the camera and records which cells they
 * cover. Init clears old tiles and sizes the grid from the canvas reference resolution, the camera
 * viewport height and the manager's DockSize. It then calls BlockIntoDock to place the blocks and
 * MakeField2 to spawn a tile under each covered cell. BlockIntoDock puts blocks in one row, stacks
 * the rest in pairs when the row runs out, and otherwise searches for free cells; when nothing
 * fits it shrinks the cell size or enlarges the dock and calls itself again. Each pass rebuilds
 * the shared FieldX, FieldY, CellSize and AllField.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Control_BlockDock : MonoBehaviour
{
    public Camera GameCamera;
    /// <summary>
    /// World size of one cell, set in BlockIntoDock as the requested cell size times the
    /// screen-to-reference height ratio; the map roots are scaled by it.
    /// </summary>
    public float CellSize;

    //-------------------------------------------
    // 정답지 : 왼쪽 위가 자기가(x,0) 인 좌표계
    //-------------------------------------------
    public Point Position_Solve;

    // 현재 화면에 표시되는 갯수
    public int FieldX;
    public int FieldY;

    public Transform Root_MapTile;
    public Transform Root_Map;
    public GameData_Stage Stage;
    public GameObject Obj_Center;
    public Unit_Tile Prefab_Tile;

    public Manager_Stage Manager;
    /// <summary>
    /// Tiles spawned by MakeField or MakeField2; Init destroys and clears them first, so calling
    /// Init again does not stack tiles.
    /// </summary>
    public List<Unit_Tile> List_BGTiles = new List<Unit_Tile>();
    float uiWidthRatio;
    float uiHeightRatio;
    float fGameWidth;
    float fGameHeight;
    /// <summary>
    /// Viewport height of GameCamera as a 0–1 fraction; widths and heights are divided by it, so a
    /// camera covering half the screen doubles the computed extent.
    /// </summary>
    float fCameraHeight;

    // 정답 필드 TEST
    public byte[,] AllField;

    #region Init

    /// <summary>
    /// fCellSize is in reference-resolution units, and Init may lower it before BlockIntoDock
    /// applies the screen ratio. Manager.List_Blocks must not be empty, because Max throws on an
    /// empty sequence.
    /// </summary>
    public void Init(Manager_Stage manager, float fCellSize = 40.0f)
    {
        for (int i = 0; i < List_BGTiles.Count; i++)
            Destroy(List_BGTiles[i].gameObject);
        List_BGTiles.Clear();

        Manager = manager;
        Stage = manager.Data_GameStage;

        // BlockIntoDock recomputes all of these and overwrites FieldX and FieldY, and its
        // fGameHeight also includes uiHeightRatio; here they serve only to pick a first cell size.
        fCameraHeight = GameCamera.rect.height;
        uiWidthRatio = Screen.width / Manager.CanvasScaler_Game.referenceResolution.x;
        uiHeightRatio = Screen.height / Manager.CanvasScaler_Game.referenceResolution.y;
        fGameWidth = ((Manager.CanvasScaler_Game.referenceResolution.x - 80.0f) / fCameraHeight) * uiWidthRatio;
        float ratio = ((Manager.DockSize) / fCameraHeight);
        fGameHeight = (Manager.DockSize) / fCameraHeight;

        FieldX = (int)(fGameWidth / fCellSize);
        FieldY = (int)(fGameHeight / fCellSize);

        List<Unit_Block> sortBlockList = new List<Unit_Block>();
        sortBlockList.AddRange(Manager.List_Blocks);
        // Widest first, then tallest among equal widths, the same order BlockIntoDock uses.
        sortBlockList.Sort((x, y) => 
        {
            if (x.Size.X > y.Size.X)
                return -1;
            else if (x.Size.X < y.Size.X)
                return 1;
            else if (x.Size.Y > y.Size.Y)
                return -1;
            else if (x.Size.Y < y.Size.Y)
                return 1;
            else
                return 0;
        });
            
        int dockDirect = 0;

        // Tallest block plus one empty row above and one below.
        int MaxBlockSizeY = sortBlockList.Max(x => x.Size.Y) + 2;
        if (MaxBlockSizeY > FieldY)
        {
            // Shrinks cells so the height holds MaxBlockSizeY + 2 rows; e.g. fGameHeight 200 and
            // fCellSize 40 give FieldY 5, a tallest block of 4 gives MaxBlockSizeY 6, so fCellSize
            // becomes 200 / 8 = 25.
            fCellSize = fGameHeight / (MaxBlockSizeY + 2);
            FieldX = (int)(fGameWidth / fCellSize);
            FieldY = (int)(fGameHeight / fCellSize);
        }

        int blockOffset = 1;
        int blockSizeX = sortBlockList.Sum(arg => arg.Size.X + 1);
        int specLength = blockSizeX + (blockOffset * (sortBlockList.Count + 1));
        if (FieldX < specLength)
        {
            dockDirect = 2;
            FieldX = (int)(fGameWidth / fCellSize);
            FieldY = (int)(fGameHeight / fCellSize);
        }
        else
        {
            dockDirect = 1;
        }

        // Must run before MakeField2, which reads the AllField that BlockIntoDock fills.
        BlockIntoDock(fCellSize);
        MakeField2();
    }

    /// <summary>
    /// Recursive: when blocks do not fit it retries with a smaller cell size or, below a size
    /// threshold, asks the manager for a larger dock, then returns. Only the innermost call that
    /// succeeds finishes the layout; grids and positions from earlier calls are overwritten.
    /// </summary>
    void BlockIntoDock(float fCellSize)
    {
        uiWidthRatio = Screen.width / Manager.CanvasScaler_Game.referenceResolution.x;
        uiHeightRatio = Screen.height / Manager.CanvasScaler_Game.referenceResolution.y;
        fGameWidth = ((Manager.CanvasScaler_Game.referenceResolution.x - 80.0f) / fCameraHeight) * uiWidthRatio;
        fGameHeight = Manager.DockSize / fCameraHeight * uiHeightRatio;
        CellSize = fCellSize * uiHeightRatio;

        FieldX = (int)(fGameWidth / CellSize);
        FieldY = (int)(fGameHeight / CellSize);


        Root_MapTile.localScale = new Vector3(CellSize, CellSize, 1.0f);

        // Column where the stage map would start if centred: half the free width, in cells.
        Position_Solve.X = (int)((((fGameWidth / 2.0f) - (Stage.MapSizeX * CellSize / 2.0f)) / CellSize));
        Position_Solve.Y = (int)(FieldY * 0.6f);

        // 최하단에 유격을 두도록
        if (Stage.MapSizeY + Position_Solve.Y >= FieldY - 1)
        {
            // E.g. FieldY 10 and MapSizeY 5 give Y 6; since 5 + 6 >= 9, Y becomes 10 - 2 - 5 = 3,
            // leaving rows 8 and 9 free.
            Position_Solve.Y = FieldY - 2 - Stage.MapSizeY;
        }

        Obj_Center.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        float centerMin = (FieldY % 2) == 0 ? CellSize * 0.5f : 0.0f;
        // Offsets by half the grid so cell centres are symmetric about the parent origin in x,
        // i.e. -(FieldX - 1) * CellSize / 2, and the grid spans half its height below the origin
        // in y.
        Root_Map.transform.localPosition = new Vector3((((-FieldX) * CellSize) + CellSize) * 0.5f, -((FieldY * CellSize) * 0.5f), 0.0f);
        Root_Map.transform.localScale = new Vector3(CellSize, CellSize, 1.0f);
        Root_MapTile.transform.localScale = Vector3.one;

        // 정답 만들기
        AllField = new byte[FieldX, FieldY];

        // 블럭 배치 규칙 간소화를 위해서 블록들 배열
        List<Unit_Block> list = new List<Unit_Block>();
        List<Unit_Block> leftList = new List<Unit_Block>();

        list.AddRange(Manager.List_Blocks);
        list.Sort((x, y) => 
        {
            if (x.Size.X > y.Size.X)
                return -1;
            else if (x.Size.X < y.Size.X)
                return 1;
            else if (x.Size.Y > y.Size.Y)
                return -1;
            else if (x.Size.Y < y.Size.Y)
                return 1;
            else
                return 0;
        });

        int dockDirect = 0;

        int dockOffset = 1;
        int blockSizeX = list.Sum(arg => arg.Size.X + 1);
        int MaxBlockSizeY = list.Max(arg => arg.Size.Y + 2);

        // The grid is too short for the tallest block plus its margin rows. At fCellSize 30 or
        // more the cell size drops by 4 and layout restarts (40, 36, 32, 28); below 30 the dock
        // grows by one cell size and the same size is retried.
        if (MaxBlockSizeY >= FieldY)
        {
            Debug.Log("!!");
            if (fCellSize < 30.0f)
            {
                Manager.ChangeDockSize(Manager_Stage.Instance.DockSize + fCellSize);
                BlockIntoDock(fCellSize);
            }
            else
            {
                BlockIntoDock(fCellSize - 4.0f);
            }
            return;
        }
        
        int specLength = blockSizeX + (dockOffset * (list.Count + 1));

        if (FieldX < specLength)
        {
            dockDirect = 2;
        }
        else
        {
            dockDirect = 1;
        }

        int rotateIndex = -1;
        int checkWidth = 0;
        int checkX = 0;

        List<Unit_Block> verticalArr = new List<Unit_Block>();

        bool changeRotate = false;

        // Order General Arrangement
        for (int i = 0; i < list.Count; i++)
        {
            // Every block is moved under Root_MapTile at unit scale before any block is
            // positioned.
            list[i].transform.SetParent(Root_MapTile);
            list[i].transform.localScale = Vector3.one;
        }

        int centerY = FieldY / 2;

        // Row mode runs until rotateIndex is set: each block goes at column checkX, centred on
        // centerY. After that, each further block is stacked in the column of the shortest block
        // still alone in the row.
        for (int i = 0; i < list.Count; i++)
        {
            if (rotateIndex != -1)
            {
                // 세로로 두기
                Unit_Block targetBlock = null;
                // Picks the shortest unpaired block; scanning from the end and replacing only on a
                // strictly smaller height means the last of equal-height blocks wins.
                for (int j = leftList.Count - 1; j >= 0; j--)
                {
                    if (targetBlock == null)
                    {
                        targetBlock = leftList[j];

                    }
                    else
                    {
                        if (targetBlock.Size.Y > leftList[j].Size.Y)
                        {
                            targetBlock = leftList[j];
                        }
                    }
                }

                // No unpaired block is left, so this and the later blocks go to the free-cell
                // search below.
                if (targetBlock == null)
                {
                    rotateIndex = i;
                    changeRotate = true;
                    break;
                }

                // Both heights, one row each and three spare rows must fit; e.g. FieldY 12 with
                // heights 2 and 3 needs more than 10 rows, so the pair is stacked.
                if (FieldY <= targetBlock.Size.Y + 1 + list[i].Size.Y + 1 + 3)
                {
                    rotateIndex = i;
                    changeRotate = true;
                    break;
                }

                // Centres the pair: (12 - (2 + 1 + 3 + 1)) / 2 = 2, so the row block moves to Y 2
                // (rows 2–3) and the current block starts at 2 + 2 + 2 = 6, leaving rows 4 and 5
                // empty.
                int centerPoint = (FieldY - (targetBlock.Size.Y + 1 + list[i].Size.Y + 1)) / 2;
                targetBlock.Position.Y = centerPoint;
                targetBlock.DockPosition.Set(targetBlock.Position);
                targetBlock.SetPosition();

                // Removed so that no block is paired twice.
                leftList.Remove(targetBlock);

                verticalArr.Add(targetBlock);

                list[i].Position.Set(targetBlock.Position.X, centerPoint + targetBlock.Size.Y + 2);
                list[i].DockPosition.Set(list[i].Position);
                list[i].SetPosition();
            }
            else
            {
                int x = (list[i].Size.X / 2);
                // Vertically centred on the grid middle using the block's Center offset.
                list[i].Position = new Point(checkX, (int)(centerY - list[i].Center.y));
                list[i].DockPosition.Set(list[i].Position);
                list[i].SetPosition();

                // Advances by width plus two, leaving two empty columns before the next block.
                checkX += list[i].Size.X + 1 + dockOffset;

                leftList.Add(list[i]);

                // Switches to stacking when the next block plus two columns would pass FieldX;
                // e.g. FieldX 20, checkX 14 and a next width of 5 give 21 > 20.
                if ((list.Count - 1) > i && checkX + list[i + 1].Size.X + 2 > FieldX)
                {
                    rotateIndex = i;
                    checkWidth = list.Count - rotateIndex;
                }
            }
        }

        if (changeRotate)
        {
            // Every block already placed, at indices below rotateIndex, is marked first so the
            // search avoids it.
            for (int i = 0; i < rotateIndex; i++)
            {
                list[i].FillMap(ref AllField, 1);
            }

            for (int i = rotateIndex; i < list.Count; i++)
            {
                bool isLoop = false;
                // Scans columns, then rows, starting at 1 and stopping short of the far edges. The
                // first spot where CheckEmptyPositionBorder succeeds is taken and marked at once,
                // so later blocks avoid it.
                for (int j = 1; j < FieldX - list[i].Size.X - 1; j++)
                {
                    if (isLoop)
                        break;

                    for (int k = 1; k < FieldY - list[i].Size.Y - 1; k++)
                    {
                        if (isLoop)
                            break;

                        // 혹시 모르니 유격을 줘서 비교해줌.
                        if (list[i].CheckEmptyPositionBorder(ref AllField, j, k))
                        {
                            list[i].Position = new Point(j, k);
                            list[i].DockPosition.Set(list[i].Position);
                            list[i].SetPosition();
                            list[i].FillMap(ref AllField, 1);
                            Debug.Log($"{i} Find!");
                            isLoop = true;
                        }
                    }
                }

                // No free spot was found. Below a cell size of 20 the dock grows by one cell and
                // layout restarts, stopping with an error once DockSize exceeds 1000; otherwise
                // the cell size drops by 4.
                if (!isLoop)
                {
                    if (fCellSize < 20.0f)
                    {
                        Manager_Stage.Instance.ChangeDockSize(Manager_Stage.Instance.DockSize + fCellSize);
                        if (Manager_Stage.Instance.DockSize > 1000)
                        {
                            Debug.LogError("Error");
                            return;
                        }
                        BlockIntoDock(fCellSize);
                    }
                    else
                    {
                        BlockIntoDock(fCellSize - 4.0f);
                    }
                    return;
                }
            }
        }
        
        // Marks every block's cells with 1 for MakeField2 and switches each block to the dock
        // state; cells already marked in the search are rewritten with the same value.
        for (int i = 0; i < list.Count; i++)
        {
            list[i].FillMap(ref AllField, 1);
            list[i].Change_State(BlockState_Dock.Instance);
        }

        // One past the rightmost covered column. The map root shifts by half the unused columns to
        // centre the blocks; e.g. FieldX 20 and maxX 16 shift it right by 2 cells.
        int maxX = list.Max(arg => arg.Position.X + arg.Size.X + 1);
        int maxY = list.Max(arg => arg.Position.Y + arg.Size.Y + 1);

        Root_Map.transform.localPosition += new Vector3(((FieldX - maxX) * 0.5f) * CellSize, 0.0f, 0.0f);
    }

    

    /// <summary>
    /// Copies the stage map into AllField at offset Position_Solve, with 255 outside the map. It
    /// then spawns a background tile without a collider for every cell, tinted by whether its value
    /// is below 200, exactly 255, or anything else.
    /// </summary>
    void MakeField()
    {
        Position_Solve = new Point(Position_Solve.X, Position_Solve.Y);
        // 정답 만들기
        AllField = new byte[FieldX, FieldY];
        Point pt = new Point();
        int nTile = 255;

        Debug.LogFormat("{0} x {1}", FieldX, FieldY);

        for (int j = 0; j < FieldX; j++)
        {
            for (int k = 0; k < FieldY; k++)
            {
                int xAxis = j - Position_Solve.X;
                int yAxis = k - Position_Solve.Y;

                Debug.LogFormat("{0}, {1} : {2} {3}", j, k, Position_Solve.X, Position_Solve.Y);
                if (xAxis >= 0 && yAxis >= 0 && xAxis < Stage.MapSizeX && yAxis < Stage.MapSizeY)
                {
                    AllField[j, k] = Stage.Map[xAxis, yAxis];
                }
                else
                {
                    AllField[j, k] = 255;
                }
            }
        }

        // 바닥 타일 배치
        for (int j = 0; j < FieldX; j++)
        {
            for (int k = 0; k < FieldY; k++)
            {
                int xAxis = j - Position_Solve.X;
                int yAxis = k - Position_Solve.Y;

                nTile = AllField[j, k];

                Unit_Tile tileBG = GameObject.Instantiate(Prefab_Tile);

                // 정답지 대상임.
                tileBG.name = string.Format("dock[{0},{1}]", j, k);
                tileBG.transform.SetParent(Root_MapTile);
                tileBG.transform.localScale = Vector3.one * 0.01f;
                tileBG.transform.localPosition = new Vector3(j, k, 1);

                tileBG.Init(0, -1);
                List_BGTiles.Add(tileBG);
                Destroy(tileBG.GetComponent<PolygonCollider2D>());

                pt.X = j;
                pt.Y = k;

                if (nTile < 200)
                    tileBG.MySprite.color = new Color32(129, 116, 116, 127);
                else if (nTile == 255)
                    tileBG.MySprite.color = new Color(0f, 0f, 0f, 0.1f);
                else
                    tileBG.MySprite.color = new Color32(0, 0, 0, 255);
            }
        }
    }
    /// <summary>
    /// Spawns a tile under Root_MapTile, initialised with 26 and -1, for each cell holding 1, at
    /// local position (j, k) and scale 0.01; cells with other values get no tile.
    /// </summary>
    void MakeField2()
    {
        Position_Solve = new Point(Position_Solve.X, Position_Solve.Y);

        Point pt = new Point();
        byte nTile = 255;

        // 바닥 타일 배치
        for (int j = 0; j < FieldX; j++)
        {
            for (int k = 0; k < FieldY; k++)
            {
                int xAxis = j - Position_Solve.X;
                int yAxis = k - Position_Solve.Y;

                nTile = AllField[j, k];   // Fill 된 건 1로 마킹

                if (nTile != 1)
                    continue;

                Unit_Tile tileRoad = GameObject.Instantiate(Prefab_Tile);
                tileRoad.name = string.Format("map[{0},{1}]", j, k);
                tileRoad.transform.SetParent(Root_MapTile);
                tileRoad.transform.localScale = Vector3.one * 0.01f;
                tileRoad.transform.localPosition = new Vector3(j, k, 1);

                tileRoad.Init(26, -1);
                List_BGTiles.Add(tileRoad);

                pt.X = j;
                pt.Y = k;
            }
        }
    }
    /// <summary>
    /// Maps each listed mask value to an index from 0 to 14; any value not listed returns -1.
    /// </summary>
    int GetIndex(byte mask)
    {
        int nIndex = -1;
        switch (mask)
        {
            case byte.MinValue: //0
                nIndex = 0;
                break;
            case 1:
            case 4:
            case 16:
            case 64:
                nIndex = 1;
                break;
            case 5:
            case 20:
            case 65:
            case 80:
                nIndex = 2;
                break;
            case 17:
            case 68:
                nIndex = 4;
                break;
            case 7:
            case 28:
            case 112:
            case 193:
                nIndex = 3;
                break;
            case 21:
            case 69:
            case 81:
            case 84:
                nIndex = 5;
                break;
            case 23:
            case 92:
            case 113:
            case 197:
                nIndex = 6;
                break;
            case 29:
            case 71:
            case 116:
            case 209:
                nIndex = 7;
                break;
            case 31:
            case 124:
            case 199:
            case 241:
                nIndex = 8;
                break;
            case 85:
                nIndex = 9;
                break;
            case 87:
            case 93:
            case 117:
            case 213:
                nIndex = 10;
                break;
            case 95:
            case 125:
            case 215:
            case 245:
                nIndex = 11;
                break;
            case 119:
            case 221:
                nIndex = 12;
                break;
            case 127:
            case 223:
            case 247:
            case 253:
                nIndex = 13;
                break;
            case byte.MaxValue: //255
                nIndex = 14;
                break;
        }
        return nIndex;
    }
    /// <summary>
    /// Returns a z rotation of -90, -180 or -270 degrees for the listed masks and the identity
    /// matrix for all others.
    /// </summary>
    Matrix4x4 GetTransform(byte mask)
    {
        Matrix4x4 trans = Matrix4x4.identity;
        switch (mask)
        {
            case 68:
            case 116:
            case 84:
            case 92:
            case 93:
            case 124:
            case 125:
            case 221:
            case 004:
            case 020:
            case 028:
            case 253:
                trans = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, -90), new Vector3(1, 1, 1));
                break;
            case 112:
            case 113:
            case 117:
            case 080:
            case 081:
            case 245:
            case 247:
            case 016:
            case 209:
            case 241:
                trans = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, -180), new Vector3(1, 1, 1));
                break;
            case 064:
            case 065:
            case 069:
            case 071:
            case 197:
            case 199:
            case 213:
            case 215:
            case 223:
            case 193:
                trans = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, -270), new Vector3(1, 1, 1));
                break;
        }
        return trans;
    }
    /// <summary>
    /// True when the offset position lies exactly one cell outside the grid on any side, or lies
    /// inside the grid and holds nTargetTile; positions farther out return false.
    /// </summary>
    bool TileValue(Point pt, Point offset, int nTargetTile)
    {
        Point pos = pt + offset;
        if (pos.X == -1 ||
            pos.Y == -1 ||
            pos.X == AllField.GetLength(0) ||
            pos.Y == AllField.GetLength(1))
            return true;

        if (pos.X < 0 || pos.Y < 0)
            return false;
        if (pos.X > AllField.GetLength(0) || pos.Y > AllField.GetLength(1))
            return false;
        if (AllField[pos.X, pos.Y] == nTargetTile)
            return true;
        return false;
    }
    #endregion
}
