/*
 * Marks one block in a row of Images as selected by comparing each block index with the inherited
 * m_value1. A match gets the enabled color and every other block gets the disabled color; swap
 * reverses this. Null entries are skipped when coloring.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Value/ValueSelectBlockControl")]
    [DisallowMultipleComponent]
    /** ブロック選択管理
    */
    public class ValueSelectBlockControl : ValueControl
    {
        [SerializeField]
        Color _enabledColor = Color.white;

        [SerializeField]
        Color _disabledColor = Color.gray;

        [SerializeField]
        private bool _swap = false;

        [SerializeField]
        private bool _single = true;

        [SerializeField]
        private Image[] _blocks;

        public Color enabledColor
        {
            get
            {
                return _enabledColor;
            }
        }

        public Color disabledColor
        {
            get
            {
                return _disabledColor;
            }
        }

        public bool swap
        {
            get
            {
                return _swap;
            }
        }

        public bool single
        {
            get
            {
                return _single;
            }
        }

        public Image[] blocks
        {
            get
            {
                return _blocks;
            }
        }

        /// <summary>
        /// With value 2 and four blocks, block 2 is highlighted and the rest are grey. A value
        /// outside 0..Length-1 leaves all blocks disabled-colored, or all enabled-colored when swap
        /// is on.
        /// </summary>
        public override void drawValue()
        {
            if (_blocks != null)
            {
                for(int i = 0; i < _blocks.Length; i++)
                {
                    if(_blocks[i] != null)
                    {
                        if(_swap)
                        {
                            _blocks[i].color = i != m_value1 ? _enabledColor : _disabledColor;
                        }
                        else
                        {
                            _blocks[i].color = i == m_value1 ? _enabledColor : _disabledColor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides every block object together; unlike drawValue, it changes visibility
        /// instead of color.
        /// </summary>
        public void SetActive(bool b)
        {
            for (int i = 0; i < _blocks.Length; i++)
            {
                blocks[i].gameObject.SetActive(b);
            }
        }
    }
}
