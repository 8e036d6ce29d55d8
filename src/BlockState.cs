/*
 * Empty base for block states, so each subclass overrides only the hooks it needs.
 */
using UnityEngine;

public class BlockState : FSM_State<Unit_Block>
{
    public override void EnterState(Unit_Block owner)
    {

    }

    public override void ExitState(Unit_Block owner)
    {

    }

    public override void UpdateState(Unit_Block owner)
    {

    }
}
