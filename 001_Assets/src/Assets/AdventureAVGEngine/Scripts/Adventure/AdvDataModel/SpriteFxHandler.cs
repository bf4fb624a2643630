/*
 * Pushes gray, sepia, negative and blur settings from the Inspector into a sprite renderer's
 * material property block, at Start and again whenever SetControlComponents is called.
 */
using UnityEngine;
using CoreSystem.Expander;

// 2D用

namespace CoreSystem.AdvSystem
{
    public class SpriteFxHandler : CoreMonoBehaviour
    {
        [SerializeField]
        bool _grayEnabled;
        [SerializeField]
        bool _sepiaEnabled;
        [SerializeField]
        bool _negaEnabled;
        [SerializeField]
        float _blurEnabled;

        void Awake()
        {
        }
        // Use this for initialization
        void Start()
        {
            SetEffects(spriteRenderer);
        }

        // Update is called once per frame
        void Update()
        {


        }

        public override void SetControlComponents()
        {
            SetEffects(spriteRenderer);
        }


        public void SetEffects(SpriteRenderer sp)
        {
            if (sp != null)
            {
                // Reads the renderer's current block first so other properties on it are kept;
                // booleans become 1 or 0 and the blur value goes to _TexelSize as is. A null
                // renderer is ignored.
                MaterialPropertyBlock block = new MaterialPropertyBlock();
                sp.GetPropertyBlock(block);
                block.SetFloat("_GrayEnabled", _grayEnabled ? 1 : 0);
                block.SetFloat("_SepiaEnabled", _sepiaEnabled ? 1 : 0);
                block.SetFloat("_NegaEnabled", _negaEnabled ? 1 : 0);
                block.SetFloat("_TexelSize", _blurEnabled);
                sp.SetPropertyBlock(block);
            }

        }
    }
}
