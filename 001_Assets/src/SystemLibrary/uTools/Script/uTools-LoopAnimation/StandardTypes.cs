/*
 * Enums for tween triggers from pointer events, for play direction with explicit -1, 0 and 1
 * values, and for loop style.
 */
namespace uTools
{
    public enum Trigger
    {
        OnPointerEnter,
        OnPointerDown,
        OnPointerClick,
        OnPointerUp,
        OnPointerExit
    }
    public enum PlayDirection
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
    public enum LoopStyle
    {
        Once,
        Loop,
        PingPong,
    }
}
