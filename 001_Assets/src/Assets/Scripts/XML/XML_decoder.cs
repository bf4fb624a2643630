/*
 * Turns an XML scenario script into a ViewControlRoot that holds one processed cut per Cut
 * element. GetDecodeExec and SetDecodeParsTxt first run the import pre-processing, which uses the
 * pre-decode hooks found by reflection and yields text chunks. They join those chunks and pass the
 * string to execParsing. execParsing builds a ViewControlDataLoad per Cut, either fresh or copied
 * from an earlier cut depending on its type attribute. It feeds each child element through
 * parseStandard's tag-name switch, runs the post hooks, then stores the label, assets and cut. All
 * attribute readers share one rule: a missing or empty attribute keeps the supplied default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using CoreSystem.AdvSystem;
using NCalc;
using UnityEngine;

/*
 * パーサー動作完全記述
 * XMLデータを動作に変換する。
 *
 *
 * 基本的には時間軸を切り分けて、「CUT」タグを切り分ける。
 * そして、読み込ませたものを内部データに記録して、
 * ADVシステム内部で可視化の処理を行う
 *
 */
namespace CoreSystem.AdvSystem {
    /// <summary>
    /// One instance finds its hook types once, in the constructor, and keeps one XmlDataBase that
    /// every decoded file passes to GetAssets. Per-file state such as the cut counter, the template
    /// and the previous cut lives in execParsing's locals, so decoding several files in turn does
    /// not mix them.
    /// </summary>
    public class XmlDecoder {
        /// <summary>
        /// Offset added to the z component of sprite, background and light positions, both when
        /// placed and when moved; camera and face positions pass 0 instead. It is only added when a
        /// pos attribute is actually present.
        /// </summary>
        private float m_zero = 989.092f;

        /// <summary>
        /// Filled with an empty root by the constructor; GetDecodeExec builds and returns a
        /// separate root rather than this one.
        /// </summary>
        public ViewControlRoot cutdata;
        /// <summary>
        /// Reset to 0 at the start of every pre-decode pass in setPreDecodeTxt.
        /// </summary>
        private int m_importCount = 0;
        public bool logOutEnable = false;

        /// <summary>
        /// Hook instances created by SetPrePostEvent; the pre list is handed to XmlPreProcess, and
        /// the post list runs once per Cut inside execParsing.
        /// </summary>
        private List<XmlPrePostProcessBass> _xmlPreProcess;
        private List<XmlPrePostProcessBass> _xmlPostProcess;
        /// <summary>
        /// Only one priority hook is kept; if several types carry the priority attribute, the last
        /// one met during the assembly scan replaces the earlier ones. It runs after every ordinary
        /// post hook.
        /// </summary>
        private XmlPrePostProcessBass _xmlPostProcessPri = null;
        /// <summary>
        /// Passed to GetAssets for every stored cut so asset references are resolved against the
        /// same database across files.
        /// </summary>
        private XmlDataBase _xdb;

        public bool isProg = true;
        public int ProgCount = 1;
        public int ProgMax = 1;
        /*
         * コンストラクタ
         */

        public XmlDecoder() {
            // SetPrePostEvent must run here, because execParsing iterates _xmlPostProcess and
            // would fail on a null list if the hooks were never gathered.
            cutdata = new ViewControlRoot();
            _xdb = new XmlDataBase();

            SetPrePostEvent();
        }

        /// <summary>
        /// Rebuilds all three hook slots from scratch, so calling it again discards earlier
        /// instances. The attribute checks are exclusive and ordered: priority first, then pre,
        /// then post. A type marked both priority and post therefore becomes only the priority
        /// hook. Each hook is created with Activator.CreateInstance and cast to
        /// XmlPrePostProcessBass. A marked type with no public parameterless constructor, or one of
        /// another base type, throws out of this method and out of the constructor.
        /// </summary>
        public void SetPrePostEvent() {
            _xmlPreProcess = new List<XmlPrePostProcessBass>();
            _xmlPostProcess = new List<XmlPrePostProcessBass>();
            _xmlPostProcessPri = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
                foreach (var checkType in asm.GetTypes()) {
                    // The inherit flag is true, so subclasses of a marked type are also picked up
                    // and instantiated as hooks.
                    var atts = checkType.GetCustomAttributes(typeof(XmlPostDecoderEventPriorityAttribute), true);
                    if(atts.Length > 0) {
                        _xmlPostProcessPri = (XmlPrePostProcessBass)Activator.CreateInstance(checkType);
                    } else { 
                        atts = checkType.GetCustomAttributes(typeof(XmlPreDecoderEventAttribute), true);
                        if(atts.Length > 0) {
                            _xmlPreProcess.Add((XmlPrePostProcessBass)Activator.CreateInstance(checkType));
                        } else { 
                            atts = checkType.GetCustomAttributes(typeof(XmlPostDecoderEventAttribute), true);
                            if(atts.Length > 0) {
                                _xmlPostProcess.Add((XmlPrePostProcessBass)Activator.CreateInstance(checkType));
                            }
                        }
                    }
                }
            }
        }

        /**
         * 通常用パースデータ生成
         */

        public ViewControlRoot GetDecodeExec(string inFile, int now, int max) {
            // The name without extension set here is later replaced inside execParsing by
            // Path.GetFileName. For example, "scene/op01.xml" first gives "op01" and ends as
            // "op01.xml".
            var outlogic = new ViewControlRoot();
            outlogic.fileName = Path.GetFileNameWithoutExtension(inFile);
            // The now and max values only travel on to XmlPreProcess.SetImportTxt; the parse
            // itself ignores them.
            SetDecodeParsTxt(inFile, outlogic, now, max);
            return outlogic;
        }

        /*
         * XML解読処理に置きま～す
         */

        public void SetDecodeParsTxt(string fn, ViewControlRoot outobj, int now, int max) {
            // The chunks are joined with no separator, so each chunk must carry its own markup
            // boundaries. execParsing's return value is dropped. On a parse failure, outobj keeps
            // only the cuts stored before the failure, and none if the XML itself is malformed.
            var plist = setPreDecodeTxt(fn, now, max);
            var builder = new StringBuilder();

            for (int i = 0; i < plist.Count; i++) {
                builder.Append(plist[i]);
            }

            execParsing(outobj, builder.ToString(), fn);
        }

        /**
         *  分解処理前のPreEvent処理
         *  これはXMLDataBaseを利用してないので注意
         */

        public List<string> setPreDecodeTxt(string fn, int now, int max) {
            var ptext = new List<string>();
            // Cleared before each import pass so counts from a previous file do not leak into this
            // one.
            m_importCount = 0;

            // A new XmlPreProcess is made per call around the shared pre-hook list. It fills ptext
            // in place, which is why the same list is returned afterwards.
            XmlPreProcess xmlPreProcess = new XmlPreProcess(_xmlPreProcess);
            xmlPreProcess.SetImportTxt(fn, ptext, false, now, max);
            return ptext;
        }

        /// <summary>
        /// Returns the named attribute's text when it exists and is non-empty; otherwise it returns
        /// the default s. For example, a time="" attribute leaves the caller's current value
        /// untouched. The node overloads read n.Attributes, which is null for non-element nodes.
        /// </summary>
        public string valueSetter(string s, string tg, XmlNode n) {
            if (n.Attributes[tg] != null) {
                if (!string.IsNullOrEmpty(n.Attributes[tg].Value)) {
                    return n.Attributes[tg].Value;
                }
            }
            return s;
        }

        /// <summary>
        /// bool.Parse accepts "true" or "false" in any letter case and throws on anything else,
        /// such as "1". execParsing's catch turns that throw into a null result for the whole file.
        /// </summary>
        public bool valueSetter(bool s, string tg, XmlNode n) {
            if (n.Attributes[tg] != null) {
                if (!string.IsNullOrEmpty(n.Attributes[tg].Value)) {
                    return bool.Parse(n.Attributes[tg].Value);
                }
            }
            return s;
        }

        /// <summary>
        /// int.Parse rejects decimals such as "1.5", and the exception aborts the file decode in
        /// execParsing.
        /// </summary>
        public int valueSetter(int s, string tg, XmlNode n) {
            if (n.Attributes[tg] != null) {
                if (!string.IsNullOrEmpty(n.Attributes[tg].Value)) {
                    return int.Parse(n.Attributes[tg].Value);
                }
            }
            return s;
        }

        /// <summary>
        /// float.Parse follows the current culture, so the decimal separator that the script files
        /// use must match the runtime culture.
        /// </summary>
        public float valueSetter(float s, string tg, XmlNode n) {
            if (n.Attributes[tg] != null) {
                if (!string.IsNullOrEmpty(n.Attributes[tg].Value)) {
                    return float.Parse(n.Attributes[tg].Value);
                }
            }
            return s;
        }

