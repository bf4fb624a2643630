/*
 * Resets the adventure stage when the screen starts and keeps a static background to show behind
 * it. InitProcess clears the background, characters, camera, UI and choice list. It then uses
 * staticBackGround once: if the field is set, the texture is drawn fully opaque on the raw image
 * over a clear camera background; otherwise the image is hidden and the camera background is
 * black. The field is cleared afterwards, so it has to be set again before each start that should
 * use it.
 */
namespace CoreSystem.AdvSystem
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    /// <summary>
    /// ADV画面データ制御
    /// </summary>
    public class AdventureDataControl : CoreMonoBehaviour
    {
		
        /// <summary>
        /// 静的バックグラウンドデータ
        /// </summary>
        public static Texture2D staticBackGround;

        // コンポーネント
        [SetComponent("BackStageHandler")]
        public BackStageHandler BackStage;

        // コンポーネント
        [SetComponent("CharsStageHandler")]
        public CharsStageHandler CharsStage;

        // コンポーネント
        [SetComponent("MainCameraHandler")]
        public MainCameraHandler MainCamera;

        // コンポーネント
        [SetComponent("UiControl")]
        public AdventureUiControl UiBase;

        // dアプリ横スクリーン対応
		// vvv
		[SerializeField, SetComponent("Stage/RawImage")]
		RawImage _RawImage;
		// ^^^

        // コンポーネント
        [SetComponent("SelectHandler")]
        public CanvasSelectHandler CanvasSelect;

        // コンポーネント
        [SetComponent("CanvasLogControl3")]
        public CanvasLogControl3 AdvCanvasLogHandler;

        // ゲームデータ
        [SerializeField, SetComponent("AdvPlayer")]
        public AdventureDataModel avgDataModel;

        /// <summary>
        /// 一旦停止
        /// </summary>
        public bool standby = false;

        /// <summary>
        /// 開始
        /// </summary>
        private void Awake()
        {
            CDebug.Logx(CDEnum.ADV, "AdventureDataControl.Awake");
        }
		
        /// <summary>
        /// 開始
        /// </summary>
        private void Start()
        {
            // This relies on GameDataSaveSet.Instance already existing when the component starts.
            GameDataSaveSet.Instance.advDataControlUser.stageStatus = AdvStageStatus.start;
            CDebug.Logx(CDEnum.ADV, "AdventureDataControl.Start");
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void InitProcess()
        {
			BackStage.SetClear();
            CharsStage.SetClear();
            MainCamera.SetClear();
            UiBase.SetClear();
            CanvasSelect.SelectReset();

            // 初回処理。
            if (staticBackGround != null)
            {
                // White at full alpha shows the texture in its own colours, and the clear camera
                // background lets it show through behind the stage.
                _RawImage.enabled = true;
                _RawImage.color = new Color(1, 1, 1, 1);
                _RawImage.texture = staticBackGround;
                MainCamera.targetCamera.backgroundColor = Color.clear;
            }
            else
            {
				// With no background, the image is disabled and the camera clears to black
				// instead.
				_RawImage.enabled = false;
				_RawImage.color = new Color(0, 0, 0, 1);
				_RawImage.texture = null;
				MainCamera.targetCamera.backgroundColor = Color.black;
			}
            // The field is cleared whether or not it was used, so one assignment affects only one
            // initialisation.
            staticBackGround = null;
            UiBase.NoneWaits();
            UiBase.windowHide();
            // The window alpha comes from the model's options, so the data model must be assigned
            // when InitProcess runs.
            UiBase.SetWindowAlpha(avgDataModel.options.windowAlpha);
        }

        private void Update()
        {
        }

        /// <summary>
        /// 帯をつける
        /// </summary>
        public void FillColor(Texture2D t)
        {
            // Every pixel is overwritten with opaque black, and Apply uploads the change to the
            // GPU. GetPixels needs the texture to be readable.
            Color[] colors = t.GetPixels();
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.black;
            }
            t.SetPixels(colors);
            t.Apply();
        }

        /// <summary>
        /// 制御データリセット
        /// </summary>
        public static void OnResetControl()
        {
            // This static entry point releases the locks on the saved control data without an
            // instance of this component.
            GameDataSaveSet.Instance.advDataControlUser.SetLockRelease();
        }
    }
}
