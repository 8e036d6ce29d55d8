/*
 * Empty state bases for two machines: Fsm_GameState for Fsm_Game owners and Fsm_StageState for
 * GameData_Stage owners, with every hook a no-op. The Logo, MainMenu and Stage classes, and every
 * Fsm_StageState_ subclass, derive from Fsm_GameState and add nothing.
 */
using UnityEngine;

public class Fsm_GameState : FSM_State<Fsm_Game>
{
    public override void EnterState(Fsm_Game owner)
    {
        
    }

    public override void ExitState(Fsm_Game owner)
    {
        
    }

    public override void UpdateState(Fsm_Game owner)
    {

    }
}

public class Fsm_GameState_Logo : Fsm_GameState
{

}

public class Fsm_GameState_MainMenu : Fsm_GameState
{

}

public class Fsm_GameState_Stage : Fsm_GameState
{

}


public class Fsm_StageState : FSM_State<GameData_Stage>
{
    public override void EnterState(GameData_Stage owner)
    {

    }

    public override void ExitState(GameData_Stage owner)
    {

    }

    public override void UpdateState(GameData_Stage owner)
    {

    }
}

public class Fsm_StageState_Play : Fsm_GameState
{

}

public class Fsm_StageState_Clear : Fsm_GameState
{

}

public class Fsm_StageState_ShowBuilding : Fsm_GameState
{

}
