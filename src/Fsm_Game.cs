/*
 * MonoBehaviour that holds a game-level state machine and ticks it from Update. The machine is
 * created lazily by whichever of Start or Change_State runs first, and Change_State passes it the
 * first state it receives to Init.
 */
using UnityEngine;

public class Fsm_Game : MonoBehaviour
{
    private StateMachine<Fsm_Game> Current_State;

    private void Start()
    {
        // Change_State may have made the machine already.
        if (Current_State == null)
        {
            Current_State = new StateMachine<Fsm_Game>();
        }
    }

    public void Change_State(FSM_State<Fsm_Game> state)
    {
        if(Current_State == null)
        {
            Current_State = new StateMachine<Fsm_Game>();
            Current_State.Init(this, state);
        }

        Current_State.ChangeState(state);
    }

    private void Update()
    {
        if(Current_State != null)
        {
            Current_State.Update();
        }   
    }
}
