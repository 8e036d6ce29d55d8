/*
 * Shows a hint by moving a block onto its StartPosition on the map and then flashing its tiles.
 * While the state is current, each update sets every tile's alpha to the manager's FadeValue.
 */
using UnityEngine;
using DG.Tweening;

public class BlockState_Hint : BlockState
{
    static readonly BlockState_Hint m_this = new BlockState_Hint();

    private BlockState_Hint()
    {

    }

    public static BlockState_Hint Instance
    {
        get
        {
            return m_this;
        }
    }

    public override string ToString()
    {
        return string.Format("[BlockState_Hint]");
    }

    public override void EnterState(Unit_Block owner)
    {
        base.EnterState(owner);

        owner.transform.SetParent(Manager_Stage.Instance.Root_Map);

        Vector3 Position = new Vector3(owner.StartPosition.X + owner.Center.x, owner.StartPosition.Y + owner.Center.y, -10f);

        // List_Tiles must not be empty, since every tile fades back to this first tile's color
        // after the flash.
        var cur_Color = owner.List_Tiles[0].Color;

        Sequence seq = null;
        seq = DOTween.Sequence();
        // Timeline: 0.2s move to z -10 while scaling to 1.3, 0.1s pause, 0.3s move, 0.1s pause,
        // the flash callback, a 0.2s bounce back to scale 1, then an instant move to z 10.
        seq.Append(owner.transform.DOLocalMoveZ(-10f, 0.2f));
        seq.Join(owner.transform.DOScale(1.3f, 0.2f).SetEase(Ease.OutBack));

        seq.AppendInterval(0.1f);
        seq.Append(owner.transform.DOLocalMove(Position, 0.3f).SetEase(Ease.OutBack));

        seq.AppendInterval(0.1f);

        // The tile tweens run outside the sequence, so the white flash and the return to color
        // overlap the final bounce.
        seq.AppendCallback(delegate
        {
            for (int i = 0; i < owner.List_Tiles.Count; i++)
            {
                owner.List_Tiles[i].MySprite.DOBlendableColor(Color.white, 0.1f).SetDelay(0.1f);
                owner.List_Tiles[i].MySprite.DOColor(cur_Color, 0.1f).SetDelay(0.2f);
            }
        });

        seq.Append(owner.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBounce));
        seq.Append(owner.transform.DOLocalMoveZ(10f, 0));
        seq.Play();

    }

    public override void ExitState(Unit_Block owner)
    {

    }

    public override void UpdateState(Unit_Block owner)
    {        
        for (int i = 0; i < owner.List_Tiles.Count; i++)
        {
            // Keeps each tile's RGB and replaces only its alpha, every frame the hint is current.
            owner.List_Tiles[i].MySprite.color = Util.Color.SetAlpha(owner.List_Tiles[i].MySprite.color, owner.Manager.FadeValue);
        }
    }
}
