/*
 * Boots through the root manager's node flow, from init through splash and totitle to title. It
 * records each node and scene entered in Boot.Entered and expects systemdata.dat to be written
 * under SaveDatas. The test then starts the persistent RootManager again with the same node data
 * and expects only the title node and title scene to be entered again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreSystem;
using CoreSystem.RootManager;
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

            // the persistent RootManager started once more, as the boot starts it: the flow goes on from the node it stands on
            var root = RootManager.Instance;
            // Uses the same node data and default classes as the boot.
            root.StartRootManager(root.ReadData("nodedatas"), new DefaultNodeEventClass(), new DefaultRootClass(), new HashSet<EventClassBase>());
            Host.Step(30);
            // Skip(6) drops the six entries from the first boot, leaving only the restart's
            // entries.
            Assert.Equal(new[] { "node rootnode.title", "scene TitleScene" }, Boot.Entered.Skip(6));
        }
    }
}
