// Stand-in for DG.Tweening (DOTween): tweens run over frames (driven by EngineLoop.RunFrame) with
// their duration, ease, delay and loops; sequences place tweens with Append and Join; OnComplete
// runs when a tween ends; Kill stops a tween (a killed one too) and DOKill the tweens of a target;
// a tween whose target is destroyed stops quietly.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        OutElastic,
    }

    public enum LoopType
    {
        Restart,
        Incremental,
    }

    public enum RotateMode
    {
        Fast,
    }

    public enum LogBehaviour
    {
        Default,
    }

    public interface IDOTweenInit
    {
    }

    public static class DOTween
    {
        private sealed class Settings : IDOTweenInit
        {
        }

        /// <summary>Nothing to set up: tweens are driven by the frame loop.</summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            // All three arguments are ignored and nothing is configured, unlike DOTween's Init,
            // which applies the recycling, safe-mode and logging settings it is given.
            return new Settings();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<float>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Sequence Sequence()
        {
            return TweenManager.Add(new Sequence());
        }
    }

    public abstract class Tween
    {
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool started;
        internal bool nested;
        internal float elapsed;

        internal Tween()
        {
        }

        /// <summary>Length of one loop, delay excluded.</summary>
        internal abstract float LoopDuration { get; }

        /// <summary>Total length without the delay; infinite for endless loops.</summary>
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : LoopDuration * Math.Max(1, loops);

        internal abstract bool TargetLost { get; }

        internal abstract bool Targets(object target);

        internal virtual void Startup()
        {
        }

        internal abstract void Apply(float loopTime, int loopIndex);

        /// <summary>Moves to time t (delay excluded); true once the end is reached.</summary>
        internal bool GotoTime(float t)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float d = LoopDuration;
            bool finished = loops >= 0 && t >= FullDuration;
            int loopIndex;
            float loopTime;
            if (finished || d <= 0)
            {
                loopIndex = Math.Max(1, loops) - 1;
                loopTime = d;
                finished = loops >= 0;
            }
            else
            {
                loopIndex = (int)(t / d);
                loopTime = t - loopIndex * d;
            }
            Apply(loopTime, loopIndex);
            return finished;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Ease ease = Ease.OutQuad;

        internal Tweener()
        {
        }

        internal float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1)
                        return t <= 0 ? 0 : 1;
                    const float period = 0.3f;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - period / 4) * (2 * Math.PI) / period) + 1);
                default:
                    return -t * (t - 2);
            }
        }
    }

    /// <summary>Tweens one value from what the getter reads at start to endValue.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly UnityEngine.Object target;
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly T endValue;
        private readonly float duration;
        private readonly Func<T, T, float, T> lerp;
        private T startValue;

        internal ValueTweener(UnityEngine.Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(0, duration);
            this.lerp = lerp;
        }

        internal override float LoopDuration => duration;

        internal override bool TargetLost => !ReferenceEquals(target, null) && !target;

        internal override bool Targets(object t)
        {
            return ReferenceEquals(target, t);
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float loopTime, int loopIndex)
        {
            float eased = Evaluate(duration > 0 ? loopTime / duration : 1);
            setter(lerp(startValue, endValue, loopType == LoopType.Incremental ? loopIndex + eased : eased));
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            internal Tween tween;
            internal float at;
            internal bool finished;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastInsert;
        private int currentLoop;

        internal Sequence()
        {
        }

        internal override float LoopDuration
        {
            get
            {
                float d = 0;
                foreach (Item item in items)
                    d = Math.Max(d, item.at + ItemLength(item.tween));
                return d;
            }
        }

        private static float ItemLength(Tween t)
        {
            return t.delay + (t.loops < 0 ? t.LoopDuration : t.FullDuration);
        }

        internal override bool TargetLost => items.Exists(i => i.tween.TargetLost);

        internal override bool Targets(object target)
        {
            return false;
        }

        internal void Insert(Tween t, float at)
        {
            t.nested = true;
            lastInsert = at;
            items.Add(new Item { tween = t, at = at });
        }

        internal float End => LoopDuration;

        internal float LastInsert => lastInsert;

        internal override void Apply(float loopTime, int loopIndex)
        {
            if (loopIndex != currentLoop)
            {
                currentLoop = loopIndex;
                foreach (Item item in items)
                {
                    if (!item.finished && item.tween.started)
                        item.tween.GotoTime(item.tween.loops < 0 ? item.tween.LoopDuration : item.tween.FullDuration);
                }
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    if (items[i].tween.started)
                        items[i].tween.GotoTime(0);
                    items[i].finished = false;
                }
            }
            foreach (Item item in items)
            {
                float local = loopTime - item.at - item.tween.delay;
                if (local < 0 || item.finished)
                    continue;
                float length = item.tween.loops < 0 ? item.tween.LoopDuration : item.tween.FullDuration;
                if (item.tween.GotoTime(Math.Min(local, length)) || local >= length)
                    item.finished = true;
            }
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> active = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            active.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || t.nested)
                    continue;
                if (t.TargetLost)
                {
                    t.killed = true;
                    continue;
                }
                t.elapsed += deltaTime;
                if (t.elapsed < t.delay)
                    continue;
                bool finished;
                try
                {
                    finished = t.GotoTime(t.elapsed - t.delay);
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Lifecycle.LogException(e);
                    continue;
                }
                if (finished)
                {
                    t.killed = true;
                    if (t.onComplete != null)
                        Lifecycle.Guard(() => t.onComplete());
                }
            }
            active.RemoveAll(t => t.killed || t.nested);
        }

        internal static void Kill(Tween t, bool complete)
        {
            if (t.killed)
                return;
            t.killed = true;
            if (complete && t.loops >= 0)
            {
                Lifecycle.Guard(() => t.GotoTime(t.FullDuration));
                if (t.onComplete != null)
                    Lifecycle.Guard(() => t.onComplete());
            }
        }

        internal static int KillTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in active.ToArray())
            {
                if (!t.killed && t.Targets(target))
                {
                    Kill(t, complete);
                    count++;
                }
            }
            return count;
        }

        internal static void Clear()
        {
            active.Clear();
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween; a tween already killed, or null, is ignored.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
                TweenManager.Kill(t, complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            // Only a Tweener takes the ease, and on a Sequence the call does nothing, whereas
            // DOTween eases a sequence's whole timeline.
            if (t is Tweener tweener)
                tweener.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Insert(t, s.End);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(t, s.LastInsert);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.localPosition,
                v => target.localPosition = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v,
                endValue, duration, Vector3.LerpUnclamped));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new ValueTweener<float>(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = snapping ? (float)Math.Round(x) : x;
                target.localPosition = p;
            }, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenManager.Add(new ValueTweener<float>(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = snapping ? (float)Math.Round(y) : y;
                target.localPosition = p;
            }, endValue, duration, (a, b, t) => a + (b - a) * t));
        }

        /// <summary>Turns eulerAngles from their value at start to endValue (no wrap-around).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is ignored and each Euler angle is lerped on its own, whereas
            // DOTween's Fast mode turns the shortest way around.
            return TweenManager.Add(new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Vector3.LerpUnclamped));
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillTarget(target, complete);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<Color>(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped));
        }
    }
}
