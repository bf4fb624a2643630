/*
 * Tests the extra screen by driving its UI through a booted player. Open gives each test its own
 * data folder and puts the chosen gallery folder first in the resource folders. It writes empty
 * image files and 4 second wav files, registers the tick sound and the two scenes, and boots to
 * the title. It then fills the image, scene and music logs and jumps to the extra node. ExtraScene
 * and Tab build the object paths the screen's handlers look up, and Host.SetField wires their
 * private fields by name. The tests click cells and tabs, step frames with Host.Step, and assert
 * on components found by path under "Extra".
 */
using System.IO;
using System.Linq;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.SoundManager;
using Example;
using ExtraScene;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    public class ExtraTests
    {
        static CoreModalControl Modal => CoreModalControl.Instance;
        /// <summary>
        /// Paths are relative to the "Extra" root, so Find returns null when that object or the
        /// child is missing, and Text then throws.
        /// </summary>
        static GameObject Find(string path) => GameObject.Find("Extra/" + path);
        static string Text(string path) => Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;

        /// <summary>Boots to the title, fills the read logs, and goes from the title to the extra node; returns once the extra screen has the input.
        /// The gallery's entries are those of tests/data/extra/gallery, or the shipped ones when it is null.</summary>
        static void Open(string name, string gallery, bool fullopen = false)
        {
            // The folder is named after the test, so each test starts on its own save data.
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", name));
            Resources.Folders.Insert(0, TestData("extra"));
            // Inserted after "extra", the gallery folder ends up at index 0, ahead of the shared
            // extra data; with null gallery only the shipped folders and "extra" remain.
            if (gallery != null) Resources.Folders.Insert(0, TestData("extra/" + gallery));
            // Each path gets a zero-byte file under the standalone data path, and the directory is
            // created first because WriteAllBytes does not create it.
            foreach (var f in new[] { "extraimage/thcg01.png", "extraimage/thcg03.png", "extraimage/thsc01.png", "extraimage/thbgm01.png", "extraimage/thbgm02.png",
                "mainimage/ev01a/ev01a.png", "mainimage/ev01c/ev01c.png" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(AssetLoad.StandaloneDataPath(), f)));
                File.WriteAllBytes(Path.Combine(AssetLoad.StandaloneDataPath(), f), new byte[0]);
            }
            // bgm03 is written like the others but is never put in the music log, so it is the
            // unheard track the music tests step onto.
            foreach (var bgm in new[] { "bgm01", "bgm02", "bgm03" }) Wav(Path.Combine(AssetLoad.StandaloneDataPath(), "musicaudio", bgm, bgm + ".wav"), 4f);
            // The tick clip registered here is the one the first test expects on SoundManager5's
            // first audio source after a cell is clicked.
            var ui = ScriptableObject.CreateInstance<SoundResources>();
            ui.Tick = AudioClip.Create("tick", 0.2f);
            Resources.Register("SoundResources", ui);
            // Scenes are registered as factories, so fullopen reaches ExtraScene through the
            // closure when the scene is loaded; AdvViews is what recollection mode loads.
            SceneManager.RegisterScene("ExtraScene", () => ExtraScene(fullopen));
            SceneManager.RegisterScene("AdvViews", () => Boot.CoreSystemObject(false));
            Boot.Start();
            Assert.True(Boot.RunToTitle(60 * 30));
            var log = SystemDataSet.Save.advDataControl;
            // The logs are filled after reaching the title and before leaving it, so the extra
            // screen reads these seen entries when it opens.
            foreach (var seen in new[] { "ev01a", "ev01c", "ev03a" }) log.SetImageLog(seen);
            log.SetSceneLog("s01");
            log.SetBgmLog("bgm01");
            log.SetBgmLog("bgm02");
            Modal.RestorModalGoToNode(3, "rootnode");
            // Steps up to 300 frames until the extra screen exists and holds input; the assertion
            // below fails the test if it never did.
            Host.Step(300, () => GameObject.Find("Extra") != null && Modal.IsActiveInput(GameObject.Find("Extra")));
            Assert.True(Modal.IsActiveInput(GameObject.Find("Extra")));
        }

        [Fact]
        public void SeenEntriesOpenTheViewerTheirSceneAndTheirMusicAndTheRestAreLocked()
        {
            Open(nameof(SeenEntriesOpenTheViewerTheirSceneAndTheirMusicAndTheRestAreLocked), "gallery");
            var cells = new[] { 0, 1, 2, 3 }.Select(i => Find("Cg/panel/Select/item" + i)).ToArray();
            // Each cell renders as sprite name, Count value1/max1 and interactable, so a locked
            // cell has an empty name; for example, cell 0 reads thcg01 with 2 of 3.
            Assert.Equal(new[] { "thcg01 2/3 True", " 0/1 False", "thcg03 1/1 True", " 0/0 False" }, cells.Select(c =>
                c.transform.Find("Image").GetComponent<Image>().sprite?.name + " " + c.transform.Find("Count").GetComponent<ValueControl>().value1
                + "/" + c.transform.Find("Count").GetComponent<ValueControl>().max1 + " " + c.GetComponent<ButtonExpander>().interactable));
            // The counts above total 2+0+1+0 = 3 of 3+1+1+0 = 5, which is 60 percent.
            Assert.Equal(60, Find("Cg/panel/Par").GetComponent<ValueControl>().value1);

            // a locked cell does nothing; the viewer shows the seen images of a CG one by one and a right click closes it
            var view = GameObject.Find("ViewCanvas");
            var image = view.transform.Find("Panel/rawImage").GetComponent<RawImage>();
            // The locked cell is clicked first, so the viewer taking input afterwards can only
            // come from cell 0.
            Click(cells[1]);
            Click(cells[0]);
            Host.Step(60, () => Modal.IsActiveInput(view));
            Assert.Equal("ev01a", image.texture.name);
            Assert.Equal("tick", SoundManager5.Instance.audios[0].Source.clip.name);
            Click(view.transform.Find("Panel").gameObject);
            // Clicking the viewer's panel moves to the next seen image, and input is locked while
            // the viewer is shown.
            Host.Step(60, () => image.texture.name == "ev01c" && Modal.isLockInput);
            Assert.Equal("ev01c", image.texture.name);
            // A right click closes the viewer, and input goes back to the extra screen.
            Press(KeyCode.Mouse1);
            Host.Step(60, () => Modal.IsActiveInput(GameObject.Find("Extra")));
            Assert.True(Modal.IsActiveInput(GameObject.Find("Extra")));

            // the music room plays a heard track, follows its position and changes track
            Click(Find("Buttons/panel/button3"));
            Click(Find("Bgm/panel/BgmMode/Track/track0"));
            Host.Step(30);
            var bgm = SoundManager5.Instance.bgm.Source;
            Assert.Equal(("bgm01", "朝", "朝"), (bgm.clip.name, Text("Bgm/panel/BgmMode/TrackText"), Text("Bgm/panel/BgmMode/Pages/PlayTrackText")));
            // The slider holds the fraction played, and the range 0.45/4 to 0.55/4 (0.1125 to
            // 0.1375) is about half a second into the 4 second clip.
            Assert.InRange(Find("Bgm/panel/BgmMode/Pages/TrackSlider").GetComponent<Slider>().value, 0.45f / 4f, 0.55f / 4f);
            var handler = Find("Bgm").GetComponent<ExtraBgmHandler>();
            // BgmTrack(true) steps to the next track, and BgmPlay plays the one stepped to; a
            // single frame is enough for the clip and both texts to change.
            handler.BgmTrack(true);
            handler.BgmPlay();
            Host.Step();
            Assert.Equal(("bgm02", true, "夜", "夜"), (bgm.clip.name, bgm.isPlaying, Text("Bgm/panel/BgmMode/TrackText"), Text("Bgm/panel/BgmMode/Pages/PlayTrackText")));
            // the next track is not heard yet: it is not shown and does not play
            handler.BgmTrack(true);
            handler.BgmPlay();
            Host.Step(30);
            // The clip is still bgm02 and TrackText is empty because bgm03 is not in the music
            // log.
            Assert.Equal(("bgm02", ""), (bgm.clip.name, Text("Bgm/panel/BgmMode/TrackText")));

            // a seen scene starts its node again in recollection mode
            Click(Find("Buttons/panel/button1"));
            // button1 opens the All tab, where only the logged scene's cell is interactable.
            Assert.False(Find("All/panel/Select/item1").GetComponent<ButtonExpander>().interactable);
            Click(Find("All/panel/Select/item0"));
            Host.Step(120, () => SceneManager.GetActiveScene().name == "AdvViews");
            // [^2] is the second to last node entered, the scene's node before any node it goes on
            // to.
            Assert.Equal("node rootnode.scene01", Boot.Entered[^2]);
            Assert.Equal((true, "scenario01"), (GameDataSaveSet.Instance.advDataControlUser.RecollectionMode, GameDataSaveSet.Instance.advDataControlUser.filename));
        }

        [Fact]
        public void FullOpenShowsUnseenEntriesAndAnEmptyMusicRoomAndReturnsToTheTitle()
        {
            // With fullopen the _fullopen field is set on ExtraControl before the screen runs.
            Open(nameof(FullOpenShowsUnseenEntriesAndAnEmptyMusicRoomAndReturnsToTheTitle), "unseen", true);
            Assert.True(Find("Cg/panel/Select/item0").GetComponent<ButtonExpander>().interactable);
            Click(Find("Buttons/panel/button3"));
            // Even with fullopen the music room shows no track text here.
            Assert.Equal("", Text("Bgm/panel/BgmMode/TrackText"));
            Click(Find("Buttons/panel/return"));
            // The return button goes back to the title node within 120 frames.
            Host.Step(120, () => Boot.CurrentNode == "rootnode/title");
            Assert.Equal("rootnode/title", Boot.CurrentNode);
        }

        [Fact]
        public void TheShippedGalleryOpensWithNoEntries()
        {
            // A null gallery leaves only the shipped entries, so nothing is unlocked and the rate
            // is 0.
            Open(nameof(TheShippedGalleryOpensWithNoEntries), null);
            Assert.False(Find("Cg/panel/Select/item0").GetComponent<ButtonExpander>().interactable);
            Assert.Equal(0, Find("Cg/panel/Par").GetComponent<ValueControl>().value1);
            var control = GameObject.Find("BgmControl").GetComponent<ExtraBgmControl>();
            control.OnShow();
            // tracks is -1 when OnShow finds no track to select.
            Assert.Equal(-1, control.tracks);
        }

        [Fact]
        public void TheMusicControlShowsTheTrackSteppedToAndAfterAPausePlaysTheOneChosen()
        {
            Open(nameof(TheMusicControlShowsTheTrackSteppedToAndAfterAPausePlaysTheOneChosen), "gallery");
            foreach (var f in new[] { "bgm01", "bgm02" })
            {
                // These wav files go under "bgm", not the "musicaudio" folder Open writes, and
                // each is mounted as an asset bundle in a coroutine run by SoundManager5.
                Wav(Path.Combine(AssetLoad.StandaloneDataPath(), "bgm", f, f + ".wav"), 4f);
                SoundManager5.Instance.StartCoroutine(AssetLoad.AssetBundleMount("bgm/" + f));
            }
            var control = GameObject.Find("BgmControl").GetComponent<ExtraBgmControl>();
            // The standalone control keeps its texts under "Panel/BgmMode", not under "Pages" as
            // the extra screen's music room does.
            string text(string t) => control.transform.Find("Panel/BgmMode/" + t).GetComponent<TMPro.TextMeshProUGUI>().text;
            control.OnShow();
            control.BgmPlay();
            Host.Step(30);
            control.BgmPause();
            // Stepping while paused changes TrackText right away, before anything plays.
            control.BgmTrack(true);
            Assert.Equal("夜", text("TrackText"));
            // After the pause, BgmPlay starts the track stepped to, not the one paused.
            control.BgmPlay();
            Host.Step(30);
            Assert.Equal(("bgm02", true, "夜"), (SoundManager5.Instance.bgm.Source.clip.name, SoundManager5.Instance.bgm.Source.isPlaying, text("PlayTrackText")));
            // the next track is not heard yet: it is not shown and cannot be played
            control.BgmTrack(true);
            // Stepping past the last heard track gives tracks -1 and an empty TrackText, so
            // nothing is left to play.
            Assert.Equal((-1, ""), (control.tracks, text("TrackText")));
        }

        /// <summary>What the extra scene holds: the CoreSystem object, the extra screen with its tabs, the music control, and the image viewer.</summary>
        static void ExtraScene(bool fullopen)
        {
            Boot.CoreSystemObject(false);
            var go = new GameObject("Extra", typeof(RectTransform));
            go.AddComponent<GraphicRaycaster>();
            var extra = go.AddComponent<ExtraControl>();
            // Host.SetField sets a private field by name, which is how fullopen reaches the
            // screen.
            Host.SetField(extra, "_fullopen", fullopen);
            var tabs = Boot.Child(go, "Buttons").AddComponent<ExtraButtonHandler>();
            // Five tab buttons pass their index 0 to 4 to SetPages, and the return button calls
            // OnReturnTitle.
            for (int i = 0; i < 5; i++) Boot.Button(Boot.Child(tabs.gameObject, "panel/button" + i), i, tabs.SetPages);
            Boot.Button(Boot.Child(tabs.gameObject, "panel/return"), 0, tabs.OnReturnTitle);
            // Cg cells open the image viewer through OnViewShow, while the All and H cells start a
            // scene through OnPlayShow.
            Host.SetField(tabs, "_extraCg", Tab<ExtraCgHandler>(go, "Cg", extra.OnViewShow));
            Host.SetField(tabs, "_extraAll", Tab<ExtraAllHandler>(go, "All", extra.OnPlayShow));
            Host.SetField(tabs, "_extraH", Tab<ExtraHHandler>(go, "H", extra.OnPlayShow));
            var bgm = Boot.Child(go, "Bgm").AddComponent<ExtraBgmHandler>();
            foreach (var t in new[] { "TrackText", "Pages/PlayTrackText" }) Boot.Child(bgm.gameObject, "panel/BgmMode/" + t).AddComponent<TMPro.TextMeshProUGUI>();
            Boot.Child(bgm.gameObject, "panel/BgmMode/Pages/TrackSlider").AddComponent<Slider>();
            Boot.Child(bgm.gameObject, "panel/BgmMode/Images/Image").AddComponent<Image>();
            // 70 track buttons pass their index to SelectTrack; the standalone control's 68
            // buttons below have no click handler.
            for (int i = 0; i < 70; i++) Boot.Button(Boot.Child(bgm.gameObject, "panel/BgmMode/Track/Button_" + i), i, bgm.SelectTrack, label: true);
            foreach (var b in new[] { "PlayButton", "StopButton" }) Boot.Button(Boot.Child(bgm.gameObject, "panel/BgmMode/Pages/" + b));
            Host.SetField(tabs, "_extraBgm", bgm);
            Host.SetField(extra, "_ExtraButton", tabs);

            // The music control is a root object of its own, outside "Extra", which is why the
            // tests find it with GameObject.Find("BgmControl").
            var control = new GameObject("BgmControl", typeof(RectTransform));
            control.AddComponent<ExtraBgmControl>();
            Boot.Child(control, "panel");
            foreach (var t in new[] { "TrackText", "PlayTrackText" }) Boot.Child(control, "Panel/BgmMode/" + t).AddComponent<TMPro.TextMeshProUGUI>();
            Boot.Child(control, "Panel/BgmMode/TrackSlider").AddComponent<Slider>();
            Boot.Child(control, "Panel/BgmMode/Images/Image").AddComponent<Image>();
            for (int i = 0; i < 68; i++) Boot.Button(Boot.Child(control, "Panel/BgmMode/Track/Button_" + i), i, label: true);
            foreach (var b in new[] { "PlayButton", "StopButton" }) Boot.Button(Boot.Child(control, "Panel/BgmMode/Pages/" + b));

            var view = new GameObject("ViewCanvas", typeof(RectTransform));
            view.AddComponent<GraphicRaycaster>();
            foreach (var r in new[] { "Panel/backImage", "Panel/rawImage" }) Boot.Child(view, r).AddComponent<RawImage>();
            // The viewer's Panel is a button that forwards clicks to
            // ImageViewerControl.OnPointerClick, and this is what clicking the panel in the first
            // test triggers.
            Boot.Button(Boot.Child(view, "Panel"), 0, view.AddComponent<ImageViewerControl>().OnPointerClick);
        }

        /// <summary>A tab of 36 cells (each a button with its data, thumbnail, count and text), page buttons, rate and title.</summary>
        static T Tab<T>(GameObject parent, string name, UnityEngine.Events.UnityAction<ButtonEventData> click) where T : Component
        {
            var go = Boot.Child(parent, name);
            var handler = go.AddComponent<T>();
            go.AddComponent<ExtraEventHandler>();
            // Cells are named item0 to item35, and each passes its index to the tab's click
            // handler.
            for (int i = 0; i < 36; i++)
            {
                var cell = Boot.Child(go, "panel/Select/item" + i);
                Boot.Button(cell, i, click);
                cell.AddComponent<ExpanderData>();
                Boot.Child(cell, "Image").AddComponent<Image>();
                Values(cell, "Count");
                Boot.Child(cell, "Text").AddComponent<TMPro.TextMeshProUGUI>();
                cell.AddComponent<ExtraCgButtonHandler>();
            }
            // Twelve page buttons carry an index but no click handler.
            for (int i = 0; i < 12; i++) Boot.Button(Boot.Child(go, "panel/Pages/Button" + i), i);
            // Par is the rate the tests read through ValueControl.value1.
            Boot.Child(go, "panel/Par").AddComponent<ValueControl>();
            Boot.Child(go, "panel/Title").AddComponent<ValueControl>();
            return handler;
        }
    }
}
