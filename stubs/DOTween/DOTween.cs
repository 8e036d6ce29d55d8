// Stand-in for DOTween's static manager and its tween/sequence extension methods (DOTween by Demigiant): keeps the
// playing tweens, ticks them once a frame after the Update pass (Engine.Updated), kills tweens whose target is destroyed,
// and filters by target or id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static partial class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int Play(object targetOrId)
        {
            return Filter(targetOrId, t =>
            {
                bool was = t.playing;
                t.Play();
                return !was && t.playing;
            });
        }

        public static int PlayForward(object targetOrId)
        {
            return Filter(targetOrId, t =>
            {
                bool was = t.playing && !t.backwards;
                t.PlayForward();
                return !was && t.playing;
            });
        }

        internal static int Kill(object target, bool complete)
        {
            return Filter(target, t =>
            {
                t.Kill(complete);
                return true;
            });
        }

        static int Filter(object targetOrId, Func<Tween, bool> op)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
            {
                if (!t.killed && targetOrId != null && (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId)) && op(t))
                {
                    n++;
                }
            }
            return n;
        }

        internal static void Add(Tween t)
        {
            Engine.Updated -= Tick;
            Engine.Updated += Tick;
            Engine.Resetting -= Clear;
            Engine.Resetting += Clear;
            active.Add(t);
        }

        internal static void Remove(Tween t)
        {
            active.Remove(t);
        }

        // Engine.Reset: forget every tween.
        internal static void Clear()
        {
            foreach (Tween t in active)
            {
                t.killed = true;
                t.playing = false;
            }
            active.Clear();
        }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                if (t.target is UnityEngine.Object o && o == null)
                {
                    t.Kill(false);
                    continue;
                }
                try
                {
                    if (t.Update(dt) && !t.killed && t.autoKill && t.Finished)
                    {
                        t.Kill(false);
                    }
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a tween whose target fails is reported and dropped, the others go on.
                    Engine.Report(e, "Tween");
                    t.Kill(false);
                }
            }
        }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null)
            {
                return;
            }
            try
            {
                cb();
            }
            catch (Exception e)
            {
                Engine.Report(e, "TweenCallback");
            }
        }
    }

    public static partial class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed && t.parent == null && !t.Finished)
            {
                t.playing = true;
            }
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null || t.killed || t.parent != null)
            {
                return;
            }
            t.backwards = false;
            if (!t.complete)
            {
                t.playing = true;
            }
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || t.killed || t.parent != null)
            {
                return;
            }
            t.backwards = true;
            t.playing = t.position > 0f;
        }

        public static void SmoothRewind(this Tween t)
        {
            if (t == null || t.killed || t.parent != null)
            {
                return;
            }
            t.elapsedDelay = t.delay;
            t.PlayBackwards();
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed || t.parent != null)
            {
                return;
            }
            if (complete && t.loops >= 0)
            {
                t.elapsedDelay = t.delay;
                t.backwards = false;
                t.Goto(t.Full);
            }
            t.killed = true;
            t.playing = false;
            if (t is Sequence s)
            {
                s.KillNested();
            }
            DOTween.Remove(t);
        }
    }

    public static partial class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.LastAt, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.AddInterval(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(callback);
            return s;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// This stub takes only the ease from tweenParams, and only before the tween starts;
        /// DOTween's SetAs also applies the params' other settings, such as id, target, loops,
        /// delay and callbacks.
        /// </summary>
        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            if (!t.started)
            {
                t.ease = tweenParams.ease;
            }
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.started && t.parent == null)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }
    }
}
