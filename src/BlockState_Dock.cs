/*
 * Returns a block to the dock. Entering reparents it under the dock's map root, resets its grid
 * position to its dock slot and tweens it there. Exiting reparents it to the stage root at full
 * scale. One shared instance serves every block and keeps no per-block data.
 */
using UnityEngine;
using DG.Tweening;

public class BlockState_Dock : BlockState
{
    static readonly BlockState_Dock m_this = new BlockState_Dock();

    private BlockState_Dock()
    {

    }

    public static BlockState_Dock Instance
    {
        get
        {
            return m_this;
        }
    }

    public override string ToString()
    {
        return string.Format("[BlockState_Dock]");
    }

    public override void EnterState(Unit_Block owner)
    {
        base.EnterState(owner);
        // 도크로 이동

        owner.transform.SetParent(Manager_Stage.Instance.Control_Dock.Root_Map);

        owner.Position.Set(owner.DockPosition);
        
        // Grid cell plus Center, e.g. cell (2,1) with Center (0.5,0.5) gives (2.5,1.5,0).
        Vector3 Position = new Vector3(owner.Position.X + owner.Center.x, owner.Position.Y + owner.Center.y, 0f);

        owner.transform.DOLocalMove(Position, 0.2f);
        owner.transform.DOScale(1f, 0.3f);
    }

    public override void ExitState(Unit_Block owner)
    {
        owner.transform.DOKill();

        owner.transform.SetParent(Manager_Stage.Instance.Root_Stage);
        owner.transform.localScale = Vector3.one;

        owner.transform.localPosition = new Vector3(owner.transform.localPosition.x, owner.transform.localPosition.y + 2f, -5f);
        //스테이지로 이동
    }

    public override void UpdateState(Unit_Block owner)
    {
        
    }
}
