/*
 * Shows a value as a row of block images. Blocks with an index below m_max1 are shown, and the
 * colors mark either every block below the value or, with _swap, only the block at its index.
 */
namespace CoreSystem.Expander
{
    using UnityEngine;
    using UnityEngine.UI;

	//ower用の丸使用数の色変え処理
	[AddComponentMenu("Core/Value/ValueBlockControl")]
	[DisallowMultipleComponent]
	public class ValueBlockControl : ValueControl {

		[SerializeField] Color _enabledColor = Color.white;
        public Color enabledColor { get{ return _enabledColor; } }
        
		[SerializeField] Color _disabledColor = Color.black;
        public Color disabledColor { get{ return _disabledColor; } }
        
		[SerializeField] bool _swap = false;
        public bool swap { get{ return _swap; } }
        
		[SerializeField] UnityEngine.UI.Image [] _blocks;
        public UnityEngine.UI.Image [] blocks { get{ return _blocks; } }
        
		//表示
		override
		public void drawValue() {
			double n = GetClamp(m_value1-aniCount, m_min1, m_max1);
			
			for(int i=0; i<_blocks.Length; i++) {
				if(_blocks[i]!=null) {
					_blocks[i].gameObject.SetActive(i < m_max1);

            		// Example: max 5 and n 3 show blocks 0-4 and color 0-2 enabled, or with _swap
            		// only block 3. A fractional n matches no block in swap mode.
            		if(_swap) _blocks[i].color = ((i == n)?_enabledColor:_disabledColor);
			        else      _blocks[i].color = ((i < n)?_enabledColor:_disabledColor); //変更ブロックをON
				}
			}
		}
		
		//アクティブ切替
		public void SetActive(bool b) {
			// Ignores m_max1; the next drawValue sets visibility from it again.
			for(int i=0; i<_blocks.Length; i++) {
                if(blocks[i]!=null) blocks[i].gameObject.SetActive(b);
			}
		}
	}
}
