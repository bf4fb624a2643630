// Stand-in for DOTween (Demigiant's tweening library for Unity), not the real library: the tween types
// (Tween, Tweener, TweenerCore<,,>, Sequence), their delegates and enums. A tween moves its value over the
// frames DOTween.ManualUpdate is given (the Host calls it once a frame): delay, ease, loops (Restart/Yoyo),
// callbacks, kill and complete work as DOTween's do. Written from the project's calls, not from DOTween's sources.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo }

    /// <summary>The way a path goes through its waypoints (only straight lines here).</summary>
    public enum PathType { Linear }

    /// <summary>How a path tween orients its target (orientation is not done here: only the position moves).</summary>
    public enum PathMode { Full3D = 1 }

    public enum RotateMode { Fast }

    /// <summary>A tween: a tweener (one value) or a sequence (a timeline of tweens and callbacks).</summary>
    public abstract class Tween
    {
        public object target;
        public object id;
        public float timeScale = 1f;
        public TweenCallback onPlay, onUpdate, onStepComplete, onComplete;

        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal float delay, elapsedDelay;
        internal bool delayComplete = true;
        internal Ease easeType;
        internal bool isRelative, isIndependentUpdate, autoKill = true;
        internal UnityEngine.GameObject linkTarget;

        internal bool active = true, isPlaying = true, isComplete, startupDone, playedOnce;
        internal float fullPosition;
        internal int completedLoops;
        internal Sequence sequenceParent;

        internal bool isSequenced { get { return sequenceParent != null; } }
        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        /// <summary>Reads the start values, once, when the tween first runs (after its delay).</summary>
        internal abstract bool Startup();
        /// <summary>Puts the value where it is at this position of this loop.</summary>
        internal abstract void ApplyAt(int loopIndex, float position, bool forward, bool internalCallbacks);

        /// <summary>One frame of a tween that is not in a sequence.</summary>
        internal void Tick(float dt)
        {
            if (!active || !isPlaying) return;
            if (TargetGone()) { DOTween.DoKill(this); return; }
            dt *= timeScale;
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
            }
            GotoFull(fullPosition + dt, true);
        }

        bool TargetGone()
        {
            if (target is UnityEngine.Object o && o == null) return true;
            if (!ReferenceEquals(linkTarget, null) && linkTarget == null) return true;
            return false;
        }

        /// <summary>Moves the tween to a time past its delay (loops included) and fires its callbacks.</summary>
        internal void GotoFull(float newFull, bool internalCallbacks)
        {
            if (!active) return;
            if (!startupDone)
            {
                startupDone = true;
                if (!Startup()) { DOTween.DoKill(this); return; }
            }
            if (!playedOnce)
            {
                playedOnce = true;
                if (!active) return;
            }
            float total = FullDuration;
            if (newFull < 0f) newFull = 0f;
            if (newFull > total) newFull = total;
            bool forward = newFull >= fullPosition;
            int prevCompleted = completedLoops;
            fullPosition = newFull;
            bool ended = loops >= 0 && newFull >= total;
            int loopIndex;
            float position;
            if (ended) { completedLoops = loops; loopIndex = Math.Max(0, loops - 1); position = duration; }
            else if (duration <= 0f) { completedLoops = 0; loopIndex = 0; position = 0f; }
            else
            {
                completedLoops = (int)(newFull / duration);
                loopIndex = completedLoops;
                position = newFull - completedLoops * duration;
                if (position > duration) position = duration;
            }
            ApplyAt(loopIndex, position, forward, internalCallbacks);
            if (!active) return;
            onUpdate?.Invoke();
            for (int i = prevCompleted; i < completedLoops && active; i++) onStepComplete?.Invoke();
            if (!active) return;
            if (ended)
            {
                if (!isComplete)
                {
                    isComplete = true;
                    if (!isSequenced) isPlaying = false;
                    onComplete?.Invoke();
                    if (autoKill && !isSequenced && active) DOTween.DoKill(this);
                }
            }
            else isComplete = false;
        }

        /// <summary>The eased fraction (0..1, beyond for Back and Elastic) of a loop at this position.</summary>
        internal float EasedAt(int loopIndex, float position)
        {
            float t = duration > 0f ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1) t = 1f - t;
            return EaseCurves.Evaluate(easeType, t);
        }
    }

    /// <summary>A tween of one value.</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener() { easeType = Ease.OutQuad; }
        internal abstract void Apply(float easedT);
        internal override void ApplyAt(int loopIndex, float position, bool forward, bool internalCallbacks)
        {
            Apply(EasedAt(loopIndex, position));
        }
    }

    /// <summary>A timeline of tweens, intervals and callbacks, played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        internal sealed class Item
        {
            public float start;
            public Tween tween;
            public TweenCallback callback;
            public float End { get { return tween == null ? start : start + tween.FullDuration; } }
        }

        internal readonly List<Item> items = new List<Item>();
        internal float lastTweenInsertTime;
        float m_LocalPos;
        int m_LastLoop = -1;
        bool m_FromLoopStart = true;

        internal Sequence() { easeType = Ease.Linear; }

        internal void Insert(float atPosition, Tween t)
        {
            if (t == null || !t.active || t.isSequenced || t == this) return;
            atPosition += t.delay;
            lastTweenInsertTime = atPosition;
            t.sequenceParent = this;
            t.autoKill = false;
            if (t.loops < 0) t.loops = 1;
            t.delay = t.elapsedDelay = 0f;
            t.delayComplete = true;
            t.isPlaying = true;
            var item = new Item { start = atPosition, tween = t };
            items.Add(item);
            if (item.End > duration) duration = item.End;
        }

        internal void InsertCallback(float atPosition, TweenCallback callback)
        {
            if (callback == null) return;
            items.Add(new Item { start = atPosition, callback = callback });
            if (atPosition > duration) duration = atPosition;
        }

        internal override bool Startup()
        {
            var sorted = items.OrderBy(i => i.start).ToList();
            items.Clear();
            items.AddRange(sorted);
            return true;
        }

        internal override void ApplyAt(int loopIndex, float position, bool forward, bool internalCallbacks)
        {
            float t = duration > 0f ? position / duration : 1f;
            bool inverse = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            if (inverse) t = 1f - t;
            float local = duration * EaseCurves.Evaluate(easeType, t);
            if (local < 0f) local = 0f;
            if (local > duration) local = duration;

            if (forward && m_LastLoop >= 0 && loopIndex != m_LastLoop)
            {
                bool wasInverse = loopType == LoopType.Yoyo && m_LastLoop % 2 == 1;
                MoveTimeline(m_LocalPos, wasInverse ? 0f : duration, m_FromLoopStart, internalCallbacks);
                m_FromLoopStart = false;
                if (loopType == LoopType.Restart)
                {
                    MoveTimeline(duration, 0f, false, false);
                    m_LocalPos = 0f;
                    m_FromLoopStart = true;
                }
                else m_LocalPos = wasInverse ? 0f : duration;
            }
            MoveTimeline(m_LocalPos, local, m_FromLoopStart && local >= m_LocalPos, internalCallbacks);
            if (local >= m_LocalPos) m_FromLoopStart = false;
            else if (local <= 0f) m_FromLoopStart = true;
            m_LocalPos = local;
            m_LastLoop = loopIndex;
        }

        void MoveTimeline(float from, float to, bool includeFrom, bool internalCallbacks)
        {
            if (to >= from)
            {
                foreach (var i in items.ToList())
                {
                    if (!active) return;
                    if (i.callback != null)
                    {
                        if (internalCallbacks && (i.start > from || (includeFrom && i.start >= from)) && i.start <= to) i.callback();
                        continue;
                    }
                    if (i.start > to) continue;
                    var nt = i.tween;
                    if (!nt.active) continue;
                    if (nt.startupDone && nt.isComplete && to >= i.End) continue;
                    nt.GotoFull(Math.Min(to - i.start, nt.FullDuration), internalCallbacks);
                }
            }
            else
            {
                for (int k = items.Count - 1; k >= 0; k--)
                {
                    if (!active) return;
                    var i = items[k];
                    if (i.tween == null || !i.tween.active || !i.tween.startupDone) continue;
                    if (i.start > from) continue;
                    i.tween.GotoFull(Math.Max(0f, to - i.start), false);
                }
            }
        }

        internal void KillNested()
        {
            foreach (var i in items)
                if (i.tween != null && i.tween.active)
                {
                    i.tween.active = false;
                    i.tween.isPlaying = false;
                    if (i.tween is Sequence s) s.KillNested();
                }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tweener of a value of type T1, through start and end values of type T2.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        public T2 startValue, endValue;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;

        readonly Func<T1, T2> m_ToStart;
        readonly Func<T2, T2, float, T1> m_Evaluate;
        readonly Func<T2, T2, T2> m_Add;

        /// <param name="toStart">The start value from the getter's value.</param>
        /// <param name="evaluate">The value at an eased fraction between start and end.</param>
        /// <param name="add">start + end, for a relative tween (null when the kind has none).</param>
        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toStart, Func<T2, T2, float, T1> evaluate, Func<T2, T2, T2> add)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration < 0f ? 0f : duration;
            m_ToStart = toStart;
            m_Evaluate = evaluate;
            m_Add = add;
        }

        internal override bool Startup()
        {
            startValue = m_ToStart(getter());
            if (isRelative && m_Add != null) endValue = m_Add(startValue, endValue);
            return true;
        }

        internal override void Apply(float easedT) { setter(m_Evaluate(startValue, endValue, easedT)); }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { }
    public struct NoOptions : IPlugOptions { }
    public struct FloatOptions : IPlugOptions { }
    public struct ColorOptions : IPlugOptions { }
    public struct VectorOptions : IPlugOptions { }
    public struct QuaternionOptions : IPlugOptions { }
    public struct PathOptions : IPlugOptions { }
    public struct Vector3ArrayOptions : IPlugOptions { }
}
