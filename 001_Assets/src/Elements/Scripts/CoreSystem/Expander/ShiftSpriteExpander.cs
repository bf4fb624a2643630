/*
 * Switches up to three Images together to the n-th sprite of their own sprite arrays. The
 * serialized _select is applied in Awake, and assigning Select applies a new state at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Expander/ShiftSpriteExpander")]
    public class ShiftSpriteExpander : MonoBehaviour
    {
        [SerializeField]
        private Image _image0;

        [SerializeField]
        private Sprite[] _sprite0;

        [SerializeField]
        private Image _image1;

        [SerializeField]
        private Sprite[] _sprite1;

        [SerializeField]
        private Image _image2;

        [SerializeField]
        private Sprite[] _sprite2;

        [SerializeField]
        private int _select = 0;

        public int Select
        {
            set
            {
                _select = value;
                SetButtonState(_select);
            }
            get
            {
                return _select;
            }
        }

        void Awake()
        {
            SetButtonState(_select);
        }

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// _image0 is required, while _image1 and _image2 are optional. n must be a valid index
        /// into the sprite array of every assigned Image.
        /// </summary>
        public void SetButtonState(int n)
        {
            _image0.sprite = _sprite0[n];
            if (_image1 != null)
            {
                _image1.sprite = _sprite1[n];
            }
            if (_image2 != null)
            {
                _image2.sprite = _sprite2[n];
            }
        }
    }
}
