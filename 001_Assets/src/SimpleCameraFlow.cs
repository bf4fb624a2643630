/*
 * While started, turns this object to follow the mouse, turning the cursor's horizontal and
 * vertical position into yaw and pitch within set limits.
 */
using UnityEngine;

public class SimpleCameraFlow : MonoBehaviour {

	public bool IsStarted;

	public float limitAngleW = 30f;
	public float limitAngleH = 30f;

	void Start () {
	
	}

	public void SetStart(bool s){
		IsStarted = s;
	}

	// Update is called once per frame
	void Update () {
		if (IsStarted) {
			Vector3 mouse = Input.mousePosition;
			// mouse.x 1280 gives yaw +30 (limitAngleW), 640 gives 0 and 0 gives -30; pitch is
			// negated, so a higher cursor tilts the view up.
			float yaw = (mouse.x - 640f) / 640f * limitAngleW;
			float pitch = -((mouse.y - 360f) / 360f) * limitAngleH;
			transform.localEulerAngles = new Vector3 (pitch, yaw, 0f);
		}
	}
}
