/*
 * Builds a grid container UI and manages the item views placed on it. Area rectangles from config
 * become panels filled with copies of a cell template, and item views are spawned from the
 * container's item list. SetInfo, or a data-change callback whose Guid matches, restarts a
 * coroutine that waits for the item prefab, rebuilds the panels, sizes the root, then reconciles
 * item views while keeping any view being dragged. During a drag, the static registry of enabled
 * containers is used to hit-test screen points. CheckDrop and the preview methods then show
 * whether a w×h footprint fits. Each area (x, y, z, w) is inclusive: it spans columns x..z and
 * rows y..w.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Proto;
using UnityEngine;
using UnityEngine.UI;
public class ContainerHelper : MonoBehaviour
{

    /// <summary>
    /// Size of one grid cell in UI units; every position and size here is a cell coordinate
    /// multiplied by these.
    /// </summary>
    public readonly int CellWidth = 64;
    public readonly int CellHeight = 64;
    /// <summary>
    /// Panel template cloned once per area; its own cell child is also the template for generated
    /// cells.
    /// </summary>
    private GameObject SubContainerObj;
    private GameObject PreviewObj;
    private RectTransform PreviewRect;
    private Image PreviewImage;
    private RectTransform SelfRect;
    /// <summary>
    /// Each entry is an area in cells: x,y is the top-left cell and z,w the bottom-right cell, both
    /// inclusive.
    /// </summary>
    private List<Vector4> AreaList = new List<Vector4>();
    private ContainerDetail Info;
    private ContainerConfig Config;
    public bool IsItemOnlyShow = false;
    private List<GameObject> SubContainers = new List<GameObject>();
    /// <summary>
    /// Snapshot of Info.Items taken on each rebuild; LoadItems creates views from it.
    /// </summary>
    private List<ItemDetail> ItemInfos = new List<ItemDetail>();
    private GameObject ContainerItemObj;
    private GameObject ContainerItemShadowObj;
    /// <summary>
    /// Created on first request by GetShadowInstance, parented to this container and destroyed in
    /// OnDestroy.
    /// </summary>
    private GameObject ShadowInstance;
    /// <summary>
    /// The running rebuild; it is stopped before a new one starts so two rebuilds never interleave.
    /// </summary>
    private Coroutine SetInfoLive;
    /// <summary>
    /// Handed to each item view LoadItems creates, so it must be set before the rebuild that
    /// creates those views.
    /// </summary>
    private System.Action<bool, ItemDetail> MultiChangeAction;
    private GameObject ItemPrefab;
    /// <summary>
    /// Live item views; this is also the obstacle list IsAreaFree checks, kept by LoadItems,
    /// AddItem and RemoveItem.
    /// </summary>
    private List<ContainerItemHelper> Items = new List<ContainerItemHelper>();
    public bool CanDrag = true;
    /// <summary>
    /// Enabled containers in enable order; FindContainerAt scans from the end, so the most recently
    /// enabled one wins an overlap.
    /// </summary>
    public static readonly List<ContainerHelper> AllContainer = new List<ContainerHelper>();
    private void Awake()
    {
        SelfRect = GetComponent<RectTransform>();

        // The prefab needs a direct child named SubContainer, or .gameObject on the null result
        // throws; Preview is optional.
        SubContainerObj = transform.Find("SubContainer").gameObject;
        PreviewObj = transform.Find("Preview")?.gameObject;
        // Both prefabs arrive through callbacks, so these fields stay null until then; SetInfoRun
        // waits for the item prefab and GetShadowInstance returns null before the shadow arrives.
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("ui.prefab", "Assets/UI/Prefab/Common/ContainerItem.prefab", (go) =>
        {
            if (go != null)
            {
                ContainerItemObj = go;
            }
            else
            {
                Log.Error("Failed to load ContainerItem prefab.");
            }
        });
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("ui.prefab", "Assets/UI/Prefab/Common/ContainerItemShadow.prefab", (go) =>
        {
            if (go != null)
            {
                ContainerItemShadowObj = go;
            }
            else
            {
                Log.Error("Failed to load ContainerItemShadow prefab.");
            }
        });
    }
    private void OnEnable()
    {
        // The Contains guard keeps a container from being listed twice.
        if (!AllContainer.Contains(this)) AllContainer.Add(this);
        // Data changes reach this container only while it is enabled; OnDisable removes the
        // subscription.
        MgrSingleton<DataMgr>.Instance.AddContainerAction(OnContainerChange);
    }
    private void OnDisable()
    {
        if (AllContainer.Contains(this)) AllContainer.Remove(this);
        MgrSingleton<DataMgr>.Instance.RemoveContainerAction(OnContainerChange);
    }
    private void OnDestroy()
    {
        if (ShadowInstance != null)
        {
            UnityEngine.Object.Destroy(ShadowInstance);
        }
    }
    private void OnContainerChange(string guid, ContainerDetail data)
    {
        // The callback fires for every container, so it is ignored until SetInfo has assigned data
        // and then filtered by Guid.
        if (Info == null) return;
        if (Info.Guid == guid)
        {
            SetInfo(data);
        }
    }
    public void SetInfo(ContainerDetail info)
    {
        if (info == null) return;
        // Activating first runs OnEnable (registry and subscription); StartCoroutine below also
        // needs an active object.
        gameObject.SetActive(true);
        Info = info;
        // SetInfoRun reads GridArea from this config after the prefab wait.
        Config = MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(Info.ConfigId);
        // Covers the case where Awake has not run yet, for example while a parent is inactive, by
        // repeating its lookups and the item prefab load.
        if (SubContainerObj == null)
        {
            SelfRect = GetComponent<RectTransform>();

            SubContainerObj = transform.Find("SubContainer").gameObject;
            PreviewObj = transform.Find("Preview")?.gameObject;
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("ui.prefab", "Assets/UI/Prefab/Common/ContainerItem.prefab", (go) =>
            {
                if (go != null)
                {
                    ContainerItemObj = go;
                }
                else
                {
                    Log.Error("Failed to load ContainerItem prefab.");
                }
            });
        }
        if (SetInfoLive != null)
        {
            StopCoroutine(SetInfoLive);
        }
        SetInfoLive = StartCoroutine(SetInfoRun());
    }

    /// <summary> 仅用于编辑器预览（非运行时 Proto）。AreaList 的 w/h 为含首尾格坐标的闭区间。 </summary>
    public void SetFakeInfo(int width, int height, List<Vector4> AreaList)
    {
        // Repeats Awake's setup so the layout can be built on an object whose Awake never ran.
        if (SubContainerObj == null || SelfRect == null)
        {
            SelfRect = GetComponent<RectTransform>();
            SubContainerObj = transform.Find("SubContainer").gameObject;
            PreviewObj = transform.Find("Preview")?.gameObject;
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("ui.prefab", "Assets/UI/Prefab/Common/ContainerItem.prefab", (go) =>
            {
                if (go != null)
                {
                    ContainerItemObj = go;
                }
                else
                {
                    Log.Error("Failed to load ContainerItem prefab.");
                }
            });
        }
        // Stops a pending rebuild so it cannot later overwrite this layout with config areas.
        if (SetInfoLive != null)
        {
            StopCoroutine(SetInfoLive);
            SetInfoLive = null;
        }
        // The parameter shadows the field, so this.AreaList is the stored list; a null argument
        // leaves no areas.
        this.AreaList.Clear();
        if (AreaList != null)
        {
            this.AreaList.AddRange(AreaList);
        }
        for (int i = 0; i < SubContainers.Count; i++)
        {
            if (SubContainers[i] != null)
            {
                UnityEngine.Object.Destroy(SubContainers[i]);
            }
        }
        SubContainers.Clear();
        // Existing item views are destroyed and none are created, so only empty cells show.
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i] != null)
            {
                UnityEngine.Object.Destroy(Items[i].gameObject);
            }
        }
        Items.Clear();
        ItemInfos.Clear();

        Transform cellTemplateFake = FindCellTemplate();
        for (int a = 0; a < this.AreaList.Count; a++)
        {
            GameObject subcontainer = GameObject.Instantiate(SubContainerObj, SelfRect);
            subcontainer.SetActive(true);
            subcontainer.transform.localScale = Vector3.one;
            RectTransform subRect = subcontainer.GetComponent<RectTransform>();
            if (subRect != null)
            {
                subRect.anchorMin = new Vector2(0f, 1f);
                subRect.anchorMax = new Vector2(0f, 1f);
                subRect.pivot = new Vector2(0f, 1f);
                subRect.anchoredPosition = new Vector2(this.AreaList[a].x * CellWidth, -this.AreaList[a].y * CellHeight);
                // Area (1,0,3,1) gives position (64,0) and size ((3-1+1)*64, (1-0+1)*64) =
                // (192,128).
                subRect.sizeDelta = new Vector2((this.AreaList[a].z - this.AreaList[a].x + 1) * CellWidth, (this.AreaList[a].w - this.AreaList[a].y + 1) * CellHeight);
            }
            // The clone carries the template's own cell, which is removed so only the generated
            // cells remain.
            Transform templateInSub = FindCellIn(subcontainer.transform);
            if (templateInSub != null)
            {
                UnityEngine.Object.Destroy(templateInSub.gameObject);
            }

            if (cellTemplateFake != null && subRect != null)
            {
                for (int y = (int)this.AreaList[a].y; y <= (int)this.AreaList[a].w; y++)
                {
                    for (int x = (int)this.AreaList[a].x; x <= (int)this.AreaList[a].z; x++)
                    {
                        GameObject cellObj = GameObject.Instantiate(cellTemplateFake.gameObject, subRect);
                        cellObj.SetActive(true);
                        RectTransform cellRect = cellObj.GetComponent<RectTransform>();
                        cellRect.anchorMin = new Vector2(0f, 1f);
                        cellRect.anchorMax = new Vector2(0f, 1f);
                        cellRect.pivot = new Vector2(0f, 1f);
                        // Cells are placed relative to their panel: cell (2,1) in an area starting
                        // at (1,0) sits at (64,-64).
                        cellRect.anchoredPosition = new Vector2((x - this.AreaList[a].x) * CellWidth, -(y - this.AreaList[a].y) * CellHeight);
                        cellRect.sizeDelta = new Vector2(CellWidth, CellHeight);
                    }
                }
            }

            // Moving the outline last draws it above the generated cells.
            Transform outline = subcontainer.transform.Find("Outline");
            if (outline != null)
            {
                outline.SetAsLastSibling();
            }
            SubContainers.Add(subcontainer);
        }
        // Root size comes from the given width and height, not from the areas: 4×3 gives 256×192.
        SelfRect.sizeDelta = new Vector2(width * CellWidth, height * CellHeight);
    }
    public ContainerDetail GetInfo()
    {
        return Info;
    }
    IEnumerator SetInfoRun()
    {
        // The coroutine stays suspended until the item prefab callback has assigned the template.
        yield return new WaitUntil(() => ContainerItemObj != null);
        AreaList.Clear();
        // Each GridArea row supplies x, y, z, w in that order and must hold at least four values.
        for (int i = 0; i < Config.GridArea.Length; i++)
        {
            AreaList.Add(new Vector4(Config.GridArea[i][0], Config.GridArea[i][1], Config.GridArea[i][2], Config.GridArea[i][3]));
        }
        for (int i = 0; i < SubContainers.Count; i++)
        {
            if (SubContainers[i] != null)
            {
                UnityEngine.Object.Destroy(SubContainers[i]);
            }
        }
        SubContainers.Clear();

        Transform cellTemplate = FindCellTemplate();

        int maxX = 0, maxY = 0; // 记录最大坐标，用以设定尺寸
        for (int a = 0; a < AreaList.Count; a++)
        {
            GameObject SubContainer = GameObject.Instantiate(SubContainerObj, SelfRect);
            SubContainer.SetActive(true);
            SubContainer.transform.localScale = Vector3.one;
            RectTransform subRect = SubContainer.GetComponent<RectTransform>();
            if (subRect != null)
            {
                subRect.anchorMin = new Vector2(0f, 1f);
                subRect.anchorMax = new Vector2(0f, 1f);
                subRect.pivot = new Vector2(0f, 1f);
                subRect.anchoredPosition = new Vector2(AreaList[a].x * CellWidth, -AreaList[a].y * CellHeight);
                subRect.sizeDelta = new Vector2((AreaList[a].z - AreaList[a].x + 1) * CellWidth, (AreaList[a].w - AreaList[a].y + 1) * CellHeight);
            }

            // The clone's own cell is removed so that only the generated cells remain.
            Transform templateInSub = FindCellIn(SubContainer.transform);
            if (templateInSub != null)
            {
                UnityEngine.Object.Destroy(templateInSub.gameObject);
            }

            if (cellTemplate != null && subRect != null)
            {
                for (int y = (int)AreaList[a].y; y <= (int)AreaList[a].w; y++)
                {
                    for (int x = (int)AreaList[a].x; x <= (int)AreaList[a].z; x++)
                    {
                        GameObject cellObj = GameObject.Instantiate(cellTemplate.gameObject, subRect);
                        cellObj.SetActive(true);
                        RectTransform cellRect = cellObj.GetComponent<RectTransform>();
                        cellRect.anchorMin = new Vector2(0f, 1f);
                        cellRect.anchorMax = new Vector2(0f, 1f);
                        cellRect.pivot = new Vector2(0f, 1f);
                        cellRect.anchoredPosition = new Vector2((x - AreaList[a].x) * CellWidth, -(y - AreaList[a].y) * CellHeight);
                        cellRect.sizeDelta = new Vector2(CellWidth, CellHeight);
                    }
                }
            }

            // The outline goes last so it draws above the cells.
            Transform outline = SubContainer.transform.Find("Outline");
            if (outline != null)
            {
                outline.SetAsLastSibling();
            }
            SubContainers.Add(SubContainer);
            // maxX and maxY track the largest inclusive indices: areas ending at z=3 and z=5 give
            // maxX 5 and width (5+1)*64 = 384.
            if (AreaList[a].z > maxX) maxX = (int)AreaList[a].z;
            if (AreaList[a].w > maxY) maxY = (int)AreaList[a].w;
        }
        // With no areas the root keeps its previous size.
        if (SelfRect != null && SubContainers.Count > 0)
        {
            // 给容器原点本身设置大小，防止外层Layout把容器变为0
            SelfRect.sizeDelta = new Vector2((maxX + 1) * CellWidth, (maxY + 1) * CellHeight);
        }
        ItemInfos.Clear();
        if (Info.Items != null)
        {
            ItemInfos.AddRange(Info.Items);
        }
        // Items are loaded only after the panels exist, so item views are created after the panels
        // as siblings under the root and draw above them.
        LoadItems();
    }

    // 计算当前容器的最大格子数（用以判断空间尺寸超界）
    public Vector2Int GetGridSize()
    {
        // Measures from cell 0, not from the smallest area origin; an empty AreaList gives (1,1).
        int maxX = 0, maxY = 0;
        for (int a = 0; a < AreaList.Count; a++)
        {
            if (AreaList[a].z > maxX) maxX = (int)AreaList[a].z;
            if (AreaList[a].w > maxY) maxY = (int)AreaList[a].w;
        }
        return new Vector2Int(maxX + 1, maxY + 1);
    }
    public RectTransform SelfRectTransform
    {
        get
        {
            // Fetched on demand so the static FindContainerAt works even before Awake has run.
            if (SelfRect == null) SelfRect = GetComponent<RectTransform>();
            return SelfRect;
        }
    }
    /// <summary> 屏幕坐标 → 本容器内"以左上角为原点"的局部坐标（向下为负）。 </summary>
    public Vector2 ScreenToTopLeftLocal(Vector2 screenPos, Camera cam)
    {
        // Example: pivot (0.5,0.5), size 256×128 and a point at the centre (p = 0,0) give
        // (128,-64), so x grows rightward and y grows more negative downward.
        RectTransform r = SelfRectTransform;
        Vector2 p;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(r, screenPos, cam, out p);
        Vector2 size = r.rect.size;
        Vector2 pv = r.pivot;
        // p 相对于自身节点锚点，左上角局部 x = p.x + pivot.x*size.x，y = p.y - (1-pivot.y)*size.y
        return new Vector2(p.x + pv.x * size.x, p.y - (1f - pv.y) * size.y);
    }
    /// <summary> 以当前光标为基准，穿透所有容器找出"所屏幕点落入"的那个容器（栈顶到栈底）。 </summary>
    public static ContainerHelper FindContainerAt(Vector2 screenPos, Camera cam)
    {
        // Tests only each root rect, so a point in a gap between areas still returns that
        // container; null entries are skipped.
        for (int i = AllContainer.Count - 1; i >= 0; i--)
        {
            ContainerHelper c = AllContainer[i];
            if (c == null) continue;
            RectTransform rt = c.SelfRectTransform;
            if (rt == null) continue;
            if (RectTransformUtility.RectangleContainsScreenPoint(rt, screenPos, cam))
            {
                return c;
            }
        }
        return null;
    }

    public List<ContainerItemHelper> GetItems()
    {
        return Items;
    }

    public void SetMultiChangeAction(System.Action<bool, ItemDetail> action)
    {
        MultiChangeAction = action;
    }

    // 容器内部的 Item 管理
    public void AddItem(ContainerItemHelper item)
    {
        // Duplicates and nulls are ignored, so adding a view twice leaves one entry.
        if (item != null && !Items.Contains(item)) Items.Add(item);
    }
    public void RemoveItem(ContainerItemHelper item)
    {
        // Removing a view no longer makes it an obstacle in IsAreaFree.
        if (item != null) Items.Remove(item);
    }
    public GameObject GetShadowInstance()
    {
        // Created only once the shadow prefab has loaded; it starts hidden.
        if (ShadowInstance == null && ContainerItemShadowObj != null)
        {
            ShadowInstance = GameObject.Instantiate(ContainerItemShadowObj, SelfRect);
            ShadowInstance.SetActive(false);
        }
        return ShadowInstance;
    }
    public bool IsAreaFree(int x, int y, int w, int h, ContainerItemHelper exclude)
    {
        // Footprints come from each item's config width and height and its data's grid cell, not
        // from the view's rect; views lacking data or config are skipped.
        for (int i = 0; i < Items.Count; i++)
        {
            ContainerItemHelper item = Items[i];
            if (item == null) continue;
            if (item == exclude) continue; // 拖拽中的物品不单独视为障碍
            ItemDetail info = item.GetInfo();
            if (info == null) continue;
            ItemConfig cfg = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(info.ItemId);
            if (cfg == null) continue;
            int iw = cfg.Width;
            int ih = cfg.Height;
            // 轴对齐重叠检测
            if (x < info.Grid.X + iw && x + w > info.Grid.X && y < info.Grid.Y + ih && y + h > info.Grid.Y)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary> 给定格子矩形 (x,y,w,h)，判断是否可放置，并区分具体是超界 / 格子不足 / 合法。 </summary>
    public DropValidity CheckDrop(int x, int y, int w, int h, ContainerItemHelper exclude)
    {
        // Checks run in order: bounding range first, then containment in one area, then
        // collisions.
        Vector2Int gridSize = GetGridSize();
        if (x < 0 || y < 0 || x + w > gridSize.x || y + h > gridSize.y)
        {
            return DropValidity.OutOfRange;
        }
        bool Contained = false;
        for (int a = 0; a < AreaList.Count; a++)
        {
            // The footprint must fit inside a single area; with areas (0,0,3,3) and (5,0,6,1), a
            // 1×1 at (4,0) is in range but in no area and returns Invalid, and a footprint
            // spanning two touching areas fails too.
            if (x >= AreaList[a].x && y >= AreaList[a].y && x + w - 1 <= AreaList[a].z && y + h - 1 <= AreaList[a].w)
            {
                Contained = true;
                break;
            }
        }
        if (!Contained)
        {
            return DropValidity.Invalid;
        }
        if (!IsAreaFree(x, y, w, h, exclude))
        {
            return DropValidity.Invalid;
        }
        return DropValidity.Valid;
    }
    // 确保预览节点的 RectTransform 和 Image 缓存已就绪（预览节点可能在本次赋值前才被激活）
    private void EnsurePreviewRefs()
    {
        // The preview node is optional; without it the preview methods do nothing.
        if (PreviewObj == null) return;
        if (PreviewRect == null) PreviewRect = PreviewObj.GetComponent<RectTransform>();
        if (PreviewImage == null) PreviewImage = PreviewObj.GetComponent<Image>();
    }
    /// <summary> 激活方框预览，并在拖拽开始时按将要占用的格数设定预览大小。 </summary>
    public void ShowPreview(int w, int h)
    {
        // Sets only the size; UpdatePreview places it using the same top-left anchors.
        if (PreviewObj == null) return;
        EnsurePreviewRefs();
        PreviewObj.SetActive(true);
        if (PreviewRect != null)
        {
            PreviewRect.anchorMin = new Vector2(0f, 1f);
            PreviewRect.anchorMax = new Vector2(0f, 1f);
            PreviewRect.pivot = new Vector2(0f, 1f);
            PreviewRect.sizeDelta = new Vector2(w * CellWidth, h * CellHeight);
        }
    }
    /// <summary> 拖拽过程中实时更新当前落点容器的预览位置与有效性颜色。exclude 是被拖物品（防自碰撞）。 </summary>
    public void UpdatePreview(int x, int y, int w, int h, ContainerItemHelper exclude)
    {
        // Only acts after ShowPreview has activated the node.
        if (PreviewObj == null || !PreviewObj.activeSelf) return;
        EnsurePreviewRefs();
        if (PreviewRect != null)
        {
            // Cell (2,1) maps to anchored position (128,-64).
            PreviewRect.anchoredPosition = new Vector2(x * CellWidth, -y * CellHeight);
        }
        if (PreviewImage == null) return;
        // Valid and Invalid each get their own tint; OutOfRange and any other value make the
        // preview transparent.
        DropValidity v = CheckDrop(x, y, w, h, exclude);
        switch (v)
        {
            case DropValidity.Valid:
                {
                    PreviewImage.color = ColorUtility.StringToColor("315326", 0.9f);
                    break;
                }
            case DropValidity.Invalid:
                {
                    PreviewImage.color = ColorUtility.StringToColor("602232", 0.9f);
                    break;
                }
            default:
                {
                    PreviewImage.color = Color.clear;
                    break;
                }
        }
    }

    /// <summary> 隐藏方框预览。 </summary>
    public void HidePreview()
    {
        if (PreviewObj != null) PreviewObj.SetActive(false);
    }

    // 拖拽层级：拖拽中的物品渲染在预览框之上，预览框在容器层级内尽量靠后
    public void ApplyDragLayering(Transform draggedItem)
    {
        if (PreviewObj != null) PreviewObj.transform.SetAsLastSibling();       // 预览框在容器内靠后
        if (draggedItem != null) draggedItem.SetAsLastSibling();               // 被拖拽的在预览框之上
    }
    /// <summary> 仅拖拽容器类物品时调用：按页面视角提升容器 UI 层级。 </summary>
    public void BringContainerToFront()
    {
        // Without a BaseUI ancestor, only this container moves to the end of its siblings.
        Transform root = FindBaseUIRoot(transform);
        if (root == null)
        {
            if (transform.parent != null)
                transform.SetSiblingIndex(transform.parent.childCount - 1);
            return;
        }

        ContainerHelper[] myContainers = root.GetComponentsInChildren<ContainerHelper>(true);
        Transform dragUnit = null;
        for (int i = 0; i < myContainers.Length; i++)
        {
            if (myContainers[i] == this)
            {
                dragUnit = GetDragOrderUnit(myContainers[i].transform);
                break;
            }
        }
        if (dragUnit == null) dragUnit = GetDragOrderUnit(transform);

        // Being the last sibling draws the unit above its siblings.
        if (dragUnit.parent != null)
            dragUnit.SetSiblingIndex(dragUnit.parent.childCount - 1);
    }

    /// <summary> 向上找到挂有 BaseUI 的节点，作为当前页面的根。 </summary>
    private Transform FindBaseUIRoot(Transform start)
    {
        // Starts at the given node itself, so a BaseUI on that node makes it the root.
        for (Transform t = start; t != null; t = t.parent)
        {
            if (t.GetComponent<BaseUI>() != null)
                return t;
        }
        return null;
    }

    /// <summary> 若父节点下只有本容器这一个 ContainerHelper，则以父节点作为层级调整单位，否则用容器自身。 </summary>
    private Transform GetDragOrderUnit(Transform containerT)
    {
        // The count includes the container itself and inactive ones; a parent holding exactly one
        // container is moved whole, carrying its other children with it.
        Transform current = containerT.parent;
        if (current == null) return containerT;
        if (current.GetComponentsInChildren<ContainerHelper>(true).Length != 1)
            return containerT;
        return current;
    }

    private void LoadItems()
    {
        // Views being dragged are kept so an in-progress drag is not destroyed by a data refresh.
        List<ContainerItemHelper> itemIndex = new List<ContainerItemHelper>();
        // 遍历所有现存的 Item，留正在拖拽中的，销毁其余的
        for (int i = 0; i < Items.Count; i++)
        {
            if (Items[i] != null)
            {
                if (Items[i].GetIsDragging())
                    itemIndex.Add(Items[i]);
                else
                    UnityEngine.Object.Destroy(Items[i].gameObject);
            }
        }
        Items.Clear();
        Items.AddRange(itemIndex);

        GameObject itemTemplate = ContainerItemObj;
        // With no template, only the kept dragged views remain.
        if (itemTemplate == null) return;

        // 根据数据源创建新 Item（跳过仍在拖拽的）
        for (int i = 0; i < ItemInfos.Count; i++)
        {
            bool Found = false;
            for (int a = 0; a < itemIndex.Count; a++)
            {
                ItemDetail info = itemIndex[a].GetInfo();
                // Matching is by Guid, so a dragged item gets no second view.
                if (info != null && info.Guid == ItemInfos[i].Guid)
                {
                    Found = true;
                    break;
                }
            }
            if (!Found)
            {
                GameObject go = GameObject.Instantiate(itemTemplate, SelfRect);
                go.name = "Item_" + ItemInfos[i].ItemId;
                go.SetActive(true);
                var helper = go.GetComponent<ContainerItemHelper>();
                // A clone without ContainerItemHelper is discarded and that item gets no view.
                if (helper == null)
                {
                    Destroy(go);
                    continue;
                }
                // IsItemOnlyShow is read at creation, so changing it later affects only views
                // created afterward.
                helper.SetInfo(ItemInfos[i], IsItemOnlyShow);
                helper.SetMultiChangeAction(MultiChangeAction);
                Items.Add(helper);
            }
        }
    }
    // 子容器复用的"格子"：优先取名为 "Cell" 的格子，兼容按 Tag 查找
    private Transform FindCellTemplate()
    {
        // Cells come from the panel template, so both rebuild paths share one cell source.
        return FindCellIn(SubContainerObj != null ? SubContainerObj.transform : null);
    }
    private Transform FindCellIn(Transform parent)
    {
        if (parent == null) return null;
        // A direct child named Cell wins; otherwise the first direct child tagged ContainerCell is
        // used.
        Transform t = parent.Find("Cell");
        if (t != null) return t;
        foreach (Transform child in parent)
        {
            if (child.CompareTag("ContainerCell")) return child;
        }
        return null;
    }
}
