/*
 * Pulses the alpha of an Image between _min and _max: the sine of the advancing time is mapped
 * from -1..1 onto 0..1, so at time π/2 alpha equals _max; time restarts at 0 once it passes 3000.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CoreSystem.SoundManager;
using UnityEngine.EventSystems;

namespace CoreSystem.AdvSystem {
	public class MarkFlash : MonoBehaviour {
		[SerializeField] private Image _target;
		[SerializeField] private float _speed = 1;
		[SerializeField] private float _min = 0;
		[SerializeField] private float _max = 1;
		private float _time = 1;

		private void Start() {

		}

		private void OnEnable() {
		}

		private void Update() {
			_time += Time.deltaTime * _speed;
			var c = _target.color;
			c.a = Mathf.Lerp(_min, _max, Mathf.Sin(_time) * 0.5f + 0.5f);
			_target.color = c;

			_time = _time > 3000.0f ? 0.0f : _time;
		}
	}
}
