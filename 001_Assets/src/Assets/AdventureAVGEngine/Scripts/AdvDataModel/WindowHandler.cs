/*
 * Drives the message window: a name label, a body text label, a completion mark, background and
 * name-plate images, and an automatic face image. Child references carry SetComponent paths.
 * Callers push a line through SetTexts or SetText, which calls SetName, and the shown name is
 * cached in m_nameCache so SetClear can empty the text yet put the name back. Background and
 * name-plate sprites are picked by index from the AdvImageObject arrays, and face data built from
 * a line is handed to a MoveHandler.
 */
using UnityEngine;
using System;
using CoreSystem.Expander;
using TMPro;
namespace CoreSystem.AdvSystem
{
    /// <summary>メッセージウインドウ表示処理</summary> 
    public class WindowHandler : CoreMonoBehaviour
    {


        /// <summary> 名前表示：記録</summary>    
        [SerializeField]
        [SetComponent("windowImage/NameSize/NameImage/Name")]
        TextMeshProUGUI m_CanvasName;
        /// <summary> 名前表示位置：記録</summary> 
        [SerializeField]
        [SetComponent("windowImage/NameSize")]
        GameObject m_CanvasNameSize;
        /// <summary> テキストメッセージ表示：記録</summary>      
        [SerializeField]
        [SetComponent("windowImage/Text")]
        TextMeshProUGUI m_CanvasText;
         /// <summary> テキストが全て描かれた際のマーク記録</summary> 
        [SerializeField]
        [SetComponent("windowImage/MarkImage")]
        UnityEngine.UI.Image m_markImage;
        /// <summary> 顔差分自動表示</summary> 
        [SerializeField]
        [SetComponent("windowImage/FaceImageAuto")]
        CanvasGroup _CanvasFaceImage;
        /// <summary> 顔差分自動画像記録</summary> 
        [SerializeField]
        [SetComponent("FaceCamera/FaceSprite")]
        MoveHandler _FaceSprite;

        /// <summary> ウインドウ背景：記録</summary> 
         [SerializeField]
        [SetComponent("windowImage")]
        UnityEngine.UI.Image m_CanvasWindowImage;
        /// <summary> 名前背景：記録</summary> 
        [SerializeField]
        [SetComponent("windowImage/NameSize/NameImage")]
        UnityEngine.UI.Image m_CanvasNameImage;

        /// <summary> ウインドウ・名前枠管理：記録</summary> 
        [SerializeField]
        AdvImageObject _AdvImageObject;

        /// <summary> 表示中の名前</summary> 
        string m_nameCache = "";

        /// <summary> 画面表示に使用名前表示プロパティ</summary> 
        public TextMeshProUGUI CanvasName
        {
            get {
                return m_CanvasName;
            }
        }
        /// <summary> 画面表示に使用テキスト表示プロパティ　</summary> 
        public TextMeshProUGUI CanvasText
        {
            get
            {
                return m_CanvasText;
            }
        }
        /// <summary>
        ///　初期化   
        /// </summary>
        void Start()
        {

        }

        /// <summary>
        /// フレーム更新   
        /// </summary>
        void Update()
        {

        }
        /// <summary>
        /// クリア
        /// </summary>
        public void SetClear()
        {

            // Empties the body text and resets its scale and rotation to identity, so the next
            // line starts from a neutral label whatever was applied to it before.
            m_CanvasText.text = "";
            m_CanvasText.transform.localScale = Vector3.one;
            m_CanvasText.transform.localEulerAngles = Vector3.zero;

            // The name is restored from m_nameCache rather than cleared, so a speaker set by
            // SetName stays shown across a clear until SetName is called again.
            m_CanvasName.text = m_nameCache;

            m_CanvasName.transform.localScale = Vector3.one;
            m_CanvasName.transform.localEulerAngles = Vector3.zero;
            m_CanvasWindowImage.enabled = true;

            // With an image set assigned, the background returns to entry 0, so windowImage needs
            // at least one sprite here; with no image set the current sprite is kept.
            if (_AdvImageObject != null)
            {
                m_CanvasWindowImage.sprite = _AdvImageObject.windowImage[0];
            }


        }
        /// <summary>
        /// マーク表示
        /// </summary>
        /// <param name="b"></param>
        public void SetMark(bool b)
        {
            // Compares with activeSelf first so SetActive is only called when the state really
            // changes.
            if (m_markImage.gameObject.activeSelf != b)
                m_markImage.gameObject.SetActive(b);

        }

