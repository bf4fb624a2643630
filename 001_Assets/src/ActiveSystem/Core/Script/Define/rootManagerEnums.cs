/*
 * Enums for the kinds of node in the root manager's flow and for its overall run state.
 */
namespace CoreSystem.RootManager
{

    public enum NodeModeTypes : int
    {
        Normal, Init, Start, End, Title, subStart, subEnd, goSub, Goups,toTitle,toEnd,toNode,Blank
    }

    public enum rootStatus
    {
        none,
        Init,
        Title,
        Start,
        Standby,
        End,
        Quit
    }

}
