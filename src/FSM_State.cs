/// <summary>
/// Base of the states that StateMachine runs; each hook receives the machine's owner.
/// </summary>
public abstract class FSM_State<T>
{
    public abstract void EnterState(T owner);

    public abstract void ExitState(T owner);

    public abstract void UpdateState(T owner);
}
