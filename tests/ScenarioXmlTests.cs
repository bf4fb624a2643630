/*
 * Decodes a test scenario XML with XmlDecoder and checks the resulting ViewControlRoot cut by cut:
 * background, standing images, BGM, speaker window and voice, effect timing, a choice, labels and
 * a GOTO. It then serializes the root to JSON and back. The character table is put first on the
 * Resources path so that speaker names and voice data can be looked up while decoding.
 */
using System.IO;
using System.Linq;
using CoreSystem;
using CoreSystem.AdvSystem;
using Example;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    public class ScenarioXmlTests
    {
        [Fact]
        public void ScenarioXmlDecodesIntoCutsThatRoundTripAsJson()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(ScenarioXmlTests)));
            UnityEngine.Resources.Folders.Insert(0, TestData("data")); // the character table
            var file = Path.Combine(TestData("scenario"), "test_scenario.xml");

            var root = new XmlDecoder().GetDecodeExec(file, 0, 1);

            // A count of 8 agrees with cuts 0 to 7, which are all inspected below.
            Assert.Equal(("test.event", 8), (root.fileEvent, root.count));
            // 背景・立ち絵（<?BG?> <?Char?> マクロ）・BGM・話者（キャラ表から名前とボイスチャンネル、顔は立ち絵から）
            var first = root.cuts[0];
            Assert.Equal(("第一話", 4), (first.subTitle, first.cutLine));
            Assert.Equal("backimage/classroom", first.bgimage.Single().image);
            var hero = first.mainimage.Single();
            // One tuple checks the standing image's tag, image, first added face, x position of
            // -400 and abs value of 3 together.
            Assert.Equal(("hero", "01", "f01", -400f, 3), (hero.tag, hero.image, hero.addimage[0], hero.transform.position.x, hero.abs));
            Assert.Equal("musicaudio/bgm01", first.audio.bgm.file);
            Assert.Equal(("hero", "おはよう。", "01"), (first.window.tag, first.window.texts[0], first.window.face.image));
            Assert.Equal("ユウキ", new XmlDataBase().NameSetting(first.window.tag, first.window.name));
            Assert.Equal(("voiceaudio/hero_001", "hero", 1), (first.audio.voice.file, first.audio.voice.tag, first.audio.voice.channel));
            // speed を書かなければ既定値のまま
            Assert.Equal((2, 3f, 1f), (first.effect.fixdis_type, first.effect.fixdis_time, first.effect.fixdis_speed));
            Assert.Contains("charheroimage@st_hero01:st_hero01", root.assets);
            // 選択肢：二つの飛び先、画面はそのまま
            var select = root.cuts[1];
            Assert.True(select.select_enable);
            Assert.Equal(new[] { ("行く", "MYLABEL"), ("残る", "STAY") }, select.select.Select(s => (s.text, s.jumplabel)));
            Assert.Equal("01", select.mainimage.Single().image);
            // ラベルと GOTO（<?GOTO MYLABEL?> はラベルではない）
            Assert.Equal(new[] { ("STAY", 2), ("MYLABEL", 5) }, root.labelList.Select(l => (l.label, l.index)));
            Assert.Equal(("heroine", "待って。", "backimage/classroom"), (root.cuts[3].window.tag, root.cuts[3].window.texts[0], root.cuts[3].bgimage.Single().image));
            Assert.Equal((true, "MYLABEL", ""), (root.cuts[4].controlCut, root.cuts[4].jumplabel, root.cuts[4].labelname));
            // seekLabelIndex turns cut 4's jump label back into that same index, 5.
            Assert.Equal(5, root.seekLabelIndex(root.cuts[4].jumplabel));
            Assert.Empty(root.cuts[6].mainimage);
            // 名前のないラベルと長い処理命令（<?memo ...?>）も読み込みを止めない
            Assert.Equal((true, "", ""), (root.cuts[7].controlCut, root.cuts[7].labelname, root.cuts[7].jumplabel));

            var json = BinaryLoad.ObjectToJson(root);
            var back = BinaryLoad.JsonToObject<ViewControlRoot>(json);
            // Serializing the deserialized root gives identical JSON, so JsonToObject loses or
            // changes no field; the next line checks that the Japanese text survives as well.
            Assert.Equal(json, BinaryLoad.ObjectToJson(back));
            Assert.Equal("おはよう。", back.cuts[0].window.texts[0]);
        }
    }
}
