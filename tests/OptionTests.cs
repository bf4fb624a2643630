/*
 * Tests the option screen from the title through a restart to a reset. StartTitle boots a title
 * scene whose launcher holds CreateOptionControl. OptionScene builds the option hierarchy, with
 * Tab turning a compact spec into sliders and side selectors whose changes all go to the tab's
 * OnSetParam. The test clicks buttons and sets slider values, reads the audio mixer in decibels,
 * and starts again on the same Root to check what was saved. It then resets to the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreSystem;
using CoreSystem.AdvSystem;
using CoreSystem.Expander;
using CoreSystem.SoundManager;
using Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    public class OptionTests
    {
        /// <summary>
        /// One folder for the class, so StartTitle(false) starts again on what the first start
        /// saved.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "adv-tests", nameof(OptionTests));

        /// <summary>Boots to the title scene, which holds the option launcher; clean starts on empty folders, else it is a new start of the player on the same ones.</summary>
        static void StartTitle(bool clean)
        {
            // Only a clean start deletes the folder, recursively; otherwise the saved options are
            // kept.
            if (clean && Directory.Exists(Root)) Directory.Delete(Root, true);
            Boot.Setup(Root);
            SceneManager.RegisterScene("TitleScene", () =>
            {
                Boot.CoreSystemObject(false);
                var go = new GameObject("Launcher", typeof(RectTransform));
                go.AddComponent<GraphicRaycaster>();
                go.AddComponent<CreateOptionControl>();
            });
            SceneManager.RegisterScene("OptionScene", OptionScene);
            Boot.Start();
            Assert.True(Boot.RunToTitle(60 * 30));
            WaitFor("Launcher");
        }

        /// <summary>The option screen as its scene holds it: the tab buttons, the four tabs and their selectors, reset, title and return.</summary>
        static void OptionScene()
        {
            var root = new GameObject("OptionScene", typeof(RectTransform));
            root.AddComponent<GraphicRaycaster>();
            root.AddComponent<CanvasGroup>();
            var control = root.AddComponent<OptionControl>();
            for (int i = 0; i < 4; i++) Boot.Button(Boot.Child(root, "BackPanel/Header/menu" + i), i, control.OnOpenShift);
            Values(root, "BackPanel/Help/HelpText");
            Boot.Button(Boot.Child(root, "BackPanel/ButtonPanels/TitleButton"), 0, control.OnTitleGoback);
            Boot.Button(Boot.Child(root, "BackPanel/ButtonPanels/ResetButton"), 0, control.OnResetSetting);
            Boot.Button(Boot.Child(root, "BackPanel/ButtonPanels/ReturnButton"), 0, e => control.Hide());
            // In a spec, "name:n" sets a slider's maxValue or a side selector's button count, so
            // WindowSize gets buttons b0 to b5 and Qsetting2 gets three; the system tab has no
            // sliders.
            var system = Tab<OptionSystemControl>(root, "OptionSystem", "", "FullScreen WindowSize:6 Qsetting Qsetting2:3");
            // The five confirmation toggles are built here because Tab only makes sliders and
            // sides, and they are wired to the same OnSetParam through the delegate Tab returned.
            var confirmation = Boot.Child(root, "BackPanel/OptionSystem/Confirmation").AddComponent<TextToggleSelector>();
            confirmation.select = new bool[5];
            Host.SetField(confirmation, "_OnChanged", Changed(system));
            Host.SetField(confirmation, "_button", Enumerable.Range(0, 5).Select(i => Boot.Button(Boot.Child(confirmation.gameObject, "b" + i), i, confirmation.OnChanged)).ToArray());
            Tab<OptionAdvControl>(root, "OptionAdv", "TextAuto:10 TextSpeed:20 WindowAlpha",
                "TextSkip TextColor TextSkipSelect TextSkipScene SceneJump SceneSkip SceneHSkip SceneHSkipEx BackVoice viceCut moveAction");
            Boot.Child(root, "BackPanel/OptionAdv/windowImageBak/windowImage").AddComponent<Image>();
            // Six channel sliders plus Voice0 to Voice19, all with the default maxValue of 1.
            Tab<OptionVolumeControl>(root, "OptionVolume", "MasterVolume BgmVolume SystemVolume VoiceVolume VoiceBackVolume FxVolume "
                + string.Join(" ", Enumerable.Range(0, 20).Select(i => "Voice" + i)), "");
            var voice = Boot.Child(root, "BackPanel/OptionVolume/Voice3");
            var setting = ScriptableObject.CreateInstance<OptionSettingAssetSet>();
            // The setter maps ident "Voice3" to the 2 second clip "v003", which the test button
            // then plays through the mixer.
            setting.audiosets = new List<OptionSettingAssetSet.ValueData> { new OptionSettingAssetSet.ValueData { ident = "Voice3", audio = AudioClip.Create("v003", 2f) } };
            Host.SetField(voice.AddComponent<OptionVolumeDataSetter>(), "_datas", setting);
            var play = voice.AddComponent<OptionTestPlay>();
            Host.SetField(play, "m_AudioMaster", SoundManager5.Instance.audioMixer);
            Boot.Button(Boot.Child(voice, "Test"), 0, e => play.testSoundPlay());
            Tab<OptionBattle2Control>(root, "OptionBattle", "WaitSpeed BattleSpeed", "ClickWait AutoType WarCry Particle Cutin Plate VsPanel Collective Script");
        }

        /// <summary>A tab and its selectors ("name" or "name:slider maximum / button count"), whose changes go to the tab's OnSetParam, which it gives back.</summary>
        static UnityAction<string, float> Tab<T>(GameObject root, string name, string sliders, string sides) where T : MonoBehaviour
        {
            var tab = Boot.Child(root, "BackPanel/" + name);
            // The delegate is bound by name to OnSetParam on the added component, so a tab type
            // without a matching method makes CreateDelegate throw.
            var set = (UnityAction<string, float>)Delegate.CreateDelegate(typeof(UnityAction<string, float>), tab.AddComponent<T>(), "OnSetParam");
            // RemoveEmptyEntries makes an empty spec such as "" give no selectors at all.
            foreach (var s in sliders.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var go = Boot.Child(tab, s.Split(':')[0]);
                var slider = go.AddComponent<Slider>();
                // For example, "TextSpeed:20" gives maxValue 20 and "WindowAlpha" gives 1.
                slider.maxValue = s.Contains(':') ? float.Parse(s.Split(':')[1]) : 1f;
                var expander = go.AddComponent<SliderExpander>();
                Host.SetField(expander, "m_ButtonTarget", slider);
                Host.SetField(expander, "m_MLabelTarget", Boot.Child(go, "Label").AddComponent<TMPro.TextMeshProUGUI>());
                var selector = go.AddComponent<SliderSelector>();
                Host.SetField(selector, "_sliderButton", expander);
                Host.SetField(selector, "_OnChanged", Changed(set));
                // Setting Slider.value in a test fires onValueChanged, so the change reaches the
                // selector and then OnSetParam.
                slider.onValueChanged.AddListener(selector.OnChanged);
            }
            foreach (var s in sides.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var go = Boot.Child(tab, s.Split(':')[0]);
                var selector = go.AddComponent<SidesSelector>();
                // A name without a count gets two buttons, b0 and b1.
                int count = s.Contains(':') ? int.Parse(s.Split(':')[1]) : 2;
                Host.SetField(selector, "_buttonSelect", Enumerable.Range(0, count).Select(i => Boot.Button(Boot.Child(go, "b" + i), i, selector.OnSelecter)).ToArray());
                Host.SetField(selector, "_OnChanged", Changed(set));
            }
            return set;
        }

        /// <summary>
        /// Wraps a tab's OnSetParam as the single listener of the event that selectors raise.
        /// </summary>
        static ButtonSelectorEvent Changed(UnityAction<string, float> set)
        {
            var e = new ButtonSelectorEvent();
            e.AddListener(set);
            return e;
        }

        static Slider Slider(string path) => GameObject.Find("OptionScene").transform.Find("BackPanel/" + path).GetComponent<Slider>();

        /// <summary>The mixer's volume of a channel, in dB to a thousandth.</summary>
        static double Mixer(string name)
        {
            // GetFloat's success result is ignored, and rounding to three decimals matches Db's
            // rounding, so the two compare exactly.
            SoundManager5.Instance.audioMixer.GetFloat(name, out var db);
            return Math.Round(db, 3);
        }

        /// <summary>
        /// 40·log10(v) rounded to three decimals: 0.5 gives -12.041, 0.25 gives -24.082 and 0.7
        /// gives -6.196; a volume of 0 would be negative infinity, so the tests compare those
        /// channels to -80.0 directly.
        /// </summary>
        static double Db(float volume) => Math.Round(40 * Math.Log10(volume), 3);

        [Fact]
        public void OptionsAreKeptAppliedAtTheNextStartAndResetToTheDefaults()
        {
            StartTitle(true);
            OptionControl.OnShow();
            WaitFor("OptionScene");
            Click("OptionScene/BackPanel/OptionSystem/Qsetting2/b0"); // 30 fps
            Click("OptionScene/BackPanel/OptionSystem/Confirmation/b0"); // no confirmation of the quick load

            // the volume tab mutes effects and voices while it is open; a volume at 0 is silent
            Click("OptionScene/BackPanel/Header/menu2");
            // While the volume tab is open, the effect and voice channels sit at -80 dB.
            Assert.Equal((-80.0, -80.0), (Mixer("FxVolume"), Mixer("v00Volume")));
            Slider("OptionVolume/BgmVolume").value = 0.5f;
            Slider("OptionVolume/SystemVolume").value = 0f;
            // BgmVolume at 0.5 gives -12.041 dB, and SystemVolume at 0 gives -80 dB, the silent
            // level.
            Assert.Equal((Db(0.5f), -80.0), (Mixer("BgmVolume"), Mixer("SystemVolume")));
            Slider("OptionVolume/Voice3").value = 0.25f;
            Click("OptionScene/BackPanel/OptionVolume/Voice3/Test"); // the test voice of that speaker, at its volume
            var test = SoundManager5.Instance.test.Source;
            // The test voice plays v003 on the TestChild group at Voice3's volume, so 0.25 gives
            // -24.082 dB.
            Assert.Equal((true, "v003", "TestChild", Db(0.25f)), (test.isPlaying, test.clip.name, test.outputAudioMixerGroup.name, Mixer("TestChild")));

            Click("OptionScene/BackPanel/Header/menu1");
            // Leaving the volume tab puts the effect channel back at 0 dB.
            Assert.Equal(0.0, Mixer("FxVolume"));
            Slider("OptionAdv/TextSpeed").value = 5f;
            Click("OptionScene/BackPanel/ButtonPanels/ReturnButton");
            // Waits up to 300 frames for the option scene to go.
            Host.Step(60 * 5, () => GameObject.Find("OptionScene") == null);
            Assert.Null(GameObject.Find("OptionScene"));

            // a new start of the player reads them back: the mixer, the ADV and the frame rate use them
            StartTitle(false);
            Assert.Equal((0.5f, 0f), (SoundManager5.Save.BgmVolume, SoundManager5.Save.SystemVolume));
            Assert.Equal((Db(0.5f), -80.0), (Mixer("BgmVolume"), Mixer("SystemVolume")));
            // The object is inactive, so adding the component does not run its Awake; the
            // assertion is that its options hold the saved text speed of 5.
            var adv = new GameObject("AdvModel");
            adv.SetActive(false);
            Assert.Equal(5f, adv.AddComponent<AdventureDataModel>().options.textSpeeds);
            // 30 fps comes from Qsetting2 b0, and false comes from Confirmation b0, both clicked
            // before the restart.
            Assert.Equal((30, false), (Application.targetFrameRate, OptionSaveSet.Save.defaultOption.quickLoadDialog));

            // reset all, after its confirmation
            OptionControl.OnShow();
            WaitFor("OptionScene");
            Click("OptionScene/BackPanel/ButtonPanels/ResetButton");
            // Yes confirms the reset dialog, and the option scene then shows again.
            Yes();
            WaitFor("OptionScene");
            // The defaults after a reset are BGM volume 0.7, system volume 1, text speed 10 and
            // the quick load dialog on.
            Assert.Equal((0.7f, 1f, 10f, true), (SoundManager5.Save.BgmVolume, SoundManager5.Save.SystemVolume, OptionSaveSet.Save.advOption.textSpeeds, OptionSaveSet.Save.defaultOption.quickLoadDialog));
            Assert.Equal((0.7f, 10f), (Slider("OptionVolume/BgmVolume").value, Slider("OptionAdv/TextSpeed").value));
            // 0.7 gives -6.196 dB, and a system volume of 1 gives 0 dB.
            Assert.Equal((Db(0.7f), 0.0), (Mixer("BgmVolume"), Mixer("SystemVolume")));
        }
    }
}
