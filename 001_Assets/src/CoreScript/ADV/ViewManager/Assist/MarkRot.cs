/*
 * Spins this object around its z axis in the negative direction at speed degrees per second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CoreSystem.SoundManager;
using UnityEngine.EventSystems;

namespace CoreSystem.AdvSystem {
	public class MarkRot : MonoBehaviour {
		public float speed = 180;
		private void Start() {
				
		}

		private void Update() {
			this.transform.Rotate(0, 0, -(speed * Time.deltaTime));
		}
	}
}
