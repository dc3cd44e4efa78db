/*
 * Drives one item tile in a grid container UI. SetInfo loads the item's config and sprites, sizes
 * the tile to its footprint in cells and places it by grid position. A drag runs through
 * OnBeginDrag, OnDrag and OnEndDrag: a shadow copy follows the pointer while the tile's own
 * graphics are hidden, the tile's container membership follows the container under the pointer,
 * and that container's preview is refreshed on each step. On a valid drop the target cell becomes
 * a pending grid, so the tile shows there at once, and a container-operate request goes out on the
 * lobby or fight connection depending on the scene; any other drop returns the tile to its origin.
 * A click either toggles multi-select or opens the item detail window.
 */
using Proto;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 容器格子模板
/// </summary>
public class ContainerItemHelper : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler
{
    // 将自身UI组件初始化并设置参数
    // 支持UI上切换容器
    // 支持UI上完成范围限制
    // 支持UI上完成自身位置预览指示器的生成

    private ItemDetail Info;                //格子信息
    /// <summary>
    /// Looked up from Info.ItemId in SetInfo. Width and Height are the item's footprint in cells,
    /// and Type is matched against a container's storage type on drop.
    /// </summary>
    private ItemConfig Config;              //物品配置信息

    private Image Quality;                  //品质框
    private Image Img;                      //物品图标
    private GameObject Lock;                //安全锁
    private GameObject State;               //状态（多选）
    private GameObject Select;              //已选状态
    private TextMeshProUGUI Count;          //物品数量
    private ButtonHelper Btn;

    //自身render交给排序组件管理 避免子物体拖拽时被被遮挡
    private RectTransform SelfRect;           //自身格子rect

    //当前选择
    private ContainerHelper CurrentContainer; //当前容器（预览中）
    /// <summary>
    /// Set at drag start and cleared at the end of OnEndDrag. A drop back into it at the same cell
    /// sends no request.
    /// </summary>
    private ContainerHelper OriginContainer;  //拖拽开始时的容器

    /// <summary>
    /// Guards OnDrag and OnEndDrag so they do nothing unless OnBeginDrag got past its checks.
    /// OnDisable also reads it to tear down the shadow.
    /// </summary>
    private bool IsDragging = false;          //拖拽中
    /// <summary>
    /// Set by OnDrag and cleared at the end of OnEndDrag. OnBtnClick ignores clicks while it is
    /// set.
    /// </summary>
    private bool HasDraged;                   //已拖拽
    /// <summary>
    /// The visual cell at drag start, from GetVisualGrid. It is the fallback target when no
    /// container is current, and it is used to detect a drop onto the same cell.
    /// </summary>
    private Vector2Int DragOriginCell;        //拖拽起始格坐标
    //视觉位置可先更新，服务器权威写回后再收敛
    private bool HasPendingGrid;              //是否已发起服务端操作
    /// <summary>
    /// Read only while HasPendingGrid is true. SetInfo clears that flag, so the next ItemDetail's
    /// Grid takes over again.
    /// </summary>
    private Vector2Int PendingGrid;           //待写回的位置

    /// <summary>
    /// Borrowed from the origin container's shadow instance for one drag, moved near the top of the
    /// UI, and handed back to ShadowOwner in EndShadowDrag.
    /// </summary>
    private GameObject ShadowObj;             //影子格子
    private RectTransform ShadowRect;         //影子格子
    private ContainerHelper ShadowOwner;      //影子所属容器
    /// <summary>
    /// Holds each child Graphic with its enabled flag from before the drag hid it, so
    /// RestoreSelfGraphics puts back the old states instead of enabling everything.
    /// </summary>
    private List<KeyValuePair<Graphic, bool>> GraphicSnapshot = new List<KeyValuePair<Graphic, bool>>();

    /// <summary>
    /// Called with the new selection state and Info each time a click toggles selection in
    /// multi-select mode.
    /// </summary>
    private Action<bool, ItemDetail> MultiChangeAction;
    private bool IsMulti;               //是否多选
    private bool IsSelect;              //是否选中当前物品

    /// <summary>
    /// When true, a click opens the detail window with false passed for all four button states.
    /// </summary>
    private bool IsItemOnlyShow;

