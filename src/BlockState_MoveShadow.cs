/*
 * Drives the ghost copy that the move state makes while a block is dragged, whose MoveShadowBlock
 * points back at the dragged block. Entering sets every tile to 60% alpha. Each update snaps the
 * ghost onto the dragged block's cell when that cell passes Check_MoveTile; otherwise it scales
 * the ghost to zero, so it vanishes until a valid cell is reached.
 */
using UnityEngine;
using DG.Tweening;

public class BlockState_MoveShadow : BlockState
{
    static readonly BlockState_MoveShadow m_this = new BlockState_MoveShadow();

    private BlockState_MoveShadow()
    {

    }

    public static BlockState_MoveShadow Instance
    {
        get
        {
            return m_this;
        }
    }

    public override void EnterState(Unit_Block owner)
    {
        base.EnterState(owner);

        for (int i = 0; i < owner.List_Tiles.Count; i++)
        {
            owner.List_Tiles[i].MySprite.color = Util.Color.SetAlpha(owner.List_Tiles[i].MySprite.color, 0.6f);
        }
    }

    public override void ExitState(Unit_Block owner)
    {
        
    }

    public override void UpdateState(Unit_Block owner)
    {
        if(owner.Check_MoveTile(owner.MoveShadowBlock.Position))
        {
            owner.transform.localScale = Vector3.one;
            owner.transform.localPosition = new Vector3(owner.MoveShadowBlock.Position.X + owner.MoveShadowBlock.Center.x, owner.MoveShadowBlock.Position.Y + owner.MoveShadowBlock.Center.y, 0.3f);
        }
        else
        {
            owner.transform.localScale = Vector3.zero;
        }
    }
}
