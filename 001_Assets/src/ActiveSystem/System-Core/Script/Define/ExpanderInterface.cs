/*
 * Interfaces for the Expander UI layer: triggering button events, receiving set data, drawing list
 * items, paging sliders and list selection. Those that extend IEventSystemHandler can be targeted
 * with Unity's ExecuteEvents.
 */
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{

    public interface ICallButtonEvent :IEventSystemHandler
    {
        void TriggerEvent();
        void ExecuteClick();
        void ExecuteEnter();
        void EventSubmit();
    }

    public interface ISetReceiver
    {
        void OnSetEvent(object data);
    }


    public interface IListExpander : IEventSystemHandler
    {
        void OnSetDrawData(UnityEngine.GameObject g, int n, bool b);
        void OnSetNavigation(System.Collections.Generic.List<UnityEngine.GameObject> g);
    }

    public interface IValuePagesSliderControl
    {
        void OnPageSlider(float f);
    }

    /// <summary>
    /// Has the same signature as the interface above but is a separate type, so an object can
    /// implement both.
    /// </summary>
    public interface IValuePagesSlider2Control
    {
        void OnPageSlider(float f);
    }

    public interface IListBlock
    {
        void OnSelect(ButtonEventData e);
    }

    public interface ISimpleListExpander
    {
        void OnDrawData(object dat, bool en, int no);
    }
}
