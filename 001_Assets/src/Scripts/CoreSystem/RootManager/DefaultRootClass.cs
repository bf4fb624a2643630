/*
 * Default handlers that the route manager runs around nodes. DefaultNodeEventClass post-processes
 * a node's tags. In recollection mode, an end tag chosen by the extra mode sends control back to
 * the Special rootnode. A returnEnd; tag jumps to the node named SubEnd. SCENETYPE gives integer
 * ids for scene kinds. DefaultRootClass supplies starter methods, tagged with the matching ids,
 * that prepare shared ADV state from the current node and its option strings.
 */
using System;
using CoreSystem.AdvSystem;
using ExtraScene;

using Random = UnityEngine.Random;
using Ionic.Zlib;
using TMPro;
using static UnityEngine.UI.CanvasScaler;


namespace CoreSystem.RootManager
{
    //中身はノードごとNcalcイベントと仕様とadvに呼び出しイベントの中継クラスのサンプル。
    public class DefaultNodeEventClass : RootManagerEvent
    {
        public DefaultNodeEventClass() : base() { }

        //ポスト処理
        public override int OnTagEventPost()
        {
            //回想モードの標準処理
            //End of Secne
            if (GameDataSaveSet.Instance.advDataControlUser.RecollectionMode)
            {

                // ALL and H modes both look for EoS;, and ETC looks for EoE;. Any other mode, or
                // no matching tag, falls through to the returnEnd; check below.
                if (ExtraControl.Extramode == ExtraMode.ALL)
                {
                    if (IsTags(_tag, "EoS;"))
                    {
                        SetGoNode("Special", "rootnode");
                        return 1;
                    }
                }
                else if (ExtraControl.Extramode == ExtraMode.H)
                {
                    if (IsTags(_tag, "EoS;"))
                    {
                        SetGoNode("Special", "rootnode");
                        return 1;
                    }
                }
                else if (ExtraControl.Extramode == ExtraMode.ETC)
                {
                    if (IsTags(_tag, "EoE;"))
                    {
                        SetGoNode("Special", "rootnode");
                        return 1;
                    }
                }

            }

            //サブルーチン最終処理
            if (IsTags(_tag, "returnEnd;"))
            {
                // The target is looked up by node name at run time, so the graph must contain a
                // node named SubEnd.
                SetGoNodeGuid(RootManager.GetNameToGuid("SubEnd"));
                return 1;
            }

            return _return;

        }

    }
    // シーン設定
    public static class SCENETYPE
    {
        /// <summary>
        /// These are compared directly with RootManagerDataNode.sceneType, which a newly set node
        /// starts at none.
        /// </summary>
        public static readonly int none = 0;
        public static readonly int Title = 3;
        public static readonly int Adv = 2;
        public static readonly int AdvName = 1;
        public static readonly int AdvNameReset = 9;
        public static readonly int AdvMode = 7;
        public static readonly int Movie = 4;
        public static readonly int Splash = 5;
        // 予備
        public static readonly int Bonus = 6;    //特殊イベントシーン

        // 予備
        public static readonly int Mission = 10;
        //SLG
        public static readonly int SLG = 11;
        //SLG_Battle
        public static readonly int Battle = 12;
        //RPG
        public static readonly int RPG = 13;
        //ADV_Town
        public static readonly int Town = 14;
        public static readonly int MissionResult = 15;

    }


    //ノードのシーン開始時の標準処理
    public class DefaultRootClass : RootManagerEventBase
    {

        public DefaultRootClass() : base() { }


        public int Setinitialize()
        {
            // Only logs the current node's guid and reports 0.
            CDebug.Logx("Setinitialize = {0}", _savenode.currentNode.guid);
            return 0;
        }
        public int OnNodePreEvent()
        {
            // Locks are released only for nodes whose scene type is not Adv, AdvMode, AdvName,
            // AdvNameReset or Movie, and which are not a subroutine start or end. Locks set during
            // ADV play therefore stay in place across movies and subroutine hops.
            if (_node.sceneType != SCENETYPE.Adv && _node.sceneType != SCENETYPE.AdvMode && _node.sceneType != SCENETYPE.AdvName && _node.sceneType != SCENETYPE.AdvNameReset && _node.sceneType != SCENETYPE.Movie && _node.nodeModeType != (int)NodeModeTypes.subStart && _node.nodeModeType != (int)NodeModeTypes.subEnd)
            {
                GameDataSaveSet.Instance.advDataControlUser.SetLockRelease();
            }
            CDebug.Logx("OnNodePreEvent = {0}", _savenode.currentNode.guid);
            return 0;
        }

        /// <summary>
        /// The first attribute argument equals SCENETYPE.Title; each starter below is tagged the
        /// same way with its scene's id.
        /// </summary>
        [RootManagerSceneType(3, "Title", "TitleScene")]
        public int SetTitleStarter()
        {
            //タイトルに戻る時にコール
            // 復帰するシーン設定
            if (_option!=null && _option.Length > 0)
            {
                if (!string.IsNullOrEmpty(_option[0]))
                    GameDataSaveSet.Instance.rootManagerSaveSet.loadSceneName = _option[0];
            }

            return 0;
        }


