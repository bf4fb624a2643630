/*
 * Loops a UI Graphic's alpha between two values with DOTween, and can also loop its scale,
 * anchored offset and rotation, each only when its own duration is positive. Awake records the
 * RectTransform's scale, position and rotation as a rest pose. StartFlash restarts every tween
 * from that pose, and StopFlash kills the tweens and restores the pose and the start alpha.
 * _startmode stops StartFlash from restarting tweens that are already running. When a sync object
 * is set, Update starts or stops the effect to follow that object's active state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace CoreSystem
{
    /// <summary>
    /// 点滅機能
    /// </summary>
    [AddComponentMenu("Core/Class/FlashObject")]
    public class FlashObject : MonoBehaviour
    {
        [SerializeField]
        Graphic _image;
        [SerializeField]
        Image _imageEnb;
        [SerializeField]
        float _time = 1;
        [SerializeField]
        float _start = 1;
        [SerializeField]
        float _end = 0;

        [SerializeField]
        float _scaltime = 0;

        Vector3 _scalstart;

        [SerializeField]
        Vector3 _scalend = Vector3.one;

        [SerializeField]
        float _movetime = 0;

        Vector2 _movestart;

        /// <summary>
        /// The move target is an offset added to the rest position, so a start of (100,0) with
        /// _moveend (0,20) tweens to (100,20).
        /// </summary>
        [SerializeField]
        Vector2 _moveend = Vector2.zero;

        [SerializeField]
        float _angletime = 0;

        Vector3 _anglestart;
        [SerializeField]
        Vector3 _angleend = Vector3.zero;

        [SerializeField]
        Ease _ease = Ease.Linear;
        [SerializeField]
        LoopType _loopType = LoopType.Yoyo;
        public bool OnStart = true;

        /// <summary>
        /// True while the tweens run; StartFlash ignores calls while it is set, including its bool
        /// argument.
        /// </summary>
        bool _startmode = false;

        [SerializeField]
        GameObject _sync = null;

		private void Awake()
		{
            RectTransform rt=_image.GetComponent<RectTransform>();
            if (rt != null)
            {
                _scalstart= rt.localScale;
                _movestart= rt.anchoredPosition;
                _anglestart = rt.localEulerAngles;
            }           
        }

        private void Start()
        {
            if (OnStart)
            {
                StartFlash(true);
            }
        }

        private void Update()
        {
            // With no sync object, only OnStart and the public calls drive the effect.
            if (_sync != null)
            {
                if (_sync.activeSelf)
                {
                    if (!_startmode)
                    {
                        StartFlash(true);
                    }                    
                }
                else
                {
                    if (_startmode)
                    { 
                        StopFlash(true);
                    }
                }
            }            
        }

        /// <summary>
        /// スタート
        /// </summary>
        public void StartFlash(bool b)
        {
            if (!_startmode)
            {
                _startmode = true;
                if (_imageEnb != null)
                {
                    _imageEnb.enabled = b;
                }
                // Kills any tween on the graphic first so that a fade from an earlier run cannot
                // compete with the new one.
                _image.DOKill();
                if (_time > 0)
                {
                    // The alpha jumps to _start before fading, so every run begins at the same
                    // value whatever state the last stop left.
                    _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, _start);
                    // -1 loops forever. With Yoyo the alpha goes _start to _end and back, and with
                    // Restart it snaps back to _start each cycle.
                    _image.DOFade(_end, _time).SetEase(_ease).SetLoops(-1, _loopType);
                }

                RectTransform rt = _image.GetComponent<RectTransform>();
                if (rt != null)
                {
                    rt.DOKill();
                    if (_scaltime > 0)
                    {
                        rt.localScale = _scalstart;
                        rt.DOScale(_scalend, _scaltime).SetEase(_ease).SetLoops(-1, _loopType);
                    }
                    if (_movetime > 0)
                    {                        
                        rt.anchoredPosition = _movestart;
                        rt.DOAnchorPos(_movestart + _moveend, _movetime).SetEase(_ease).SetLoops(-1, _loopType);
                    }
                    if (_angletime > 0)
                    {
                        rt.localEulerAngles = _anglestart;
                        // Rotation always uses Restart whatever _loopType is, so it jumps back to
                        // _anglestart after each turn.
                        rt.DORotate(_angleend, _angletime).SetEase(_ease).SetLoops(-1, LoopType.Restart);
                    }
                }
            }
        }

        /// <summary>
        /// ストップ
        /// </summary>
        public void StopFlash(bool b)
        {
            if (_imageEnb != null)
            {
                _imageEnb.enabled = b;
            }
            _image.DOKill();
            // Resets the alpha to _start even when no fade ran.
            _image.color = new Color(_image.color.r, _image.color.g, _image.color.b,_start);

            RectTransform rt = _image.GetComponent<RectTransform>();
            if (rt != null)
            {
                rt.DOKill();
                rt.localScale = _scalstart;
                rt.anchoredPosition = _movestart;
                rt.localEulerAngles = _anglestart;
            }

            _startmode = false;
        }

        /// <summary>
        /// Starting always enables _imageEnb, and stopping through here disables it, unlike the
        /// sync path in Update, which leaves it enabled.
        /// </summary>
        public void SetEnabled(bool b)
        {
            if (b)
            {
                StartFlash(true);
            }
			else
			{
                StopFlash(false);
			}
        }
    }
}
