/*
 * Holds the stage's eight background sprite slots, a 3D background and four lights (point, left
 * and right spot, directional), and moves data between them and the serializable view data types.
 * The Set methods copy ViewImageData and ViewLightData.ValueData onto the scene objects.
 * GetLights, GetBGSprite and GetBg3D read the current scene state back into those same types.
 * SetBGSprite and its coroutine form IESetBGSprite share one pattern: apply each listed entry to
 * the slot named by its id, then clear every slot that no entry updated.
 */
using UnityEngine;

namespace CoreSystem.AdvSystem
{
    public class BackStageHandler : CoreMonoBehaviour
    {
        #region フィールド＆プロパティ

        /// <summary>
        /// Eight slots are found by name, indexed 0 to 7; SetClear loops a fixed 8 and the clear
        /// passes in SetBGSprite visit every slot, so all eight are expected to be filled.
        /// </summary>
        [SerializeField, SetComponent("bg_Sprite{0}", size: 8)]
        MoveHandler[] m_bgSprites = new MoveHandler[8];
        public MoveHandler[] bgSprites { get { return m_bgSprites; } }

        [SerializeField, SetComponent("Point light")]
        MoveHandler m_Pointlight;
        public MoveHandler Pointlight { get { return m_Pointlight; } }

        [SerializeField, SetComponent("SpotlightL")]
        MoveHandler m_SpotlightL;
        public MoveHandler SpotlightL { get { return m_SpotlightL; } }

        [SerializeField, SetComponent("SpotlightR")]
        MoveHandler m_SpotlightR;
        public MoveHandler SpotlightR { get { return m_SpotlightR; } }

        [SerializeField, SetComponent("Directional light")]
        MoveHandler m_DirectLight;
        public MoveHandler DirectLight { get { return m_DirectLight; } }

        [SerializeField, SetComponent("bg3d")]
        MoveHandler m_bg3d;
        public MoveHandler bg3d { get { return m_bg3d; } }

        [SerializeField]
        Sprite m_clearImage;

        #endregion
        #region メソッド

        void Start()
        {
        }
        void Update()
        {
        }

        /// <summary>
        /// 消去
        /// </summary>
        public void SetClear()
        {
            // Each slot first has its movement reset by moveInit, then its image cleared and its
            // transform reset.
            for (int cnt = 0; cnt < 8; cnt++)
            {
                m_bgSprites[cnt].moveInit();
                setClearSprite(m_bgSprites[cnt]);
            }
        }

        /// <summary>
        /// スプライトをクリアにする
        /// </summary>
        /// <param name="sp"></param>
        public void setClearSprite(MoveHandler sp)
        {
            // Null is ignored; otherwise the image is removed and the local position, scale and
            // rotation are reset to identity.
            if (sp != null)
            {
                sp.imageClear();
                sp.transform.localPosition = Vector3.zero;
                sp.transform.localScale = Vector3.one;
                sp.transform.localEulerAngles = Vector3.zero;
            }
        }

        /// <summary>
        /// 光源の設定
        /// </summary>
        /// <param name="LightData"></param>
        public void SetPointlight(ViewLightData.ValueData LightData)
        {
            // Enable, local position, intensity, color and range are copied; no rotation is
            // applied, since a point light has no direction.
            if (Pointlight != null)
            {
                Pointlight.lights.enabled = LightData.enable;
                Pointlight.transform.localPosition = LightData.position.ToVector3();
                Pointlight.lights.intensity = LightData.intensity;
                Pointlight.lights.color = LightData.color.ToColor();
                Pointlight.lights.range = LightData.range;
            }
        }

