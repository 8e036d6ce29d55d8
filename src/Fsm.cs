using System.Collections.Generic;

/// <summary>
/// A stack of states for an owner. Only the top state gets messages and updates; a pushed state
/// gets the owner and then Enter with the message given (GameMsg.None when there is none).
/// </summary>
public class Fsm<T>
{
    private T m_owner;
    private List<IFsmState<T>> m_states = new List<IFsmState<T>>();

    public Fsm(T owner)
    {
        m_owner = owner;
    }

    public IFsmState<T> topState
    {
        get
        {
            if (m_states.Count == 0)
                return null;
            return m_states[m_states.Count - 1];
        }
    }

    public void PushState(IFsmState<T> state, GameMsg msg = null)
    {
        state.m_owner = m_owner;
        m_states.Add(state);
        state.Enter(msg ?? GameMsg.None);
    }

    public void PopAndPushState(IFsmState<T> state, GameMsg msg = null)
    {
        if (m_states.Count > 0)
            m_states.RemoveAt(m_states.Count - 1);
        PushState(state, msg);
    }

    public void ClearAndPushState(IFsmState<T> state, GameMsg msg = null)
    {
        m_states.Clear();
        PushState(state, msg);
    }

    public void HandleMessage(GameMsg msg)
    {
        if (topState != null)
            topState.HandleMessage(msg);
    }

    public void Update(float fDTime)
    {
        if (topState != null)
            topState.Update(fDTime);
    }
}

/// <summary>
/// Base of the states an Fsm runs; every hook does nothing unless overridden.
/// </summary>
public class IFsmState<T>
{
    public T m_owner;

    public virtual void Enter(GameMsg msg)
    {
    }

    public virtual void Update(float fDTime)
    {
    }

    public virtual void HandleMessage(GameMsg msg)
    {
    }
}
