/*
 * Enums for the story system's play mode, the stage's current activity, and left or right
 * placement.
 */
namespace CoreSystem.AdvSystem
{
    public enum AdvMode : int
    {
        /// <summary>
        /// avg is an alias of normal, so both have the value 0 and compare equal.
        /// </summary>
        normal, locked, simple, master, extra, avg = normal
    }

    public enum AdvStageStatus : int
    {
        start,
        clickWaits,
        execViewTxt,
        execViewSelector,
        execAnimePlay,
        execMovePlay,
        execSoundPlay,
        execTransScene,
        snapScreen,
        sceneSkip,
        clickSkip,
        autoWaits,
        CheckDrawViewData,
        SetViewDataStage
    }

    public enum SpotSide : int
    {
        Left, Right
    }
}
