// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (not the real library): the chained
// settings (SetEase, SetDelay, SetLoops, SetUpdate, SetId, OnComplete...), the building of sequences (Append,
// Join, Insert...) and the controls (Play, Pause, Kill, Complete, Restart, Rewind, Goto, WaitForCompletion).
// As in DOTween, a tween put in a sequence is run by that sequence and cannot be controlled on its own.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        static bool Settable(Tween t) { return t != null && t.active && !t.isSequenced; }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (Settable(t)) t.easeType = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (Settable(t) && !t.startupDone)
            {
                t.delay = delay < 0f ? 0f : delay;
                t.elapsedDelay = 0f;
                t.delayComplete = t.delay <= 0f;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (Settable(t) && !t.startupDone) t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (Settable(t) && !t.startupDone)
            {
                t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>isIndependentUpdate true: the tween runs on unscaled time (Time.timeScale is ignored).</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (Settable(t)) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (Settable(t)) t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>The end value is taken as an offset from the start value.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (Settable(t) && !t.startupDone) t.isRelative = isRelative;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null && t.active) t.id = id;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null && t.active) t.target = target;
            return t;
        }

        /// <summary>The tween is killed when this GameObject is destroyed.</summary>
        public static T SetLink<T>(this T t, UnityEngine.GameObject gameObject) where T : Tween
        {
            if (t != null && t.active) t.linkTarget = gameObject;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onPause = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onKill = action; return t; }

        // ---- Sequences ----

        static bool Open(Sequence s) { return s != null && s.active && !s.startupDone && !s.isSequenced; }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (Open(s)) s.Insert(s.duration, t);
            return s;
        }

        /// <summary>Puts the tween at the same time as the last one appended or inserted.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            if (Open(s)) s.Insert(s.lastTweenInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (Open(s)) s.Insert(atPosition, t);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (Open(s) && t != null && t.active && !t.isSequenced)
            {
                s.Shift(t.delay + t.FullDuration);
                s.Insert(0f, t);
            }
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (Open(s) && interval > 0f) s.duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (Open(s) && interval > 0f) s.Shift(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (Open(s)) s.InsertCallback(s.duration, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (Open(s)) s.InsertCallback(atPosition, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        static bool Controllable(Tween t) { return t != null && t.active && !t.isSequenced; }

        public static T Play<T>(this T t) where T : Tween
        {
            if (Controllable(t) && !t.isPlaying && !t.isComplete)
            {
                t.isPlaying = true;
                t.onPlay?.Invoke();
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (Controllable(t) && t.isPlaying)
            {
                t.isPlaying = false;
                t.onPause?.Invoke();
            }
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            if (!Controllable(t)) return;
            if (t.isPlaying) t.Pause(); else t.Play();
        }

        /// <summary>Kills the tween; with complete true it is first sent to its end.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (!Controllable(t)) return;
            if (complete) DoComplete(t, true);
            DOTween.DoKill(t);
        }

        public static void Complete(this Tween t) { Complete(t, false); }

        /// <summary>Sends the tween to its end; OnComplete is called. withCallbacks: a sequence also calls the callbacks it passes.</summary>
        public static void Complete(this Tween t, bool withCallbacks) { if (Controllable(t)) DoComplete(t, withCallbacks); }

        internal static bool DoComplete(Tween t, bool withCallbacks)
        {
            if (!t.active || t.loops < 0 || t.isComplete) return false;
            t.delayComplete = true;
            t.elapsedDelay = t.delay;
            t.GotoFull(t.FullDuration, withCallbacks);
            return true;
        }

        /// <summary>Sends the tween to this time (loops included, delay not), paused unless andPlay.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (!Controllable(t)) return;
            t.delayComplete = true;
            t.elapsedDelay = t.delay;
            if (t is Sequence s && to < t.fullPosition && t.startupDone) s.RewindTimeline();
            t.GotoFull(to, false);
            if (!t.active) return;
            t.isPlaying = andPlay && !t.isComplete;
        }

        /// <summary>Back to the start, paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (!Controllable(t)) return;
            ToStart(t, includeDelay);
            t.isPlaying = false;
            t.onRewind?.Invoke();
        }

        /// <summary>Back to the start, and plays again.</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (!Controllable(t)) return;
            ToStart(t, includeDelay);
            t.isPlaying = true;
        }

        static void ToStart(Tween t, bool includeDelay)
        {
            if (t.startupDone)
            {
                if (t is Sequence s) s.RewindTimeline();
                else t.GotoFull(0f, false);
            }
            t.fullPosition = 0f;
            t.completedLoops = 0;
            t.isComplete = false;
            t.elapsedDelay = includeDelay ? 0f : t.delay;
            t.delayComplete = !includeDelay || t.delay <= 0f;
        }

        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.isPlaying; }
        public static bool IsComplete(this Tween t) { return t != null && t.active && t.isComplete; }
        public static float Duration(this Tween t, bool includeLoops = true) { return t == null ? 0f : includeLoops ? t.FullDuration : t.duration; }
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            return includeLoops || t.duration <= 0f ? t.fullPosition : t.fullPosition - t.completedLoops * t.duration;
        }

        /// <summary>Waits (in a coroutine) until the tween is complete or killed.</summary>
        public static UnityEngine.CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return t == null || !t.active ? null : new WaitForCompletionInstruction(t);
        }

        sealed class WaitForCompletionInstruction : UnityEngine.CustomYieldInstruction
        {
            readonly Tween m_Tween;
            public WaitForCompletionInstruction(Tween t) { m_Tween = t; }
            public override bool keepWaiting { get { return m_Tween.active && !m_Tween.isComplete; } }
        }
    }
}
