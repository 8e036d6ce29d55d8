/*
 * Represents a multi-tile puzzle piece on a grid. Init or Init3 turns a list of grid cells into
 * child Unit_Tile objects whose Position is the offset from the cells' minimum corner, and the
 * block's own Position plus that offset names each occupied cell. A StateMachine ticked from
 * Update drives behaviour, and DragRelease chooses the stage or dock state by asking Manager
 * whether every cell under Position is empty. Move_Up, Move_Down, SetEmpty and SetFill write those
 * cells into Manager's grid, while the byte[,] methods test or write a caller's map instead. Clone
 * builds hint copies, and MakeBlockBomb scatters the tiles with physics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class Unit_Block : MonoBehaviour
{
	public byte TileIndex;

	public byte ColorIndex;

	public Point DockPosition = new Point();

	public Point StartPosition = new Point();

	/// <summary>
	/// Grid cell of the block's minimum corner; a tile occupies tile.Position + Position.
	/// </summary>
	public Point Position = new Point();

	/// <summary>
	/// Largest tile offset on each axis, so one less than the width and height in cells: a 2 by 3
	/// block has Size (1, 2).
	/// </summary>
	public Point Size = new Point();

	public List<Unit_Tile> List_Tiles;

	public Vector3[] Path_Outline;

	public Manager_Stage Manager;

	public Vector3 Prev_Touch_Position;

	public bool UseHint;

	public Unit_Block HintBlock;

	public Unit_Block MoveShadowBlock;

	/// <summary>
	/// Half of Size; tiles sit at their offset minus Center, so the block's pivot is the middle of
	/// its bounding box.
	/// </summary>
	public Vector3 Center;

	public StateMachine<Unit_Block> Current_State;

	public bool InitRect;

	/// <summary>
	/// Hit area in world units, built by Create_Collider and rebuilt on every Check_RectHit call.
	/// </summary>
	public Rect Rect;

	public int HitCount;

	public Point LastCanMovePosition = new Point();

	/// <summary>
	/// Minimum corner saved by Init, so ResetStartPosition can add the current
	/// Manager.Position_Solve to it again.
	/// </summary>
	private Point MinPosition = new Point();

	/// <summary>
	/// Creates the state machine on first use and enters the state directly; later calls go through
	/// ChangeState.
	/// </summary>
	public void Change_State(FSM_State<Unit_Block> state)
	{
		if (this.Current_State == null)
		{
			this.Current_State = new StateMachine<Unit_Block>();
			this.Current_State.Init(this, state);
		}
		else
		{
			this.Current_State.ChangeState(state);
		}
	}

	public void MakeBlockBomb()
	{
		// Each tile gets its own Rigidbody2D. Integer Random.Range excludes its maximum, so after
		// the 200 multiplier the force x lies in -20000..19800 and y in 48000..71800, and gravity
		// scale lies in 190..219.
		for (int i = 0; i < this.List_Tiles.Count; i++)
		{
			Rigidbody2D rigidbody2D = this.List_Tiles[i].gameObject.AddComponent<Rigidbody2D>();
			Vector2 force = new Vector2((float)UnityEngine.Random.Range(-100, 100), (float)UnityEngine.Random.Range(240, 360)) * 200f;
			rigidbody2D.gravityScale = (float)UnityEngine.Random.Range(190, 220);
			rigidbody2D.useAutoMass = true;
			rigidbody2D.AddForceAtPosition(force, Vector3.zero);
			// Auto-kill is off so the tween survives completion and can be replayed backwards to
			// the original colour; it is switched back on first so the reverse run is killed when
			// it ends.
			Tween tw = this.List_Tiles[i].MySprite.DOBlendableColor(this.List_Tiles[i].Color * 1.3f, 0.5f).SetAutoKill(false);
			tw.OnComplete(delegate
			{
				tw.SetAutoKill(true);
				tw.PlayBackwards();
			});
			// Grows to 0.015 over half a second, then a second, delayed tween shrinks it to a
			// random 0.008 to 0.01; tiles start at 0.01 from Init.
			this.List_Tiles[i].transform.DOScale(0.015f, 0.5f).SetEase(Ease.InOutQuad);
			float to = UnityEngine.Random.Range(0.008f, 0.01f);
			this.List_Tiles[i].transform.DOScale(to, 0.5f).SetDelay(0.5f);
		}
	}

	private void Update()
	{
		if (this.Current_State != null)
		{
			this.Current_State.Update();
		}
	}

	/// <summary>
	/// Spawns a copy under the same parent at the same local position, puts it in BlockState_Hint
	/// through Clone, and records it in Manager.List_HintBlocks.
	/// </summary>
	public void ShowHint()
	{
		this.UseHint = true;
		this.HintBlock = UnityEngine.Object.Instantiate<Unit_Block>(this.Manager.Prefab_Block, base.transform.parent);
		this.HintBlock.transform.localPosition = base.transform.localPosition;
		this.HintBlock.Clone(this, BlockState_Hint.Instance);
		this.Manager.List_HintBlocks.Add(this.HintBlock);
	}

	public void OnEvent_Destroy()
	{
		// Unity destroys the object at the end of the frame, so the log below still runs.
		UnityEngine.Object.Destroy(base.gameObject);
		Debug.Log("OnEvent_TweenComplete()");
	}

	/// <summary>
	/// Copies identity, grid placement and StartPosition from block and rebuilds its tiles at the
	/// same offsets, 15 percent brighter; MinPosition and the hit rectangles are not set here.
	/// List_Tiles must already exist and is appended to, not cleared. The state machine is always
	/// replaced by a new one entered in state.
	/// </summary>
	public void Clone(Unit_Block block, BlockState state)
	{
		this.TileIndex = block.TileIndex;
		this.ColorIndex = block.ColorIndex;
		base.name = string.Format("Block_{0:00}_Clone", this.TileIndex);
		this.Manager = block.Manager;
		this.Position.X = block.Position.X;
		this.Position.Y = block.Position.Y;
		this.Size.X = block.Size.X;
		this.Size.Y = block.Size.Y;
		this.Center = new Vector3((float)this.Size.X * 0.5f, (float)this.Size.Y * 0.5f, 0f);
		foreach (Unit_Tile sourceTile in block.List_Tiles)
		{
			Unit_Tile cloneTile = UnityEngine.Object.Instantiate<Unit_Tile>(Manager_Stage.Instance.Prefab_Tile);
			cloneTile.Init(this.TileIndex, (int)this.ColorIndex);
			cloneTile.Position = new Point(sourceTile.Position);
			this.List_Tiles.Add(cloneTile);
			cloneTile.Color *= 1.15f;
			cloneTile.transform.SetParent(base.transform);
			cloneTile.transform.localScale = Vector3.one * 0.01f;
			cloneTile.transform.localPosition = new Vector3((float)cloneTile.Position.X, (float)cloneTile.Position.Y) - this.Center;
			cloneTile.name = string.Format("{0}_tile_{1}", this.TileIndex, cloneTile.Position);
		}
		this.StartPosition.X = block.StartPosition.X;
		this.StartPosition.Y = block.StartPosition.Y;
		this.Current_State = new StateMachine<Unit_Block>();
		this.Current_State.Init(this, state);
	}

	/// <summary>
	/// Keeps the block on the stage when every cell at its current Position is empty in Manager's
	/// grid; otherwise sends it back to the dock.
	/// </summary>
	public void DragRelease()
	{
		if (this.Check_MoveTile(this.Position))
		{
			this.Change_State(BlockState_Stage.Instance);
		}
		else
		{
			this.Change_State(BlockState_Dock.Instance);
		}
	}

	/// <summary>
	/// Returns 0 when pos is outside the block rectangle, 1 when inside it but over no tile, and 1
	/// plus the number of tile rectangles containing pos otherwise. Only lossyScale.x is used, for
	/// both axes. The rectangle is 1.5 times the cell bounds, and 2 times on an axis one cell thin:
	/// Size (0, 2) at scale 1 gives 2 by 4.5, centred on the transform.
	/// </summary>
	public int Check_RectHit(Vector3 pos)
	{
		this.HitCount = 0;
		this.Rect.size = new Vector2((float)(this.Size.X + 1), (float)(this.Size.Y + 1)) * base.transform.lossyScale.x * 1.5f;
		if (this.Size.X == 0)
		{
			this.Rect.size = new Vector2((float)(this.Size.X + 1) * base.transform.lossyScale.x * 2f, this.Rect.size.y);
		}
		if (this.Size.Y == 0)
		{
			this.Rect.size = new Vector2(this.Rect.size.x, (float)(this.Size.Y + 1) * base.transform.lossyScale.x * 2f);
		}
		for (int i = 0; i < this.List_Tiles.Count; i++)
		{
			// Tile rectangles are reset on each call to one cell in world size; their centres are
			// only placed when the block rectangle is hit.
			this.List_Tiles[i].Rect = default(Rect);
			this.List_Tiles[i].Rect.size = Vector2.one * base.transform.lossyScale.x;
		}
		this.Rect.center = base.transform.position;
		if (this.Rect.Contains(pos))
		{
			this.HitCount++;
			for (int j = 0; j < this.List_Tiles.Count; j++)
			{
				this.List_Tiles[j].Rect.center = this.List_Tiles[j].transform.position;
				if (this.List_Tiles[j].Rect.Contains(pos))
				{
					this.HitCount++;
				}
			}
		}
		return this.HitCount;
	}

	/// <summary>
	/// Unlike Init, moves the block itself: Position becomes the cells' minimum corner plus
	/// Manager.Position_Solve, and StartPosition copies it. LINQ Min and Max throw on an empty
	/// listPt.
	/// </summary>
	public void Init3(Manager_Stage manager, List<Point> listPt, byte nTileIndex, byte nColorIndex)
	{
		this.Current_State = new StateMachine<Unit_Block>();
		this.Current_State.Init(this, BlockState_Idle.Instance);
		this.TileIndex = nTileIndex;
		base.name = string.Format("Block_{0:00}", nTileIndex);
		this.Manager = manager;
		this.Position.X = listPt.Min((Point obj) => obj.X);
		this.Position.Y = listPt.Min((Point obj) => obj.Y);
		this.Size.X = listPt.Max((Point obj) => obj.X - this.Position.X);
		this.Size.Y = listPt.Max((Point obj) => obj.Y - this.Position.Y);
		this.Center = new Vector3((float)this.Size.X * 0.5f, (float)this.Size.Y * 0.5f, 0f);
		this.ColorIndex = nColorIndex;
		// Example: cells (3,4), (4,4), (4,5) give corner (3,4), Size (1,1) and Center (0.5,0.5),
		// so offsets (0,0), (1,0), (1,1) sit at local positions (-0.5,-0.5), (0.5,-0.5),
		// (0.5,0.5).
		foreach (Point point in listPt)
		{
			Unit_Tile unit_Tile = UnityEngine.Object.Instantiate<Unit_Tile>(Manager_Stage.Instance.Prefab_Tile);
			unit_Tile.Init(nTileIndex, (int)nColorIndex);
			unit_Tile.Position = point;
			this.List_Tiles.Add(unit_Tile);
			unit_Tile.Position -= this.Position;
			unit_Tile.transform.SetParent(base.transform);
			unit_Tile.transform.localScale = Vector3.one * 0.01f;
			unit_Tile.transform.localPosition = new Vector3((float)unit_Tile.Position.X, (float)unit_Tile.Position.Y) - this.Center;
			unit_Tile.name = string.Format("{0}_tile_{1}", nTileIndex, unit_Tile.Position);
		}
		this.Position += this.Manager.Position_Solve;
		this.StartPosition.X = this.Position.X;
		this.StartPosition.Y = this.Position.Y;
		this.Create_Collider();
	}

	/// <summary>
	/// Recomputes the same StartPosition that Init sets, from MinPosition and the current
	/// Position_Solve; only Init fills MinPosition.
	/// </summary>
	public void ResetStartPosition()
	{
		this.StartPosition.X = this.MinPosition.X + this.Manager.Position_Solve.X;
		this.StartPosition.Y = this.MinPosition.Y + this.Manager.Position_Solve.Y;
	}

	/// <summary>
	/// Leaves Position untouched, stores the cells' minimum corner in MinPosition and sets only
	/// StartPosition from it.
	/// </summary>
	public void Init(Manager_Stage manager, List<Point> listPt, byte nTileIndex, byte nColorIndex)
	{
		this.Current_State = new StateMachine<Unit_Block>();
		this.Current_State.Init(this, BlockState_Idle.Instance);
		this.TileIndex = nTileIndex;
		base.name = string.Format("Block_{0:00}", nTileIndex);
		this.Rect = default(Rect);
		this.Rect.center = base.transform.position;
		this.Rect.size = new Vector2((float)(this.Size.X + 1), (float)(this.Size.Y + 1));
		this.Manager = manager;
		this.MinPosition.X = listPt.Min((Point obj) => obj.X);
		this.MinPosition.Y = listPt.Min((Point obj) => obj.Y);
		this.Size.X = listPt.Max((Point obj) => obj.X - this.MinPosition.X);
		this.Size.Y = listPt.Max((Point obj) => obj.Y - this.MinPosition.Y);
		this.Center = new Vector3((float)this.Size.X * 0.5f, (float)this.Size.Y * 0.5f, 0f);
		this.ColorIndex = nColorIndex;
		foreach (Point point in listPt)
		{
			Unit_Tile unit_Tile = UnityEngine.Object.Instantiate<Unit_Tile>(Manager_Stage.Instance.Prefab_Tile);
			unit_Tile.Init(nTileIndex, (int)nColorIndex);
			unit_Tile.Position = point;
			this.List_Tiles.Add(unit_Tile);
			unit_Tile.Position -= this.MinPosition;
			unit_Tile.transform.SetParent(base.transform);
			unit_Tile.transform.localScale = Vector3.one * 0.01f;
			unit_Tile.transform.localPosition = new Vector3((float)unit_Tile.Position.X, (float)unit_Tile.Position.Y) - this.Center;
			unit_Tile.name = string.Format("{0}_tile_{1}", nTileIndex, unit_Tile.Position);
		}
		this.StartPosition.X = this.MinPosition.X + this.Manager.Position_Solve.X;
		this.StartPosition.Y = this.MinPosition.Y + this.Manager.Position_Solve.Y;
		this.Create_Collider();
	}

	/// <summary>
	/// Raises the block to z = -2 and marks its current cells with byte.MaxValue in Manager's grid
	/// through FillTile.
	/// </summary>
	public void Move_Up()
	{
		base.transform.localPosition = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, -2f);
		foreach (Unit_Tile unit_Tile in this.List_Tiles)
		{
			Point pt = unit_Tile.Position + this.Position;
			this.Manager.FillTile(pt, byte.MaxValue);
		}
	}

	/// <summary>
	/// SetEmpty and SetFill pass the block's occupied cells to Manager without moving the
	/// transform.
	/// </summary>
	public void SetEmpty()
	{
		foreach (Unit_Tile unit_Tile in this.List_Tiles)
		{
			Point pt = unit_Tile.Position + this.Position;
			this.Manager.SetEmpty(pt);
		}
	}

	public void SetFill()
	{
		foreach (Unit_Tile unit_Tile in this.List_Tiles)
		{
			Point pt = unit_Tile.Position + this.Position;
			this.Manager.SetFill(pt, this.TileIndex);
		}
	}

	/// <summary>
	/// The +Center cancels the -Center in each tile's local position, placing tile offset (0,0) at
	/// Position.
	/// </summary>
	public void SetPosition()
	{
		base.transform.localPosition = new Vector3((float)this.Position.X, (float)this.Position.Y, 0f) + this.Center;
	}

	/// <summary>
	/// Tests the map at offset (x, y) rather than at Position. It fails if a tile's cell, or any
	/// cell reached by the eight following Left, Up, Right, Right, Down, Down, Left, Left steps, is
	/// non-zero. There is no bounds check, so every visited index must lie inside map or the array
	/// access throws.
	/// </summary>
	public bool CheckEmptyPositionBorder(ref byte[,] map, int x, int y)
	{
		int i = 0;
		while (i < this.List_Tiles.Count)
		{
			Point point = this.List_Tiles[i].Position + new Point(x, y);
			if (map[point.X, point.Y] != 0)
			{
				return false;
			}
			point.Left();
			if (map[point.X, point.Y] != 0)
			{
				return false;
			}
			point.Up();
			if (map[point.X, point.Y] != 0)
			{
				return false;
			}
			point.Right();
			if (map[point.X, point.Y] != 0)
			{
				return false;
			}
			point.Right();
			if (map[point.X, point.Y] != 0)
			{
				return false;
			}
			point.Down();
			if (map[point.X, point.Y] != 0)
			{
				return false;
			}
			point.Down();
			if (map[point.X, point.Y] != 0)
			{
				return false;
			}
			point.Left();
			if (map[point.X, point.Y] != 0)
			{
				return false;
			}
			point.Left();
			if (map[point.X, point.Y] == 0)
			{
				i++;
				continue;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Zero means empty; the first occupied tile cell at offset (x, y) is logged with its value and
	/// ends the check.
	/// </summary>
	public bool CheckEmptyPosition(ref byte[,] map, int x, int y)
	{
		for (int i = 0; i < this.List_Tiles.Count; i++)
		{
			Point point = this.List_Tiles[i].Position + new Point(x, y);
			if (map[point.X, point.Y] != 0)
			{
				Debug.Log(string.Concat(new object[]
				{
					point.X,
					", ",
					point.Y,
					" = ",
					map[point.X, point.Y]
				}));
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Writes value at each cell under the block's current Position, not at a caller-given offset.
	/// </summary>
	public void FillMap(ref byte[,] map, byte value)
	{
		for (int i = 0; i < this.List_Tiles.Count; i++)
		{
			map[this.List_Tiles[i].Position.X + this.Position.X, this.List_Tiles[i].Position.Y + this.Position.Y] = value;
		}
	}

	/// <summary>
	/// Restores the cells to TileIndex in Manager's grid, undoing Move_Up's byte.MaxValue marks,
	/// and snaps the transform back to z = 0 at its grid Position.
	/// </summary>
	public void Move_Down()
	{
		foreach (Unit_Tile unit_Tile in this.List_Tiles)
		{
			Point pt = unit_Tile.Position + this.Position;
			this.Manager.FillTile(pt, this.TileIndex);
		}
		base.transform.localPosition = new Vector3((float)this.Position.X, (float)this.Position.Y, 0f) + this.Center;
	}

	/// <summary>
	/// Asks Manager about each cell the block would cover with its corner at movePt, stopping at
	/// the first non-empty one.
	/// </summary>
	public bool Check_MoveTile(Point movePt)
	{
		foreach (Unit_Tile unit_Tile in this.List_Tiles)
		{
			Point pt = unit_Tile.Position + movePt;
			if (!this.Manager.CheckEmptyPosition(pt))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True when the block has a tile at tile.Position + offset, found by a linear search of
	/// List_Tiles.
	/// </summary>
	private bool TileValue(Unit_Tile tile, Point offset)
	{
		offset += tile.Position;
		return this.List_Tiles.Find((Unit_Tile obj) => obj.Position.X == offset.X && obj.Position.Y == offset.Y) != null;
	}

	private void MakeTile()
	{
		foreach (Unit_Tile unit_Tile in this.List_Tiles)
		{
			// Bits 0 to 7 record neighbours at (0,1), (1,1), (1,0), (1,-1), (0,-1), (-1,-1),
			// (-1,0), (-1,1).
			int nMask = (this.TileValue(unit_Tile, new Point(0, 1)) ? 1 : 0) + ((this.TileValue(unit_Tile, new Point(1, 1)) ? 1 : 0) << 1) + ((this.TileValue(unit_Tile, new Point(1, 0)) ? 1 : 0) << 2) + ((this.TileValue(unit_Tile, new Point(1, -1)) ? 1 : 0) << 3) + ((this.TileValue(unit_Tile, new Point(0, -1)) ? 1 : 0) << 4) + ((this.TileValue(unit_Tile, new Point(-1, -1)) ? 1 : 0) << 5) + ((this.TileValue(unit_Tile, new Point(-1, 0)) ? 1 : 0) << 6) + ((this.TileValue(unit_Tile, new Point(-1, 1)) ? 1 : 0) << 7);
			byte b = (byte)nMask;
			// Each test reads the unmasked b. A missing orthogonal neighbour clears both diagonals
			// beside it: no bit 0 clears bits 1 and 7, no bit 2 clears 1 and 3, no bit 4 clears 3
			// and 5, no bit 6 clears 5 and 7. A lone diagonal therefore never counts.
			if ((b | 254) != 255)
			{
				nMask &= 125;
			}
			if ((b | 251) != 255)
			{
				nMask &= 245;
			}
			if ((b | 239) != 255)
			{
				nMask &= 215;
			}
			if ((b | 191) != 255)
			{
				nMask &= 95;
			}
			// Masks that GetIndex does not list give -1 and leave the tile's sprite and rotation
			// unchanged.
			int index = this.GetIndex((byte)nMask);
			if (index >= 0 && index < this.Manager.List_BlockSprite.Count && this.TileValue(unit_Tile, Point.Empty))
			{
				unit_Tile.MySprite.sprite = this.Manager.List_BlockSprite[index];
				unit_Tile.transform.rotation = this.GetTransform((byte)nMask).rotation;
			}
		}
	}

	/// <summary>
	/// Sizes the block rectangle at twice the cell bounds, or three times on an axis one cell thin,
	/// and each tile rectangle at one cell; centres are left for Check_RectHit to set.
	/// </summary>
	public void Create_Collider()
	{
		this.Rect = default(Rect);
		this.Rect.size = new Vector2((float)(this.Size.X + 1), (float)(this.Size.Y + 1)) * base.transform.lossyScale.x * 2f;
		if (this.Size.X == 0)
		{
			this.Rect.size = new Vector2((float)(this.Size.X + 1) * base.transform.lossyScale.x * 3f, this.Rect.size.y);
		}
		if (this.Size.Y == 0)
		{
			this.Rect.size = new Vector2(this.Rect.size.x, (float)(this.Size.Y + 1) * base.transform.lossyScale.x * 3f);
		}
		for (int i = 0; i < this.List_Tiles.Count; i++)
		{
			this.List_Tiles[i].Rect = default(Rect);
			this.List_Tiles[i].Rect.size = Vector2.one * base.transform.lossyScale.x;
		}
		this.InitRect = true;
	}

	/// <summary>
	/// Maps a neighbour mask to a sprite index from 0 (no neighbours) to 14 (all eight). Masks that
	/// are quarter turns of one another share an index: 1, 4, 16 and 64, each a single neighbour on
	/// one side, all give 1.
	/// </summary>
	private int GetIndex(byte mask)
	{
		switch (mask)
		{
		case 0:
			return 0;
		case 1:
		case 4:
		case 16:
		case 64:
			return 1;
		case 5:
		case 20:
		case 65:
		case 80:
			return 2;
		case 7:
		case 28:
		case 112:
		case 193:
			return 3;
		case 17:
		case 68:
			return 4;
		case 21:
		case 69:
		case 81:
		case 84:
			return 5;
		case 23:
		case 92:
		case 113:
		case 197:
			return 6;
		case 29:
		case 71:
		case 116:
		case 209:
			return 7;
		case 31:
		case 124:
		case 199:
		case 241:
			return 8;
		case 85:
			return 9;
		case 87:
		case 93:
		case 117:
		case 213:
			return 10;
		case 95:
		case 125:
		case 215:
		case 245:
			return 11;
		case 119:
		case 221:
			return 12;
		case 127:
		case 223:
		case 247:
		case 253:
			return 13;
		case byte.MaxValue:
			return 14;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Supplies the rotation that turns the shared sprite toward the mask's side. For the
	/// single-neighbour masks, 1 stays unrotated, 4 turns -90 degrees about z, 16 turns -180 and 64
	/// turns -270; unlisted masks get no rotation.
	/// </summary>
	private Matrix4x4 GetTransform(byte mask)
	{
		switch (mask)
		{
		case 4:
		case 20:
		case 28:
		case 68:
		case 84:
		case 92:
		case 93:
		case 116:
		case 124:
		case 125:
		case 221:
		case 253:
			return Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, -90f), Vector3.one);
		case 16:
		case 80:
		case 81:
		case 112:
		case 113:
		case 117:
		case 209:
		case 241:
		case 245:
		case 247:
			return Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, -180f), Vector3.one);
		case 64:
		case 65:
		case 69:
		case 71:
		case 193:
		case 197:
		case 199:
		case 213:
		case 215:
		case 223:
			return Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, 0f, -270f), Vector3.one);
		default:
			return Matrix4x4.identity;
		}
	}
}
