// Stand-in for Unity's UnityEngine.GUIUtility (not the real engine): only the clipboard, kept in process memory.
namespace UnityEngine
{
    public class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }
}