        /// <summary>
        /// 光源の設定
        /// </summary>
        /// <param name="LightData"></param>
        public void SetSpotlight(SpotSide side, ViewLightData.ValueData LightData)
        {
            MoveHandler m = null;
            // A side other than Left or Right leaves m null, and the call does nothing. Rotation
            // is written as world eulerAngles while position is local; GetLights reads them the
            // same way, so values round-trip.
            switch (side)
            {
                case SpotSide.Left:
                    m = SpotlightL;
                    break;
                case SpotSide.Right:
                    m = SpotlightR;
                    break;
            }
            if (m != null)
            {
                m.lights.enabled = LightData.enable;
                m.transform.localPosition = LightData.position.ToVector3();
                m.transform.eulerAngles = LightData.rotation.ToVector3();
                m.lights.intensity = LightData.intensity;
                m.lights.color = LightData.color.ToColor();
                m.lights.range = LightData.range;
                m.lights.spotAngle = LightData.angle;
            }
        }

        /// <summary>
        /// 光源の設定
        /// </summary>
        /// <param name="LightData"></param>
        public void SetDirectLight(ViewLightData.ValueData LightData)
        {
            // The directional light only takes enable, intensity and color; its position and
            // rotation are left as they are.
            if (DirectLight != null)
            {
                DirectLight.lights.enabled = LightData.enable;
                DirectLight.lights.intensity = LightData.intensity;
                DirectLight.lights.color = LightData.color.ToColor();
            }
        }

        /// <summary>
        /// 背景をセットする
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="sk"></param>
        public void SetBGSprite(System.Collections.Generic.List<ViewImageData> listobj, bool sk, bool ed)
        {
            // lUpdate holds one flag per slot. After the pass, every slot that was not flagged has
            // its image cleared, so the list fully replaces what was shown. For example, entries
            // with enabled ids 0 and 2 leave slots 1 and 3 to 7 cleared.
            var lUpdate = new System.Collections.Generic.List<bool>();
            for (int i = 0; i < this.m_bgSprites.Length; i++)
            {
                lUpdate.Add(false);
            }
            for (int i = 0; i < listobj.Count; i++)
            {
                var obj = listobj[i];
                // Null entries are skipped. obj.id is used directly as the slot index, so it must
                // lie in 0 to 7.
                if (obj == null) continue;
                var idx = obj.id;
                if (m_bgSprites[idx] == null) continue;

                m_bgSprites[idx].spriteRenderer.enabled = obj.enable;
                // A disabled entry hides the renderer and leaves its flag false, so the final pass
                // also clears its image.
                if (!m_bgSprites[idx].spriteRenderer.enabled) continue;

                {//スプライト作成               
                    // The ed flag is passed through. With sk true the entry's stored transform is
                    // also applied; with false the slot keeps its current transform.
                    m_bgSprites[idx].updateSpriteData(obj, ed, true);
                    if (sk)
                    {
                        m_bgSprites[idx].setData2Transform(obj);
                    }
                    lUpdate[idx] = true;
                }
            }
            for (int i = 0; i < lUpdate.Count; i++)
            {
                if (!lUpdate[i])
                {
                    m_bgSprites[i].imageClear();
                }
            }
        }
        /// <summary>
        /// 背景をセットする
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="sk"></param>
        public System.Collections.IEnumerator IESetBGSprite(System.Collections.Generic.List<ViewImageData> listobj, bool sk, bool ed)
        {
            // Coroutine form of SetBGSprite with the same slot and flag handling. It also loads
            // the texture from an asset bundle itself, yielding while the bundle mounts, and
            // builds the Sprite here.
            var lUpdate = new System.Collections.Generic.List<bool>();
            for (int i = 0; i < this.m_bgSprites.Length; i++)
            {
                lUpdate.Add(false);
            }
            for (int i = 0; i < listobj.Count; i++)
            {
                var obj = listobj[i];
                if (obj == null) continue;
                var idx = obj.id;
                if (m_bgSprites[idx] == null) continue;

                m_bgSprites[idx].spriteRenderer.enabled = obj.enable;
                if (!m_bgSprites[idx].spriteRenderer.enabled) continue;

                {//スプライト作成               

                    Sprite sp = null;
                    if (!string.IsNullOrEmpty(obj.image))
                    {
                        // Loads only when the name differs from the slot's current _mainImage. An
                        // empty name or an unchanged one passes sp as null.
                        if (obj.image != m_bgSprites[idx]._mainImage)
                        {
                            yield return AssetLoad.AssetBundleMount(obj.image);
                            var tex = AssetLoad.LoadToUnMount<Texture2D>(obj.image);
                            // The sprite spans the whole texture with a centred pivot; the entry's
                            // own pivot is passed separately on the next call. A null texture
                            // leaves sp null.
                            if (tex != null) sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                            // Waits one frame after each texture that is loaded.
                            yield return null;
                        }
                    }
                    m_bgSprites[idx].UpdateSpriteDataImage(obj, obj.pivot.x, obj.pivot.y, ed, sp);
                    if (sk)
                    {
                        m_bgSprites[idx].setData2Transform(obj);
                    }
                    lUpdate[idx] = true;
                    sp = null;
                }
            }
            for (int i = 0; i < lUpdate.Count; i++)
            {
                if (!lUpdate[i])
                {
                    m_bgSprites[i].imageClear();
                }
            }
        }

