/*
 * Holds the header stored alongside a save: a thumbnail image, attached save details, and two
 * strings kept encrypted as byte arrays. The productName field is both the save's identity and the
 * key handed to BinaryLoad for encrypting and decrypting those strings. It must therefore be set
 * before SetGameSeriale or SetEqCode, and left unchanged while they are read back.
 */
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

		/// <summary>
		/// Copies d with a fresh clone of each byte array, so the copy never shares buffers with d;
		/// a null d yields the same empty state as the default constructor.
		/// </summary>
		public GameDataSaveSetHeader(GameDataSaveSetHeader d){
			if (d!=null) {
				this.image = (byte[])d.image?.Clone();
				this.attache = new UserSavedataAttach(d.attache);
				this.gameSeriale = (byte[])d.gameSeriale?.Clone();
				this.eqCode = (byte[])d.eqCode?.Clone();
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