    private void Awake()
    {
        // Children are found by name, so the prefab needs Quality, Img, Lock, State, State/Select
        // and Count. If one is missing, the chained call fails here.
        Quality = transform.Find("Quality").GetComponent<Image>();
        Img = transform.Find("Img").GetComponent<Image>();
        Lock = transform.Find("Lock").gameObject;
        State = transform.Find("State").gameObject;
        Select = transform.Find("State/Select").gameObject;
        Count = transform.Find("Count").GetComponent<TextMeshProUGUI>();
        Btn = GetComponent<ButtonHelper>();
        SelfRect = GetComponent<RectTransform>();

        CurrentContainer = GetComponentInParent<ContainerHelper>();
    }

    private void OnEnable()
    {
        // The click callback exists only while enabled and is cleared again in OnDisable.
        Btn.SetNormalClickCallback(OnBtnClick);
    }

    private void OnDisable()
    {
        Btn.ClearClickCallback();

        // When the tile is disabled mid-drag, the shadow is returned and the hidden graphics are
        // restored here, so they are not left hidden.
        if (IsDragging)
        {
            IsDragging = false;
            EndShadowDrag();
        }
    }

    /// <summary>
    /// 设置格子信息
    /// </summary>
    /// <param name="info">格子物品信息</param>
    public void SetInfo(ItemDetail info,bool isItemOnlyShow = false)
    {
        IsItemOnlyShow = isItemOnlyShow;
        
        Info = info;
        // Resetting the pending flag makes info.Grid the position again, replacing any cell left
        // over from an earlier drop.
        HasPendingGrid = false;
        // Config must exist for info.ItemId. Its width, height and quality also select the frame
        // sprite path below.
        Config = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(info.ItemId);
        SelfRect = GetComponent<RectTransform>();

        // 品质框
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Bag/bag_{Config.Width}_{Config.Height}_{Config.Quality}.png", (sp) =>
        {
            // A missing sprite clears the image and makes it transparent, so a reused tile does
            // not keep showing the previous item's sprite.
            if (sp == null)
            {
                Quality.sprite = null;
                Quality.color = Color.clear;
                return;
            }

            Quality.sprite = sp;
            Quality.color = Color.white;
        });

