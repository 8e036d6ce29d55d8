/*
 * Holds one stage's grid as bytes. Map holds each cell's value, Field keeps the loaded values with
 * 1 to 199 cleared to 0, and Slice is the highest value from 1 to 199. CellCount is counted by
 * each loader and then kept up by the indexer. Grids load from a flat array whose first byte is
 * the width, from a 2D array or from an 'O'-marked string, and MapByte writes the flat layout
 * back. The editor path builds a 20 by 20 pool of tile objects once and reuses it.
 */
using UnityEngine;

[System.Serializable]
public class GameData_Stage
{
    public int           MapSizeX;
    public int           MapSizeY;
    public byte[]        MapArray;
    public byte[,]       Map;
    public byte[,]       Field;
    public int           CellCount;
    public Unit_Tile[,]  Units;
    public int Slice;

    private bool isInit = false;                //Map Editor 전용
    private Unit_Tile[,] tilePool = null;                   //Map Editor 전용
    /// <summary>
    /// Values that the size-taking Init copies into Map; this class only ever writes zeros into it.
    /// </summary>
    public byte[,] bytePool = null;

    /// <summary>
    /// Writing keeps CellCount and the tile in step: 5 to 0 adds one, 0 to 5 removes one, and 5 to
    /// 7 leaves it. Units must hold a tile at the cell, or the write throws after CellCount has
    /// already changed.
    /// </summary>
    public byte this[int nX, int nY]
    {
        get
        {
            return Map[nX, nY];
        }

        set
        {
            if (Map[nX, nY] > 0 && value == 0) CellCount++;
            if (Map[nX, nY] == 0 && value > 0) CellCount--;
            Units[nX, nY].TileIndex = value;
            Map[nX, nY] = value;
        }
    }

    public byte[] MapByte
    {
        get
        {
            // Byte 0 is the width, then cell (i, j) sits at i + j*width + 1, e.g. width 3 puts
            // cell (1,2) at 8. The (byte) cast wraps widths above 255.
            byte[] map = new byte[Map.Length + 1];
            map[0] = (byte)Map.GetLength(0);

            for (int i = 0; i < Map.GetLength(0); i++)
            {
                for (int j = 0; j < Map.GetLength(1); j++)
                {
                    map[i + j * Map.GetLength(0) + 1] = Map[i, j];
                }
            }

            return map;
        }
    }

    /// <summary>
    /// Editor setup: the first call with a prefab instantiates a hidden 20 by 20 tile pool under
    /// the 'BG' object. Later calls hide the old size's tiles and show the first nSizeX by nSizeY
    /// of the pool. Sizes above 20 throw on the pool index.
    /// </summary>
    public Unit_Tile[,] Init(int nSizeX, int nSizeY, Unit_Tile prefab = null)
    {
        GameObject BG = GameObject.Find("BG");

        if (!isInit)
        {
            Unit_Tile Unit = null;

            bytePool = new byte[20, 20];
            tilePool = new Unit_Tile[20, 20];



            for (int i = 0; i < 20; i++)
            {
                for (int j = 0; j < 20; j++)
                {
                    bytePool[i, j] = 0;
                    if (prefab != null)
                    {
                        Unit = GameObject.Instantiate(prefab);
                        Unit.transform.SetParent(BG.transform);
                        Unit.Position.X = i;
                        Unit.Position.Y = j;
                        Unit.InitMapTool(0);
                        tilePool[i, j] = Unit;
                        bytePool[i, j] = 0;
                        Unit.gameObject.SetActive(false);
                    }
                    //Tile pool 이용해서 배열에 복사
                    //map정보는 byte배열에 복사
                }
            }

            // Without a prefab no tiles were made, so the next call builds the pools again.
            isInit = prefab != null;
        }
        else
        {
            for (int i = 0; i < MapSizeX; i++)
            {
                for (int j = 0; j < MapSizeY; j++)
                {
                    Units[i, j].gameObject.SetActive(false);
                }
            }
        }

        MapSizeX = nSizeX;
        MapSizeY = nSizeY;
        Map = new byte[nSizeX, nSizeY];

        Units = new Unit_Tile[nSizeX, nSizeY];
        for (int i = 0; i < nSizeX; i++)
        {
            for (int j = 0; j < nSizeY; j++)
            {
                // With a prefab, this pool value is then replaced by the tile's own TileIndex, so
                // the tiles decide the map.
                Map[i, j] = bytePool[i, j];

                if (prefab != null)
                {
                    Units[i, j] = tilePool[i, j];

                    Units[i, j].gameObject.SetActive(true);

                    Units[i, j].Position.X = i;
                    Units[i, j].Position.Y = j;
                    Map[i, j] = Units[i, j].TileIndex;
                }
            }
        }

        return Units;
    }

