/*
 * Option settings saved as one data-contract object: the per-screen option sets plus the selection
 * state of the save/load screen. The constructor sets defaults, with -1 meaning no save number
 * chosen yet. GetSaveNumber turns a button on the current page into a save number.
 */
using System.Runtime.Serialization;

namespace CoreSystem {
    /// <summary>
    /// オプションの設定保存クラス（OptionSaveSet.Save、PlayerPrefs "GameSystemOptionDataSet" に保存）
    /// 各画面のオプションとセーブ枠の選択状態
    /// </summary>
    [DataContract]
    public class OptionDataSet {
        [DataMember] public AdvOptionDataSet advOption;
        [DataMember] public DefaultDataSet defaultOption;
        [DataMember] public BattleOptionDataSet battleOption;
        [DataMember] public DungeonOptionDataSet dungeonOption;

        /// 最後にセーブ・ロードしたセーブ番号とファイル
        [DataMember] public int currentUserNo;
        [DataMember] public string currentUserName;
        /// 一番新しいセーブ番号（New 表示）
        [DataMember] public int newUserNo;
        /// セーブ・ロード画面のページ (0..10)
        [DataMember] public int currentUserPage;

        /// 最初に起動した環境と今の環境
        [DataMember] public string systemInfo;
        [DataMember] public string systemInfo2;

        public OptionDataSet() {
            advOption = new AdvOptionDataSet();
            defaultOption = new DefaultDataSet();
            battleOption = new BattleOptionDataSet();
            dungeonOption = new DungeonOptionDataSet();
            currentUserNo = -1;
            currentUserName = "";
            newUserNo = -1;
            currentUserPage = 0;
            systemInfo = "";
            systemInfo2 = "";
        }

        /// <summary>
        /// ページ内のボタン番号 → セーブ番号（0 はクイックセーブ、1..10 は currentUserPage*10 + n、未選択 -1 はそのまま）
        /// </summary>
        public int GetSaveNumber(int n) {
            // Only positive n is offset by the page, so page 2, button 3 gives 23, while 0 and -1
            // come back unchanged.
            return n > 0 ? currentUserPage * 10 + n : n;
        }
    }
}
