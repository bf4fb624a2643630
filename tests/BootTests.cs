using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void GameStarterBootsThroughTheSplashToTheTitleNode()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(BootTests)));
            Boot.Start();
            Assert.True(Boot.RunToTitle(60 * 30));
            Assert.Equal(new[] { "node rootnode.init", "node rootnode.splash", "scene SplashScene", "node rootnode.totitle", "node rootnode.title", "scene TitleScene" },
                Boot.Entered);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SaveDatas", "systemdata.dat")));
        }
    }
}
