/*
 * Gives a GameObject quick property access to its own common UI components and to the shared
 * EventSystem, sound manager and modal control. Component lookups are cached in private fields,
 * while the singleton accessors read their Instance on every call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using CoreSystem.SoundManager;

public class GameObjectHelper : MonoBehaviour
{
    public Vector2 storPosition { get; set; }

    public EventSystem eventSystem => EventSystem.current;

    private CanvasGroup m_canvasGroup;
    /// <summary>
    /// The first non-null GetComponent result is kept in the field, so later reads skip the lookup.
    /// A null result is retried on the next access.
    /// </summary>
    public CanvasGroup canvasGroup => ( m_canvasGroup = m_canvasGroup ?? GetComponent<CanvasGroup>() );

    private RectTransform m_rectTransform;
    public RectTransform rectTransform => (m_rectTransform = m_rectTransform ?? GetComponent<RectTransform>());

    public SoundManager5 soundManager => SoundManager5.Instance;

    private GraphicRaycaster m_raphicRaycaster;
    public GraphicRaycaster graphicRaycaster => (m_raphicRaycaster = m_raphicRaycaster ?? GetComponent<GraphicRaycaster>());

    private SpriteRenderer m_spriteRenderer;
    public SpriteRenderer spriteRenderer => (m_spriteRenderer = m_spriteRenderer ?? GetComponent<SpriteRenderer>());

    private Text m_text;
    public Text text => (m_text = m_text ?? GetComponent<Text>());

    private Image m_image;
    public Image image => (m_image = m_image ?? GetComponent<Image>());

    public CoreModalControl modalControl => CoreModalControl.Instance;


    void Start()
    {
    }

    void Update()
    {
    }
}
