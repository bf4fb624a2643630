/*
 * Abstract base for Unity UI behaviours that bundles shared helpers: lazily cached component
 * getters, lookups of objects by a path string, saving and restoring a RectTransform's anchored
 * position, a static counter of running coroutines, string and digit parsing utilities, and
 * synthetic pointer clicks. Most lookup helpers follow one path convention. "this" means this
 * GameObject, a path with "./" searches the whole scene with GameObject.Find once the "./" is
 * removed, and any other path is a child path under this transform. Empty virtual hooks let
 * subclasses add their own setup.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CoreSystem
{

    public abstract class CoreMonoBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Cached by the parentPanel getter; it stays null while no child named ParentPanel exists,
        /// so the search repeats on every access.
        /// </summary>
        protected GameObject _parentPanel;
        /// <summary>
        /// Shared by StorPositions, RestorPositions, SetAnchoredPositionZero and
        /// RestorAnchoredPosition. The public storPosition property is a separate value and never
        /// reads or writes this field.
        /// </summary>
        protected Vector2 _storPosition;
        /// <summary>
        /// Not saved with the scene or prefab, so it always starts from its initializer.
        /// </summary>
        [System.NonSerialized]
        public bool IsShow = false;
        protected bool isMotion = false;

        public GameObject parentPanel
        {
            get 
            {
                if (_parentPanel == null)
                {
                    Transform t = transform.Find("ParentPanel");
                    if (t != null)
                    {
                        _parentPanel = t.gameObject;
                    }
                }
                return _parentPanel;
            }
        }

        public Vector2 storPosition { get; set; }

        /// <summary>
        /// 座標を保存
        /// </summary>
        protected void StorPositions(GameObject o)
        {
            RectTransform rt = o.GetComponent<RectTransform>();
            if (rt != null)
            {
                _storPosition = rt.anchoredPosition;
            }
        }
        /// <summary>
        /// 座標を戻す
        /// </summary>
        protected void RestorPositions(GameObject o)
        {
            SetPositions(o, _storPosition);        
        }
        protected void SetPositions(GameObject o, Vector2 v)
        {
            RectTransform rt = o.GetComponent<RectTransform>();
            if (rt != null)
            {
                rt.anchoredPosition = v;
            }
        }
        /// <summary>
        /// EventSystem
        /// </summary>
        public EventSystem eventSystem => EventSystem.current;

        /// <summary>
        /// Static, so one count is shared by every CoreMonoBehaviour; the setter clamps at zero, so
        /// decrementing from 0 leaves 0.
        /// </summary>
        private static int _stakCounter = 0;
        public static int stakCounter
        {
            get => _stakCounter;
            set => _stakCounter = value < 0 ? 0 : value;
        }

        private CanvasGroup _canvasGroup;
        public CanvasGroup canvasGroup
        {
            get
            {
                // The ?? operator tests plain C# null, not Unity's destroyed-object check, so a
                // cached component reference keeps being returned as it is. The other cached
                // getters behave the same way.
                _canvasGroup = _canvasGroup ?? GetComponent<CanvasGroup>();
                return _canvasGroup;
            }
        }


        private RectTransform _rectTransform;
        public RectTransform rectTransform
        {
            get
            {
                _rectTransform = _rectTransform ?? GetComponent<RectTransform>();
                return _rectTransform;
            }
        }

        private Image _canvasImage;
        public Image canvasImage
        {
            get
            {
                _canvasImage = _canvasImage ?? GetComponent<Image>();
                return _canvasImage;

            }
        }

        /// <summary>
        /// A null clip is ignored; otherwise playback goes through PlaySystem on the SoundManager5
        /// singleton.
        /// </summary>
        public void PlaySound(AudioClip ac)
        {
            if (ac != null)
            {
                soundManager.PlaySystem(ac);
            }
        }

        public SoundManager.SoundManager5 soundManager
        {
            get
            {
                return SoundManager.SoundManager5.Instance;
            }
        }
        protected SoundManager.SoundResources _soundResources;
        public SoundManager.SoundResources soundResources
        {
            get
            {
                if (_soundResources == null)
                {
                    // Loaded on first access from a Resources asset named SoundResources; while it
                    // cannot be loaded, each access tries again.
                    _soundResources = Resources.Load<SoundManager.SoundResources>("SoundResources");
                }
                return _soundResources;
            }
        }

        private SpriteRenderer _spriteRenderer;
        public SpriteRenderer spriteRenderer
        {
            get
            {
                _spriteRenderer = _spriteRenderer ?? GetComponent<SpriteRenderer>();
                return _spriteRenderer;

            }
        }

        private TextMeshProUGUI _uiText;
        public TextMeshProUGUI uiText
        {
            get
            {
                _uiText = _uiText ?? GetComponent<TextMeshProUGUI>();
                return _uiText;
            }
        }


        /// <summary>
        /// オブジェクトの設定/
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="fn"></param>
        /// <returns></returns>
        protected T SetComponents<T>(T obj, string fn) where T : UnityEngine.Object
        {
            GameObject wk = null;
            if (fn == "this")
            {
                wk = gameObject;
            }
            else if (fn.IndexOf("./") == 0)
            {
                // Only a "./" at the very start selects a scene search here. Replace then strips
                // every occurrence, so "./UI/Menu" becomes GameObject.Find("UI/Menu").
                wk = GameObject.Find(fn.Replace("./", ""));
            }
            else
            {
                Transform tr = transform.Find(fn);
                wk = tr != null ? tr.gameObject : null;
            }

            if (wk == null)
            {
                return null;
            }

            // A GameObject is not a component, so it is returned directly instead of through
            // GetComponent; a missing component yields null.
            if (typeof(T) == typeof(GameObject))
            {
                return wk.gameObject as T;
            }
            return wk.GetComponent<T>();
        }

        /// <summary>
        /// オブジェクトの取得/
        /// </summary>
        /// <param name="fn"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected T GetFindComponent<T>(string fn) where T : UnityEngine.Object
        {
            T wk = null;
            Debug.LogFormat("GetFindComponent {0}", fn);
            if (fn == "this")
            {
                wk = GetComponent<T>();
            }
            else if (fn.Contains("./"))
            {
                // Unlike SetComponents, a "./" anywhere in the path selects the scene-wide search.
                GameObject find = GameObject.Find(fn.Replace("./", ""));
                if (find != null)
                {
                    if (typeof(T) == typeof(GameObject))
                    {
                        wk = find as T;
                    }
                    else
                    {
                        wk = find.GetComponent<T>();
                    }
                }
            }
            else
            {
                Transform t = transform.Find(fn);
                Debug.LogFormat("GetFindComponent {0} -> {1}", fn, t);
                if (t != null)
                {
                    if (typeof(T) == typeof(GameObject))
                    {
                        wk = t.gameObject as T;
                    }
                    else
                    {
                        wk = t.GetComponent<T>();
                    }
                }
            }
            return wk;
        }
        /// <summary>
        /// オブジェクトの取得/
        /// </summary>
        /// <param name="fn"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        protected T[] GetFindComponent<T>(string fn,int max) where T : UnityEngine.Object
        {
            // fn is a format string filled with the index: with fn "Slot{0}" and max 3, the names
            // are Slot0, Slot1 and Slot2. The array is always max long, and any entry whose object
            // or component is not found stays null.
            T[] wk = new T[max];
            for (int n = 0; n < max; n++)
            {
                string fnName = string.Format(fn, n);
                // The choice between a scene search and a child search is made from the pattern,
                // so it is the same for every index.
                if (fn.Contains("./"))
                {
                    GameObject find = GameObject.Find(fnName.Replace("./", ""));
                    if (find != null)
                    {
                        if (typeof(T) == typeof(GameObject))
                        {
                            wk[n] = find as T;
                        }
                        else
                        {
                            wk[n] = find.GetComponent<T>();
                        }
                    }
                }
                else
                {
                    Transform t = transform.Find(fnName);
                    if (t != null)
                    {
                        if (typeof(T) == typeof(GameObject))
                        {
                            wk[n] = t.gameObject as T;
                        }
                        else
                        {
                            wk[n] = t.GetComponent<T>();
                        }
                    }
                }
            }
            return wk;
        }
        /// <summary>
        /// 個別設定チェック
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="fn"></param>
        /// <returns></returns>
        protected T CheckComponents<T>(T obj, string fn) where T : UnityEngine.Object
        {
            T keep = obj;
            // The lookup runs only when obj is null (Unity's null check, since T is a
            // UnityEngine.Object), so a reference that is already assigned comes back unchanged.
            if (obj == null)
            {
                if (fn == "this")
                {
                    keep = GetComponent<T>();
                }
                else
                {  
                    if (fn.Contains("./"))
                    {
                        GameObject find = GameObject.Find(fn.Replace("./", ""));
                        if (find != null)
                        {
                            if (typeof(T) == typeof(GameObject))
                            {
                                keep = find as T;
                            }
                            else
                            {
                                keep = find.GetComponent<T>();
                            }
                        }

                    }
                    else
                    {
                        Transform t = transform.Find(fn);
                        if (t != null)
                        {
                            if (typeof(T) == typeof(GameObject))
                            {
                                keep = t.gameObject as T;
                            }
                            else
                            {
                                keep = t.GetComponent<T>();
                            }
                        }
                    }
                }
            }
            return keep;
        }



        /// <summary>
        /// コンポーネントをアサイン（子供だけ）
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        protected T SetCheckComponents<T>(T obj, string s) where T : UnityEngine.Object
        {
            // Searches only children of this transform, with no "this" or "./" forms; a missing
            // path returns null.
            Transform t = transform.Find(s);
            if (t != null)
            {
                if (typeof(T).Equals(typeof(GameObject)))
                {
                    return (t.gameObject as T);
                }
                return t.GetComponent<T>();
            }
            return null;
        }

        /// <summary>
        /// コンポーネントをアサイン
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        protected GameObject CheckGameObjects(GameObject obj, string s)
        {
            // Fills only an unassigned reference, searching children of this transform.
            if (obj == null)
            {
                Transform t = transform.Find(s);
                if (t != null)
                {
                    return t.gameObject;
                }
                return null;
            }
            return obj;
        }

        protected T CheckHierarchy<T>(T obj, string s)
        {
            // T is unconstrained, so this is a plain reference check that is never true for a
            // value type. The fallback search covers the whole scene through GameObject.Find.
            if (obj == null)
            {
                GameObject go = GameObject.Find(s);
                if (go != null)
                {
                    return go.GetComponent<T>();
                }
                return default(T);
            }
            return obj;
        }


        /// <summary>
        /// 初期化
        /// </summary>
        public virtual void ResetControlComponents()
        {

        }
        public virtual void ResetComponent()
        {

        }

        /// <summary>
        /// 初期化(初回)
        /// </summary>
        public virtual void SetControlComponents()
        {

        }
        public virtual void OnValidateComponent()
        {

        }

        /// <summary>
        /// Enum<string/enum>変換
        /// </summary>
        /// <param name="s"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T String2Enum<T>(string s) where T : struct
        {
            // Enum.Parse is case-sensitive here and throws for a name that is not a member.
            return (T)System.Enum.Parse(typeof(T), s);
        }

        public static T Int2Enum<T>(int i) where T : struct
        {
            // Any int converts, even one with no named member; Enum2String then returns null, so
            // Int2EnumString of an undefined value gives null.
            return (T)System.Enum.ToObject(typeof(T), i);
        }

        public static string Enum2String<T>(T e) where T : struct
        {
            return System.Enum.GetName(typeof(T), e);
        }
        public static string Int2EnumString<T>(int i) where T : struct
        {
            return Enum2String(Int2Enum<T>(i));
        }

        /// <summary>
        /// 保存したAnchorPositionに戻す
        /// </summary>
        public void RestorAnchoredPosition()
        {
            if (rectTransform != null)
            {
                rectTransform.anchoredPosition = _storPosition;
            }
        }

        /// <summary>
        /// AnchorPosition0,0を一時停止
        /// </summary>
        public void SetAnchoredPositionZero()
        {
            if (rectTransform != null)
            {
                // Saves the current position first so that RestorAnchoredPosition can put it back.
                // Calling this twice in a row saves the zero position and loses the first one.
                _storPosition = rectTransform.anchoredPosition;
                rectTransform.anchoredPosition = Vector2.zero;
            }
        }

        /// <summary>
        /// StartCoroutineCounter
        /// コルーチンダフルカウンター
        /// </summary>
        IEnumerator CountWait(IEnumerator obj)
        {
            // Yielding the inner enumerator makes Unity run it to completion before the decrement.
            // If the coroutine is stopped, or its object is destroyed first, the decrement does
            // not run.
            yield return obj;
            stakCounter--;
        }
        public Coroutine StartCoroutineCounter(IEnumerator obj)
        {
            // Counts up here and back down when the wrapped coroutine ends, so a stakCounter above
            // zero means a counted coroutine on some instance is still running.
            stakCounter++;
            return StartCoroutine(CountWait(obj));
        }


        /// <summary>
        /// チェッククラス
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string[] GetParse(string s, char c)
        {
            // Trailing separators are trimmed before splitting, and each part is trimmed. The
            // array has at least 20 slots, and unused slots are null: GetParse("a; b;", ';') gives
            // ["a", "b", null, ...].
            string[] t = s.TrimEnd(c).Split(c);
            string[] ret = new string[System.Math.Max(20, t.Length)];
            for (int n = 0; n < t.Length; n++)
            {
                if (t[n] != null)
                    ret[n] = t[n].Trim();

            }
            return ret;
        }
        public static string[] GetFuncParse(string s)
        {
            string[] ret = new string[20];

            // Double quotes are removed first; group 1 is then the name and group 2 the argument
            // text, so Move("A", 3) yields ["Move", "A", "3", null, ...]. Without a match, as with
            // "Stop()" where the parentheses are empty, all 20 entries stay null.
            System.Text.RegularExpressions.MatchCollection m = new System.Text.RegularExpressions.Regex(@"(.+)\((.+)\)").Matches(s.Replace("\"", ""));
            if (m.Count > 0)
            {
                ret[0] = m[0].Groups[1].Value.Trim();
                string[] opt = m[0].Groups[2].Value.Trim().Split(',');
                // The array grows only when there are more than 19 arguments.
                System.Array.Resize(ref ret, System.Math.Max(ret.Length, opt.Length + 1));
                for (int n = 0; n < opt.Length; n++)
                {
                    if (opt[n] != null)
                        ret[n + 1] = opt[n].Trim();
                }
            }
            return ret;
        }

        /// <summary>
        /// 整数を分解して取得
        /// </summary>
        /// <param name="n"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public static int[] GetNumberParse(int n, int c)
        {
            int[] ret = new int[c];
            for (int i = 0; i < c; i++)
            {
                // Digits come out least significant first, c of them: for n = 472 and c = 4, the
                // steps give 472 % 10 = 2, 72 / 10 → 7, 472 / 100 → 4 and 472 / 1000 → 0, so [2,
                // 7, 4, 0]. Digits above c are dropped.
                var a = (n % Mathf.Pow(10, i + 1));
                var b = i == 0 ? 1 : Mathf.Pow(10, i);
                ret[i] = (int)(a / b);
            }
            return ret;
        }

        /// <summary>
        /// int[]を整数に変換
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int SetNumberParse(int[] n)
        {
            // Inverse of GetNumberParse: element i is weighted by 10^i, so [2, 7, 4, 0] gives 2 +
            // 70 + 400 = 472. The array must not be empty.
            int ret = n[0];
            for (int i = 1; i < n.Length; i++)
            {
                ret += (int)(n[i] * Mathf.Pow(10, i));
            }
            return ret;

        }
        /// <summary>
        /// コンポーネント取得
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public T GetComponentFind<T>(string n)
        {
            T ret = default(T);
            Transform t = transform.Find(n);
            if (t != null)
            {
                ret = t.GetComponent<T>();
            }
            return ret;
        }
        public T GetComponentFindRoot<T>(string n)
        {
            T ret = default(T);
            // Scene-wide variant of GetComponentFind that uses GameObject.Find.
            GameObject t = GameObject.Find(n);
            if (t != null)
            {
                ret = t.GetComponent<T>();
            }
            return ret;
        }
        public GameObject GetCoreSystem()
        {
            // Searched by name on every call, with no caching.
            return GameObject.Find("CoreSystem");
        }
        public T GetCoreSystemComponent<T>()
        {
            T ret = default(T);
            GameObject t = GameObject.Find("CoreSystem");
            if (t != null)
            {
                ret = t.GetComponent<T>();
            }
            return ret;
        }

        protected bool IsEmpty(string s)
        {
            return string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// クリック, FindでGameObject取得
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool ExecuteEventClick(string s)
        {
            return ExecuteEventClick(s, 0);
        }
        public static bool ExecuteEventClick(string s, int n)
        {
            // GameObject.Find resolves the name, and a missing object gives false.
            return ExecuteEventClick(GameObject.Find(s),n);
        }


        public static bool ExecuteEventClick(GameObject s)
        {
            return ExecuteEventClick(s, 0);
        }
        public static bool ExecuteEventClick(GameObject g, int n)
        {
            bool ret = false;
            if (g != null)
            {
                // ExecuteEvents.Execute calls the click handlers on g itself, not on its parents,
                // and returns whether any of them handled the event. n picks the button as in
                // GetPointerEventData: 0 left, 1 right, 2 middle.
                ret = ExecuteEvents.Execute(
                    g,
                    GetPointerEventData(n),
                    ExecuteEvents.pointerClickHandler);
            }
            return ret;
        }

        public static PointerEventData GetPointerEventData()
        {
            // -1 matches no case, so the button keeps PointerEventData's default.
            return GetPointerEventData(-1);
        }
        public static PointerEventData GetPointerEventData(int n)
        {
            PointerEventData pe = new PointerEventData(EventSystem.current);
            switch(n)
            {
                case 0:
                    pe.button = PointerEventData.InputButton.Left;
                    break;
                case 1:
                    pe.button = PointerEventData.InputButton.Right;
                    break;
                case 2:
                    pe.button = PointerEventData.InputButton.Middle;
                    break;
            }
            return pe;
        }        

    }
}
