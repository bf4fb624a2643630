/*
 * Loops four sprite frames on a SpriteRenderer every frame and pins this object to a local pose
 * offset 500 along z; MainCameraHandler fills pos, rot, scale, speed and colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.AdvSystem
{
	public class EffectSlide : MonoBehaviour
	{
		public Vector3 scale = Vector3.one;
		public Vector3 pos = Vector3.zero;
		public Vector3 rot = Vector3.zero;
		public float time = 0.2f;
		public float speed = 1f;
		public Color imageColor = Color.white;
		float _times = 0;
		int _count = 0;
		[SerializeField]
		private SpriteRenderer parent;

		public Sprite[] image;

		private void Start()
		{

		}

		public void ValueReset()
		{
			_times = 0;
			_count = 0;
			time = 0.2f;
			speed = 1f;
		}

		private void Update()
		{
			_times += Time.deltaTime;
			_times %= (time * speed);
			// A loop lasts time*speed seconds and is cut into four equal frames, so image needs
			// four sprites; with 0.2 and 1, 0.13 s gives idx 2.
			var idx = (int)(_times / (time * speed / 4));
			parent.sprite = image[idx];
			parent.color = imageColor;

			this.transform.localPosition = new Vector3(0, 0, 500) + pos;
			this.transform.localEulerAngles = rot;
			this.transform.localScale = scale;
		}

	}
}
