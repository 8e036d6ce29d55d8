// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners, and the
// persistent (inspector) listeners that UnityEditor.Events.UnityEventTools adds: serialised, so a clone calls its own copy.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public partial class UnityEvent
    {
        [NonSerialized] List<UnityAction> calls;
        List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        // Listeners added or removed while invoking take effect from the next Invoke, as in Unity.
        internal void Invoke()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target != null)
                {
                    call.target.GetType().GetMethod(call.methodName, Type.EmptyTypes).Invoke(call.target, null);
                }
            }
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public partial class UnityEvent<T0>
    {
        [NonSerialized] List<UnityAction<T0>> calls;
        List<UnityAction<T0>> Calls { get { return calls ?? (calls = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        internal void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
    }
}

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        // The call's target must be a UnityEngine.Object, as in the inspector.
        public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call)
        {
            unityEvent.m_PersistentCalls.Add(new UnityEngine.Events.PersistentCall { target = (UnityEngine.Object)call.Target, methodName = call.Method.Name });
        }
    }
}
