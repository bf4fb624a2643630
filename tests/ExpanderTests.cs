using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreSystem.AdvSystem;
using CoreSystem.Expander;
using Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestScreens;

namespace Game.Tests
{
    public class ExpanderTests
    {
        static GameObject Selected => EventSystem.current.currentSelectedGameObject;

        static void Send<T>(GameObject go, BaseEventData data, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler
        {
            ExecuteEvents.Execute(go, data, f);
        }

        static PointerEventData Pointer(PointerEventData.InputButton button = PointerEventData.InputButton.Left, float scroll = 0)
        {
            return new PointerEventData(EventSystem.current) { button = button, scrollDelta = new Vector2(0, scroll) };
        }

        /// <summary>The arrow key as the input module sends it: a move event to the selection.</summary>
        static void Move(MoveDirection dir)
        {
            // The move goes straight to the selected object. The step lets frame-driven components
            // react.
            Send(Selected, new AxisEventData(EventSystem.current) { moveDir = dir }, ExecuteEvents.moveHandler);
            Host.Step();
        }

        /// <summary>Holds the vertical axis for a frame, then lets it go for a frame.</summary>
        static void PressVertical(float v)
        {
            Input.SetAxis("Vertical", v);
            Host.Step();
            Input.SetAxis("Vertical", 0);
            Host.Step();
        }

        static UnityEvent Event(UnityAction a)
        {
            var e = new UnityEvent();
            e.AddListener(a);
            return e;
        }

        [Fact]
        public void MenuButtonsTakeEachClickOnceAndKeysMoveTheSelection()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(MenuButtonsTakeEachClickOnceAndKeysMoveTheSelection)));
            var buttons = new ButtonExpander[3];
            GameObject menu = null;
            ButtonIndependence close = null;
            Screen(s =>
            {
                menu = Boot.Child(s, "Menu");
                var group = menu.AddComponent<ButtonExpanderGroup>();
                var selector = menu.AddComponent<SelectedEventExpander>();
                for (int i = 0; i < 3; i++)
                {
                    // Fields are set by name through reflection, so these strings must match the
                    // component's field names.
                    var b = buttons[i] = Boot.Button(Boot.Child(menu, "Button" + i), i, group.OnUpdateCheck);
                    Host.SetField(b, "_CheckGroup", group);
                    Host.SetField(b, "m_CheckTarget", Boot.Child(b.gameObject, "Check"));
                    var r = b.gameObject.AddComponent<SelectedEventReciever>();
                    Host.SetField(r, "_reciever", selector);
                    r.recieverIndex = i;
                }
                // Vertical and looping, so Up from the first button wraps to the last.
                Host.SetField(menu.AddComponent<NavigationSetExpander>(), "_select", buttons.Select(b => (Selectable)b.ButtonTarget).ToArray());
                Host.SetField(menu.GetComponent<NavigationSetExpander>(), "_selectSide", NavigationSetExpander.PositionSides.Vertical);
                Host.SetField(menu.GetComponent<NavigationSetExpander>(), "_loop", true);
                var keys = menu.AddComponent<KeyExpander>();
                Host.SetField(keys, "m_ParentControl", menu);
                // Down steps the selector's index up and Up steps it down. With the menu as parent
                // control, the keys act only while it is selected.
                Host.SetField(keys, "m_OnDownKey", Event(selector.SetSelectIndexAdd));
                Host.SetField(keys, "m_OnUpKey", Event(selector.SetSelectIndexSub));
                close = Boot.Child(menu, "Close").AddComponent<ButtonIndependence>();
            });
            var clicks = new List<string>();
            foreach (var b in buttons) b.AddClick(e => clicks.Add("button" + e.buttonIndex));
            close.AddClick(e => clicks.Add("close"));

            // a click reaches its handler once; a submit is a click; the right button and a disabled button do nothing
            Send(buttons[1].gameObject, Pointer(), ExecuteEvents.pointerClickHandler);
            Send(buttons[2].gameObject, Pointer(PointerEventData.InputButton.Right), ExecuteEvents.pointerClickHandler);
            // A submit with no event data counts as a click.
            Send(buttons[2].gameObject, null, ExecuteEvents.submitHandler);
            Send(close.gameObject, Pointer(), ExecuteEvents.pointerClickHandler);
            buttons[0].interactable = false;
            Send(buttons[0].gameObject, Pointer(), ExecuteEvents.pointerClickHandler);
            buttons[0].interactable = true;
            Assert.Equal(new[] { "button1", "button2", "close" }, clicks);
            // The group keeps only the last clicked button checked: button 2, through its submit.
            // The close button isn't in the group, and the right click doesn't count.
            Assert.Equal(new[] { false, false, true }, buttons.Select(b => b.IsCheck));

