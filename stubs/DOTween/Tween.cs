// Stand-in for DOTween's Tween, Tweener, Sequence, TweenParams and their enums (DOTween by Demigiant): tweens that keep
// their own clock, delay, loops, ease and direction, advanced by DOTween's tick once a frame.
using System;
using System.Collections.Generic;

namespace DG.Tweening.Core
{
    // Holder so that `using DG.Tweening.Core;` compiles; the scripts use nothing from it.
    internal static class CoreHolder
    {
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist here, and Linear is numbered 0. DOTween's Ease begins with Unset, so
    /// the numbers behind these names differ from DOTween's.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        OutQuad,
        InOutQuad,
        OutQuint,
        OutCirc,
        InBack,
        OutBack,
        OutBounce,
        Flash
    }

    /// <summary>
    /// This stub has no Incremental loop type, which DOTween offers alongside Restart and Yoyo.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast
    }

    public abstract partial class Tween
    {
        internal object target;
        internal object id;
        internal float duration;
        internal float delay;
        internal float elapsedDelay;
        internal float position;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal bool playing = true;
        internal bool backwards;
        internal bool started;
        internal bool complete;
        internal bool killed;
        internal Sequence parent;
        internal TweenCallback onComplete;

        internal float Full
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal bool DelayDone
        {
            get { return elapsedDelay >= delay; }
        }

        internal abstract void Startup();

        internal abstract void Render(float from, float to);

        // Eased progress (0..1, may overshoot) at a full position: loop, yoyo mirror, then ease.
        internal float Progress(float full)
        {
            if (duration <= 0f)
            {
                return complete ? 1f : 0f;
            }
            int loop = (int)(full / duration);
            float local = full - loop * duration;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                local = duration - local;
            }
            return EaseCurve.Evaluate(ease, local / duration);
        }

        // Moves to a full position (clamped), capturing start values on the first move, and fires OnComplete on arrival.
        internal void Goto(float to)
        {
            float full = Full;
            if (to > full)
            {
                to = full;
            }
            if (to < 0f)
            {
                to = 0f;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            float from = position;
            position = to;
            bool was = complete;
            complete = loops >= 0 && to >= full && !(backwards && full <= 0f);
            Render(from, to);
            if (backwards ? to <= 0f : complete)
            {
                playing = false;
            }
            if (complete && !was && !backwards)
            {
                DOTween.Call(onComplete);
            }
        }

        // One frame of a root tween; true when it moved.
        internal bool Update(float dt)
        {
            if (!playing)
            {
                return false;
            }
            if (!DelayDone)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return false;
                }
                dt = elapsedDelay - delay;
            }
            if (loops < 0 && loopType == LoopType.Yoyo && duration > 0f && position >= 2f * duration)
            {
                position -= 2f * duration;
            }
            else if (loops < 0 && loopType == LoopType.Restart && duration > 0f && position >= duration)
            {
                position -= duration;
            }
            Goto(backwards ? position - dt : position + dt);
            return true;
        }

        internal bool Finished
        {
            get { return !playing && (backwards ? position <= 0f : complete); }
        }
    }

    public partial class Tweener : Tween
    {
        Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration < 0f ? 0f : duration;
            this.setup = setup;
            DOTween.Add(this);
        }

        bool Gone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        internal override void Startup()
        {
            apply = Gone ? null : setup();
        }

        internal override void Render(float from, float to)
        {
            if (apply != null && !Gone)
            {
                apply(Progress(to));
            }
        }
    }

    public partial class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float lastAt;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        internal void Insert(float at, Tween t)
        {
            if (t == null || t.killed || t.parent != null || started)
            {
                return;
            }
            DOTween.Remove(t);
            t.parent = this;
            t.autoKill = false;
            t.delay = 0f;
            t.elapsedDelay = 0f;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            items.Add(new Item { at = at, tween = t });
            lastAt = at;
            duration = Math.Max(duration, at + t.Full);
        }

        internal void AddCallback(TweenCallback cb)
        {
            if (!started)
            {
                items.Add(new Item { at = duration, callback = cb });
            }
        }

        internal void AddInterval(float interval)
        {
            if (!started)
            {
                duration += interval;
            }
        }

        internal float LastAt
        {
            get { return lastAt; }
        }

        internal override void Startup()
        {
        }

        float Local(float full)
        {
            return duration <= 0f ? 0f : Progress(full) * duration;
        }

        // Brings each nested tween and callback to the sequence time, in order going forward and in reverse going back.
        internal override void Render(float from, float to)
        {
            float a = Local(from);
            float b = Local(to);
            if (b > a || (b == a && !backwards))
            {
                foreach (Item it in items.ToArray())
                {
                    if (it.callback != null)
                    {
                        if (!it.fired && b >= it.at)
                        {
                            it.fired = true;
                            DOTween.Call(it.callback);
                        }
                        continue;
                    }
                    Tween c = it.tween;
                    if (b < it.at || (c.target is UnityEngine.Object o && o == null))
                    {
                        continue;
                    }
                    float lt = Math.Clamp(b - it.at, 0f, c.Full);
                    if (c.started && (c.Full <= 0f ? c.complete : lt == c.position))
                    {
                        continue;
                    }
                    c.backwards = false;
                    c.Goto(lt);
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Item it = items[i];
                    if (it.callback != null)
                    {
                        if (it.fired && b < it.at)
                        {
                            it.fired = false;
                            DOTween.Call(it.callback);
                        }
                        continue;
                    }
                    Tween c = it.tween;
                    if (!c.started || (c.target is UnityEngine.Object o && o == null))
                    {
                        continue;
                    }
                    float lt = Math.Clamp(b - it.at, 0f, c.Full);
                    if (c.Full <= 0f ? (b >= it.at || !c.complete) : lt == c.position)
                    {
                        continue;
                    }
                    c.backwards = true;
                    c.Goto(lt);
                }
            }
        }

        internal void KillNested()
        {
            foreach (Item it in items)
            {
                if (it.tween != null)
                {
                    it.tween.killed = true;
                    it.tween.playing = false;
                    if (it.tween is Sequence s)
                    {
                        s.KillNested();
                    }
                }
            }
        }
    }

    public partial class TweenParams
    {
        internal Ease ease = Ease.OutQuad;

        public TweenParams()
        {
        }

        public TweenParams SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }
    }
}
