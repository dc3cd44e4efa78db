// Stand-in for the player's pointer and keyboard input to the UI (what Unity's StandaloneInputModule does for one person).
//
// UIInput is the one entry the start's console (and tests) use to act like a person on the UI:
//   bool UIInput.Click(GameObject go)                   - a left click on go: PointerEnter (go and its parents), PointerDown
//                                                         (first handler from go upwards), PointerUp (on the pressed object),
//                                                         PointerClick (first click handler from go upwards: Button, Toggle,
//                                                         EventTrigger, client handlers), PointerExit. Buttons and toggles
//                                                         act only when interactable; false if go is inactive, hidden behind a
//                                                         CanvasGroup that blocks no raycasts, or nothing handled the click.
//   bool UIInput.Type(GameObject go, string text)       - what a person enters into the control on go, its events firing:
//                                                         InputField / TMP_InputField: the text (onValueChanged, then
//                                                         onEndEdit); Dropdown / TMP_Dropdown: the option with that text
//                                                         or index; Slider: the value; ScrollRect: the
//                                                         vertical position (1 top, 0 bottom). False if there is no such
//                                                         control, it is not interactable, or the text does not fit.
//   bool UIInput.Drag(GameObject from, GameObject to)   - a drag from from's position to to's position: PointerDown, BeginDrag
//                                                         (at from), Drag (at to), PointerUp, Drop (first drop handler from
//                                                         to upwards), EndDrag; false if from is unreachable or nothing
//                                                         handles the drag.
// The pointer position is the object's transform.position (the stand-in treats screen and canvas space alike); Input.mousePosition
// follows it.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class UIInput
    {
        public static bool Click(GameObject go)
        {
            if (!Reachable(go)) return false;
            PointerEventData data = NewData(go);
            Enter(go, data);
            GameObject press = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (press == null) press = click;
            if (press != null) ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            if (click != null) ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler);
            Exit(go, data);
            return press != null;
        }

        public static bool Type(GameObject go, string text)
        {
            if (!Reachable(go)) return false;
            text = text ?? "";
            InputField field = go.GetComponent<InputField>();
            if (Usable(field))
            {
                field.text = text;
                field.onEndEdit.Invoke(field.text);
                return true;
            }
            TMPro.TMP_InputField tmp = go.GetComponent<TMPro.TMP_InputField>();
            if (Usable(tmp))
            {
                tmp.text = text;
                tmp.onEndEdit.Invoke(tmp.text);
                return true;
            }
            TMPro.TMP_Dropdown tmpDrop = go.GetComponent<TMPro.TMP_Dropdown>();
            if (Usable(tmpDrop))
            {
                int index = OptionIndex(tmpDrop.options.ConvertAll(o => o.text), text);
                if (index < 0) return false;
                tmpDrop.value = index;
                return true;
            }
            Dropdown drop = go.GetComponent<Dropdown>();
            if (Usable(drop))
            {
                int index = OptionIndex(drop.options.ConvertAll(o => o.text), text);
                if (index < 0) return false;
                drop.value = index;
                return true;
            }
            Slider slider = go.GetComponent<Slider>();
            if (Usable(slider) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float sliderValue))
            {
                slider.value = sliderValue;
                return true;
            }
            ScrollRect scroll = go.GetComponent<ScrollRect>();
            if (scroll != null && scroll.IsActive() && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float position))
            {
                scroll.verticalNormalizedPosition = position;
                return true;
            }
            return false;
        }

        public static bool Drag(GameObject from, GameObject to)
        {
            if (!Reachable(from)) return false;
            PointerEventData data = NewData(from);
            Enter(from, data);
            GameObject press = ExecuteEvents.ExecuteHierarchy(from, data, ExecuteEvents.pointerDownHandler);
            GameObject drag = ExecuteEvents.GetEventHandler<IBeginDragHandler>(from);
            if (drag == null) drag = ExecuteEvents.GetEventHandler<IDragHandler>(from);
            GameObject over = from;
            if (drag != null)
            {
                ExecuteEvents.Execute(drag, data, ExecuteEvents.beginDragHandler);
                if (to != null)
                {
                    Exit(from, data);
                    MoveTo(data, to.transform.position);
                    over = to;
                    Enter(to, data);
                }
                ExecuteEvents.Execute(drag, data, ExecuteEvents.dragHandler);
            }
            if (press != null) ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            if (drag != null)
            {
                if (to != null && Reachable(to)) ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
                ExecuteEvents.Execute(drag, data, ExecuteEvents.endDragHandler);
            }
            Exit(over, data);
            return drag != null;
        }

        private static bool Usable(Selectable s) => s != null && s.IsActive() && s.IsInteractable();

        /// The option with that text, else the text as an index; -1 if neither.
        private static int OptionIndex(List<string> options, string text)
        {
            int index = options.IndexOf(text);
            if (index < 0 && !int.TryParse(text, out index)) return -1;
            return index >= 0 && index < options.Count ? index : -1;
        }

        /// Active, and no CanvasGroup between it and the canvas root blocks raycasts.
        private static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        private static PointerEventData NewData(GameObject go)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            MoveTo(data, go.transform.position);
            return data;
        }

        private static void MoveTo(PointerEventData data, Vector2 position)
        {
            data.position = position;
            Input.mousePosition = position;
        }

        /// Enter and exit go to the object and each of its parents, as when the pointer moves onto / off it.
        private static void Enter(GameObject go, PointerEventData data)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
        }

        private static void Exit(GameObject go, PointerEventData data)
        {
            if (go == null) return;
            for (Transform t = go.transform; t != null; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
        }
    }
}
