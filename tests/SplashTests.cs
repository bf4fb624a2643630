/*
 * Walks the splash part of a test node graph. RegisterScenes gives each splash scene a builder
 * holding the parts its controller reads. For each node, the fact waits for the flow to reach it,
 * checks what is shown or sounding after a set time, gives the click if the node has one, and
 * checks that the flow moves on in time. The order of scenes entered is compared at the end. A
 * second fact checks FrontView's CloseMotionAdd on an added front made of a MaterialHandler over a
 * RawImage.
 */
using System;
using System.IO;
using System.Linq;
using CoreSystem.SoundManager;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    public class SplashTests
    {
        // The host's part: a screen object (with the scene's CoreSystem object when core) and its images.
        static GameObject ScreenObject(string name, bool core = true)
        {
            // Screens made with core carry the CoreSystem object with them; the temp and fader
            // screens are made without it.
            if (core) Boot.CoreSystemObject(false);
            var go = new GameObject(name, typeof(RectTransform));
            go.AddComponent<GraphicRaycaster>();
            return go;
        }
        static T Find<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }
        /// <summary>
        /// True when any AudioSource on the sound manager is playing the named clip.
        /// </summary>
        static bool Sounding(string clip) { return SoundManager5.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip != null && s.clip.name == clip); }
        /// <summary>
        /// The front view counts as open when its cover object is inactive.
        /// </summary>
        static bool FrontOpen() { return !Find<FrontView>("CoreSystem/FrontCanvas").front.gameObject.activeSelf; }

        static void RegisterScenes()
        {
            SceneManager.RegisterScene("SplashTemp", () => { var go = ScreenObject("Temp", false); Add<Image>(go, "Panel"); go.AddComponent<SplashTemp>(); });
            // With a one-second interval, the logo node leaves on its own within the 1.5 s
            // allowed.
            SceneManager.RegisterScene("SplashLogo", () => Host.SetField(ScreenObject("Logo").AddComponent<SplashLogoControl>(), "_intervalTime", 1f));
            // A 30 second interval means the single node leaves in time only because of the click.
            SceneManager.RegisterScene("SplashSingle", () => Host.SetField(ScreenObject("Single").AddComponent<SplashSingleControl>(), "_intervalTime", 30f));
            SceneManager.RegisterScene("SplashImage", () =>
            {
                var go = ScreenObject("Images");
                var c = go.AddComponent<SplashImageControl>();
                Host.SetField(c, "m_Image", new[] { Add<Image>(go, "A"), Add<Image>(go, "B") });
                // After one second the images change, so 1.5 s in, A is hidden and B is shown.
                Host.SetField(c, "m_timeOut", 1f);
                Host.SetField(c, "m_bgm", AudioClip.Create("theme", 10f));
            });
            SceneManager.RegisterScene("SplashFader", () =>
            {
                var go = ScreenObject("Fader", false);
                Add<Image>(go, "Panel");
                var f = go.AddComponent<SplashFader>();
                f.ImageDatas = new[] { new SplashFader.SplashFaderData { Images = Add<Image>(go, "Logo") } };
                f.AudioDatas = AudioClip.Create("bell", 3f);
            });
            SceneManager.RegisterScene("MoviePlay", () => { ScreenObject("Movie").AddComponent<MoviePlayControl>(); new GameObject("Main Camera").AddComponent<Camera>(); });
            SceneManager.RegisterScene("Splash2", () =>
            {
                var go = ScreenObject("Splash2");
                var c = go.AddComponent<SplashControl2>();
                Host.SetField(c, "m_Image", Add<Image>(go, "Back"));
                Host.SetField(c, "m_Logo", Add<Image>(go, "Logo"));
                Host.SetField(c, "m_Warning", Add<Image>(go, "Warning"));
                // The skip button sends its clicks to the controller's OnPointerClick.
                Add<Image>(go, "Skip").gameObject.AddComponent<Button>().onClick.AddListener(c.OnPointerClick);
            });
        }

        [Fact]
        public void EachSplashScreenShowsItsPartsThenHandsOnToTheNextNodeOrTheTitle()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(SplashTests)));
            Resources.Folders.Insert(0, TestData("flow/splash"));
            CopyBundles(TestData("flow/Standalone"));
            RegisterScenes();
            Boot.Start();
            // node, seconds in it, what shows then, the click then (null: none), seconds within which the flow is at the next node
            var screens = new (string node, float at, Func<bool> shown, Action click, float leave)[]
            {
                ("scene", 0.5f, () => Find<RawImage>("Splash/MainImage").texture.name == "logo" && Sounding("chime"), () => Press(KeyCode.Mouse0), 0.5f),
                ("logo", 0.5f, FrontOpen, null, 1.5f),
                ("single", 1f, FrontOpen, () => Press(KeyCode.Mouse0), 1f),
                ("image", 1.5f, () => Find<Image>("Images/A").color.a == 0f && Find<Image>("Images/B").color.a == 1f && Sounding("theme"), null, 3f),
                ("fader", 1.5f, () => Find<Image>("Fader/Logo").color.a == 1f && Sounding("bell"), () => Click("Fader"), 1.5f),
                ("movie", 1f, () => SoundManager5.Instance.videoPlayer.isPlaying && SoundManager5.Instance.videoPlayer.clip.name == "opening", null, 2.5f),
                ("warning", 1.5f, () => Find<Image>("Splash2/Back").color.a == 0f && Find<Image>("Splash2/Logo").transform.localScale.x > 0.9f, () => Click("Splash2/Skip"), 1.5f),
            };
            // Times are multiplied by 60 frames a second: for example, the image node is checked
            // 90 frames in and must leave within 180.
            foreach (var s in screens)
            {
                // The flow has up to five seconds to reach each node.
                Host.Step(60 * 5, () => Boot.CurrentNode == "rootnode/" + s.node);
                Host.Step((int)(s.at * 60));
                Assert.True(s.shown(), s.node);
                s.click?.Invoke();
                // Stepping stops as soon as the flow leaves the node.
                Host.Step((int)(s.leave * 60), () => Boot.CurrentNode != "rootnode/" + s.node);
                Assert.NotEqual("rootnode/" + s.node, Boot.CurrentNode);
            }
            Assert.True(Boot.RunToTitle(60));
            // Substring(6) drops the "scene " prefix of the scene entries.
            Assert.Equal(new[] { "SplashTemp", "SplashScene", "SplashLogo", "SplashSingle", "SplashImage", "SplashFader", "MoviePlay", "Splash2", "TitleScene" },
                Boot.Entered.Where(e => e.StartsWith("scene ")).Select(e => e.Substring(6)));
        }

        [Fact]
        public void FrontViewFadesInAnAddedFrontThatIsARawImage()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(SplashTests) + "Add"));
            FrontView fv = null;
            MaterialHandler m = null;
            Host.Build(() =>
            {
                var go = new GameObject("FrontCanvas", typeof(RectTransform));
                Add<Image>(go, "Front");
                var add = Boot.Child(go, "Add");
                Host.SetField(m = add.AddComponent<MaterialHandler>(), "_image", add.AddComponent<RawImage>());
                // The image starts clear, so the white below comes from the fade-in.
                m.rawimage.color = Color.clear;
                Host.SetField(fv = go.AddComponent<FrontView>(), "_addFront", new[] { add });
            });
            // Fifteen frames (a quarter second) into a 0.5 motion, the color is already white and
            // the material's _Range is part way.
            fv.StartCoroutine(fv.CloseMotionAdd(0, 0.5f));
            Host.Step(15);
            Assert.Equal(Color.white, m.rawimage.color);
            Assert.InRange(m.material.GetFloat("_Range"), 0.1f, 0.9f);
        }
    }
}
