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
        public int Flag(string key) { return _sFlg.GetValue(key, 0); }
    }

    public class RootFlowTests
    {
        [Fact]
        public void FlowWalksTheGraphByTheFlagThroughTheSubroutineAndTheEndToTheTitle()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(RootFlowTests)));
            Resources.Folders.Insert(0, TestData("flow"));
            CopyBundles(TestData("flow/Standalone"));
            Boot.Start();
            Host.Step(60 * 10, () => SoundManager5.Instance?.bgm?.Source.isPlaying == true);
            Assert.Equal("rootnode/intro", Boot.CurrentNode);
            Assert.Equal("musicaudio/bgm01", SoundManager5.Instance.bgm.file);
            // check's NCalc expression takes its "yes" exit on this flag; else its first exit, "no", goes to the title
            SystemDataSet.Save.Flg.SetValue("route", 1);
            Assert.True(Boot.RunToTitle(60 * 60));
            Assert.Equal(new[] {
                "node rootnode.init", "node rootnode.intro", "scene SplashScene", "node rootnode.check", "node rootnode.call",
                "node extra.start", "scene SplashScene", "node extra.ret", "node rootnode.skipped", "node rootnode.toend",
                "node rootnode.end", "scene SplashScene", "node rootnode.totitle", "node rootnode.title", "scene TitleScene" }, Boot.Entered);
            Assert.Empty(GameDataSaveSet.Instance.rootManagerSaveSet.recallList);
            // 引数のない呼び出しも読める
            Assert.Null(new FlowFlagEvents().Exec("Flag()"));
            Assert.Null(new FlowFlagEvents().Exec("Flag"));
        }
    }
}
