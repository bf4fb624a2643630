/*
 * Central audio hub that persists across scenes as a singleton. It routes BGM, several voice
 * channels, an ambient channel, pooled effect and system sounds, a test channel and video audio
 * through named groups of one AudioMixer. Each channel is an AudioManagerDatas built in Start
 * against its mixer group, so audioMixer must be assigned before Start runs. Volume options are
 * loaded from PlayerPrefs into the static Save, and SetOptionValue pushes them to the mixer as
 * decibels. BGM changes go through DOTween fades tracked by BgmState, while effect and system
 * sounds take a free slot from fixed-size pools.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;			// 追加

using DG.Tweening;

using UnityEngine.Video;


namespace CoreSystem.SoundManager
{
	/// <summary>
	/// サウンドマネージャー
	/// </summary>
	public class SoundManager5 : MonoBehaviour
	{
		public float fadeTime = 1.0f;

		// Mixiner
		public AudioMixer audioMixer;

		// VideoPlayer
		public VideoPlayer videoPlayer;

		// System
		public List<AudioManagerDatas> audios;

		// Fx
		public List<AudioManagerDatas> audiox;

		// voice
		public AudioManagerDatas voice;
		public AudioManagerDatas[] voices;
		public AudioManagerDatas voiceback;
		public AudioManagerDatas atoms;

		// Bgm
		public AudioManagerDatas bgm;

		// 音数
		public int FxCountMax = 5;
		/// <summary>
		/// Both pool sizes are read once in Start to build audiox and audios, and the Play and Stop
		/// loops use them as bounds, so they must not grow after Start.
		/// </summary>
		public int SystemCountMax = 3;

		public AudioManagerDatas test;


		// Mixer shujin
		private AudioMixerGroup MasterMixer;
		private AudioMixerGroup BgmMixer;
		private AudioMixerGroup SystemMixer;
		/// <summary>
		/// Holds every group matching "Voice"; Start uses entries 1 and 2, so the mixer needs at
		/// least three matching groups.
		/// </summary>
		private AudioMixerGroup[] VoiceMixer;
		private AudioMixerGroup FxMixer;


		private AudioMixerGroup TestMixer;
		/// <summary>
		/// This is the second group matching "test"; PlayTest switches the test channel between
		/// this group and TestMixer.
		/// </summary>
		private AudioMixerGroup TestChildMixer;




		// play bgm

			public enum BGMState {
				play,
				stop,
				stoping,
			}

		/// <summary>
		/// The state is play while a track runs or is queued, stoping while a fade-out tween is
		/// pending, and stop once silent; the PlayBgm overloads and StopBgm branch on it.
		/// </summary>
		public BGMState BgmState = BGMState.stop;

/// <summary>
/// Start hands this source to the bgm channel when it creates it, and video audio is later routed
/// into bgm.Source.
/// </summary>
public AudioSource bgmAudio;

		//*****************************************************
		//
		// singleton
		//
		//*****************************************************

		public static SoundManager5 _instance; // シングルトン

		public static SoundManager5 Instance
		{
			get{ return _instance; }
		}

		/// <summary>
		/// A second instance destroys its own GameObject and returns before touching _instance, so
		/// the first instance survives scene loads through DontDestroyOnLoad.
		/// </summary>
		private void Awake()
		{
			// singleton
			if(_instance != null){

				// シーン上のこのオブジェクト破棄
				Destroy(gameObject);
				return;
			}

			// singleton
			_instance = this;

			DontDestroyOnLoad(gameObject);

			CDebug.Sys("SoundManager5.Standby");

		}

		//*****************************************************
		//
		// 再生開始
		//
		//*****************************************************

		Coroutine _task;

		void Start()
		{

			// This must come before SetOptionValue at the end of Start, which reads Save.
			LoadSetting();


			// Both pools are replaced with fresh lists, so any entries set in the Inspector are
			// dropped and rebuilt below.
			audios = new List<AudioManagerDatas>();
			audiox= new List<AudioManagerDatas>();


			// Each lookup takes the first match, and indexing the returned array throws if the
			// mixer has no group of that name.
			MasterMixer = audioMixer.FindMatchingGroups("Master")[0];
			BgmMixer = audioMixer.FindMatchingGroups("Bgm")[0];
			SystemMixer = audioMixer.FindMatchingGroups("System")[0];
			FxMixer = audioMixer.FindMatchingGroups("Fx")[0];
			VoiceMixer = audioMixer.FindMatchingGroups("Voice");

			TestMixer = audioMixer.FindMatchingGroups("test")[0];
			TestChildMixer = audioMixer.FindMatchingGroups("test")[1];

			// Channels are created only when not already assigned; each one attaches to this
			// GameObject and is given this manager.
			if(bgm == null)bgm = new AudioManagerDatas(this.gameObject,"bgm",1.0f,bgmAudio,BgmMixer,this);

			if(voice == null)voice = new AudioManagerDatas(this.gameObject,"voice",1.0f,null,VoiceMixer[1],this);
			if(voices == null){
				voices = new AudioManagerDatas[2];
				// Both voice slots share VoiceMixer[1] with voice, while voiceback uses
				// VoiceMixer[2].
				if(voices[0] == null)voices[0] = new AudioManagerDatas(this.gameObject,"voice1",1.0f,null,VoiceMixer[1],this);
				if(voices[1] == null)voices[1] = new AudioManagerDatas(this.gameObject,"voice2",1.0f,null,VoiceMixer[1],this);
			}
			if(voiceback == null)voiceback = new AudioManagerDatas(this.gameObject,"backvoice",1.0f,null,VoiceMixer[2],this);

			if(atoms == null)atoms = new AudioManagerDatas(this.gameObject,"atoms",1.0f,null,FxMixer,this);

			if(test == null)test = new AudioManagerDatas(this.gameObject,"test",1.0f,null,TestMixer,this);

			audios.Clear();

			for(int i = 0;i < SystemCountMax;i++){
				audios.Add(new AudioManagerDatas(this.gameObject,"audios"+i,1.0f,null,SystemMixer,this));
			}

			audiox.Clear();

			for(int i = 0;i < FxCountMax;i++){
				audiox.Add(new AudioManagerDatas(this.gameObject,"audiox"+i,1.0f,null,FxMixer,this));
			}

			SetOptionValue();

		}


		/// <summary>
		/// サウンドマネージャーを作成、シングルトン
		/// </summary>
		public static void AddSoundManager(){

				// Nothing happens when an instance already exists. AddComponent runs Awake
				// immediately, but Start runs later, after audioMixer is loaded from Resources,
				// which Start's group lookups need.
				if (_instance == null) {

					GameObject o = new GameObject("SoundManager");

					SoundManager5 ss = o.AddComponent<SoundManager5>();

					ss.audioMixer = Resources.Load<AudioMixer>("coreAudioMixer");



					ss.videoPlayer = o.AddComponent<VideoPlayer>();
					ss.videoPlayer.playOnAwake = false;
					ss.videoPlayer.renderMode = VideoRenderMode.CameraFarPlane;

					// Camera.current can be null outside rendering; the clip-based PlayVideo
					// overloads replace this with the Camera on Main Camera.
					ss.videoPlayer.targetCamera = Camera.current;


				}

		}



		//------------------------------------------
		//■サウンドオプション
		//------------------------------------------




		public static AudioDataSet Save;

		//	Save
		public static void SaveSetting(){


			// Writes Save under the same key that LoadSetting reads; when Save is still null it
			// only creates a default set and writes nothing.
			if(Save != null){

				BinaryLoad.SetPlayerPrefs("GameSystemAudioDataSet",Save);

			}else{

				Save = new AudioDataSet();
			}


			CDebug.Sys("SoundManager5.Standby.AudioDataSet.Save");

		}



		public static void LoadSetting(){


			// Replaces Save with what is stored under that key, passing a fresh AudioDataSet as
			// the second argument.
			Save = BinaryLoad.GetPlayerPrefs("GameSystemAudioDataSet",new AudioDataSet());

			CDebug.Sys("SoundManager5.AudioDataSet.Load");


		}



		/// <summary>
		/// Maps a 0..1 value to mixer decibels as 40·log10(a): 1 gives 0 dB, 0.5 gives about -12.04
		/// dB and 0.1 gives -40 dB. Exactly 0 returns -80 dB, the mixer floor, because log10(0) is
		/// negative infinity.
		/// </summary>
		public float par2db(float a){

			if(a == 0.0f){

				return -80.0f;
			}else{

				return 40.0f * Mathf.Log10(a);

			}

		}

		/// <summary>
		/// Returns 10^(y/10), so -10 gives 0.1 and 0 gives 1.
		/// </summary>
		public float db2par(float y){

			return Mathf.Pow(10.0f,y / 10.0f);

		}



		/// <summary>
		/// Pushes each saved volume to the exposed mixer parameters. v01Volume starts at -80 dB and
		/// is raised per line by the voice play methods.
		/// </summary>
		public void SetOptionValue(){

			audioMixer.SetFloat("MasterVolume",par2db(Save.MasterVolume));
			audioMixer.SetFloat("BgmVolume", par2db(Save.BgmVolume));
			audioMixer.SetFloat("SystemVolume", par2db(Save.SystemVolume));
			audioMixer.SetFloat("FxVolume", par2db(Save.FxVolume));
			audioMixer.SetFloat("VoiceVolume", par2db(Save.VoiceVolume));
			audioMixer.SetFloat("v01Volume", par2db(0));
			audioMixer.SetFloat("v02Volume", par2db(Save.VoiceBackVolume));

		}

		/// <summary>
		/// Uses the same mapping but reads from o instead of Save, which is left unchanged.
		/// </summary>
		public void SetOptionValue(AudioDataSet o){

			audioMixer.SetFloat("MasterVolume",par2db(o.MasterVolume));
			audioMixer.SetFloat("BgmVolume", par2db(o.BgmVolume));
			audioMixer.SetFloat("SystemVolume", par2db(o.SystemVolume));
			audioMixer.SetFloat("FxVolume", par2db(o.FxVolume));
			audioMixer.SetFloat("VoiceVolume", par2db(o.VoiceVolume));
			audioMixer.SetFloat("v01Volume", par2db(0));
			audioMixer.SetFloat("v02Volume", par2db(o.VoiceBackVolume));

		}




		/// <summary>
		/// Silences the voice and ambient channels while keeping bgm and test audible.
		/// </summary>
		public void SetTestMute(){

			voice.Mute = true;
			voiceback.Mute = true;
			voices[0].Mute = true;
			voices[1].Mute = true;
			atoms.Mute = true;

			bgm.Mute = false;
			test.Mute = false;


		}


		/// <summary>
		/// s must be the name of an exposed mixer parameter, and y is a 0..1 value converted
		/// through par2db.
		/// </summary>
		public void SetMixerVolume(string s,float y){

			audioMixer.SetFloat(s, par2db(y));


		}

		/// <summary>
		/// Adds the two decibel values. With Master at 0.5 (-12.04 dB) and Fx at 0.1 (-40 dB) the
		/// sum is -52.04, which is below -50, so it reports muted.
		/// </summary>
		public bool isMasterMute(){


			float MasterVolume = 0.0f;
			float FxVolume = 0.0f;
			audioMixer.GetFloat("MasterVolume",out MasterVolume);
			audioMixer.GetFloat("FxVolume",out FxVolume);
			float sp = FxVolume + MasterVolume;
			CDebug.Sys("SoundManager5.isMasterMute = {0}",sp);

			if(sp < -50){
				return true;
			}else{
				return false;
			}

		}

		/// <summary>
		/// Checks Master plus Bgm because video audio is played through bgm.Source, and uses the
		/// same -50 dB threshold.
		/// </summary>
		public bool isMovieMute(){

			float MasterVolume = 0.0f;
			float FxVolume = 0.0f;
			audioMixer.GetFloat("MasterVolume",out MasterVolume);
			audioMixer.GetFloat("BgmVolume",out FxVolume);
			float sp = FxVolume + MasterVolume;
			CDebug.Sys("SoundManager5.isMasterMute = {0}",sp);

			if(sp < -50){
				return true;
			}else{
				return false;
			}


		}



	//
	// testモード
	//

		public void PlayTest(AudioClip fn,bool agrp){

			// When agrp is true, the test channel goes through the second "test" group instead of
			// the first.
			if(agrp){
				test.Source.outputAudioMixerGroup = TestChildMixer;
			}else{

				test.Source.outputAudioMixerGroup = TestMixer;
			}

			test.Play(fn,0.0f);
		}

		public void StopTest(){

			test.Stop();

		}



	//
	// allstop
	//

		public void StopAllwoBgm(){

			// Stops the voice, ambient and system slots, while bgm and the effect pool keep
			// playing.
			voice.Stop();
			voiceback.Stop();
			voices[0].Stop();
			voices[1].Stop();
			atoms.Stop();

			foreach(var f in audios){
				f.Stop();
			}

		}


		/// <summary>
		/// Stops every channel except test, bgm included, with no fade and without changing
		/// BgmState.
		/// </summary>
		public void StopAll(){

			bgm.Stop();

			voice.Stop();
			voiceback.Stop();
			voices[0].Stop();
			voices[1].Stop();
			atoms.Stop();

			foreach(var f in audios){
				f.Stop();
			}

			foreach(var f in audiox){
				f.Stop();
			}

		}


		/// <summary>
		/// Does the same as StopAll except that bgm keeps playing.
		/// </summary>
		public void StopSoundAll(){

			voice.Stop();
			voiceback.Stop();
			voices[0].Stop();
			voices[1].Stop();
			atoms.Stop();

			foreach(var f in audios){
				f.Stop();
			}

			foreach(var f in audiox){
				f.Stop();
			}

		}


	//
	// bgm
	//
		[Obsolete]
		public void PlayBgm(string fn, int rs, float sk){

			// A pending fade-out is overridden by an immediate switch to fn, even when fn is the
			// current file.
			if( BgmState == BGMState.stoping){

				FadeBgmPlay(fn,rs,0.0f);

				return;

			}


		// Same bgm
		if(bgm.file != fn){

			// For a different file, it fades out over sk seconds only while something is playing;
			// otherwise it switches with a zero-length fade. The same file while not fading is
			// left alone.
			if(BgmState == BGMState.play && sk > 0.0f){
				// frshion

				FadeBgmPlay(fn,rs,sk);
				return;



			}


			// last
			CDebug.Sys("SoundManager5.PlayBgm({0}) = {1}" ,bgm.file,fn);



			FadeBgmPlay(fn,rs,0.0f);


		}


	}



	//
	// bgm ac
	//
		public void PlayBgm(AudioClip ac, string fn, int rs, float sk){

			// Follows the same rules for a clip, but bgm.file is compared with fn, not with the
			// clip's name.
			if( BgmState == BGMState.stoping){

				FadeBgmPlay(ac,fn,rs,0.0f);

				return;

			}


		// Same bgm ac ?
		if(bgm.file != fn){

			if(BgmState == BGMState.play && sk > 0.0f){
				// frshion

				FadeBgmPlay(ac,fn,rs,sk);
				return;



			}


			// last
			CDebug.Sys("SoundManager5.PlayBgm({0}) = {1} -> {2}" ,ac,bgm.file,fn);



			FadeBgmPlay(ac,fn,rs,0.0f);



		}


	}




		/// <summary>
		/// Kills any running fade first so an older OnComplete cannot stop the new track. It resets
		/// volume to 1 because DOFade animates the source volume down from its current value, and
		/// when the fade ends it stops and plays fn with rs.
		/// </summary>
		[Obsolete]
		void FadeBgmPlay(string fn,int rs,float n){

			// Fade out fade in

		    bgm.Source.DOKill();

			BgmState = BGMState.stoping;

		    bgm.Volume = 1.0f;

			bgm.Source.DOFade(0.0f, n).SetEase(Ease.InCubic).OnComplete(

			() =>{

				BgmState = BGMState.stop;

				bgm.Stop(true);
				BgmState = BGMState.play;

				bgm.Play(fn,0.0f,true,false,0,rs);


			}

			);


		}


		/// <summary>
		/// The clip variant runs the same sequence and starts ac under the name fn.
		/// </summary>
		void FadeBgmPlay(AudioClip ac,string fn,int rs,float n){

			// Fade out fade in

		    bgm.Source.DOKill();

			BgmState = BGMState.stoping;

		    bgm.Volume = 1.0f;

			bgm.Source.DOFade(0.0f, n).SetEase(Ease.InCubic).OnComplete(

			() =>{

				BgmState = BGMState.stop;

				bgm.Stop(true);
				BgmState = BGMState.play;

				bgm.Play(ac,fn,0.0f,true,false,0,rs);


			}

			);


		}


		/// <summary>
		/// Coroutine form of the clip fade: with n of 0 or less it skips the tween and switches at
		/// once. It runs only when started with StartCoroutine.
		/// </summary>
		IEnumerator FadeBgmPlayFunction(AudioClip ac,string fn,int rs,float n){

			// Fade out fade in

		    bgm.Source.DOKill();

			BgmState = BGMState.stoping;

		    bgm.Volume = 1.0f;

			if(n > 0.0f){
				yield return bgm.Source.DOFade(0.0f, n).SetEase(Ease.InCubic).WaitForCompletion();
			}

				BgmState = BGMState.stop;

				bgm.Stop(true);
				BgmState = BGMState.play;

				bgm.Play(ac,fn,0.0f,true,false,0,rs);


		}




		public void StopBgm(){

			StopBgm(0);

		}

		public void StopBgm(float sk){

			// Does nothing when already stopped. When a fade-out is running, a new zero-length
			// fade replaces it and cuts it short.
			if(BgmState != BGMState.stop){

				FadeBgm(BgmState == BGMState.stoping ? 0.0f : sk);

			}

		}


		/// <summary>
		/// Stops at once with no tween: it kills pending fades so no callback stops the source
		/// later, and restores volume 1 for the next play.
		/// </summary>
		public void StopBgmKill(){

			bgm.Source.DOKill();

			bgm.Stop(true);
			BgmState = BGMState.stop;
			bgm.Volume = 1.0f;

		}




		/// <summary>
		/// BgmState stays stoping until the tween completes, and that is the state PlayBgm and
		/// StopBgm check.
		/// </summary>
		void FadeBgm(float n){



			// Fade out

		    bgm.Source.DOKill();

			BgmState = BGMState.stoping;

		    bgm.Volume = 1.0f;

			bgm.Source.DOFade(0.0f, n).SetEase(Ease.InCubic).OnComplete(

			() =>{

				BgmState = BGMState.stop;

				bgm.Stop(true);

			}
			);





		}


		/// <summary>
		/// Unlike the rs and sk overload, these always restart, even for the current file, and
		/// always pass rs as 0.
		/// </summary>
		public void PlayBgm(string fn){


			FadeBgmPlay(fn,0, 0.0f);

		}

		public void PlayBgm(string fn, float tm){


			FadeBgmPlay(fn,0,tm);

		}


		public void PlayBgmTime(AudioClip ac, string fn, float tm){


			FadeBgmPlay(ac,fn,0,tm);

		}



		/// <summary>
		/// Kills fades, hands tm to bgm.PlayPause and leaves the state at play.
		/// </summary>
		public void PlayPauseBgm(float tm){

			bgm.Source.DOKill();

			BgmState = BGMState.stop;

			BgmState = BGMState.play;


			bgm.PlayPause(tm);


		}



		/// <summary>
		/// Stops immediately and restarts with ac, using the clip's name as the file key. rs true
		/// passes 2 as the last Play argument and false passes 0, while a null clip leaves BGM
		/// stopped.
		/// </summary>
		public void PlayBgm(AudioClip ac, bool rs = false){


			bgm.Source.DOKill();

			BgmState = BGMState.stop;

			bgm.Stop(true);


			if(ac != null){
			BgmState = BGMState.play;


			bgm.Play(ac, ac.name,0.0f, true, false, 0, rs ? 2 : 0);

			}




		}


		public void PauseBgm(){



			// Pausing does not change BgmState, so StopBgm and PlayBgm still treat the track as
			// playing.
			bgm.Pause();

		}


		//
		// 音声(動画)
		//

		public void PlayVideo(VideoClip movie){

			if(movie != null){


			// BGM is cut first because movie track 0 is routed into bgm.Source, so movie sound
			// follows the Bgm mixer volume. Nothing plays when no object named Main Camera exists.
			StopBgmKill();

			GameObject cs = GameObject.Find("Main Camera");

			if(cs != null){

				videoPlayer.targetCamera = cs.GetComponent<Camera>();

				videoPlayer.source = VideoSource.VideoClip;
				videoPlayer.clip = movie;

				videoPlayer.EnableAudioTrack(0,true);
				videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;

				videoPlayer.SetTargetAudioSource(0,bgm.Source);

				videoPlayer.Play();

				}


				}

		}


		public void PlayVideo(VideoClip movie,VideoPlayer.EventHandler ev){

			if(movie != null){


			StopBgmKill();

			GameObject cs = GameObject.Find("Main Camera");

			if(cs != null){

				videoPlayer.targetCamera = cs.GetComponent<Camera>();

				videoPlayer.isLooping = true;
				// Loops the movie and invokes ev at each loop point. StopVideo(ev) must get the
				// same delegate to unsubscribe it, or handlers pile up across calls.
				videoPlayer.loopPointReached += ev;

				videoPlayer.source = VideoSource.VideoClip;
				videoPlayer.clip = movie;

				videoPlayer.EnableAudioTrack(0,true);
				videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;

				videoPlayer.SetTargetAudioSource(0,bgm.Source);

				videoPlayer.Play();

				}


				}

		}



		/// <summary>
		/// URL playback starts asynchronously: Prepare runs here and PrepareCompleted starts
		/// playback. The camera target is not changed, and BGM is killed even when Main Camera is
		/// missing and nothing is prepared.
		/// </summary>
		public void PlayVideo(string uri){
			StopBgmKill();


			GameObject cs = GameObject.Find("Main Camera");

			if(cs != null){

				videoPlayer.source = VideoSource.Url;
				videoPlayer.url = uri;

				videoPlayer.EnableAudioTrack(0,true);
				videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;

				videoPlayer.SetTargetAudioSource(0,bgm.Source);

				videoPlayer.prepareCompleted += PrepareCompleted;
				videoPlayer.Prepare();

				}


		}


		void PrepareCompleted(UnityEngine.Video.VideoPlayer vp){

			// The handler unsubscribes itself so that a later Prepare does not trigger an extra
			// Play.
			vp.prepareCompleted -= PrepareCompleted;
			vp.Play();

		}



		public void PauseVideo(){


			videoPlayer.Pause();


		}

		public void StopVideo(){

			videoPlayer.Stop();
			videoPlayer.clip = null;

		}



		public void StopVideo( VideoPlayer.EventHandler ev){

			videoPlayer.Stop();
			videoPlayer.isLooping = false;
			videoPlayer.loopPointReached -= ev;

			videoPlayer.clip = null;

		}



		/// <summary>
		/// Runs ac while the player reports the last frame index, frameCount - 1, such as frame 299
		/// of 300. Each call checks again, so ac can run on every call made during that frame.
		/// </summary>
		public void UpdateVideo(Action ac){

			if(videoPlayer.isPlaying){
			if(videoPlayer.frame == (long)videoPlayer.frameCount - 1 ){

				ac();

			}
			}

		}




		//
		//	voice
		//

		public void PlayVoice(string fn, bool ck, int nt){

		// ck true skips a replay when fn equals the current voice file, while ck false always
		// restarts.
		if(!string.IsNullOrEmpty(fn)){

			if(voice.file != fn || ck == false){
				playVoiceExec(fn, null, ck, nt, Save);
				return;
			}


		}
		}

		public void PlayVoice(AudioClip ac, string fn, bool ck = false, int nt = 0){

		if(!string.IsNullOrEmpty(fn) && ac != null){

			// The clip overload compares the clip's name, not fn, with voice.file and passes only
			// the clip on.
			if(voice.file != ac.name || ck == false){
				playVoiceExec(null, ac, ck, nt, Save);
				return;
			}


		}
		}


		/// <summary>
		/// nt of -1 sets v01Volume to 0 dB. Any other nt selects aud.subVoiceVolume[nt], so it must
		/// be a valid index.
		/// </summary>
		private void playVoiceExec(string fn, AudioClip ac, bool ck, int nt, AudioDataSet aud){

				voice.Stop();

				if(nt == -1){
					audioMixer.SetFloat("v01Volume",par2db(1.0f));		// 個別ボイスでチェックしない
				}else{
					audioMixer.SetFloat("v01Volume",par2db(aud.subVoiceVolume[nt]));		// 個別ボイスはサブ別途チェック
				}

			if(ac != null){
				voice.Play(ac);		// 再生
			}else{
				voice.Play(fn);		// 再生
			}


		}


		public void StopVoice(){

			if(voice != null){

			voice.Stop();		// 停止


			}

		}


		//
		//	voice2
		//
		public void PlayVoice2(string fn, int nk){


		if(!string.IsNullOrEmpty(fn)){

				playVoiceExec2(fn, nk, Save);

		}
		}



		/// <summary>
		/// The per-line volume index comes from the path: split on '/', take segment 1 when there
		/// are three segments or segment 0 otherwise, and strip "voiceaudio". For "a/voiceaudio3/b"
		/// that leaves "3" and uses subVoiceVolume[3]. An empty remainder means full volume, and a
		/// non-numeric one makes int.Parse throw.
		/// </summary>
		private void playVoiceExec2(string fn, int nk, AudioDataSet aud){

				// nk indexes the two-slot voices array, so only 0 and 1 are valid.
				voices[nk].Stop();


				string[] mm = fn.Split('/');

				int cr = (mm.Length == 3 ? 1:0);

				string sk = mm[cr].Replace("voiceaudio","");


				if(string.IsNullOrEmpty(sk)){
					audioMixer.SetFloat("v01Volume",par2db(1.0f));		// 個別ボイスでチェックしない
				}else{
					int nt = int.Parse(sk);
					audioMixer.SetFloat("v01Volume",par2db(aud.subVoiceVolume[nt]));		// 個別ボイスはサブ別途チェック
				}



			voices[nk].Play(fn);		// 再生




		}




		public void StopVoice2(int nk){

			if(voices[nk] != null){

			voices[nk].Stop();		// 停止

			}

		}



		/// <summary>
		/// Reports whether the configured volume is nonzero: the main voice volume for -1, or the
		/// per-line entry nt otherwise.
		/// </summary>
		public bool GetVolPlayVoice(int nt){

			if(nt == -1){

				return !(Save.VoiceVolume == 0.0f);


			}else{

				return !(Save.subVoiceVolume[nt] == 0.0f);

			}


		}






		//
		// 緊急voice
		//
		public void StorVoice(){


			voice.PlayStor();

		}

		//
		// 緊急voice戻す
		//
		public void RestorVoice(){

			voice.PlayRestor();

		}


		public float GetVoiceTime(){

			return voice.Source.time;

		}


		public bool IsVoicePlay(){

			// A looping voice counts as not playing.
			return voice.Source.isPlaying && !voice.Source.loop;

		}



		//
		// Atoms
		//

		public void PlayAtoms(string fn){



		// Starts only when fn differs from the current ambient file, so repeated calls leave the
		// current playback running.
		if(atoms.file != fn){

			atoms.Play(fn,0.0f, true, true);		// 再生


			}



		}


		public void PlayAtoms(AudioClip ac){


		// Null clips are ignored, and the clip's name is the key compared with atoms.file.
		if(ac != null && atoms.file != ac.name){

			atoms.Play(ac,0.0f, true, true);		// 再生

			}

		}

		public void StopAtoms(){

			atoms.Stop();

		}


		public void MuteAtoms(bool b){
			atoms.Mute = b;
		}


		//
		// VoiceBack
		//

		public void PlayVoiceBack(string fn){




		// Uses the same rule as the ambient channel: an unchanged name does not restart it.
		if(voiceback.file != fn){

			voiceback.Play(fn,0.0f, true, true);		// 再生

			}



		}


		public void PlayVoiceBack(AudioClip ac){


		if(ac != null && voiceback.file != ac.name){

			voiceback.Play(ac,0.0f, true, true);		// 再生

			}



		}

		public void StopVoiceBack(){

			voiceback.Stop();

		}


		public void MuteVoiceBack(bool b){
			voiceback.Mute = b;
		}



		//
		// sound
		//
		public void PlaySound(string n, string fn, float dl){

			// Takes the first idle slot among the FxCountMax effect slots. When all are busy, slot
			// 0 is cut off and reused.
			AudioManagerDatas p = null;


		for(int i = 0;i < FxCountMax;i++){

			if(!audiox[i].Source.isPlaying){
				p = audiox[i];
				break;
			}

		}

		if(p == null){
			p = audiox[0];
		}

			// The tag n lets StopSound(n) stop this sound later, and a reused slot takes the new
			// tag.
			p.name = n;

			p.Play(fn,dl,false,false);		// 再生

		}


		public void PlaySound(string n, AudioClip ac, float dl){

			AudioManagerDatas p = null;


		for(int i = 0;i < FxCountMax;i++){

			if(!audiox[i].Source.isPlaying){
				p = audiox[i];
				break;
			}

		}

		if(p == null){
			p = audiox[0];
		}

			p.name = n;

			p.Play(ac,dl,false,false);		// 再生

		}


		public void StopSound(){

		for(int i = 0;i < FxCountMax;i++){

			audiox[i].Stop();

		}


		}


		/// <summary>
		/// Stops every effect slot whose tag equals n, so several sounds sharing a tag stop
		/// together.
		/// </summary>
		public void StopSound(string n){


		for(int i = 0;i < FxCountMax;i++){

			if(audiox[i].name == n){

				audiox[i].Stop();

			}

		}


		}






		//
		// system
		//
		public void PlaySystem(string n, string fn, float dl){

			// System sounds follow the same free-slot rule over SystemCountMax slots.
			AudioManagerDatas p = null;


		for(int i = 0;i < SystemCountMax;i++){

			if(!audios[i].Source.isPlaying){
				p = audios[i];
				break;
			}

		}

		if(p == null){
			p = audios[0];
		}

			p.name = n;

			p.Play(fn,dl,false,false);		// 再生

		}


		public void PlaySystem(string n, AudioClip cp, float dl){

			// Presetting slot 0 gives the same fallback as the null check in the string overload.
			AudioManagerDatas p = audios[0];


		for(int i = 0;i < SystemCountMax;i++){

			if(!audios[i].Source.isPlaying){
				p = audios[i];
				break;
			}

		}

			p.name = n;

			p.Play(cp,dl,false,false);		// 再生

		}


		public void PlaySystem(string fn){

			// Shortcut with tag "sys" and no delay.
			PlaySystem("sys",fn,0.0f);

		}


		public void PlaySystem(AudioClip cp){

			PlaySystem("sys",cp,0.0f);

		}




		public void StopSystem(){

			for(int i = 0;i < SystemCountMax;i++){

				audios[i].Stop();

			}

		}


		public void StopSystem(string n){


		for(int i = 0;i < SystemCountMax;i++){

			if(audios[i].name == n){

				audios[i].Stop();

			}

		}


		}



	}
}
