/*
 * Wraps one AudioSource as a named playback channel. It loads clips by file name through
 * AssetLoad, plays them with a delay, loop flag and start mode, and tracks the current file.
 * Stop(true) saves each file's position so a mode 2 Play resumes there, and PlayStor/PlayRestor
 * snapshot and replay a looping track.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Audio;

using DG.Tweening;

namespace CoreSystem.SoundManager {
	public class AudioManagerDatas {
		public string name = "";
		public string file = "";
		public AudioSource Source;
		public float Volume {
			set {
				Source.volume = value;
			}

			get {
				return Source.volume;
			}
		}
		public bool Mute {
			set {
				Source.mute = value;
			}

			get {
				return Source.mute;
			}
		}
		public bool next;
		public bool loop;
		public float masterVolume = 1.0f;

		/// <summary>
		/// Playback time in seconds per file name. Stop(true) writes it and start mode 2 reads it.
		/// </summary>
		Dictionary<string, float> _stopTime;

		// private
		string m_fileBackup = "";
		bool m_nextBackup;
		bool m_nextLoop;
		float m_VolumeBackup = 1.0f;
		bool m_loopBackup;
		SoundManager5 parent;

		/// <summary>
		/// Uses the given AudioSource if there is one, otherwise adds a new one to ob. Either way
		/// the source is routed to agrp and kept from playing on awake.
		/// </summary>
		public AudioManagerDatas(GameObject ob, string nm, float ms, AudioSource aus, AudioMixerGroup agrp, SoundManager5 pa) {
			_stopTime = new Dictionary<string, float>();

			parent = pa;
			name = nm;
			if(aus != null) {
				Source = aus;
			}else {
				Source = ob.AddComponent<AudioSource>();
			}
			Source.outputAudioMixerGroup = agrp;
			Source.playOnAwake = false;
			next = false;
			setVolume(ms);
		}

		public void DestroyClip() {
		}

		public void setVolume(float ms) {
			masterVolume = ms;
			Volume = 1f;
		}

		/// <summary>
		/// Stops the current clip, then starts fn at 0 (mode 0). The five-argument form below
		/// starts at fraction tm of the clip (mode 1).
		/// </summary>
		public void Play(string fn, float dl = 0.0f, bool lp = false, bool nx = false) {
			Stop();
			Play(fn, dl, lp, nx, 0.0f, 0);
		}
		public void Play(string fn, float dl, bool lp, bool nx, float tm) {
			Stop();
			Play(fn, dl, lp, nx, tm, 1);
		}

		public void Play(string fn, float dl, bool lp, bool nx, float tm, int tmm) {
			if(!(string.IsNullOrEmpty(fn) || fn == "stop")) {
				Play(PlayLoader(fn), fn, dl, lp, nx, tm, tmm);
			}
		}

		public void Play(AudioClip ac, string fn, float dl, bool lp, bool nx, float tm, int tmm) {
			if(!(string.IsNullOrEmpty(fn) || fn == "stop")) {
				Source.clip = ac;
				if(Source.clip != null) {
					file = fn;
					loop = lp;
					next = nx;
					Volume = 0.0f;
					Source.loop = loop;
					// Mode 1 seeks to tm times the length, so tm 0.5 on a 120 s clip starts at 60
					// s. Mode 2 uses the saved time for this file, or 0. Any other mode starts at
					// 0.
					switch(tmm) {
						case 1: {
							Source.time = Source.clip.length * tm;
							break;
						}
						case 2: {
							if (_stopTime.ContainsKey(file)) {
								Source.time = _stopTime[file];
							} else {
								Source.time = 0f;
							}
							break;
						}
						default: {
							Source.time = 0.0f;
							break;
						}
					}
					// A start at zero plays at full volume at once. A mid-clip start fades from 0
					// to 1 over 0.2 s.
					if(Source.time == 0) {
						Volume = 1;
					}else {
						Source.DOFade(1, 0.2f).SetEase(Ease.OutCubic);
					}
					Source.PlayDelayed(dl);

					CDebug.Sys("Play({0}:{1}/{2}) = {3}", tmm, name, Source.outputAudioMixerGroup, fn);
				}
			}
		}

		public void PlayPause(float tm) {
			Source.time = Source.clip.length * tm;
			Source.Play();
		}

		public void Play(AudioClip ac, float dl = 0.0f, bool lp = false, bool nx = false) {
			Stop();
			Source.clip = ac;
			if(Source.clip != null) {
				file = ac.name;
				loop = lp;
				Volume = 1.0f;
				next = nx;
				Source.loop = loop;
				Source.PlayDelayed(dl);
			}
		}

		public void Play() {
			CDebug.Sys("Play({0})", name);
			Source.Play();
		}

		public void PlayCheck(string fn, float dl, bool lp, bool nx) {
			// Restarts only for a different file, so repeated calls leave the playing track
			// running.
			if(file != fn) {
				Play(fn, dl, lp, nx);
			}
		}

		public void PlayCheck(AudioClip fn, float dl, bool lp, bool nx) {
			if(file != fn.name) {
				Play(fn, dl, lp, nx);
			}
		}

		public void PlayStor() {
			m_fileBackup = file;
			m_nextBackup = next;
			m_loopBackup = loop;
			m_VolumeBackup = Source.volume;
		}

		public void PlayRestor() {
			// Only a looping backup is replayed. A one-shot or empty backup leaves the channel
			// unchanged.
			if(!string.IsNullOrEmpty(m_fileBackup)) {
				if(m_loopBackup) {
					Stop();
					file = m_fileBackup;
					Source.clip = PlayLoader(m_fileBackup);
					Source.loop = m_loopBackup;
					Source.volume = m_VolumeBackup;
					Source.Play();
					next = m_nextBackup;
				}
			}
		}

		// 終了判定
		public float PlayPar() {
			float ret = 0;
			if(Source.clip != null) {
				// Played fraction of the clip: 30 s into a 120 s clip gives 0.25. Returns 0 with
				// no clip.
				ret = Source.time / Source.clip.length;
			}

			return ret;
		}

		public void Stop () {
			Stop(false);
		}

		public void Stop(bool bk) {
			// With bk true, the current time is saved under the file name for a mode 2 resume
			// before the clip is detached.
			Volume = 0;
			if(Source.clip != null) {
				if(bk) {
					_stopTime[file] = Source.time;
				}
				if(Source.isPlaying) {
					Source.Stop();
				}
				Source.clip = null;
			}
			file = "";
			next = false;
		}

		public void Pause() {
			if(Source.isPlaying) {
				Source.Pause();
			}
		}

		public void Reset() {
			name = "";
			file = "";
			Volume = 1;
			next = false;
		}

		private AudioClip PlayLoader(string fn) {
			AudioClip ret = null;
			if(name != "stop") {
				ret = AssetLoad.Load<AudioClip>(fn);
			}
			return ret;
		}
	}
}
