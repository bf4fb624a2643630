/*
 * Drives the Adv screen end to end in the hosted player. Start boots to the title, registers an
 * AdvViews scene that is built in code, puts the scenario file and index 0 on the shared control,
 * and loads that scene. Each test then runs frames with Host.Step, presses objects with Click, and
 * reads the message window through Line and Choices. The tests check text, stage sprites, sound,
 * choices, backlog, auto and skip modes, and subroutine calls. Two tests build no scene and call
 * the stage handlers and the scene-skip log directly. Each test first calls Boot.Setup on its own
 * temp folder, because state passes through singletons such as GameDataSaveSet, SoundManager5 and
 * CoreModalControl.
 */
using System.IO;
using System.Linq;
using CoreSystem;
using CoreSystem.AdvSystem;
using CoreSystem.Expander;
using CoreSystem.SoundManager;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    public class AdvTests
    {
        [Fact]
        public void ScenarioPlaysLineByLineOnClicksThroughTheChoiceIntoItsBranchAndFile()
        {
            // The test's own name picks its save folder, so data written by another test is not
            // read here.
            Start(nameof(ScenarioPlaysLineByLineOnClicksThroughTheChoiceIntoItsBranchAndFile));
            var text = Window<TextMeshProUGUI>("windowImage/Text");
            // A maxVisibleCharacters above 0 but below the text length means the line is still
            // typing out, so the stage status must still be execViewTxt and not clickWaits.
            Host.Step(600, () => text.maxVisibleCharacters > 0 && text.maxVisibleCharacters < text.text.Length);
            Assert.Equal("はじめまして。", text.text);
            Assert.Equal(AdvStageStatus.execViewTxt, Control.stageStatus);
            // WaitClick runs up to 600 frames and returns false on timeout, so the test fails here
            // and does not hang.
            Assert.True(WaitClick());
            Assert.Equal(("ユウキ", "はじめまして。"), Line());
            // At the first click wait, the opening cut has already set background slot 0,
            // character slot 0 and the bgm.
            Assert.Equal("bg01", Find("BackStageHandler/bg_Sprite0").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("st_hero01", Find("CharsStageHandler/Sprite0").GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("bgm/bgm01", SoundManager5.Instance.bgm.file);
            // With no click and auto off, 300 idle frames must leave the line as it is.
            Host.Step(300);
            Assert.Equal("はじめまして。", Line().Item2);

            // Click holds Mouse0 down for one frame while the page button is pressed, then
            // releases it.
            Click(Page);
            Assert.True(WaitClick());
            Assert.Equal(("ミサキ", "こちらこそ、よろしく。"), Line());
            Click(Page);
            // Choices waits until the select panel shows and the modal stands by, then reads the
            // labels.
            Assert.Equal(new[] { "話す", "帰る" }, Choices());
            // The first choice button must hold keyboard focus as soon as the choices show.
            Assert.Equal(Find("SelectHandler/BackPanel/Panel/selectButton0"), CoreModalControl.Instance.EventSystemTarget.currentSelectedGameObject);
            Click("SelectHandler/BackPanel/Panel/selectButton0");
            Assert.True(WaitClick());
            Assert.Equal(("ユウキ", "少し話そう。"), Line());
            Click(Page);
            // The branch ends in a jump to another file, which the test sees as a new filename on
            // the shared control.
            Assert.True(WaitClick());
            Assert.Equal("adv_test2", Control.filename);
            Assert.Equal(("ミサキ", "また明日。"), Line());

            Click("UiControl/CanvasUIHandler/SystemButton/LogButton");
            // Five frames give the backlog time to fill its list panel.
            Host.Step(5);
            var log = Find("CanvasLogControl3/logObject/ListPanel").GetComponentsInChildren<LogPanelHandler>();
            // The backlog lists the newest line first and prefixes each speaker's name in
            // brackets, so the four lines read in reverse order of play.
            Assert.Equal(new[] { "【ミサキ】また明日。", "【ユウキ】少し話そう。", "【ミサキ】こちらこそ、よろしく。", "【ユウキ】はじめまして。" },
                log.Select(p => p.transform.Find("panel/NameText").GetComponent<TextMeshProUGUI>().text + p.transform.Find("panel/Text").GetComponent<TextMeshProUGUI>().text));
            // Entry 3 is the oldest line. Its voice must replay through SoundManager5.
            log[3].OnPlayVoice();
            Host.Step(2);
            Assert.True(SoundManager5.Instance.IsVoicePlay());

            // closed, then opened again through its own Show
            var logControl = Find("CanvasLogControl3").GetComponent<CanvasLogControl3>();
            // Hide must deactivate logObject. Show must bring back the same four entries, not an
            // empty list.
            logControl.Hide();
            Host.Step(5);
            Assert.False(Find("CanvasLogControl3/logObject").activeSelf);
            logControl.Show();
            Host.Step(5);
            Assert.True(Find("CanvasLogControl3/logObject").activeSelf);
            Assert.Equal(4, Find("CanvasLogControl3/logObject/ListPanel").GetComponentsInChildren<LogPanelHandler>().Length);
        }

        [Fact]
        public void AutoAndSkipAdvanceWithoutClicks()
        {
            // Auto mode is switched on at the first click wait, and no clicks follow.
            Start(nameof(AutoAndSkipAdvanceWithoutClicks));
            var model = Find("AdvPlayer").GetComponent<AdventureDataModel>();
            Assert.True(WaitClick());
            Click("UiControl/CanvasUIHandler/ControlButton/AutoButton");
            Assert.True(WaitClick());
            Assert.True(model.IsAutoMode);
            // Sixty frames are enough for auto to move on to the second line.
            Host.Step(60);
            Assert.Equal("こちらこそ、よろしく。", Line().Item2);
            // Here the auto bar is expected to be about half full, between 0.4 and 0.6.
            Assert.InRange(Find("UiControl/AutoBar").GetComponent<Image>().fillAmount, 0.4f, 0.6f);
            // Auto stops at the choice, so the test still has to pick one.
            Assert.Equal(new[] { "話す", "帰る" }, Choices());
            // The second choice goes straight into the other file, without the branch line the
            // first choice plays.
            Click("SelectHandler/BackPanel/Panel/selectButton1");
            Assert.True(WaitClick());
            Assert.Equal(("adv_test2", "また明日。"), (Control.filename, Line().Item2));

            // 既読だけを飛ばす: 未読の行で止まる
            Click(Skip);
            // Skip halts at the first unread line and turns itself off, so IsSkipMode reads false.
            Assert.True(WaitClick());
            Assert.Equal("じゃあね。", Line().Item2);
            Assert.False(model.IsSkipMode);
            // With skipModeType set, skip also runs through unread lines and goes on until the
            // main loop reaches end.
            OptionSaveSet.Save.advOption.skipModeType = true;
            Click(Skip);
            // Runs up to 600 frames and stops early once the loop status becomes end.
            Host.Step(600, () => model.LoopStatus == AdventureDataModel.MainLoopStatus.end);
            Assert.Equal(AdventureDataModel.MainLoopStatus.end, model.LoopStatus);
            Assert.Equal(("ミサキ", "うん、またね。"), Line());
            // Lines passed by skip are still marked read: index 4 of adv_test2 is in the read log.
            Assert.True(SystemDataSet.Save.advDataControl.GetReadLog("adv_test2", 4));
        }

        [Fact]
        public void StageHandlersApplyWhatTheCutAsks()
        {
            // Only the save folder is set up. Start is not called, so the handlers run without the
            // Adv scene.
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(StageHandlersApplyWhatTheCutAsks)));
            MoveHandler sprite = null;
            // Builds Stage/Sprite0 with a Sub child. The child's SpriteRenderer becomes
            // spriteChild.
            Host.Build(() =>
            {
                sprite = Sprite(new GameObject("Stage", typeof(RectTransform)), "Sprite0");
                sprite.spriteChild = Sprite(sprite.gameObject, "Sub").GetComponent<SpriteRenderer>();
            });
            // 灰色などの効果はインスペクタの切り替えに従う
            var cut = new ViewImageData { image = "bg", enable = true };
            // The same cut is applied twice, first with the gray switch on and then off. The
            // property block must end at 0, so the effect follows the latest switch value.
            Host.SetField(sprite, "_grayEnabled", true);
            sprite.UpdateSpriteDataImage(cut, 0.5f, 0.5f, true, null);
            Host.SetField(sprite, "_grayEnabled", false);
            sprite.UpdateSpriteDataImage(cut, 0.5f, 0.5f, true, null);
            var block = new MaterialPropertyBlock();
            sprite.GetComponent<SpriteRenderer>().GetPropertyBlock(block);
            Assert.Equal(0f, block.GetFloat("_GrayEnabled"));
            // 消えた差分は子の画像だけを消す
            sprite.GetComponent<SpriteRenderer>().sprite = sprite.spriteChild.sprite = UnityEngine.Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
            var chars = sprite.gameObject.AddComponent<CharsStageHandler>();
            Host.SetField(chars, "m_Sprites", new[] { sprite });
            // One empty ViewImageData goes into slot 0. The test expects the child image to be
            // cleared and the main image kept.
            chars.SetSubSprite(new System.Collections.Generic.List<ViewImageData> { new ViewImageData() }, false, true);
            Assert.NotNull(sprite.GetComponent<SpriteRenderer>().sprite);
            Assert.Null(sprite.spriteChild.sprite);
            // 顔画像は呼び出し側が決めた位置と大きさに置く
            var window = sprite.gameObject.AddComponent<WindowHandler>();
            Host.SetField(window, "_FaceSprite", sprite);
            var text = new ViewTextData();
            text.face = new ViewImageData { image = "face" };
            // The face is given position (10, 120, 2) and scale 1.5. The test expects
            // localPosition (20, 120, 1), with x doubled, y kept and z at 1, and the scale copied
            // unchanged.
            text.face.transform.position.Set(10, 120, 2);
            text.face.transform.scale.Set(1.5f, 1.5f, 1);
            window.SetAutoFaceImage(text);
            Assert.Equal((new Vector3(20, 120, 1), new Vector3(1.5f, 1.5f, 1)), (sprite.transform.localPosition, sprite.transform.localScale));
            // 弾む動きは画像でもカメラでも指定の時間で元の位置に戻る
            var punch = new ViewImageData();
            // A punch move of 0.5 seconds that pushes x by 10. The 63 frames that follow outlast
            // it, and the sprite must be back at (20, 120, 1).
            punch.moveData.Add(new ViewImageMoveData { moveMode = (int)MoveHandler.typeString.punch, moveTime = 0.5f });
            punch.moveData[0].transform.position.Set(10, 0, 0);
            sprite.setMoveTween(punch);
            Host.Step(63);
            Assert.Equal(new Vector3(20, 120, 1), sprite.transform.localPosition);
            // The camera tween uses the same data and must also end at the starting position.
            sprite.setCamMoveTween(punch);
            Host.Step(63);
            Assert.Equal(new Vector3(20, 120, 1), sprite.transform.localPosition);
        }

        [Fact]
        public void ASubroutineInAShorterFileReturnsToTheCallersNextLine()
        {
            // Starts on adv_call, which calls adv_sub as a subroutine.
            Start(nameof(ASubroutineInAShorterFileReturnsToTheCallersNextLine), "adv_call");
            Assert.True(WaitClick());
            Click(Page);
            Assert.True(WaitClick());
            Assert.Equal("すぐ戻る。", Line().Item2);
            Click(Page);
            Assert.True(WaitClick());
            // The call has moved the control into adv_sub.
            Assert.Equal(("adv_sub", "寄り道。"), (Control.filename, Line().Item2));
            Click(Page);
            Assert.True(WaitClick());
            // Back in adv_call on the line after the call, even though adv_sub is the shorter
            // file.
            Assert.Equal(("adv_call", "ただいま。"), (Control.filename, Line().Item2));
        }

        [Fact]
        public void SceneSkipDecidesOnEachTagOfTheCut()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(SceneSkipDecidesOnEachTagOfTheCut)));
            var log = new AdvDataControlSystem();
            var options = new AdvOptionDataSet { sceneSkipH = 2 };
            // Given a file and index 0, the check passes on a fresh log. Without them it fails
            // until the tags are saved.
            Assert.True(log.sceneSkipCheck("S_01;H_02;", options, "adv_test1", 0));
            Assert.False(log.sceneSkipCheck("S_01;H_02;", options));
            // The saveTagControl entry is not kept. Only S_01 and H_02 land in scenarioLog, in
            // that order.
            log.sceneSkipSave("saveTagControl;S_01;H_02;", options);
            Assert.True(log.sceneSkipCheck("S_01;H_02;", options));
            Assert.Equal(new[] { "S_01", "H_02" }, log.scenarioLog);
        }

        // ---- the host's part: the AdvViews scene and a click

        static AdvDataControlUser Control => GameDataSaveSet.Instance.advDataControlUser;
        /// <summary>The object at a path under AdvMain, shown or hidden.</summary>
        static GameObject Find(string path) => GameObject.Find("AdvMain").transform.Find(path).gameObject;
        /// <summary>
        /// Paths under AdvMain to the page button, which moves to the next line, and the skip
        /// button.
        /// </summary>
        const string Page = "UiControl/CanvasUIHandler/SystemButton/PageButton", Skip = "UiControl/CanvasUIHandler/ControlButton/SkipButton";
        static T Window<T>(string path) => Find("UiControl/WindowHandler/" + path).GetComponent<T>();
        /// <summary>
        /// Returns (name, text) from the message window.
        /// </summary>
        static (string, string) Line() => (Window<TextMeshProUGUI>("windowImage/NameSize/NameImage/Name").text, Window<TextMeshProUGUI>("windowImage/Text").text);

        /// <summary>Runs frames until the choices stand; their labels.</summary>
        static string[] Choices()
        {
            var select = Find("SelectHandler").GetComponent<CanvasSelectHandler>();
            // Waiting for the modal standby as well as IsShow keeps the read from happening while
            // the panel is still opening.
            Host.Step(600, () => select.IsShow && CoreModalControl.Instance.ModalState == CoreModalControl.State.Standby);
            // Seven select buttons exist, but GetComponentsInChildren skips inactive objects by
            // default, so only the choices on show are returned.
            return Find("SelectHandler/BackPanel/Panel").GetComponentsInChildren<ButtonExpander>().Select(b => b.MLabelTarget.text).ToArray();
        }

        /// <summary>Boots to the title, then enters the ADV screen on the test's scenario as an Adv node does.</summary>
        static void Start(string name, string file = "adv_test1")
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", name));
            // Inserted at index 0 so that the test data folder is searched before the others.
            Resources.Folders.Insert(0, TestData("data")); // the character table
            CopyBundles(TestData("adv"));
            // Registers AdvViews as the builder that runs when the AdvViews scene is loaded.
            SceneManager.RegisterScene("AdvViews", AdvViews);
            Boot.Start();
            // 60 * 30 frames, about thirty seconds at sixty frames a second, for the boot to reach
            // the title.
            Assert.True(Boot.RunToTitle(60 * 30));
            // The file and index are set before the load, so the screen opens on that file's first
            // line.
            Control.filename = file;
            Control.indexNum = 0;
            SceneManager.LoadScene("AdvViews");
            // One frame lets the scene load and its objects start.
            Host.Step();
        }

        /// <summary>Runs frames until the text waits for a click.</summary>
        static bool WaitClick(int frames = 600)
        {
            var model = Find("AdvPlayer").GetComponent<AdventureDataModel>();
            // Both conditions must hold: the stage waits for a click and the model's loop is in
            // standby.
            Host.Step(frames, () => Control.stageStatus == AdvStageStatus.clickWaits && model.LoopStatus == AdventureDataModel.MainLoopStatus.standby);
            return Control.stageStatus == AdvStageStatus.clickWaits;
        }

        /// <summary>A click on the object at a path under AdvMain, with the mouse button down through its frame.</summary>
        static void Click(string path)
        {
            // The mouse button stays down through the clicked frame, because the Adv input may
            // read the mouse as well as the button event.
            Input.SetKey(KeyCode.Mouse0, true);
            TestScreens.Click(Find(path));
            Host.Step();
            Input.SetKey(KeyCode.Mouse0, false);
        }

        /// <summary>
        /// Creates a child holding a SpriteRenderer and a MoveHandler. Stage slots, the face and
        /// the test sprites all use this.
        /// </summary>
        static MoveHandler Sprite(GameObject parent, string path)
        {
            var go = Boot.Child(parent, path);
            go.AddComponent<SpriteRenderer>();
            return go.AddComponent<MoveHandler>();
        }

        /// <summary>
        /// Builds a MaterialHandler whose private _image is a new graphic of type T on the same
        /// object.
        /// </summary>
        static MaterialHandler Material<T>(GameObject parent, string path) where T : MaskableGraphic
        {
            var h = Add<MaterialHandler>(parent, path);
            Host.SetField(h, "_image", h.gameObject.AddComponent<T>());
            return h;
        }

        /// <summary>The ADV screen's objects, as the AdvViews scene holds them.</summary>
        static void AdvViews()
        {
            // The core system object gets the skip-info text under FrontCanvas.
            var core = Boot.CoreSystemObject(false).gameObject;
            Add<TextMeshProUGUI>(core, "FrontCanvas/SkipImage/TextInfo");
            var face = new GameObject("FaceCamera", typeof(RectTransform));
            // The face camera's private renderer is linked by reflection, as the inspector would
            // link it.
            Host.SetField(face.AddComponent<FaceCameraHandler>(), "_spRenderer", face.AddComponent<SpriteRenderer>());

            var main = new GameObject("AdvMain", typeof(RectTransform));
            // ステージ
            var back = Boot.Child(main, "BackStageHandler");
            // Eight background slots, bg_Sprite0 to bg_Sprite7.
            for (int i = 0; i < 8; i++) Sprite(back, "bg_Sprite" + i);
            back.AddComponent<BackStageHandler>();
            var chars = Boot.Child(main, "CharsStageHandler");
            // Ten character slots, each with a billboard. They are set into m_Sprites in order, so
            // Sprite0 is index 0.
            var sprites = new MoveHandler[10];
            for (int i = 0; i < 10; i++)
            {
                sprites[i] = Sprite(chars, "Sprite" + i);
                sprites[i].gameObject.AddComponent<SpriteBillboard>();
            }
            Host.SetField(chars.AddComponent<CharsStageHandler>(), "m_Sprites", sprites);
            var cam = Boot.Child(main, "MainCameraHandler");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            Sprite(main, "MainCameraHandler");
            var slide = Add<EffectSlide>(cam, "SlideEffect");
            Host.SetField(slide, "parent", slide.gameObject.AddComponent<SpriteRenderer>());
            // Four empty image slots for the slide effect.
            slide.image = new Sprite[4];
            // A fresh profile holding Bloom and AdvEffects settings, handed to MainCameraHandler
            // as _ppv.
            var volume = cam.AddComponent<PostProcessVolume>();
            volume.sharedProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
            volume.sharedProfile.AddSettings<Bloom>();
            volume.sharedProfile.AddSettings<AdvEffects>();
            Host.SetField(cam.AddComponent<MainCameraHandler>(), "_ppv", volume);
            Add<RawImage>(main, "Stage/RawImage");
            Add<RawImage>(main, "Stage/BackRawImage");
            Material<RawImage>(main, "Stage/FrontRawImage");
            Material<Image>(main, "Stage/FadeRawImage");

            // メッセージウィンドウとボタン
            var ui = Boot.Child(main, "UiControl");
            var window = Boot.Child(ui, "WindowHandler");
            window.AddComponent<CanvasGroup>();
            Add<Image>(window, "windowImage");
            Add<Image>(window, "windowImage/NameSize/NameImage");
            Add<TextMeshProUGUI>(window, "windowImage/NameSize/NameImage/Name");
            Add<TextMeshProUGUI>(window, "windowImage/Text");
            Add<Image>(window, "windowImage/MarkImage");
            Add<CanvasGroup>(window, "windowImage/FaceImageAuto");
            window.AddComponent<WindowHandler>();
            Add<RawImage>(ui, "FixEffect");
            Add<Image>(ui, "AutoBar");
            Boot.Child(ui, "WindowOnButton");
            var bar = Boot.Child(ui, "CanvasUIHandler");
            Add<CanvasGroup>(bar, "ControlButton");
            Add<CanvasGroup>(bar, "SystemButton");
            bar.AddComponent<CanvasUIHandler>();
            var system = bar.AddComponent<SystemButtonHandler>();
            var buttons = bar.AddComponent<ControlButtonHandler>();
            // The skip, auto, page and log buttons are wired to their handlers with index 0.
            Boot.Button(Boot.Child(bar, "ControlButton/SkipButton"), 0, buttons.OnSkipMode);
            Boot.Button(Boot.Child(bar, "ControlButton/AutoButton"), 0, buttons.OnAutoMode);
            Boot.Button(Boot.Child(bar, "SystemButton/PageButton"), 0, system.OnClick);
            Boot.Button(Boot.Child(bar, "SystemButton/LogButton"), 0, system.OnLogShow);
            // The remaining buttons exist so lookups by path find them, but they get no handler.
            foreach (var b in new[] { "ControlButton/JumpButton", "SystemButton/SaveButton", "SystemButton/LoadButton", "SystemButton/QSaveButton", "SystemButton/QLoadButton", "SystemButton/WindowOffButton" })
                Boot.Button(Boot.Child(bar, b));
            var uiControl = ui.AddComponent<AdventureUiControl>();

            // 選択肢
            var select = Boot.Child(main, "SelectHandler");
            Add<Image>(select, "BackPanel");
            var selectHandler = select.AddComponent<CanvasSelectHandler>();
            // Seven choice buttons. Index i is passed to OnSelected and a label is added. Each
            // gets a CanvasGroup.
            for (int i = 0; i < 7; i++)
                Boot.Button(Boot.Child(select, "BackPanel/Panel/selectButton" + i), i, selectHandler.OnSelected, label: true).gameObject.AddComponent<CanvasGroup>();

            // バックログ
            var log = Boot.Child(main, "CanvasLogControl3");
            var list = Boot.Child(log, "logObject/ListPanel");
            list.AddComponent<SelectedEventExpander>();
            var lines = list.AddComponent<SimpleListExpander>();
            // LogPanel is the prefab row that the backlog list copies for each line.
            var panel = new GameObject("LogPanel", typeof(RectTransform));
            Add<TextMeshProUGUI>(panel, "panel/NameText");
            Add<TextMeshProUGUI>(panel, "panel/Text");
            Boot.Child(panel, "panel/VoiceImage");
            panel.AddComponent<Button>();
            panel.AddComponent<LogPanelHandler>();
            Host.SetField(lines, "_Prefab", panel);
            // The backlog list counts are set to (1, 4).
            Host.SetField(lines, "_ListCounts", new Vector2(1, 4));
            log.AddComponent<CanvasLogControl3>();

            Boot.Child(main, "AdvPlayer").AddComponent<AdventureDataModel>();
            main.AddComponent<AdventureDataControl>();
            var control = main.AddComponent<AdventureControl>();
            // A fresh AdvImageObject instance is given to AdventureControl.
            Host.SetField(control, "_advImageObject", ScriptableObject.CreateInstance<AdvImageObject>());

            // インスペクタで結ぶもの
            Host.SetField(system, "_control", control);
            Host.SetField(system, "_ui", uiControl);
            Host.SetField(buttons, "_control", control);
        }
    }
}
