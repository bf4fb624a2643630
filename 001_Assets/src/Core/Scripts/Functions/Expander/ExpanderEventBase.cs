/*
 * Holds what expander buttons share: static selection slots, optional label, icon and check
 * visuals, a saved snap position, and per-button sounds. Each sound getter prefers a clip looked
 * up by type in a SoundResources asset from Resources and falls back to the clip set on the
 * component. Subclasses such as IndependenceBase play these sounds and write the static selection
 * fields from their event handlers. The static helpers measure RectTransforms and find named child
 * components.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using CoreSystem.SoundManager;


namespace CoreSystem.Expander
{
    public class ExpanderEventBase : UIBehaviour 
    {
        /// <summary>
        /// These are static, so every expander in the scene shares one selectTarget, drop target
        /// and backup.
        /// </summary>
        public static GameObject selectTarget;
        public static GameObject selectTargetDrop;
        public static GameObject backupSelectTarget;

        /// <summary>
        /// IndependenceBase reads this on pointer enter. When it is false, hovering over a button
        /// selects it in the EventSystem.
        /// </summary>
        [SerializeField]
        protected bool m_SingleMode = true;

        public enum SelectionState
        {
            Normal,
            Highlighted,
            Pressed,
            Disabled
        }
        public int buttonIndex;

        [SerializeField]
        protected Text m_LabelTarget;
        [SerializeField]
        protected TextMeshProUGUI m_MLabelTarget;
        [SerializeField]
        protected Color m_LabelColor;
        [SerializeField]
        protected Image m_IconTarget;
        [SerializeField]
        protected GameObject m_CheckTarget;
        [SerializeField]
        protected GameObject m_EnableTarget;

        /// <summary>
        /// Written only by SetSnapPos and read back by GetSnapPos. It holds only x and y.
        /// </summary>
        protected Vector2 m_SnapPos;

        public Text LabelTarget
        {
            get { return m_LabelTarget; }
            set { m_LabelTarget = value; }
        }
        public TextMeshProUGUI MLabelTarget
        {
            get { return m_MLabelTarget; }
            set { m_MLabelTarget = value; }
        }
        public Image IconTarget
        {
            get { return m_IconTarget; }
        }
        public GameObject CheckTarget
        {
            get { return m_CheckTarget; }
            set { m_CheckTarget = value; }
        }
        public GameObject _EnableTarget
        {
            get { return m_EnableTarget; }
            set { m_EnableTarget = value; }
        }
        public Vector2 snapPos
        {
            get { return m_SnapPos; }
        }

        /// <summary>
        /// When false, soundResources is never loaded, and the serialized clips below are used as
        /// they are.
        /// </summary>
        [SerializeField]
        protected bool _isSoundResources;
        protected SoundResources _soundResources;
        [SerializeField]
        protected AudioClip _ClickSound;
        [SerializeField]
        protected SoundResources.SoundType _ClickSoundType;
        [SerializeField]
        protected SoundResources.SoundType _EnterSoundType = SoundResources.SoundType.Enter;
        [SerializeField]
        protected AudioClip _EnterSound;
        [SerializeField]
        protected SoundResources.SoundType _ExitSoundType = SoundResources.SoundType.Exit;
        [SerializeField]
        protected AudioClip _ExitSound;
        [SerializeField]
        protected SoundResources.SoundType _SelectSoundType = SoundResources.SoundType.Select;
        [SerializeField]
        protected AudioClip _SelectSound;
        /// <summary>
        /// Loads the asset once and caches it. If the load returns null, the load is tried again on
        /// the next access.
        /// </summary>
        protected SoundResources soundResources
        {
            get {
                if( _soundResources== null && _isSoundResources){
                    _soundResources = Resources.Load<SoundResources>("SoundResources");
                }

                return _soundResources;
            }
        }

        /// <summary>
        /// While soundResources is available, the getter ignores _ClickSound and returns the clip
        /// for _ClickSoundType, so the setter has no visible effect until then. The other three
        /// sound properties work the same way.
        /// </summary>
        public AudioClip ClickSound
        {
            get {
                if( soundResources != null){
                    return soundResources.GetTypeAudio(_ClickSoundType);
                }
                return _ClickSound;
            }
            set {
                _ClickSound = value;
            }
        }
        public AudioClip EnterSound
        {
            get {
                if( soundResources != null){
                    return soundResources.GetTypeAudio(_EnterSoundType);
                }
                return _EnterSound;
            }
            set {
                _EnterSound = value;
            }
        }
        public AudioClip ExitSound
        {
            get {
                if( soundResources != null){
                    return soundResources.GetTypeAudio(_ExitSoundType);
                }
                return _ExitSound;
            }
            set {
                _ExitSound = value;
            }
        }
        public AudioClip SelectSound
        {
            get {
                if( soundResources != null){
                    return soundResources.GetTypeAudio(_SelectSoundType);
                }
                return _SelectSound;
            }
            set {
                 _SelectSound = value;
            }
        }
        /// <summary>
        /// When true, OnSelect in IndependenceBase still sets selectTarget but leaves
        /// backupSelectTarget unchanged.
        /// </summary>
        public bool Defocus;

        public object DragData { get; set; }

        protected override void Awake()
        {
            base.Awake();
        }

        void Update()
        {
        }

        /// <summary>
        /// Casting a Vector2 to Vector3 gives z = 0, so this also moves the object to z = 0. For
        /// example, a saved (120, 40) puts the object at (120, 40, 0).
        /// </summary>
        public void GetSnapPos()
        {
            transform.position = (Vector3)new Vector2(m_SnapPos.x, m_SnapPos.y);
        }

        public void SetSnapPos()
        {
            m_SnapPos = new Vector2(transform.position.x, transform.position.y);
        }

        /// <summary>
        /// Finds the lower-left corner by subtracting the pivot share of the size from the
        /// position. For example, position (100, 50), size 200×40 and pivot (0.5, 0.5) give Rect(0,
        /// 30, 200, 40). Each call also writes a Debug.Log line.
        /// </summary>
        public static Rect GetRectPos(GameObject obj)
        {
            RectTransform r = obj.GetComponent<RectTransform>();
            Vector2 pos = r.position;
            Vector2 pivot = r.pivot;
            Rect rect = r.rect;
            Debug.Log("targetsize(" + obj.name + ")= " + pos.x + "," + pos.y + " " + rect.width + "," + rect.height);
            return new Rect(pos.x - rect.width * pivot.x, pos.y - rect.height * pivot.y, rect.width, rect.height);
        }

        /// <summary>
        /// Returns the first T on go or its children whose GameObject name equals nm, or null if
        /// none matches.
        /// </summary>
        public static T GetChildComponent<T>(GameObject go, string nm) where T : MonoBehaviour
        {
            return go.GetComponentsInChildren<T>().FirstOrDefault(a => a.name == nm);
        }

        /// <summary>
        /// The named child must exist, because the result of transform.Find is used without a
        /// check.
        /// </summary>
        public T GetFindComponent<T>(string s)
        {
            return transform.Find(s).GetComponent<T>();
        }

        /// <summary>
        /// True only when a check object is assigned and active on its own, whatever the state of
        /// its parents.
        /// </summary>
        public bool IsCheck
        {
            get
            {
                return (m_CheckTarget != null && m_CheckTarget.activeSelf);
            }
        }

        public void SetActiveCheck(bool b)
        {
            if (m_CheckTarget != null)
            {
                m_CheckTarget.SetActive(b);
            }
        }

        /// <summary>
        /// Shows or hides the check mark and colors both label kinds white when b is true or gray
        /// when it is false.
        /// </summary>
        public void SetActiveCheckText(bool b)
        {
            if (m_CheckTarget != null)
            {
                m_CheckTarget.SetActive(b);
            }
            if (m_LabelTarget != null)
            {
                m_LabelTarget.color = b ? Color.white : Color.gray;
            }
            if (m_MLabelTarget != null)
            {
                m_MLabelTarget.color = b ? Color.white : Color.gray;
            }
        }

        public void SetActiveIcon(bool b)
        {
            if (m_IconTarget != null)
            {
                m_IconTarget.color = b ? Color.white : Color.gray;
            }
        }

        public void SetActiveText(bool b)
        {
            if (m_LabelTarget != null)
            {
                m_LabelTarget.color = b ? Color.white : Color.gray;
            }
            if (m_MLabelTarget != null)
            {
                m_MLabelTarget.color = b ? Color.white : Color.gray;
            }
        }
    }
}