        /// <summary>
        /// Same rules as the XmlNode overloads, but taking a collection that parseStandard extracts
        /// once per element and reuses for every attribute read.
        /// </summary>
        public string valueSetter(string s, string tg, XmlAttributeCollection xa) {
            if (xa[tg] != null) {
                if (!string.IsNullOrEmpty(xa[tg].Value)) {
                    return xa[tg].Value;
                }
            }

            return s;
        }

        public bool valueSetter(bool s, string tg, XmlAttributeCollection xa) {
            if (xa[tg] != null) {
                if (!string.IsNullOrEmpty(xa[tg].Value)) {
                    return bool.Parse(xa[tg].Value);
                }
            }

            return s;
        }

        public int valueSetter(int s, string tg, XmlAttributeCollection xa) {
            if (xa[tg] != null) {
                if (!string.IsNullOrEmpty(xa[tg].Value)) {
                    return int.Parse(xa[tg].Value);
                }
            }

            return s;
        }

        public float valueSetter(float s, string tg, XmlAttributeCollection xa) {
            if (xa[tg] != null) {
                if (!string.IsNullOrEmpty(xa[tg].Value)) {
                    return float.Parse(xa[tg].Value);
                }
            }

            return s;
        }

        /// <summary>
        /// InnerText joins the text of all descendant nodes. An empty element gives "" rather than
        /// null, so callers can test with IsNullOrEmpty.
        /// </summary>
        public string valueSetterInner(XmlNode n) {
            if (n.InnerText != null) {
                if (!string.IsNullOrEmpty(n.InnerText)) {
                    return n.InnerText;
                }
            }

            return "";
        }

        /// <summary>
        /// Builds one choice entry: id comes from the Select_N suffix, enable, label and file come
        /// from attributes over ViewSelectData's defaults, and the visible text comes from the
        /// element body.
        /// </summary>
        public ViewSelectData valueSetterSelecter(XmlAttributeCollection nd, XmlNode n, int i) {
            var t_select = new ViewSelectData();

            t_select.id = i;
            t_select.enable = valueSetter(t_select.enable, "enable", nd);
            t_select.jumplabel = valueSetter(t_select.jumplabel, "label", nd);
            t_select.jumpfile = valueSetter(t_select.jumpfile, "file", nd);
            t_select.text = valueSetterInner(n);

            return t_select;
        }

        /// <summary>
        /// Decodes the whole script into outobj and returns the stage object of the last Cut
        /// processed. It returns null on malformed XML or on any exception raised while handling a
        /// Cut. In that case, cuts stored before the failing Cut stay in outobj.
        /// </summary>
        public ViewControlDataLoad execParsing(ViewControlRoot outobj, string inobj, string fn) {
            // Once an exp Cut appears it stays true for the rest of the file, so every later new
            // Cut starts from the template in _clone.
            var isExp = false;
            // Template copied from the most recent exp Cut after its children and hooks have been
            // applied.
            ViewControlDataLoad _clone = null;
            ViewControlDataLoad stage = null;

            // Cleared before parsing starts, so even a failed decode leaves no stale cuts from an
            // earlier run in this root.
            outobj.cuts.Clear();

            //トレインクリア
            var _cct = 0;
            // Reset to -1 for every Cut. A non-negative value would overwrite cuts at that index
            // instead of appending.
            var _alert_index = -1;
            // Raised through ref by parseStandard when a Name or a Text carries a speaker.
            // Afterwards it decides whether the name and tag copied from an earlier cut are
            // blanked.
            var tSelectFlag = false;
            // Raised by parseStandard when Text index 0 has a body; if it stays false, the cut's
            // texts 0 to 4 are blanked after its children are read.
            var tRubyFlag = false;

            // Copy of the last stored ordinary cut, which excludes control, select and exp cuts.
            // over and select cuts start from it.
            ViewControlDataLoad _stage_old = null;

            //記録関係
            outobj.fileName = System.IO.Path.GetFileName(fn);

            XmlNodeList nodelist;
            string _nodeTag;

            try {
                var rdoc = new XmlDocument();
                // With no resolver, the document does not fetch external resources such as DTDs or
                // external entities while loading.
                rdoc.XmlResolver = null;
                rdoc.Load(new StringReader(inobj));

                //Tag('file.event')
                var _event_tags = rdoc.DocumentElement.Attributes["event"];
                if (_event_tags != null) {
                    outobj.fileEvent = _event_tags.Value;
                }

                // GetElementsByTagName searches at any depth in document order, so nested Cut
                // elements are also visited as cuts of their own.
                nodelist = rdoc.GetElementsByTagName("Cut"); //時間指定
            }
            catch (System.Xml.XmlException) {
                // Malformed or empty input lands here; outobj already has its fileName set and an
                // empty cuts list.
                return null;
            }

            _nodeTag = "";

            for (var j = 0; j < nodelist.Count; j++) {
                try {
                    var node = nodelist[j];
                    var na = node.Attributes;
                    // A Cut without a type attribute throws NullReferenceException, which the
                    // catch below turns into a null return for the whole file.
                    _nodeTag = na["type"].Value;
                    _alert_index = -1;
                    // An exp Cut builds a template rather than a visible cut; its mode, cutLine,
                    // filetag and subtitle attributes are not read.
                    if (_nodeTag == "exp") {
                        //拡張フックを設定
                        isExp = true;
                        stage = new ViewControlDataLoad();
                    }
                    else {
                        if (_nodeTag == "new") { //新規
                            // For example, with Cut exp followed by Cut new, the new cut begins as
                            // a copy of the exp cut's finished state.
                            if (isExp) {
                                stage = new ViewControlDataLoad(_clone);
                            }
                            else {
                                stage = new ViewControlDataLoad();
                            }
                        }
                        else if (_nodeTag == "over") { //追加読み込み
                            if (_stage_old != null) {
                                stage = new ViewControlDataLoad(_stage_old);
                            }
                            else {
                                stage = new ViewControlDataLoad();
                            }
                        }
                        else if (_nodeTag == "control") { //コントロールモード
                            // Control cuts always start empty and never become _stage_old, so
                            // later over cuts skip past them.
                            stage = new ViewControlDataLoad();
                            stage.controlCut = true;
                        }
                        else if (_nodeTag == "select") { //選択肢
                            // A select Cut copies the previous ordinary cut and sets
                            // select_enable; further down, that flag keeps its window, effect and
                            // name state from being reset.
                            stage = new ViewControlDataLoad(_stage_old);
                            stage.select_enable = true;
                        }

                        // These four attributes are layered on top of whatever the copy brought,
                        // so leaving one out keeps the inherited value.
                        stage.cutTag = valueSetter(stage.cutTag, "mode", na);

                        //行解析
                        stage.cutLine = valueSetter(stage.cutLine, "cutLine", na);

                        //ファイルタグを取得
                        stage.fileTag = valueSetter(stage.fileTag, "filetag", na);

                        //サブタイトル
                        stage.subTitle = valueSetter(stage.subTitle, "subtitle", na);
                    }

                    //パーサー向けの初期化
                    stage.clearJump();
                    stage.audio.Reset();
                    stage.clearMove();
                    tSelectFlag = false;
                    tRubyFlag = false;
                    // A select cut keeps the copied window and effect state so the choice appears
                    // over the previous line of dialogue.
                    if (!stage.select_enable) {
                        stage.window.Reset();
                        stage.effect.Reset();
                        stage.window_enable = false;
                    }

                    // Children are applied in document order, so a later command overwrites the
                    // fields set by an earlier one in the same Cut.
                    var cutlist = node.ChildNodes;

                    for (var i = 0; i < cutlist.Count; i++) {
                        //--データセット

                        parseStandard(stage, cutlist[i], ref tSelectFlag, ref tRubyFlag);
                    }

                    // Each ordinary post hook receives the Cut's option attribute, or "" if
                    // absent, together with the stage. This happens before the exp snapshot, so
                    // hook changes become part of the template.
                    for (var i = 0; i < _xmlPostProcess.Count; i++) {
                        _xmlPostProcess[i].OnProcess(new object[] { valueSetter("", "option", node), stage });
                    }

                    if (_xmlPostProcessPri != null) {
                        _xmlPostProcessPri.OnProcess(new object[] { stage });
                    }

                    // The template is snapshotted after hooks, and continue skips label, asset
                    // collection, storage and the _cct increment.
                    if (isExp) {
                        _clone = new ViewControlDataLoad(stage);
                        continue;
                    }

                    // This blanking keeps an over cut from replaying the previous speaker and
                    // line. For example, an over Cut holding only Sprite_0 ends up with an empty
                    // name, tag and texts[0] through texts[4].
                    if (!stage.select_enable) {
                        if (!tSelectFlag) {
                            stage.window.name = "";
                            stage.window.tag = "";
                        }

                        if (!tRubyFlag) {
                            for (var i = 0; i < 5; i++) {
                                stage.window.texts[i] = "";
                            }
                        }
                    }

                    // The label maps to _cct, which is the index this cut takes when appended just
                    // below.
                    if (!string.IsNullOrEmpty(stage.labelname)) {
                        outobj.setLabel(_cct, stage.labelname);
                    }

                    // Collects the cut's asset references into the file-wide outobj.assets list
                    // before the cut is stored.
                    stage.GetAssets(outobj.assets, _xdb);
                    
                    if(_alert_index >= 0) {
                        outobj.cuts[_alert_index] = stage.Optimization();
                    } else {
                        outobj.cuts.Add(stage.Optimization());
                    }

                    // Only ordinary cuts become the base that later over and select cuts copy.
                    if(!stage.controlCut && !stage.select_enable) {
                        _stage_old = new ViewControlDataLoad(stage);
                    }
                }
                catch (Exception) {
                    // Any exception in one Cut, from a missing type attribute to a bad number,
                    // abandons the rest of the file.
                    return null;
                }

                // count follows the number of stored cuts, so after a full run it matches the
                // number of appended cuts.
                _cct += 1;
                outobj.count = _cct;
                // This runs after the cut is stored and _stage_old is copied. The next iteration
                // replaces stage, so the value remains on the object that the method returns for
                // the last cut.
                stage.controlCall = (int)ViewControlData.ControlCalls.StandBy;
            }

            return stage;
        }

