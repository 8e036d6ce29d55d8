// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base; messages (Awake, Start, Update...) are found by name by Engine.
using System.Collections;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
            routine.parent = null;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }
    }
}
