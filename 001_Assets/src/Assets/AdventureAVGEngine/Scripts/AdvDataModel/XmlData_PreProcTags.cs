/*
 * Expands one script command, already split into fields with the command name first, into XML tag
 * strings appended to the output list before XML decoding. Each branch tests field[0] in turn,
 * appends its tags and returns true; an unknown command appends nothing and returns false.
 * Background, effect and CG commands fill fixed sprite slots with folder-prefixed files, while
 * character commands map the position field L, R or C to sprite indexes 0, 1 or 2, or parse a
 * number, and emit Sprite_n, SpriteM_n, SpriteClear_n, Trans and PreWait tags. Each command reads
 * its own count of fields and throws when one is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml.Serialization;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.AdvSystem;
using DG.Tweening;
using TMPro;
namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// XML前処理
    /// </summary>
    [XmlPreDecoderEvent]//XMLの解析前に割り込んで、操作できる宣言
    public class XmlPreProcessUser : XmlPrePostProcessBass

    {

        /// <summary>プロセス・・・true=実行　false=無視</summary>
        /// <param name="args">０番目・・・実行するイベント１番目・・・出力先データ</param>
        public override bool OnProcess(params object[] args)
        {
            // args[0] is the split command line and args[1] the list that receives the generated
            // tags; tags are only appended.
            string[] field = (string[])args[0];
            List<string> list = (List<string>)args[1];

            // BG clears every sprite, then places field[1] from backimage/ on slot 0 with field[2]
            // as the x scale; for example {"BG","room","1"} yields file="backimage/room" and
            // scale="1x1x0".
            if (field[0] == "BG")//背景に移動　演出準備
            {

                list.Add("<SpriteClearALL/>");
              list.Add(string.Format(
                    "<BgSprite_0 file=\"backimage/{0}\" pos=\"0x0x1000\" rot=\"0x0x0\" scale=\"{1}x1x0\" color=\"1x1x1x1\"/>",

                    field[1], field[2]));

                return true;

            }
            // BGX takes position, rotation, scale and colour verbatim from fields 2 to 5 on slot 1
            // and does not clear other sprites.
            if (field[0] == "BGX")//背景に移動　演出準備
            {
                list.Add(string.Format(
                       "<BgSprite_1 file=\"backimage/{0}\" pos=\"{1}\" rot=\"{2}\" scale=\"{3}\" color=\"{4}\"/>",
                       field[1], field[2], field[3], field[4], field[5]));



                return true;

            }
            // BGA is BG without the backimage/ prefix, so field[1] must carry its own path.
            if (field[0] == "BGA")//背景に移動　演出準備
            {
                list.Add(string.Format(
                       "<BgSprite_0 file=\"{0}\" pos=\"0x0x1000\" rot=\"0x0x0\" scale=\"{1}x1x0\" color=\"1x1x1x1\"/>",

                       field[1], field[2]));

                return true;
            }
            // EFX and EFX2 place an effectimage/ file on slots 1 and 2 with an abs value from
            // field[6]; both need seven fields.
            if (field[0] == "EFX")//エフェクト
            {
                list.Add(string.Format(
                       "<BgSprite_1 file=\"effectimage/{0}\" pos=\"{1}\" rot=\"{2}\" scale=\"{3}\" color=\"{4}\" abs=\"{5}\"/>",
                       field[1], field[2], field[3], field[4], field[5], field[6]));


                return true;
            }
            if (field[0] == "EFX2")//エフェクト
            {
                list.Add(string.Format(
                       "<BgSprite_2 file=\"effectimage/{0}\" pos=\"{1}\" rot=\"{2}\" scale=\"{3}\" color=\"{4}\" abs=\"{5}\"/>",
                       field[1], field[2], field[3], field[4], field[5], field[6]));

                return true;

            }
            // field[1] supplies only the red, green and blue part and alpha 1 is appended; "0x0x0"
            // gives color="0x0x0x1".
            if (field[0] == "ColorClear")//１色表示（フェードで使用）
            {
                list.Add("<SpriteClearALL/>");
                list.Add(string.Format("<BgSprite_0 file=\"effectimage/efx_00\" pos=\"0x0x0\" rot=\"0x0x0\" scale=\"1x1x1\" color=\"{0}x1\"/>",field[1]));

                return true;

            }
             // Two sprites on slots 3 and 4 at y = 664 and y = -664 with abs 1 and 6; Partition
             // uses black and Partition2 white, the only difference between them.
             if (field[0] == "Partition")//レターボックス（フェードで使用）
            {
                list.Add("<BgSprite_3 file=\"effectimage/efx_00\" pos=\"0x664x0\" rot=\"0x0x0\" scale=\"1x1x1\" color=\"0x0x0x1\" abs=\"1\"/>");
                list.Add("<BgSprite_4 file=\"effectimage/efx_00\" pos=\"0x-664x0\" rot=\"0x0x0\" scale=\"1x1x1\" color=\"0x0x0x1\" abs=\"6\"/>");

                return true;
            }
            if (field[0] == "Partition2")//レターボックス（フェードで使用）
            {
                list.Add("<BgSprite_3 file=\"effectimage/efx_00\" pos=\"0x664x0\" rot=\"0x0x0\" scale=\"1x1x1\" color=\"1x1x1x1\" abs=\"1\"/>");
                list.Add("<BgSprite_4 file=\"effectimage/efx_00\" pos=\"0x-664x0\" rot=\"0x0x0\" scale=\"1x1x1\" color=\"1x1x1x1\" abs=\"6\"/>");

                return true;
            }
            // CG clears everything and uses slot 5 with a mainimage/ path.
            if (field[0] == "CG")//CG用の表示
            {
                list.Add("<SpriteClearALL/>");
                list.Add(string.Format(
                        "<BgSprite_5 file=\"mainimage/{0}\" pos=\"0x0x1000\" rot=\"0x0x0\" scale=\"{1}x1x0\" color=\"1x1x1x1\"/>",
                        field[1], field[2]));

                return true;
              
            }


            if (field[0] == "Char")//キャラクターの表示
            {

                // L, R and C map to 0, 1 and 2; any other value must be an integer, or int.Parse
                // throws. The same mapping is repeated in every character command below.
                int charindex = 0;
                switch (field[2])
                {
                    case "L":
                        charindex = 0;
                        break;
                    case "R":
                        charindex = 1;
                        break;
                    case "C":
                        charindex = 2;
                        break;
                    default:
                        charindex = int.Parse(field[2]);
                        break;
                }

                // Slots from 9 up are not cleared first, and slots from 10 up are written with
                // enable="false" and get no Trans tag, so they are set up without being shown.
                if (charindex<9)
                    list.Add(string.Format("<SpriteClear_{0}/>", charindex));

                string image = "";
                // "null" in field[3] means no body image, and "noface" or "null" in field[4] means
                // no face overlay; both become empty attributes.
                if (field[3] != "null")
                {
                    image = field[3];
                }
                string addimage = "";
       
                if (field[4] != "noface" && field[4] != "null")
                {
                   addimage = field[4];
                   
                }
                string name = field[1] == "null" ? "" : field[1];


                string txt = string.Format("<Sprite_{0} ", charindex);
                txt += string.Format("name=\"{0}\" file=\"{1}\" add0=\"{2}\" ", name,image,addimage);


                // pos and abs are only emitted for L, R and C; a numeric position leaves them out,
                // so the slot keeps whatever it held.
                switch (field[2])
                {
                    case "L":
                        txt += string.Format("pos=\"-400x0x0\" ");
                        break;
                    case "R":
                        txt += string.Format("pos=\"400x0x0\" ");
                        break;
                    case "C":
                        txt += string.Format("pos=\"0x0x0\" ");
                        break;
                }
                // Empty scale or alpha fields default to "1", and the defaults are written back
                // into the caller's field array.
                if (String.IsNullOrEmpty(field[5]))
                    field[5] = "1";

                if (String.IsNullOrEmpty(field[6]))

                    field[6] = "1";

                txt += string.Format("rot=\"0x0x0\" scale=\"{0}x1x1\" color=\"1x1x1x{1}\" ",  field[5], field[6]);

                switch (field[2])
                {
                    case "L":
                        txt += "abs=\"3\" ";
                        break;
                    case "R":
                        txt += "abs=\"2\" ";
                        break;
                    case "C":
                        txt += "abs=\"1\" ";
                        break;
                }
                txt += (charindex<10 ? "/>" : "enable=\"false\" />");

                list.Add(txt);

                // A non-empty field[7] is a time: an easeOutQuart SpriteM_n tween with the side's
                // offset and alpha 0, then a PreWait of the same time; otherwise visible slots get
                // a 0.3 s Trans. Example {"Char","Hero","L","body01","face02","","","0.5"} yields
                // SpriteClear_0, Sprite_0 at -400 with scale 1, alpha 1 and abs 3, then SpriteM_0
                // with pos -550, alpha 0 and time 0.5, and PreWait 0.5.
                if (!string.IsNullOrEmpty(field[7]))
                {
                        string txt2="";

                    switch (field[2])
                    {
                        case "L":
                           txt2= "pos=\"-550x0x0\" color=\"1x1x1x0\" ";
                            break;
                        case "R":
                            txt2 = "pos=\"550x0x0\" color=\"1x1x1x0\" ";
                            break;
                        case "C":
                            txt2 = "pos=\"150x0x0\" color=\"1x1x1x0\" ";
                            break;
                    }

                    txt = string.Format("<SpriteM_{0} int=\"easeOutQuart\" {1} rot=\"0x0x0\" scale=\"{2}x1x1\" time=\"{3}\" delay=\"0\" loop=\"0\"/>",
                       charindex, txt2, field[5], field[7]);
                    list.Add(txt);

                    list.Add(string.Format("<PreWait time=\"{0}\"/>",field[7]));

                }
                else
                {

                    if (charindex < 10)
                        list.Add("<Trans time=\"0.3\"/>");
                }
                return true;

            }
            // Face rewrites only name and add0 of the slot, keeping its file and transform;
            // field[3] is used as given, so "null" is not turned into an empty value here.
            if (field[0] == "Face")//キャラクターの表情表示
            {

                string a3 = field[3];

                int charindex = 0;
                switch (field[2])
                {
                    case "L":
                        charindex = 0;
                        break;
                    case "R":
                        charindex = 1;
                        break;
                    case "C":
                        charindex = 2;
                        break;
                    default:
                        charindex = int.Parse(field[2]);
                        break;
                }

                string txt = string.Format("<Sprite_{0} ", charindex);
                txt += string.Format("name=\"{0}\" add0=\"{1}\" ", field[1], a3);

                txt += charindex< 10 ? "/>" : "enable=\"false\" />";

 
                list.Add(txt);


                return true;

            }

            // CharClear empties name, file and face and disables the slot, with no transition tag.
            if (field[0] == "CharClear")//キャラクターの消去
            {
                int charindex = 0;
                switch (field[1])
                {
                    case "L":
                        charindex = 0;
                        break;
                    case "R":
                        charindex = 1;
                        break;
                    case "C":
                        charindex = 2;
                        break;
                    default:
                        charindex = int.Parse(field[1]);
                        break;
                }

                string txt = string.Format("<Sprite_{0} ", charindex);
                txt += "name=\"\" file=\"\" add0=\"\" enable=\"false\" />";


              
                list.Add(txt);

                return true;
            }
            // Shade tints the slot to 0.7 grey at full alpha.
            if (field[0] == "Shade")//キャラクターの自動シェード
            {

                int charindex = 0;
                switch (field[1])
                {
                    case "L":
                        charindex = 0;
                        break;
                    case "R":
                        charindex = 1;
                        break;
                    case "C":
                        charindex = 2;
                        break;
                    default:
                        charindex = int.Parse(field[1]);
                        break;
                }

                string txt = string.Format("<Sprite_{0} ", charindex);
                txt += "color=\"0.7x0.7x0.7x1\" />";

                list.Add(txt);


                return true;

            }

            // Shake emits a SpriteM_n with int="shake", field[2] as pos and field[3] as time.
            if (field[0] == "Shake")//キャラクター　移動演出
            {
                int charindex = 0;
                switch (field[1])
                {
                    case "L":
                        charindex = 0;
                        break;
                    case "R":
                        charindex = 1;
                        break;
                    case "C":
                        charindex = 2;
                        break;
                    default:
                        charindex = int.Parse(field[1]);
                        break;
                }



                string txt = string.Format("<SpriteM_{0} int=\"shake\" pos=\"{1}\" rot=\"0x0x0\" scale=\"1x1x1\" time=\"{2}\" delay=\"0\" loop=\"0\"/>",
                   charindex, field[2], field[3]);

                list.Add(txt);


                return true;

            }


            if (field[0] == "Move")//キャラクター　移動演出
            {
                int charindex = 0;
                switch (field[2])
                {
                    case "L":
                        charindex = 0;
                        break;
                    case "R":
                        charindex = 1;
                        break;
                    case "C":
                        charindex = 2;
                        break;
                    default:
                        charindex = int.Parse(field[2]);
                        break;
                }

                string txt2 = "";
                string txt = "";


                // "in" sets the Sprite tag to the on-screen state and the SpriteM tag to the
                // offset state with alpha 0; for L, Sprite_0 at -400 alpha 1 and SpriteM_0 at -550
                // alpha 0. "out" swaps the two, and any other direction leaves both empty.
                if (field[1] == "in")
                {
                    switch (field[2])
                    {
                        case "L":
                            txt2 = "pos=\"-550x0x0\" color=\"1x1x1x0\" ";
                            txt = "pos=\"-400x0x0\" color=\"1x1x1x1\" ";
                            break;
                        case "R":
                            txt2 = "pos=\"550x0x0\" color=\"1x1x1x0\" ";
                           txt = "pos=\"400x0x0\" color=\"1x1x1x1\" ";
                            break;
                        case "C":
                            txt2 = "pos=\"150x0x0\" color=\"1x1x1x0\" ";
                            txt="pos=\"0x0x0\" color=\"1x1x1x1\" ";

                            break;
                    }


                }
                else if (field[1] == "out")
                {
                    switch (field[2])
                    {
                        case "L":
                            txt2 = "pos=\"-400x0x0\" color=\"1x1x1x1\" ";

                            txt = "pos=\"-550x0x0\" color=\"1x1x1x0\" ";
                            break;
                        case "R":
                            txt2 = "pos=\"400x0x0\" color =\"1x1x1x1\" ";

                            txt = "pos=\"550x0x0\" color=\"1x1x1x0\" ";
                            break;
                        case "C":
                            txt2 = "pos=\"0x0x0\" color =\"1x1x1x1\" ";

                            txt = "pos=\"150x0x0\" color=\"1x1x1x0\" ";
                            break;

                    }
                }


                 // Both tags go into one list entry; field[3] is the x scale and field[4] the
                 // time. A numeric slot gets no pos or colour.
                 txt = string.Format("<Sprite_{0} {1}/>", 
                   charindex,  txt);

                txt += string.Format("<SpriteM_{0} int=\"easeOutQuart\" {1} rot=\"0x0x0\" scale=\"{2}x1x1\" time=\"{3}\" delay=\"0\" loop=\"0\"/>",
                   charindex, txt2, field[3], field[4]);
                list.Add(txt);


                return true;

            }

            // CharFree is Char with position, x scale and alpha taken directly from fields 5 to 7,
            // with no defaults, and a 0.3 s Trans for slots below 10 instead of a tween.
            if (field[0] == "CharFree")//自由入力・・・キャラクターの表示
            {


                int charindex = 0;
                switch (field[2])
                {
                    case "L":
                        charindex = 0;
                        break;
                    case "R":
                        charindex = 1;
                        break;
                    case "C":
                        charindex = 2;
                        break;
                    default:
                        charindex = int.Parse(field[2]);
                        break;
                }
                if (charindex < 9)
                    list.Add(string.Format("<SpriteClear_{0}/>", charindex));

                string a3 = "";
                if (field[3] != "null")
                    a3 = field[3];
                string a4 = "";
                if (field[4] != "noface" && field[4] != "null")
                    a4 = field[4];

                string name = field[1] == "null" ? "" : field[1];


                string txt = string.Format("<Sprite_{0} ", charindex);
                txt += string.Format("name=\"{0}\" file=\"{1}\" add0=\"{2}\" ", name, a3,a4);
                txt += string.Format("pos=\"{0}\" rot=\"0x0x0\" scale=\"{1}x1x1\" color=\"1x1x1x{2}\" ", field[5],field[6],field[7]);

                switch (field[2])
                {
                    case "L":
                        txt += "abs=\"3\" ";
                        break;
                    case "R":
                        txt += "abs=\"2\" ";
                        break;
                    case "C":
                        txt += "abs=\"1\" ";
                        break;
                }
                txt += (charindex<10 ? "/>" : "enable=\"false\" />");

                list.Add(txt);

                    if (charindex < 10)
                        list.Add("<Trans time=\"0.3\"/>");

     

                return true;

            }

            // MoveFree takes the easing name, position, x scale, alpha and time from fields 2 to
            // 6.
            if (field[0] == "MoveFree")//キャラクター　移動演出自由入力
            {
                int charindex = 0;
                switch (field[1])
                {
                    case "L":
                        charindex = 0;
                        break;
                    case "R":
                        charindex = 1;
                        break;
                    case "C":
                        charindex = 2;
                        break;
                    default:
                        charindex = int.Parse(field[1]);
                        break;
                }

                string txt = string.Format("<SpriteM_{0} int=\"{1}\" pos=\"{2}\" rot=\"0x0x0\" scale=\"{3}x1x1\" color=\"1x1x1x{4}\" time=\"{5}\" delay=\"0\" loop=\"0\"/>",
                   charindex,  field[2],field[3], field[4], field[5], field[6]);
                list.Add(txt);


                return true;

            }
            // Reached only when no command name matched.
            return false;
        }
    }


}
