/*
 * Tests three groups of UI widgets by building each on a test screen and then driving it in code
 * or with synthetic pointer events. Each test calls Boot.Setup with its own temporary folder, then
 * passes a build callback to Screen. That callback adds the widgets and sets their private fields
 * from name–value pairs, then assigns them to locals declared as null beforehand. Listeners made
 * by the two On helpers append one text line per event to a shared list. The tests then compare
 * that list, the widget texts and the transforms with the expected results.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreSystem;
using CoreSystem.Expander;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    public class ValueWidgetTests
    {
        /// <summary>
        /// Adds an Image to the object that Boot.Child gives for path followed by each index from 0
        /// to n−1, and returns them in index order, so Images(s, "Sp/i", 3) covers Sp/i0, Sp/i1 and
        /// Sp/i2.
        /// </summary>
        static Image[] Images(GameObject s, string path, int n) => Enumerable.Range(0, n).Select(i => Boot.Child(s, path + i).AddComponent<Image>()).ToArray();

        /// <summary>
        /// Sets the press position equal to the current position, so each event looks like a press
        /// made where the pointer now is; drag is stored as pointerDrag, the object a drop handler
        /// reads as the thing being dragged.
        /// </summary>
        static PointerEventData Pointer(float x, float y, GameObject drag = null, int clicks = 1)
        {
            return new PointerEventData(EventSystem.current) { position = new Vector2(x, y), pressPosition = new Vector2(x, y), pointerDrag = drag, clickCount = clicks };
        }
        /// <summary>
        /// ExecuteEvents.Execute calls the handlers on that one GameObject only, so an event sent
        /// here does not travel up to parent objects.
        /// </summary>
        static void Send<T>(Component c, PointerEventData e, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler => ExecuteEvents.Execute(c.gameObject, e, f);
        /// <summary>
        /// Reads the TextMeshPro text of the child named "Label"; Find returns null when there is
        /// no such child, and reading GetComponent from it then throws.
        /// </summary>
        static string Text(Component c) => c.transform.Find("Label").GetComponent<TextMeshProUGUI>().text;

        static ExpanderButtonEvent On(List<string> got, string tag)
        {
            var e = new ExpanderButtonEvent();
            // Logs "tag selectTarget>selectTargetDrop" followed by the data indices, such as "drop
            // Slot>Grip 1,7"; a null target shows as an empty name, and the index part is left out
            // when expanderData is null or its first entry is null.
            e.AddListener(d => got.Add(tag + " " + d.selectTarget?.name + ">" + d.selectTargetDrop?.name + (d.expanderData?[0] == null ? "" : " " + string.Join(",", d.expanderData.Select(x => x.index)))));
            return e;
        }
        /// <summary>
        /// The int event class is built with new() and given a listener that logs "tag value", such
        /// as "mode 2".
        /// </summary>
        static E On<E>(List<string> got, string tag) where E : UnityEvent<int>, new()
        {
            var e = new E();
            e.AddListener(i => got.Add(tag + " " + i));
            return e;
        }

        [Fact]
        public void ValueWidgetsShowTheirClampedValuesAndKeepTheirSavedChoice()
        {
            // The widgets are declared here and assigned inside the Screen callback, so the
            // asserts that follow can reach them.
            ValueBarControl bar = null; ValueSetColorControl set = null; ValueSetColor2Control set2 = null; ValueBlockControl blocks = null; ValueSp2Control sp = null;
            ValueSortUpControl sortUp = null; ValueSortClickUpControl sortClick = null; ValueSortPullDownControl pull = null; ValueTogglesIconControl toggles = null;
            ValuePagesSlider2Control pages = null;
            var icons = new[] { new Sprite(), new Sprite(), new Sprite() };
            Image[] bars = null;
            var got = new List<string>();
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(ValueWidgetsShowTheirClampedValuesAndKeepTheirSavedChoice)));
            // The sort controls below name "widgets" as their _file, so this test data folder is
            // added before the screen is built.
            Resources.Folders.Add(TestData("widgets"));
            Screen(s =>
            {
                // With the format "{0}/{1}" and m_max1 100, a value of 30 shows as "30/100".
                bar = Add<ValueBarControl>(s, "Bar", ("m_TextTarget", Add<TextMeshProUGUI>(s, "Bar/Value")), ("m_ImageTarget", Images(s, "Bar/Fill", 1)[0]), ("m_fix", "{0}/{1}"), ("m_max1", 100.0));
                set = Add<ValueSetColorControl>(s, "Set", ("m_TextTarget", Add<TextMeshProUGUI>(s, "Set/Value")), ("m_fix", "<c>{0}</c> {2}/{3}"), ("m_max1", 10.0), ("m_max2", 20.0));
                set2 = Add<ValueSetColor2Control>(s, "Set2", ("m_TextTarget", Add<TextMeshProUGUI>(s, "Set2/Value")), ("m_fix", "<c>{0}</c> {2}/{3}"), ("m_max1", 10.0), ("m_max2", 20.0));
                pages = Add<ValuePagesSlider2Control>(s, "Pages", ("_slider", Boot.Child(s, "Pages/Slider").AddComponent<Slider>()));
                blocks = Add<ValueBlockControl>(s, "Blocks", ("_blocks", Images(s, "Blocks/b", 4)));
                // The fill images are kept in bars so their fill amounts can be checked after
                // sp.Set.
                sp = Add<ValueSp2Control>(s, "Sp", ("m_ImageTarget", Images(s, "Sp/i", 3)), ("m_BarTarget", bars = Images(s, "Sp/f", 3)));

                var common = new (string, object)[] { ("_sid", "list"), ("_file", "widgets"), ("_name", "sort") };
                Boot.Button(Boot.Child(s, "SortUp"));
                sortUp = Add<ValueSortUpControl>(s, "SortUp", common.Append(("label", Add<TextMeshProUGUI>(s, "SortUp/Label"))).Append(("arrow", new[] { Boot.Child(s, "SortUp/Up"), Boot.Child(s, "SortUp/Down") }))
                    .Append(("_OnDrawEvent", On<ValueSortUpControl.OnDrawEvent>(got, "up"))).ToArray());
                Boot.Button(Boot.Child(s, "SortClick"));
                sortClick = Add<ValueSortClickUpControl>(s, "SortClick", common.Append(("label", Add<TextMeshProUGUI>(s, "SortClick/Label"))).Append(("_OnDrawEvent", On<ValueSortClickUpControl.OnDrawEvent>(got, "click"))).ToArray());
                pull = Add<ValueSortPullDownControl>(s, "Pull", common.Append(("label", Add<TextMeshProUGUI>(s, "Pull/Label"))).Append(("_OnDrawEvent", On<ValueSortPullDownControl.OnDrawEvent>(got, "pull")))
                    .Append(("_target", Boot.Button(Boot.Child(s, "Pull/Open")).gameObject)).Append(("_list", Boot.Child(s, "Pull/List"))).Append(("_listsBase", Boot.Button(Boot.Child(s, "Pull/Row"), label: true).gameObject)).ToArray());

                // The saved toggle state is set before the toggle control is created, so the
                // control starts at state 1 and shows icons[1].
                PlayerPrefs.SetString("mode", "1");
                var toggle = Boot.Button(Boot.Child(s, "Mode/Button"));
                // Host.SetField writes the private m_IconTarget field of the button, the same way
                // Add fills control fields from its name–value pairs.
                Host.SetField(toggle, "m_IconTarget", Images(s, "Mode/Button/Icon", 1)[0]);
                toggles = Add<ValueTogglesIconControl>(s, "Mode", ("_sid", "mode"), ("_enableicons", icons), ("_OnDrawEvent", On<ValueTogglesIconControl.ControlEvent>(got, "mode")), ("_toggle", toggle));
            });

            // values are shown held within min..max
            bar.value1 = 30;
            Assert.Equal(("30/100", 0.3f), (bar.TextTarget.text, bar.ImageTarget.fillAmount));
            bar.SetMax();
            Assert.Equal("100/100", bar.TextTarget.text);
            bar.SetMin();
            Assert.Equal("0/100", bar.TextTarget.text);
            // A value of 150 is above the max of 100 and shows as the max.
            bar.value1 = 150;
            Assert.Equal("100/100", bar.TextTarget.text);
            // One Host.Step runs during the animation toward 80, and once StopValue1 is called
            // both the value and the text read 80.
            bar.StartValue1(80, 1f);
            Host.Step();
            bar.StopValue1();
            Assert.Equal((80.0, "80/100"), (bar.value1, bar.TextTarget.text));

            // The numbers go into the format as {0}=5, {2}=7 and {3}=20, which gives "5 7/20" once
            // the tags are handled.
            set.Set2(5, 10, 7, 20);
            set2.Set2(5, 10, 7, 20);
            Assert.Equal(("<color=#0000FFFF>5</color> 7/20", "5 7/20"), (set.TextTarget.text, set2.TextTarget.text));
            // With four blocks, Set(5, 2) leaves the first two white and active and the last two
            // black and inactive.
            blocks.Set(5, 2);
            Assert.Equal(new[] { Color.white, Color.white, Color.black, Color.black }, blocks.blocks.Select(b => b.color));
            Assert.Equal(new[] { true, true, false, false }, blocks.blocks.Select(b => b.gameObject.activeSelf));
            // The bars come out full, full and empty for these two values.
            sp.Set(2.5, 2.0);
            Assert.Equal(new[] { 1f, 1f, 0f }, bars.Select(b => b.fillAmount));
            // 10 rows, 4 seen at once: the slider goes down to the page showing the last row
            pages.SetMaxHight(10, 4, 1);
            // Page 6 is 10 − 4, the page whose four rows end with the last row, and the assert
            // shows it is kept rather than cut back.
            pages.page = 6;
            Assert.Equal(6, pages.page);

            // sort orders and toggles step on at each press and are saved under their _sid
            var icon = toggles.transform.Find("Button/Icon0").GetComponent<Image>();
            // The toggle's first icon image is Icon0 under Button, and preset state 1 gives it
            // icons[1].
            Assert.Same(icons[1], icon.sprite);
            Click(sortUp.gameObject);
            Click(sortClick.gameObject);
            Click("Screen/Pull/Open");
            // Selecting the row value_1 of the opened list is what gives the pull-down its new
            // value.
            Click("Screen/Pull/List/value_1");
            Click("Screen/Mode/Button");
            // The three sort controls each move to 1, and the toggle moves from its saved 1 to 2,
            // firing exactly one draw event each.
            Assert.Equal(new[] { "up 1", "click 1", "pull 1", "mode 2" }, got);
            // The labels are the texts that the widgets test data gives for each control's new
            // order.
            Assert.Equal(("名前順", "日付順", "日付順"), (Text(sortUp), Text(sortClick), Text(pull)));
            // After the press, sortUp hides its Up arrow and shows its Down arrow.
            Assert.Equal((false, true), (sortUp.transform.Find("Up").gameObject.activeSelf, sortUp.transform.Find("Down").gameObject.activeSelf));
            // Once a row is chosen, the pull-down list is closed again.
            Assert.False(pull.transform.Find("List").gameObject.activeSelf);
            // The sort controls save under their class name plus "_" plus _sid, while the toggle
            // saves under its bare _sid.
            Assert.Equal(new[] { "1", "1", "1", "2" }, new[] { "ValueSortUpControl_list", "ValueSortClickUpControl_list", "ValueSortPullDownControl_list", "mode" }.Select(k => PlayerPrefs.GetString(k)));
            Assert.Same(icons[2], icon.sprite);
        }

        [Fact]
        public void TextAndSpriteWidgetsShowWhatTheyAreGiven()
        {
            ValueTextControl info = null; TextFit fit = null; ShiftSpriteExpander shift = null; CountControlExpnder count = null; FlashObject flash = null;
            var sprites = new[] { new Sprite(), new Sprite() };
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(TextAndSpriteWidgetsShowWhatTheyAreGiven)));
            var s = Screen(s =>
            {
                Add<TextMeshProUGUI>(s, "Title");
                Add<TextExpander>(s, "Title", ("_file", "system_system"), ("_name", "dialog_quit"));
                info = Add<ValueTextControl>(s, "Info", ("m_TextTarget", Add<TextMeshProUGUI>(s, "Info/Value")), ("m_fix", "[{0}]"), ("m_text", "base"));
                // The Hint object swaps info's text to "hint" while the pointer is over it.
                // Because info keeps its "[{0}]" format, the text shows "[hint]" during hover and
                // "[base]" after the pointer leaves.
                Add<TextValueOverride>(s, "Hint", ("_target", info), ("_text", "hint"));
                Boot.Child(s, "Name").AddComponent<Text>();
                fit = Add<TextFit>(s, "Name", ("HorizontalFit", true), ("target", Boot.Child(s, "Name").transform));
                shift = Add<ShiftSpriteExpander>(s, "Shift", ("_image0", Images(s, "Shift/Image", 1)[0]), ("_sprite0", sprites));
                for (int i = 0; i < 4; i++) Boot.Child(s, "Count/value" + i).AddComponent<Text>();
                // The counter writes one digit into each of the four value Text children made just
                // above.
                count = Add<CountControlExpnder>(s, "Count", ("valueLimit", 9999));
                // A single click of Up2 takes the counter from its start to 10, per the assert
                // below.
                Boot.Button(Boot.Child(s, "Count/Up2"), 2, count.OnUpDown);
                flash = Add<FlashObject>(s, "Flash", ("_image", Images(s, "Flash/Image", 1)[0]));
            });

            Assert.Equal("ゲームを終了しますか？", s.transform.Find("Title").GetComponent<TextMeshProUGUI>().text);
            Send(s.transform.Find("Hint"), Pointer(0, 0), ExecuteEvents.pointerEnterHandler);
            Assert.Equal("[hint]", info.TextTarget.text);
            Send(s.transform.Find("Hint"), Pointer(0, 0), ExecuteEvents.pointerExitHandler);
            Assert.Equal("[base]", info.TextTarget.text);
            fit.text = "abcd";
            Assert.Equal(new Vector2(fit.uiText.preferredWidth, 100), ((RectTransform)fit.transform).sizeDelta);
            var image = shift.transform.Find("Image0").GetComponent<Image>();
            Assert.Same(sprites[0], image.sprite);
            shift.Select = 1;
            Assert.Same(sprites[1], image.sprite);

            Click("Screen/Count/Up2");
            Assert.Equal(10, count.value);
            var digits = Enumerable.Range(0, 4).Select(i => count.transform.Find("value" + i).GetComponent<Text>()).ToArray();
            // The value 10 puts "1" in value1 and "0" in value0, so value0 holds the ones digit.
            Assert.Equal(new[] { "0", "1", "0", "0" }, digits.Select(d => d.text));
            // Here the digits up to the highest non-zero one are white, and the two leading zeros
            // are gray.
            Assert.Equal(new[] { Color.white, Color.white, Color.gray, Color.gray }, digits.Select(d => d.color));

            // flashing: fades out over a second; stopped, it is opaque again
            var flashing = flash.transform.Find("Image0").GetComponent<Image>();
            // Thirty frames into the fade, the alpha is expected to be about halfway down.
            Host.Step(30);
            Assert.InRange(flashing.color.a, 0.4f, 0.6f);
            // After the flash is disabled, ten frames are enough for the image to be fully opaque
            // again.
            flash.SetEnabled(false);
            Host.Step(10);
            Assert.Equal(1f, flashing.color.a);
        }

        [Fact]
        public void ADraggedIconLandsOnAMatchingDropTargetAndGoesBackToItsRow()
        {
            var got = new List<string>();
            var errors = new List<string>();
            LogCallback log = (m, st, t) => { if (t == LogType.Exception) errors.Add(m); };
            DrugExpander grip = null; DropReciever slot = null, other = null; DropMasterReciever master = null; DropEventReciever bin = null;
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(ADraggedIconLandsOnAMatchingDropTargetAndGoesBackToItsRow)));
            var s = Screen(s =>
            {
                // a row holding an icon and a grip: pulling the grip moves the icon over the canvas
                Boot.Child(s, "List/Row/Icon").transform.parent.localPosition = new Vector3(-500, 200);
                Boot.Child(s, "List/Row/Grip").transform.localPosition = new Vector3(60, 0);
                grip = Add<DrugExpander>(s, "List/Row/Grip", ("_DrugingTarget", s.GetComponent<Canvas>()), ("_DrugTarget", Boot.Child(s, "List/Row/Icon")), ("id", "card"),
                    ("_expanderData", Add<ExpanderData>(s, "List/Row/Grip", ("index", 7))), ("m_OnDrag", On(got, "drag")), ("m_OnEndDrag", On(got, "end")));
                slot = Add<DropReciever>(s, "Slot", ("id", "card"), ("m_OnDrop", On(got, "drop")), ("_expanderData", Add<ExpanderData>(s, "Slot", ("index", 1))));
                other = Add<DropReciever>(s, "Other", ("id", "weapon"), ("m_OnDrop", On(got, "other")));
                master = Add<DropMasterReciever>(s, "Master");
                bin = Add<DropEventReciever>(s, "Bin", ("_OnClick", On(got, "click")), ("_OnDoubleClick", On(got, "double")));
                var item = Boot.Button(Boot.Child(s, "Shelf/Item"));
                Add<ButtonDrugExpander>(s, "Shelf/Item", ("m_ButtonTarget", item), ("m_dragTarget", item.gameObject), ("m_enableDrag", true), ("m_OnEndDrag", On(got, "item")));
                // a grip with no canvas to keep in, and a button that drags a face of its own
                Add<DrugExpander>(s, "Loose/Grip", ("_DrugTarget", Boot.Child(s, "Loose/Icon")), ("m_OnDrag", On(got, "loose")));
                Add<ButtonDrugExpander>(s, "Shelf/Card", ("m_ButtonTarget", Boot.Button(Boot.Child(s, "Shelf/Card"))), ("m_dragTarget", Add<CanvasGroup>(s, "Shelf/Card/Face").gameObject), ("m_enableDrag", true));
            });
            var row = s.transform.Find("List/Row");
            var icon = (RectTransform)row.Find("Icon");

            // Beginning a drag at (150, 570) and moving to (700, 400) lifts the icon onto the
            // canvas root. It lands at (690, 390), offset (−10, −10) from the pointer.
            Send(grip, Pointer(150, 570), ExecuteEvents.beginDragHandler);
            Send(grip, Pointer(700, 400), ExecuteEvents.dragHandler);
            Assert.Equal((s.transform, new Vector3(690, 390)), (icon.parent, icon.position));
            // With the pointer at x 2000, the icon stops at x 1230, so it is kept on the canvas.
            Send(grip, Pointer(2000, 400), ExecuteEvents.dragHandler);
            Assert.Equal(new Vector3(1230, 390), icon.position);
            // A drop that names the grip as pointerDrag puts the icon back as the first child of
            // its row, with a zero anchored position.
            Send(slot, Pointer(1230, 390, grip.gameObject), ExecuteEvents.dropHandler);
            Assert.Equal((row, 0, Vector2.zero), (icon.parent, icon.GetSiblingIndex(), icon.anchoredPosition));
            // The Other receiver's id "weapon" does not match the grip's "card", so no "other"
            // line is logged.
            Send(other, Pointer(1230, 390, grip.gameObject), ExecuteEvents.dropHandler);
            Application.logMessageReceived += log;
            // A drop with no dragged object must throw nothing and must log nothing.
            Send(slot, Pointer(1230, 390), ExecuteEvents.dropHandler);
            Application.logMessageReceived -= log;
            Assert.Empty(errors);
            Send(grip, Pointer(1230, 390), ExecuteEvents.endDragHandler);
            // Only the matching drop is logged, and it names the slot and then the grip, followed
            // by the indices 1 and 7.
            Assert.Equal(new[] { "drag Grip> 7", "drag Grip> 7", "drop Slot>Grip 1,7", "end Grip> 7" }, got);

            // let go without a drop: the master receiver puts it back the next frame
            Send(grip, Pointer(150, 570), ExecuteEvents.beginDragHandler);
            Send(grip, Pointer(700, 400), ExecuteEvents.dragHandler);
            // The master receiver is given the grip while the icon is still lifted. After one
            // frame, it has put the icon back in its row and turned itself off.
            master.SetDrugTarget(grip.gameObject);
            Host.Step();
            Assert.Equal((row, false), (icon.parent, master.activeSelf));
            got.Clear();

            var shelfItem = s.transform.Find("Shelf/Item");
            Send(shelfItem, Pointer(640, 360), ExecuteEvents.beginDragHandler);
            // Starting the drag makes the item the static selectTarget and turns off its raycasts,
            // so the drop target below it can be hit.
            Assert.Equal((shelfItem.gameObject, false), (ExpanderEventBase.selectTarget, shelfItem.GetComponent<CanvasGroup>().blocksRaycasts));
            Send(shelfItem, Pointer(300, 200), ExecuteEvents.dragHandler);
            Assert.Equal(new Vector3(300, 200), shelfItem.position);
            var end = Pointer(300, 200);
            // The end event's raycast points at the slot, which becomes the drop target in the
            // logged line "item Item>Slot".
            end.pointerCurrentRaycast = new RaycastResult { gameObject = slot.gameObject };
            Send(shelfItem, end, ExecuteEvents.endDragHandler);
            // Ending the drag clears selectTarget, turns raycasts back on and returns the item to
            // (640, 360).
            Assert.Equal((null, true, new Vector3(640, 360)), (ExpanderEventBase.selectTarget, shelfItem.GetComponent<CanvasGroup>().blocksRaycasts, shelfItem.position));

            Send(bin, Pointer(0, 0), ExecuteEvents.pointerClickHandler);
            // With a click count of 2, only the double-click event fires and the single-click
            // event does not, as the list shows.
            Send(bin, Pointer(0, 0, clicks: 2), ExecuteEvents.pointerClickHandler);
            Assert.Equal(new[] { "item Item>Slot", "click Bin>", "double Bin>" }, got);

            // the loose grip moves its icon and reports the drag; the card's face takes raycasts again when let go
            got.Clear();
            var loose = s.transform.Find("Loose/Grip");
            Send(loose, Pointer(640, 360), ExecuteEvents.beginDragHandler);
            Send(loose, Pointer(700, 400), ExecuteEvents.dragHandler);
            // With no canvas to keep it inside, the loose icon goes exactly to the pointer
            // position.
            Assert.Equal(new Vector3(700, 400), loose.parent.Find("Icon").position);
            Assert.Equal(new[] { "loose Grip>" }, got);
            var card = s.transform.Find("Shelf/Card");
            Send(card, Pointer(640, 360), ExecuteEvents.beginDragHandler);
            // This button drags a separate face object, so it is the face's CanvasGroup that stops
            // taking raycasts during the drag.
            Assert.False(card.Find("Face").GetComponent<CanvasGroup>().blocksRaycasts);
            Send(card, Pointer(640, 360), ExecuteEvents.endDragHandler);
            Assert.True(card.Find("Face").GetComponent<CanvasGroup>().blocksRaycasts);
        }
    }
}
