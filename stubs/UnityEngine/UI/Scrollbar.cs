// Stand-in for Unity's UnityEngine.UI.Scrollbar (not the real engine): a Selectable; the project uses none of the
// scrollbar's own members (value, size, onValueChanged), so none is kept here.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        protected Scrollbar() { }
    }
}
