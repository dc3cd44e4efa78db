/// <summary>
/// Pops up a quality label and a row of item icons beside a point on the canvas. It closes on a
/// click of the root Button or on Esc while enabled. The icon slots are the ItemIcon children of
/// ShowFrame, collected in Awake, so their count caps how many ids appear: extra ids are ignored
/// and unused slots are hidden. Positioning works as in CheatCardDetailWindow, shifting the frame
/// by half its size toward the canvas center.
/// </summary>
public class DropDetailWindow : BaseUI
{
    // 界面根节点
    private UnityEngine.Transform Frame;
    // 品质名
    private TMPro.TextMeshProUGUI Quality;
    private UnityEngine.Transform ShowFrame;
    private System.Collections.Generic.List<ItemIcon> ItemList = new ();

    // 关闭按钮
    private UnityEngine.UI.Button CloseBtn;

    private void Awake()
    {
        Frame = transform.Find("Frame");
        Quality = Frame.Find("Quality").GetComponent<TMPro.TextMeshProUGUI>();
        ShowFrame = Frame.Find("ShowFrame");
        for (int i = 0; i < ShowFrame.childCount; i++)
        {
            ItemList.Add(ShowFrame.GetChild(i).GetComponent<ItemIcon>());
        }
        CloseBtn = GetComponent<UnityEngine.UI.Button>();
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

    public void SetInfo(string quality, System.Collections.Generic.List<int> itemList)
    {
        Quality.text = quality;
        for (int i = 0; i < ItemList.Count; i++)
        {
            if (i < itemList.Count)
            {
                ItemList[i].gameObject.SetActive(true);
                ItemList[i].SetInfo(itemList[i]);
            }
            else
            {
                ItemList[i].gameObject.SetActive(false);
            }
        }
        /// 锚点在中心
        /// 位置 > 0，Left（物体在右侧，往左偏）
        /// 位置 < 0，Right（物体在左侧，往右偏）
        /// 位置 < 0，Up（物体在下方，往上偏）
        /// 位置 > 0，Down（物体在上方，往下偏）
        Frame.localPosition = MgrSingleton<UIMgr>.Instance.GetPosOnCanvas();
        // Example: point (-300, 200) with size (400, 600) moves right by 200 and down by 300,
        // ending at (-100, -100).
        var sizeDelta = Frame.GetComponent<UnityEngine.RectTransform>().sizeDelta;
        if (Frame.localPosition.x > 0)
        {
            Frame.localPosition += UnityEngine.Vector3.left * sizeDelta.x / 2;
        }
        else
        {
            Frame.localPosition += UnityEngine.Vector3.right * sizeDelta.x / 2;
        }
        if (Frame.localPosition.y < 0)
        {
            Frame.localPosition += UnityEngine.Vector3.up * sizeDelta.y / 2;
        }
        else
        {
            Frame.localPosition += UnityEngine.Vector3.down * sizeDelta.y / 2;
        }
    }
}
