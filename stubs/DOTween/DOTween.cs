// Stand-in for DOTween's static DOTween class (not the real library): keeps the tweens that run on their own
// (tweens put in a sequence are run by it), makes generic tweens (To) and sequences, kills and completes by
// target or id, and ManualUpdate, which the Host calls once a frame to move every tween. As in DOTween's safe
// mode, a tween whose target was destroyed is killed, and an exception inside a tween is logged as a warning and
// kills that tween.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        /// <summary>Moves every running tween by one frame. Called by the Host after LateUpdate.</summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (!t.active || t.isSequenced) continue;
                try { t.Tick(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime); }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarning("DOTween: an error inside a tween was caught and the tween killed: " + e);
                    DoKill(t);
                }
            }
            s_Tweens.RemoveAll(t => !t.active || t.isSequenced);
        }

        internal static T Register<T>(T t, object target) where T : Tween
        {
            t.target = target;
            s_Tweens.Add(t);
            return t;
        }

        /// <summary>Ends a tween (and the tweens nested in it): no more updates; OnKill is called.</summary>
        internal static void DoKill(Tween t)
        {
            if (!t.active) return;
            t.active = false;
            t.isPlaying = false;
            if (t is Sequence s) s.KillNested();
        }

        static List<Tween> Matching(object targetOrId)
        {
            return s_Tweens.Where(t => t.active && !t.isSequenced && targetOrId != null
                && (Equals(targetOrId, t.target) || Equals(targetOrId, t.id))).ToList();
        }
        static List<Tween> Running() { return s_Tweens.Where(t => t.active && !t.isSequenced).ToList(); }

        public static TweenerCore<double, double, NoOptions> To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            return Register(new TweenerCore<double, double, NoOptions>(getter, setter, endValue, duration,
                v => v, (a, b, e) => a + (b - a) * e, (a, b) => a + b), null);
        }

        public static Sequence Sequence() { return Register(new Sequence(), null); }

        /// <summary>Kills the tweens with this target or id (completing them first when complete is true).</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var list = Matching(targetOrId);
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }

        public static int KillAll(bool complete = false)
        {
            var list = Running();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }

        /// <summary>Sends the tweens with this target or id to their end (tweens that loop forever are left).</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int n = 0;
            foreach (var t in Matching(targetOrId)) if (TweenExtensions.DoComplete(t, withCallbacks)) n++;
            return n;
        }

        public static int CompleteAll(bool withCallbacks = false)
        {
            int n = 0;
            foreach (var t in Running()) if (TweenExtensions.DoComplete(t, withCallbacks)) n++;
            return n;
        }
    }
}
