/*
 * Wraps an XCharts line chart built at runtime under this object. Awake creates the chart child
 * and hides the panel through a CanvasGroup. Init sizes the chart, applies a custom theme, and
 * sets up the title, axes, legend and background. SetInfo clears old data, adds the X categories
 * and one series per line, then shows the panel. SetInfo uses the names and colours stored by
 * Init, or the two defaults if Init has not run.
 */
using UnityEngine;
using XCharts.Runtime;
using System.Collections.Generic;

/// <summary>
/// Line 画线辅助类
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class LineChartHelper : MonoBehaviour
{
    private RectTransform RectTrans;
    /// <summary>
    /// 直接控制显隐
    /// </summary>
    private CanvasGroup Canvas;

    /// <summary>
    /// 折线图
    /// </summary>
    private LineChart Chart;
    /// <summary>
    /// 标题
    /// </summary>
    private Title ChartTitle;
    /// <summary>
    /// X轴
    /// </summary>
    private XAxis X_Axis;
    /// <summary>
    /// Y轴
    /// </summary>
    private YAxis Y_Axis;
    /// <summary>
    /// 工具提示
    /// </summary>
    private Tooltip ChartTooltip;
    /// <summary>
    /// 图例
    /// </summary>
    private Legend ChartLegend;
    /// <summary>
    /// 背景
    /// </summary>
    private Background ChartBackground;

    /// <summary>
    /// 线条名称
    /// </summary>
    private List<string> SerieName = new List<string>
    {
        "最高成交价",
        "最低成交价",
    };
    /// <summary>
    /// 线条颜色
    /// </summary>
    private List<Color> SerieColor = new List<Color>
    {
        Color.green,
        Color.red,
    };

    /// <summary>
    /// 字体
    /// </summary>
    private Font NormalFont;

    private void Awake()
    {
        RectTrans = GetComponent<RectTransform>();
        // The panel starts fully transparent either way, so nothing shows until SetInfo sets alpha
        // to 1. A newly added group also keeps input and raycasts on.
        if (GetComponent<CanvasGroup>() != null)
        {
            Canvas = GetComponent<CanvasGroup>();
            Canvas.alpha = 0;
        }
        else
        {
            Canvas = gameObject.AddComponent<CanvasGroup>();
            Canvas.alpha = 0;
            Canvas.interactable = true;
            Canvas.blocksRaycasts = true;
            Canvas.ignoreParentGroups = false;
        }


        GameObject chartParent = new GameObject("LineChart", typeof(RectTransform));
        chartParent.transform.SetParent(transform, false);

        chartParent.transform.localPosition = Vector3.zero;
        // The chart child copies this rect's size at Awake; Init later resizes it to this size
        // minus the padding.
        chartParent.GetComponent<RectTransform>().sizeDelta = RectTrans.sizeDelta;

        Chart = chartParent.AddComponent<LineChart>();
        Chart.Init(true);

        ChartTitle = Chart.EnsureChartComponent<Title>();

        // Loaded once from Resources and applied to both axis labels in Init.
        NormalFont = Resources.Load<Font>("Font/AlibabaPuHuiTi-3-65-Medium");
    }

    public void Init(int padding, string title, List<string> serieName, List<Color> serieCol)
    {
        // Names and colours are paired by index, so unequal counts abort the whole setup.
        if (serieName.Count != serieCol.Count)
        {
            Log.Error("线条名称和线条颜色长度不一致,初始化失败");
            return;
        }

        // The padding is taken off width and height in full. Example: a 400×300 rect with padding
        // 20 gives a 380×280 chart.
        Chart.SetSize(RectTrans.sizeDelta.x - padding, RectTrans.sizeDelta.y - padding);
        Theme theme = XCThemeMgr.LoadTheme(ThemeType.Custom);
        Chart.UpdateTheme(theme);

        if (string.IsNullOrEmpty(title))
        {
            ChartTitle.show = false;
        }
        else
        {
            ChartTitle.show = true;
            ChartTitle.text = title;
        }

        SerieName.Clear();
        SerieName.AddRange(serieName);
        // Names are copied into the existing list, while colours keep the caller's list object.
        SerieColor = serieCol;


        X_Axis = Chart.EnsureChartComponent<XAxis>();
        X_Axis.axisLabel.textStyle.font = NormalFont;
        X_Axis.axisLabel.textStyle.fontSize = 14;
        X_Axis.splitNumber = 10;
        X_Axis.boundaryGap = true;
        X_Axis.type = Axis.AxisType.Category;

        Y_Axis = Chart.EnsureChartComponent<YAxis>();
        Y_Axis.axisLabel.textStyle.font = NormalFont;
        Y_Axis.axisLabel.textStyle.fontSize = 14;
        Y_Axis.axisLabel.textStyle.rotate = -30;
        Y_Axis.type = Axis.AxisType.Value;
        // A value axis with automatic min and max fits the Y range to the data added in SetInfo.
        Y_Axis.minMaxType = Axis.AxisMinMaxType.MinMaxAuto;

        ChartLegend = Chart.EnsureChartComponent<Legend>();
        ChartLegend.show = false;

        ChartTooltip = Chart.EnsureChartComponent<Tooltip>();
        ChartLegend.show = false;

        ChartBackground = Chart.EnsureChartComponent<Background>();
        ChartBackground.imageColor = Color.clear;
        ChartBackground.autoColor = false;
    }
    public void SetInfo(List<List<int>> lines, List<string> xName)
    {
        // Old data is removed before the count check, so a rejected call leaves the chart empty.
        Chart.RemoveData();
        // Each line needs a stored name and colour, so more lines than names is rejected; fewer
        // lines are accepted.
        if (lines.Count > SerieName.Count)
        {
            Log.Error("传入线条数量超出初始化的名称颜色数量，生成线条失败");
            return;
        }

        for (int i = 0; i < xName.Count; i++)
        {
            Chart.AddXAxisData(xName[i]);
        }

        // Series i takes SerieName[i] and SerieColor[i], and its values are added in order by
        // series index, so the j-th value lines up with the j-th X category. Example: two lines of
        // five values with five names draw two five-point lines.
        for (int i = 0; i < lines.Count; i++)
        {
            var line = Chart.AddSerie<Line>("line" + i);
            line.serieName = SerieName[i];
            line.symbol.type = SymbolType.Diamond;
            line.symbol.color = SerieColor[i];
            for (int j = 0; j < lines[i].Count; j++)
            {
                Chart.AddData(i, lines[i][j]);
            }
        }

        // Refreshes once all data is in, then reveals the panel that has been hidden since Awake.
        Chart.RefreshChart();
        Canvas.alpha = 1;
    }
}
