/*
 * Wraps a UI graphic that may be an Image or a RawImage, giving typed access to it and a material
 * copy owned by this component.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem;

public class MaterialHandler : MonoBehaviour
{
    //制御するオブジェクトはRawImageかもしれないし、Imageかもしれない。
    //なので型は指定しない。
    [SerializeField]
    private MaskableGraphic _image;
    public Material material;
    /// <summary>
    /// These explicit casts throw InvalidCastException when _image holds the other graphic type.
    /// </summary>
    public RawImage rawimage { get { return (RawImage)_image; } }
    public Image image { get { return (Image)_image; } }
    public Color color
    {
        get { return _image.color; }
            set { _image.color = value; } }
    public bool targetEnabled { get { return _image.enabled; } set {_image.enabled = value;} }

		/// <summary>
		/// Running in Awake means the private copy is in place before any Start reads material.
		/// Edits to it change only this graphic.
		/// </summary>
		void Awake()
		{
			//この型がすでに持っているマテリアルを複製して自分専有物にする
			material = Object.Instantiate(_image.material);
			//自分専有物になったマテリアルを設定する
			_image.material = material;
		}

    // Use this for initialization
    void Start()
    {
    }
}
