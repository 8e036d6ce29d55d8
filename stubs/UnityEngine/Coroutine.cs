// Stand-in for UnityEngine's coroutine types (Unity engine): Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitUntil, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
    public partial class YieldInstruction
    {
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal bool endOfFrame;
        internal Coroutine parent;
        internal object wait;
        internal int waitFrame;
        internal double until;

        internal Coroutine()
        {
        }
    }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame()
        {
        }
    }

    public sealed partial class WaitUntil : YieldInstruction
    {
        internal Func<bool> predicate;

        /// <summary>
        /// Derives from YieldInstruction here, while Unity's WaitUntil is a CustomYieldInstruction
        /// with a keepWaiting property.
        /// </summary>
        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        internal int frames;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }

        // A scene load: progress rises over three frames to 0.9, then the scene loads on the fourth.
        internal void Advance()
        {
            frames++;
            if (frames < 4)
            {
                progress = Mathf.Min(0.9f, frames * 0.3f);
                return;
            }
            Engine.LoadScene(sceneIndex);
            progress = 1f;
            isDone = true;
        }
    }
}
