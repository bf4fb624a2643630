/*
 * Plays one movie clip as a modal screen. Start registers the object with the modal controller,
 * and OnOpen runs ShowMotion. ShowMotion logs the clip name, mounts and loads the clip from an
 * asset bundle, hands it to the shared video player, waits for the clip's length, then asks the
 * modal controller to go to the "next" node. The static movieName must be set before the screen
 * opens. OnClose pauses the video and fades the front view only if the wait's callback set
 * _movieEnd, and then stops the video.
 */
using UnityEngine;
using UnityEngine.Video;
using DG.Tweening;
using System.Collections;
using CoreSystem;
using SoundManager = CoreSystem.SoundManager;
using CoreSystem.Expander;

// コントロール制御
public class MoviePlayControl : ControlBase, IModalStartDelay
{

	//------------------------------------------------------------------------------------
	#region ワークデータ

	// イベント用データ
	public static string movieName;
	public static float duration;

	/// <summary>
	/// Clip loaded in ShowMotion; its length sets how long the screen waits.
	/// </summary>
	VideoClip _movie;

	private float	addtime;

	#endregion

	//-----------------------------------------------------
	#region デバック

	public string nowTime;
	public string clipTime;
	public string testfile;

	#endregion

	//------------------------------------------------------------------------------------
	#region コンポーネント

	#endregion

	//------------------------------------------------------------------------------------
	#region Unityイベント

	private void Awake()
	{

		// A non-empty testfile set in the inspector replaces the movieName chosen by the event.
		if (!string.IsNullOrEmpty(testfile)){
			movieName = testfile;
		}

	}

	// 初期化
	private void Start()
	{

		// Cleared on each start so CloseMotion skips the fade unless this playback's wait callback
		// has run.
		_movieEnd = false;

		CoreModalControl.Instance.ActiveModal(gameObject);

	}

	// 更新
	private void Update()
	{

		// Copies the player time into a string every frame so it can be watched in the inspector.
		nowTime = SoundManager.SoundManager5.Instance.videoPlayer.time.ToString();

	}

    #endregion

	//------------------------------------------------------------------------------------
	#region イベントデータ

	// 入力操作
	public override void OnKeyUpdate()
	{
		
	}

	// ボタン押下
	public void OnPointerClick(ButtonEventData e)
	{

	}

	#endregion

	//-----------------------------------------------------
	#region 動画再生

	private bool _movieEnd;

	/// <summary>
	/// This signature matches VideoPlayer's event handler delegate, so it can be attached to a
	/// player event; the parameterless overload below does the same from other callers.
	/// </summary>
	public void OnEndMoview(VideoPlayer vp)
	{

		CoreModalControl.Instance.RestorModalGoNode("next");

	}

	public void OnEndMoview()
	{

		CoreModalControl.Instance.RestorModalGoNode("next");

	}

	#endregion

	//-----------------------------------------------------
	#region オープン・クローズ

	// オープン
	public override IEnumerator OnOpen()
	{

		OnlockInput();
		yield return ShowMotion();

	}

	// クローズ
	public override IEnumerator OnClose()
	{

		OnlockInput();
		yield return CloseMotion();

	}

	// 動画再生開始
	private IEnumerator ShowMotion()
	{

		IsShow = true;

		SystemDataSet.Save.advDataControl.SetSceneLog(movieName);

		_FrontView.OpenFirst();

		// The bundle must finish mounting before LoadToUnMount can read the clip from it.
		yield return AssetLoad.AssetBundleMount(movieName);
		_movie = AssetLoad.LoadToUnMount<VideoClip>(movieName);

		SoundManager.SoundManager5.Instance.PlayVideo(_movie);

		// VideoClip.length is a double in seconds; for example, a 12.5 s clip gives a 12.5 s wait.
		float wait = (float)_movie.length;
		Debug.Log(StringExtensions.Field("MoviePlayControl.wait", wait));

		clipTime = SoundManager.SoundManager5.Instance.videoPlayer.clip.length.ToString();

		yield return new WaitForSecondsSkip(wait, null, () => {
			_movieEnd = true;
		});

		// Runs after the wait ends and moves the modal flow on whether or not the movie finished
		// on its own.
		CoreModalControl.Instance.RestorModalGoNode("next");

	}

	// 動画終了
	private IEnumerator CloseMotion()
	{

		IsShow = false;

		if (_movieEnd){
			SoundManager.SoundManager5.Instance.PauseVideo();
			yield return _FrontView.CloseMotion(0.5f, 0f);
		}

		// Stops the video on every close, including the path that skipped the fade.
		SoundManager.SoundManager5.Instance.StopVideo();

	}

	#endregion

}
