// Stand-in for Unity's UnityEngine.KeyCode (not the real engine): the keys the project asks about, with Unity's values.
// Mouse0..Mouse2 stay consecutive because Input maps mouse button n to Mouse0 + n.
namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        E = 101,
        Q = 113,
        KeypadEnter = 271,
        F1 = 282,
        F4 = 285,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
    }
}
