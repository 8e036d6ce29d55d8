// Stand-in for UnityEngine's Animation, AnimationClip and AnimationState (Unity engine): plain, an Animation keeps its clips
// and which one plays, and moves nothing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class AnimationClip : Object
    {
    }

    public partial class AnimationState
    {
        public AnimationClip clip;
    }

    public partial class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        // The clips set on the component (Unity's inspector list); the default clip counts as one when the list is empty.
        internal List<AnimationClip> clips = new List<AnimationClip>();
        internal AnimationClip playing;

        List<AnimationState> States()
        {
            List<AnimationState> states = new List<AnimationState>();
            foreach (AnimationClip c in clips)
            {
                states.Add(new AnimationState { clip = c });
            }
            if (clip != null && !clips.Contains(clip))
            {
                states.Add(new AnimationState { clip = clip });
            }
            return states;
        }

        public int GetClipCount()
        {
            return States().Count;
        }

        public IEnumerator GetEnumerator()
        {
            return States().GetEnumerator();
        }

        public bool Play()
        {
            playing = clip;
            return clip != null;
        }
    }
}
