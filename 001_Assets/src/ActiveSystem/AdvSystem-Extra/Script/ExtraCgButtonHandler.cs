/*
 * Draws one slot of the extras grid from a ButtonDatas record: its thumbnail or placeholder, its
 * seen count and whether it can be clicked. ExtraEventHandler calls SetData for filled slots and
 * ClearData for unused ones each time it rebuilds a page.
 */
namespace ExtraScene
{
    public class ExtraCgButtonHandler : CoreSystem.CoreMonoBehaviour
    {
        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("this")]
        private CoreSystem.Expander.ButtonExpander _buttons;

        [UnityEngine.SerializeField]
        private UnityEngine.Sprite _empimage;

        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("Image")]
        private UnityEngine.UI.Image _image;

        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("Count")]
        private CoreSystem.Expander.ValueControl _value;

        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("Text")]
        private TMPro.TextMeshProUGUI _text;

        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("this")]
        private CoreSystem.Expander.ExpanderData _expanderData;

        private string _file = "";

        void Start()
        {
        }

        void Update()
        {
        }

        public void SetData(ButtonDatas dat)
        {
            // The debug text is hidden first and shown again only under debug switch 0. A null
            // record changes nothing else, so the slot keeps its earlier state.
            _text.enabled = false;

            if (dat != null)
            {
                this._buttons.buttonIndex = dat.index;
                // Stores the record so click handlers can read it back with Get<ButtonDatas>(), as
                // ExtraControl and ExtraEventHandler do.
                _expanderData.Set(dat);
                _image.enabled = true;
            
                // Locked entries arrive with an empty file, so they get the _empimage placeholder
                // instead of a thumbnail.
                if (!dat.file.IsEmpty())
                {
                    string dfile = "extraimage@{0}".Params(dat.file);
                    this._image.sprite = CoreSystem.AssetLoad.Load<UnityEngine.Sprite>(dfile);
                }
                else
                {
                    this._image.sprite = _empimage;
                }
                this._value.Set(dat.now, dat.max);
                // The count is shown only when something has been seen; the H list sends now as
                // -1, which keeps it hidden.
                this._value.TextTarget.enabled = dat.now > 0;
                this._buttons.SetInteractable(dat.view);

                if (CoreSystem.GameDatas.debugSwitch[0])
                {
                    _text.text = dat.ident + "\n" + dat.view.ToString();
                    _text.enabled = true;
                }

            }
        }

        public void ClearData()
        {
            this._file = "";
            // Image, count and button are hidden or disabled, but the text component keeps its
            // enabled state; only its content is blanked.
            this._image.enabled = false;
            this._value.TextTarget.enabled = false;
            this._buttons.SetInteractable(false);
            _text.text = "";
        }
    }
}
