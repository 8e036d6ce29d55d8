/*
 * Builds a random solution for a stage grid by splitting its free cells into numbered blocks, and
 * packs grids into flat byte arrays for storage and text preview. Solve_Stage.Solve seeds each
 * block as a two-cell pair, then makes up to 200 attempts with the private overload. That overload
 * grows the blocks over the remaining empty cells and checks each block's size against
 * Stage_Environment. In the grid, 0 is an empty cell, 1 to 199 is a block number, and 200 or above
 * is a fixed cell that is never filled. A successful grid goes into a Solve_Map whose Map keeps
 * only the fixed cells and whose List_Solves holds the numbered solution.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// The Range attributes limit these values only while they are edited in the Inspector; Solve reads
/// its limits from Stage_Environment instead.
/// </summary>
[Serializable]
public class Data_MapEditor_Setting : ScriptableObject
{
    [SerializeField] public eStage_City City;
    [SerializeField] public eStage_Level Level;
    [SerializeField, Range(3, 16)]
    public int MapSizeX;
    [SerializeField, Range(3, 16)]
    public int MapSizeY;
    [SerializeField, Range(3, 10)]
    public int Slice;
    [SerializeField, Range(3, 50)]
    public int MaxBlockSize;
    [SerializeField, Range(2, 10)]
    public int MinBlockSize;
    public static Data_MapEditor_Setting Load()
    {
        return null;
    }
    public static string Path = "Assets/01.Scripts/MapTool/dataMapEditor.asset";
}
/// <summary>
/// Relies on Map, MapSizeX, MapSizeY and MapByte from GameData_Stage, with Map indexed as [x, y].
/// </summary>
[Serializable]
public class Solve_Stage : GameData_Stage
{
    public Stage_Environment Environment;
    public Solve_Stage()
    {

    }
    public Solve_Map Solve(Stage_Environment env)
    {
        Environment = env;
        // Seed numbers are written only into this copy, so the stage's own Map keeps its values.
        byte[,] tmpMap = (byte[,])Map.Clone();
        List<Block> listBlock = new List<Block>();
        List<Point> listEmptyPoint = new List<Point>();

        int nX = 0;
        int nY = 0;
        int n = 0;
        bool bPlaced = false;
        Block block;
        // After 500 picks the seeding gives up and Solve returns null.
        int nFailCount = 500;
        // Pass i creates block i and numbers its cells i + 1, so listBlock[k] owns the cells
        // marked k + 1, which is the link the growth step relies on.
        for (int i = 0; i < Environment.Slice; i++)
        {
            block = new Block();
            listBlock.Add(block);
            do
            {
                bPlaced = false;
                do
                {
                    nX = UnityEngine.Random.Range(0, MapSizeX);
                    nY = UnityEngine.Random.Range(0, MapSizeY);
                    // The budget is shared by all blocks and is not reset between them, so a
                    // crowded grid can run out while seeding the later blocks.
                    nFailCount--;
                    if (nFailCount < 0)
                    {
                        Debug.LogError("faill over 500");
                        return null;
                    }
                } while (tmpMap[nX, nY] != 0);
                Point pStart = new Point(nX, nY);


                // Builds a random order of the four directions: each step draws slots until it
                // finds an unused one and writes j there. For example, { 2, 0, 3, 1 } tries left,
                // then up, then right, then down.
                int[] r = new int[4] { -1, -1, -1, -1 };
                for (int j = 0; j < 4; j++)
                {
                    do
                    {
                        n = UnityEngine.Random.Range(0, 4);
                    } while (r[n] != -1);
                    r[n] = j;
                }

                for (int j = 0; j < 4; j++)
                {
                    Point pDest = null;
                    switch (r[j])
                    {
                        case 0: pDest = pStart.GetUp(); break;
                        case 1: pDest = pStart.GetDown(); break;
                        case 2: pDest = pStart.GetLeft(); break;
                        case 3: pDest = pStart.GetRight(); break;
                    }
                    if (pDest.X < 0 || pDest.Y < 0 || pDest.X >= MapSizeX || pDest.Y >= MapSizeY)
                        continue;
                    // A start cell with no empty in-bounds neighbour places nothing, and the outer
                    // loop picks a new start; a block therefore always begins with exactly two
                    // cells.
                    if (tmpMap[pDest.X, pDest.Y] == 0)
                    {
                        block.List_Points.Add(pStart);
                        block.List_Points.Add(pDest);
                        bPlaced = true;
                        tmpMap[pStart.X, pStart.Y] = (byte)(i + 1);
                        tmpMap[pDest.X, pDest.Y] = (byte)(i + 1);
                        break;
                    }
                }
            } while (bPlaced == false);
        }

        for (int j = 0; j < MapSizeY; j++)
        {
            for (int i = 0; i < MapSizeX; i++)
            {
                if (tmpMap[i, j] == 0)
                    listEmptyPoint.Add(new Point(i, j));
            }
        }


        int nTestCount = 0;
        bool bSolveOk = false;
        byte[,] tmpMap2 = null;
        while (nTestCount < 200)
        {
            nTestCount++;
            // Each attempt gets new lists with new Point objects made from the seeded ones,
            // because the overload removes cells from the empty list and adds them to the blocks.
            List<Point> listTestEmpty = new List<Point>();
            listTestEmpty.AddRange(listEmptyPoint);
            List<Block> listTestBlock = new List<Block>();
            for (int i = 0; i < listBlock.Count; i++)
            {
                listTestBlock.Add(new Block());
                for (int j = 0; j < listBlock[i].List_Points.Count; j++)
                {
                    listTestBlock[i].List_Points.Add(new Point(listBlock[i].List_Points[j]));
                }
            }




            // tmpMap is passed unchanged each time and the overload clones it, so every attempt
            // starts from the same seeded grid.
            tmpMap2 = Solve(listTestEmpty, listTestBlock, tmpMap);
            if (tmpMap2 != null)
            {
                listBlock = listTestBlock;
                bSolveOk = true;
                break;
            }
        }
        if (bSolveOk)
        {
            Solve_Map solve = new Solve_Map();
            solve.Init(MapByte);
            solve.Add_Solve(tmpMap2);
            return solve;
        }
        return null;
    }

    /// <summary>
    /// Each pass takes a random empty cell and joins it to the first neighbouring block, in random
    /// direction order, that is below MaxBlockSize. A cell with no such neighbour stays in the list
    /// for a later pass. Returns the filled grid, or null.
    /// </summary>
    private byte[,] Solve(
        List<Point> listEmptyPoint,
        List<Block> listBlock,
        byte[,] bytes)
    {
        byte[,] tmpMap2 = (byte[,])bytes.Clone();
        int[] r;
        int n;
        int nFailCount = 0;
        int nCount = 0;
        while (listEmptyPoint.Count > 0)
        {
            nCount++;
            // A pass fills at most one cell, so an attempt can fill no more than 200 cells.
            // nFailCount counts neighbours skipped because their block was full.
            if (nCount > 200 || nFailCount > 100)
                return null;
            Point pt = listEmptyPoint[UnityEngine.Random.Range(0, listEmptyPoint.Count)];
            
            r = new int[4] { -1, -1, -1, -1 };
            for (int j = 0; j < 4; j++)
            {
                do
                {
                    n = UnityEngine.Random.Range(0, 4);
                } while (r[n] != -1);
                r[n] = j;
            }
            for (int j = 0; j < 4; j++)
            {
                Point ptDest = null;
                switch (r[j])
                {
                    case 0: ptDest = pt.GetUp(); break;
                    case 1: ptDest = pt.GetDown(); break;
                    case 2: ptDest = pt.GetLeft(); break;
                    case 3: ptDest = pt.GetRight(); break;
                }

                if (ptDest.X < 0 || ptDest.Y < 0 || ptDest.X >= MapSizeX || ptDest.Y >= MapSizeY)
                    continue;
                byte nRegion = tmpMap2[ptDest.X, ptDest.Y];
                // Empty neighbours and those of 200 or more are skipped without counting as a
                // failure; a value from 1 to 199 names the block at index nRegion - 1.
                if(nRegion > 0 && nRegion < 200)
                {
                    if (listBlock[nRegion - 1].List_Points.Count < Environment.MaxBlockSize)
                    {
                        tmpMap2[pt.X, pt.Y] = tmpMap2[ptDest.X, ptDest.Y];
                        listBlock[nRegion - 1].List_Points.Add(pt);
                        listEmptyPoint.Remove(pt);
                        break;
                    }
                    nFailCount++;
                }
            }
        }
        for (int i = 0; i < listBlock.Count; i++)
        {

            // Even a fully filled grid is rejected when any block is under MinBlockSize; seeded
            // blocks already hold two cells.
            if (listBlock[i].List_Points.Count < Environment.MinBlockSize)
            {
                return null;
            }
        }
        return tmpMap2;
    }
}
public class Stage_Environment
{
    public eStage_Level Level;
    public int Slice;
    public int MinBlockSize;
    public int MaxBlockSize;


}
public class Block
{
    public List<Point> List_Points = new List<Point>();
    public override string ToString()
    {
        string str = string.Empty;
        for (int l = 0; l < List_Points.Count; l++)
        {
            str += List_Points[l].ToString();
            if (l < List_Points.Count - 1)
                str += " - ";
        }
        return str;
    }
}

/// <summary>
/// Stores grids flat: index 0 holds the width and cell (x, y) sits at x + y * width + 1. A 3 by 2
/// grid takes 7 bytes, with cell (2, 1) at index 6.
/// </summary>
[Serializable]
public class Solve_Map
{
    public byte[] Map;//이게이제 맵이고 , 
    public List<byte[]> List_Solves = new List<byte[]>();

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    /// <summary>
    /// Against a byte array it compares the contents of Map, so an entry can be matched by its
    /// starting map; any other object falls back to reference equality.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is byte[])
        {
            //초기맵에서 시작한다
            return Map.SequenceEqual((byte[])obj);
        }
        return base.Equals(obj);
    }
    public Solve_Map()
    {

    }
    public string ToStringMap()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        byte nXSize = Map[0];
        int nYSize = (Map.Length - 1) / nXSize;
        for (int j = 0; j < nYSize; j++)
        {
            for (int i = 0; i < nXSize; i++)
            {
                if (Map[i + j * nXSize + 1] == 255)
                    sb.Append("▦");
                else
                    sb.Append("□");
            }
            sb.AppendLine();
        }
        return sb.ToString();
    }
    public string ToStringSolve(int nIndex = 0)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        byte nXSize = Map[0];
        int nYSize = (Map.Length - 1) / nXSize;
        for (int j = 0; j < nYSize; j++)
        {
            for (int i = 0; i < nXSize; i++)
            {
                // Only 255 shows as blank, and block numbers 1 to 8 each get a symbol; any other
                // value, including 0 and 200 to 254, falls to the default.
                if (List_Solves[nIndex][i + j * nXSize + 1] == 255)
                    sb.Append("□");
                else
                {
                    switch (List_Solves[nIndex][i + j * nXSize + 1])
                    {
                        case 1: sb.Append("★"); break;
                        case 2: sb.Append("■"); break;
                        case 3: sb.Append("◆"); break;
                        case 4: sb.Append("♡"); break;
                        case 5: sb.Append("▲"); break;
                        case 6: sb.Append("◎"); break;
                        case 7: sb.Append("●"); break;
                        case 8: sb.Append("♤"); break;
                        default: sb.Append("쀍"); break;
                    }

                }
            }
            sb.AppendLine();
        }
        return sb.ToString();
    }
    public void Init(byte[,] mapData)
    {
        // Width is the first dimension, matching [x, y] indexing; values under 200 become 0, so
        // block numbers are dropped.
        Map = new byte[(mapData.Length + 1)];
        Map[0] = (byte)mapData.GetLength(0);
        for (int i = 0; i < mapData.GetLength(0); i++)
        {
            for (int j = 0; j < mapData.GetLength(1); j++)
            {
                Map[i + j * mapData.GetLength(0) + 1] = mapData[i, j] < 200 ? (byte)0 : mapData[i, j];

            }
        }
    }
    public void Init(byte[] mapData)
    {
        
        Map = new byte[mapData.Length];
        Map[0] = mapData[0];
        for (int i = 1; i < mapData.Length; i++)
        {
            // Keeps 200 and above, as the 2D overload does.
            Map[i] = mapData[i] >= 200 ? mapData[i] : (byte)0;
        }
        
    }

    public void Add_Solve(byte[,] solve)
    {
        List_Solves.Add(SolveMapToByte(solve));
    }
    public void Add_Solve(byte[] solve)
    {
        List_Solves.Add(solve);
    }
    /// <summary>
    /// Same layout as Init, but it keeps every value, so block numbers survive for ToStringSolve.
    /// </summary>
    public static byte[] SolveMapToByte(byte[,] mapData)
    {
        byte[] tmp = new byte[(mapData.Length + 1)];

        tmp[0] = (byte)mapData.GetLength(0);
        for (int i = 0; i < mapData.GetLength(0); i++)
        {
            for (int j = 0; j < mapData.GetLength(1); j++)
            {
                tmp[i + j * mapData.GetLength(0) + 1] = mapData[i, j];

            }
        }
        return tmp;
    }


}
