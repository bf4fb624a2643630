/*
 * Runs a music player panel over extra data group 3. Showing the panel configures the track
 * buttons, stops any playback and shows details of track 0. Clicking a track plays it, and
 * clicking the playing one stops it. Playback loads the clip from an asset bundle in a coroutine,
 * and Update moves the slider with play progress until it reaches the end; tracks holds the
 * selected index, with -1 meaning none.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CoreSystem;
using System.Collections.Generic;
using System.Linq;
using CoreSystem.Expander;
using CoreSystem.SoundManager;

namespace ExtraScene
{
	public class ExtraBgmHandler : CoreMonoBehaviour
	{

		[SerializeField]
		[SetComponent("panel")]
		private GameObject _panel = null;
		
		[SerializeField]
		[SetComponent("panel/BgmMode/TrackText")]
		private TextMeshProUGUI _TrackText = null;

		[SerializeField]
		[SetComponent("panel/BgmMode/Pages/PlayTrackText")]
		private TextMeshProUGUI _PlayTrackText = null;

		[SerializeField]
		[SetComponent("panel/BgmMode/Pages/TrackSlider")]
		private Slider _TrackSlider = null;

		[SerializeField]
		[SetComponent("panel/BgmMode/Track")]
		private GameObject _Track = null;

		[SerializeField]
		[SetComponent("panel/BgmMode/Images/Image")]
		private Image _Images = null;
		
		[SerializeField]
		[SetComponent("panel/BgmMode/Track/Button_{0}", 70)]
		private ButtonExpander[] _Tracks = null;

		[SerializeField]
		[SetComponent("panel/BgmMode/Pages/PlayButton")]
		private ButtonExpander _PlayButton = null;
		
		[SerializeField]
		[SetComponent("panel/BgmMode/Pages/StopButton")]
		private ButtonExpander _StopButton = null;

		

		public int tracks = -1;
		private List<DataSet.ExtraDataSet> _datas;

		/// <summary>
		/// Stays non-null after the coroutine ends until BgmStop clears it, so Update keeps polling
		/// progress while the clip plays.
		/// </summary>
		public Coroutine playing;


		private void Awake()
		{
		}

		private void Start()
		{
			
		}

		private void Update()
		{
			if(IsShow && (playing != null))
			{
				_TrackSlider.value = SoundManager5.Instance.bgm.PlayPar();
				// Progress of exactly 1 counts as the end of the track and stops playback.
				if(_TrackSlider.value == 1)
				{
					BgmStop();
				}
			}
		}
		
		
		
		public void OnSetUp()
		{
			// データの読み込み
			_datas = ExtraSceneDatas.Instance.GetData(3);
			for(int i=0;i<_Tracks.Length;i++)
			{
				var t = _Tracks[i];
				t.name = "track"+i;
				t.buttonIndex = i;
				// Buttons beyond the data count are hidden. The rest show 1-based numbers and are
				// interactable only when the track is unlocked or debug switch 0 is on.
				if(i<_datas.Count)
				{
					t.MLabelTarget.text = (i+1).ToString();
					t.SetInteractableText(true);
					t.SetActiveCheck(false);
					t.SetInteractableText(
						SystemDataSet.Save.advDataControl.CheckBgmLog(_datas[i].ident) || GameDatas.debugSwitch[0]
					);
					t.gameObject.SetActive(true);
				}
				else
				{
					t.gameObject.SetActive(false);
				}
			}
			for(int i=0;i<_Tracks.Length;i++)
			{
				_Tracks[i].GetComponent<ButtonExpander>().SetActiveCheck(false);
			}
		}

		
		public void OnShowHide(bool b)
		{
			if(b)OnShow();
			else OnHide();
		}
		
		public void OnShow()
		{
			IsShow = true;

			OnSetUp();
			BgmStop();
			
			SelectTrack(0);
			_panel.SetActive(true);

		}
		public void OnHide()
		{
			IsShow = false;

			BgmStop();
			_panel.SetActive(false);
		}

		public void SelectTrack(ButtonEventData e)
		{
			// Clicking the track already selected acts as stop.
			if(tracks == e.buttonIndex)
			{
				BgmStop();
				return;
			}
			tracks = e.buttonIndex;
			BgmPlay();
			SelectTrack(e.buttonIndex);
		}

		public void SelectTrack(int n)
		{
			// Details show only for an index inside the data whose track is unlocked; otherwise
			// the title is cleared and the image hidden.
			if(n < _datas.Count && (SystemDataSet.Save.advDataControl.CheckBgmLog(_datas[n].ident) || GameDatas.debugSwitch[0]))
			{
				_TrackText.text = _datas[n].name;
				var fn = string.Format("extraimage@{0}",_datas[n].thum);
				_Images.sprite = AssetLoad.Load<Sprite>(fn);
				_Images.enabled = true;
				return;
			}
			_TrackText.text = "";
			_Images.enabled = false;
		}
		

		public void ViewTrack(ButtonEventData e)
		{
			SelectTrack(e.buttonIndex);
		}
		

		public void BgmPlay(ButtonEventData e)
		{
			BgmPlay();
		}
		
		public void BgmPlay()
		{
			if(tracks == -1 || !(SystemDataSet.Save.advDataControl.CheckBgmLog(_datas[tracks].ident) || GameDatas.debugSwitch[0]))return;
			if(playing != null)
			{
				// Stopping the previous loader first keeps an earlier clip from starting after
				// this one.
				StopCoroutine(playing);
			}
			playing = StartCoroutine(BgmPlayStart());
			_PlayTrackText.text = _datas[tracks].name;
			for(int i=0;i<_Tracks.Length;i++)
			{
				_Tracks[i].GetComponent<ButtonExpander>().SetActiveCheck(tracks == i);
			}
		}
		public IEnumerator BgmPlayStart()
		{
			// The clip is loaded while the bundle is mounted, then the bundle is unmounted with
			// false before playback.
			var fn = "musicaudio/"+_datas[tracks].file;
			yield return AssetLoad.AssetBundleMount(fn);
			var ac = AssetLoad.Load<AudioClip>(fn);
			AssetLoad.AssetBundleUnMount(fn,false);
			SoundManager5.Instance.PlayBgm(ac, false);
		}


		public void BgmStop(ButtonEventData e)
		{
			BgmStop();
		}
		
		public void BgmStop()
		{
			SoundManager5.Instance.StopBgm();
			_TrackSlider.value = 0;
			// Resetting tracks to -1 makes a later click on the same button play it again rather
			// than stop it.
			tracks = -1;

			if(playing != null)
			{
				StopCoroutine(playing);
			}
			playing = null;
			_PlayTrackText.text = "";
			
			
			for(int i=0;i<_Tracks.Length;i++)
			{
				_Tracks[i].GetComponent<ButtonExpander>().SetActiveCheck(false);
			}
		}

		public void BgmTrack(bool nx)
		{
			// Steps the selection with wraparound: with 10 tracks, 9 next becomes 0 and -1
			// previous becomes 9. It updates the details but does not play.
			if(nx)
			{
				tracks++;
			}
			else
			{
				tracks--;
			}

			if(tracks < 0)
			{
				tracks = _datas.Count-1;
			}

			if(tracks >= _datas.Count)
			{
				tracks = 0;
			}
			SelectTrack(tracks);
		}
		
		
		private IEnumerator StartProcess()
		{
			// Waits for the extra bundle to mount before activating this object as a modal.
			yield return AssetLoad.AssetBundleMount("extra");
			CoreModalControl.Instance.ActiveModal(gameObject);
		}
	}
}
