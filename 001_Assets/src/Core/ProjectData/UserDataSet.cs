using System.Collections;
using System.Runtime.Serialization;

namespace CoreSystem
{
    /// <summary>
    /// セーブ枠ごとのユーザーデータ（GameDataSaveSet.SaveSet.userDataSet）
    /// 起動・ロードの度に UserDataSetBase&lt;UserDataSet&gt;.Save へ自身を登録する
    /// </summary>
    [DataContract]
    public class UserDataSet : UserDataSetBase<UserDataSet>
    {
        /// <summary>
        /// 起動時（GameDatas 初期化の前）
        /// </summary>
        public void Awake()
        {
            SetSaveSet(this);
        }

        /// <summary>
        /// 起動時に必要なアセットのマウント（ユーザーデータが使うバンドルは無い）
        /// </summary>
        public IEnumerator MoundAsset()
        {
            yield break;
        }

        /// <summary>
        /// データのスタートアップ
        /// </summary>
        public void Start()
        {
            SetSaveSet(this);
        }

        /// <summary>
        /// 読み込み後（load = ファイルから読んだか）
        /// </summary>
        public void OnLoaded(bool load)
        {
            SetSaveSet(this);
        }

        /// <summary>
        /// 引継ぎセーブの前にユーザーフラグを初期化
        /// </summary>
        public void OnDataReset()
        {
            GameDatas.Instance.ProcessClearUserFlag();
        }
    }
}
