/*
 * Switches gray, sepia and negative flags on one SpriteRenderer through a MaterialPropertyBlock,
 * so the shared material stays unchanged; a flag is 1 only when its entry in the data exists and
 * is enabled, and null data turns all three off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CoreSystem.SoundManager;


namespace CoreSystem.AdvSystem {
	public class FaceCameraHandler : CoreMonoBehaviour {
		[SerializeField]
		private SpriteRenderer	_spRenderer;
		private MaterialPropertyBlock materialProperty;
		private void Start() {

		}

		private void Update() {

		}


		public void SetClear() {
		}

		public void SetCameraEfx(ViewCameraEffectsData d) {
			// The block is created on first use and then reused; reading the renderer's current
			// block first keeps any other properties already set on it.
			if(materialProperty == null) materialProperty = new MaterialPropertyBlock();
			// テクスチャを取り出して、データ設定．
			_spRenderer.GetPropertyBlock(materialProperty);

			if(d != null) {
				if(d.gray != null && d.gray.enable) {
					materialProperty.SetFloat("_GrayEnabled", 1);
				} else {
					materialProperty.SetFloat("_GrayEnabled", 0);
				}

				if(d.sepia != null && d.sepia.enable) {
					materialProperty.SetFloat("_SepiaEnabled", 1);
				} else {
					materialProperty.SetFloat("_SepiaEnabled", 0);
				}

				if(d.nega != null && d.nega.enable) {
					materialProperty.SetFloat("_NegaEnabled", 1);
				} else {
					materialProperty.SetFloat("_NegaEnabled", 0);
				}

				// ブロック設定．
				_spRenderer.SetPropertyBlock(materialProperty);

			} else {
				materialProperty.SetFloat("_GrayEnabled", 0);
				materialProperty.SetFloat("_SepiaEnabled", 0);
				materialProperty.SetFloat("_NegaEnabled", 0);

			}

			// ブロック設定．
			_spRenderer.SetPropertyBlock(materialProperty);

		}

	}
}
