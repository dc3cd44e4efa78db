/*
 * Detail tooltip that shows an optional name and a description, placed near the position UIMgr
 * reports on the canvas. Clicking the window's own root Button or pressing Esc closes it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SimpleDetailWindow : BaseUI
{
    private Transform Frame;
    private TextMeshProUGUI Name;
    private TextMeshProUGUI Desc;
    private Button CloseBtn;

    private void Awake()
    {
        Frame = transform.Find("Frame");
        Name = Frame.Find("Name").GetComponent<TextMeshProUGUI>();
        Desc = Frame.Find("Desc").GetComponent<TextMeshProUGUI>();
        // The close button is on the root object itself, so a click anywhere it covers closes the
        // window.
        CloseBtn = GetComponent<Button>();
    }

    private void OnEnable()
    {
        CloseBtn.onClick.AddListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        CloseBtn.onClick.RemoveListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    public void SetInfo(string name, string desc)
    {
        Name.text = name;
        bool hasName = !string.IsNullOrEmpty(name);
        Name.gameObject.SetActive(hasName);
        Frame.Find("Line").gameObject.SetActive(hasName);
        Desc.text = desc;
        // The layout is rebuilt first so that sizeDelta below reflects the new texts before
        // positioning.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Frame as RectTransform);
        Frame.localPosition = MgrSingleton<UIMgr>.Instance.GetPosOnCanvas();

        Vector2 size = Frame.GetComponent<RectTransform>().sizeDelta;
        // The frame is shifted half its size toward the canvas centre on each axis: at (300, 200)
        // with size 400x200 it moves to (100, 100).
        if (Frame.localPosition.x > 0)
        {
            Frame.localPosition += Vector3.left * size.x / 2;
        }
        else
        {
            Frame.localPosition += Vector3.right * size.x / 2;
        }
        if (Frame.localPosition.y < 0)
        {
            Frame.localPosition += Vector3.up * size.y / 2;
        }
        else
        {
            Frame.localPosition += Vector3.down * size.y / 2;
        }
    }

    public void SetPos(Vector3 pos)
    {
        Frame.localPosition = pos;
    }
}
