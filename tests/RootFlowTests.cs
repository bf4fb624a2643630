using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CoreSystem;
using CoreSystem.RootManager;
using CoreSystem.SoundManager;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    /// <summary>The game's own node events: a flag read from the NCalc expressions of the nodes.</summary>
    [RootManagerEvent]
    public class FlowFlagEvents : RootManagerEvent
    {
        /// <summary>
        /// A flag that was never set reads as 0.
        /// </summary>
        public int Flag(string key) { return _sFlg.GetValue(key, 0); }
    }

    public class RootFlowTests
    {
        [Fact]
        public void FlowWalksTheGraphByTheFlagThroughTheSubroutineAndTheEndToTheTitle()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(RootFlowTests)));
            // Inserted at the front, so the flow data is found ahead of the other folders.
            Resources.Folders.Insert(0, TestData("flow"));
            CopyBundles(TestData("flow/Standalone"));
            // a system locale whose decimal separator is a comma: the node data's "0.5" stays half a second
            var culture = CultureInfo.CurrentCulture;
            // The invariant culture is read-only, so only a clone can take new separators.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            // With '.' as the group separator, a culture-bound parse would read "0.5" as 5. The
            // assertions below only pass if the node data is read without the current culture.
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                Boot.Start();
                // This waits up to 600 frames for the intro's BGM to start, which shows that the
                // intro node has run.
                Host.Step(60 * 10, () => SoundManager5.Instance?.bgm?.Source.isPlaying == true);
                Assert.Equal("rootnode/intro", Boot.CurrentNode);
                Assert.Equal("musicaudio/bgm01", SoundManager5.Instance.bgm.file);
                // check's NCalc expression takes its "yes" exit on this flag; else its first exit, "no", goes to the title
                SystemDataSet.Save.Flg.SetValue("route", 1);
                // The flag is set while the flow is still on intro, so check sees it when its
                // expression is evaluated.
                Host.Step(90, () => Boot.CurrentNode != "rootnode/intro");
                Assert.NotEqual("rootnode/intro", Boot.CurrentNode);
            }
            finally { CultureInfo.CurrentCulture = culture; }
            // The culture has already been restored here, even if an assertion above failed, so
            // later tests run under the machine's own culture.
            Assert.True(Boot.RunToTitle(60 * 60));
            // end names its scene with a scene type the game does not register
            Assert.Equal(new[] {
                "node rootnode.init", "node rootnode.intro", "scene SplashScene", "node rootnode.check", "node rootnode.call",
                "node extra.start", "scene SplashScene", "node extra.ret", "node rootnode.skipped", "node rootnode.toend",
                "node rootnode.end", "scene SplashScene", "node rootnode.totitle", "node rootnode.title", "scene TitleScene" }, Boot.Entered);
            // The subroutine's return has used up its call entry, so nothing is left to return to.
            Assert.Empty(GameDataSaveSet.Instance.rootManagerSaveSet.recallList);

            // a random node whose exit leads to no node stops the flow quietly
            var logged = new List<(string, LogType)>();
            void Log(string m, string s, LogType t) => logged.Add((m, t));
            Application.logMessageReceived += Log;
            try
            {
                RootManager.Instance.GoToNodeGuid("lost", "rootnode");
                Host.Step(30);
                // The count is still 15, the same list as above: the lost node's exit entered
                // neither a node nor a scene.
                Assert.Equal(15, Boot.Entered.Count);
                Assert.DoesNotContain(logged, l => l.Item2 == LogType.Exception);
            }
            finally { Application.logMessageReceived -= Log; }
            // a call with empty parentheses, or none, takes no arguments
            Assert.Null(new FlowFlagEvents().Exec("Flag()"));
            Assert.Null(new FlowFlagEvents().Exec("Flag"));
        }
    }
}
