/*
 * Exercises SoundManager5 on its own. Start makes a fresh data folder, stores saved audio settings
 * in PlayerPrefs when given, adds AssetLoad and the sound manager and runs one frame. Clip writes
 * a silent wav into a bundle folder under the Standalone path, mounts it and loads it as an
 * AudioClip. The facts step frames at 60 a second, as the timings show, and check BGM fades and
 * resume positions, pause and resume, mixer volumes and channels, video end detection, fetching
 * over a file URI in HTTP storage mode, and that empty file names play nothing.
 */
using System.IO;
using System.Linq;
using CoreSystem;
using CoreSystem.SoundManager;
using Example;
using UnityEngine;
using UnityEngine.Video;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    public class SoundTests
    {
        /// <summary>The sound manager as GameStarter makes it, after its first frame, with the settings saved before.</summary>
        static SoundManager5 Start(string name, AudioDataSet saved = null)
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", name));
            // The settings are stored before the manager is added, so it finds them when it
            // starts.
            if (saved != null) BinaryLoad.SetPlayerPrefs("GameSystemAudioDataSet", saved);
            AssetLoad.AddAssetLoad();
            SoundManager5.AddSoundManager();
            Host.Step();
            return SoundManager5.Instance;
        }

        /// <summary>A wav of this length in its bundle under the Standalone folder, mounted and loaded as the ADV does.</summary>
        static AudioClip Clip(string file, float seconds)
        {
            // A bundle is a folder named by the path, holding one wav named after its last part,
            // e.g. bgm/snd01/snd01.wav.
            Wav(Path.Combine(AssetLoad.StandaloneDataPath(), file, Path.GetFileName(file) + ".wav"), seconds);
            SoundManager5.Instance.StartCoroutine(AssetLoad.AssetBundleMount(file));
            return AssetLoad.LoadToUnMount<AudioClip>(file);
        }

        [Fact]
        public void BgmFadesOutOverTheFramesAskedAndComesBackAtItsStoredTime()
        {
            var sm = Start(nameof(BgmFadesOutOverTheFramesAskedAndComesBackAtItsStoredTime));
            var first = Clip("bgm/snd01", 10f);
            sm.PlayBgm(first, "bgm/snd01", 0, 0.3f);
            Host.Step(61);
            Assert.True(sm.bgm.Source.isPlaying);
            // 61 frames after the start, about one second has played.
            Assert.Equal(1f, sm.bgm.Source.time, 2);

            sm.PlayBgm(Clip("bgm/snd02", 10f), "bgm/snd02", 0, 0.3f);
            // Nine frames into the 0.3 second change, the old clip is still fading in the stoping
            // state; after eighteen frames (0.3 s) the new clip plays from 0 at full volume.
            Host.Step(9);
            Assert.Equal(("snd01", SoundManager5.BGMState.stoping), (sm.bgm.Source.clip.name, sm.BgmState));
            Assert.InRange(sm.bgm.Volume, 0.3f, 0.95f);
            Host.Step(9);
            Assert.Equal(("snd02", 1f, 0f), (sm.bgm.Source.clip.name, sm.bgm.Volume, sm.bgm.Source.time));

            Host.Step(60);
            sm.PlayBgm(first, "bgm/snd01", 2, 0.3f);
            Host.Step(18);
            Assert.Equal(("snd01", SoundManager5.BGMState.play), (sm.bgm.Source.clip.name, sm.BgmState));
            // snd01 comes back at 1.3 s rather than 0, which shows that its stored time was used.
            Assert.Equal(1.3f, sm.bgm.Source.time, 2);

            sm.StopBgm(0.5f);
            // 31 frames is just over the 0.5 second stop.
            Host.Step(31);
            Assert.Equal((SoundManager5.BGMState.stop, false), (sm.BgmState, sm.bgm.Source.isPlaying));
        }

        [Fact]
        public void PausedBgmPlaysOnFromThePositionAsked()
        {
            var sm = Start(nameof(PausedBgmPlaysOnFromThePositionAsked));
            sm.PlayBgm(Clip("bgm/snd01", 10f), false);
            Host.Step(30);
            sm.PauseBgm();
            Host.Step(30);
            Assert.False(sm.bgm.Source.isPlaying);
            // 30 frames (0.5 s) were played before the pause, and the position stays there through
            // 30 paused frames.
            Assert.Equal(0.5f, sm.bgm.Source.time, 2);

            // The argument acts as a fraction of the clip's length: 0.5 of the 10 s clip resumes
            // at 5 s.
            sm.PlayPauseBgm(0.5f);
            Host.Step();
            Assert.True(sm.bgm.Source.isPlaying);
            Assert.Equal(5f, sm.bgm.Source.time, 1);
        }

        [Fact]
        public void SavedVolumesReachTheMixerAndEffectsAndVoicesPlayOnTheirChannels()
        {
            var saved = new AudioDataSet { BgmVolume = 0.5f };
            // Voice channel 2 appears below as mixer group v01 and parameter v01Volume.
            saved.subVoiceVolume[2] = 0.25f;
            var sm = Start(nameof(SavedVolumesReachTheMixerAndEffectsAndVoicesPlayOnTheirChannels), saved);
            sm.audioMixer.GetFloat("BgmVolume", out var db);
            // par2db converts the saved 0.5 to the decibel value the mixer holds.
            Assert.Equal(sm.par2db(0.5f), db);

            sm.PlaySound("sfx0", Clip("se/snd_se01", 1f), 0f);
            sm.PlaySound("sfx1", Clip("se/snd_se02", 1f), 0f);
            sm.PlaySystem(Clip("se/snd_sys01", 1f));
            sm.PlayVoice(Clip("voiceaudio02/v0001", 2f), "voiceaudio02/v0001", true, 2);
            Host.Step();
            // The two named effects take audiox slots 0 and 1 in order, and slot 2 stays idle.
            Assert.Equal(new[] { "snd_se01", "snd_se02", null }, new[] { 0, 1, 2 }.Select(i => sm.audiox[i].Source.isPlaying ? sm.audiox[i].Source.clip.name : null));
            Assert.Equal(("snd_sys01", "System"), (sm.audios[0].Source.clip.name, sm.audios[0].Source.outputAudioMixerGroup.name));
            Assert.Equal(("v0001", true, "v01"), (sm.voice.Source.clip.name, sm.voice.Source.isPlaying, sm.voice.Source.outputAudioMixerGroup.name));
            sm.audioMixer.GetFloat("v01Volume", out db);
            Assert.Equal(sm.par2db(0.25f), db);
            // a named stop stops the sound played with that name
            sm.StopSound("sfx0");
            // audios[0] was started without a name, yet the stop named "sys" stops it, as the
            // assertion shows.
            sm.StopSystem("sys");
            Assert.Equal((false, true, false), (sm.audiox[0].Source.isPlaying, sm.audiox[1].Source.isPlaying, sm.audios[0].Source.isPlaying));
            // the same voice asked again with the check plays on
            Host.Step(30);
            sm.PlayVoice(sm.voice.Source.clip, "voiceaudio02/v0001", true, 2);
            Host.Step();
            // The voice plays on instead of restarting, so its position stays past the 30 frames
            // (0.5 s) already played.
            Assert.InRange(sm.voice.Source.time, 0.5f, 0.6f);
        }

        [Fact]
        public void AVideoClipPlaysAfterOneFromAUrlAndItsLastFrameIsSeen()
        {
            var sm = Start(nameof(AVideoClipPlaysAfterOneFromAUrlAndItsLastFrameIsSeen));
            new GameObject("Main Camera").AddComponent<Camera>();
            sm.PlayVideo("movie/op.mp4");
            Host.Step(2);
            sm.PlayVideo(VideoClip.Create("op", 1.0));
            Host.Step(30);
            Assert.True(sm.videoPlayer.isPlaying);
            int ended = 0;
            // The callback fires once the one-second clip reaches its last frame within these 40
            // frames.
            for (int i = 0; i < 40; i++) { Host.Step(); sm.UpdateVideo(() => ended++); }
            Assert.NotEqual(0, ended);
        }

        [Fact]
        public void InHttpStorageModeABundleFoundNowhereHereIsFetchedFromTheServer()
        {
            Start(nameof(InHttpStorageModeABundleFoundNowhereHereIsFetchedFromTheServer));
            var server = Path.Combine(Application.persistentDataPath, "server");
            Wav(Path.Combine(server, "bgm", "snd03", "snd03.wav"), 1f);
            // The folder stands in as the server through its file URI, and the wav exists only
            // there.
            AssetLoad.SetStorageMode(true, new System.Uri(server).AbsoluteUri);
            SoundManager5.Instance.StartCoroutine(AssetLoad.AssetBundleMount("bgm/snd03"));
            Host.Step(2);
            Assert.Equal("snd03", AssetLoad.LoadToUnMount<AudioClip>("bgm/snd03")?.name);
        }

        [Fact]
        public void AnEmptyFileNamePlaysNothing()
        {
            var sm = Start(nameof(AnEmptyFileNamePlaysNothing));
            var clip = Clip("se/snd_se01", 1f);
            // Every call below gets an empty file name, so nothing must start, not even from the
            // clip passed in.
            sm.PlayBgm(clip, "", 0, 0f);
            sm.PlayVoice(clip, "");
            sm.PlayVoice2("", 0);
            sm.PlaySound("sfx0", "", 0f);
            sm.PlaySystem("");
            Host.Step();
            Assert.Equal(SoundManager5.BGMState.stop, sm.BgmState);
            foreach (var channel in sm.audiox.Concat(sm.audios).Append(sm.bgm).Append(sm.voice).Append(sm.voices[0]))
                Assert.False(channel.Source.isPlaying, channel.name);
        }
    }
}
