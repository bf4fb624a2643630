/*
 * Lets the root manager call a function by name with an object argument array.
 */
namespace CoreSystem.RootManager
{
    public interface IRootManagerEvent
    {
        object callFunction(string name, object[] arg);
    }

}
