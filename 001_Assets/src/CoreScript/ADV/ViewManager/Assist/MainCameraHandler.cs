/*
 * Drives the adventure view's main camera. SetClear puts the transform, movement, bloom and the
 * AdvEffects gray, sepia and negative settings back to neutral and hides the slide overlay, while
 * SetEfx and SetCameraEfx apply a ViewEffectsData to the overlay and the post-process profile. The
 * profile is taken from the volume in Start, so these calls need Start to have run. Each frame it
 * also recomputes pars, the world size of one pixel of a 1280x720 screen at depth zz.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using TMPro;
using CoreSystem.SoundManager;



namespace CoreSystem.AdvSystem
{
    public class MainCameraHandler : CoreMonoBehaviour
    {
        [SerializeField]
        private PostProcessVolume _ppv;
        private PostProcessProfile _ppp;

        /// <summary>
        /// このキャンパスの描画カメラ
        /// </summary>
        public Camera targetCamera { get => GetComponent<Camera>(); }

        [SerializeField]
        [SetComponent("this")]
        public FollowCamera followCamera;

        [SerializeField]
        [SetComponent("this")]
        public MoveHandler moveControl;

        [SerializeField]
        [SetComponent("SlideEffect")]
        public EffectSlide effectSlide;
        public float zz;
        public Vector3 pars;
        /// <summary>
        /// 640 and 360 are half of the 1280x720 reference size used with GetScaleScreen.
        /// </summary>
        public Vector3 camCenter { get => new Vector3(640, 360, -1000); }
        // Use this for initialization
        private void Start()
        {
            _ppp = _ppv.profile;
            pars = GetScaleScreen(new Vector3(1280, 720, zz));
        }

        // Update is called once per frame
        private void Update()
        {
            pars = GetScaleScreen(new Vector3(1280, 720, zz));
        }

        /// <summary>
        /// Takes the world span between the viewport's bottom-left and top-right corners at depth
        /// v.z on Camera.main and divides it by the pixel size in v; a span of 12.8 by 7.2 units
        /// over 1280x720 gives 0.01 per pixel on each axis.
        /// </summary>
        public Vector3 GetScaleScreen(Vector3 v)
        {
            var v0 = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, v.z));
            var v1 = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, v.z));
            return new Vector3()
            {
                x = (v1.x - v0.x) / v.x,
                y = (v1.y - v0.y) / v.y,
                z = 1
            };
        }

        public void SetClear()
        {
            this.moveControl.moveInit();
            this.transform.localPosition = Vector3.zero;
            this.transform.localScale = Vector3.one;
            this.transform.localEulerAngles = Vector3.zero;

            // Bloom and AdvEffects stay enabled with zero intensity and all flags at 0;
            // SetCameraEfx changes these values and never turns the settings off.
            var bloom = _ppp.GetSetting<Bloom>();
            bloom.enabled.Override(true);
            bloom.intensity.Override(0);

            var adve = _ppp.GetSetting<AdvEffects>();
            adve.enabled.Override(true);
            adve.GrayEnabled.Override(0);
            adve.SepiaEnabled.Override(0);
            adve.NegaEnabled.Override(0);

            this.effectSlide.gameObject.SetActive(false);
        }

        public void SetEfx(ViewEffectsData d)
        {
            // The overlay is visible only while effect data is present; its speed stretches the
            // sprite loop, and position, rotation, scale and colour come from the fixdis fields.
            this.effectSlide.gameObject.SetActive(d != null);
            if (d != null)
            {
                this.effectSlide.speed = d.fixdis_speed;
                this.effectSlide.pos = d.fixdis_trans.position.ToVector3();
                this.effectSlide.rot = d.fixdis_trans.rotation.ToVector3();
                this.effectSlide.scale = d.fixdis_trans.scale.ToVector3();
                this.effectSlide.imageColor = d.fixdis_color.ToColor();
            }
        }

        public void SetCameraEfx(ViewEffectsData d)
        {
            if (d != null)
            {
                var bloom = _ppp.GetSetting<Bloom>();
                // With data present, cam_efx must be non-null; each effect is on only when its
                // entry exists and is enabled, and glow's value0 becomes the bloom intensity.
                if (d.cam_efx.glow != null && d.cam_efx.glow.enable)
                {
                    bloom.intensity.Override(d.cam_efx.glow.value0);
                }
                else
                {
                    bloom.intensity.Override(0);
                }

                var adve = _ppp.GetSetting<AdvEffects>();
                if (d.cam_efx.gray != null && d.cam_efx.gray.enable)
                {
                    adve.GrayEnabled.Override(1);
                }
                else
                {
                    adve.GrayEnabled.Override(0);
                }

                if (d.cam_efx.sepia != null && d.cam_efx.sepia.enable)
                {
                    adve.SepiaEnabled.Override(1);
                }
                else
                {
                    adve.SepiaEnabled.Override(0);
                }

                if (d.cam_efx.nega != null && d.cam_efx.nega.enable)
                {
                    adve.NegaEnabled.Override(1);
                }
                else
                {
                    adve.NegaEnabled.Override(0);
                }
            }
            else
            {
                // Null data resets the same post-process settings SetClear does, leaving the
                // transform and overlay alone.
                var bloom = _ppp.GetSetting<Bloom>();
                bloom.enabled.Override(true);
                bloom.intensity.Override(0);

                var adve = _ppp.GetSetting<AdvEffects>();
                adve.enabled.Override(true);
                adve.GrayEnabled.Override(0);
                adve.SepiaEnabled.Override(0);
                adve.NegaEnabled.Override(0);
            }
        }

        public void SetFollowCamera(int targ) {
            this.followCamera.setTarget(targ);
        }

        /// <summary>
        /// Wraps this object's transform in a TransformSerializer inside a new ViewImageData.
        /// </summary>
        public ViewImageData GetCamera() {
            return new ViewImageData() {
                transform = new TransformSerializer(this.transform)
            };
        }
    }
}