            // the arrow keys follow the navigation NavigationSetExpander laid, round the ends
            EventSystem.current.SetSelectedGameObject(buttons[0].gameObject);
            Move(MoveDirection.Up);
            Assert.Same(buttons[2].gameObject, Selected);
            Move(MoveDirection.Down);
            Assert.Same(buttons[0].gameObject, Selected);

            // with the menu itself selected, KeyExpander steps the selector's index, which stops at the ends
            var selector = menu.GetComponent<SelectedEventExpander>();
            EventSystem.current.SetSelectedGameObject(menu);
            Assert.Equal((0, (Selectable)buttons[0].ButtonTarget), (selector.SelectIndex, selector.SelectSelectable));
            // Up at index 0 stays at 0, since the selector does not wrap.
            PressVertical(1);
            Assert.Equal((0, (Selectable)buttons[0].ButtonTarget), (selector.SelectIndex, selector.SelectSelectable));
            PressVertical(-1);
            Assert.Equal((1, (Selectable)buttons[1].ButtonTarget), (selector.SelectIndex, selector.SelectSelectable));

            // a held Submit fires the submit event once (KeyLock); a release and a new press fire it again
            var submits = 0;
            var submit = new ExpanderButtonEvent();
            submit.AddListener(e => submits++);
            menu.GetComponent<KeyExpander>().SetOnSubmit(submit);
            for (int press = 0; press < 2; press++)
            {
                Input.SetButton("Submit", true);
                // Three frames held still count as one submit.
                Host.Step(); Host.Step(); Host.Step();
                Input.SetButton("Submit", false);
                Host.Step();
                Assert.Equal(press + 1, submits);
            }

            // a button whose select is turned off takes the selection without its select event
            var selects = 0;
            buttons[2].OnSelectEvent.AddListener(e => selects++);
            buttons[2].enableSelect = false;
            EventSystem.current.SetSelectedGameObject(buttons[2].gameObject);
            Assert.Equal(0, selects);