    // 기본 정보 init
    public void Init(byte[,] map, int nSizeX)
    {
        // Height is the total cell count over the width, e.g. 12 cells with width 4 gives 3. Map
        // is a clone, so the caller's array is left untouched.
        MapSizeX = nSizeX;
        MapSizeY = map.Length / nSizeX;

        Map = (byte[,])map.Clone();

        CellCount = 0;
        for (int x = 0; x < MapSizeX; x++)
        {
            for (int y = 0; y < MapSizeY; y++)
            {
                // Cells below 200 are counted and set to 0 in Map; values of 200 and up keep their
                // value.
                if (map[x, y] < 200)
                {
                    Map[x, y] = 0;
                    CellCount++;
                }
            }
        }
    }

    public void Init_MapEdit(byte[] map)
    {
        // Same flat layout as MapByte. Each value also goes into the Units tile, so Units must
        // already cover the full size.
        MapSizeX = map[0];
        MapArray = map;

        // Dividing the whole length absorbs the width byte: width 3 with 12 cells is 13 bytes, and
        // 13 / 3 = 4 rows.
        MapSizeY = map.Length / MapSizeX;

        Map = new byte[MapSizeX, MapSizeY];
        Field = new byte[MapSizeX, MapSizeY];

        CellCount = 0;

        byte nMaxPieceId = 0;

        int n;

        for (int x = 0; x < MapSizeX; x++)
        {
            for (int y = 0; y < MapSizeY; y++)
            {
                n = x + y * MapSizeX + 1;
                Units[x, y].TileIndex = Map[x, y] = Field[x, y] = map[n];

                if (Map[x, y] > 0 && Map[x, y] < 200)
                {
                    if (nMaxPieceId < Map[x, y])
                    {
                        nMaxPieceId = Map[x, y];
                    }

                    Field[x, y] = 0;
                    CellCount++;
                }                
            }
        }

        // For example, values 3, 7 and 250 give a Slice of 7.
        Slice = nMaxPieceId;
    }

    /// <summary>
    /// Runtime loader with the same layout and results as Init_MapEdit, without the writes to Units
    /// tiles.
    /// </summary>
    public void Init(byte[] map)
    {
        MapArray = map;

        MapSizeX = map[0];        

        MapSizeY = map.Length / MapSizeX;

        Map = new byte[MapSizeX, MapSizeY];
        Field = new byte[MapSizeX, MapSizeY];

        CellCount = 0;

        byte nMaxPieceId = 0;

        int n;

        for (int x = 0; x < MapSizeX; x++)
        {
            for (int y = 0; y < MapSizeY; y++)
            {
                n = x + y * MapSizeX + 1;
                Map[x, y] = Field[x, y] = map[n];

                if (Map[x, y] > 0 && Map[x, y] < 200)
                {
                    if (nMaxPieceId < Map[x, y])
                    {
                        nMaxPieceId = Map[x, y];
                    }

                    Field[x, y] = 0;
                    CellCount++;
                }
            }
        }

        Slice = nMaxPieceId;
    }

    public void InitString(string map, int nSizeX, int nSizeY)
    {
        MapSizeX = nSizeX;
        MapSizeY = nSizeY;

        // The @ string is a backslash and an n as two characters, so those pairs are stripped, not
        // real newlines.
        string strCells = map.Replace(@"\n", string.Empty);

        Map = new byte[nSizeX, nSizeY];


        // Only warns when there is extra text; text that is too short throws at strCells[n].
        if (strCells.Length > nSizeX * nSizeY)
            Debug.LogWarning("Error Size");

        CellCount = 0;
        for (int y = 0; y < MapSizeY; y++)
        {
            for (int x = 0; x < MapSizeX; x++)
            {
                // Row-major order, e.g. width 4 makes cell (1,2) read character 9. An 'O' keeps
                // the cell at 0 and counts it; any other character becomes 0xFF.
                int n = x + y * MapSizeX;

                if (strCells[n].Equals('O'))
                {
                    CellCount++;
                    Map[x, y] = 0;
                }
                else Map[x, y] = 0xFF;
            }
        }
    }
}
