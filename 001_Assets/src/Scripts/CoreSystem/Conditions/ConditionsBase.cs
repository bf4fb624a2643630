/*
 * Abstract base for condition checks. Subclasses implement GetConditions to turn an object id into
 * a true or false answer. The protected shortcut properties let them read user save data, system
 * save data and both flag sets, fetching the current instances on every access.
 */
using UnityEngine;
namespace CoreSystem.Conditions
{
    //　条件クラスの継承添え
    public abstract class ConditionsBase

    {
        //-------------【継承メソッド】-------------//

        //例：条件をまとめて取る
        //例：２２２０　AND　２２２１　AND　２２２２


        /// <summary>
        /// 条件を判定して返す抽象メソッドです。
        /// </summary>
        /// <param name="id">オブジェクトのIDです。</param>
        public abstract bool GetConditions(object id);


        //----------【共通利用メソッド】-----------//
        protected UserDataSet _userData { get { return UserDataSetBase<UserDataSet>.Save; } }

        protected SystemDataSet _systemData { get { return SystemDataSet.Save; } }
        protected DataFlagSet _Flg { get { return GameDataSaveSet.Instance.userControlDataSet.Flg; } }
        protected DataFlagSet _sFlg { get { return SystemDataSet.Save.Flg; } }

        public ConditionsBase() { }
    }
}
