/*
 * Holds a tile's index and colour index and paints it through a UI Image if one is present,
 * otherwise through a SpriteRenderer. Awake subscribes UpdateColor to MyAction, and the TileIndex
 * setter fires MyAction, so assigning an index repaints the tile and runs any callback added by
 * InitMapTool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Unit_Tile : MonoBehaviour
{
	[SerializeField]
	private byte mTileIndex = byte.MaxValue;

	public System.Action MyAction;

	public SpriteRenderer MySprite;

	public Image MyImage;

	public RectTransform rectTransform;

	public int ColorIndex;

	public bool IsOutline;

	public Point Position = new Point();

	public Rect Rect;

	public byte TileIndex
	{
		get
		{
			return this.mTileIndex;
		}
		set
		{
			this.mTileIndex = value;
			if (this.MyAction != null)
			{
				this.MyAction();
			}
		}
	}

	/// <summary>
	/// Reads or writes the Image colour first, then the SpriteRenderer's; with neither, the getter
	/// returns default(Color) and the setter does nothing.
	/// </summary>
	public Color Color
	{
		get
		{
			if (this.MyImage != null)
			{
				return this.MyImage.color;
			}
			if (this.MySprite != null)
			{
				return this.MySprite.color;
			}
			return default(Color);
		}
		set
		{
			if (this.MyImage != null)
			{
				this.MyImage.color = value;
			}
			else if (this.MySprite != null)
			{
				this.MySprite.color = value;
			}
		}
	}

	private void Awake()
	{
		this.rectTransform = base.GetComponent<RectTransform>();
		this.MyAction = (System.Action)Delegate.Combine(this.MyAction, new System.Action(this.UpdateColor));
	}

	/// <summary>
	/// A colour index of -1 makes the colour follow the tile index.
	/// </summary>
	public void Init(byte nTileIndex, int nColorIndex = -1)
	{
		this.TileIndex = nTileIndex;
		if (nColorIndex == -1)
		{
			this.ColorIndex = (int)this.TileIndex;
		}
		else
		{
			this.ColorIndex = nColorIndex;
		}
		this.UpdateColor();
	}

	public void SetOutline(bool isOutline)
	{
		this.IsOutline = isOutline;
		this.UpdateColor();
	}

	/// <summary>
	/// The callback is combined before the assignment so it also fires for this index; each call
	/// appends it again.
	/// </summary>
	public void InitMapTool(byte nTileIndex, System.Action update = null)
	{
		if (update != null)
		{
			this.MyAction = (System.Action)Delegate.Combine(this.MyAction, update);
		}
		this.TileIndex = nTileIndex;
	}

	/// <summary>
	/// An Image is tinted from Util.GetBlockColor and the outline flag is ignored. Otherwise the
	/// sprite comes from Manager_Resource at ColorIndex, plus 40 when outlined, and the
	/// SpriteRenderer is tinted instead only when no sprite is found.
	/// </summary>
	private void UpdateColor()
	{
		if (this.MyImage == null)
		{
			this.MyImage = base.GetComponent<Image>();
		}
		int nSpriteOffset = 0;
		if (this.IsOutline)
		{
			nSpriteOffset += 40;
		}
		if (this.MyImage != null)
		{
			this.MyImage.color = Util.GetBlockColor(this.ColorIndex);
			return;
		}
		if (this.MySprite == null)
		{
			this.MySprite = base.GetComponent<SpriteRenderer>();
		}
		Sprite colorBlock_Sprite = Manager_Resource.GetColorBlock_Sprite(this.ColorIndex + nSpriteOffset);
		if (colorBlock_Sprite != null)
		{
			this.MySprite.sprite = colorBlock_Sprite;
			return;
		}
		this.MySprite.color = Util.GetBlockColor(this.ColorIndex);
	}
}
