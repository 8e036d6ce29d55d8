// Stand-in for UnityEngine's Animation, AnimationClip and AnimationState (Unity engine): plain, an Animation has only its
// default clip, which is its one state; Play answers whether there is a clip and moves nothing.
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

        // The default clip is the only state.
        List<AnimationState> States()
        {
            List<AnimationState> states = new List<AnimationState>();
            if (clip != null)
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
            return clip != null;
        }
    }
}
