/*
 * Turns a Unity UI Slider into a page selector: the slider value is the current page and maxValue
 * is the last page index. Page counts come in through SetMax, SetMaxHight or the base overrides.
 * Each of those, like SetPage and a wheel scroll, ends in DrawUpdate, which toggles the arrows and
 * can size the handle to one slot of the bar. Slider changes reach OnValues through the listener
 * added in Start. OnValues informs the draw event, then either passes the value to the attached
 * IValuePagesSlider2Control or redraws when none is attached.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Value/ValuePagesSlider2Control")]
    [DisallowMultipleComponent]
    /** スライダーでページをスライド.
    */
    public class ValuePagesSlider2Control : ValuePagesBaseControl, IScrollHandler
    {
        [SerializeField]
        private IValuePagesSlider2Control _event;

        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private GameObject _ArrowUp;

        [SerializeField]
        private GameObject _ArrowDown;

        [SerializeField]
        private RectTransform handleArea;

        [SerializeField]
        private RectTransform handle;

        // ハンドルのサイズ調整するか
        [SerializeField]
        private bool _resized = true;

        private void Awake()
        {
        }

        private void Start()
        {
            // Hooked up in Start, so slider changes made earlier do not reach OnValues. Setting
            // the value from SetPage also fires this listener whenever the value really changes.
            _slider.onValueChanged.AddListener(OnValues);
        }

        public void DrawUpdate()
        {
            if (_ArrowUp != null)
            {
                // The up arrow shows once the slider is past page 0 and more than one page exists.
                _ArrowUp.SetActive(_slider.value != 0 && _slider.maxValue != 0);
            }

            if (_ArrowDown != null)
            {
                // The down arrow shows until the value reaches maxValue, so with maxValue 0 it
                // stays hidden.
                _ArrowDown.SetActive(_slider.value >= 0 && (_slider.value != _slider.maxValue));
            }

            if (handleArea != null && handle != null)
            {
                if (_slider.maxValue > 0)
                {
                    handle.gameObject.SetActive(true);
                    if (_resized)
                    {
                        RectTransform bar = _slider.GetComponent<RectTransform>();
                        Vector2 handleDelta = handle.sizeDelta;
                        // The bar height is split into maxValue + 1 slots: a bar 300 high with
                        // maxValue 2 gives a handle 100 high.
                        handleDelta.y = bar.sizeDelta.y / ((int)_slider.maxValue + 1);
                        handle.sizeDelta = handleDelta;

                        // Insetting the handle area by half the handle height at the top and
                        // bottom keeps a centered handle inside the bar at both ends.
                        Vector2 handleArea_delra = new Vector2(0, handleDelta.y / 2);
                        handleArea.offsetMin = handleArea_delra;
                        handleArea.offsetMax = -handleArea_delra;
                    }
                }
                else
                {
                    // With only one page or none there is nothing to move through, so the handle
                    // is hidden.
                    handle.gameObject.SetActive(false);
                }
            }
        }

        public override int GetMax()
        {
            return (int)_slider.maxValue;
        }

        public override int GetPage()
        {
            return (int)_slider.value;
        }

        public override void SetMax(int n)
        {
            _slider.maxValue = n;
            DrawUpdate();
        }

        public void SetMax(int n, int c)
        {
            // The last page is the total n minus the c shown at once, floored at 0: 10 items
            // showing 4 gives maxValue 6, and 3 items showing 4 gives 0.
            int val = n - c;
            val = Math.Max(val, 0);
            _slider.maxValue = val;
            DrawUpdate();
        }

        public void SetMaxHight(int p, int c, int r)
        {
            _slider.maxValue = GetCalcCountHeight(p, c, r);
            DrawUpdate();
        }

        public override void SetPage(int n)
        {
            _slider.value = n;
            DrawUpdate();
        }

        /// <summary>
        /// The draw event gets the page truncated to an int, while the attached handler gets the
        /// raw float value. Redrawing is left to the handler when one is attached.
        /// </summary>
        public void OnValues(float e)
        {
            if (_OnDrawEvent != null)
            {
                _OnDrawEvent.Invoke((int)_slider.value);
            }

            if (_event != null)
            {
                _event.OnPageSlider(_slider.value);
            }
            else
            {
                DrawUpdate();
            }
        }

        /// <summary>
        /// Like OnValues, but it always redraws and never calls the attached handler.
        /// </summary>
        public void OnValue(float e)
        {
            if (_OnDrawEvent != null)
            {
                _OnDrawEvent.Invoke((int)_slider.value);
            }

            DrawUpdate();
        }

        public void SetEvent(IValuePagesSlider2Control e)
        {
            _event = e;
        }

        /// <summary>
        /// Returns how many lines can be scrolled past: im items in lines of row give ceil(im /
        /// row) lines, minus the max / row lines visible. For example, im 10, max 6 and row 3 give
        /// 4 lines minus 2 visible, which is 2. Any argument of 0 or less gives 0.
        /// </summary>
        public int GetCalcCountHeight(int im, int max, int row = 1)
        {
            int res = 0;
            if (im > 0 && max > 0 && row > 0)
            {
                int per = 0;
                if (row == 1)
                {
                    per = im;
                }
                else
                {
                    // im / row is already integer division. Adding one when there is a remainder
                    // rounds up, so 7 items in lines of 3 need 3 lines.
                    per = (int)Mathf.Floor(im / row);
                    per = im % row == 0 ? per : per + 1;
                }

                res = Math.Max(per - (max / row), 0);
            }

            return res;
        }

        public void OnScroll(PointerEventData eventData)
        {
            // The wheel is ignored while dragging or while the left mouse button is held, so it
            // cannot move the page under a handle drag.
            if (!eventData.dragging && !Input.GetKey(KeyCode.Mouse0))
            {
                int val = 0;
                // Wheel up steps one page back and wheel down one page forward. The slider clamps
                // the result to its range, and a real change also fires OnValues.
                if (eventData.scrollDelta.y > 0)
                {
                    val = -1;
                }
                else if (eventData.scrollDelta.y < 0)
                {
                    val = 1;
                }

                _slider.value += val;
                DrawUpdate();
            }
        }
    }
}
