/*
 * Shared enums for screen sides, easing curve families, and whether easing applies at the start,
 * the end or both.
 */
namespace CoreSystem
{

    public enum PositionSide
    {
        Up,
        Down,
        Left,
        Right
    }

    public enum EasingType
    {
        Step, 
        Linear,
        Sine,
        Quadratic,
        Cubic,
        Quartic,
        Quintic
    }

    public enum EasingMoveType
    {
        EaseIn,
        EaseOut,
        EaseInOut
    }
}
