/*
 * Shows a long list as a vertical grid while keeping only about one screen of item objects alive.
 * RefreshData copies the data and any optional per-item arguments, and sizes Content from the row
 * count. It then returns the shown items to ItemPool, takes VisibleItemCount items back out and
 * lays them out from CurrentStartIndex. On each scroll event, OnScroll turns Content's vertical
 * offset into a new start index. UpdateAllItems then moves the same item objects to the new data
 * slots and pushes data into them through SetData.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/*
    循环滚动列表 Helper 【通用版】
    支持：纵向 滚动
    依赖：
    1.ScrollRect
    2.Content
    3.Item预制体挂载 LoopItemHelper 基类
*/
public class LoopScrollHelper : MonoBehaviour
{
    [Header("=== 基础配置 ===")]
    public ScrollRect Scroll;            // 滚动组件
    public RectTransform Content;        // 内容容器
    public LoopItemHelper ItemObj;       // 列表项预制体

    [Header("网格配置")]
    public int ColumnCount = 6;          // 每行个数
    public Vector2 CellSize = new(100, 100);  // item固定宽高
    public Vector2 Spacing = new(10, 10);     // 间距
    [Tooltip("四向边距: Left/Top/Right/Bottom")]
    public Vector4 Padding = new(0, 0, 0, 0);

    [Header("=== 自动检测 ===")]
    public float ViewportHeight;         // 可视区大小
    int VisibleItemCount;    // 可视数量
    int TotalDataCount;      // 总数据
    float ContentTotalHeight;// Content总大小
    int CurrentStartIndex;   // 当前滚动位置

    List<object> DataList = new();                    // 数据列表
    List<object[]> ParamList = new();                 // 透传参数组
    Queue<LoopItemHelper> ItemPool = new();           // 对象池
    List<LoopItemHelper> ShowItems = new();           // 显示中节点

    #region 初始化
    void Awake()
    {
        // Scroll is used here, before InitUI's GetComponent fallback has a chance to run, so it
        // must already be assigned when Awake runs.
        Scroll.onValueChanged.AddListener(OnScroll);
    }

    void OnDestroy()
    {
        Scroll.onValueChanged.RemoveListener(OnScroll);
    }

    /// <summary>
    /// 自动初始化UI
    /// </summary>
    void InitUI()
    {
        if (Scroll == null)
        {
            Scroll = GetComponent<ScrollRect>();
        }
        // The viewport is measured only while no positive height is set, so a value entered in the
        // inspector wins and later refreshes do not measure again.
        if (ViewportHeight <= 0 && Scroll.viewport != null)
        {
            ViewportHeight = Scroll.viewport.rect.height;
        }

        // Content默认方向：左上
        Content.anchorMin = new Vector2(0, 1);
        // Content stretches across the top with a top-left pivot, so anchoredPosition.y grows from
        // 0 as the list scrolls down, and items sit at negative y below the top edge.
        Content.anchorMax = new Vector2(1, 1);
        Content.pivot = new Vector2(0, 1);
    }
    #endregion

    #region 数据刷新（核心）
    /// <summary>
    /// 刷新列表数据
    /// </summary>
    /// <param name="data">主数据列表</param>
    /// <param name="paramList">每个item独立参数</param>
    public void RefreshData<T>(List<T> data, List<object[]> paramList = null)
    {
        // 初始化UI默认参数
        InitUI();

        DataList.Clear();
        ParamList.Clear();

        // ==========================================
        // 情况1：调用方传了透传参数
        // ==========================================
        if (paramList != null)
        {
            // 严格校验：数量必须一致
            if (data.Count != paramList.Count)
            {
                // On a count mismatch both lists are already cleared, but the sizes and items are
                // left untouched.
                Debug.LogError("参数长度不匹配");
                return;
            }
            // 复制主数据
            foreach (var d in data)
            {
                DataList.Add(d);
            }
            // 复制透传参数
            ParamList.AddRange(paramList);
        }
        // ==========================================
        // 情况2：没传参数 → 只给主数据
        // ==========================================
        else
        {
            foreach (var d in data)
            {
                DataList.Add(d);
            }
        }

        TotalDataCount = DataList.Count;

        // 计算列表总高度、自动计算可见展示数量
        CalcVisibleCount();

        // 重置滚动状态
        ResetScroll();

        // 创建可视列表Item
        CreateShowItems();
    }

    /// <summary>
    /// 计算可视数量
    /// </summary>
    void CalcVisibleCount()
    {
        float itemHeight = CellSize.y + Spacing.y;
        int totalRow = Mathf.CeilToInt(TotalDataCount * 1f / ColumnCount);

        // Example: CellSize.y 100 and Spacing.y 10 give a row pitch of 110. With 25 items at 6 per
        // row there are 5 rows, so the height is 5*110-10 = 540 plus top and bottom padding. The
        // last row has no trailing spacing.
        ContentTotalHeight = totalRow * itemHeight - Spacing.y + Padding.y + Padding.w;
        Content.sizeDelta = new Vector2(Content.sizeDelta.x, ContentTotalHeight);
        // Two extra rows cover rows cut off at both edges. A 300-high viewport gives
        // ceil(300/110)+2 = 5 rows, or 30 items, which is cut to 25 when only 25 entries exist.
        int rowCount = Mathf.CeilToInt(ViewportHeight / itemHeight) + 2;
        VisibleItemCount = rowCount * ColumnCount;
        VisibleItemCount = Mathf.Min(VisibleItemCount, TotalDataCount);
    }

