/*
 * Checks the data layer on files from the test data folder, which Setup places first in the
 * resource search. Covered are the language text table with its Japanese fallback, the CSV readers
 * and parsers, vector distances, the character table, version files, JSON, player-prefs and binary
 * saves, and dataset JSON. The character table is read by creating a new XmlDataBase. The us
 * language is picked by setting the PlayerPrefs key before that XmlDataBase is created.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreSystem;
using CoreSystem.AdvSystem;
using DataSet;
using Example;
using UnityEngine;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    /// <summary>
    /// A dataset type with id and title rows, read through ReadDataSet from the dataset JSON.
    /// </summary>
    public class DataChapters : LDDataSetBase<DataChapters, DataChapters.Row>
    {
        public class Row { public int id; public string title; }
    }

    public class DataTests
    {
        /// <summary>
        /// Each test gets its own folder, and the test data folder is searched before the others.
        /// </summary>
        static void Setup(string name)
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", name));
            Resources.Folders.Insert(0, TestData("data"));
        }

        [Fact]
        public void TextTableMergesTheUsFileAndFallsBackToJp()
        {
            Setup(nameof(TextTableMergesTheUsFileAndFallsBackToJp));
            TextResource.Initialize("us");
            Assert.Equal("Hello", TextResource.Get("test_text", "greet"));
            // Passing true turns the ';' in the stored "Bye;See you" into a newline.
            Assert.Equal("Bye\nSee you", TextResource.Get("test_text", "bye", true));
            Assert.Equal("日本語だけ", TextResource.Get("test_text", "only_jp"));
            Assert.Equal("Start", TextResource.Get("menu_words", "start"));
            // A key found in neither language gives an empty string, not null.
            Assert.Equal("", TextResource.Get("test_text", "missing"));
            Assert.Equal("No", TextResource.Get("system_system", "no_label"));
            // SetMode switches to jp without calling Initialize again.
            TextResource.SetMode("jp");
            Assert.Equal("こんにちは", TextResource.Get("test_text", "greet"));
            Assert.Equal("おわる", TextResource.Get("menu_words", "quit"));
        }

        [Fact]
        public void CsvReadersSplitQuotedLinesAndSkipComments()
        {
            Setup(nameof(CsvReadersSplitQuotedLinesAndSkipComments));
            var rows = new List<string[]>();
            BinaryLoad.LoadCsv2("csv_data", rows.Add);
            // LoadCsv2 keeps a quoted comma inside its field, turns doubled quotes into one quote,
            // skips comment lines and yields a blank line as [""].
            Assert.Equal(new[] { new[] { "name", "Smith, John", "say \"hi\"" }, new[] { "" }, new[] { "line", "one;two" } }, rows);
            rows.Clear();
            BinaryLoad.LoadCsv("csv_data", rows.Add);
            // LoadCsv splits on every comma and keeps the quote characters, so "Smith, John"
            // becomes two fields.
            Assert.Equal(new[] { "name", "\"Smith", " John\"", "\"say \"\"hi\"\"\"" }, rows[0]);
            rows.Clear();
            BinaryLoad.LoadCsv3("TextCsv/test_text_us", rows.Add);
            Assert.Equal(new[] { "bye", "Bye;See you" }, rows[2]);

            CsvResource.Initialize();
            CsvResource.LoadResource("c", "csv_data");
            // The resource splits the same way as LoadCsv, so "name" gives "\"Smith". With true,
            // "one;two" becomes "one\ntwo". A missing key gives "".
            Assert.Equal(("one\ntwo", "\"Smith", ""), (CsvResource.Get("c", "line", true), CsvResource.Get("c", "name"), CsvResource.Get("c", "missing")));

            var p = new ParseCsv(" a, b ,c");
            // Fields are trimmed, and unused slots are null.
            Assert.Equal(new[] { "a", "b", "c", null }, p.value[..4]);
            var s = new ParseSsv("tk  x y");
            // The double space after the token gives an empty first value.
            Assert.Equal(("tk", "", "x", "y", null), (s.token, s.value[0], s.value[1], s.value[2], s.value[3]));
        }

        [Fact]
        public void SerializedVectorsMeasureTheDistanceAcrossTheOrigin()
        {
            // The distance from (-3,-4) to (3,4) is the root of 6² + 8², which is 10. From
            // (2,-1,3) to (-1,3,3) the difference is (3,-4,0), which gives 5. Both are checked to
            // 3 decimal places.
            Assert.Equal(10f, Vector2Serialize.Magnitude(new Vector2(-3, -4), new Vector2(3, 4)), 3);
            Assert.Equal(5f, Vector3Serialize.Magnitude(new Vector3(2, -1, 3), new Vector3(-1, 3, 3)), 3);
        }

        [Fact]
        public void CharacterTableOfTheLanguageGivesNamesPathsFacesAndVoiceChannels()
        {
            Setup(nameof(CharacterTableOfTheLanguageGivesNamesPathsFacesAndVoiceChannels));
            // Without the PlayerPrefs key set, the table gives the Japanese name.
            Assert.Equal("ユウキ", new XmlDataBase().NameSetting("hero", ""));
            PlayerPrefs.SetString("CoreSystem_LanguageMode", "us");
            var db = new XmlDataBase();
            // A non-empty second argument is returned as it is, and an unknown tag gives "".
            Assert.Equal(("Yuuki", 1, "Other", ""), (db.NameSetting("hero", ""), db.charDB["hero"].advId, db.NameSetting("hero", "Other"), db.NameSetting("nobody", "")));
            Assert.Equal(new[] { "charheroimage" }, db.GetAllCharFile());

            var vm = new ViewImageData { tag = "hero", image = "01" };
            Assert.Equal(("charheroimage@st_hero01:st_hero01", "charheroimage@st_hero01:st_hero01_fz"), (db.GetCharFile(vm), db.GetCharFaceFile(vm)));
            // After the patch, hero is read as mob for both the name and the image file.
            db.SetPatch("hero", "mob");
            Assert.Equal(("Mob", "charmobimage@st_mob01:st_mob01"), (db.NameSetting("hero", ""), db.GetCharFile(vm)));
            // An unknown tag leaves the image name unchanged.
            Assert.Equal("01", db.GetCharFile(new ViewImageData { tag = "nobody", image = "01" }));

            db.CharFacePosSetting(vm);
            Assert.Equal((10f, 120f, 0.9f, 0.9f), (vm.transform.position.x, vm.transform.position.y, vm.transform.scale.x, vm.transform.scale.y));
            var voice = new ViewAudioData.ValueData { file = "voiceaudio/hero_002" };
            var other = new ViewAudioData.ValueData { file = "voiceaudio/mob_001" };
            db.CharVoiceSetting(voice);
            db.CharVoiceSetting(other);
            // hero_002 maps to voice channel 4. A file with no match gets -1.
            Assert.Equal((4, -1), (voice.channel, other.channel));
        }

        [Fact]
        public void VersionFilesBesideTheDataPathOrTheDefault()
        {
            Setup(nameof(VersionFilesBesideTheDataPathOrTheDefault));
            var dir = Path.Combine(Application.dataPath, "versions");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            // With no versions folder, the default is "1.0 " and there is no extra data.
            Assert.Equal(("1.0 ", 0), (new VersionDatas().GetVersion(), new VersionDatas().data.Count));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "version.txt"), "2,5,beta");
            File.WriteAllText(Path.Combine(dir, "dlc1.txt"), "dlc1:Extra Pack\nitem1\n\nitem2\n");
            var v = new VersionDatas();
            // "2,5,beta" is read as major 2, minor 5 and label beta.
            Assert.Equal(("2.5 beta", 2, 5), (v.GetVersion(), v.vers.Major, v.vers.Miner));
            // The file's first line gives the name before ':' and the title after it. Blank item
            // lines are dropped.
            Assert.Equal(("dlc1", "item1,item2"), (v.data.Single().name, string.Join(",", v.data[0].data)));
            Assert.Equal("v Extra Pack ", v.GetAppendVersion("v "));
        }

        [Fact]
        public void JsonSavesAndSerializedDictionariesRoundTrip()
        {
            Setup(nameof(JsonSavesAndSerializedDictionariesRoundTrip));
            var obj = new Dictionary<string, int> { { "a", 1 } };
            var path = Path.Combine(Application.persistentDataPath, "obj.dat");
            BinaryLoad.WriteToJsonSave(obj, path);
            // The saved file does not hold the key as plain JSON.
            Assert.DoesNotContain("\"a\"", File.ReadAllText(path));
            Assert.Equal(1, BinaryLoad.ReadToJsonSave<Dictionary<string, int>>(path)["a"]);
            BinaryLoad.PlayerPrefsMode = true;
            try
            {
                // In PlayerPrefsMode the path is used as a key, and the reads and writes go
                // through PlayerPrefs.
                BinaryLoad.WriteToJsonSave(obj, "obj");
                Assert.Equal(1, BinaryLoad.ReadToJsonSave<Dictionary<string, int>>("obj")["a"]);
            }
            finally { BinaryLoad.PlayerPrefsMode = false; }

            BinaryLoad.SetPlayerPrefs("opt", obj);
            PlayerPrefs.SetString(BinaryLoad.PlayerPrefsToken + "broken", "not base64");
            var def = new Dictionary<string, int>();
            Assert.Equal(1, BinaryLoad.GetPlayerPrefs("opt", def)["a"]);
            // A missing key and an entry that is not base64 both return the same default object.
            Assert.Same(def, BinaryLoad.GetPlayerPrefs("missing", def));
            Assert.Same(def, BinaryLoad.GetPlayerPrefs("broken", def));

            var dic = new DicSerializer<int>();
            dic["a"] = 1;
            // Setting a key again overwrites it, so the round trip holds 2 entries, with a = 2.
            dic["a"] = 2;
            dic["b"] = 3;
            var back = BinaryLoad.BinaryToObject<DicSerializer<int>>(BinaryLoad.ObjectToBinary(dic));
            Assert.Equal((2, 2, 3), (back.Count, back["a"], back["b"]));
        }

        [Fact]
        public void DataSetsReadFromDatasetJson()
        {
            Setup(nameof(DataSetsReadFromDatasetJson));
            // Clears the cached instance so that ReadDataSet reads the file again.
            DataChapters.Instance = null;
            var set = DataChapters.ReadDataSet();
            Assert.Equal(new[] { "Prologue", "Chapter 1" }, set.Select(r => r.title));
            // A second read returns the cached set.
            Assert.Same(set, DataChapters.ReadDataSet());
            Assert.Null(DataChapters.ReadDataSet("dataset/none"));

            // A DataSetIndexer reads its rows from the _data array.
            var indexed = BinaryLoad.JsonToObject<DataSetIndexer<DataChapters.Row>>("{\"_data\":[{\"id\":7}]}");
            Assert.Equal(7, indexed.Find(r => r.id == 7).id);
        }
    }
}