        [RootManagerSceneType(2, "Adv", "AdvViews")]
        public int SetAvgStarter()
        {

            // Each Adv start goes back to normal mode and unlocks save/load, skip and jump.
            var advdata = GameDataSaveSet.Instance.advDataControlUser;
            advdata.advMode = AdvMode.normal;
            advdata.LockSaveLoad = false;
            advdata.LockSkip = false;
            advdata.LockJump = false;

            UnityEngine.Debug.Log("controlData.jumpfile= " + advdata.jumpfile);
            UnityEngine.Debug.Log("controlData.jumplabel= " + advdata.jumplabel);

            // Option 0 names the script file and option 1 the jump label. Empty entries keep the
            // previous values. isLoaded and the index reset happen only when at least one option
            // exists, so an Adv node without options leaves indexNum as it was.
            if (_option != null && _option.Length > 0)
            {
                if (!string.IsNullOrEmpty(_option[0]))
                    advdata.filename = _option[0];

                if (_option.Length > 1)
                {
                    if (!string.IsNullOrEmpty(_option[1]))
                        advdata.jumplabel = _option[1];
                }
                GameDataSaveSet.Instance.advDataControlUser.isLoaded = GameDatas.isLoaded;
                // A start that is not a save load begins the script at index 0. A load keeps the
                // saved index.
                if (!GameDatas.isLoaded)
                {
                    advdata.indexNum = 0;
                }
            }
            return 0;
        }
        /// <summary>
        /// Unlike Adv, the file name is taken from the node's Name and options are ignored.
        /// isLoaded and indexNum are updated regardless of options.
        /// </summary>
        [RootManagerSceneType(1, "AdvName", "AdvViews")]
        public int SetAvgStarterName()
        {
            //ｎamelabelにに移動する

            var advdata = GameDataSaveSet.Instance.advDataControlUser;
            advdata.advMode = AdvMode.normal;
            advdata.LockSaveLoad = false;
            advdata.LockSkip = false;
            advdata.LockJump = false;


            //セットしてからジャンプ
            advdata.filename = _node.Name;

            GameDataSaveSet.Instance.advDataControlUser.isLoaded = GameDatas.isLoaded;

            if (!GameDatas.isLoaded)
            {
                advdata.indexNum = 0;
            }
            return 0;
        }

        [RootManagerSceneType(9, "AdvNameReset", "AdvViews")]
        public int SetAvgStarterNameReset()
        {
            //ｎamelabelにに移動する

            var advdata = GameDataSaveSet.Instance.advDataControlUser;
            // SetLockRelease runs first, and the flags below are set after it, so this scene
            // always ends with jumping locked and save/load and skip unlocked.
            advdata.SetLockRelease();
            advdata.advMode = AdvMode.normal; 
            advdata.LockSaveLoad = false;
            advdata.LockSkip = false;
            advdata.LockJump = true;


            //セットしてからジャンプ
            advdata.filename = _node.Name;

            GameDataSaveSet.Instance.advDataControlUser.isLoaded = GameDatas.isLoaded;

            if (!GameDatas.isLoaded)
            {
                advdata.indexNum = 0;
            }
            return 0;
        }

        [RootManagerSceneType(7, "AdvMode", "AdvViews")]
        public int SetAvgStarterMode()
        {
            //ｎamelabelにに移動する

            var advdata = GameDataSaveSet.Instance.advDataControlUser;
            // After SetLockRelease, the individual lock flags are not set here, so they stay as
            // SetLockRelease leaves them.
            advdata.SetLockRelease();
            advdata.advMode = AdvMode.normal; 

            //セットしてからジャンプ
            advdata.filename = _node.Name;

            GameDataSaveSet.Instance.advDataControlUser.isLoaded = GameDatas.isLoaded;

            if (!GameDatas.isLoaded)
            {
                advdata.indexNum = 0;
            }
            return 0;
        }


        /// <summary>
        /// Tagged with 6, the value of SCENETYPE.Bonus.
        /// </summary>
        [RootManagerSceneType(6, "Special", "ExtraScene")]
        public int OnBonusStarter()
        {
            return 0;
        }

        public int OnMainMenuStarter()
        {
            return 0;
        }

        public int onDgnStarter()
        {
            return 0;
        }

        public int onTopStarter()
        {
            return 0;
        }

        [RootManagerSceneType(4, "Movie", "MoviePlay")]
        public int SetMovieStarter()
        {
            //ムービー再生
            if (_option != null && _option.Length > 0)
            {
                if (_option[0] != "")
                {
                    MoviePlayControl.movieName = _option[0];
                }
            }
            // The result reports LockJumpButton: 1 when it is set, 0 otherwise.
            return GameDataSaveSet.Instance.advDataControlUser.LockJumpButton ? 1 : 0;

        }

        [RootManagerSceneType(5, "Splash", "SplashScene")]
        public int SetSplashSceneStarter()
        {


            //スプラッシュ再生
            if (_option != null && _option.Length > 1)
            {
                // Image and duration are set only together, and only when both are non-empty. The
                // invariant culture makes a value such as 1.5 parse the same under any system
                // locale; non-numeric text throws FormatException.
                if (_option[0] != "" && _option[1] != "")
                {
                    SplashSceneControl.imageFile = _option[0];
                    SplashSceneControl.duration = float.Parse(_option[1], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            // The sound is independent of the image check: it is set whenever a non-empty third
            // option exists.
            if (_option != null && _option.Length > 2)
            {
                if (_option[2] != "")
                {
                    SplashSceneControl.soundFile = _option[2];
                }
            }

            return 0;
        }

    }
}