        // 物品图标
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Item/item_img_{info.ItemId}.png", (sp) =>
        {
            if (sp == null)
            {
                Img.sprite = null;
                Img.color = Color.clear;
                return;
            }
            Img.sprite = sp;
            Img.color = Color.white;
        });

        // 物品数量
        Count.text = info.Count > 1 ? info.Count.ToString() : "";

        // 设置几何参数:视觉层
        ContainerHelper tmpContainer = GetContainer();
        // Cell size comes from the container and falls back to 64 pixels when there is none.
        // Example: a 2×3 item in 64×64 cells gets a 128×192 rect.
        int cellW = tmpContainer != null ? tmpContainer.CellWidth : 64;
        int cellH = tmpContainer != null ? tmpContainer.CellHeight : 64;
        SelfRect.sizeDelta = new Vector2(Config.Width * cellW, Config.Height * cellH);

        // 数据层：按网格绝对坐标直接落位
        ApplyPosition();
    }

    /// <summary>
    /// 获取格子信息
    /// </summary>
    /// <returns>格子信息</returns>
    public ItemDetail GetInfo()
    {
        return Info;
    }

    public bool GetIsDragging()
    {
        return IsDragging;
    }

    public void SetMultiSelectState(bool isMulti, bool isSelect)
    {
        IsMulti = isMulti;
        IsSelect = isSelect;

        State.SetActive(IsMulti);
        Select.SetActive(IsMulti && IsSelect);
    }

    public void SetMultiChangeAction(Action<bool, ItemDetail> action)
    {
        MultiChangeAction = action;
    }

    public bool GetIsSelect()
    {
        return IsSelect;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Multi-select mode blocks all three drag callbacks, so no drag state is set there.
        if (IsMulti) return; // 多选模式不允许拖拽

        if (Info == null || SelfRect == null)
        {
            return;
        }

        // The origin is read fresh from the hierarchy. A container with CanDrag false refuses the
        // drag before any state changes.
        OriginContainer = GetComponentInParent<ContainerHelper>();
        if (OriginContainer != null && !OriginContainer.CanDrag)
        {
            return;
        }

        IsDragging = true;
        CurrentContainer = OriginContainer;
        // Captured before anything moves. It is the pending cell from an earlier drop if SetInfo
        // has not run since.
        DragOriginCell = GetVisualGrid();

        // The shadow shows the tile under the pointer while the tile's own graphics are hidden.
        BeginShadowDrag(eventData.position, eventData.pressEventCamera);

        if (CurrentContainer != null)
        {
            // Raising the container and applying its drag layering keep the dragged tile from
            // being drawn under its siblings.
            CurrentContainer.BringContainerToFront();
            CurrentContainer.ApplyDragLayering(transform);
            RefreshPreview(eventData.position, eventData.pressEventCamera);
        }
        else
        {
            // With no container, the tile just moves to the end of its sibling list so it draws
            // last.
            transform.SetAsLastSibling();
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (IsMulti) return; // 多选模式不允许拖拽

        if (!IsDragging)
        {
            return;
        }

        // Marks a real drag, so OnBtnClick ignores clicks until OnEndDrag clears it.
        HasDraged = true;
        var cam = eventData.pressEventCamera;

        // 检查是否有其他容器
        ContainerHelper newContainer = ContainerHelper.FindContainerAt(eventData.position, cam);
        // Over a different container, the tile's membership switches at once. When the pointer is
        // outside every container, CurrentContainer stays as it was.
        if (newContainer != null && newContainer != CurrentContainer)
        {
            SwitchContainer(newContainer);
        }

        UpdateShadowPosition(eventData.position, cam);
        RefreshPreview(eventData.position, cam);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (IsMulti) return; // 多选模式不允许拖拽

        if (!IsDragging)
        {
            return;
        }

        IsDragging = false;
        var cam = eventData.pressEventCamera;

        var targetContainer = CurrentContainer;
        // The drop cell comes from the pointer, using the same centring as RefreshPreview. With no
        // container, it falls back to the start cell.
        Vector2Int targetGrid = targetContainer != null
            ? PointerToCell(eventData.position, cam, targetContainer)
            : DragOriginCell;

        // CheckDrop is given the item's footprint and this tile. Having no container always counts
        // as invalid.
        DropValidity valid = targetContainer != null
            ? targetContainer.CheckDrop(targetGrid.x, targetGrid.y, Config.Width, Config.Height, this)
            : DropValidity.Invalid;

        // A container whose config StorageType is non-zero accepts only items whose Config.Type
        // equals it, whatever CheckDrop said; a StorageType of 0 sets no type limit. Rejected
        // items take the return-to-origin path.
        if (targetContainer != null &&
            MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(targetContainer.GetInfo().ConfigId).StorageType != 0 &&
            MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(targetContainer.GetInfo().ConfigId).StorageType != Config.Type)
        {
            if (targetContainer != null)
            {
                targetContainer.HidePreview();
            }
            // If the drag moved the tile's membership to another container, the tile is reparented
            // and re-added to the origin so hierarchy and membership agree again.
            if (OriginContainer != null && CurrentContainer != OriginContainer)
            {
                // 先从目标容器 RemoveItem，防止被打散时在原容器上重复 Add 导致空引用
                if (CurrentContainer != null) CurrentContainer.RemoveItem(this);
                transform.SetParent(OriginContainer.transform, false);
                OriginContainer.AddItem(this);
                CurrentContainer = OriginContainer;
            }
            ApplyPosition();
        }
        else if (valid == DropValidity.Valid)
        {
            if (targetContainer != null)
            {
                targetContainer.HidePreview();
            }

            // Dropping on the start cell of the start container only snaps the tile home and sends
            // no request.
            if (targetContainer == OriginContainer && targetGrid == DragOriginCell)
            {
                ApplyPosition();
            }
            else
            {
                // From here GetVisualGrid returns PendingGrid, so ApplyPosition below and any
                // later drag start use the target cell until SetInfo resets the flag.
                HasPendingGrid = true;
                PendingGrid = targetGrid;

                // The transform is reparented only across containers; membership was already
                // switched in OnDrag.
                if (targetContainer != null && OriginContainer != null && targetContainer != OriginContainer)
                {
                    transform.SetParent(targetContainer.transform, false);
                }
                ApplyPosition();

                // Both requests carry the same fields and differ only in message type and
                // connection. A missing container is sent as the guid "0".
                if (MgrSingleton<SceneMgr>.Instance.GetCurrentScene() != EScene.Game)
                {
                    // 非战斗场景走 C2L
                    var req = new C2L_ContainerOperate
                    {
                        SRC_ContainerGuid = OriginContainer != null ? OriginContainer.GetInfo().Guid : "0",
                        SRC_ItemGuid = Info.Guid,
                        DST_ContainerGuid = targetContainer != null ? targetContainer.GetInfo().Guid : "0",
                        DST_Grid = new GridPosition { X = targetGrid.x, Y = targetGrid.y }
                    };
                    MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_ContainerOperate, req);
                }
                else
                {
                    // 战斗/任务场景走 C2F + DST_Grid
                    var req = new C2F_ContainerOperate
                    {
                        SRC_ContainerGuid = OriginContainer != null ? OriginContainer.GetInfo().Guid : "0",
                        SRC_ItemGuid = Info.Guid,
                        DST_ContainerGuid = targetContainer != null ? targetContainer.GetInfo().Guid : "0",
                        DST_Grid = new GridPosition { X = targetGrid.x, Y = targetGrid.y }
                    };
                    MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_ContainerOperate, req);
                }
            }
        }
        else
        {
            // Invalid drops take the same return-to-origin path as a storage type mismatch.
            if (targetContainer != null)
            {
                targetContainer.HidePreview();
            }

            if (OriginContainer != null && CurrentContainer != OriginContainer)
            {
                // 先从目标容器 RemoveItem，防止被打散时在原容器上重复 Add 导致空引用
                if (CurrentContainer != null) CurrentContainer.RemoveItem(this);
                transform.SetParent(OriginContainer.transform, false);
                OriginContainer.AddItem(this);
                CurrentContainer = OriginContainer;
            }
            ApplyPosition();
        }

        // Runs for every outcome: it restores the tile's graphics, returns the shadow, and then
        // the per-drag fields are cleared.
        EndShadowDrag();
        OriginContainer = null;
        HasDraged = false;
    }

    #region 点击事件

    private void OnBtnClick(params object[] paras)
    {
        // A click that arrives while a drag is marked does nothing.
        if(HasDraged)
        {
            return;
        }

        // In multi-select mode a click flips the selection and reports it instead of opening the
        // detail window.
        if(IsMulti)
        {
            SetMultiSelectState(IsMulti, !IsSelect);
            MultiChangeAction?.Invoke(IsSelect, Info);
            return;
        }

        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ItemDetailWindow, (obj) => 
        { 
            var window = obj.GetComponent<ItemDetailWindow>();

            window.SetInfo(Info);
            // All four button states take the inverse of IsItemOnlyShow.
            window.SetBtnState(!IsItemOnlyShow, !IsItemOnlyShow, !IsItemOnlyShow, !IsItemOnlyShow);
        });
    }

    #endregion

    #region 辅助函数
    /// <summary>
    /// 查找并返回格子对应的容器Helper组件
    /// </summary>
    /// <returns></returns>
    private ContainerHelper GetContainer()
    {
        // The nearest parent container is cached on first use and not read again, so
        // SwitchContainer and OnEndDrag are what keep it current.
        if (CurrentContainer == null)
        {
            CurrentContainer = GetComponentInParent<ContainerHelper>();
        }

        return CurrentContainer;
    }

    /// <summary>
    /// 切换容器(从当前保存的容器切换到新的容器 . 切换后将新容器设置为当前属性)
    /// </summary>
    /// <param name="target">目标容器</param>
    private void SwitchContainer(ContainerHelper target)
    {
        if (target == null || target == CurrentContainer)
        {
            return;
        }

        // The old container removes the tile and hides its preview before the new one adds it. The
        // new container is then raised and layered as in OnBeginDrag.
        var old = CurrentContainer;
        if (old != null)
        {
            old.RemoveItem(this);
            old.HidePreview();
        }

        target.AddItem(this);
        CurrentContainer = target;
        target.BringContainerToFront();
        target.ApplyDragLayering(transform);
    }

    //初始化影子层物体
    #region 影子层
    private void BeginShadowDrag(Vector2 screenPos, Camera cam)
    {
        // Without an origin container there is no shadow, and the tile's own graphics stay visible
        // for the drag.
        if (OriginContainer == null)
        {
            return;
        }

        var shadow = OriginContainer.GetShadowInstance();
        if (shadow == null)
        {
            return;
        }

        ShadowObj = shadow;
        ShadowOwner = OriginContainer;
        ShadowRect = shadow.GetComponent<RectTransform>();

        // The shadow goes under the parent of the enclosing BaseUI so it can draw above that whole
        // window. When there is no such parent, it falls back to the origin container.
        var parentUI = GetComponentInParent<BaseUI>();
        Transform shadowRoot = parentUI != null && parentUI.transform.parent != null
            ? parentUI.transform.parent
            : OriginContainer.transform;

        ShadowObj.transform.SetParent(shadowRoot, false);
        ShadowObj.transform.SetAsLastSibling();
        ShadowObj.SetActive(true);

        // Centre anchors and pivot let UpdateShadowPosition place the shadow by its centre. The
        // shadow copies the tile's size but gets unit scale.
        ShadowRect.anchorMin = new Vector2(0.5f, 0.5f);
        ShadowRect.anchorMax = new Vector2(0.5f, 0.5f);
        ShadowRect.pivot = new Vector2(0.5f, 0.5f);
        ShadowRect.localScale = Vector3.one;
        ShadowRect.sizeDelta = SelfRect.sizeDelta;

        // Order: copy the visuals, place the shadow under the pointer, then hide the tile so only
        // the shadow is seen.
        SyncShadowVisual();
        UpdateShadowPosition(screenPos, cam);
        HideSelfGraphics();
    }

    private void UpdateShadowPosition(Vector2 screenPos, Camera cam)
    {
        if (ShadowRect == null)
        {
            return;
        }

        var parent = ShadowRect.parent as RectTransform;
        if (parent == null)
        {
            return;
        }

        // The pointer is converted into the parent's local space and then shifted by the pivot
        // offset. The offset is zero for a parent pivot of 0.5; for a parent 1000 wide with pivot
        // x 0 it is -500 on x.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPos, cam, out var local))
        {
            Vector2 pivotOffset = new Vector2((parent.pivot.x - 0.5f) * parent.rect.size.x, (parent.pivot.y - 0.5f) * parent.rect.size.y);
            ShadowRect.localPosition = local + pivotOffset;
        }
    }

    private void SyncShadowVisual()
    {
        if (ShadowObj == null)
        {
            return;
        }

        // Walks every descendant, inactive ones included, and looks up the node with the same
        // relative path in the shadow. The shadow must mirror the tile's child names, and nodes
        // without a match are skipped.
        Transform[] selfT = GetComponentsInChildren<Transform>(true);
        foreach (var t in selfT)
        {
            string relative = GetRelativePath(t);
            Transform target = string.IsNullOrEmpty(relative)
                ? ShadowObj.transform
                : ShadowObj.transform.Find(relative);

            if (target == null)
            {
                continue;
            }

            // The root's active state is left alone because the shadow object itself was just
            // activated.
            if (t != transform)
            {
                target.gameObject.SetActive(t.gameObject.activeSelf);
            }

            var selfImage = t.GetComponent<Image>();
            if (selfImage != null)
            {
                var targetImage = target.GetComponent<Image>();
                if (targetImage != null)
                {
                    targetImage.sprite = selfImage.sprite;
                    targetImage.color = selfImage.color;
                    // Only sprite, colour and text are copied, and the shadow's image and text are
                    // enabled whatever the tile's own flags are.
                    targetImage.enabled = true;
                }
            }

            var selfText = t.GetComponent<TextMeshProUGUI>();
            if (selfText != null)
            {
                var targetText = target.GetComponent<TextMeshProUGUI>();
                if (targetText != null)
                {
                    targetText.text = selfText.text;
                    targetText.enabled = true;
                }
            }
        }
    }

    private string GetRelativePath(Transform t)
    {
        // Builds a path such as State/Select by walking up to the tile. The tile itself maps to
        // the empty string, which SyncShadowVisual treats as the shadow root.
        if (t == transform)
        {
            return string.Empty;
        }

        string path = t.name;
        var cur = t.parent;
        while (cur != null && cur != transform)
        {
            path = cur.name + "/" + path;
            cur = cur.parent;
        }

        return path;
    }

    private void HideSelfGraphics()
    {
        // Graphics are disabled instead of the object being deactivated, since deactivating the
        // tile would run OnDisable and end the drag.
        GraphicSnapshot.Clear();
        Graphic[] graphics = GetComponentsInChildren<Graphic>(true);
        foreach (var g in graphics)
        {
            GraphicSnapshot.Add(new KeyValuePair<Graphic, bool>(g, g.enabled));
            g.enabled = false;
        }
    }

    private void RestoreSelfGraphics()
    {
        foreach (var pair in GraphicSnapshot)
        {
            // Graphics destroyed since the snapshot are skipped.
            if (pair.Key != null)
            {
                pair.Key.enabled = pair.Value;
            }
        }
        GraphicSnapshot.Clear();
    }

    private void EndShadowDrag()
    {
        //隐藏物体——操作上隐藏，显示上采取还原取消隐藏行为
        RestoreSelfGraphics();
        // The shadow is deactivated and put back under its owner. The fields are cleared so a
        // second call leaves it alone.
        if (ShadowObj != null)
        {
            ShadowObj.SetActive(false);
            if (ShadowOwner != null)
            {
                ShadowObj.transform.SetParent(ShadowOwner.transform, false);
            }
        }

        ShadowObj = null;
        ShadowRect = null;
        ShadowOwner = null;
    }

    #endregion
    
    private Vector2Int PointerToCell(Vector2 screenPos, Camera cam, ContainerHelper c)
    {
        // The pointer is treated as the item's centre. Half the item's pixel size is subtracted on
        // x and added on y to get the top-left corner, where rows go down as negative y. Example:
        // 64-pixel cells, a 2×2 item and the pointer at (150, -150) give a corner at (86, -86),
        // which rounds to cell (1, 1).
        Vector2 local = c.ScreenToTopLeftLocal(screenPos, cam);
        float itemPixelW = Config.Width * c.CellWidth;
        float itemPixelH = Config.Height * c.CellHeight;
        return PositionToCell(new Vector2(local.x - itemPixelW * 0.5f, local.y + itemPixelH * 0.5f));
    }

    private void RefreshPreview(Vector2 screenPos, Camera cam)
    {
        var c = GetContainer();
        if (c == null)
        {
            return;
        }

        Vector2Int topLeft = PointerToCell(screenPos, cam, c);
        // Uses the same cell math as OnEndDrag, so the preview marks the cell a drop would target.
        c.ShowPreview(Config.Width, Config.Height);
        c.UpdatePreview(topLeft.x, topLeft.y, Config.Width, Config.Height, this);
    }

    // 拖拽开始时记录原始格子坐标
    private Vector2Int GetVisualGrid()
    {
        // Until SetInfo brings new data, a pending drop outranks the stored Info.Grid.
        if (!HasPendingGrid)
        {
            return new Vector2Int(Info.Grid.X, Info.Grid.Y);
        }

        return PendingGrid;
    }

    //左上角锚点定位
    /// <summary>
    /// 根据物品绝对坐标计算相对位置并设置自身位置——预览位置显示
    /// </summary>
    private void ApplyPosition()
    {
        // A top-left anchor and pivot put cell (0,0) at the container's top-left corner, with rows
        // going down as negative y. Example: cell (3, 2) with 64-pixel cells sits at (192, -128).
        SelfRect.anchorMin = new Vector2(0f, 1f);
        SelfRect.anchorMax = new Vector2(0f, 1f);
        SelfRect.pivot = new Vector2(0f, 1f);

        var container = GetContainer();
        int cellW = container != null ? container.CellWidth : 64;
        int cellH = container != null ? container.CellHeight : 64;
        var gridPos = GetVisualGrid();
        SelfRect.anchoredPosition = new Vector2(gridPos.x * cellW, -gridPos.y * cellH);
    }

    private Vector2Int PositionToCell(Vector2 pos)
    {
        var container = GetContainer();
        int cellW = container != null ? container.CellWidth : 64;
        int cellH = container != null ? container.CellHeight : 64;
        // Rounds to the nearest cell, so a corner past half a cell snaps forward, and flips the y
        // sign to turn downward positions into row numbers. The result is not clamped to the
        // container's bounds.
        int x = Mathf.RoundToInt(pos.x / cellW);
        int y = Mathf.RoundToInt(-pos.y / cellH);
        return new Vector2Int(x, y);
    }

    #endregion
}
