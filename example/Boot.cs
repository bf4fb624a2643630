// The host's part for the boot: what the Unity editor's scenes hold (the CoreSystem object, the splash and title
// scenes), built as objects the stand-in engine wakes, with their serialized fields filled.
using System;
using System.Collections.Generic;
using System.IO;
using CoreSystem;
using CoreSystem.Expander;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Boot
    {
        /// <summary>The scenes and nodes entered, in order.</summary>
        public static readonly List<string> Entered = new List<string>();

        /// <summary>The Resources folder that ships with the scripts.</summary>
        public static string ResourcesFolder
        {
            get
            {
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                {
                    var r = Path.Combine(d.FullName, "001_Assets", "src", "Resources");
                    if (Directory.Exists(r)) return r;
                }
                throw new DirectoryNotFoundException("001_Assets/src/Resources");
            }
        }

        /// <summary>A fresh engine: folders under root, the shipped Resources, the boot's scenes registered.</summary>
        public static void Setup(string root)
        {
            Host.Reset();
            ResetStatics();
            Application.SetRoot(root);
            Resources.Folders.Clear();
            Resources.Folders.Add(ResourcesFolder);
            Entered.Clear();
            Host.Built -= Bind;
            Host.Built += Bind;
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded += OnSceneLoaded;
            Application.logMessageReceived -= OnLog;
            Application.logMessageReceived += OnLog;
            SceneManager.RegisterScene("SplashScene", () => { CoreSystemObject(false); SplashObject(); });
            SceneManager.RegisterScene("TitleScene", () => { CoreSystemObject(false); new GameObject("Title"); });
        }

        static Dictionary<System.Reflection.FieldInfo, object> s_Statics;

        /// <summary>Unity loads the scripts afresh on each start of the player: their static fields go back to the values they had at first load.</summary>
        static void ResetStatics()
        {
            if (s_Statics == null)
            {
                s_Statics = new Dictionary<System.Reflection.FieldInfo, object>();
                foreach (var t in typeof(GameStarter).Assembly.GetTypes())
                {
                    if (t.ContainsGenericParameters) continue;
                    foreach (var f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) s_Statics[f] = f.GetValue(null);
                }
            }
            else foreach (var p in s_Statics)
                {
                    // the last run's objects go with it: their finalizers (~GameDatas) must not touch the new run's statics
                    var last = p.Key.GetValue(null);
                    if (last != null && !ReferenceEquals(last, p.Value)) GC.SuppressFinalize(last);
                    p.Key.SetValue(null, p.Value);
                }
        }

        static void Bind(GameObject[] built)
        {
            foreach (var go in built) if (go.transform.parent == null) SetComponentBinder.Bind(go);
        }

        static void OnSceneLoaded(Scene s, LoadSceneMode m) { Entered.Add("scene " + s.name); }

        // RootManager logs each node it enters: "RootManager.InNode prev --> file.guid"
        static void OnLog(string line, string stack, LogType type)
        {
            var m = System.Text.RegularExpressions.Regex.Match(line, @"RootManager\.InNode .*--> (\S+)");
            if (m.Success) Entered.Add("node " + m.Groups[1].Value);
        }

        /// <summary>Builds the boot scene and lets it start: GameStarter runs the boot into the node flow.</summary>
        public static void Start()
        {
            Host.Build(() =>
            {
                var root = new GameObject("RootManager").AddComponent<CoreSystem.RootManager.RootManager>();
                var starter = CoreSystemObject(true);
                Host.SetField(starter, "_root", root);
            });
        }

        /// <summary>The CoreSystem object that every scene holds.</summary>
        public static GameStarter CoreSystemObject(bool start)
        {
            var core = new GameObject("CoreSystem", typeof(RectTransform));
            var events = core.AddComponent<EventSystem>();
            var modal = core.AddComponent<CoreModalControl>();
            Host.SetField(modal, "_EventSystemTarget", events);
            var starter = core.AddComponent<GameStarter>();
            Host.SetField(starter, "_start", start);
            foreach (var name in new[] { "FrontView", "FrontCanvas" })
            {
                var fv = Child(core, name);
                Child(fv, "Front").AddComponent<Image>();
                fv.AddComponent<FrontView>();
            }
            Dialog(Child(core, "Dialog"));
            Cutin(Child(core, "InformationCutin"));
            Help(Child(core, "Help"));
            return starter;
        }

        static void Dialog(GameObject go)
        {
            go.AddComponent<GraphicRaycaster>();
            Child(go, "Panel/Back").AddComponent<Image>();
            Child(go, "Panel/Frame/Title").AddComponent<TMPro.TextMeshProUGUI>();
            Child(go, "Panel/Frame/Text").AddComponent<TMPro.TextMeshProUGUI>();
            var dialog = go.AddComponent<DialogControl>();
            Button(Child(go, "Panel/Frame/yesButton"), click: dialog.OnApply, label: true);
            Button(Child(go, "Panel/Frame/noButton"), click: dialog.OnCancel, label: true);
        }

        /// <summary>A button as a screen holds one: its image (the Button's target graphic), the Button (that ButtonExpander requires) and its ButtonExpander with the index, the click and, when label, a "Text" label.</summary>
        public static ButtonExpander Button(GameObject go, int index = 0, UnityAction<ButtonEventData> click = null, bool label = false)
        {
            var image = go.AddComponent<Image>();
            var expander = go.AddComponent<ButtonExpander>();
            Host.SetField(expander, "m_ButtonTarget", go.GetComponent<Button>());
            expander.ButtonTarget.targetGraphic = image;
            if (label) Host.SetField(expander, "m_MLabelTarget", Child(go, "Text").AddComponent<TMPro.TextMeshProUGUI>());
            expander.buttonIndex = index;
            if (click != null) expander.AddClick(click);
            return expander;
        }

        static void Help(GameObject go)
        {
            go.AddComponent<GraphicRaycaster>();
            Child(go, "Panel/Frame/Text").AddComponent<TMPro.TextMeshProUGUI>();
            go.AddComponent<HelpControl>();
        }

        static void Cutin(GameObject go)
        {
            go.AddComponent<GraphicRaycaster>();
            Child(go, "Stage");
            go.AddComponent<InformationCutinControl>();
        }

        static void SplashObject()
        {
            var go = new GameObject("Splash", typeof(RectTransform));
            go.AddComponent<GraphicRaycaster>();
            Child(go, "MainImage").AddComponent<RawImage>();
            go.AddComponent<SplashSceneControl>();
        }

        /// <summary>The object at a path under parent, made where missing (UI objects, with a RectTransform).</summary>
        public static GameObject Child(GameObject parent, string path)
        {
            var go = parent;
            foreach (var name in path.Split('/'))
            {
                var t = go.transform.Find(name);
                if (t == null)
                {
                    var c = new GameObject(name, typeof(RectTransform));
                    c.transform.SetParent(go.transform, false);
                    t = c.transform;
                }
                go = t.gameObject;
            }
            return go;
        }

        /// <summary>Runs frames until the title scene stands on the title node; false when it never does.</summary>
        public static bool RunToTitle(int maxFrames, Action<string> onNode = null)
        {
            string node = "";
            for (int frame = 0; frame < maxFrames; frame++)
            {
                Host.Step();
                if (CurrentNode != node)
                {
                    node = CurrentNode;
                    onNode?.Invoke(node);
                }
                if (node.EndsWith("/title") && SceneManager.GetActiveScene().name == "TitleScene") return true;
            }
            return false;
        }

        /// <summary>The node the flow stands on.</summary>
        public static string CurrentNode
        {
            get
            {
                var s = GameDataSaveSet.Instance?.rootManagerSaveSet;
                return s == null ? "" : s.currentNode.file + "/" + s.currentNode.guid;
            }
        }
    }
}
