/*
 * Drives the save and load screens end to end. Start wipes and boots a data folder into node a,
 * whose game scene carries the CoreSystem object with SaveLoadMode and a Launcher screen, and
 * SaveloadScene builds the slot screen that SaveLoadMode opens. Play sets the ADV position and the
 * "route" flag that a save should capture, and SaveTo saves through the screen, confirming with
 * Yes. Every step waits through WaitFor, so it acts only once the expected screen holds the modal
 * input. A scene change is detected by the old Launcher object being destroyed.
 */
using System.IO;
using CoreSystem;
using CoreSystem.Expander;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    public class SaveLoadTests
    {
        static CoreModalControl Modal => CoreModalControl.Instance;
        static GameDataSaveSet.SaveSet Saves => GameDataSaveSet.Instance;
        static SaveLoadMode Mode => GameObject.Find("CoreSystem").GetComponent<SaveLoadMode>();
        /// <summary>
        /// Slot n is the file userdataN.dat under persistentDataPath/SaveDatas; the quick save
        /// writes slot 0, as the quick slot fact checks.
        /// </summary>
        static string SlotFile(int n) => Path.Combine(Application.persistentDataPath, "SaveDatas", "userdata" + n + ".dat");

        /// <summary>Boots into node a: the game scene holds the CoreSystem object (with SaveLoadMode) and the save/load launcher screen.</summary>
        static void Start(string name)
        {
            // Deleting the folder first keeps slot files from an earlier run out of the test, so
            // the "NO DATA" rows and the first QuickLoadCall returning false hold.
            var root = Path.Combine(Path.GetTempPath(), "adv-tests", name);
            if (Directory.Exists(root)) Directory.Delete(root, true);
            Boot.Setup(root);
            Resources.Folders.Insert(0, TestData("saveload")); // the node graph: init, then a and b, both on the game scene
            // The builder runs each time a node on this scene is entered, so every entry makes a
            // fresh Launcher for WaitForNewScene to find.
            SceneManager.RegisterScene("GameScene", () =>
            {
                // SaveLoadMode rides on the CoreSystem object, which is where Mode looks it up by
                // name.
                Boot.CoreSystemObject(false).gameObject.AddComponent<SaveLoadMode>();
                var go = new GameObject("Launcher", typeof(RectTransform));
                go.AddComponent<GraphicRaycaster>();
                go.AddComponent<CreateSaveLoadControl>();
            });
            SceneManager.RegisterScene("SaveloadScene", SaveloadScene);
            // The switch is set before Boot.Start so that the check after the boot shows it was
            // cleared.
            GameDatas.SetDebugSwitch(0, true);
            Boot.Start();
            // The boot has reached node a's scene once the launcher holds the input.
            WaitFor("Launcher");
            Assert.Equal("rootnode/a", Boot.CurrentNode);
            Assert.False(GameDatas.debugSwitch[0]); // GameDatas clears the debug switches when it is made
        }

        /// <summary>The save/load screen as its scene holds it: the info panel, the quick slot and ten slots, the page tabs.</summary>
        static void SaveloadScene()
        {
            var root = new GameObject("SaveloadScene", typeof(RectTransform));
            root.AddComponent<GraphicRaycaster>();
            root.AddComponent<CanvasGroup>();
            // The buttons below are wired to this control's handlers, each passing its index.
            var control = root.AddComponent<SaveLoadControl>();
            Boot.Button(Boot.Child(root, "Panel/InfoBack/Home"));
            // Return closes the window; SaveTo clicks it and then waits for the scene object to go
            // away.
            Boot.Button(Boot.Child(root, "Panel/InfoBack/Return"), 0, control.OnCloseWindow);
            foreach (var t in new[] { "NowPlayTimes", "TitleText" }) Boot.Child(root, "Panel/InfoBack/" + t).AddComponent<TMPro.TextMeshProUGUI>();
            var info = Boot.Child(root, "Panel/InfoBack/Info");
            Values(info, "TextIndex", "TextDate", "TextTime", "TextTitle", "panel/TextMemo", "panel/Stage", "panel/Clear", "panel/Def");
            Boot.Child(info, "panel/SnapImage").AddComponent<RawImage>();
            // The handler's private reference to the control is filled through Host.SetField, as
            // the scene would have serialized it.
            Host.SetField(info.AddComponent<SaveloadInfoHandler>(), "_saveLoadControl", control);
            // Eleven rows, 0 to 10: row 0 is the quick slot and rows 1 to 10 the ten slots. The
            // same loop also makes the page tabs ButtonP0 to ButtonP10.
            for (int i = 0; i < 11; i++)
            {
                var row = Boot.Child(root, "Panel/ListPanel/saveload_" + i);
                Values(row, "TextIndex", "TextTitle", "TextDate", "TextTime", "panel/Stage", "panel/Clear", "panel/Def");
                Boot.Child(row, "NewImage").AddComponent<Image>();
                Boot.Child(row, "RawImage").AddComponent<RawImage>();
                Boot.Button(row, i, control.OnSaveLoad);
                Boot.Button(Boot.Child(row, "DeleteButton"), i, control.OnDeletSaveLoad);
                Host.SetField(row.AddComponent<SaveloadButtonHandler>(), "_saveLoadControl", control);
                Boot.Button(Boot.Child(root, "Panel/ListPanel/Tab/ButtonP" + i), i, control.OnPageMove);
            }
        }

        /// <summary>Within a second, the scene of the node entered replaces the old one; then its launcher gets the input.</summary>
        static void WaitForNewScene(GameObject old)
        {
            // A destroyed Unity object compares equal to null, so old == null means the scene was
            // torn down and built again.
            Host.Step(60, () => old == null);
            Assert.True(old == null, "the scene was not built again within a second");
            WaitFor("Launcher");
        }

        /// <summary>
        /// Reads the text a row shows through its ValueControl; it throws if the row or the part is
        /// missing.
        /// </summary>
        static string Row(int i, string part) => GameObject.Find("SaveloadScene/Panel/ListPanel/saveload_" + i + "/" + part).GetComponent<ValueControl>().text;

        /// <summary>Where the ADV stands and a flag, as the game has set them.</summary>
        static void Play(string file, int index, int flag)
        {
            // These three values are what a later load must bring back.
            Saves.advDataControlUser.filename = file;
            Saves.advDataControlUser.indexNum = index;
            Saves.userControlDataSet.Flg.SetValue("route", flag);
        }

        static void SaveTo(int slot)
        {
            // In save mode, a click on a slot asks for confirmation, which Yes answers.
            SaveLoadMode.OnShow(SaveLoadControl.ModeType.Save);
            WaitFor("SaveloadScene");
            Click("SaveloadScene/Panel/ListPanel/saveload_" + slot);
            Yes();
            // After the save, the slot screen gets the input back before Return is clicked.
            WaitFor("SaveloadScene");
            Click("SaveloadScene/Panel/InfoBack/Return");
            Host.Step(60 * 5, () => GameObject.Find("SaveloadScene") == null);
            WaitFor("Launcher");
        }

        [Fact]
        public void SlotsKeepTheirHeadersAndLoadBackTheNodeThePositionAndTheFlags()
        {
            Start(nameof(SlotsKeepTheirHeadersAndLoadBackTheNodeThePositionAndTheFlags));
            Play("scenario01", 5, 1);
            SaveTo(1);

            // the game moves on to node b, saves there and goes on
            var launcher = GameObject.Find("Launcher");
            // RestorModalGoNode moves the flow on from node a to node b, as the next assertion
            // shows.
            Modal.RestorModalGoNode();
            WaitForNewScene(launcher);
            Assert.Equal("rootnode/b", Boot.CurrentNode);
            Play("scenario02", 3, 2);
            // Chapter 2 is set before saving slot 2 and shows up in that slot's title below.
            Saves.userGameData.chapter = 2;
            SaveTo(2);
            Assert.True(File.Exists(SlotFile(1)) && File.Exists(SlotFile(2)));
            // This state is changed after the last save, so loading slot 1 must replace it.
            Play("scenario02", 8, 3);

            SaveLoadMode.OnShow(SaveLoadControl.ModeType.Load);
            WaitFor("SaveloadScene");
            Assert.Equal(("No. 1", "プロローグ Chapter A"), (Row(1, "TextIndex"), Row(1, "TextTitle")));
            Assert.Equal(("No. 2", "第2章 Chapter B"), (Row(2, "TextIndex"), Row(2, "TextTitle")));
            // The date depends on the clock, so only its format is checked.
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d$", Row(1, "TextDate"));
            Assert.Equal("NO DATA", Row(3, "TextTitle"));
            Assert.NotNull(GameObject.Find("SaveloadScene/Panel/ListPanel/saveload_1/RawImage").GetComponent<RawImage>().texture);

            // an empty slot is not loaded: no confirmation comes
            Click("SaveloadScene/Panel/ListPanel/saveload_3");
            // Ten frames give a dialog time to appear if one were coming.
            Host.Step(10);
            Assert.False(DialogControl.Instance.CheckDialog());

            // delete slot 2 after its confirmation
            Click("SaveloadScene/Panel/ListPanel/saveload_2/DeleteButton");
            Yes();
            WaitFor("SaveloadScene");
            // The file is removed and the row resets to NO DATA while the screen stays open.
            Assert.False(File.Exists(SlotFile(2)));
            Assert.Equal("NO DATA", Row(2, "TextTitle"));

            // load slot 1: back to node a, its scene built again
            launcher = GameObject.Find("Launcher");
            // Clicking a filled slot first shows it in the info panel, before the dialog is
            // answered.
            Click("SaveloadScene/Panel/ListPanel/saveload_1");
            Assert.Equal("プロローグ Chapter A", GameObject.Find("SaveloadScene/Panel/InfoBack/Info/TextTitle").GetComponent<ValueControl>().text); // the info panel shows the slot chosen
            Yes();
            WaitForNewScene(launcher);
            // All four values are slot 1's (scenario01, 5, route 1), not the later play state of
            // scenario02, 8, route 3.
            Assert.Equal(("rootnode/a", "scenario01", 5, 1), (Boot.CurrentNode, Saves.advDataControlUser.filename, Saves.advDataControlUser.indexNum, Saves.userControlDataSet.Flg.GetValue("route", 0)));
            // The load enters node a again and builds its scene, as the last two entries show.
            Assert.Equal(new[] { "node rootnode.a", "scene GameScene" }, Boot.Entered.GetRange(Boot.Entered.Count - 2, 2));
        }

        [Fact]
        public void QuickSlotAndTheKeptStateBringTheGameBack()
        {
            Start(nameof(QuickSlotAndTheKeptStateBringTheGameBack));
            // No slot 0 file exists yet, so the quick load declines and opens no dialog.
            Assert.False(Mode.QuickLoadCall());
            Play("scenario01", 7, 4);
            Mode.QuickSaveCall(true);
            Yes();
            // The file may be written a few frames after the dialog closes, so up to 60 frames are
            // waited.
            Host.Step(60, () => File.Exists(SlotFile(0)));
            Assert.True(File.Exists(SlotFile(0)));
            WaitFor("Launcher");

            Play("scenario03", 1, 5);
            var launcher = GameObject.Find("Launcher");
            // With slot 0 present, the call returns true and asks for confirmation.
            Assert.True(Mode.QuickLoadCall());
            Yes();
            WaitForNewScene(launcher);
            Assert.Equal(("rootnode/a", "scenario01", 7, 4), (Boot.CurrentNode, Saves.advDataControlUser.filename, Saves.advDataControlUser.indexNum, Saves.userControlDataSet.Flg.GetValue("route", 0)));

            // the state kept in memory (UserStorCall) is put back by RecallProcess
            Play("scenario01", 9, 6);
            Mode.UserStorCall();
            Play("scenario04", 2, 7);
            launcher = GameObject.Find("Launcher");
            // No Yes follows: WaitFor("Launcher") would fail if a dialog held the input, so the
            // restore runs without confirmation.
            Mode.UserRestorLoadCall();
            WaitForNewScene(launcher);
            Assert.Equal(("rootnode/a", "scenario01", 9, 6), (Boot.CurrentNode, Saves.advDataControlUser.filename, Saves.advDataControlUser.indexNum, Saves.userControlDataSet.Flg.GetValue("route", 0)));
        }
    }
}
