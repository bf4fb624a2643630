// Stand-in for Unity's UnityEngine.QualitySettings (not the real engine): the current quality level as plain state
// over a fixed list of level names.
using System;

namespace UnityEngine
{
    public static class QualitySettings
    {
        static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int s_Level = s_Names.Length - 1;

        public static int GetQualityLevel() => s_Level;

        // applyExpensiveChanges matters only with a real renderer.
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = Math.Clamp(index, 0, s_Names.Length - 1);
    }
}
