// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (not the real library): the chained
// settings (SetEase, SetDelay, SetLoops, OnComplete), the building of sequences (Append, Join, AppendInterval,
// AppendCallback) and the controls (Play, Kill, Complete, WaitForCompletion).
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

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onComplete = action; return t; }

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

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (Open(s) && interval > 0f) s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (Open(s)) s.InsertCallback(s.duration, callback);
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
