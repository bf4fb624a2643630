using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using CoreSystem;


namespace CoreSystem
{
	using DataContract = System.Runtime.Serialization.DataContractAttribute;
	using DataMember = System.Runtime.Serialization.DataMemberAttribute;
	using IgnoreDataMember = System.Runtime.Serialization.IgnoreDataMemberAttribute;

	[Serializable, DataContract]
	public class GameDataSaveSetHeader
	{
		[DataMember] public byte[] image;
		[DataMember] public UserSavedataAttach attache;
		[DataMember] public byte[] gameSeriale;
		[DataMember] public byte[] eqCode;
		[DataMember] public string productName;

		public GameDataSaveSetHeader(){
			this.image = null;
			this.attache = null;
			this.gameSeriale = null;
			this.eqCode = null;
			this.productName = "";
		}

		public GameDataSaveSetHeader(GameDataSaveSetHeader d){
			if (d!=null) {
				this.image = new byte[d.image.Length];
				Buffer.BlockCopy(d.image, 0, this.image, 0, d.image.Length);
				this.attache = new UserSavedataAttach(d.attache);
				this.gameSeriale = new byte[d.gameSeriale.Length];
				Buffer.BlockCopy(d.gameSeriale, 0, this.gameSeriale, 0, d.gameSeriale.Length);
				this.eqCode = new byte[d.eqCode.Length];
				Buffer.BlockCopy(d.eqCode, 0, this.eqCode, 0, d.eqCode.Length);
				this.productName = d.productName;
			}
			else {
				this.image = null;
				this.attache = null;
				this.gameSeriale = null;
				this.eqCode = null;
				this.productName = "";
			}
		}

		public string Decrypt(byte [] b)
		{
			return System.Text.Encoding.UTF8.GetString( BinaryLoad.DecryptBytes(b,productName) );
		}

		public byte [] Encrypt(string s)
		{
			return BinaryLoad.EncryptBytes( System.Text.Encoding.UTF8.GetBytes(s), productName );
		}

		public string GetGameSeriale()			{ return Decrypt(this.gameSeriale); }
		public void SetGameSeriale(string s)	{ this.gameSeriale = Encrypt(s); }

		public string GetEqCode()				{ return Decrypt(this.eqCode); }
		public void SetEqCode(string s)			{ this.eqCode = Encrypt(s); }
	}
}
