using UnityEngine;

using System.Runtime.Serialization;

namespace CoreSystem.SoundManager {
	/// <summary>
	/// Only the DataMember fields are serialized. DataContractSerializer runs neither constructors
	/// nor field initializers, so fields missing from saved data keep type defaults rather than the
	/// ResetValue values.
	/// </summary>
	[DataContract]
	public class AudioDataSet : IOptionDataSetBase {
		/// <summary>
		/// マスターボリューム
		/// </summary>
		[DataMember]
		public float MasterVolume;
		/// <summary>
		/// BGMボリューム
		/// </summary>
		[DataMember]
		public float BgmVolume;
		/// <summary>
		/// SYSボリューム
		/// </summary>
		[DataMember]
		public float SystemVolume;
		/// <summary>
		/// SEボリューム
		/// </summary>
		[DataMember]
		public float FxVolume;
		/// <summary>
		/// 音声ボリューム
		/// </summary>
		[DataMember]
		public float VoiceVolume;
		/// <summary>
		/// 音声（BACK）ボリューム
		/// </summary>
		[DataMember]
		public float VoiceBackVolume;
		/// <summary>
		/// サブ音声ボリューム
		/// </summary>
		[DataMember]
		public float[] subVoiceVolume = new float[30];

		/// <summary>
		/// マスターボリュームミュート
		/// </summary>
		[DataMember]
		public bool MasterVolumeMute;
		/// <summary>
		/// BGMボリュームミュート
		/// </summary>
		[DataMember]
		public bool BgmVolumeMute;
		/// <summary>
		/// SYSボリュームミュート
		/// </summary>
		[DataMember]
		public bool SystemVolumeMute;
		/// <summary>
		/// SEボリュームミュート
		/// </summary>
		[DataMember]
		public bool FxVolumeMute;
		/// <summary>
		/// 音声ボリュームボリュームミュート
		/// </summary>
		[DataMember]
		public bool VoiceVolumeMute;
		/// <summary>
		/// 音声（BACK）ボリュームミュート
		/// </summary>
		[DataMember]
		public bool VoiceBackVolumeMute;
		/// <summary>
		/// サブ音声ボリュームミュート
		/// </summary>
		[DataMember]
		public bool[] subVoiceVolumeMute = new bool[30];

		public AudioDataSet() {
			ResetValue();
		}

		/// <summary>
		/// Defaults are master, BGM and voice back at 0.7; system, FX, voice and every sub voice at
		/// 1; nothing is muted.
		/// </summary>
		public void ResetValue() {
			MasterVolume = 0.7f;
			MasterVolumeMute = false;
			BgmVolume = 0.7f;
			BgmVolumeMute = false;
			SystemVolume = 1f;
			SystemVolumeMute = false;
			FxVolume = 1f;
			FxVolumeMute = false;
			VoiceVolume = 1f;
			VoiceVolumeMute = false;
			VoiceBackVolume = 0.7f;
			VoiceBackVolumeMute = false;

			// The bound comes from subVoiceVolume, so subVoiceVolumeMute must be at least as long.
			// Both hold 30 here.
			for(int i = 0; i< subVoiceVolume.Length; i++) {
				subVoiceVolume[i] = 1f;
				subVoiceVolumeMute[i] = false;
			}
		}
	}
}
