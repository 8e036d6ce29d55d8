using UnityEngine;
using DG.Tweening;

/// <summary>
/// Dragging state: makes a ghost copy that previews where the block would snap.
/// </summary>
public class BlockState_Move : BlockState
{
    static readonly BlockState_Move m_this = new BlockState_Move();

    private BlockState_Move()
    {

    }

    public static BlockState_Move Instance
    {
        get
        {
            return m_this;
        }
    }

    public override string ToString()
    {
        return string.Format("[BlockState_Move]");
    }

    public override void EnterState(Unit_Block owner)
    {
        base.EnterState(owner);

        Manager_Sound.Instance.Play_Effect(eSound_Effect.Toggle_Off);



        // Finishes running tweens first so the clone starts from the final pose.
        owner.DOKill(true);
        //복사
        owner.MoveShadowBlock = Object.Instantiate(owner, owner.transform.parent);
        // 그림자 제거
        Object.Destroy(owner.MoveShadowBlock.GetComponent<PolygonCollider2D>());
        owner.MoveShadowBlock.Change_State(BlockState_MoveShadow.Instance);

        owner.MoveShadowBlock.MoveShadowBlock = owner;

        // 드래그 모드일때 아웃라인 이펙트

        for (int i = 0; i < owner.List_Tiles.Count; i++)
        {
            owner.List_Tiles[i].SetOutline(true);
        }
    }

    /// <summary>
    /// Current_State still holds this state here, so the drop on the grid is told by the same cell
    /// check as DragRelease.
    /// </summary>
    public override void ExitState(Unit_Block owner)
    {
        owner.MoveShadowBlock.transform.localPosition += new Vector3(0, 0, -3);
        float fDestroyDelay = 0f;

        if(owner.Check_MoveTile(owner.Position))
        {
            // The ghost stops following the block and stays for its fade.
            owner.MoveShadowBlock.enabled = false;
            fDestroyDelay = 0.6f;
            // 스테이지 위로 올라간 상태에서 떨어뜨린 경우 맞음
            for(int i=0; i<owner.MoveShadowBlock.List_Tiles.Count; i++)
            {
                owner.MoveShadowBlock.List_Tiles[i].MySprite.DOFade(0, 0.5f).SetDelay(0.1f).SetEase(Ease.InSine);
                owner.MoveShadowBlock.List_Tiles[i].transform.DOScale(0.013f, 0.4f).SetDelay(0.1f);
            }
        }


        for (int i = 0; i < owner.List_Tiles.Count; i++)
        {
            owner.List_Tiles[i].SetOutline(false);
        }

        // The ghost is always destroyed, after its fade when there is one.
        Object.Destroy(owner.MoveShadowBlock.gameObject, fDestroyDelay);

        Manager_Sound.Instance.Play_Effect(eSound_Effect.Popup_Move);
    }

    /// <summary>
    /// Rounds the transform to grid cells each frame; for example local x 3.6 with centre 0.5 gives
    /// 3.
    /// </summary>
    public override void UpdateState(Unit_Block owner)
    {
        owner.Position.X = Mathf.RoundToInt((owner.transform.localPosition.x - owner.Center.x));
        owner.Position.Y = Mathf.RoundToInt((owner.transform.localPosition.y - owner.Center.y));

        // Remembers only positions that pass the move check, so a drop can fall back to the last
        // valid cell.
        if (owner.Check_MoveTile(owner.Position))
        {
            owner.LastCanMovePosition.X = owner.Position.X;
            owner.LastCanMovePosition.Y = owner.Position.Y;
        }
        


        //위치 계산해서 배치가능한 위치면 해당 위치로 
    }
}
