/*
 * Resting block state: entering only runs the empty base hook and the other hooks do nothing, so
 * the block stays wherever the previous state left it.
 */
using UnityEngine; 

public class BlockState_Idle : BlockState
{
    static readonly BlockState_Idle m_this = new BlockState_Idle();

    private BlockState_Idle()
    {

    }

    public static BlockState_Idle Instance
    {
        get
        {
            return m_this;
        }
    }

    public override string ToString()
    {
        return string.Format("[BlockState_Idle]");
    }

    public override void EnterState(Unit_Block owner)
    {
        base.EnterState(owner);


    }

    public override void ExitState(Unit_Block owner)
    {

    }

    public override void UpdateState(Unit_Block owner)
    {
        
    }
}
