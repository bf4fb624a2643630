/*
 * A numeric input made of digit Texts that buttons step up or down. In a button index, the sign
 * gives the direction and the absolute value gives the digit place, where 1 is ones and 2 is tens.
 * The mode chooses digit-wheel, wrapping or clamping arithmetic. The result is then clamped to
 * 0..valueLimit, snapped to step, redrawn, and passed to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

using DG.Tweening;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.SoundManager;


public class CountControlExpnder : CoreMonoBehaviour
{
    [SerializeField] int _count = 4;

    [SerializeField,SetComponent("value{0}", 7)] Text[] _number;

    public int valueLimit;

    public int value;

    public float par = 1.0f;
    public int step = 1;

    public enum CMODE
    {
        dial,
        clac,
        mix
    }
    [SerializeField] CMODE _mode;

    [System.Serializable]
    public class CountControlEvent : UnityEvent<int> { }
    [SerializeField] CountControlEvent _callback;

    [SerializeField] AudioClip _clickAudio;

    void Start()
    {

    }

    void Update()
    {
    }

    public void SetInit( int n )
    {
        value = n;
        UpdateDraw();
    }
    public void SetLimit(int n)
    {
        valueLimit = n;
        UpdateDraw();
    }

    public void SetPar(float n)
    {
        // For n below 1, step becomes floor(1/n), so 0.25 gives 4 and 0.3 gives 3. Any n of 1 or
        // more gives 1. The par field itself is left unchanged.
        step = n < 1.0f ? (int)(1.0f / n) : 1;
        UpdateDraw();
    }

    public void SetStep(int n)
    {
        step = n;
        UpdateDraw();
    }

    void UpdateDraw()
    {
        var d = GetNumberParse(value, _count);
        // _number needs at least _count entries. A place is drawn gray when its digit is 0 and
        // value is below 10^i, so value 42 with count 4 grays places 2 and 3.
        for (int i = 0; i < _count; i++)
        {
            if (_number[i] != null)
            {
                if (i == 0)
                {
                    _number[i].color = d[i] == 0 && value == 0 ? Color.gray : Color.white;
                }
                else
                {
                    _number[i].color = d[i] == 0 && value < Mathf.Pow(10.0f, i) ? Color.gray : Color.white;
                }
                _number[i].text = d[i].ToString();
            }
        }
    }

    public void OnUpDown(int e)
    {
        SetUpDown(e);
    }

    public void OnReset( ButtonEventData e )
    {
        if( valueLimit > 0 )
        {
            // The click sound plays only when a positive limit is set.
            SoundManager5.Instance.PlaySystem(_clickAudio);
        }
        value = 0;
        UpdateDraw();

        _callback?.Invoke(value);
    }
    public void OnUpDown(ButtonEventData e)
    {
        SetUpDown(e.buttonIndex);
    }
    public void SetUpDown( int nx )
    {
        if (valueLimit > 0)
        {
            SoundManager5.Instance.PlaySystem(_clickAudio);
        }

        switch (_mode)
        {
            // When value is below the place value p, stepping down wraps instead. For example, nx
            // = -2 with value 5 gives p = 10 and lim = 100, so value becomes 95 before the clamp.
            case CMODE.mix:
                {
                    var lim = (int)Mathf.Pow(10, Mathf.Abs(nx));
                    var p = Mathf.Abs(nx) - 1 == 0 ? 1 : (int)Mathf.Pow(10, (Mathf.Abs(nx) - 1));
                    if( this.value < p)
                    {
                        this.value += nx > 0 ? p : lim - p;
                    }
                    else
                    {
                        this.value += nx > 0 ? p : -p;
                    }
                }
                break;
            case CMODE.dial:
                {
                    var v = GetNumberParse(value, _count);
                    // |nx| must be between 1 and _count. Each digit wraps from 9 to 0 and back on
                    // its own, with no carry, so 19 stepped up in the ones place becomes 10.
                    v[Mathf.Abs(nx) - 1] += nx > 0 ? 1 : -1;
                    for (int i = 0; i < _count; i++)
                    {
                        v[i] = v[i] < 0 ? 9 : v[i];
                        v[i] = v[i] > 9 ? 0 : v[i];
                    }
                    this.value = SetNumberParse(v);
                }
                break;
            case CMODE.clac:
                {
                    var p = Mathf.Abs(nx) - 1 == 0 ? 1 : (int)Mathf.Pow(10, (Mathf.Abs(nx) - 1));
                    if (this.value < p)
                    {
                        // Stepping down is ignored when value is below the place value.
                        this.value += nx > 0 ? p : 0;
                    }
                    else
                    {
                        this.value += nx > 0 ? p : -p;
                    }
                }
                break;
        }

        // The limit is applied before the zero floor, so a negative valueLimit ends at 0.
        this.value = this.value > valueLimit ? valueLimit : this.value;

        this.value = this.value < 0 ? 0 : this.value;

        if ( step > 1 && this.value % step != 0)
        {
            // This rounds down to a multiple of step, or up when increasing and the limit allows.
            // With step 5 and value 7, an up press gives 10 and a down press gives 5.
            var a = this.value - this.value % step;
            if( nx > 0 && a + step <= valueLimit )
            {
                this.value = a + step;
            }
            else
            {
                this.value = a;
            }
        }

        this.UpdateDraw();
        // The callback fires even when value did not change.
        _callback?.Invoke(value);
    }
}
