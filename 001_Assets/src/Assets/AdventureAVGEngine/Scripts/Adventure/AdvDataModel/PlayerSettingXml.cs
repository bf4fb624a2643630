/*
 * Holds start-up settings for the adventure player set in the Inspector and hands them to the
 * shared AdvDataControlUser: the script file, jump label and start index in StartCallBack, and the
 * mode and step flag in EditorAwake. It also offers cut navigation on avgDataModel and collects
 * the script line of each cut for debugging. The execution order of -1000 makes Unity run its
 * lifecycle methods before scripts with the default order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using TMPro;
using CoreSystem.Expander;
using DG.Tweening;
namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// ADVゲーム起動用のロジックです
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class PlayerSettingXml : MonoBehaviour
        , IGameStarterCallback


    {
        [SerializeField]
        string m_filename;
        [SerializeField]
        string m_jumplabel;
        [SerializeField]
        int m_indexNum;
        [SerializeField]
        int m_indexSnap;
        [SerializeField]
        bool m_stepMode;
        [SerializeField]
        bool m_clickPlay;

        public int viewIndexNum;
        public int viewIndexMax;
        public int viewIndexLine;

        AdventureDataModel avgDataModel;
        public bool stopSnap;
        public AdvMode advmode;



        [SerializeField]
        bool _autoScroll;

        int _PlayerSettingXml_end = -1;

        int m_setIndexNum = -1;

        /// <summary>
        /// 開始前処理です
        /// </summary>
        void Awake()
        {
        }

        /// <summary>
        /// エディタ内では専用の起動処理をしています
        /// </summary>
        [System.Diagnostics.Conditional("UNITY_EDITOR")]
        public void EditorAwake()
        {
            // Because of the Conditional attribute, calls to EditorAwake are compiled out of
            // non-editor builds, so these two settings only apply in the editor.
            GameDataSaveSet.Instance.advDataControlUser.advMode = advmode;
            AdventureDataModel.stepMode = m_stepMode;

        }
        /// <summary>
        /// ゲーム開始時処理です
        /// </summary>
        public void AwakeCallBack()
        {

        }

        /// <summary>
        /// ゲーム開始時処理（次フレーム）です
        /// </summary>
        public void StartCallBack()
        {
            // 必要機能を取得します

            AdvDataControlUser advData = GameDataSaveSet.Instance.advDataControlUser;
            // Copies the Inspector values into the shared control data as they are; nothing here
            // checks them.
            advData.filename = m_filename;
            advData.jumplabel = m_jumplabel;
            advData.indexNum = m_indexNum;

        }

        /// <summary>
        /// 初期化
        /// </summary>
        void Start()
        {

        }

        /// <summary>
        /// フレーム更新です
        /// </summary>
        void Update()
        {

        }



        /// <summary>
        /// Moves the cut index by n, clamps it to 0..indexMax-1, then advances with OnCutNext; for
        /// example indexNum 6, indexMax 8, n = 5 gives 7, and n = -10 from 5 gives 0. Every
        /// navigation method here does nothing while avgDataModel is null.
        /// </summary>
        public void SetNum(int n)
        {
            if (avgDataModel != null)
            {

                int a = avgDataModel.controlData.indexNum + n;
                if (a > avgDataModel.controlData.indexMax - 1)
                    a = avgDataModel.controlData.indexMax - 1;
                if (a < 0)
                    a = 0;

                avgDataModel.controlData.indexNum = a;
                avgDataModel.OnCutNext();



            }
        }

        /// <summary>
        /// Sets the index without clamping and advances with OnNext.
        /// </summary>
        public void SetNumAbs(int n)
        {
            if (avgDataModel != null)
            {
               avgDataModel.controlData.indexNum = n;
                avgDataModel.OnNext();
            }
        }

        /// <summary>
        /// Sets LockSkipAuto to n before advancing with OnNext.
        /// </summary>
        public void SetNumSkip(int n)
        {
            if (avgDataModel != null)
            {
                GameDataSaveSet.Instance.advDataControlUser.LockSkipAuto = n;
                 avgDataModel.OnNext();
            }
        }

        public void SetNext()
        {
            if (avgDataModel != null)
            {

                avgDataModel.OnNext();
            }
        }
        /// <summary>
        /// Shared by all instances; GetDebugLine fills it once, and a null result leaves it null so
        /// a later call tries again.
        /// </summary>
        public static int[] debuglines;
        /// <summary>
        /// デバッグ情報取得
        /// </summary>
        public void GetDebugLine()
        {
           if(debuglines == null)
                 debuglines = GetDebugLines();
        }
        /// <summary>
        /// Returns each cut's cutLine in cut order, or null when there is no model or cut data; an
        /// empty cut list gives an empty array.
        /// </summary>
        public int[] GetDebugLines()
        {

            List<int> at = new List<int>();
            if (avgDataModel != null &&  avgDataModel.cutdata !=null)
            {
                int m = avgDataModel.cutdata.cuts.Count;
                for (int i = 0; i < m; i++)
                {
                    ViewControlData cs = avgDataModel.cutdata.cuts[i];
                    at.Add(cs.cutLine);
                }
            return at.ToArray();
            }
            return null;
        }


    }
}
