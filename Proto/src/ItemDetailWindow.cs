/*
 * A popup that shows one item's name, type, icon, recycle value and description from the item
 * config. It can be opened by item id alone or by an ItemDetail, and it places its frame beside
 * the pointer. Only the ItemDetail path stores the instance whose guid the use and recycle actions
 * send to the server. The use action first checks that the player holds the item and count the
 * config requires. Callers may adjust the visible buttons with SetBtnState and the position with
 * SetPos after SetInfo.
 */
using Newtonsoft.Json;
using Proto;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemDetailWindow : BaseUI
{
    private Transform Frame;
    private TextMeshProUGUI Name;
    private TextMeshProUGUI Type;
    private Image ShowFrame;
    private Image ShowImg;
    private Button LockBtn;
    private TextMeshProUGUI Price;
    private TextMeshProUGUI Desc;
    private Transform Btns;
    private Button BuyBtn;
    private Button SaleBtn;
    private Button UseBtn;
    private Button RecycleBtn;
    private Button CloseBtn;

    /// <summary>
    /// Null when the window was opened by item id; using the item then just closes the window.
    /// </summary>
    private ItemDetail Detail;
    private int ItemID;
    /// <summary>
    /// These flags are written only by SetBtnState; SetInfo sets button visibility directly from
    /// the config.
    /// </summary>
    private bool ShowBuyBtn = true;
    private bool ShowSaleBtn = true;
    private bool ShowUseBtn = true;
    private bool ShowRecycleBtn = true;

    private void Awake()
    {
        Frame = transform.Find("Frame");
        Name = Frame.Find("Name").GetComponent<TextMeshProUGUI>();
        Type = Frame.Find("Type").GetComponent<TextMeshProUGUI>();
        ShowFrame = Frame.Find("ShowFrame").GetComponent<Image>();
        ShowImg = ShowFrame.transform.Find("ShowImg").GetComponent<Image>();
        LockBtn = ShowFrame.transform.Find("LockBtn").GetComponent<Button>();
        Price = ShowFrame.transform.Find("Price").GetComponent<TextMeshProUGUI>();
        Desc = Frame.Find("Desc").GetComponent<TextMeshProUGUI>();
        Btns = Frame.Find("Btns");
        BuyBtn = Btns.Find("BuyBtn").GetComponent<Button>();
        SaleBtn = Btns.Find("SaleBtn").GetComponent<Button>();
        UseBtn = Btns.Find("UseBtn").GetComponent<Button>();
        RecycleBtn = Btns.Find("RecycleBtn").GetComponent<Button>();
        // The close button is the Button on the window's root object itself.
        CloseBtn = GetComponent<Button>();
    }

    private void OnEnable()
    {
        BuyBtn.onClick.AddListener(OnBuyBtnClick);
        SaleBtn.onClick.AddListener(OnSaleBtnClick);
        UseBtn.onClick.AddListener(OnUseBtnClick);
        RecycleBtn.onClick.AddListener(OnRecycleBtnClick);
        CloseBtn.onClick.AddListener(Close);
        HotKeyMgr.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        BuyBtn.onClick.RemoveListener(OnBuyBtnClick);
        SaleBtn.onClick.RemoveListener(OnSaleBtnClick);
        UseBtn.onClick.RemoveListener(OnUseBtnClick);
        RecycleBtn.onClick.RemoveListener(OnRecycleBtnClick);
        CloseBtn.onClick.RemoveListener(Close);
        HotKeyMgr.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    public void SetInfo(int itemID)
    {
        // Detail is cleared first so a guid from a previously shown item cannot be used for this
        // one.
        Detail = null;
        ItemID = itemID;

        var itemConfig = ConfigMgr.Instance.GetItemConfigByID(itemID);
        if (itemConfig == null)
        {
            // A missing config logs the id and closes the window instead of showing partial data.
            Log.Error("未找到物品配置:" + itemID);
            Close();
            return;
        }

        Name.text = ConfigMgr.Instance.GetStringByConfig(itemConfig.Name);
        Type.text = TextUtility.GetItemTypeName(itemConfig.Type, itemConfig.SubType);
        // The icon path embeds the id, e.g. id 1001 loads item_show_1001.png. The image colour
        // becomes white only when the sprite arrives.
        ResMgr.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Item/item_show_{0}.png", itemID), (s) =>
        {
            ShowImg.sprite = s;
            ShowImg.color = Color.white;
        });

        {
            // Shows the recycle value in a fixed colour, preceded by an inline TextMeshPro sprite
            // whose index is the config's CurrencyType.
            Price.text = string.Format("回收价值: <sprite={1}><color=#FDE8C2>{0}</color>", itemConfig.RecyclingValue, itemConfig.CurrencyType);
        }

        Desc.text = ConfigMgr.Instance.GetStringByConfig(itemConfig.Desc);

        BuyBtn.gameObject.SetActive(false);
        SaleBtn.gameObject.SetActive(false);
        // Use is offered only when the first function id is 1 and function parameters exist, the
        // same condition OnUseBtnClick checks.
        UseBtn.gameObject.SetActive(itemConfig.FunctionId.Length > 0 && itemConfig.FunctionId[0] == 1 && itemConfig.FuncParams.Length > 0);
        RecycleBtn.gameObject.SetActive(false);

        // Frames opened on the right half of the canvas shift left by half their width, others
        // shift right; vertically they shift away from the centre line.
        Frame.localPosition = UIMgr.Instance.GetPosOnCanvas();
        var rect = Frame.GetComponent<RectTransform>();
        if (Frame.localPosition.x > 0)
        {
            Frame.localPosition += Vector3.left * rect.sizeDelta.x / 2;
        }
        else
        {
            Frame.localPosition += Vector3.right * rect.sizeDelta.x / 2;
        }

        if (Frame.localPosition.y < 0)
        {
            Frame.localPosition += Vector3.up * rect.sizeDelta.y / 2;
        }
        else
        {
            Frame.localPosition += Vector3.down * rect.sizeDelta.y / 2;
        }
    }

    public void SetInfo(ItemDetail detail)
    {
        // Same flow as the id overload, but keeps the detail so use and recycle have a guid to
        // send.
        Detail = detail;
        ItemID = detail.ItemId;

        var itemConfig = ConfigMgr.Instance.GetItemConfigByID(ItemID);
        if (itemConfig == null)
        {
            Log.Error("未找到物品配置:" + ItemID);
            Close();
            return;
        }

        Name.text = ConfigMgr.Instance.GetStringByConfig(itemConfig.Name);
        Type.text = TextUtility.GetItemTypeName(itemConfig.Type, itemConfig.SubType);
        ResMgr.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Item/item_show_{0}.png", ItemID), (s) =>
        {
            ShowImg.sprite = s;
            ShowImg.color = Color.white;
        });

        {
            Price.text = string.Format("回收价值: <sprite={1}><color=#FDE8C2>{0}</color>", itemConfig.RecyclingValue, itemConfig.CurrencyType);
        }

        Desc.text = ConfigMgr.Instance.GetStringByConfig(itemConfig.Desc);

        BuyBtn.gameObject.SetActive(false);
        SaleBtn.gameObject.SetActive(false);
        UseBtn.gameObject.SetActive(itemConfig.FunctionId.Length > 0 && itemConfig.FunctionId[0] == 1 && itemConfig.FuncParams.Length > 0);
        RecycleBtn.gameObject.SetActive(false);

        Frame.localPosition = UIMgr.Instance.GetPosOnCanvas();
        var rect = Frame.GetComponent<RectTransform>();
        if (Frame.localPosition.x > 0)
        {
            Frame.localPosition += Vector3.left * rect.sizeDelta.x / 2;
        }
        else
        {
            Frame.localPosition += Vector3.right * rect.sizeDelta.x / 2;
        }

        if (Frame.localPosition.y < 0)
        {
            Frame.localPosition += Vector3.up * rect.sizeDelta.y / 2;
        }
        else
        {
            Frame.localPosition += Vector3.down * rect.sizeDelta.y / 2;
        }
    }

    public void SetPos(Vector3 pos)
    {
        // SetInfo repositions the frame, so this must be called after it to take effect.
        Frame.localPosition = pos;
    }

    /// <summary>
    /// Buy and sale stay hidden whatever is passed; only use and recycle follow the arguments.
    /// SetInfo resets all four buttons, so call this afterwards.
    /// </summary>
    public void SetBtnState(bool showBuy, bool showSale, bool showUse, bool showRecycle)
    {
        ShowBuyBtn = false;
        ShowSaleBtn = false;
        ShowUseBtn = showUse;
        ShowRecycleBtn = showRecycle;

        BuyBtn.gameObject.SetActive(ShowBuyBtn);
        SaleBtn.gameObject.SetActive(ShowSaleBtn);
        UseBtn.gameObject.SetActive(ShowUseBtn);
        RecycleBtn.gameObject.SetActive(ShowRecycleBtn);
    }

    private void OnBuyBtnClick()
    {
    }

    private void OnSaleBtnClick()
    {
        if (DataMgr.Instance.GetItemCount(ItemID) < 1)
        {
            UIMgr.Instance.PopLine("没有物品");
            return;
        }
    }

    private void OnUseBtnClick()
    {
        var itemConfig = ConfigMgr.Instance.GetItemConfigByID(ItemID);

        // FuncParams[0] holds the required item id and count. For example, needing 3 while holding
        // 1 reports a shortfall of 2 and nothing is sent.
        if (itemConfig.FunctionId.Length > 0 &&
            itemConfig.FuncParams.Length > 0 &&
            itemConfig.FunctionId[0] == 1 &&
            DataMgr.Instance.GetItemCount(itemConfig.FuncParams[0][0]) < itemConfig.FuncParams[0][1])
        {
            UIMgr.Instance.PopMessage(string.Format("缺少道具:[{0} * {1}]，无法使用。", ConfigMgr.Instance.GetStringByConfig(ConfigMgr.Instance.GetItemConfigByID(itemConfig.FuncParams[0][0]).Name), itemConfig.FuncParams[0][1] - DataMgr.Instance.GetItemCount(itemConfig.FuncParams[0][0])), PopWindow.EWindowSize.Small);
            return;
        }

        // Opened by id only, so there is no guid to send; the window just closes.
        if (Detail == null)
        {
            Close();
            return;
        }

        // Uses exactly one unit of the instance identified by its guid.
        var data = new C2L_ContainerUseItem();
        data.ItemGuid = Detail.Guid;
        data.Count = 1;
        NetMgr.Instance.GateSend(OuterMessage.C2L_ContainerUseItem, data);
        Close();
    }

    private void OnRecycleBtnClick()
    {
        // The recycle request is sent only while the player holds at least one of this item id;
        // the window closes either way.
        if (DataMgr.Instance.GetItemCount(ItemID) > 0)
        {
            var data = new C2L_BatchSaleToSystem()
            {
                ItemGuids = new List<string>() { Detail.Guid }
            };
            NetMgr.Instance.GateSend(OuterMessage.C2L_BatchSaleToSystem, data);
        }
        Close();
    }
}
