/*
 * Moves the anchored x position from 0 toward slide and snaps back every time seconds, using real
 * time that ignores timeScale.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SimpleMoveSlider : MonoBehaviour {

	[SerializeField]
	float slide = 31;

	[SerializeField]
	float time = 2;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// With time 2 at 3.5 s, 1.5/2 = 0.75, so x = 31 × 0.75 = 23.25.
		float now =  Time.realtimeSinceStartup % time / time;
		RectTransform r = GetComponent<RectTransform> ();
		Vector2 v = r.anchoredPosition;
		v.x = slide * now;
		r.anchoredPosition = v;
	}
}
