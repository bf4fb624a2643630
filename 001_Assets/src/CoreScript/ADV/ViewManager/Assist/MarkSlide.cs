/*
 * Repeatedly slides an Image from its starting local x to x plus posx over time seconds, then
 * jumps back; with fead set, alpha falls from 1 to 0. For time 2 and posx 100, 0.5 s gives offset
 * 25 and alpha 0.75.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CoreSystem.SoundManager;
using UnityEngine.EventSystems;

namespace CoreSystem.AdvSystem {
	public class MarkSlide : MonoBehaviour {
		Vector3 pos;
		float par;
		float times;
		public bool fead;
		public float posx;
		public float time;
		Image parent;

		private void Start() {
			this.parent = GetComponent<Image>();
			this.pos = this.transform.localPosition;
			this.times = 0;
			this.par = 0;
		}

		private void Update() {
			this.times += Time.deltaTime;
			if(this.times > time) this.times = 0;
			par = this.times / time;

			this.transform.localPosition = new Vector3(pos.x + posx * par, pos.y, pos.z);

			if(fead) {
				var c = this.parent.color;
				c.a = 1 - par;
				this.parent.color = c;
			}
		}
	}
}
