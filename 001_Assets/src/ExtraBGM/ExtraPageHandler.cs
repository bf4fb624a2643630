/*
 * Drives a row of up to ten page buttons plus a completion percentage and a title line for an
 * extra-content list. SetInitPages sizes the pages from an item count and stores a page-change
 * callback, page buttons call SetPages to report the page to it, and UpdatePages disables the
 * current page's button and refreshes the percentage.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

using DataSet;
using CoreSystem;
using CoreSystem.Expander;
public class ExtraPageHandler : CoreMonoBehaviour
{
    [SerializeField]
    [SetComponent("Pages/Button{0}", 10)]
    ButtonExpander[] _pages;

    [SerializeField]
    [SetComponent("par")]
    ValueControl _par;

    [SerializeField]
    [SetComponent("title")]
    ValueControl _title;

    public int maxPage = 0;
    public int nowPage = 0;
    public float maxCount = 0;
    public float nowCount = 0;
    System.Action<int> _action;

    void Awake()
    {
    }

	// Start is called before the first frame update
	void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
    public void SetInitPages(int cn, float co, float mx, System.Action<int> ac)
    {
        maxCount = mx;
        nowCount = co;
        // Each page holds 36 items: 80 items give ceil(2.22) = 3 pages, so buttons 0 to 2 are
        // shown; more than 360 items still show only ten buttons.
        maxPage = Mathf.CeilToInt((float)cn / 36f);
        nowPage = 0;
        Debug.Log("SetInitPages {0}/{1}".Params(maxPage, cn));
        for (int i = 0; i < 10; i++)
        {
            _pages[i].gameObject.SetActive(i < maxPage);
        }
        _action = ac;
        _title.text = "";
        UpdatePages();
    }
    public void SetPages(ButtonEventData e)
    {
        nowPage = e.buttonIndex;
        // Only button presses report the page through the callback; SetPages(int) changes the
        // highlight without it.
        _action(nowPage);
        UpdatePages();
    }
    public void SetPages(int n)
    {
        nowPage = n;
        UpdatePages();
    }

    public void UpdatePages()
    {
        // nowCount 25 of maxCount 50 gives 50; the fraction is truncated toward zero.
        _par.value1 = (int)((nowCount / maxCount)*100d);
        for (int i = 0; i < _pages.Length; i++)
        {
            _pages[i].interactable = (i != nowPage);
        }
    }

    public void SetInfomation(string nm)
    {
        _title.text = nm;
    }
}
