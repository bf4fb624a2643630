using System;
using System.IO;
using CoreSystem;
using CoreSystem.Expander;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>What several areas' tests share: the test data, and the player's part on a screen (clicks, keys, waiting for the input).</summary>
    static class TestScreens
    {
        /// <summary>The folder tests/data/area.</summary>
        public static string TestData(string area) => Path.GetFullPath(Path.Combine(Boot.ResourcesFolder, "..", "..", "..", "tests", "data", area));

        /// <summary>Puts a folder of the test data where AssetLoad mounts its asset bundles (a bundle is a folder).</summary>
        public static void CopyBundles(string folder)
        {
            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                // The relative path is kept, so each bundle's folder layout survives the copy.
                // Overwriting lets a rerun replace earlier copies.
                var to = Path.Combine(AssetLoad.StandaloneDataPath(), Path.GetRelativePath(folder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
        }

        /// <summary>A silent 8-bit mono wav of this length (1000 bytes a second).</summary>
        public static void Wav(string path, float seconds)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // At 1000 one-byte samples a second, 2.5 s gives 2500 data bytes.
            int n = (int)(1000 * seconds);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // The RIFF size is 36 + n: "WAVE" (4), the fmt chunk (8 + 16) and the data header
                // (8), plus the samples. Format 1 is PCM, in one channel.
                w.Write("RIFF"u8); w.Write(36 + n); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
                // Sample rate 1000; byte rate 1000 = 1000 × 1 channel × 1 byte; block align 1; 8
                // bits.
                w.Write(1000); w.Write(1000); w.Write((short)1); w.Write((short)8); w.Write("data"u8); w.Write(n); w.Write(new byte[n]);
            }
        }

        /// <summary>A screen's scene, as a player's first start finds it (no saved preferences): the CoreSystem object and a 1280x720 canvas "Screen"
        /// whose parts build places; the frame after it is built has run.</summary>
        public static GameObject Screen(Action<GameObject> build)
        {
            // Clearing the preferences keeps values saved by an earlier test from reaching this
            // screen.
            PlayerPrefs.DeleteAll();
            GameObject screen = null;
            Host.Build(() =>
            {
                Boot.CoreSystemObject(false);
                screen = new GameObject("Screen", typeof(RectTransform));
                screen.AddComponent<Canvas>();
                ((RectTransform)screen.transform).sizeDelta = new Vector2(1280, 720);
                // The centre of the 1280x720 rect sits at (640, 360), so world positions match
                // screen pixels from (0, 0) to (1280, 720). A child left at local (0, 0) is at
                // (640, 360).
                screen.transform.position = new Vector3(640, 360);
                build(screen);
            });
            Host.Step();
            return screen;
        }

        /// <summary>A component added at a path under parent, with its serialized fields filled.</summary>
        public static T Add<T>(GameObject parent, string path, params (string field, object value)[] fields) where T : Component
        {
            var c = Boot.Child(parent, path).AddComponent<T>();
            // Fields are set one by one in the order given, after the component is added.
            foreach (var f in fields) Host.SetField(c, f.field, f.value);
            return c;
        }

        /// <summary>Text fields shown through ValueControl, at each path under parent.</summary>
        public static void Values(GameObject parent, params string[] paths)
        {
            foreach (var p in paths)
            {
                var go = Boot.Child(parent, p);
                Host.SetField(go.AddComponent<ValueControl>(), "m_TextTarget", go.AddComponent<TMPro.TextMeshProUGUI>());
            }
        }

        /// <summary>A left click on the object, as the event system sends it.</summary>
        public static void Click(GameObject go) => ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        public static void Click(string path) => Click(GameObject.Find(path));

        /// <summary>Presses a key for one frame, then lets go.</summary>
        public static void Press(KeyCode key)
        {
            // The key is held for exactly one frame, so a control reading it sees a single press.
            Input.SetKey(key, true);
            Host.Step();
            Input.SetKey(key, false);
        }

        /// <summary>Runs frames until the object at path is the active modal with the input.</summary>
        public static void WaitFor(string path)
        {
            // The wait is capped at 1200 frames (20 s) and ends as soon as the object holds the
            // input.
            Host.Step(60 * 20, () => GameObject.Find(path) != null && CoreModalControl.Instance.IsActiveInput(GameObject.Find(path)));
            // The path is looked up again because the object may be gone. The message names the
            // path that never got the input.
            Assert.True(GameObject.Find(path) != null && CoreModalControl.Instance.IsActiveInput(GameObject.Find(path)), path + " has no input");
        }

        /// <summary>Answers the confirmation dialog with its yes button.</summary>
        public static void Yes()
        {
            WaitFor("CoreSystem/Dialog");
            Click("CoreSystem/Dialog/Panel/Frame/yesButton");
        }
    }
}
