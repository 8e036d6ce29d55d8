public enum MsgID
{
    None,
    GameMediator_NewGameStarted,
    CameraWalk_SetEndingAnimation,
    CameraWalk_PointerDown,
    CameraWalk_PointerDrag,
    CameraWalk_PointerUp,
}

public interface IMsgAble
{
    void HandleMessage(GameMsg msg);
}

/// <summary>
/// A message with an id, three int and three bool parameters and an object. The setters return the
/// message so calls chain: GameMsg.Create(id).SetObject(touch).SetIntParam(slot, 0, 0).
/// </summary>
public class GameMsg
{
    public MsgID m_id;
    public int[] m_nParam = new int[3];
    public bool[] m_bParam = new bool[3];
    public object m_object;

    public static GameMsg Create(MsgID id)
    {
        GameMsg msg = new GameMsg();
        msg.m_id = id;
        return msg;
    }

    /// <summary>
    /// A new message each time, so setting its parameters never changes another one.
    /// </summary>
    public static GameMsg None
    {
        get { return Create(MsgID.None); }
    }

    public GameMsg SetObject(object obj)
    {
        m_object = obj;
        return this;
    }

    public GameMsg SetIntParam(int n0, int n1, int n2)
    {
        m_nParam[0] = n0;
        m_nParam[1] = n1;
        m_nParam[2] = n2;
        return this;
    }

    public GameMsg SetBooleanParam(bool b0, bool b1 = false, bool b2 = false)
    {
        m_bParam[0] = b0;
        m_bParam[1] = b1;
        m_bParam[2] = b2;
        return this;
    }
}
