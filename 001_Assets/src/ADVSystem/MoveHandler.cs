/*
 * Drives one sprite-based view element, and optionally a spawned prefab, from ViewImageData
 * records. It swaps the main sprite and up to two overlay textures on a shared
 * MaterialPropertyBlock, writes the transform and color, and starts DOTween animations.
 * updateSpriteData or UpdateSpriteDataImage applies a target state at once, and resolves a move
 * entry through getMoveData unless the caller passes ed as true. setMoveTween, setCamMoveTween,
 * setPosTween and setColorTween then animate from moveData[0]. Cached asset names and the
 * last-pushed effect flags let repeated calls skip reloads and property-block writes, while the
 * toNext flag locks setMoveTween until moveInit or stopTween clears it.
 */
using CoreSystem;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CoreSystem.AdvSystem {
	/// <summary>
	/// キャラクター画像移動クラス
	/// </summary>
	public class MoveHandler : CoreMonoBehaviour {
		/// <summary>
		/// These three are filled lazily by the properties below from this GameObject; the
		/// GetComponent lookup repeats on each access while it returns null.
		/// </summary>
		private Light m_lights;
		private Animation m_animations;
		private SpriteBillboard m_spriteBillboard;
#pragma warning disable CS0649
		/// <summary>
		/// Second renderer that receives every color written by setData2Color, OnColorUpdated and
		/// setColorTween; null means no mirroring.
		/// </summary>
		[SerializeField]
		private SpriteRenderer m_spriteChild;
		[SerializeField]
		[SetComponent("this")]
		private SpriteRenderer _spRenderer;
#pragma warning restore CS0649
		/// <summary>
		/// Instance built by updatePrefab2Data from dt.image and parented under this object; its
		/// name is compared with the requested file to decide whether to rebuild it.
		/// </summary>
		private GameObject clone;

		public Light lights {
			get {
				m_lights = m_lights ?? gameObject.GetComponent<Light>();
				return m_lights;
			}
		}

		public Animation animations {
			get {
				m_animations = m_animations ?? gameObject.GetComponent<Animation>();
				return m_animations;
			}
		}
		public SpriteBillboard spriteBillboard {
			get {
				m_spriteBillboard = m_spriteBillboard ?? gameObject.GetComponent<SpriteBillboard>();
				return m_spriteBillboard;
			}
		}
		public SpriteRenderer spriteChild {
			get {
				return m_spriteChild;
			}

			set {
				m_spriteChild = value;
			}
		}

		/// <summary>
		/// MoveHandler found on the child renderer's GameObject, or null when no child renderer is
		/// set (GetComponent may also return null).
		/// </summary>
		public MoveHandler moveChild {
			get {
				if (m_spriteChild != null) return m_spriteChild.GetComponent<MoveHandler>();
				return null;
			}
		}

		/// <summary>
		/// After a.SetSpriteParent(b), b's renderer becomes a's child, so colors applied to a are
		/// copied onto b.
		/// </summary>
		public void SetSpriteParent(MoveHandler handler) {
			m_spriteChild = handler._spRenderer;
		}

        /// <summary>
        /// ループ設定列挙型
        /// </summary>
        public enum loopString {
			/// <summary>
			/// Values match the moveLoop integers tested in setPosTween: 0 plays once, 1 restarts
			/// forever, 2 goes back and forth forever.
			/// </summary>
			none,
			loop,
			pingPong,
		}
		/// <summary>
		///  移動方法列挙型
		/// </summary>
		public enum typeString {
			/// <summary>
			/// Values are the moveMode integers; spring (22), shake (32) and punch (33) get special
			/// handling, and the other values index typeStrings for the ease.
			/// </summary>
			easeInQuad,
			easeOutQuad,
			easeInOutQuad,

			easeInCubic,
			easeOutCubic,
			easeInOutCubic,
			easeInQuart,
			easeOutQuart,
			easeInOutQuart,
			easeInQuint,
			easeOutQuint,
			easeInOutQuint,
			easeInSine,
			easeOutSine,
			easeInOutSine,
			easeInExpo,
			easeOutExpo,
			easeInOutExpo,
			easeInCirc,
			easeOutCirc,
			easeInOutCirc,
			linear,
			spring,
			easeInBounce,
			easeOutBounce,
			easeInOutBounce,
			easeInBack,
			easeOutBack,
			easeInOutBack,
			easeInElastic,
			easeOutElastic,
			easeInOutElastic,
			shake,
			punch
		}
		private void Awake() {
		}

		// Start is called before the first frame update
		private void Start() {
		}

		// Update is called once per frame
		private void Update() {
		}

		public override void SetControlComponents() { }
#pragma warning disable CS0649
		/// <summary>
		/// _fit switches setData2Transform to a depth-based scale; the three effect flags reach the
		/// property block through SetEffects when they change.
		/// </summary>
		[SerializeField]
		private bool _fit;
		[SerializeField]
		private bool _grayEnabled;
		[SerializeField]
		private bool _sepiaEnabled;
		[SerializeField]
		private bool _negaEnabled;
		[SerializeField]
		private float _blurEnabled;
#pragma warning restore CS0649

		/// <summary>
		/// Names of the currently shown main and overlay images; a request with the same name skips
		/// the asset load, and imageClear empties them so the next request reloads. Slot 0 feeds
		/// _AddTex1 and slot 1 feeds _AddTex2.
		/// </summary>
		public string _mainImage = "";
		public string[] _addImage = new string[2];
		/// <summary>
		/// Created on first use and reused; each update first reads the renderer's current block
		/// into it, so values written earlier are kept.
		/// </summary>
		private MaterialPropertyBlock materialProperty;

		/// <summary>
		/// Effect flags last written to the block; all start false, so SetEffects first runs only
		/// once some serialized flag is true.
		/// </summary>
		private bool _isGray;
		private bool _isSepia;
		private bool _isNega;

		/// <summary>
		/// Each flag becomes 1 or 0 on its shader property; a null block is ignored.
		/// </summary>
		public void SetEffects(MaterialPropertyBlock mat) {
			if (mat != null) {
				mat.SetFloat("_GrayEnabled", _grayEnabled ? 1 : 0);
				mat.SetFloat("_SepiaEnabled", _sepiaEnabled ? 1 : 0);
				mat.SetFloat("_NegaEnabled", _negaEnabled ? 1 : 0);
			}
		}

		/// <summary>
		/// Returns true only when a new name loads; a name equal to _mainImage loads nothing and
		/// returns false, and a failed load leaves both sprite and name unchanged.
		/// </summary>
		public bool ReadUpdateSprite(SpriteRenderer sr, string image) {
			var bSet = false;
			if (image != _mainImage) {
				Sprite pSp = AssetLoad.Load<Sprite>(image);
				if (pSp != null) {
					bSet = true;
					_mainImage = image;
					_spRenderer.sprite = pSp;
				}
			}
			return bSet;
		}
		/// <summary>
		/// Same as above with a sprite the caller already holds; a null sprite changes nothing.
		/// </summary>
		public void ReadUpdateSprite(SpriteRenderer sr, string file, Sprite sp) {
			if (sp != null) {
                _mainImage = file;
                _spRenderer.sprite = sp;
			}
		}

		/// <summary>
		/// キャラクターの画像を変更する
		/// </summary>
		/// <param name="dt">キャラクター情報のデータ</param>
		public void updateSpriteData(ViewImageData dt,bool ed,bool meta) {
			// A null dt does nothing; otherwise visibility follows dt.enable first, and a disabled
			// or image-less entry ends in imageClear.
			if (dt != null) {
				_spRenderer.enabled = dt.enable;
				if (dt.enable  && !string.IsNullOrEmpty(dt.image))
                {
					ReadUpdateSprite(_spRenderer,dt.image);
					_spRenderer.sortingOrder = dt.abs;
					materialProperty = materialProperty ?? new MaterialPropertyBlock();
					_spRenderer.GetPropertyBlock(materialProperty);
					bool setProperty = false;
					// Full-texture rectangle in (x0, x1, y0, y1) order, used for both overlays
					// unless an _fz sprite supplies its own rectangle.
					Vector4 v4 = new Vector4(0,1,0,1);
					// A name ending in _fz uses its own sprite's rectangle; any other name tries a
					// sibling sprite named image + "_fz" and uses its rectangle if it loads.
					if (Regex.IsMatch(dt.image, "^.*_fz$")){
						v4 = GetSpriteUV(_spRenderer.sprite);
					} else{
						string pNameFz = dt.image + "_fz";      // 異常フラグ用の画像を取ってくる（あったら）
						Sprite pFz = AssetLoad.Load<Sprite>(pNameFz);
						if (pFz != null) {
							v4 = GetSpriteUV(pFz);

						}
					}

					// dt.addimage needs at least two entries; either slot returning true means the
					// block changed and has to be written back.
					setProperty |= setData2AddImage(0,"_AddTex1", dt.addimage[0], materialProperty, v4);     // 異常チェンジの為にフリップフラグに表示している
					setProperty |= setData2AddImage(1,"_AddTex2", dt.addimage[1], materialProperty, v4);      // mudo用の追加画像だった

					// Effects are rewritten only when a serialized flag differs from what was last
					// pushed, so changing a flag shows up on the next update.
					if (_grayEnabled != _isGray || _sepiaEnabled != _isSepia || _negaEnabled != _isNega) {
						SetEffects(materialProperty);
						_isGray = _grayEnabled;
						_isSepia = _sepiaEnabled;
						_isNega = _negaEnabled;
						setProperty = true;
					}
					// Block edits reach the renderer only through SetPropertyBlock, so this write
					// comes after every overlay and effect change and is skipped when nothing
					// changed.
					if (setProperty) {
						_spRenderer.SetPropertyBlock(materialProperty);     // 最後にもう一回 SetPropertyBlock しなきゃいけない、見づらいぃぃぃ以下略！
					}
					// With ed false, a timed entry that is neither shake nor punch is replaced by
					// moveData[0].getAvgViewImageData() before transform and color are applied;
					// otherwise dt itself is applied.
					if (!ed) {
						dt = getMoveData(dt);
					}

					setData2Transform(dt);
					setData2Color(dt);

					// !!!! 上の条件で画像が選択されていたらPropertyBlockの更新、エフェクトの更新、移動データ作成、トランスフォーム更新を行う
				} else
				{
					imageClear();
				}
			}
		}

        /// <summary>
        /// Variant for a sprite loaded by the caller: overlays and _fz rectangles are left
        /// untouched, and a null sp keeps the previous sprite while order, effects, transform and
        /// color still update.
        /// </summary>
        public void UpdateSpriteDataImage(ViewImageData dt,float pw,float ph,bool ed, Sprite sp) {
	
            if (dt != null) {
                _spRenderer.enabled = dt.enable;
                if (dt.enable && !string.IsNullOrEmpty(dt.image)) {
					if (sp!=null) {
						_mainImage = dt.image;
						_spRenderer.sprite = sp;
					}
                    _spRenderer.sortingOrder = dt.abs;
                    materialProperty = materialProperty ?? new MaterialPropertyBlock();
                    _spRenderer.GetPropertyBlock(materialProperty);
                    bool setProperty = false;

                    if (_grayEnabled != _isGray || _sepiaEnabled != _isSepia || _negaEnabled != _isNega) {
                        SetEffects(materialProperty);
                        _isGray = _grayEnabled;
                        _isSepia = _sepiaEnabled;
                        _isNega = _negaEnabled;
                        setProperty = true;
                    }
                    if (setProperty) {
                        _spRenderer.SetPropertyBlock(materialProperty);     // 最後にもう一回 SetPropertyBlock しなきゃいけない、見づらいぃぃぃ以下略！
                    }
                    if (!ed) {
                        dt = getMoveData(dt);
                    }

                    setData2Transform(dt);
                    setData2Color(dt);

                    // !!!! 上の条件で画像が選択されていたらPropertyBlockの更新、エフェクトの更新、移動データ作成、トランスフォーム更新を行う
                } else {
                    imageClear();
                }
            }
        }

        /// <summary>
        /// Empties the renderer and both name caches, disables both overlay slots with full
        /// rectangles and always writes the block back, so the next update reloads every image.
        /// </summary>
        public void imageClear() {
            _spRenderer.sprite = null;
            _spRenderer.enabled = false;
            _mainImage = "";
            _addImage[0] = "";
            _addImage[1] = "";
			materialProperty = materialProperty ?? new MaterialPropertyBlock();
			_spRenderer.GetPropertyBlock(materialProperty);
			Vector4 v4 = new Vector4(0, 1, 0, 1);
			setData2AddImage(0, "_AddTex1", "", materialProperty, v4);
			setData2AddImage(1, "_AddTex2", "", materialProperty, v4);
            _spRenderer.SetPropertyBlock(materialProperty);
        }

		// 画像の重ね合わせの画像をセットする
		public bool setData2AddImage(int n,string mate,string image, MaterialPropertyBlock mat,bool meta) {
			var bSet = false;
			if (mat != null) {
				if (string.IsNullOrEmpty(image)) {
					_addImage[n] = "";
					mat.SetFloat(mate + "Enabled", 0);
					bSet = true;
				} else {
					if (_addImage[n] != image) {
						Texture2D tex = AssetLoad.Load<Texture2D>(image);
						if (tex!=null) {
							_addImage[n] = image;
							mat.SetFloat(mate + "Enabled", 1);
							Vector4 uv;
							if (meta) {
								var meta_path = image + "_uv";
								TextAsset metaText = AssetLoad.Load<TextAsset>(meta_path);
								var x = BitConverter.ToSingle(metaText.bytes,0);
								var y = BitConverter.ToSingle(metaText.bytes,4);
								var w = BitConverter.ToSingle(metaText.bytes,8);
								uv = new Vector4( x,x+w,y,y+w );
								Debug.Log("setData2AddImage= "+x+","+y+","+w);
							} else {
								uv = new Vector4(0, 1, 0, 1);
							}
							mat.SetTexture(mate, tex);
							mat.SetVector(mate + "uv", uv);
						} else {
							_addImage[n] = "";
							mat.SetFloat(mate + "Enabled", 0);
						}
						bSet = true;
					}
				}
			}
			return bSet;
		}

		/// <summary>
		/// Turns the sprite's pixel rectangle into texture-relative coordinates in (x0, x1, y0, y1)
		/// order. A 512×256 rect at (256, 0) in a 1024×1024 texture gives (0.25, 0.75, 0, 0.25); a
		/// null sprite gives all zeros.
		/// </summary>
		public Vector4 GetSpriteUV(Sprite sp) {
			Vector4 uvRect = new Vector4();
			if (sp != null) {
				var rect = sp.rect;
				var pWidth = sp.texture.width;
				var pHeight = sp.texture.height;
				var x0 = rect.x / pWidth;
				var y0 = rect.y / pHeight;
				var x1 = x0 + rect.width / pWidth;
				var y1 = y0 + rect.height / pHeight;
				uvRect = new Vector4(x0,x1,y0,y1);
			}
			return uvRect;
		}
		/// <summary>
		/// With a non-null block, returns true for an empty image (slot disabled) and for any new
		/// name whether it loads or not; a name equal to the cached one returns false and keeps the
		/// earlier rectangle even if rc differs. A failed load clears the slot, so the same name is
		/// tried again next time.
		/// </summary>
		public bool setData2AddImage(int n, string mate, string image, MaterialPropertyBlock mat, Vector4 rc) {
			var bSet = false;
			if (mat != null) {
				if (string.IsNullOrEmpty(image)) {
					_addImage[n] = "";
					mat.SetFloat(mate + "Enabled", 0);
					bSet = true;
				} else {
					if (_addImage[n] != image) {
						Texture2D tex = AssetLoad.Load<Texture2D>(image);
						if (tex != null) {
							_addImage[n] = image;
							mat.SetFloat(mate + "Enabled", 1);
							mat.SetTexture(mate, tex);
							mat.SetVector(mate + "uv", rc);
						} else {
							_addImage[n] = "";
							mat.SetFloat(mate + "Enabled", 0);
						}
						bSet = true;
					}
				}
			}
			return bSet;
		}		
		/// <summary>
		/// Applies the resolved move target, or dt itself, to the transform only; sprite and color
		/// stay as they are.
		/// </summary>
		public void updateCam2Transform(ViewImageData dt) {
			if (dt != null) {
				ViewImageData pMove = getMoveData(dt);
				setData2Transform(pMove);
			}
		}

		public void updatePrefab2Data(ViewImageData dt) {
            if (dt != null) {
                GameObject prefab = null;
                Debug.Log("dt.image= " + dt.image);
                // With no clone, one is created only for a non-empty name that loads, placed at
                // this object's world position and reparented under it.
                if (clone == null) {
                    if (!string.IsNullOrEmpty(dt.image)) {
                        prefab = AssetLoad.Load<GameObject>(dt.image);
                        if (prefab != null) {
                            clone = Instantiate(prefab, transform.position, Quaternion.identity);
                            clone.transform.SetParent(this.gameObject.transform);
                        }
                        CDebug.Logx(CDEnum.ADV, "prefab = {0}", prefab);
                    }
                    CDebug.Logx(CDEnum.ADV, "clone = {0}", clone);
                } else {
                    if (string.IsNullOrEmpty(dt.image)) {
                        DestroyImmediate(clone);
                        clone = null;
                    }else{
						// Unity names an instance after its prefab plus "(Clone)", so
						// "fx/rain.prefab" gives "rain(Clone)"; a different name means another
						// prefab was requested. The check relies on the prefab's name matching its
						// file name.
						var pC = System.IO.Path.GetFileNameWithoutExtension(dt.image) + "(Clone)";
						if (pC != clone.name) {
                            // If the replacement does not load, clone still refers to the
                            // destroyed object, which Unity's == reports as null, so the next call
                            // takes the creation branch.
                            DestroyImmediate(clone);
                            prefab = AssetLoad.Load<GameObject>(dt.image);
                            if (prefab != null) {
                                clone = Instantiate(prefab, transform.position, Quaternion.identity);
                                clone.transform.SetParent(this.gameObject.transform);
                            }
                        }
                    }

                }
                // The transform comes straight from dt here, without resolving move data.
                setData2Transform(dt);
            }
        }
		/// <summary>
		/// 移動の状態から自分のやることを決定させる。
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public bool IsMoveData(ViewImageData d) {
            // d.moveData must not be null. A first entry with moveTime 0.5 and easeOutQuad gives
            // true; moveTime 0, shake or punch gives false, and spring counts as move data.
            bool is_get = false;
            if (d.moveData.Count > 0 && d.moveData[0].moveTime > 0 && d.moveData[0].moveMode != (int)typeString.shake && d.moveData[0].moveMode != (int)typeString.punch) {
                is_get = true;
            }
			return is_get;
		}
		/// <summary>
		/// キャラクター情報のキャラクターの移動情報を取得
		/// </summary>
		/// <param name="d">キャラクター情報のデータ</param>
		/// <returns>キャラクターの情報クラス</returns>
		public ViewImageData getMoveData(ViewImageData d) {
			ViewImageData a = null;
			if (IsMoveData(d)) {
				a = d.moveData[0].getAvgViewImageData();
			} else {
				a = d;
			}
			return a;
		}
		/// <summary>
		/// スクリーン座標からスケールを変換する
		/// </summary>
		/// <param name="v">スクリーンの座標</param>
		/// <returns>変換後のスケール</returns>
		public Vector3 GetScaleScreen(Vector3 v) {
			// Divides the world width and height visible at depth v.z by v.x and v.y. If the view
			// spans 12.8 by 7.2 units there and v is (1280, 720, z), the result is (0.01, 0.01,
			// 1).
			Vector3 a = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, v.z)); // ビューポート座標（0～1）からワールド座標に変換
			Vector3 b = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, v.z));
			return new Vector3() {
				x = (b.x - a.x) / v.x,
				y = (b.y - a.y) / v.y,
				z = 1f
			};
		}

        /// <summary>
        /// キャラクターのトランスフォーム情報を設定する
        /// </summary>
        /// <param name="p">キャラクター情報のデータ</param>

        public void setData2Transform(ViewImageData p) {
			// Position and rotation are written as local values.
			Vector3 pTrans = p.transform.position.ToVector3();
			transform.localPosition = pTrans;

			pTrans = p.transform.scale.ToVector3();
			if (_fit) {
				// 2·z·tan(20°) is the height spanned at world depth z by a 40-degree angle, and
				// the width keeps 16:9, so x and y scale come out equal. For z = 10 the height is
				// about 7.28, the width about 12.94, and the scale about (0.0101, 0.0101, 0).
				float pHeight = 2.0f * transform.position.z * Mathf.Tan(20.0f * Mathf.Deg2Rad);
				float pWidth = pHeight * 16.0f / 9.0f;
				transform.localScale = new Vector3(pWidth / 1280f, pHeight / 720f,0f);
			} else
				transform.localScale = pTrans;

			transform.localEulerAngles = p.transform.rotation.ToVector3();
		}
		/// <summary>
		/// ビューのイメージの色情報を設定する
		/// </summary>
		/// <param name="p">ビューのイメージ情報のデータ</param>
		public void setData2Color(ViewImageData p) {
			_spRenderer.color = p.color.ToColor();
            if (m_spriteChild != null) {
                m_spriteChild.color = _spRenderer.color;
            }

        }
        /// <summary>
        /// Same write as setData2Color, but takes a Color directly instead of ViewImageData.
        /// </summary>
        private void OnColorUpdated(Color color) {
            _spRenderer.color = color;
            if (m_spriteChild != null) {
                m_spriteChild.color = _spRenderer.color;
            }
        }

        /// <summary>
        /// 次のファイルに行く際に実行する初期化処理
        /// </summary>
        public void moveInit() {
			// Clears the lock without stopping running tweens, so the next setMoveTween call is
			// accepted.
			toNext = false;
		}

		/// <summary>
		/// 次のファイルに行く際に実行する初期化処理。画像停止処理
		/// </summary>
		public void stopTweenNext() {
			// While toNext is set, the running animation is left alone and only the stored target
			// is dropped.
			if (!toNext) {
				stopTween();
			}
			m_tweenImage = null;
		}

		/// <summary>
		/// 画像の停止処理
		/// </summary>
		public void stopTween() {
			// Kills transform, renderer-color and child-color tweens, then unlocks setMoveTween.
			this.transform.DOKill();
			_spRenderer.DOKill();
			if (m_spriteChild != null) {
				m_spriteChild.DOKill();
			}
			toNext = false;
			m_tweenImage = null;
		}

		/// <summary>
		/// Set from moveData[0].moveNext in setMoveTween. While it is true, setMoveTween returns at
		/// once and stopTweenNext does not stop animations.
		/// </summary>
		public bool toNext;
		ViewImageData m_tweenImage = null;

		/// <summary>
		/// キャラクターの画像移動情報をセットする
		/// </summary>
		/// <param name="f">キャラクター情報のデータ</param>
		public void setMoveTween(ViewImageData f) {
			if (toNext) {
				return;
			} else {
				if (f == null) {
					return;
				}
				// f.moveData must hold at least one entry.
				m_tweenImage = f;
				var d = m_tweenImage.moveData[0];
				toNext = m_tweenImage.moveData[0].moveNext;

				// Spring, shake and punch kill only transform tweens and read their amounts from
				// the move entry's transform; other modes hand f to setPosTween and setColorTween,
				// which tween toward f's own values.
				switch ((typeString)d.moveMode) {
					case typeString.spring:
                        this.transform.DOKill();
						// Shakes use vibrato 10, randomness 90 and fade out, each starting after
						// moveDelay.
						this.transform.DOShakePosition(d.moveTime,d.transform.position.ToVector3(),10,90,false,true).SetDelay(d.moveDelay);
                        this.transform.DOShakeRotation(d.moveTime, d.transform.rotation.ToVector3(),10,90,true).SetDelay(d.moveDelay);
                        this.transform.DOShakeScale(d.moveTime, d.transform.scale.ToVector3(),10,90,true).SetDelay(d.moveDelay);
                        break;
					case typeString.shake:
                        this.transform.DOKill();
                        Vector3 v = d.transform.position.ToVector3();
                        Vector3 v2 = this.transform.position;
                        List<Vector3> p = new List<Vector3>();
                        // Builds 30 random offsets within ±v.x and ±v.y around the current world
                        // position. An offset within 0.05 of the previous one is replaced by -1.5
                        // times itself so that consecutive points visibly jump: a previous 0.20
                        // and a new 0.22 gives -0.33.
                        var th = 0.05f;
                        var x0 = 0.0f;
                        var y0 = 0.0f;
                        for (int i=0;i<30;i++) {
                            float x = UnityEngine.Random.Range(-v.x, v.x);
                            float y = UnityEngine.Random.Range(-v.y, v.y);
                            if (x0 - th <= x && x<=x0+th) {
                                x0 = x*1.5f*-1;
                            } else {
                                x0 = x;
                            }
                            if (y0 - th <= y && y <= y0 + th) {
                                y0 = y * 1.5f * -1;
                            } else {
                                y0 = y;
                            }
                            p.Add(new Vector3(v2.x + x0,v2.y + y0, v2.z));
                        }
                        var time = d.moveTime;
                        // Walks all points in moveTime seconds at constant speed and restarts
                        // forever, with no delay; it ends only when transform tweens are killed.
                        this.transform.DOPath(p.ToArray(),time, PathType.Linear, PathMode.Full3D, 10, null)
                            .SetEase(Ease.Linear)
                            .SetLoops(-1, LoopType.Restart);
                        break;
					case typeString.punch:
                        this.transform.DOKill();
						// Punch position uses vibrato 10 and elasticity 1.
						this.transform.DOPunchPosition(d.transform.position.ToVector3(), d.moveTime, 10, 1, false).SetDelay(d.moveDelay);
                        this.transform.DOPunchRotation(d.transform.rotation.ToVector3(), d.moveTime, 10).SetDelay(d.moveDelay);
                        this.transform.DOPunchScale(d.transform.scale.ToVector3(), d.moveTime, 10).SetDelay(d.moveDelay);
                        break;
					default:
						setPosTween(m_tweenImage);
						setColorTween(m_tweenImage);
						break;
				}
			}
		}



        /// <summary>
        /// キャラクターの画像移動情報をセットする
        /// </summary>
        /// <param name="f">キャラクター情報のデータ</param>
        public void setCamMoveTween(ViewImageData f) {
            // Camera variant: it ignores toNext and never sets it.
            if (f == null) {
                return;
            } else {
                
                m_tweenImage = f;
                var d = m_tweenImage.moveData[0];
				switch ((typeString)d.moveMode) {
					// Same as in setMoveTween, but without the scale tween.
					case typeString.spring:
						this.transform.DOKill();
						this.transform.DOShakePosition(d.moveTime, d.transform.position.ToVector3(), 10, 90, false, true).SetDelay(d.moveDelay);
						this.transform.DOShakeRotation(d.moveTime, d.transform.rotation.ToVector3(), 10, 90, true).SetDelay(d.moveDelay);
						break;
					case typeString.shake:
						this.transform.DOKill();
						Vector3 v = d.transform.position.ToVector3();
						Vector3 v2 = this.transform.position;
						List<Vector3> p = new List<Vector3>();
						var th = 0.05f;
						var x0 = 0.0f;
						var y0 = 0.0f;
						var z0 = 0.0f;
						// 300 points with z offsets too. The path lasts ten times moveTime (0.5
						// gives 5 seconds), plays back and forth forever and uses DOTween's
						// default ease.
						for (int i = 0; i < 300; i++) {
							float x = UnityEngine.Random.Range(-v.x, v.x);
							float y = UnityEngine.Random.Range(-v.y, v.y);
							float z = UnityEngine.Random.Range(-v.z, v.z);
							if (x0 - th <= x && x <= x0 + th) {
								x0 = x * 1.5f * -1;
							} else {
								x0 = x;
							}
							if (y0 - th <= y && y <= y0 + th) {
								y0 = y * 1.5f * -1;
							} else {
								y0 = y;
							}
							if (z0 - th <= z && z <= z0 + th) {
								z0 = z * 1.5f * -1;
							} else {
								z0 = z;
							}
							p.Add(new Vector3(v2.x + x0, v2.y + y0, v2.z + z0));
						}
						var time = 10f * d.moveTime;
						this.transform.DOPath(p.ToArray(), time, PathType.Linear, PathMode.Full3D, 10, null)
							.SetLoops(-1, LoopType.Yoyo);
						break;
					case typeString.punch:
						this.transform.DOKill();
						this.transform.DOPunchPosition(d.transform.position.ToVector3(), d.moveTime, 10, 1, false).SetDelay(d.moveDelay);
						this.transform.DOPunchRotation(d.transform.rotation.ToVector3(), d.moveTime, 10).SetDelay(d.moveDelay);
						break;
					default:
						// Only the transform is tweened here; there is no color tween.
						setPosTween(m_tweenImage);
						break;
				}
            }
        }
        /// <summary>
        /// キャラクターの画像移動（位置系）情報をセットする
        /// </summary>
        /// <param name="f">キャラクター情報のデータ</param>
        public void setPosTween(ViewImageData f) {
            if (f == null) {
                return;
            } else {
                var d = f.moveData[0];
                // Returns without killing anything, so tweens started by setMoveTween for these
                // modes keep running.
                switch ((typeString)d.moveMode) {
					case typeString.spring:
					case typeString.shake:
					case typeString.punch:
						break;

					default:
						// Other modes kill transform tweens first so old and new tweens do not
						// compete; a moveLoop other than 0, 1 or 2 leaves the transform still
						// after the kill.
						this.transform.DOKill();
						switch (d.moveLoop) {
							case (int)loopString.none:

								// Position (local), rotation and scale each tween to f's transform
								// over moveTime after moveDelay, with ease typeStrings[moveMode];
								// a moveMode that reaches here outside 0–31 throws on that index.
								transform.DOLocalMove(f.transform.position.ToVector3(), d.moveTime, false)
								.SetDelay(d.moveDelay)
								.SetEase(typeStrings[d.moveMode])
								.SetLoops(0);

								transform.DORotate(f.transform.rotation.ToVector3(), d.moveTime)
								.SetDelay(d.moveDelay)
								.SetEase(typeStrings[d.moveMode])
								.SetLoops(0);

								transform.DOScale(f.transform.scale.ToVector3(), d.moveTime)
								.SetDelay(d.moveDelay)
								.SetEase(typeStrings[d.moveMode])
								.SetLoops(0);
								break;

							// Infinite loops that jump back to the start value each cycle.
							case (int)loopString.loop:

								transform.DOLocalMove(f.transform.position.ToVector3(), d.moveTime)
								.SetDelay(d.moveDelay)
								.SetEase(typeStrings[d.moveMode])
								.SetLoops(-1, LoopType.Restart);

								transform.DORotate(f.transform.rotation.ToVector3(), d.moveTime)
								.SetDelay(d.moveDelay)
								.SetEase(typeStrings[d.moveMode])
								.SetLoops(-1, LoopType.Restart);

								transform.DOScale(f.transform.scale.ToVector3(), d.moveTime)
								.SetDelay(d.moveDelay)
								.SetEase(typeStrings[d.moveMode])
								.SetLoops(-1, LoopType.Restart);
								break;

							// Infinite loops that alternate forward and backward.
							case (int)loopString.pingPong:

								transform.DOLocalMove(f.transform.position.ToVector3(), d.moveTime)
								.SetDelay(d.moveDelay)
								.SetEase(typeStrings[d.moveMode])
								.SetLoops(-1, LoopType.Yoyo);

								transform.DORotate(f.transform.rotation.ToVector3(), d.moveTime)
								.SetDelay(d.moveDelay)
								.SetEase(typeStrings[d.moveMode])
								.SetLoops(-1, LoopType.Yoyo);

								transform.DOScale(f.transform.scale.ToVector3(), d.moveTime)
								.SetDelay(d.moveDelay)
								.SetEase(typeStrings[d.moveMode])
								.SetLoops(-1, LoopType.Yoyo);
								break;
						}
						break;
				}
			}
		}

		/// <summary>
		/// キャラクターの画像移動（カラー系）情報をセットする
		/// </summary>
		/// <param name="f">キャラクター情報のデータ</param>
		public void setColorTween(ViewImageData f) {
			if (f == null) {
				return;
			} else {
				var d = f.moveData[0];
				switch ((typeString)d.moveMode) {
					default:
						// Only color tweens on the renderer are killed; transform tweens keep
						// running.
						_spRenderer.DOKill();
						// Snaps to the move entry's color, then fades linearly to f's color; the
						// child renderer repeats the same fade.
						_spRenderer.color = d.color.ToColor();

						_spRenderer.DOColor(f.color.ToColor(), d.moveTime)
							.SetDelay(d.moveDelay)
							.SetEase(Ease.Linear);

						if (m_spriteChild != null) {
							m_spriteChild.color = d.color.ToColor();

							m_spriteChild.DOColor(f.color.ToColor(), d.moveTime)
							.SetDelay(d.moveDelay)
							.SetEase(Ease.Linear);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Indexed by moveMode. Entry 22 sits at spring's position and is never read, because
		/// setPosTween skips spring; entries 23 to 31 line up with easeInBounce through
		/// easeInOutElastic, and shake and punch have no entry.
		/// </summary>
		private List<Ease> typeStrings = new List<Ease>(){
			 Ease.InQuad
			,Ease.OutQuad
			,Ease.InOutQuad

			,Ease.InCubic
			,Ease.OutCubic
			,Ease.InOutCubic
			,Ease.InQuart
			,Ease.OutQuart
			,Ease.InOutQuart
			,Ease.InQuint
			,Ease.OutQuint
			,Ease.InOutQuint
			,Ease.InSine
			,Ease.OutSine
			,Ease.InOutSine
			,Ease.InExpo
			,Ease.OutExpo
			,Ease.InOutExpo
			,Ease.InCirc
			,Ease.OutCirc
			,Ease.InOutCirc
			,Ease.Linear
			,Ease.OutBounce
			,Ease.InBounce
			,Ease.OutBounce
			,Ease.InOutBounce
			,Ease.InBack
			,Ease.OutBack
			,Ease.InOutBack
			,Ease.InElastic
			,Ease.OutElastic
			,Ease.InOutElastic
		};
    }
}
