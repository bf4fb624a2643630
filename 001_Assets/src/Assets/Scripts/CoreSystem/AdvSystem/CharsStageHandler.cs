/*
 * ステージ上の人物画像を扱うクラス
 * 
 * for ADV system
 *
 */

using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

namespace CoreSystem.AdvSystem
{
	public class CharsStageHandler : CoreMonoBehaviour
	{
		[SerializeField]
		MoveHandler[] m_Sprites = new MoveHandler[10];
		public MoveHandler[] Sprites { get { return m_Sprites; } }

		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}

		//--------------------+------------------------------

		// 非表示にして初期化する
		public void SetClear()
		{
			//開始時のposition位置を記憶
			for (int i = 0; i < 10; i++)
			{
				// moveInit runs before the transform is reset to identity. setClearSprite skips a
				// null child.
				m_Sprites[i].moveInit();
				setClearSprite(m_Sprites[i]);
				setClearSprite(m_Sprites[i].moveChild);
			}
		}

		public void setClearSprite(MoveHandler sp)
		{
			if(sp != null)
			{
				//指定したスプライトの画像を削除
				sp.imageClear();
				
				//指定したスプライトのポジションを初期化
				sp.transform.localPosition = Vector3.zero;
				sp.transform.localScale = Vector3.one;
				sp.transform.localEulerAngles = Vector3.zero;
			}
		}

		// リストに指定された場所と画像を表示する
		public void SetSprite(List<ViewImageData> listobj, bool sk, bool ed)
		{
			// 表示フラグを初期化
			List<bool> update = new List<bool>();
			// One flag per slot. After the pass, every slot that was not listed, or was listed as
			// disabled, has its image cleared. Each g.id must lie in 0 to Length-1. Example: id 2
			// enabled and id 5 disabled keeps slot 2 and clears all other slots, including 5.
			for (int i = 0; i < m_Sprites.Length; i++)
			{
				update.Add(false);
			}
			// リストを走査
			for (int i = 0; i < listobj.Count; i++)
			{
				ViewImageData g = listobj[i];
				if(g != null)
				{
					// データ走査
					int id = g.id;

					if(m_Sprites[id] != null)
					{
						// 表示フラグ
						m_Sprites[id].spriteRenderer.enabled = g.enable;

						if(m_Sprites[id].spriteRenderer.enabled)
						{
							// 表示データ変更
							m_Sprites[id].updateSpriteData(g, ed, true);
							m_Sprites[id].spriteBillboard.enabled = g.bill;
							// With sk true the stored transform and colour are applied directly;
							// otherwise only the sprite data is updated.
							if (sk)
							{
								m_Sprites[id].setData2Transform(g);
								m_Sprites[id].setData2Color(g);
							}
							update[id] = true;
						}
					}
				}
			}
			for (int i = 0; i < update.Count; i++)
			{
				if(!update[i])
				{
					m_Sprites[i].imageClear();
				}
			}
		}

		//--------------------+------------------------------
		
		// リストに指定された場所と画像を表示する
		public void SetSubSprite(List<ViewImageData> listobj, bool sk, bool ed)
		{
			// リストを走査
			for (int i = 0; i < listobj.Count; i++)
			{
				ViewImageData g = listobj[i];
				if(g != null)
				{
					int id = g.id;
					// Unlike SetSprite, slots missing from the list keep their child image. A
					// disabled entry clears only its own child sprite.
					if(m_Sprites[id].spriteChild != null)
					{
						m_Sprites[id].spriteChild.enabled = g.enable;
						if (m_Sprites[id].spriteChild.enabled)
						{
							m_Sprites[id].moveChild.updateSpriteData(g, ed, true);
							if (sk)
							{
								m_Sprites[id].moveChild.setData2Color(g);
							}
						}
						else
						{
							m_Sprites[id].spriteChild.sprite = null;
						}
					}
				}
			}
		}

		//--------------------+------------------------------
		
		// 画面にある人物画像を取得する
		public List<ViewImageData> GetSprite()
		{
			List<ViewImageData> tmpobj = new List<ViewImageData>();
			for (int i = 0; i < 10; i++)
			{
				ViewImageData g = new ViewImageData();
				tmpobj.Add(g);
				// Only each slot's transform is captured; the other ViewImageData fields keep the
				// values the default constructor gives them.
				g.transform = new TransformSerializer(m_Sprites[i].transform);
			}
			return tmpobj;
		}
		
		// 表示用人物画像を取得する
		public List<ViewImageData> GetSubSprite()
		{
			List<ViewImageData> tmpobj = new List<ViewImageData>();
			for (int i = 0; i < 10; i++)
			{
				ViewImageData g = new ViewImageData();
				tmpobj.Add(g);
				g.transform = new TransformSerializer(m_Sprites[i].moveChild.transform);
			}
			return tmpobj;
		}
		
		//--------------------+------------------------------

		public override void ResetControlComponents()
		{
			// Resetting rebinds by calling SetControlComponents, which does nothing here.
			SetControlComponents();
		}

		public override void SetControlComponents()
		{
		}

		//--------------------+------------------------------
	}
}
