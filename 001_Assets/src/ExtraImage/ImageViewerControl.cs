/*
 * Shows a sequence of images as a modal, one per click, closing the modal after the last one. Set
 * supplies the entries and resets the position; OnOpen fades in the first image over black, and
 * each later image fades in over a copy of the previous one kept on the back image.
 */
using System.Collections;
using System.Collections.Generic;

using CoreSystem.Expander;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

using CoreSystem;
//イメージビューワ
public class ImageViewerControl : ControlBase
{
    [SerializeField]
    [SetComponent("Panel")]
    private GameObject _Panel;

    [SerializeField]
    [SetComponent("Panel/backImage")]
    private RawImage _backImage;

    [SerializeField]
    [SetComponent("Panel/rawImage")]
    private RawImage _rawImage;

    public int count = 0;
    public string[] Images;

	// Start is called before the first frame update
	void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Set(string[] s)
    {
        Images = s;
        count = 0;
    }

    IEnumerator LoadImage(int n)
    {
        // Uses the part after the first slash: an entry "x/y" mounts and loads mainimage/y.
        string fn = "mainimage/" + Images[n].Split('/')[1];
        yield return AssetLoad.AssetBundleMount(fn);
        _rawImage.texture = AssetLoad.LoadToUnMount<Texture2D>(fn);
    }

    public void OnPointerClick(ButtonEventData e)
    {
        OnlockInput();
        // Input is locked before advancing so clicks during a fade are ignored until
        // ShowImageMotion unlocks it; after the last image the modal is restored instead.
        count++;
        if (count < Images.Length){
            StartCoroutine(ShowImageMotion());
        }else{
            CoreModalControl.Instance.RestorModal(gameObject, false);
        }
    }
    public override IEnumerator OnOpen()
    {
        OnlockInput();
        yield return ShowMotion();
    }
    public override IEnumerator OnClose()
    {
        OnlockInput();
        yield return CloseMotion();
    }
    public override void OnKeyUpdate()
    {
    }
    public override void OnRightClick()
    {
        CoreModalControl.Instance.RestorModal(gameObject, false);
    }
    IEnumerator ShowMotion()
    {
        IsShow = true;
        _Panel.SetActive(true);
        _rawImage.color = new Color(1f, 1f, 1f, 0f);
        _backImage.color = Color.black;

        yield return LoadImage(count);
        _rawImage.DOFade(1f, 0.3f).SetEase(Ease.Linear);
        yield return new WaitForSecondsRealtime(0.3f);
        // Copying the shown texture to the back image lets the next image fade in over this one
        // rather than over black.
        _backImage.color = Color.white;
        _backImage.texture = _rawImage.texture;
        OnUnlockInputFirst();
    }
    IEnumerator CloseMotion()
    {
        IsShow = false;
        _backImage.color = Color.clear;
        // Closing clears the back image and fades the front one out over 0.2 seconds before the
        // panel is hidden.
        _rawImage.DOFade(0f, 0.2f).SetEase(Ease.Linear);
        yield return new WaitForSecondsRealtime(0.2f);
        _Panel.SetActive(false);
    }
    IEnumerator ShowImageMotion()
    {
        _rawImage.color = new Color(1f, 1f, 1f, 0f);
        yield return LoadImage(count);
        _rawImage.DOFade(1f, 0.3f).SetEase(Ease.Linear);
        yield return new WaitForSecondsRealtime(0.3f);
        _backImage.color = Color.white;
        _backImage.texture = _rawImage.texture;
        // Later images use the plain unlock; only the first opening uses the first-time unlock.
        OnUnlockInput();
    }
}
