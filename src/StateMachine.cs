using UnityEngine;

/// <summary>
/// Each state callback receives Owner, which Init sets.
/// </summary>
public class StateMachine<T>
{
    public string Name;

    // this is the current state our character is in
    public FSM_State<T> CurrentState { get { return mCurrentState; } }

    // this is going to be an instance of our character, so that the state can affect the character
    private T Owner;

    // here is where we store our states
    private FSM_State<T> mCurrentState;

    private FSM_State<T> mPreviousState;

    /// <summary>
    /// Not a MonoBehaviour, so this runs only when called explicitly.
    /// </summary>
    public void Awake()
    {
        mCurrentState = null;
        mPreviousState = null;
    }

    /// <summary>
    /// Previous is recorded before Exit, then Enter runs on the new state. A null state is accepted
    /// and leaves the machine idle.
    /// </summary>
    public void ChangeState(FSM_State<T> newState)
    {
        // Re-entering the current state is ignored; Exit and Enter are not re-run.
        if (newState == mCurrentState)
        {
            Debug.Log("Same State");
            return;
        }

        // keep a record of our previous state
        mPreviousState = mCurrentState;

        // call the exit function for the current state (if we have one)
        if (mCurrentState != null) mCurrentState.ExitState(Owner);

        // now change to our new state
        mCurrentState = newState;

        // call the entry function of our new state (if we have one)
        if (mCurrentState != null) mCurrentState.EnterState(Owner);
    }

    public void Init(T _Owner, FSM_State<T> _InitialState)
    {
        // Set before the first change so EnterState gets the owner.
        Owner = _Owner;
        ChangeState(_InitialState);
    }

    public void Update()
    {
        // if we have a state, execute it for our owner
        if (mCurrentState != null) mCurrentState.UpdateState(Owner);
    }

    /// <summary>
    /// Reverting also records the state left, so calling it twice switches back and forth.
    /// </summary>
    public void StateRevert()
    {
        // if we have a previous state, change back to it
        if (mPreviousState != null) ChangeState(mPreviousState);
    }
}
