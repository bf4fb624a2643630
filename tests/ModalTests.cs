using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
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
    /// <summary>
    /// Classes marked with this attribute are the ones called by method name after SetClassData.
    /// </summary>
    [InformationCutinCallback]
    public class CutinCallbacks
    {
        /// <summary>
        /// Called is static and never reset. The cut-in test's expected 1 holds only if nothing
        /// else in the run calls OnCutinEnd.
        /// </summary>
        public static int Called;
        public void OnCutinEnd() { Called++; }
    }

    public class ModalTests
    {
        /// <summary>Boots to the title scene, which holds the CoreSystem object and a base screen of type T, and waits until that screen has the input.</summary>
        static T StartOn<T>(string name, Action<T> build = null) where T : ControlBase
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", name));
            T screen = null;
            // screen is set inside the scene builder, so it stays null until the title scene has
            // loaded.
            SceneManager.RegisterScene("TitleScene", () =>
            {
                Boot.CoreSystemObject(false);
                var go = new GameObject("Screen", typeof(RectTransform));
                go.AddComponent<GraphicRaycaster>();
                screen = go.AddComponent<T>();
                build?.Invoke(screen);
            });
            Boot.Start();
            Assert.True(Boot.RunToTitle(60 * 30));
            WaitFor("Screen");
            return screen;
        }

        static CoreModalControl Modal => CoreModalControl.Instance;
        /// <summary>
        /// Transform.Find also reaches inactive children, unlike GameObject.Find. The dialog and
        /// help panels are inactive while hidden.
        /// </summary>
        static GameObject Find(string path) => GameObject.Find("CoreSystem").transform.Find(path).gameObject;
        static string Text(string path) => Find(path).GetComponent<TMPro.TextMeshProUGUI>().text;
        static GameObject YesButton => Find("Dialog/Panel/Frame/yesButton");
        static GameObject NoButton => Find("Dialog/Panel/Frame/noButton");

        /// <summary>A prefab registered in Resources: kept out of the scene under an inactive holder, as an asset is.</summary>
        static GameObject Prefab(string path, params string[] children)
        {
            var holder = new GameObject("Prefabs");
            // Components on an inactive object do not get Awake or Update. So the prefab's views
            // stay idle until something instantiates it.
            holder.SetActive(false);
            // The holder survives the scene loads that start-up and the tests go through.
            UnityEngine.Object.DontDestroyOnLoad(holder);
            // The object takes the last segment of the path as its name, so
            // "InformationCutin/cut1" becomes "cut1".
            var go = Boot.Child(holder, Path.GetFileName(path));
            foreach (var c in children) Boot.Child(go, c);
            Resources.Register(path, go);
            return go;
        }

        [Fact]
        public void BeforeAnyModalOpensNoneIsActive()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(BeforeAnyModalOpensNoneIsActive)));
            Boot.Start();
            Assert.True(Boot.RunToTitle(60 * 30));
            Host.Step(10);
            Assert.False(Modal.IsActive("Help"));
        }

        [Fact]
        public void QueuedDialogsShowOneAtATimeAndGiveTheirAnswerToTheCallback()
        {
            StartOn<DialogTestControl>(nameof(QueuedDialogsShowOneAtATimeAndGiveTheirAnswerToTheCallback));
            var answers = new List<string>();
            // The ";" in the text becomes a line break, as the assertion on "Save now?\nReally"
            // shows.
            DialogControl.QueueDialog("Save", "Save now?;Really", b => answers.Add("save " + b), DialogControl.Mode.YesNo);
            DialogControl.QueueDialog("", "", b => answers.Add("done " + b), DialogControl.Mode.Check, false);
            // A dialog given a float takes no click. It gives its callback true by itself.
            DialogControl.QueueDialog("", "Saved", b => answers.Add("info " + b), 0.5f);
            WaitFor("CoreSystem/Dialog");
            Assert.Equal(("Save", "Save now?\nReally"), (Text("Dialog/Panel/Frame/Title"), Text("Dialog/Panel/Frame/Text")));
            Assert.Equal(("はい", "いいえ"), (Text("Dialog/Panel/Frame/yesButton/Text"), Text("Dialog/Panel/Frame/noButton/Text")));

            Click(YesButton);
            // The callback runs within the click, before any frame is stepped.
            Assert.Equal(new[] { "save True" }, answers);
            WaitFor("CoreSystem/Dialog");
            Assert.Equal(("", ""), (Text("Dialog/Panel/Frame/Title"), Text("Dialog/Panel/Frame/Text")));
            Assert.False(YesButton.activeSelf);
            Assert.Equal("決定", Text("Dialog/Panel/Frame/noButton/Text"));

            Click(NoButton);
            Host.Step(20);
            // "info True" is already recorded while the timed dialog's text is still on screen.
            Assert.Equal(new[] { "save True", "done False", "info True" }, answers);
            Assert.Equal("Saved", Text("Dialog/Panel/Frame/Text"));
            Assert.True(Find("Dialog/Panel").activeSelf);
            WaitFor("Screen");
            Host.Step();
            Assert.False(Find("Dialog/Panel").activeSelf);
            Assert.False(Find("Dialog/Panel/Back").activeSelf);
            // CheckDialog is false once the queue is empty and the last panel is hidden.
            Assert.False(DialogControl.Instance.CheckDialog());
        }

        [Fact]
        public void ModeYesShowsOnlyYesAndModeYesNoLockKeepsTheInputLockedAfterYes()
        {
            var screen = StartOn<DialogTestControl>(nameof(ModeYesShowsOnlyYesAndModeYesNoLockKeepsTheInputLockedAfterYes));
            var answers = new List<bool>();
            DialogControl.QueueDialog("", "Go", answers.Add, DialogControl.Mode.Yes);
            WaitFor("CoreSystem/Dialog");
            Assert.Equal((true, false, "はい"), (YesButton.activeSelf, NoButton.activeSelf, Text("Dialog/Panel/Frame/yesButton/Text")));
            Click(YesButton);
            WaitFor("Screen");

            DialogControl.QueueDialog("", "Load?", answers.Add, DialogControl.Mode.YesNoLock);
            WaitFor("CoreSystem/Dialog");
            Assert.Equal((true, true, "Load?"), (YesButton.activeSelf, NoButton.activeSelf, Text("Dialog/Panel/Frame/Text")));
            Click(YesButton);
            Host.Step(30);
            Assert.Equal(new[] { true, true }, answers);
            Assert.True(Modal.IsActive(screen.gameObject));
            Assert.False(Modal.isLockInput);
        }

        [Fact]
        public void EscOpensTheQuitDialogWhoseYesQuitsTheGame()
        {
            StartOn<DialogTestControl>(nameof(EscOpensTheQuitDialogWhoseYesQuitsTheGame));
            // Check mode accepts a null callback.
            DialogControl.QueueDialog("", "", null, DialogControl.Mode.Check);
            WaitFor("CoreSystem/Dialog");
            Click(NoButton);
            WaitFor("Screen");
            Press(KeyCode.Escape);
            WaitFor("CoreSystem/Dialog");
            Assert.Equal("ゲームを終了しますか？", Text("Dialog/Panel/Frame/Text"));
            Assert.Equal(("はい", "いいえ"), (Text("Dialog/Panel/Frame/yesButton/Text"), Text("Dialog/Panel/Frame/noButton/Text")));
            Click(NoButton);
            WaitFor("Screen");
            // Answering No to the quit dialog leaves no quit request.
            Assert.False(Host.QuitRequested);

            Press(KeyCode.Escape);
            WaitFor("CoreSystem/Dialog");
            Click(YesButton);
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void HelpShowsItsTextOverTheScreenAndClosesOnAClick()
        {
            StartOn<CreateHelpControl>(nameof(HelpShowsItsTextOverTheScreenAndClosesOnAClick),
                s => Boot.Button(Boot.Child(s.gameObject, "Test1"), 0, s.Test1));
            // ";" also becomes a line break in help text.
            HelpControl.SetData("Help;Line 2");
            WaitFor("CoreSystem/Help");
            Assert.True(Find("Help/Panel").activeSelf);
            Assert.Equal("Help\nLine 2", Text("Help/Panel/Frame/Text"));
            Press(KeyCode.Mouse0);
            WaitFor("Screen");
            Assert.False(Find("Help/Panel").activeSelf);

            Click("Screen/Test1");
            WaitFor("CoreSystem/Help");
            // Test1 opens help with empty text.
            Assert.Equal("", Text("Help/Panel/Frame/Text"));
        }

        [Fact]
        public void QueuedCutinsShowInTurnFromResourcesAndCallTheEndCallbackOnceAfterTheLast()
        {
            StartOn<DialogTestControl>(nameof(QueuedCutinsShowInTurnFromResourcesAndCallTheEndCallbackOnceAfterTheLast));
            var cut1 = Prefab("InformationCutin/cut1", "Text");
            cut1.transform.Find("Text").gameObject.AddComponent<ValueControl>();
            cut1.AddComponent<InfoCut1View>();
            var cut2 = Prefab("InformationCutin/cut2", "Text", "Image");
            cut2.transform.Find("Text").gameObject.AddComponent<ValueControl>();
            cut2.transform.Find("Image").gameObject.AddComponent<Image>();
            cut2.AddComponent<InfoCut2View>();

            // a cut-in whose prefab is not found is passed over
            InformationCutinControl.QueueInfo(0, "Lost,0.5", "missing");
            InformationCutinControl.QueueInfo(0, "First,0.5", "cut1");
            InformationCutinControl.QueueInfo(0, "Second,0.5", "cut2");
            var queue = GameDataSaveSet.Instance.userControlDataSet.DialogQueue;
            // The entry whose prefab is missing still counts in the queue. It is passed over only
            // when shown.
            Assert.Equal(3, queue.Count);
            int ended = 0;
            InformationCutinControl.Instance.SetDialogId(0, () => ended++);
            var stage = Find("InformationCutin/Stage").transform;
            Host.Step(30, () => stage.Find("cut1") != null);
            Assert.Equal("First", stage.Find("cut1/Text").GetComponent<ValueControl>().text);
            Host.Step(200, () => stage.Find("cut2") != null);
            // cut1 is removed before cut2 appears, so only one cut-in is on the stage at a time.
            Assert.Null(stage.Find("cut1"));
            Assert.Equal("Second", stage.Find("cut2/Text").GetComponent<ValueControl>().text);
            Host.Step(10);
            // The end callback is not called while the last cut-in is still showing.
            Assert.Equal(0, ended);

            WaitFor("Screen");
            Host.Step(10);
            // It runs exactly once, after the screen has the input back.
            Assert.Equal(1, ended);
            Assert.Equal(0, stage.childCount);
            Assert.Empty(queue);

            // callback classes marked with the attribute are called by name
            InformationCutinControl.Instance.SetClassData();
            InformationCutinControl.Instance.InvorkClassFindType("OnCutinEnd");
            Assert.Equal(1, CutinCallbacks.Called);
        }

        [Fact]
        public void AnEndlessWaitEndsWhenSkipped()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(AnEndlessWaitEndsWhenSkipped)));
            int skipped = 0;
            // A duration of -1 never ends by time. Only OnSkip ends it, and OnSkip also calls the
            // skip callback once.
            var wait = new WaitForSecondsSkip(-1, null, () => skipped++);
            Assert.True(wait.keepWaiting);
            wait.OnSkip();
            Assert.Equal((false, 1), (wait.keepWaiting, skipped));
        }

        [Fact]
        public void InformationLogLinesSlideInAndTimeOutInTurnAndClearLogStopsTheRunningTimeOut()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(InformationLogLinesSlideInAndTimeOutInTurnAndClearLogStopsTheRunningTimeOut)));
            var line = Prefab("InformationLine", "Text");
            line.AddComponent<CanvasGroup>();
            Host.SetField(line.AddComponent<InformationLogHandler>(), "m_Text", line.transform.Find("Text").gameObject.AddComponent<Text>());
            InformationLogControl log = null;
            Host.Build(() =>
            {
                log = new GameObject("InformationLog", typeof(RectTransform)).AddComponent<InformationLogControl>();
                Host.SetField(log, "m_LogLine", line);
                Host.SetField(log, "m_LogLines", Boot.Child(log.gameObject, "Lines"));
            });
            // TimeOut is set after the build, so it applies to every line queued below.
            log.TimeOut = 1f;
            var lines = log.transform.Find("Lines");
            Func<string[]> texts = () => lines.Cast<Transform>().Select(t => t.GetComponent<InformationLogHandler>().Data.text).ToArray();
            Func<int, Vector2> at = i => lines.GetChild(i).GetComponent<RectTransform>().anchoredPosition;

            log.QueueDialog("first");
            log.QueueDialog("second");
            Host.Step(30);
            Assert.Equal(new[] { "first", "second" }, texts());
            // Lines stack 24 units apart, so line i sits at y = -24 × (i + 1): -24 for the first
            // and -48 for the second.
            Assert.Equal((new Vector2(-120, -24), new Vector2(-120, -48)), (at(0), at(1)));
            Host.Step(120, () => lines.childCount == 1);
            Assert.Equal(new[] { "second" }, texts());
            // When the first line times out, the second moves up into the first slot at -24.
            Assert.Equal(new Vector2(-120, -24), at(0));

            // the second line's time-out is running when the log is cleared
            Host.Step(60, () => lines.GetChild(0).GetComponent<CanvasGroup>().alpha < 1f);
            log.ClearLog();
            log.QueueDialog("third");
            Host.Step(30);
            Assert.Equal(new[] { "third" }, texts());
            // The third line still times out by itself, so ClearLog left nothing that blocks the
            // next time-out.
            Host.Step(150, () => lines.childCount == 0);
            Assert.Equal(0, lines.childCount);

            // a time-out stopped by ClearCue does not hold back the lines after ClearLog
            log.QueueDialog("fourth");
            Host.Step(150, () => lines.childCount == 1 && lines.GetChild(0).GetComponent<CanvasGroup>().alpha < 1f);
            log.ClearCue();
            log.ClearLog();
            log.QueueDialog("fifth");
            Host.Step(30);
            Assert.Equal(new[] { "fifth" }, texts());
            Host.Step(150, () => lines.childCount == 0);
            Assert.Equal(0, lines.childCount);
        }

        [Fact]
        public void AModalSceneLoadedOnTopTakesTheInputUntilUnloadedAndGoSceneClosesTheStackBeforeTheSceneChange()
        {
            var screen = StartOn<DialogTestControl>(nameof(AModalSceneLoadedOnTopTakesTheInputUntilUnloadedAndGoSceneClosesTheStackBeforeTheSceneChange));
            SceneManager.RegisterScene("OptionScene", () =>
            {
                var go = new GameObject("OptionScene", typeof(RectTransform));
                go.AddComponent<GraphicRaycaster>();
                go.AddComponent<DialogTestControl>();
            });
            SceneManager.RegisterScene("NextScene", () => new GameObject("Next"));
            Modal.LoadScene("OptionScene");
            Host.Step(60, () => GameObject.Find("OptionScene") != null && Modal.IsActiveInput(GameObject.Find("OptionScene")));
            var option = GameObject.Find("OptionScene");
            Assert.True(Modal.IsActiveInput(option));
            // The stack lists the topmost first: the loaded scene, then the screen below it.
            Assert.Equal(new[] { option, screen.gameObject }, Modal.modalStack);

            Modal.RestorModalUnloadScene(option, "OptionScene");
            WaitFor("Screen");
            Host.Step(10);
            Assert.False(SceneManager.GetSceneByName("OptionScene").isLoaded);
            // Unloading also drops the scene's root from the control list.
            Assert.DoesNotContain(option, Modal.controlList);

            Modal.RestorModalGoScene("NextScene");
            Host.Step(60, () => SceneManager.GetActiveScene().name == "NextScene");
            Assert.Equal("NextScene", SceneManager.GetActiveScene().name);
            // The screen is closed before the scene changes, so it no longer shows.
            Assert.False(screen.IsShow);
        }

        class Info : InfoHandlerBase { }

        /// <summary>
        /// Unlike CueViewC, this view calls UpdateCall from its own Update.
        /// </summary>
        class CueView : ViewCueBase { public override void SetInitialize(object obj) { } public override void DrawUpdate() { } void Update() => UpdateCall(); }
        class CueViewC : ViewBaseC { public override void SetInitialize(object obj) { } public override void DrawUpdate() { } public override void OnExecCue(string[] tag) { } }

        [Fact]
        public void AViewsEndCallbackChainsTheNextCuesAndItsWaitsReadTheirSecondsInAnyLocale()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(AViewsEndCallbackChainsTheNextCuesAndItsWaitsReadTheirSecondsInAnyLocale)));
            ViewCueBase a = null; ViewBaseC c = null;
            Screen(s => { a = Add<CueView>(s, "A"); c = Add<CueViewC>(s, "C"); });
            var done = new List<string>();
            // a comma-decimal locale: "0.5" still waits half a second
            var culture = CultureInfo.CurrentCulture;
            // InvariantCulture is read-only, so a clone is changed instead.
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            (comma.NumberFormat.NumberDecimalSeparator, comma.NumberFormat.NumberGroupSeparator) = (",", ".");
            // Under this culture, a culture-dependent parse would read "0.5" as 5, because "." is
            // the group separator. Nothing would then be done after 40 steps.
            CultureInfo.CurrentCulture = comma;
            try
            {
                a.AddCue("wait 0.5");
                a.ExecCue(() => { done.Add("a"); a.AddCue("wait 0.5"); a.ExecCue(() => done.Add("a next")); });
                c.AddCue("waitTime 0.5");
                c.ExecCue(() => { done.Add("c"); c.AddCue("waitTime 0.5"); c.ExecCue(() => done.Add("c next")); });
                // 40 steps at 60 frames a second is about 0.67 seconds, which is past one
                // 0.5-second wait but not two.
                Host.Step(40);
                Assert.Equal(new[] { "a", "c" }, done);
                Host.Step(40);
                Assert.Equal(new[] { "a", "c", "a next", "c next" }, done);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void ClearStackHandsTheReleasedDataToTheReleaseEvent()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(ClearStackHandsTheReleasedDataToTheReleaseEvent)));
            var info = new GameObject("Info").AddComponent<Info>();
            var released = new List<object>();
            var release = new InfoHandlerBase.InfoHandlerBaseStackEvent();
            release.AddListener(released.Add);
            Host.SetField(info, "_releaseEvent", release);
            info.SetDataStack("item");
            info.ClearStack();
            // ClearStack hands the released data to the event before the stack is emptied.
            Assert.Equal(new object[] { "item" }, released);
            Assert.False(info.IsStack);
        }

        public class DebugSet
        {
            /// <summary>
            /// Static, so the switch's state can be checked outside the overlay.
            /// </summary>
            public static bool Muted;
            [CoreDebugEventSet("Mute {0}", true)]
            public bool Mute(DebugSwitchFunction d, bool set) { if (set) Muted = !Muted; return Muted; }
        }

        [Fact]
        public void TheDebugOverlayOfADebugBuildShowsTheFpsAndTheCapturedLogAndRunsItsSwitches()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(TheDebugOverlayOfADebugBuildShowsTheFpsAndTheCapturedLogAndRunsItsSwitches)));
            // The setting is shared, so the finally block turns it off again for later tests.
            CDebug.GetSetting().DebugMenu = true;
            try
            {
                var prefab = Prefab("LoadScreenSPrefab", "Fps", "Panel/Log", "Panel/Back", "Panel/Button0/Text", "Panel/Button1/Text");
                Func<string, TMPro.TextMeshProUGUI> tmp = p => prefab.transform.Find(p).gameObject.AddComponent<TMPro.TextMeshProUGUI>();
                var screen = prefab.AddComponent<LoadScreen>();
                Host.SetField(screen, "_panel", prefab.transform.Find("Panel").gameObject);
                Host.SetField(screen, "_backbutton", prefab.transform.Find("Panel/Back").gameObject);
                Host.SetField(screen, "_logtext", tmp("Panel/Log"));
                Host.SetField(screen, "_fpstext", tmp("Fps"));
                Host.SetField(screen, "_buttons", new[] { "Panel/Button0", "Panel/Button1" }.Select(p => prefab.transform.Find(p).gameObject.AddComponent<Button>().gameObject).ToArray());
                Host.SetField(screen, "_buttonstxt", new[] { tmp("Panel/Button0/Text"), tmp("Panel/Button1/Text") });

                Boot.Start();
                var overlay = GameObject.Find("LoadScreen");
                Assert.True(LoadScreen.IsLoaded);
                // The switch is added by hand with the title it should show before any click.
                DebugSwitchFunction.Instance.GetMethodtlist().Add(new DebugSwitchFunction.Methodtlists { Title = "Mute False", Format = "Mute {0}", Name = "Mute", Class = typeof(DebugSet), Method = typeof(DebugSet).GetMethod("Mute"), Switch = true });
                Host.Step(40);
                Assert.Equal("60", overlay.transform.Find("Fps").GetComponent<TMPro.TextMeshProUGUI>().text);
                // The panel stays hidden until SwitchOutShow.
                Assert.False(overlay.transform.Find("Panel").gameObject.activeSelf);

                var ls = overlay.GetComponent<LoadScreen>();
                ls.SwitchOutShow();
                var button = overlay.transform.Find("Panel/Button0");
                // Only one switch is listed, so the second button is hidden.
                Assert.Equal((true, false), (button.gameObject.activeSelf, overlay.transform.Find("Panel/Button1").gameObject.activeSelf));
                Assert.Equal("Mute False", button.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);
                button.GetComponent<Button>().onClick.AddListener(() => ls.OnDebugEvent(0));
                Click(button.gameObject);
                Assert.True(DebugSet.Muted);
                // After the click, the title is rebuilt from the format with the new state.
                Assert.Equal("Mute True", button.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);

                ls.LogOutShow();
                Debug.Log("hello overlay");
                var logText = overlay.transform.Find("Panel/Log").GetComponent<TMPro.TextMeshProUGUI>().text;
                // The captured line starts with a bracketed prefix, so only its end is compared.
                Assert.EndsWith("] hello overlay", logText.Split(Environment.NewLine)[0]);
            }
            finally { CDebug.GetSetting().DebugMenu = false; }
        }
    }
}
