// Stand-in for DOTween (DG.Tweening): tweens, sequences, eases and the transform shortcuts the game uses,
// advanced by the engine's frame loop through DOTween.Step.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutSine, InOutSine, OutQuad, InBack, OutBack, OutExpo }

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// An animation on its own timeline: one loop lasts duration, loops = -1 never ends. It starts
    /// (reads its start values) on the first step that advances it.
    /// </summary>
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal TweenCallback onComplete;
        internal bool isStarted;
        internal bool isComplete;
        internal bool isKilled;
        internal bool isSequenced;
        internal float elapsed;
        internal float loopTime;
        internal int loopIndex;

        // Length of all its loops (one loop when endless), as a sequence lays it out.
        internal float FullDuration
        {
            get { return duration * Math.Max(loops, 1); }
        }

        internal virtual void Startup()
        {
        }

        // Applies the state at the given time inside the current loop.
        internal abstract void Render(float time);

        internal virtual void NextLoop()
        {
        }

        // Back to the start of its first loop; the start values read at startup are kept.
        internal virtual void Rewind()
        {
            elapsed = 0f;
            loopTime = 0f;
            loopIndex = 0;
            isComplete = false;
        }

        // Moves the tween forward by dt across loop ends; runs OnComplete when the last loop ends.
        internal void Advance(float dt)
        {
            if (!isStarted)
            {
                isStarted = true;
                Startup();
            }
            elapsed += dt;
            float left = dt;
            while (true)
            {
                float room = duration - loopTime;
                if (left < room)
                {
                    loopTime += left;
                    Render(loopTime);
                    return;
                }
                left -= room;
                loopTime = duration;
                Render(duration);
                if (isKilled)
                {
                    return;
                }
                loopIndex++;
                if (loops >= 0 && loopIndex >= loops)
                {
                    isComplete = true;
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                    return;
                }
                loopTime = 0f;
                NextLoop();
                if (duration <= 0f)
                {
                    // An endless empty tween runs one loop per step.
                    return;
                }
            }
        }

        // Stops the tween; with complete, a finite tween first jumps to its end (running its callbacks).
        public void Kill(bool complete = false)
        {
            if (isKilled)
            {
                return;
            }
            if (complete && !isComplete && loops >= 0)
            {
                Advance(float.PositiveInfinity);
            }
            isKilled = true;
        }

        public bool IsPlaying()
        {
            return !isKilled && !isComplete;
        }

        public CustomYieldInstruction WaitForCompletion()
        {
            return new WaitForTween(this);
        }

        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween tween;

            public WaitForTween(Tween tween)
            {
                this.tween = tween;
            }

            public override bool keepWaiting
            {
                get { return tween.IsPlaying(); }
            }
        }
    }

    /// <summary>
    /// A tween of one value between a start read at startup and an end (start + end when relative);
    /// apply sets the value for a progress p (0 = start, 1 = end, beyond for overshoots and
    /// incremental loops).
    /// </summary>
    public class Tweener : Tween
    {
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal Action startup;
        internal Action<float> apply;

        internal Tweener()
        {
        }

        public Tweener SetId(object value)
        {
            id = value;
            return this;
        }

        // loops = -1 loops without end.
        public Tweener SetLoops(int count, LoopType type = LoopType.Restart)
        {
            loops = count == 0 ? 1 : count;
            loopType = type;
            return this;
        }

        public Tweener SetEase(Ease value)
        {
            ease = value;
            return this;
        }

        public Tweener SetRelative(bool value = true)
        {
            isRelative = value;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal override void Startup()
        {
            startup();
        }

        internal override void Render(float time)
        {
            float t = duration > 0f ? time / duration : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                t = 1f - t;
            }
            float p = Evaluate(ease, t);
            if (loopType == LoopType.Incremental)
            {
                p += loopIndex;
            }
            apply(p);
        }

        // Eased progress for t in 0..1.
        static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.OutSine:
                    return MathF.Sin(t * MathF.PI * 0.5f);
                case Ease.InOutSine:
                    return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.OutExpo:
                    return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                default:
                    return t;
            }
        }

        // A tween of a float read by getter at startup and handed to setter each step.
        internal static Tweener FloatTween(Func<float> getter, Action<float> setter, float endValue, float duration, object target)
        {
            Tweener t = new Tweener();
            float from = 0f;
            float to = endValue;
            t.startup = () =>
            {
                from = getter();
                to = t.isRelative ? from + endValue : endValue;
            };
            t.apply = p => setter(from + (to - from) * p);
            return DOTween.Add(t, duration, target);
        }
    }

    /// <summary>
    /// Plays its children, intervals and callbacks on its own timeline; the children are owned by it
    /// (no longer stepped on their own). Each of its loops restarts it.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float lastStart;

        internal Sequence()
        {
        }

        public Sequence SetId(object value)
        {
            id = value;
            return this;
        }

        // loops = -1 loops without end.
        public Sequence SetLoops(int count)
        {
            loops = count == 0 ? 1 : count;
            return this;
        }

        public Sequence OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Sequence Append(Tween t)
        {
            Own(t, duration);
            return this;
        }

        // Starts with the last appended tween (or interval).
        public Sequence Join(Tween t)
        {
            Own(t, lastStart);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            lastStart = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { start = duration, callback = callback });
            return this;
        }

        void Own(Tween t, float start)
        {
            DOTween.active.Remove(t);
            t.isSequenced = true;
            items.Add(new Item { start = start, tween = t });
            lastStart = start;
            duration = Math.Max(duration, start + t.FullDuration);
        }

        internal override void Render(float time)
        {
            for (int i = 0; i < items.Count && !isKilled; i++)
            {
                Item item = items[i];
                if (time < item.start)
                {
                    continue;
                }
                if (item.callback != null)
                {
                    if (!item.fired)
                    {
                        item.fired = true;
                        item.callback();
                    }
                }
                else if (item.tween.IsPlaying())
                {
                    item.tween.Advance(Math.Max(0f, time - item.start - item.tween.elapsed));
                }
            }
        }

        internal override void NextLoop()
        {
            foreach (Item item in items)
            {
                item.fired = false;
                if (item.tween != null)
                {
                    item.tween.Rewind();
                }
            }
        }

        internal override void Rewind()
        {
            base.Rewind();
            NextLoop();
        }
    }

    public static class DOTween
    {
        // Tweens that run on their own (not inside a sequence), in creation order.
        internal static readonly List<Tween> active = new List<Tween>();

        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
        {
            return Tweener.FloatTween(() => startValue, setter, endValue, duration, null);
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence(), 0f, null);
        }

        // Kills the running tweens whose id or target is targetOrId; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Tween t in active.ToArray())
            {
                if (t.IsPlaying() && (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static T Add<T>(T t, float duration, object target) where T : Tween
        {
            t.duration = duration;
            t.target = target;
            active.Add(t);
            return t;
        }

        // Called once per frame by the engine's frame loop; tweens made during a step start on the next.
        internal static void Step(float dt)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.IsPlaying() && !t.isSequenced)
                {
                    t.Advance(dt);
                }
            }
            active.RemoveAll(t => !t.IsPlaying() || t.isSequenced);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            return DOTween.Sequence().AppendInterval(delay).OnComplete(callback);
        }
    }

    /// <summary>
    /// Transform shortcuts: the transform is the tween's target; start values are read when the tween starts.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener();
            Vector3 from = default(Vector3);
            Vector3 to = endValue;
            t.startup = () =>
            {
                from = target.position;
                to = t.isRelative ? from + endValue : endValue;
            };
            t.apply = p => target.position = from + (to - from) * p;
            return DOTween.Add(t, duration, target);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.FloatTween(() => target.position.z, z =>
            {
                Vector3 v = target.position;
                target.position = new Vector3(v.x, v.y, Snap(z, snapping));
            }, endValue, duration, target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Tweener.FloatTween(() => target.localPosition.y, y =>
            {
                Vector3 v = target.localPosition;
                target.localPosition = new Vector3(v.x, y, v.z);
            }, endValue, duration, target);
        }

        // Tweens the euler angles: to endValue the short way on each axis, or by endValue when relative.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Tweener t = new Tweener();
            Vector3 from = default(Vector3);
            Vector3 change = default(Vector3);
            t.startup = () =>
            {
                from = target.eulerAngles;
                change = t.isRelative ? endValue
                    : new Vector3(Wrap(endValue.x - from.x), Wrap(endValue.y - from.y), Wrap(endValue.z - from.z));
            };
            t.apply = p => target.rotation = Quaternion.Euler(from + change * p);
            return DOTween.Add(t, duration, target);
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Tweener t = new Tweener();
            Quaternion from = default(Quaternion);
            Quaternion to = endValue;
            t.startup = () =>
            {
                from = target.localRotation;
                to = t.isRelative ? from * endValue : endValue;
            };
            t.apply = p => target.localRotation = Slerp(from, to, p);
            return DOTween.Add(t, duration, target);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static float Snap(float v, bool snapping)
        {
            return snapping ? MathF.Round(v) : v;
        }

        // Angle difference brought into -180..180.
        static float Wrap(float d)
        {
            return d - 360f * MathF.Round(d / 360f);
        }

        // Spherical interpolation the short way round; p may leave 0..1.
        static Quaternion Slerp(Quaternion a, Quaternion b, float p)
        {
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            float sign = dot < 0f ? -1f : 1f;
            dot *= sign;
            float wa = 1f - p;
            float wb = p * sign;
            if (dot < 0.9995f)
            {
                float angle = MathF.Acos(dot);
                float sin = MathF.Sin(angle);
                wa = MathF.Sin((1f - p) * angle) / sin;
                wb = MathF.Sin(p * angle) / sin * sign;
            }
            float x = a.x * wa + b.x * wb;
            float y = a.y * wa + b.y * wb;
            float z = a.z * wa + b.z * wb;
            float w = a.w * wa + b.w * wb;
            float n = MathF.Sqrt(x * x + y * y + z * z + w * w);
            return new Quaternion(x / n, y / n, z / n, w / n);
        }
    }
}
