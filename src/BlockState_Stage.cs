/*
 * Places a block on the stage grid. Entering tweens it onto its cell with a pop and a flash, and
 * writes its TileIndex into the manager's map at every cell it covers. Exiting stops the tweens,
 * sets z to -2, stores the block's cell in LastCanMovePosition and writes 0xFF into those same
 * cells.
 */
using UnityEngine;
using DG.Tweening;

public class BlockState_Stage : BlockState
{
    static readonly BlockState_Stage m_this = new BlockState_Stage();

    private BlockState_Stage()
    {

    }

    public static BlockState_Stage Instance
    {
        get
        {
            return m_this;
        }
    }

    public override string ToString()
    {
        return string.Format("[BlockState_Stage]");
    }

    public override void EnterState(Unit_Block owner)
    {
        Manager_Sound.Instance.Play_Effect(eSound_Effect.Popup_Move);

        base.EnterState(owner);
        // 스테이지에 내려놨을 때

        Vector3 Position = new Vector3(owner.Position.X + owner.Center.x, owner.Position.Y + owner.Center.y, -10f);

        // Timeline: a 0.2s move and overshoot to scale 1.15, with the placement sound requested
        // when the scale ends, then a 0.05s pause, the flash callback, a 0.2s bounce back to scale
        // 1, and an instant z of 0.
        var seq = DOTween.Sequence();

        // List_Tiles must not be empty, since every tile returns to this first tile's color after
        // the flash.
        var cur_Color = owner.List_Tiles[0].Color;

        seq.Append(owner.transform.DOLocalMove(Position, 0.2f).SetEase(Ease.OutBack));
        //소리추가
        seq.Join(owner.transform.DOScale(1.15f, 0.2f).SetEase(Ease.OutBack).OnComplete(delegate
        {
            Manager_Sound.Instance.Play_Effect_Delay(eSound_Effect.Block_Place, 0.2f);
        }));

        seq.AppendInterval(0.05f);

        seq.AppendCallback(delegate
        {
            for (int i = 0; i < owner.List_Tiles.Count; i++)
            {
                owner.List_Tiles[i].MySprite.DOBlendableColor(Color.white, 0.1f).SetDelay(0.1f);
                owner.List_Tiles[i].MySprite.DOColor(cur_Color, 0.1f).SetDelay(0.2f);
            }
        });

        seq.Append(owner.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBounce));
        seq.Append(owner.transform.DOLocalMoveZ(0, 0));
        // The transform is its target, so ExitState's DOKill stops it.
        seq.SetTarget(owner.transform);
        seq.Play();

        foreach(var tile in owner.List_Tiles)
        {
            // Each tile's cell is the block's Position plus the tile's own Position. ExitState
            // uses the same sum, so it clears these cells as long as Position has not changed in
            // between.
            Point p = tile.Position + owner.Position;
            owner.Manager.FillTile(p, owner.TileIndex);
        }
    }

    public override void ExitState(Unit_Block owner)
    {
        owner.transform.DOKill();

        owner.transform.localPosition = new Vector3(owner.transform.localPosition.x, owner.transform.localPosition.y, -2f);

        owner.LastCanMovePosition = new Point(owner.Position);

        foreach(var tile in owner.List_Tiles)
        {
            Point p = tile.Position + owner.Position;
            owner.Manager.FillTile(p, 0xFF);
        }

    }

    public override void UpdateState(Unit_Block owner)
    {
        
    }
}
