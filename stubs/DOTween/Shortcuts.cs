// Stand-in for DOTween's shortcut extension methods (not the real library), in the classes DOTween keeps them in
// (ShortcutExtensions for Transform, Material and Component; DOTweenModuleUI, DOTweenModuleAudio and
// DOTweenModuleSprite for the UI, AudioSource and SpriteRenderer). Each makes a tween whose target is the object
// it is called on, so DOKill and DOComplete on that object find it. Only the shortcuts the project calls.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform ----

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Register(TweenValues.Vec3(() => target.localPosition, x => target.localPosition = x, endValue, duration, snapping), target);
        }

        public static TweenerCore<Vector3, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Register(TweenValues.Rotation(() => target.eulerAngles, x => target.eulerAngles = x, endValue, duration), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Register(TweenValues.Vec3(() => target.localScale, x => target.localScale = x, endValue, duration, false), target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Moves the position (world) from where it is through the waypoints.</summary>
        public static TweenerCore<Vector3, Vector3[], PathOptions> DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // The pathType, pathMode, resolution and gizmoColor arguments are not passed on, and
            // the tween's second type is a Vector3 array, whereas DOTween's DOPath gives a
            // TweenerCore of Vector3, Path and PathOptions.
            return DOTween.Register(TweenValues.Path(() => target.position, x => target.position = x, path, duration), target);
        }

        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOShakePosition(this Transform target, float duration, Vector3 strength,
            int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return DOTween.Register(TweenValues.Shake(() => target.localPosition, x => target.localPosition = x, duration, strength, vibrato, randomness, snapping, fadeOut), target);
        }

        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOShakeRotation(this Transform target, float duration, Vector3 strength,
            int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return DOTween.Register(TweenValues.Shake(() => target.localEulerAngles, x => target.localEulerAngles = x, duration, strength, vibrato, randomness, false, fadeOut), target);
        }

        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOShakeScale(this Transform target, float duration, Vector3 strength,
            int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return DOTween.Register(TweenValues.Shake(() => target.localScale, x => target.localScale = x, duration, strength, vibrato, randomness, false, fadeOut), target);
        }

        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOPunchPosition(this Transform target, Vector3 punch, float duration,
            int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return DOTween.Register(TweenValues.Punch(() => target.localPosition, x => target.localPosition = x, punch, duration, vibrato, elasticity, snapping), target);
        }

        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOPunchRotation(this Transform target, Vector3 punch, float duration,
            int vibrato = 10, float elasticity = 1)
        {
            return DOTween.Register(TweenValues.Punch(() => target.localEulerAngles, x => target.localEulerAngles = x, punch, duration, vibrato, elasticity, false), target);
        }

        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> DOPunchScale(this Transform target, Vector3 punch, float duration,
            int vibrato = 10, float elasticity = 1)
        {
            return DOTween.Register(TweenValues.Punch(() => target.localScale, x => target.localScale = x, punch, duration, vibrato, elasticity, false), target);
        }

        // ---- Material ----

        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
        {
            // The tween is made even when the material has no such property, unlike DOTween, which
            // checks HasProperty first and returns null when the property is missing.
            return DOTween.Register(TweenValues.Float(() => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration, false), target);
        }

        // ---- Any component ----

        /// <summary>Kills the tweens whose target is this component (completing them first when complete is true).</summary>
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        /// <summary>Sends the tweens whose target is this component to their end.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false) { return DOTween.Complete(target, withCallbacks); }
    }

    public static class DOTweenModuleUI
    {
        /// <summary>Fades the alpha of a Graphic (Image, RawImage, Text...).</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Register(TweenValues.Alpha(() => target.color, x => target.color = x, endValue, duration), target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Register(TweenValues.Float(() => target.alpha, x => target.alpha = x, endValue, duration, false), target);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Register(TweenValues.Vec2(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration, snapping), target);
        }

        /// <summary>Moves anchoredPosition.x only.</summary>
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Register(TweenValues.Vec2(() => target.anchoredPosition,
                x => { var p = target.anchoredPosition; p.x = x.x; target.anchoredPosition = p; },
                new Vector2(endValue, 0f), duration, snapping), target);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return DOTween.Register(TweenValues.Vec2(() => target.sizeDelta, x => target.sizeDelta = x, endValue, duration, snapping), target);
        }
    }

    public static class DOTweenModuleAudio
    {
        /// <summary>Fades the volume of an AudioSource.</summary>
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            if (endValue < 0f) endValue = 0f; else if (endValue > 1f) endValue = 1f;
            return DOTween.Register(TweenValues.Float(() => target.volume, x => target.volume = x, endValue, duration, false), target);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Register(TweenValues.Col(() => target.color, x => target.color = x, endValue, duration), target);
        }
    }
}