        /// <summary>
        /// 背景を取得する
        /// </summary>
        /// <param name="obj"></param>
        public ViewImageData GetBg3D()
        {
            // Only the transform of bg3d is filled in; the other fields keep the defaults of a new
            // ViewImageData.
            var ret = new ViewImageData();
            ret.transform = new TransformSerializer(bg3d.transform);
            return ret;
        }

        /// <summary>
        /// 背景を取得する
        /// </summary>
        /// <param name="obj"></param>
        public void GetBGSprite(System.Collections.Generic.List<ViewImageData> obj)
        {
            // Fills the list by position rather than by id: obj[i] gets the transform of slot i,
            // so the list may have at most 8 entries.
            for (int i = 0; i < obj.Count; i++)
            {
                obj[i].transform = new TransformSerializer(m_bgSprites[i].transform);
            }
        }

        /// <summary>
        /// 光源を取得する
        /// </summary>
        public ViewLightData GetLights()
        {
            // Each light's group is filled only when its handler is present; otherwise it keeps
            // its default values. The fields read match those the Set methods write, so passing
            // the result back restores the same lights.
            ViewLightData ret = new ViewLightData();
            if (Pointlight != null)
            {
                ret.point.enable = Pointlight.lights.enabled;
                ret.point.position = new Vector3Serialize(Pointlight.transform.localPosition);
                ret.point.intensity = Pointlight.lights.intensity;
                ret.point.range = Pointlight.lights.range;
                ret.point.color = new ColorSerializer(Pointlight.lights.color);
            }
            if (SpotlightL != null)
            {
                ret.spotL.enable = SpotlightL.lights.enabled;
                ret.spotL.position = new Vector3Serialize(SpotlightL.transform.localPosition);
                ret.spotL.rotation = new Vector3Serialize(SpotlightL.transform.eulerAngles);
                ret.spotL.intensity = SpotlightL.lights.intensity;
                ret.spotL.range = SpotlightL.lights.range;
                ret.spotL.angle = SpotlightL.lights.spotAngle;
                ret.spotL.color = new ColorSerializer(SpotlightL.lights.color);
            }
            if (SpotlightR != null)
            {
                ret.spotR.enable = SpotlightR.lights.enabled;
                ret.spotR.position = new Vector3Serialize(SpotlightR.transform.localPosition);
                ret.spotR.rotation = new Vector3Serialize(SpotlightR.transform.eulerAngles);
                ret.spotR.intensity = SpotlightR.lights.intensity;
                ret.spotR.range = SpotlightR.lights.range;
                ret.spotR.angle = SpotlightR.lights.spotAngle;
                ret.spotR.color = new ColorSerializer(SpotlightR.lights.color);
            }
            if (DirectLight != null)
            {
                ret.direct.enable = DirectLight.lights.enabled;
                ret.direct.intensity = DirectLight.lights.intensity;
                ret.direct.color = new ColorSerializer(DirectLight.lights.color);
            }
            return ret;
        }

        #endregion　メソッド
    }
}
