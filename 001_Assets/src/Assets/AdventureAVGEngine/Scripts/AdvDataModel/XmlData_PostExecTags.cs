/*
 * Runs two post-decode steps over a loaded cut record. XmlPostProcessUser prefixes bare audio file
 * names with a folder chosen by audio kind. XmlTagEvent, given an option string and the record,
 * links character tags: it clears duplicate tags on high-id images, fills the window tag from the
 * speaker name, tags the voice, picks a voice channel, and builds the window face's position,
 * scale and flip from a face table and the matching main image. Comma-separated options can switch
 * off the whole step or its voice-channel, window or face parts.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.AdvSystem;
using DG.Tweening;
using TMPro;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    ///  直前処理用追加
    /// </summary>
    [XmlPostDecoderEventPriority]
    public class XmlPostProcessUser :XmlPrePostProcessBass
    {

        /// <summary>プロセス・・・true=実行　false=無視</summary>
        public override bool OnProcess(params object[] args)
        {
            // args[0] must be the loaded record; each audio slot's file is normalised in turn.
            ViewControlDataLoad dat = (ViewControlDataLoad)args[0];

            dat.audio.voice.file = addPath(dat.audio.voice.file, "voiceaudio/");
            dat.audio.voiceback.file = addPath(dat.audio.voiceback.file, "voiceaudio/");
            for (int i = 0; i < dat.audio.sound.Count; i++)
            {
                dat.audio.sound[i].file = addPath(dat.audio.sound[i].file, "effectaudio/");
            }
            dat.audio.atoms.file = addPath(dat.audio.atoms.file, "effectaudio/");
            dat.audio.systemsound.file = addPath(dat.audio.systemsound.file, "effectaudio/");
            dat.audio.bgm.file = addPath(dat.audio.bgm.file, "musicaudio/");

            return true;
        }

        /// <summary>
        /// Returns "" for null or empty input, leaves any path that already contains "/" unchanged,
        /// and otherwise prefixes pt; for example "se01" with "effectaudio/" gives
        /// "effectaudio/se01", while "bgm/title" stays as is.
        /// </summary>
        private string addPath(string dat,string pt)
        {
            string st = "";
            if (string.IsNullOrEmpty(dat) == false)
            {
                st = dat;
                if (st.Contains("/") == false)
                    st = pt + st;
            }
            return st;

        }
    }

    //ＣＨの項目から顔を判定して、自動フェイスを作り出す



    /// <summary>
    /// XMLデータポストプロセス・・・Tag処理後
    /// </summary>
    [XmlPostDecoderEvent]
    public class XmlTagEvent : XmlPrePostProcessBass
    {
        string backupName = "";


        /// <summary>
        /// Splits op on commas and looks for an exact, case-sensitive entry; for example
        /// "disabled,!face" matches "!face" but not "face". op must not be null.
        /// </summary>
        private bool CheckOption(string name, string op)
        {
            string[] opsec = op.Split(new char[] {  ',' });
             foreach (string s in opsec)
            {
                if (s == name)
                    return true;
            }
            return false;
        }

        /// <summary>プロセス・・・true=実行　false=無視</summary>
        public override bool OnProcess(params object[] args)
        {
            string option = (string)args[0];
            ViewControlDataLoad dat = (ViewControlDataLoad)args[1];

            // For each main image with id below 10, the first image with id 10 or above that
            // shares its tag loses the tag, so the face search below cannot pick the high-id image
            // by that tag.
            for (int i = 0; i < dat.mainimage.Count; i++)
            {
                ViewImageData v11 = dat.mainimage[i];
                if (v11 != null && v11.id < 10)
                {
                    for (int j = 0; j < dat.mainimage.Count; j++)
                    {
                        ViewImageData v1 = dat.mainimage[j];
                        if (v1 != null && v1.id >= 10)
                        {
                            if (v11.tag == v1.tag)
                            {

                                v1.tag = "";
                                break;
                            }

                        }
                    }
                }
            }
            string tag = "";

            //タグが存在していない場合は名前を入れ込む
            if (!string.IsNullOrEmpty(dat.window.name) && string.IsNullOrEmpty(dat.window.tag))
            {
                if (_xdb.charDB.ContainsKey(dat.window.name) == true)
                {
                    dat.window.tag = dat.window.name;
                }
            }
            tag = dat.window.tag;


            if (!string.IsNullOrEmpty(dat.audio.voice.file))
            {
                dat.audio.voice.tag = tag;
            }


            // "disabled" returns false only after the window and voice tags were assigned, so
            // those changes stay on the record.
            if (CheckOption("disabled", option))
                return false;

            if (CheckOption("!voicechannel", option) == false)
            {
                // Each channel-table key found anywhere in the voice file name sets the channel
                // from the entry's first element; when several keys match, the last one enumerated
                // wins. Entries must be object arrays holding a boxed int first.
                foreach (string s in _xdb.voicechannelDB.Keys)
                {
                    if (dat.audio.voice.file.Contains(s))
                    {
                        object[] o = (object[])_xdb.voicechannelDB[s];
                        dat.audio.voice.channel = (int)o[0];
                    }
                }
            }

            if (CheckOption("!window", option) == false)
            {
                if (dat.window_enable == true)
                {

                    // With the window enabled, the window image index becomes 0 whether or not a
                    // tag is present.
                    if (tag != "")
                    {
                        dat.window.windowimage = 0;

                    }
                    else
                    {
                        dat.window.windowimage = 0;
                    }
                }

            }
            if (CheckOption("!face", option) == false && dat.window_enable == true)
            {
                // MainImageから自動的にセットする必要がある

                bool treverse = false;

                //メイン画像から一致するタグを探して、反転かを見つける->顔画像のスケールに使用
                ViewImageData vimg = null;
                // Takes the first main image whose non-empty tag equals the window tag; treverse
                // is true when its x scale is positive.
                for (int i = 0; i < dat.mainimage.Count; i++)
                {
                    ViewImageData v1 = dat.mainimage[i];
                    if (v1.tag != "" && v1.tag == tag)
                    {
                        vimg = dat.mainimage[i];

                        treverse = dat.mainimage[i].transform.scale.x > 0;
                        break;
                    }
                }
                // Face given explicitly: it is placed from the face-table entry for its file name
                // without extension. Entries must hold boxed floats: x, y and a scale.
                if (dat.window.faceimage_enable == true)
                {
                    dat.window.face.tag = tag;
                    string name = Path.GetFileNameWithoutExtension(dat.window.face.image);

                    if (_xdb.faceDB.ContainsKey(name))
                    {
                        object[] o = (object[])_xdb.faceDB[name];
                        dat.window.face.transform.position.Set((float)o[0], (float)o[1], 0f);


                        // sc keeps the face's own x scale unless a matching main image was found,
                        // then it is 1 for a positive main-image x scale and -1 otherwise.
                        // Example: entry {10, 20, 0.5} with main scale x = -2 gives position (10,
                        // 20, 0) and scale (-0.5, 0.5, -1).
                        float sc = dat.window.face.transform.scale.x;
                        if (vimg != null)
                        {
                            sc = treverse ? 1 : -1;
                        }

                        dat.window.face.transform.scale.Set((float)o[2] * sc, (float)o[2], sc);
                    }


                }
                else
                {
                    // No face given: it is cleared first, so without a matching main image the
                    // face stays empty and disabled; addimage needs at least two entries.
                    dat.window.face.image = "";
                    dat.window.face.addimage[0] = "";
                    dat.window.face.addimage[1] = "";

                    if (vimg != null)
                    {
                        // With a match, the face copies the main image's files and tag and is
                        // enabled; the table lookup uses the main image's file name, and the
                        // transform is left as it was when that name has no entry.
                        string name = Path.GetFileNameWithoutExtension(vimg.image);

                        if (_xdb.faceDB.ContainsKey(name))
                        {
                            object[] o = (object[])_xdb.faceDB[name];


                            dat.window.face.transform.position.Set((float)o[0], (float)o[1], 0f);
                            float sc = treverse ? 1 : -1;

                            dat.window.face.transform.scale.Set((float)o[2] * sc, (float)o[2], sc);

                        }
                        //画像コピー
                        dat.window.face.image = vimg.image;
                        dat.window.face.addimage[0] = vimg.addimage[0];
                        dat.window.face.addimage[1] = vimg.addimage[1];
                        dat.window.face.tag = tag;
                        dat.window.faceimage_enable = true;
                    }
                }
            }

            return true;
        }
    }
}
