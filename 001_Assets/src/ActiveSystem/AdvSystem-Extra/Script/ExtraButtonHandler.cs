/*
 * Switches the extras screen between its category tabs and returns to the title. A tab click turns
 * the button index into an ExtraMode and stores it in the static ExtraControl.Extramode.
 * UpdateButton then disables the tab of the current mode and tells each category handler to show
 * or hide its panel; ExtraControl also calls UpdateButton when the screen opens. Button order must
 * match the ExtraMode order, since the index is used directly as the mode value.
 */
namespace ExtraScene
{
    public class ExtraButtonHandler : CoreSystem.CoreMonoBehaviour
    {
        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("panel/button{0}", 5)]
        private CoreSystem.Expander.ButtonExpander[] _button;

        [UnityEngine.SerializeField]
        private ExtraCgHandler _extraCg;

        [UnityEngine.SerializeField]
        private ExtraBgmHandler _extraBgm;

        [UnityEngine.SerializeField]
        private ExtraAllHandler _extraAll;

        [UnityEngine.SerializeField]
        private ExtraHHandler _extraH;

        void Start()
        {
        }

        void Update()
        {
        }

        /// <summary>
        /// Enum.ToObject does not check the range, so an int with no matching member gives an
        /// unnamed enum value instead of an exception.
        /// </summary>
        public T EnumToObject<T>(int n)
        {
            return (T) System.Enum.ToObject(typeof (T), n);
        }

        public void SetPages(CoreSystem.Expander.ButtonEventData e)
        {
            // The page is reset on every tab click, even when the active tab is clicked again.
            ExtraControl.Page = 0;
            ExtraMode nextpage = this.EnumToObject<ExtraMode>(e.buttonIndex);
            // Clicking the active tab changes nothing more. An index outside the five modes
            // matches no case and leaves the mode as it is, but UpdateButton still runs.
            if(ExtraControl.Extramode != nextpage)
            {
                switch(nextpage)
                {
                    case ExtraMode.CG:
                        ExtraControl.Extramode = ExtraMode.CG;
                        break;
                    case ExtraMode.ALL:
                        ExtraControl.Extramode = ExtraMode.ALL;
                        break;
                    case ExtraMode.H:
                        ExtraControl.Extramode = ExtraMode.H;
                        break;
                    case ExtraMode.BGM:
                        ExtraControl.Extramode = ExtraMode.BGM;
                        break;
                    case ExtraMode.ETC:
                        ExtraControl.Extramode = ExtraMode.ETC;
                        break;
                }
                this.UpdateButton();
            }
        }

        public void UpdateButton()
        {
            for(int i=0; i< this._button.Length; i++)
            {
                // Button i stays clickable unless it is the tab of the current mode; for example,
                // mode H (2) disables button 2.
                this._button[i].SetInteractable(i!= (int)ExtraControl.Extramode);
            }
            // ETC has no handler here, so in that mode all four panels are hidden.
            this._extraCg.OnShowHide(ExtraControl.Extramode == ExtraMode.CG);
            this._extraBgm.OnShowHide(ExtraControl.Extramode == ExtraMode.BGM);
            this._extraAll.OnShowHide(ExtraControl.Extramode == ExtraMode.ALL);
            this._extraH.OnShowHide(ExtraControl.Extramode == ExtraMode.H);
        }

        public void OnReturnTitle(CoreSystem.Expander.ButtonEventData ev)
        {
            // The recollection flag is cleared before the modal stack is restored to the title.
            CoreSystem.GameDataSaveSet.Instance.advDataControlUser.RecollectionMode = false;
            CoreModalControl.Instance.RestorModalGoToTitle();
        }
    }
}
