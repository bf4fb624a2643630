using UnityEngine.Events;

namespace CoreSystem.Expander
{
    /// <summary>
    /// セレクターの変更通知（項目名, 値）→ IOptionHandler.OnSetParam
    /// </summary>
    [System.Serializable]
    public class ButtonSelectorEvent : UnityEvent<string, float>
    {
    }
}