            // the close button's data, once replaced, is looked up again: the next click carries the new one
            var data = new List<ExpanderData>();
            close.AddClick(e => data.Add(e.expanderData[0]));
            var old = close.gameObject.AddComponent<ExpanderData>();
            Send(close.gameObject, Pointer(), ExecuteEvents.pointerClickHandler);
            // Destroy takes effect at the end of the frame, so the step runs before the new data
            // is added.
            Object.Destroy(old);
            Host.Step();
            var now = close.gameObject.AddComponent<ExpanderData>();
            Send(close.gameObject, Pointer(), ExecuteEvents.pointerClickHandler);
            Assert.Same(now, data[1]);
        }

        [Fact]
        public void TheLogListPagesAtItsEdgeAndKeepsTheSelectionOnScreen()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(TheLogListPagesAtItsEdgeAndKeepsTheSelectionOnScreen)));
            SimpleListExpander list = null;
            SimpleListBaseExpander bottomUp = null;
            Screen(s =>
            {
                var row = new GameObject("LogPanel", typeof(RectTransform));
                row.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 80);
                row.AddComponent<Image>();
                row.AddComponent<Button>();
                foreach (var t in new[] { "panel/NameText", "panel/Text" }) Boot.Child(row, t).AddComponent<TMPro.TextMeshProUGUI>();
                Boot.Child(row, "panel/VoiceImage");
                row.AddComponent<LogPanelHandler>();
                var log = Boot.Child(s, "CanvasLog");
                var panel = Boot.Child(log, "logObject/ListPanel");
                panel.AddComponent<SelectedEventExpander>();
                list = panel.AddComponent<SimpleListExpander>();
                Host.SetField(list, "_Prefab", row);
                // Two cells across and two lines, so four cells show items 0 to 3.
                Host.SetField(list, "_ListCounts", new Vector2(2, 2));
                Host.SetField(list, "_slider", Boot.Child(log, "logObject/Slider").AddComponent<Slider>());
                bottomUp = Add<SimpleListBaseExpander>(log, "logObject/BottomUp", ("_Prefab", row), ("_ListCounts", new Vector2(2, 2)), ("_ListHight", true));
            });
            var lines = Enumerable.Range(0, 7).Select(i => (object)new LogControlData("", "line " + i, "", -1)).ToList();
            list.SetDatas(lines, true);
            bottomUp.SetDatas(lines, true);
            string Shown(int cell) => list.buff[cell].transform.Find("panel").gameObject.activeSelf ? list.buff[cell].transform.Find("panel/Text").GetComponent<TMPro.TextMeshProUGUI>().text : "";
            Assert.Equal(new[] { "line 0", "line 1", "line 2", "line 3" }, Enumerable.Range(0, 4).Select(Shown));

            // the keys move the selection down the cells; below the last row the list pages one line and takes the selection back
            EventSystem.current.SetSelectedGameObject(list.buff[0]);
            Move(MoveDirection.Down);
            // Down from cell 0 goes to cell 2, one row lower.
            Assert.Same(list.buff[2], Selected);
            Move(MoveDirection.Down);
            Assert.Equal(1, list.viewLine);
            Assert.Equal(new[] { "line 2", "line 3", "line 4", "line 5" }, Enumerable.Range(0, 4).Select(Shown));
            Assert.Same(list.gameObject, Selected);
            Assert.Same(list.buff[2], list.selectedEventExpander.SelectSelectable.gameObject);
            Assert.Equal("line 4", ((LogControlData)list.ListData).text);

            // the wheel pages on to the end and stops there, then back to the top; there, Up from the top row pages no further
            for (int i = 0; i < 3; i++) Send(list.gameObject, Pointer(scroll: -1), ExecuteEvents.scrollHandler);
            Assert.Equal((2, "line 6", "", "line 6"), (list.viewLine, Shown(2), Shown(3), ((LogControlData)list.ListData).text));
            for (int i = 0; i < 2; i++) Send(list.gameObject, Pointer(scroll: 1), ExecuteEvents.scrollHandler);
            EventSystem.current.SetSelectedGameObject(list.buff[1]);
            Move(MoveDirection.Up);
            Assert.Equal(0, list.viewLine);
            Assert.Same(list.gameObject, Selected);

            // drawn bottom-up (this list turned over, and a base list built so), the selected cell's line is the list's data,
            // and an index scrolled to selects the cell showing it
            Host.SetField(list, "_ListHight", true);
            list.UpdateViewDatas();
            EventSystem.current.SetSelectedGameObject(list.buff[0]);
            Assert.Equal(("line 3", "line 3"), (Shown(0), ((LogControlData)list.ListData).text));
            list.SetScrollIndex(5);
            Assert.Equal((list.buff[2], "line 5"), (list.selectedEventExpander.SelectSelectable.gameObject, Shown(2)));
            EventSystem.current.SetSelectedGameObject(bottomUp.buff[0]);
            Assert.Equal("line 3", ((LogControlData)bottomUp.ListData).text);
            bottomUp.SetScrollIndex(5);
            // Cells are named by the index of the item they show.
            Assert.Equal("5", bottomUp.GetBuffIndex(5).name);
        }

        /// <summary>The screen's side of a ListExpander: draws nothing, lays the cells' navigation two to a line.</summary>
        sealed class Cells : IListExpander
        {
            public void OnSetDrawData(GameObject g, int n, bool b) { }
            /// <summary>
            /// Navigation is laid two cells to a line, matching _RowCount.
            /// </summary>
            public void OnSetNavigation(List<GameObject> g) { NavigationSetters.SetterSelectable(g, 2); }
        }

        /// <summary>A ListExpander under Screen/Items of lines of two 100x50 cells, in a view two lines high.</summary>
        static ListExpander List(GameObject s, int lines, bool lockMode)
        {
            var cell = new GameObject("Cell", typeof(RectTransform));
            cell.AddComponent<Image>();
            cell.AddComponent<Button>();
            var items = Boot.Child(s, "Items");
            var view = Boot.Child(items, "View");
            view.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
            var list = items.AddComponent<ListExpander>();
            // _RowCount takes the two cells per line and _ColumnCount the number of lines. The
            // 200x100 view holds two 100x50 cells across and two lines down.
            foreach (var (f, v) in new (string, object)[] { ("_targetRect", view.transform), ("_targetList", Boot.Child(view, "List").transform), ("_Prefab", cell),
                ("_RowCount", 2), ("_ColumnCount", lines), ("preSize", new Vector2(100, 50)), ("lockMode", lockMode) })
                Host.SetField(list, f, v);
            return list;
        }

        [Fact]
        public void SelectingTheEdgeLineOfAListOutOfLockModeScrollsItALine()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(SelectingTheEdgeLineOfAListOutOfLockModeScrollsItALine)));
            ListExpander list = null;
            Screen(s => list = List(s, 4, false));
            list.SetInit(new Cells());
            list.SetDataCount(20);
            string Shown() => string.Join(",", list.buff.Select(b => b.name));
            // Out of lock mode the view starts at line -1: the first line of cells is empty, and
            // items 0 to 5 follow.
            Assert.Equal((-1, ",,0,1,2,3,4,5"), (list.viewLine, Shown()));

            // the line below the view is selected by the keys: the list scrolls down a line
            EventSystem.current.SetSelectedGameObject(list.buff[6]);
            // Cell 6 lies on the line below the view. Selecting it scrolls one line, so the cells
            // show items 0 to 7.
            Host.Step();
            Assert.Equal((0, "0,1,2,3,4,5,6,7"), (list.viewLine, Shown()));

            // focusing a cell below the view scrolls the list down to it; one above scrolls it back up
            var content = (RectTransform)list.transform.Find("View/List");
            list.SetScreenFoucasRect((RectTransform)list.buff[7].transform);
            Assert.Equal(100f, content.anchoredPosition.y);
            list.SetScreenFoucasRect((RectTransform)list.buff[0].transform);
            Assert.Equal(0f, content.anchoredPosition.y);
        }

        [Fact]
        public void KeysAndTheWheelPageAListALineAtATime()
        {
            Boot.Setup(Path.Combine(Path.GetTempPath(), "adv-tests", nameof(KeysAndTheWheelPageAListALineAtATime)));
            ListExpander list = null;
            Screen(s =>
            {
                list = List(s, 2, true);
                var items = list.gameObject;
                var keys = items.AddComponent<KeyExpander>();
                Host.SetField(keys, "m_ParentControl", items);
                Host.SetField(keys, "m_OnDownKey", Event(list.OnReturnSelectDown));
                Host.SetField(keys, "m_OnUpKey", Event(list.OnReturnSelectUp));
                var wheel = items.AddComponent<WheelExpander>();
                Host.SetField(wheel, "m_OnWheelUp", Event(list.OnReturnSelectDown));
                Host.SetField(wheel, "m_OnWheelDown", Event(list.OnReturnSelectUp));
            });
            list.SetInit(new Cells());
            list.SetDataCount(9);
            string Shown() => string.Join(",", list.buff.Select(b => b.name));
            // In lock mode only two lines of cells exist, and the list starts at the top.
            Assert.Equal(("0,1,2,3", true), (Shown(), list.IsUpperLimit));

            // with the list selected, each press of Down and each wheel step pages one line (two items) until the last line shows
            EventSystem.current.SetSelectedGameObject(list.gameObject);
            PressVertical(-1);
            Assert.Equal((1, 2, "2,3,4,5"), (list.viewLine, list.viewCount, Shown()));
            // A scroll of -1 pages the list down here, and +1 pages it back up.
            Send(list.gameObject, Pointer(scroll: -1), ExecuteEvents.scrollHandler);
            PressVertical(-1);
            // With 9 items the last line is 3: items 6, 7 and 8 and one empty cell. Another Down
            // changes nothing.
            Assert.Equal((3, 6, "6,7,8,", true), (list.viewLine, list.viewCount, Shown(), list.IsDownerLimit));
            PressVertical(-1);
            Assert.Equal(6, list.viewCount);
            PressVertical(1);
            Send(list.gameObject, Pointer(scroll: 1), ExecuteEvents.scrollHandler);
            Assert.Equal((1, 2, "2,3,4,5"), (list.viewLine, list.viewCount, Shown()));

            // in reversed order the list opens at its end, where the first items show, last first
            Host.SetField(list, "_VaRev", true);
            // The order is read when the data count is set, so the count is set again.
            list.SetDataCount(9);
            // Reversed, the list opens at its last line, which shows items 2, 1, 0 and an empty
            // cell.
            Assert.Equal((3, "2,1,0,"), (list.viewLine, Shown()));
            list.SetDataCount(5);
            // With 5 items the last line is 1, and the same first items show.
            Assert.Equal((1, "2,1,0,"), (list.viewLine, Shown()));
        }
    }
}
