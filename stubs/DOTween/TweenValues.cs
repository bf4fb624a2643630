// Stand-in for DOTween's value plugins (not the real library): how a float, Vector2, Vector3 or Color goes from
// its start to its end, how a rotation takes the short way, how a shake, a punch and a straight-line path move.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    static class TweenValues
    {
        static readonly System.Random s_Random = new System.Random();

        static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }
        static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

        internal static TweenerCore<float, float, FloatOptions> Float(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, bool snapping)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration,
                v => v, (a, b, e) => Snap(Lerp(a, b, e), snapping), (a, b) => a + b);
        }

        internal static TweenerCore<Vector2, Vector2, VectorOptions> Vec2(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, bool snapping)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration,
                v => v, (a, b, e) => new Vector2(Snap(Lerp(a.x, b.x, e), snapping), Snap(Lerp(a.y, b.y, e), snapping)),
                (a, b) => new Vector2(a.x + b.x, a.y + b.y));
        }

        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vec3(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                v => v, (a, b, e) => new Vector3(Snap(Lerp(a.x, b.x, e), snapping), Snap(Lerp(a.y, b.y, e), snapping), Snap(Lerp(a.z, b.z, e), snapping)),
                (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z));
        }

        internal static TweenerCore<Color, Color, ColorOptions> Col(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration,
                v => v, (a, b, e) => new Color(Lerp(a.r, b.r, e), Lerp(a.g, b.g, e), Lerp(a.b, b.b, e), Lerp(a.a, b.a, e)),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }

        /// <summary>A fade: only the alpha moves; the colour's other channels are read again each time it is set.</summary>
        internal static TweenerCore<Color, Color, ColorOptions> Alpha(DOGetter<Color> getter, DOSetter<Color> setter, float endAlpha, float duration)
        {
            DOSetter<Color> alphaSetter = c => { var cur = getter(); cur.a = c.a; setter(cur); };
            return new TweenerCore<Color, Color, ColorOptions>(getter, alphaSetter, new Color(0f, 0f, 0f, endAlpha), duration,
                v => v, (a, b, e) => new Color(a.r, a.g, a.b, Lerp(a.a, b.a, e)), (a, b) => new Color(b.r, b.g, b.b, a.a + b.a));
        }

        /// <summary>Euler angles, taking the shortest way round on each axis (Fast).</summary>
        internal static TweenerCore<Vector3, Vector3, QuaternionOptions> Rotation(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Func<float, float, float> delta = (a, b) => { float d = (b - a) % 360f; if (d > 180f) d -= 360f; if (d < -180f) d += 360f; return d; };
            return new TweenerCore<Vector3, Vector3, QuaternionOptions>(getter, setter, endValue, duration,
                v => v, (a, b, e) => new Vector3(a.x + delta(a.x, b.x) * e, a.y + delta(a.y, b.y) * e, a.z + delta(a.z, b.z) * e),
                (a, b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z));
        }

        /// <summary>
        /// A shake: the value goes through (vibrato × duration) random offsets within strength, each the other way
        /// from the one before (randomness, 0..180, makes their sizes vary), smaller and smaller when fadeOut,
        /// and comes back to where it started.
        /// </summary>
        internal static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration,
            Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            var offsets = new Vector3[count];
            float vary = Math.Max(0f, Math.Min(180f, randomness)) / 180f;
            for (int i = 0; i < count - 1; i++)
            {
                float decay = fadeOut ? (count - 1 - i) / (float)(count - 1) : 1f;
                float sign = i % 2 == 0 ? 1f : -1f;
                offsets[i] = new Vector3(
                    strength.x * sign * decay * (1f - vary * (float)s_Random.NextDouble()),
                    strength.y * sign * decay * (1f - vary * (float)s_Random.NextDouble()),
                    strength.z * sign * decay * (1f - vary * (float)s_Random.NextDouble()));
            }
            offsets[count - 1] = new Vector3(0f, 0f, 0f);
            var t = new TweenerCore<Vector3, Vector3[], Vector3ArrayOptions>(getter, setter, offsets, duration,
                v => new[] { v }, (a, b, e) => SnapV(Add(a[0], Polyline(b, e)), snapping), null);
            t.easeType = Ease.Linear;
            return t;
        }

        /// <summary>
        /// A punch: the value goes out towards punch and swings back and forth about where it started,
        /// (vibrato × duration) half swings, smaller each time, the swings back scaled by elasticity (0..1).
        /// </summary>
        internal static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Punch(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration,
            int vibrato, float elasticity, bool snapping)
        {
            float halfSwings = Math.Max(1f, vibrato * duration);
            float el = Math.Max(0f, Math.Min(1f, elasticity));
            var t = new TweenerCore<Vector3, Vector3[], Vector3ArrayOptions>(getter, setter, new[] { punch }, duration,
                v => new[] { v },
                (a, b, e) =>
                {
                    float s = (float)Math.Sin(e * Math.PI * halfSwings) * (1f - e);
                    if (s < 0f) s *= el;
                    return SnapV(new Vector3(a[0].x + b[0].x * s, a[0].y + b[0].y * s, a[0].z + b[0].z * s), snapping);
                }, null);
            t.easeType = Ease.Linear;
            return t;
        }

        /// <summary>A path from where the value starts through the waypoints, in straight lines at an even speed.</summary>
        internal static TweenerCore<Vector3, Vector3[], PathOptions> Path(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3[] waypoints, float duration)
        {
            return new TweenerCore<Vector3, Vector3[], PathOptions>(getter, setter, (Vector3[])(waypoints ?? new Vector3[0]).Clone(), duration,
                v => new[] { v },
                (a, b, e) =>
                {
                    var points = new Vector3[b.Length + 1];
                    points[0] = a[0];
                    Array.Copy(b, 0, points, 1, b.Length);
                    return AlongLength(points, e);
                }, null);
        }

        static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        static Vector3 LerpV(Vector3 a, Vector3 b, float t) { return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t)); }
        static Vector3 SnapV(Vector3 v, bool snapping) { return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v; }

        /// <summary>Offsets reached one after another in equal times, from no offset.</summary>
        static Vector3 Polyline(Vector3[] offsets, float e)
        {
            if (e <= 0f) return new Vector3(0f, 0f, 0f);
            if (e >= 1f) return offsets[offsets.Length - 1];
            float s = e * offsets.Length;
            int i = (int)s;
            var from = i == 0 ? new Vector3(0f, 0f, 0f) : offsets[i - 1];
            return LerpV(from, offsets[i], s - i);
        }

        /// <summary>The point at this fraction of the polyline's length.</summary>
        static Vector3 AlongLength(Vector3[] points, float e)
        {
            if (points.Length == 1) return points[0];
            float total = 0f;
            var lengths = new float[points.Length - 1];
            for (int i = 0; i < lengths.Length; i++) { lengths[i] = (points[i + 1] - points[i]).magnitude; total += lengths[i]; }
            if (total <= 0f) return points[points.Length - 1];
            float d = Math.Max(0f, Math.Min(1f, e)) * total;
            for (int i = 0; i < lengths.Length; i++)
            {
                if (d <= lengths[i] || i == lengths.Length - 1)
                    return lengths[i] <= 0f ? points[i + 1] : LerpV(points[i], points[i + 1], Math.Min(1f, d / lengths[i]));
                d -= lengths[i];
            }
            return points[points.Length - 1];
        }
    }
}