    /// <summary>
    /// 重置滚动条
    /// </summary>
    void ResetScroll()
    {
        CurrentStartIndex = 0;
        Content.anchoredPosition = Vector2.zero;
        // 回收所有旧Item
        foreach (var item in ShowItems)
        {
            item.gameObject.SetActive(false);
            // Recycled items go back to the pool inactive, and CreateShowItems dequeues them again
            // before it creates any new instance.
            ItemPool.Enqueue(item);
        }
        ShowItems.Clear();
    }
    #endregion

    #region 生成+滚动复用
    void CreateShowItems()
    {
        for (int i = 0; i < VisibleItemCount; i++)
        {
            LoopItemHelper item = GetItemFromPool();
            ShowItems.Add(item);
        }

        UpdateAllItems();
    }

    void OnScroll(Vector2 v)
    {
        if (TotalDataCount <= VisibleItemCount)
        {
            return;
        }

        float itemHeight = CellSize.y + Spacing.y;
        // Example: an offset of 250 with a pitch of 110 is row 2, so with 6 columns the first
        // shown entry is 12. The clamp keeps the window full, so with 100 entries and 30 items the
        // start index is at most 70.
        int newIndex = Mathf.FloorToInt(Mathf.Abs(Content.anchoredPosition.y) / itemHeight) * ColumnCount;
        int maxIndex = Mathf.Max(0, TotalDataCount - VisibleItemCount);
        newIndex = Mathf.Clamp(newIndex, 0, maxIndex);
        // Items are only rebound when the start index changes, not on every scroll event.
        if (newIndex == CurrentStartIndex)
        {
            return;
        }

        CurrentStartIndex = newIndex;
        UpdateAllItems();
    }
    #endregion

    #region 固定位置刷新
    void UpdateAllItems()
    {
        int cellCount = ShowItems.Count;
        for (int i = 0; i < cellCount; i++)
        {
            int dataIndex = CurrentStartIndex + i;
            LoopItemHelper item = ShowItems[i];

            if (dataIndex >= TotalDataCount)
            {
                item.gameObject.SetActive(false);
                continue;
            }
            item.gameObject.SetActive(true);

            SetItemPosition(item, dataIndex);
            UpdateItemData(item, dataIndex);
        }
    }

    void SetItemPosition(LoopItemHelper item, int index)
    {
        RectTransform rect = item.GetComponent<RectTransform>();
        rect.anchorMin = new Vector2(0, 1);
        rect.anchorMax = new Vector2(0, 1);
        rect.pivot = new Vector2(0, 1);

        rect.sizeDelta = CellSize;

        // Example: index 8 with 6 columns is row 1, column 2; with 100x100 cells, spacing of 10
        // and no padding it is placed at (220, -110).
        int row = index / ColumnCount;
        int col = index % ColumnCount;

        // 应用左+上
        float posX = Padding.x + col * (CellSize.x + Spacing.x);
        float posY = -Padding.y - row * (CellSize.y + Spacing.y);

        rect.anchoredPosition = new Vector2(posX, posY);
    }

    /// <summary>
    /// SetData is closed over each entry's runtime type from GetType rather than the list's T, and
    /// invoking it by reflection reaches the subclass override. Arguments come from ParamList at
    /// the same index, and RefreshData keeps both lists the same length whenever ParamList has
    /// entries.
    /// </summary>
    void UpdateItemData(LoopItemHelper item, int index)
    {
        var data = DataList[index];
        // A null entry is skipped, so that item keeps whatever it displayed before.
        if (data == null)
        {
            return;
        }

        // 动态获取 SetData<T> 泛型方法
        MethodInfo method = typeof(LoopItemHelper)
            .GetMethod("SetData")
            .MakeGenericMethod(data.GetType());

        // 取出该数据对应的透传参数 没有参数则传空数组
        object[] paramsArr = ParamList.Count > 0 ? ParamList[index] : new object[] { };

        // 反射调用子类重写的 SetData，传入数据 + 参数
        method.Invoke(item, new object[] { data, paramsArr });
    }
    #endregion

    #region 对象池
    LoopItemHelper GetItemFromPool()
    {
        if (ItemPool.Count > 0)
        {
            LoopItemHelper item = ItemPool.Dequeue();
            item.gameObject.SetActive(true);
            return item;
        }

        LoopItemHelper newItem = Instantiate(ItemObj, Content);
        newItem.gameObject.SetActive(true);
        return newItem;
    }
    #endregion

    // 对外暴露：强制清空，可手动调用
    public void Clear()
    {
        // 清空数据
        DataList.Clear();
        ParamList.Clear();
        TotalDataCount = 0;

        // 回收所有显示中的Item
        foreach (var item in ShowItems)
        {
            item.gameObject.SetActive(false);
            ItemPool.Enqueue(item);
        }
        ShowItems.Clear();

        // 重置滚动区域大小
        Content.sizeDelta = new Vector2(Content.sizeDelta.x, 0);
        // Clear returns items to the pool as ResetScroll does, and also collapses Content's height
        // to zero.
        Content.anchoredPosition = Vector2.zero;

        // 重置滚动索引
        CurrentStartIndex = 0;
    }
}
