/*
 * Drives a full-screen overlay Image for screen transitions. "Open" means the overlay uncovers the
 * screen and "Close" means it covers the screen with opaque black. Each motion first resets the
 * overlay to the anchor origin and a known alpha, then fades it with a DOTween tween. Open motions
 * wait in real time and then deactivate the overlay. Close motions leave it active and opaque so
 * the screen stays covered. Extra overlays in _addFront are shown or hidden by index, or swept by
 * a material float.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

using DG.Tweening;
using CoreSystem;
using CoreSystem.SoundManager;

public class FrontView : CoreMonoBehaviour
{
    [SerializeField, SetComponent("Front")] Image _Front;
    public Image front => _Front;

    [SerializeField] GameObject[] _addFront;
    public GameObject[] AddFront => _addFront;

    /// <summary>
    /// When set, Awake shows the overlay as opaque black, so the first frame is already covered
    /// before any OpenMotion runs.
    /// </summary>
    [SerializeField] bool _StartTrue;

    void Awake()
    {
        if(_StartTrue)
        {
            _Front.gameObject.SetActive(true);
            _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            _Front.color = new Color(0, 0, 0, 1);
        }
    }


    void Start()
    {

    }
    void Update()
    {
    }


    public void Open()
    {
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _Front.color = new Color(0, 0, 0, 1);
        _Front.gameObject.SetActive(true);
    }

    public void Close()
    {
        _Front.gameObject.SetActive(false);
    }

    /// <summary>
    /// Despite the names, OpenFirst hides the overlay and CloseFirst shows it fully opaque, with no
    /// tween.
    /// </summary>
    public void OpenFirst()
    {
        _Front.gameObject.SetActive(false);
    }
    public void CloseFirst()
    {
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _Front.color = new Color(0, 0, 0, 1);
        _Front.gameObject.SetActive(true);
    }

    /// <summary>
    /// The parameterless shortcut uses 0.5 seconds, while the parameterless OpenMotion() uses 0.2.
    /// </summary>
    public void OpenMotionStart() => StartCoroutine(OpenMotion(0.5f, 0.0f));
    public void OpenMotionStart(float tm) => StartCoroutine(OpenMotion(tm));
    public void OpenMotionStart(float tm, float dl) => StartCoroutine(OpenMotion(tm, dl));
    public IEnumerator OpenMotion() { yield return OpenMotion( 0.2f, 0.0f); }
    /// <summary>
    /// For example, OpenMotion(0.5, 0.2) holds black for 0.2 s, fades to clear over 0.5 s, and
    /// deactivates the overlay 0.7 s after the start. The wait uses real time and is unaffected by
    /// Time.timeScale.
    /// </summary>
    public IEnumerator OpenMotion(float tm, float dl = 0.0f)
    {
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _Front.color = new Color(0, 0, 0, 1);
        _Front.gameObject.SetActive(true);
        _Front.DOFade(0, tm).SetDelay(dl).SetEase(Ease.Linear);

        yield return new WaitForSecondsRealtime( tm + dl );
        _Front.gameObject.SetActive(false);
    }
    public Coroutine OpenMotion(float tm, MonoBehaviour m) => OpenMotion(tm, 0.0f, m);
    /// <summary>
    /// Runs the coroutine on the given behaviour, so it stops if that behaviour is destroyed or
    /// disabled, rather than this one.
    /// </summary>
    public Coroutine OpenMotion(float tm, float dl, MonoBehaviour m) => m.StartCoroutine(OpenMotion(tm, dl));
    /// <summary>
    /// The fade lasts mo seconds, but the overlay is deactivated after tm seconds. If tm is shorter
    /// than mo, the overlay vanishes before the fade has finished.
    /// </summary>
    public IEnumerator OpenMotionWait(float mo, float tm)
    {
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _Front.color = new Color(0, 0, 0, 1);
        _Front.gameObject.SetActive(true);
        _Front.DOFade(0, mo).SetEase(Ease.Linear);

        yield return new WaitForSecondsRealtime(tm);
        _Front.gameObject.SetActive(false);
    }

    public void CloseMotionStart() => StartCoroutine(CloseMotion(0.3f, 0.0f));
    public void CloseMotionStart(float tm) => StartCoroutine(CloseMotion(tm));
    public void CloseMotionStart(float tm, float dl) => StartCoroutine(CloseMotion(tm, dl));
    /// <summary>
    /// Starts fully transparent and fades to opaque black. Waiting on completion lets the caller
    /// resume only once the screen is covered.
    /// </summary>
    public IEnumerator CloseMotion(float tm = 0.2f, float dl = 0.0f)
    {
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _Front.color = new Color(0, 0, 0, 0);
        _Front.gameObject.SetActive(true);
        yield return _Front.DOFade(1, tm).SetDelay(dl).SetEase(Ease.Linear).WaitForCompletion();
    }

    /// <summary>
    /// The overlay at index ad needs a MaterialHandler. Its material's _Range float is swept from 1
    /// to 0 over tm seconds after dl seconds.
    /// </summary>
    public IEnumerator CloseMotionAdd(int ad, float tm = 0.2f, float dl = 0.0f)
    {
        _addFront[ad].gameObject.SetActive(true);
        _addFront[ad].GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        MaterialHandler m = _addFront[ad].GetComponent<MaterialHandler>();

        m.color = new Color(1, 1, 1, 1);
        m.material.SetFloat("_Range", 1.0f);
        yield return m.material.DOFloat(0.0f, "_Range", tm).SetDelay(dl).SetEase(Ease.Linear).WaitForCompletion();
    }


    /// <summary>
    /// Stops all sounds at once and fades the BGM over the same tm seconds as the cover fade.
    /// </summary>
    public IEnumerator CloseSoundMotion(float tm, float dl)
    {
        _Front.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        _Front.color = new Color(0, 0, 0, 0);
        _Front.gameObject.SetActive(true);
        SoundManager5.Instance.StopSoundAll();
        SoundManager5.Instance.StopBgm(tm);
        yield return _Front.DOFade(1, tm).SetDelay(dl).SetEase(Ease.Linear).WaitForCompletion();
    }

    public Coroutine CloseMotion(float tm, MonoBehaviour m) => CloseMotion(tm, 0.0f, m);
    public Coroutine CloseMotion(float tm, float dl, MonoBehaviour m) => m.StartCoroutine(CloseMotion(tm, dl));

    /// <summary>
    /// The index must be within _addFront.
    /// </summary>
    public void ShowAdd(int ad)
    {
        _addFront[ad].SetActive(true);
    }
    public void HideAdd(int ad)
    {
        _addFront[ad].SetActive(false);
    }
}
