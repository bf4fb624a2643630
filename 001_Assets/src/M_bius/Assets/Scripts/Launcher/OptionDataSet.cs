using System.Runtime.Serialization;
using CoreSystem;

	/// <summary>
	/// バトルオプションデータセット
	/// </summary>
	[DataContract]
	public class BattleOptionDataSet : IOptionDataSetBase
	{
		/// <summary>
		/// クリックするかどうか
		/// </summary>
		[DataMember] public bool click;

		/// <summary>
		/// クリック後の次行動への待機
		/// </summary>
		[DataMember] public float clickWait;

		/// <summary>
		/// オートバトルするかどうか
		/// </summary>
		[DataMember] public bool auto;

		/// <summary>
		/// オートバトルの種類
		/// </summary>
		[DataMember] public int autoType;

		/// <summary>
		/// 待ち時間
		/// </summary>
		[DataMember] public float waitTime;

		/// <summary>
		/// エフェクトを見るかどうか
		/// </summary>
		[DataMember] public bool particle;

		/// <summary>
		/// ネームプレートを見るかどうか
		/// </summary>
		[DataMember] public bool viewPlate;

		/// <summary>
		/// カットインを見るかどうか
		/// </summary>
		[DataMember] public bool viewCutin;

		/// <summary>
		/// メッセージを見るかどうか
		/// </summary>
		[DataMember] public int script;

		/// <summary>
		/// メッセージの表示時間
		/// </summary>
		[DataMember] public float tooltip;

		/// <summary>
		/// MSGを表示するかどうか
		/// </summary>
		[DataMember] public bool display;

		/// <summary>
		/// 気迫を表示するかどうか
		/// </summary>
		[DataMember] public bool hoarseness;

		/// <summary>
		/// Vsパネルを表示するかどうか
		/// </summary>
		[DataMember] public bool viewVersus;

		/// <summary>
		/// まとめを表示するかどうか
		/// </summary>
		[DataMember] public bool collective;

		/// <summary>
		/// ステータスの上昇分表示|gm_status_mode|
		/// 0.差分+最大　1.差分のみ　2.最大のみ
		/// </summary>
		[DataMember] public int statusMode;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleOptionDataSet()
		{
			// The constructor and ResetValue share these defaults, so a new instance matches a
			// reset one.
			ResetValue();
		}


		/// <summary>
		/// 値を初期化する
		/// </summary>
		public void ResetValue()
		{
			auto = false;
			autoType = 1;
			click = true;
			// The battle page shows this as seconds, so the default reads "1.00秒".
			clickWait = 1;
			waitTime = 1;
			particle = true;
			viewPlate = true;
			viewCutin = true;
			script = 1;
			tooltip = 1;
			display = false;

			hoarseness = true;
			viewVersus = true;
			collective = true;

			// 0 means difference plus max, per the field's own comment.
			statusMode = 0;
		}
	}

	/// <summary>
	/// メニュー画面用のオプションデータセット
	/// </summary>
	[DataContract]
	public class DefaultDataSet : IOptionDataSetBase
	{
		/// <summary>
		/// 終了確認ダイアログを表示するかどうか
		/// </summary>
		[DataMember] public bool quitDialog;

		/// <summary>
		/// クイックセーブ確認ダイアログを表示するかどうか
		/// </summary>
		[DataMember] public bool quickSaveDialog;

		/// <summary>
		/// クイックロード確認ダイアログを表示するかどうか
		/// </summary>
		[DataMember] public bool quickLoadDialog;

		/// <summary>
		/// オプション確認ダイアログを見るかどうか
		/// </summary>
		[DataMember] public bool optionDialog;

		/// <summary>
		/// スキップ確認ダイアログを見るかどうか
		/// </summary>
		[DataMember] public bool skipDialog;

		/// <summary>
		/// スリープ確認ダイアログを見るかどうか
		/// </summary>
		[DataMember] public bool sleepDialog;


		/// <summary>
		/// バトル開始確認ダイアログを見るかどうか
		/// </summary>
		[DataMember] public bool battleStartDialog;

		/// <summary>
		/// ResetValue always replaces this with ten entries, all true, whatever its length was
		/// before.
		/// </summary>
		[DataMember] public bool[] Dialogs;

		/// <summary>
		/// コントローラーモード
		/// 0 ABXY
		/// 1 AB交換
		/// </summary>
		[DataMember] public int controlerMode;


		/// <summary>
		/// スレート移動時の速さ
		/// </summary>
		[DataMember] public float movespeed;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DefaultDataSet()
		{
			// A new instance starts with every confirmation dialog enabled and the ABXY controller
			// mode.
			ResetValue();
		}


		/// <summary>
		/// 値を初期化する
		/// </summary>
		public void ResetValue()
		{
			quitDialog = true;
			quickSaveDialog = true;
			quickLoadDialog = true;
			optionDialog = true;
			skipDialog = true;
			sleepDialog = true;
			battleStartDialog = true;
			Dialogs = new[] {true, true, true, true, true, true, true, true, true, true};
			controlerMode = 0;
			// Default slate movement speed.
			movespeed = 0.3f;
		}
	}


	/// <summary>
	/// ダンジョン画面用にのオプションデータセット
	/// </summary>
	[DataContract]
	public class DungeonOptionDataSet : IOptionDataSetBase
	{
		/// <summary>
		/// 移動時の速さ
		/// </summary>
		[DataMember] public bool moveSpeed;

		/// <summary>
		/// 近ルートを自動で探すかどうか
		/// </summary>
		[DataMember] public bool RootSearch;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DungeonOptionDataSet()
		{
			// Both dungeon flags default to true, on construction and on reset.
			ResetValue();
		}


		/// <summary>
		/// 値を初期化する
		/// </summary>
		public void ResetValue()
		{
			moveSpeed = true;
			RootSearch = true;
		}
	}