        /// <summary>
        /// 文章及び、氏名をまとめて表示
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="idx"></param>
        public void SetTexts(ViewTextData obj,int idx)
        {
            // A null obj is ignored. SetText runs first, then the size and the text and name
            // colours from obj are applied, so they replace any earlier SetColor call.
            if (obj != null)
            {
                SetText(obj.name, obj.GetText(idx));

                m_CanvasText.fontSize = obj.textsize;
                m_CanvasText.color = obj.textcolor.ToColor();
                m_CanvasName.color = obj.namecolor.ToColor();
            }
        }

        /// <summary>
        /// 文章及び、氏名をまとめて表示
        /// </summary>
        /// <param name="nam">name</param>
        /// <param name="txt">txt</param>
        public void SetText(string nam, string txt)
        {
            // Semicolons in the script text become line breaks; for example "Hello;World" shows as
            // two lines. txt must not be null.
            m_CanvasText.text = txt.Replace(";", "\n");
          SetName(nam);
        }

        /// <summary>
        /// 名前単体で表示
        /// </summary>
        /// <param name="nam">name</param>
        public void SetName(string nam)
        {
            // Caches the name for SetClear and hides the whole NameSize frame when the name is
            // null or empty, so no empty plate is shown.
            m_nameCache = nam;
            m_CanvasNameSize.SetActive(!string.IsNullOrEmpty(m_nameCache));
            //名前をセット
            m_CanvasName.text = m_nameCache;
        }

        /// <summary>
        /// 色を変える
        /// </summary>
        /// <param name="c">変更するカラー値</param>
        public void SetColor( Color c)
        {
            m_CanvasText.color = c;
            m_CanvasName.color = c;         
        }

        /// <summary>
        /// ウインドウ背景を指定した値に設定
        /// </summary>
        /// <param name="fn"></param>
        public void SetWindowImage(int fn)
        {
            // Indexes at or beyond the array length are ignored and leave the current sprite in
            // place; SetNamePlateImage applies the same check to namePlate.
            if (_AdvImageObject != null && _AdvImageObject.windowImage.Length > 0 && fn < _AdvImageObject.windowImage.Length)
            {
                m_CanvasWindowImage.sprite = _AdvImageObject.windowImage[fn];
            }
        }

        /// <summary>
        /// ネームプレート画像を指定した値に設定
        /// </summary>
        /// <param name="fn"></param>
        public void SetNamePlateImage(int fn)
        {
            if (_AdvImageObject != null && _AdvImageObject.namePlate.Length > 0 &&  fn < _AdvImageObject.namePlate.Length)
            {
                m_CanvasNameImage.sprite = _AdvImageObject.namePlate[fn];
            }
        }

        /// <summary>
        /// ウインドウ背景を指定した透過値に設定
        /// </summary>
        /// <param name="al"></param>
        public void SetWindowAlpha(float al)
        {
            // Both images get a white tint where only alpha varies, so any earlier colour tint is
            // replaced; for example al = 0.5 makes the window and name frames half transparent.
            m_CanvasWindowImage.color = new Color( 1, 1, 1, al);
            m_CanvasNameImage.color = new Color(1, 1, 1, al);
        }
        /// <summary>
        /// 顔差分自動表示
        /// </summary>
        /// <param name="en"></param>
        public void SetFaceImageEnable(bool en)
        {
            // Shows or hides the face frame by toggling the CanvasGroup's GameObject, not its
            // alpha.
            _CanvasFaceImage.gameObject.SetActive(en);
        }

        /// <summary>
        /// 顔画像を自動表示する
        /// </summary>
        /// <param name="vt"></param>
        public void SetAutoFaceImage(ViewTextData vt)
        {
            // Builds new image data from the line's face settings and passes it, enabled, to the
            // face MoveHandler.
            ViewImageData imageData = new ViewImageData();

            imageData.image = vt.face.image;
            imageData.addimage = vt.face.addimage;
            imageData.transform = new TransformSerializer(vt.face.transform);
            // The x position is multiplied by z and z is then set to 1, so z acts as a factor on
            // x; for example x = 120, z = -1 gives x = -120, z = 1.
            imageData.transform.position.x *= imageData.transform.position.z;
            imageData.transform.position.z = 1;
            imageData.enable = true;

            _FaceSprite.updateSpriteData(imageData, true, false);
        }

    }
}