        //-------------------------

        /**
        * XMLからデータ構造をセットするメソッド
        */

        public void parseStandard(ViewControlDataLoad stage, XmlNode nd, ref bool isname, ref bool istext) {
            //--テキスト用区切り--//
            char[] textSeparater = {
                ',', ';'
            };
            // parseStandard applies one child element of a Cut to stage, choosing by element name.
            // Unknown names and comment nodes fall to default and change nothing. isname and
            // istext report to execParsing whether a speaker or a main line was set. Text and
            // String bodies lose any trailing run of ',' and ';' through textSeparater.
            var _cmd_str = "";

            //コマンドコード格納
            var _cmd_value = valueSetterInner(nd);
            var _cmd_nd = nd.Attributes;
            var _cmd_token = nd.Name;
            switch (_cmd_token) {
                    //=アセットデータ系コマンド

                #region 背景消去

                case "SpriteClearALL":
                    // Clears the 3D background image path and all three image layers at once,
                    // while the single-layer clears below each touch one list.
                    stage.bg3dimage.image = "";
                    stage.bgimage.Clear();
                    stage.mainimage.Clear();
                    stage.subimage.Clear();
                    break;
                case "BgSpriteClear":
                    stage.bgimage.Clear();
                    break;

                #endregion

                #region 立ち絵消去

                case "SpriteClear":
                    stage.mainimage.Clear();
                    break;

                #endregion

                #region SubSpriteXXX

                case "SubSpriteClear":
                    stage.subimage.Clear();
                    break;

                #endregion

                #region 立ち絵処理

                // SpriteClear_N removes only the entry whose id is N; clearing an id that is not
                // present does nothing.
                case "SpriteClear_0":
                    ClearViewImageData(stage.mainimage, 0);
                    break;
                case "SpriteClear_1":
                    ClearViewImageData(stage.mainimage, 1);
                    break;
                case "SpriteClear_2":
                    ClearViewImageData(stage.mainimage, 2);
                    break;
                case "SpriteClear_3":
                    ClearViewImageData(stage.mainimage, 3);
                    break;
                case "SpriteClear_4":
                    ClearViewImageData(stage.mainimage, 4);
                    break;
                case "SpriteClear_5":
                    ClearViewImageData(stage.mainimage, 5);
                    break;
                case "SpriteClear_6":
                    ClearViewImageData(stage.mainimage, 6);
                    break;
                case "SpriteClear_7":
                    ClearViewImageData(stage.mainimage, 7);
                    break;
                case "SpriteClear_8":
                    ClearViewImageData(stage.mainimage, 8);
                    break;
                case "SpriteClear_9":
                    ClearViewImageData(stage.mainimage, 9);
                    break;

                #endregion

                #region 背景設定

                // Backgrounds get a centre pivot of (0.5, 0.5), but only when the entry is first
                // created; an existing entry keeps its pivot unless the element sets one.
                case "BgSprite_0":
                    SetViewImageData(stage.bgimage, _cmd_nd, 0, 0.5f, 0.5f);
                    break;
                case "BgSprite_1":
                    SetViewImageData(stage.bgimage, _cmd_nd, 1, 0.5f, 0.5f);
                    break;
                case "BgSprite_2":
                    SetViewImageData(stage.bgimage, _cmd_nd, 2, 0.5f, 0.5f);
                    break;
                case "BgSprite_3":
                    SetViewImageData(stage.bgimage, _cmd_nd, 3, 0.5f, 0.5f);
                    break;
                case "BgSprite_4":
                    SetViewImageData(stage.bgimage, _cmd_nd, 4, 0.5f, 0.5f);
                    break;
                case "BgSprite_5":
                    SetViewImageData(stage.bgimage, _cmd_nd, 5, 0.5f, 0.5f);
                    break;
                case "BgSprite_6":
                    SetViewImageData(stage.bgimage, _cmd_nd, 6, 0.5f, 0.5f);
                    break;
                case "BgSprite_7":
                    SetViewImageData(stage.bgimage, _cmd_nd, 7, 0.5f, 0.5f);
                    break;

                #endregion

                #region 背景移動

                // searchViewImageData creates the layer if it is missing, so a move on an id that
                // was never shown adds an empty image that carries the move. The pos z of the move
                // is offset by m_zero.
                case "BgSpriteM_0":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.bgimage, 0), _cmd_nd, m_zero);
                    break;
                case "BgSpriteM_1":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.bgimage, 1), _cmd_nd, m_zero);
                    break;
                case "BgSpriteM_2":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.bgimage, 2), _cmd_nd, m_zero);
                    break;
                case "BgSpriteM_3":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.bgimage, 3), _cmd_nd, m_zero);
                    break;
                case "BgSpriteM_4":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.bgimage, 4), _cmd_nd, m_zero);
                    break;
                case "BgSpriteM_5":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.bgimage, 5), _cmd_nd, m_zero);
                    break;
                case "BgSpriteM_6":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.bgimage, 6), _cmd_nd, m_zero);
                    break;
                case "BgSpriteM_7":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.bgimage, 7), _cmd_nd, m_zero);
                    break;

                #endregion

                #region 立ち絵表示

                // Standing sprites default to pivot (0.5, 0), the bottom centre. Display ids run 0
                // to 19, while the SpriteM_ and SpriteClear_ cases exist only for ids 0 to 9.
                case "Sprite_0":
                    SetViewImageData(stage.mainimage, _cmd_nd, 0, 0.5f, 0f);
                    break;
                case "Sprite_1":
                    SetViewImageData(stage.mainimage, _cmd_nd, 1, 0.5f, 0f);
                    break;
                case "Sprite_2":
                    SetViewImageData(stage.mainimage, _cmd_nd, 2, 0.5f, 0f);
                    break;
                case "Sprite_3":
                    SetViewImageData(stage.mainimage, _cmd_nd, 3, 0.5f, 0f);
                    break;
                case "Sprite_4":
                    SetViewImageData(stage.mainimage, _cmd_nd, 4, 0.5f, 0f);
                    break;
                case "Sprite_5":
                    SetViewImageData(stage.mainimage, _cmd_nd, 5, 0.5f, 0f);
                    break;
                case "Sprite_6":
                    SetViewImageData(stage.mainimage, _cmd_nd, 6, 0.5f, 0f);
                    break;
                case "Sprite_7":
                    SetViewImageData(stage.mainimage, _cmd_nd, 7, 0.5f, 0f);
                    break;
                case "Sprite_8":
                    SetViewImageData(stage.mainimage, _cmd_nd, 8, 0.5f, 0f);
                    break;
                case "Sprite_9":
                    SetViewImageData(stage.mainimage, _cmd_nd, 9, 0.5f, 0f);
                    break;
                case "Sprite_10":
                    SetViewImageData(stage.mainimage, _cmd_nd, 10, 0.5f, 0f);
                    break;
                case "Sprite_11":
                    SetViewImageData(stage.mainimage, _cmd_nd, 11, 0.5f, 0f);
                    break;
                case "Sprite_12":
                    SetViewImageData(stage.mainimage, _cmd_nd, 12, 0.5f, 0f);
                    break;
                case "Sprite_13":
                    SetViewImageData(stage.mainimage, _cmd_nd, 13, 0.5f, 0f);
                    break;
                case "Sprite_14":
                    SetViewImageData(stage.mainimage, _cmd_nd, 14, 0.5f, 0f);
                    break;
                case "Sprite_15":
                    SetViewImageData(stage.mainimage, _cmd_nd, 15, 0.5f, 0f);
                    break;
                case "Sprite_16":
                    SetViewImageData(stage.mainimage, _cmd_nd, 16, 0.5f, 0f);
                    break;
                case "Sprite_17":
                    SetViewImageData(stage.mainimage, _cmd_nd, 17, 0.5f, 0f);
                    break;
                case "Sprite_18":
                    SetViewImageData(stage.mainimage, _cmd_nd, 18, 0.5f, 0f);
                    break;
                case "Sprite_19":
                    SetViewImageData(stage.mainimage, _cmd_nd, 19, 0.5f, 0f);
                    break;

                #endregion

                #region 立ち絵移動

                case "SpriteM_0":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.mainimage, 0), _cmd_nd, m_zero);
                    break;
                case "SpriteM_1":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.mainimage, 1), _cmd_nd, m_zero);
                    break;
                case "SpriteM_2":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.mainimage, 2), _cmd_nd, m_zero);
                    break;
                case "SpriteM_3":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.mainimage, 3), _cmd_nd, m_zero);
                    break;
                case "SpriteM_4":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.mainimage, 4), _cmd_nd, m_zero);
                    break;
                case "SpriteM_5":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.mainimage, 5), _cmd_nd, m_zero);
                    break;
                case "SpriteM_6":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.mainimage, 6), _cmd_nd, m_zero);
                    break;
                case "SpriteM_7":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.mainimage, 7), _cmd_nd, m_zero);
                    break;
                case "SpriteM_8":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.mainimage, 8), _cmd_nd, m_zero);
                    break;
                case "SpriteM_9":
                    getAvgViewImageMoveData(
                        searchViewImageData(stage.mainimage, 9), _cmd_nd, m_zero);
                    break;

                #endregion

                #region SubSprite表示

                // Sub sprites use the same find-or-create path as backgrounds, with a centre pivot
                // on creation.
                case "SubSprite_0":
                    SetViewImageData(stage.subimage, _cmd_nd, 0, 0.5f, 0.5f);
                    break;
                case "SubSprite_1":
                    SetViewImageData(stage.subimage, _cmd_nd, 1, 0.5f, 0.5f);
                    break;
                case "SubSprite_2":
                    SetViewImageData(stage.subimage, _cmd_nd, 2, 0.5f, 0.5f);
                    break;
                case "SubSprite_3":
                    SetViewImageData(stage.subimage, _cmd_nd, 3, 0.5f, 0.5f);
                    break;
                case "SubSprite_4":
                    SetViewImageData(stage.subimage, _cmd_nd, 4, 0.5f, 0.5f);
                    break;
                case "SubSprite_5":
                    SetViewImageData(stage.subimage, _cmd_nd, 5, 0.5f, 0.5f);
                    break;
                case "SubSprite_6":
                    SetViewImageData(stage.subimage, _cmd_nd, 6, 0.5f, 0.5f);
                    break;
                case "SubSprite_7":
                    SetViewImageData(stage.subimage, _cmd_nd, 7, 0.5f, 0.5f);
                    break;
                case "SubSprite_8":
                    SetViewImageData(stage.subimage, _cmd_nd, 8, 0.5f, 0.5f);
                    break;
                case "SubSprite_9":
                    SetViewImageData(stage.subimage, _cmd_nd, 9, 0.5f, 0.5f);
                    break;

                #endregion

                #region カメラ位置設定

                // The camera position gets no z offset, unlike sprites; each vector attribute
                // needs three 'x'-separated numbers, for example "0x1x-10".
                case "CameraPos":
                    stage.camrrapos.transform.position = valueSetterVecA(
                        stage.camrrapos.transform.position,
                        "pos", _cmd_nd, 0);
                    stage.camrrapos.transform.rotation = valueSetterVecA(
                        stage.camrrapos.transform.rotation,
                        "rot", _cmd_nd, 0);
                    break;
                case "CameraPosM":
                    // The camera transform goes through the same move builder as images, with an
                    // offset of 0, so it gains one move entry per CameraPosM element.
                    getAvgViewImageMoveData(stage.camrrapos, _cmd_nd, 0);
                    break;

                #endregion

                #region カメラ追従設定

                case "FollowCamera":
                    stage.followCamera = valueSetter(
                        stage.followCamera,
                        "enable", _cmd_nd);
                    break;

                #endregion

                #region フルスクリーン表示

                // Every FixImage field is reset to a literal default whenever the element appears,
                // even when its attribute is absent: time 1, delay 0, type 0, alpha 1 (parsed as
                // an integer) and white. Earlier values are not kept.
                case "FixImage":
                    stage.effect.fix_enable = true;
                    stage.effect.fix_image = valueSetter("", "file", _cmd_nd);
                    stage.effect.fix_mask = valueSetter("", "mask", _cmd_nd);
                    stage.effect.fix_type = valueSetter(0, "type", _cmd_nd);
                    stage.effect.fix_time = valueSetter(1f, "time", _cmd_nd);
                    stage.effect.fix_delay = valueSetter(0f, "delay", _cmd_nd);
                    stage.effect.fix_alpha = valueSetter(1, "alpha", _cmd_nd);
                    stage.effect.fix_color = valueSetterColorA(ColorSerializer.white,
                        "color", _cmd_nd);
                    break;

                #endregion

                #region 顔画像のみ独立表示

                // Enables the standalone face image and layers file, overlays, transform and pivot
                // over the current face values; attributes that are left out keep the previous
                // face settings.
                case "FaceImage":
                    stage.window.faceimage_enable = true;
                    stage.window.face.image = valueSetter(
                        stage.window.face.image, "file", _cmd_nd);
                    stage.window.face.addimage[0] =
                        valueSetter(stage.window.face.addimage[0], "add0", _cmd_nd);
                    stage.window.face.addimage[1] =
                        valueSetter(stage.window.face.addimage[1], "add1", _cmd_nd);

                    stage.window.face.transform.position = valueSetterVecA(
                        stage.window.face.transform.position,
                        "pos", _cmd_nd, 0);
                    stage.window.face.transform.rotation = valueSetterVecA(
                        stage.window.face.transform.rotation,
                        "rot", _cmd_nd, 0);
                    stage.window.face.transform.scale = valueSetterVecA(
                        stage.window.face.transform.scale,
                        "scale", _cmd_nd, 0);
                    stage.window.face.pivot = valueSetterVec2dA(
                        stage.window.face.pivot,
                        "pivot", _cmd_nd);

                    break;

                #endregion

                #region テキストウィンドウ

                // Sets the window image and visibility from the file and enable attributes;
                // leaving either out keeps the current value.
                case "Window":
                    if (string.IsNullOrEmpty(valueSetter("", "default", _cmd_nd))) {
                        stage.window.windowimage = valueSetter(stage.window.windowimage, "file", _cmd_nd);
                        stage.window_enable = valueSetter(stage.window_enable, "enable", _cmd_nd);
                    }
                    else {
                        stage.window.windowimage = valueSetter(stage.window.windowimage, "file", _cmd_nd);
                        stage.window_enable = valueSetter(stage.window_enable, "enable", _cmd_nd);
                    }

                    break;

                #endregion

                #region ウィンドウ表示

                case "WindowImage":
                    stage.window.windowimage = valueSetter(stage.window.windowimage, "file", _cmd_nd);
                    break;

                #endregion

                #region ウィンドウ表示

                case "WindowEnable":
                    stage.window_enable = valueSetter(stage.window_enable, "enable", _cmd_nd);
                    break;

                #endregion

                #region キャラクター名

                case "Name":
                    // An empty Name element still clears the name; isname is raised only for a
                    // non-empty name, so the blanking step in execParsing clears the name and tag
                    // again.
                    stage.window.name = _cmd_value;
                    if (!string.IsNullOrEmpty(stage.window.name)) {
                        isname = true;
                    }

                    break;

                #endregion

                #region キャラクタータグ

                case "Tag":
                    stage.window.tag = _cmd_value;
                    break;

                #endregion

                #region セリフテキスト設定

                case "Text":
                    // index above 0 fills only that extra text line. Index 0, or no index, is the
                    // main line and resets speaker, voice and face settings. An index past the end
                    // of texts throws and the whole decode returns null.
                    var tIndex = valueSetter(0, "index", _cmd_nd);
                    if(tIndex > 0) {
                        _cmd_str = _cmd_value;
                        if(string.IsNullOrEmpty(_cmd_str))
                            break;
                        // InnerText is read again and only the separators are trimmed, not
                        // whitespace. For example, "Hello,;" becomes "Hello", and "a,;,," becomes
                        // "a".
                        _cmd_str = nd.InnerText;
                        _cmd_str = _cmd_str.TrimEnd(textSeparater);
                        stage.window.texts[tIndex] = _cmd_str;
                    } else { 
                        // name, char, voice and channel are read with fixed defaults ("" and -1),
                        // so every main Text wipes any earlier Name, Tag or Voice set in the same
                        // Cut. Voice therefore has to come after Text.
                        stage.window.name = valueSetter("", "name", _cmd_nd);
                        stage.window.tag = valueSetter("", "char", _cmd_nd);
                        if(!string.IsNullOrEmpty(stage.window.tag))
                            isname = true;
                        stage.audio.voice.file = valueSetter("", "voice", _cmd_nd);
                        stage.audio.voice.channel = valueSetter(-1, "channel", _cmd_nd);
                        stage.window.windowimage = valueSetter(
                            stage.window.windowimage, "window", _cmd_nd);
                        stage.window.face.image = valueSetter(
                            stage.window.face.image, "facefile", _cmd_nd);
                        stage.window.face.addimage[0] =
                            valueSetter(stage.window.face.addimage[0], "faceadd0",
                                _cmd_nd);
                        stage.window.face.addimage[1] =
                            valueSetter(stage.window.face.addimage[1], "faceadd1",
                                _cmd_nd);

                        if (!string.IsNullOrEmpty(stage.window.face.image) 
                            || !string.IsNullOrEmpty(stage.window.face.addimage[0])
                            || !string.IsNullOrEmpty(stage.window.face.addimage[1])) {
                            // The face is only switched on here, never off; a face enabled earlier
                            // stays enabled even if this Text names no face image.
                            stage.window.faceimage_enable = true;
                        }

                        stage.window.face.transform.position = valueSetterVecA(
                            stage.window.face.transform.position,
                            "facepos", _cmd_nd, 0);
                        stage.window.face.transform.rotation = valueSetterVecA(
                            stage.window.face.transform.rotation,
                            "facerot", _cmd_nd, 0);
                        stage.window.face.transform.scale = valueSetterVecA(
                            stage.window.face.transform.scale,
                            "facescale", _cmd_nd, 0);
                        stage.window.face.pivot = valueSetterVec2dA(
                            stage.window.face.pivot,
                            "facepivot", _cmd_nd);
                        _cmd_str = _cmd_value;
                        // Only a non-empty body forces the window visible and raises istext; a
                        // Text with attributes but no body leaves texts[0] to the blanking step.
                        if (!string.IsNullOrEmpty(_cmd_str)) {
                            stage.window_enable = true;
                            _cmd_str = nd.InnerText;
                            _cmd_str = _cmd_str.TrimEnd(textSeparater);
                            istext = true;
                            stage.window.texts[0] = _cmd_str;
                        }

                        stage.window.option = valueSetter("", "option", _cmd_nd);

                        for (var i = 1; i < 5; i++) {
                            stage.window.texts[i] = "";
                        }
                    }
                    break;

                case "String0":
                    _cmd_str = _cmd_value;
                    if (string.IsNullOrEmpty(_cmd_str)) {
                        break;
                    }

                    // Trailing whitespace is removed first and the separators second. "abc; \n"
                    // becomes "abc", but in "a, ;" only the final ';' goes, leaving "a, ".
                    _cmd_str = nd.InnerText.TrimEnd();
                    _cmd_str = _cmd_str.TrimEnd(textSeparater);
                    stage.window.str[0] = _cmd_str;
                    break;

                case "String1":
                    _cmd_str = _cmd_value;
                    if (string.IsNullOrEmpty(_cmd_str)) {
                        break;
                    }

                    _cmd_str = nd.InnerText.TrimEnd();
                    _cmd_str = _cmd_str.TrimEnd(textSeparater);
                    stage.window.str[1] = _cmd_str;
                    break;

                case "String2":
                    _cmd_str = _cmd_value;
                    if (string.IsNullOrEmpty(_cmd_str)) {
                        break;
                    }

                    _cmd_str = nd.InnerText.TrimEnd();
                    _cmd_str = _cmd_str.TrimEnd(textSeparater);
                    stage.window.str[2] = _cmd_str;
                    break;

                #endregion

                #region フェードトランス

                case "Trans":
                    // Turns the transition on and layers mask, time and type over current values;
                    // TransTime changes only the duration and leaves the enabled flag as it is.
                    stage.effect.transfx_enabled = true;
                    stage.effect.transfx_mask = valueSetter(
                        stage.effect.transfx_mask, "mask", _cmd_nd);
                    stage.effect.transfx_time = valueSetter(
                        stage.effect.transfx_time, "time", _cmd_nd);
                    stage.effect.transfx_type = valueSetter(
                        stage.effect.transfx_type, "type", _cmd_nd);
                    break;

                case "TransTime":
                    stage.effect.transfx_time = valueSetter(
                        stage.effect.transfx_time, "time", _cmd_nd);
                    break;

                #endregion

                #region トランスインメージ

                case "TransImage":
                    stage.effect.fixeffect = valueSetter(
                        stage.effect.fixeffect, "file", _cmd_nd);
                    break;

                #endregion

                #region エフェクト表示

                case "Effects":
                    // Updates the full-screen effect's enable, type, time, speed, transform and
                    // colour from the attributes given; any attribute left out keeps its current
                    // value.
                    if (string.IsNullOrEmpty(valueSetter("", "default", nd))) {
                        stage.effect.fixdis_enabled = valueSetter(stage.effect.fixdis_enabled,
                            "enable", _cmd_nd);
                        stage.effect.fixdis_type = valueSetter(stage.effect.fixdis_type,
                            "type", _cmd_nd);
                        stage.effect.fixdis_time = valueSetter(stage.effect.fixdis_time,
                            "time", _cmd_nd);
                        stage.effect.fixdis_speed = valueSetter(stage.effect.fixdis_speed,
                            "speed", _cmd_nd);
                        stage.effect.fixdis_trans.position = valueSetterVecA(
                            stage.effect.fixdis_trans.position,
                            "pos", _cmd_nd, 0);
                        stage.effect.fixdis_trans.rotation = valueSetterVecA(
                            stage.effect.fixdis_trans.rotation,
                            "rot", _cmd_nd, 0);
                        stage.effect.fixdis_trans.scale = valueSetterVecA(
                            stage.effect.fixdis_trans.scale,
                            "scale", _cmd_nd, 0);
                        stage.effect.fixdis_color = valueSetterColorA(
                            stage.effect.fixdis_color, "color", _cmd_nd);
                    }
                    else {
                        stage.effect.fixdis_enabled = valueSetter(stage.effect.fixdis_enabled,
                            "enable", _cmd_nd);
                        stage.effect.fixdis_type = valueSetter(stage.effect.fixdis_type,
                            "type", _cmd_nd);
                        stage.effect.fixdis_time = valueSetter(stage.effect.fixdis_time,
                            "time", _cmd_nd);
                        stage.effect.fixdis_speed = valueSetter(stage.effect.fixdis_speed,
                            "speed", _cmd_nd);
                        stage.effect.fixdis_trans.position = valueSetterVecA(
                            stage.effect.fixdis_trans.position,
                            "pos", _cmd_nd, 0);
                        stage.effect.fixdis_trans.rotation = valueSetterVecA(
                            stage.effect.fixdis_trans.rotation,
                            "rot", _cmd_nd, 0);
                        stage.effect.fixdis_trans.scale = valueSetterVecA(
                            stage.effect.fixdis_trans.scale,
                            "scale", _cmd_nd, 0);
                        stage.effect.fixdis_color = valueSetterColorA(
                            stage.effect.fixdis_color, "color", _cmd_nd);

                    }

                    break;

                #endregion

                #region パーティクル

                case "Particles":
                    // Particle enable, type and time are layered over current values the same way;
                    // any attribute left out is kept.
                    if (string.IsNullOrEmpty(valueSetter("", "default", nd))) {
                        stage.effect.particle_enabled = valueSetter(
                            stage.effect.particle_enabled, "enable", _cmd_nd);
                        stage.effect.particle_type = valueSetter(
                            stage.effect.particle_type, "type", _cmd_nd);
                        stage.effect.particle_time = valueSetter(
                            stage.effect.particle_time, "time", _cmd_nd);
                    }
                    else {
                        stage.effect.particle_enabled = valueSetter(
                            stage.effect.particle_enabled, "enable", _cmd_nd);
                        stage.effect.particle_type = valueSetter(
                            stage.effect.particle_type, "type", _cmd_nd);
                        stage.effect.particle_time = valueSetter(
                            stage.effect.particle_time, "time", _cmd_nd);
                    }

                    break;

                #endregion

                //--時間指定系

                #region ラべリング
                /**
                * Label用ラベル名
                */

                case "LabelName":
                    // The name stored here is picked up after the children are processed and
                    // registered against the cut's index via setLabel.
                    stage.labelname = valueSetter(
                        stage.labelname, "name", _cmd_nd);
                    break;

                #endregion

                #region ジャンプ系

                case "JumpLabel":
                    // The jump fields are cleared by clearJump at the start of every Cut, so a
                    // jump applies only to the cut that declares it.
                    stage.jumplabel = valueSetter(
                        stage.jumplabel, "name", _cmd_nd);
                    break;
                case "JumpFile":
                    stage.jumpfile = valueSetter(
                        stage.jumpfile, "name", _cmd_nd);
                    break;
                case "JumpOption":
                    stage.jumpOtption = valueSetter(
                        stage.jumpOtption, "name", _cmd_nd);
                    break;

                #endregion

                case "PreEventTxt":
                    {
                        // The argument list comes from the element body split on ',' with no
                        // trimming, so "a, b" gives "a" and " b". An empty body keeps any option
                        // list copied from an earlier cut.
                        stage.preEvent.func = valueSetter(stage.preEvent.func, "func",
                            _cmd_nd);
                        if (!string.IsNullOrEmpty(nd.InnerText)) {
                            stage.preEvent.option = new List<string>(nd.InnerText.Split(','));
                        }
                        stage.preEvent.returnType = false;
                        break;
                    }
                case "PreEvent":  //プリイベントテキスト
                    {
                        // The arg and label attributes are read through the node overload. A
                        // non-empty label list switches returnType on and also reads test; without
                        // one, returnType is false and test stays unchanged.
                        stage.preEvent.func = valueSetter(stage.preEvent.func, "func", _cmd_nd);
                        _cmd_str = valueSetter("", "arg", nd);
                        if (!string.IsNullOrEmpty(_cmd_str)) {
                            stage.preEvent.option = new List<string>(_cmd_str.Split(','));
                        }

                        _cmd_str = valueSetter("", "label", nd);
                        if (!string.IsNullOrEmpty(_cmd_str)) {
                            stage.preEvent.returnType = true;
                            stage.preEvent.label = new List<string>(_cmd_str.Split(','));
                            stage.preEvent.testMode = valueSetter(stage.preEvent.testMode, "test",
                                _cmd_nd);
                        }
                        else {
                            stage.preEvent.returnType = false;
                        }

                        break;
                    }
                case "SelectEvent": //セレクトイベントテキスト
                    {
                        // Shares the preEvent slot with PreEvent, so whichever of the two comes
                        // later in a Cut decides func, option and test; returnType is always false
                        // here.
                        stage.preEvent.func = valueSetter(stage.preEvent.func, "func", _cmd_nd);
                        _cmd_str = valueSetter("", "arg", _cmd_nd);
                        if (!string.IsNullOrEmpty(_cmd_str)) {
                            stage.preEvent.option = new List<string>(_cmd_str.Split(','));
                        }

                        stage.preEvent.returnType = false;

                        stage.preEvent.testMode = valueSetter(stage.preEvent.testMode, "test",
                            _cmd_nd);
                        break;
                    }
                case "PreWait": //プレイベントでのウエイト
                    // Both waits keep their current value when the time attribute is absent or
                    // empty.
                    stage.preWait = valueSetter(stage.preWait, "time",
                        _cmd_nd);
                    break;
                case "PostWait": //ポストでのウエイト
                    stage.postWait = valueSetter(stage.postWait, "time",
                        _cmd_nd);
                    break;

                //=音楽系

                #region オーディオ

                case "AudioStop":
                    // Stops everything including BGM; AudioStopWoBgm below does the same apart
                    // from the BGM clear.
                    stage.audio.bgm.Clear();
                    stage.audio.atoms.Clear();
                    stage.audio.voiceback.Clear();
                    stage.audio.soundstop = true;
                    stage.audio.voicestop = true;
                    break;

                case "AudioStopWoBgm":
                    stage.audio.atoms.Clear();
                    stage.audio.voiceback.Clear();
                    stage.audio.soundstop = true;
                    stage.audio.voicestop = true;
                    break;

                case "Bgm":
                    // restor falls back to false when absent rather than keeping the previous
                    // setting, and the delay is zeroed, so only BgmStop sets a delay.
                    stage.audio.bgm.file = valueSetter(stage.audio.bgm.file,
                        "file", _cmd_nd);
                    stage.audio.bgm.restor = valueSetter(false,
                        "restor", _cmd_nd);
                    stage.audio.bgm.delay = 0f;
                    break;

                case "BgmStop":
                    // Clear runs first so the stop delay read afterwards is not wiped; the time
                    // attribute defaults to 0.
                    stage.audio.bgm.Clear();
                    stage.audio.bgm.delay = valueSetter(0f, "time", _cmd_nd);
                    break;

                #endregion

                #region SE

                case "Sound_0":
                    // Every Sound_N element appends a new entry regardless of its suffix, so
                    // several sounds in one Cut are queued in document order.
                    SetSoundData(stage.audio.sound, _cmd_nd);
                    break;
                case "Sound_1":
                    SetSoundData(stage.audio.sound, _cmd_nd);
                    break;
                case "Sound_2":
                    SetSoundData(stage.audio.sound, _cmd_nd);
                    break;
                case "Sound_3":
                    SetSoundData(stage.audio.sound, _cmd_nd);
                    break;
                case "Sound_4":
                    SetSoundData(stage.audio.sound, _cmd_nd);
                    break;
                case "SoundStop":
                    // Only raises the stop flag; the queued sound list is left as it is.
                    stage.audio.soundstop = true;
                    break;

                #endregion

                #region システムボイス

                case "SystemSound":
                    stage.audio.systemsound.file = valueSetter(stage.audio.systemsound.file,
                        "file", _cmd_nd);
                    break;

                #endregion

                #region アトムスカット

                case "Atoms":
                    // Only the file is replaced; AtomsStop below clears the whole atoms entry.
                    stage.audio.atoms.file = valueSetter(stage.audio.atoms.file,
                        "file", _cmd_nd);
                    break;
                case "AtomsStop":
                    stage.audio.atoms.Clear();
                    break;

                #endregion

                #region カット音声

                case "Voice":
                    // Reads over the current voice values, including those just reset by a main
                    // Text element, so a Voice placed after the Text overrides its voice and
                    // channel.
                    stage.audio.voice.file = valueSetter(stage.audio.voice.file,
                        "file", _cmd_nd);
                    stage.audio.voice.tag = valueSetter(stage.audio.voice.tag,
                        "name", _cmd_nd);
                    stage.audio.voice.channel = valueSetter(stage.audio.voice.channel,
                        "channel", _cmd_nd);
                    break;
                case "VoiceStop":
                    // Only raises the flag; the voice file already set in this cut is left in
                    // place.
                    stage.audio.voicestop = true;
                    break;

                #endregion

                #region ループ音声

                case "BackVoice":
                    // BackVoiceStop below clears the entry, and AudioStop and AudioStopWoBgm clear
                    // it as well.
                    stage.audio.voiceback.file = valueSetter(stage.audio.voiceback.file,
                        "file", _cmd_nd);
                    stage.audio.voiceback.tag = valueSetter(stage.audio.voiceback.tag,
                        "name", _cmd_nd);
                    break;
                case "BackVoiceStop":
                    stage.audio.voiceback.Clear();
                    break;

                #endregion

                //=ポストエフェクト

                #region 画面全体のポストエフェクト

                case "CameraFxEnable":
                    // Master switch for the camera effects; CameraFxReset restores the effect set
                    // to what its Reset defines.
                    stage.effect.cam_efx.enable = valueSetter(
                        stage.effect.cam_efx.enable, "enable", _cmd_nd);
                    break;
                case "CameraFxReset":
                    stage.effect.cam_efx.Reset();
                    break;

                case "Camfx_blur":
                    // Each camera effect keeps its enable flag and parameters unless the matching
                    // attribute is given; value0 and value1 are read as floats only when present.
                    stage.effect.cam_efx.blur.enable = valueSetter(
                        stage.effect.cam_efx.blur.enable, "enable", _cmd_nd);
                    stage.effect.cam_efx.blur.value0 = valueSetter(
                        stage.effect.cam_efx.blur.value0, "value0", _cmd_nd);
                    break;

                case "Camfx_gray":
                    stage.effect.cam_efx.gray.enable = valueSetter(
                        stage.effect.cam_efx.gray.enable, "enable", _cmd_nd);
                    stage.effect.cam_efx.gray.value0 = valueSetter(
                        stage.effect.cam_efx.gray.value0, "value0", _cmd_nd);
                    break;

                case "Camfx_sepia":
                    stage.effect.cam_efx.sepia.enable = valueSetter(
                        stage.effect.cam_efx.sepia.enable, "enable", _cmd_nd);
                    break;
                case "Camfx_nega":
                    stage.effect.cam_efx.nega.enable = valueSetter(
                        stage.effect.cam_efx.nega.enable, "enable", _cmd_nd);
                    break;

                case "Camfx_glow":
                    stage.effect.cam_efx.glow.enable = valueSetter(
                        stage.effect.cam_efx.glow.enable, "enable", _cmd_nd);
                    stage.effect.cam_efx.glow.value0 = valueSetter(
                        stage.effect.cam_efx.glow.value0, "value0", _cmd_nd);
                    break;

                case "Camfx_sunshafts":
                    stage.effect.cam_efx.sunshafts.enable = valueSetter(
                        stage.effect.cam_efx.sunshafts.enable, "enable", _cmd_nd);
                    stage.effect.cam_efx.sunshafts.value0 = valueSetter(
                        stage.effect.cam_efx.sunshafts.value0, "value0", _cmd_nd);
                    stage.effect.cam_efx.sunshafts.value1 = valueSetter(
                        stage.effect.cam_efx.sunshafts.value1, "value1", _cmd_nd);
                    break;
                #endregion

                #region 顔画像エフェクト
                //=ポストエフェクト（顔画像向け）

                case "FaceFxEnable":
                    // Face effects mirror the camera effect commands but act on the face image;
                    // FaceFxCaneraSync sets the sync flag from its enable attribute.
                    stage.window.faceeffect.enable = valueSetter(
                        stage.window.faceeffect.enable, "enable", _cmd_nd);
                    break;

                case "FaceFxCaneraSync":
                    stage.window.faceeffect.sync = valueSetter(
                        stage.window.faceeffect.sync, "enable", _cmd_nd);
                    break;

                case "FaceFxReset":
                    stage.window.faceeffect.Reset();
                    break;

                case "Facefx_blur":
                    stage.window.faceeffect.blur.enable = valueSetter(
                        stage.window.faceeffect.blur.enable, "enable", _cmd_nd);
                    stage.window.faceeffect.blur.value0 = valueSetter(
                        stage.window.faceeffect.blur.value0, "value0", _cmd_nd);
                    break;

                case "Facefx_gray":
                    stage.window.faceeffect.gray.enable = valueSetter(
                        stage.window.faceeffect.gray.enable, "enable", _cmd_nd);
                    stage.window.faceeffect.gray.value0 = valueSetter(
                        stage.window.faceeffect.gray.value0, "value0", _cmd_nd);
                    break;

                case "Facefx_sepia":
                    stage.window.faceeffect.sepia.enable = valueSetter(
                        stage.window.faceeffect.sepia.enable, "enable", _cmd_nd);
                    break;

                case "Facefx_nega":
                    stage.window.faceeffect.nega.enable = valueSetter(
                        stage.window.faceeffect.nega.enable, "enable", _cmd_nd);
                    break;
                #endregion

                #region リアルタイム処理向けコマンド

                case "Select_0":
                    // Choices are appended in document order with the suffix as id; repeating a
                    // suffix adds a second entry instead of replacing the first.
                    stage.select.Add(valueSetterSelecter(_cmd_nd, nd, 0));
                    break;
                case "Select_1":
                    stage.select.Add(valueSetterSelecter(_cmd_nd, nd, 1));
                    break;
                case "Select_2":
                    stage.select.Add(valueSetterSelecter(_cmd_nd, nd, 2));
                    break;
                case "Select_3":
                    stage.select.Add(valueSetterSelecter(_cmd_nd, nd, 3));
                    break;
                case "Select_4":
                    stage.select.Add(valueSetterSelecter(_cmd_nd, nd, 4));
                    break;
                case "Select_5":
                    stage.select.Add(valueSetterSelecter(_cmd_nd, nd, 5));
                    break;
                case "Select_6":
                    stage.select.Add(valueSetterSelecter(_cmd_nd, nd, 6));
                    break;

                #endregion

                case "ControlCall":
                    // The type attribute is parsed as an integer; execParsing sets controlCall to
                    // StandBy after storing the cut.
                    stage.controlCall = valueSetter(stage.controlCall, "type", _cmd_nd);
                    break;
                case "SaveFileTag":
                    // The marker is appended, and over cuts inherit fileTag, so repeated
                    // SaveFileTag elements in a chain add the marker each time.
                    stage.fileTag += "saveTagControl;";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An n of -1 returns null; otherwise it finds the entry with that id or appends a new one
        /// with default fields, so callers always receive a list member.
        /// </summary>
        public ViewImageData searchViewImageData(List<ViewImageData> d, int n) {
            if (n == -1) {
                return null;
            }

            ViewImageData _data = d.Find(a => a.id == n);
            if (_data == null) {
                _data = new ViewImageData();
                _data.id = n;
                d.Add(_data);
            }

            return _data;
        }

        public void ClearViewImageData(List<ViewImageData> d, int n) {
            // Removes only the first entry with that id; an id that is not present leaves the list
            // unchanged.
            ViewImageData _data = d.Find(a => a.id == n);
            if (_data != null) {
                d.Remove(_data);
            }
        }

        /// <summary>
        /// Finds or creates the layer entry. The default pivot applies only on creation, and init
        /// is ignored for a new entry. On an existing entry, init="new" puts a fresh default entry
        /// in the same slot. A number copies the entry with that id, keeps id n, and puts it in the
        /// same slot: for example, Sprite_5 with init="2" clones layer 2 into slot 5. The element's
        /// other attributes are then applied on top.
        /// </summary>
        public void SetViewImageData(
            List<ViewImageData> d, XmlAttributeCollection nd, int n, float pw, float ph) {
            ViewImageData _data = d.Find(a => a.id == n);
            if (_data == null) {
                _data = new ViewImageData();
                _data.pivot.x = pw;
                _data.pivot.y = ph;
                _data.id = n;
                d.Add(_data);
            }
            else if (nd["init"] != null) {
                var index = d.IndexOf(_data);
                var s = nd["init"].Value;
                if (s == "new") {
                    _data = new ViewImageData();
                    _data.pivot.x = pw;
                    _data.pivot.y = ph;
                    _data.id = n;
                }
                else {
                    // A non-numeric init value throws here and aborts the file decode.
                    _data = new ViewImageData(d.Find(a => a.id == int.Parse(s)));
                    _data.id = n;
                }
                d[index] = _data;
            }

            getAvgViewImageData(_data, nd);
        }

        public void SetSoundData(List<ViewAudioData.ValueData> d, XmlAttributeCollection nd) {
            // Each call queues a new sound entry; file and delay keep ValueData's defaults when
            // their attributes are absent.
            var _data = new ViewAudioData.ValueData();
            _data.file = valueSetter(_data.file, "file", nd);
            _data.delay = valueSetter(_data.delay, "delay", nd);
            d.Add(_data);
        }

        public void getavgViewLightData(ViewLightData.ValueData d, XmlAttributeCollection nd) {
            // A missing val attribute disables the light and returns early, leaving its other
            // fields as they were; the light position's z gets m_zero like sprites.
            if (nd["val"] == null) {
                d.enable = false;
                return;
            }
            else {
                d.enable = true;
            }
            d.intensity = valueSetter(d.intensity, "val", nd);
            d.position = valueSetterVecA(d.position, "pos", nd, m_zero);
            d.color = valueSetterColorA(d.color, "color", nd);
            d.rotation = valueSetterVecA(d.rotation, "rot", nd, 0f);
            d.range = valueSetter(d.range, "range", nd);
            d.angle = valueSetter(d.angle, "angle", nd);
        }

        public string[] getDataStringArray(string[] t) {
            // Copies the input into a fixed 20-slot array, padding with null or dropping extras.
            // For example, a 3-element input gives 3 values then 17 nulls, and 25 elements keep
            // only the first 20.
            var r = new string[20];
            for (var i = 0; i < 20; i++) {
                if (i < t.Length) {
                    r[i] = t[i];
                }
                else {
                    r[i] = null;
                }
            }

            return r;
        }

        public enum loopString {
            none,
            loop,
            pingPong
        }

        /// <summary>
        /// getAvgViewImageMoveData parses the int attribute by these names and stores the ordinal
        /// as moveMode; for example, "linear" becomes 21. Reordering or inserting names changes the
        /// stored numbers.
        /// </summary>
        public enum typeString {
            easeInQuad,
            easeOutQuad,
            easeInOutQuad,
            easeInCubic,
            easeOutCubic,
            easeInOutCubic,
            easeInQuart,
            easeOutQuart,
            easeInOutQuart,
            easeInQuint,
            easeOutQuint,
            easeInOutQuint,
            easeInSine,
            easeOutSine,
            easeInOutSine,
            easeInExpo,
            easeOutExpo,
            easeInOutExpo,
            easeInCirc,
            easeOutCirc,
            easeInOutCirc,
            linear,
            spring,
            easeInBounce,
            easeOutBounce,
            easeInOutBounce,
            easeInBack,
            easeOutBack,
            easeInOutBack,
            easeInElastic,
            easeOutElastic,
            easeInOutElastic,
            shake,
            punch
        }

        private bool checkSplitText(string s) {
            // True for any non-empty string other than the literals "null" and "*".
            return (!string.IsNullOrEmpty(s)) && (s != "null") && (s != "*");
        }

        /// <summary>
        /// Parses "x"-separated numbers, so "0.5x1" gives (0.5, 1). Fewer than two parts throws,
        /// and that aborts the file decode.
        /// </summary>
        public Vector2Serialize valueSetterVec2dA(
            Vector2Serialize d, string tg, XmlAttributeCollection nd) {
            var _result = new Vector2Serialize(d);
            if (nd[tg] != null) {
                if (!string.IsNullOrEmpty(nd[tg].Value)) {
                    var _value = getXparse(nd[tg].Value);
                    _result.x = _value[0]; //x値渡し
                    _result.y = _value[1]; //y値渡し
                }
            }

            return _result;
        }

        /// <summary>
        /// "100x-50x10" with an offset of m_zero gives z = 10 + m_zero. The offset is added only
        /// when the attribute is present, so an absent pos does not shift an inherited z again.
        /// Three parts are required.
        /// </summary>
        public Vector3Serialize valueSetterVecA(
            Vector3Serialize d, string tg, XmlAttributeCollection nd, float x) {
            var _result = new Vector3Serialize(d);
            if (nd[tg] != null) {
                if (!string.IsNullOrEmpty(nd[tg].Value)) {
                    var _value = getXparse(nd[tg].Value);
                    _result.x = _value[0]; //x値渡し
                    _result.y = _value[1]; //y値渡し
                    _result.z = _value[2] + x; //z値はxを追加して渡す
                }
            }

            return _result;
        }

        /// <summary>
        /// A third component of 0 means the scale is computed from the distance z instead. The
        /// formula is h = 2·z·tan 20°, w = h·16/9, with scale x = w/1280 and y = h/720. The signs
        /// of the given x and y mirror the result. For example, z = 10 gives h ≈ 7.279 and both x
        /// and y ≈ 0.01011, because 1280/720 equals 16/9. z is then set to 1.
        /// </summary>
        public Vector3Serialize valueSetterVecScaleA(
            Vector3Serialize d, string tg, XmlAttributeCollection nd, float z) {
            var _result = new Vector3Serialize(d);
            if (nd[tg] != null) {
                if (!string.IsNullOrEmpty(nd[tg].Value)) {
                    var _value = getXparse(nd[tg].Value);
                    if (_value[2] == 0.0f) {
                        var h = 2.0f * z * Mathf.Tan(20f * Mathf.Deg2Rad);
                        var w = h * 1.7777778f;
                        _result.x = w / 1280.0f;
                        _result.y = h / 720.0f;
                        _result.z = 1f;
                        if (_value[0] < 0f) {
                            _result.x *= -1;
                        }

                        if (_value[1] < 0f) {
                            _result.y *= -1;
                        }
                    }
                    else {
                        _result.x = _value[0]; //x値渡し
                        _result.y = _value[1]; //y値
                        _result.z = _value[2]; //z値
                    }
                }
            }

            return _result;
        }

        /// <summary>
        /// Needs at least three parts. A fourth part sets alpha, otherwise alpha is 1, so "1x0.5x0"
        /// gives (1, 0.5, 0, 1).
        /// </summary>
        public ColorSerializer valueSetterColorA(ColorSerializer d, string tg, XmlAttributeCollection nd) {
            var _result = new ColorSerializer(d);
            if (nd[tg] != null) {
                if (!string.IsNullOrEmpty(nd[tg].Value)) {
                    var _value = getXparse(nd[tg].Value);
                    _result.r = _value[0]; //赤
                    _result.g = _value[1]; //緑
                    _result.b = _value[2]; //青
                    _result.a = _value.Length > 3 ? _value[3] : 1f;
                }
            }

            return _result;
        }

        public void getAvgViewImageData(ViewImageData d, XmlAttributeCollection nd) {
            // A file attribute, even an empty one, replaces the image and sets enable from whether
            // the path is non-empty; an explicit enable attribute at the end still overrides that.
            if (nd["file"] != null) {
                d.image = nd["file"].Value;
                d.enable = !string.IsNullOrEmpty(d.image);
            }

            d.transform.position = valueSetterVecA(d.transform.position, "pos", nd,
                m_zero);
            d.transform.rotation = valueSetterVecA(d.transform.rotation,
                "rot", nd, 0f);
            // Scale is read after the position is updated, so the automatic scale from a zero
            // third component uses the new z, which includes the m_zero offset.
            d.transform.scale = valueSetterVecScaleA(d.transform.scale, "scale", nd,
                d.transform.position.z);
            d.color = valueSetterColorA(d.color, "color", nd);
            d.bill = valueSetter(d.bill, "bill", nd);
            d.addimage[0] = valueSetter(d.addimage[0], "add0", nd);
            d.addimage[1] = valueSetter(d.addimage[1], "add1", nd);
            d.abs = valueSetter(d.abs, "abs", nd);
            d.pivot = valueSetterVec2dA(d.pivot, "pivot", nd);
            d.flip = valueSetter(d.flip, "flip", nd);
            d.tag = valueSetter(d.tag, "name", nd);
            d.enable = valueSetter(d.enable, "enable", nd);
        }

        /**
         * モーションデータ生成メソッド
         */

        public ViewImageData getAvgViewImageMoveData(ViewImageData m, XmlAttributeCollection nd, float ex) {
            // Each call appends a new move to the image, so several move elements on one layer
            // within a Cut queue up in document order.
            ViewImageMoveData _moveData = new ViewImageMoveData();
            if (nd["int"] != null) {
                string inter = nd["int"].Value;
                try {
                    // Enum.Parse is case-sensitive here and also accepts numeric strings, so "3"
                    // gives 3. An unknown name falls back to 1; an absent int attribute keeps
                    // ViewImageMoveData's default.
                    _moveData.moveMode = (int)(typeString)Enum.Parse(typeof(typeString), inter, false);
                }
                catch {
                    _moveData.moveMode = 1;
                }
            }

            _moveData.transform.position = valueSetterVecA(_moveData.transform.position, "pos", nd, ex);
            _moveData.transform.rotation = valueSetterVecA(_moveData.transform.rotation, "rot", nd, 0f);
            // The automatic scale uses this move's own target z, not the image's current position.
            _moveData.transform.scale = valueSetterVecScaleA(_moveData.transform.scale, "scale", nd,
                _moveData.transform.position.z);
            _moveData.color = valueSetterColorA(_moveData.color, "color", nd);
            _moveData.moveTime = valueSetter(_moveData.moveTime, "time", nd);
            _moveData.moveDelay = valueSetter(_moveData.moveDelay, "delay", nd);
            _moveData.moveLoop = valueSetter(_moveData.moveLoop, "loop", nd);
            _moveData.moveNext = valueSetter(_moveData.moveNext, "next", nd);
            m.moveData.Add(_moveData);
            return m;
        }

        /// <summary>
        /// Splits on 'x' and parses each part with the current culture. For example, "1.5x2x0"
        /// gives [1.5, 2, 0]. An empty part, as in "1xx2", throws FormatException. An empty input
        /// returns null, but the shown callers check for empty first.
        /// </summary>
        public float[] getXparse(string s) {
            if (!string.IsNullOrEmpty(s)) {
                var _s = s.Split('x');
                var _f = new float[_s.Length];
                for (var i = 0; i < _s.Length; i++) {
                    _f[i] = float.Parse(_s[i]);
                }

                return _f;
            }

            return null;
        }
    }
}
