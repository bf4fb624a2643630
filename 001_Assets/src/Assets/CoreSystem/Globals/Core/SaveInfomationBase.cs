/*
 * Fills a save slot's attached info from the current game state just before saving. It sets the
 * save time, the play time (time since start or resume plus the total at load), and the display
 * name from the root manager save set. It also copies five display values from userGameData into
 * the attach's flag set.
 */
using System;

namespace CoreSystem
{
    /// <summary>
    /// セーブ前に添付情報(UserSavedataAttach)を今のゲームの状態で埋める
    /// </summary>
    public class SaveInfomationBase
    {
        /// <summary>
        /// 保存日時・プレイ時間・セーブ名・表示用の値を設定
        /// </summary>
        public void SetActiveSaveInfomation(UserSavedataAttach at, bool pt)
        {
            at.saveTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
            //開始(再開)からの時間 + 読み込んだ時点の合計
            at.playTime = DateTime.Now.Ticks - GameDatas.startPlayTimes.Ticks + GameDatas.gamePlayTimes;

            var datas = GameDataSaveSet.Instance;
            var rm = datas.rootManagerSaveSet;
            // An empty or null SaveSubName gives SaveName alone; otherwise a space joins the two,
            // e.g. "A" and "B" give "A B".
            at.name = string.IsNullOrEmpty(rm.SaveSubName) ? rm.SaveName : rm.SaveName + " " + rm.SaveSubName;
            var ug = datas.userGameData;
            // The keys here are the ones the save and load screens read back from values.
            at.values.SetValue("progress", ug.progress);
            at.values.SetValue("clear", ug.clears);
            at.values.SetValue("difficulty", ug.difficulty);
            at.values.SetValue("difficulty2", ug.difficulty2);
            at.values.SetValue("chapter", ug.chapter);
        }
    }
}
