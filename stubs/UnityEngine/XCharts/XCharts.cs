// Stand-in for XCharts (XCharts.Runtime): LineChart keeps its components, x-axis labels and series data; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace XCharts.Runtime
{
    public enum ThemeType { Default, Light, Dark, Custom }
    public enum SymbolType { Diamond = 8 }

    public class Theme { }

    public static class XCThemeMgr
    {
        /// <summary>
        /// Returns a new empty Theme whatever type is asked for, whereas XCharts loads that theme's
        /// settings.
        /// </summary>
        public static Theme LoadTheme(ThemeType type) => new Theme();
    }

    public abstract class MainComponent
    {
        public bool show { get; set; } = true;
    }

    public class Title : MainComponent
    {
        public string text { get; set; }
    }

    public class Legend : MainComponent { }
    public class Tooltip : MainComponent { }

    public class Background : MainComponent
    {
        public Color imageColor { get; set; }
        public bool autoColor { get; set; } = true;
    }

    public class TextStyle
    {
        public Font font { get; set; }
        public int fontSize { get; set; }
        public float rotate { get; set; }
    }

    public class AxisLabel
    {
        public TextStyle textStyle { get; } = new TextStyle();
    }

    public class Axis : MainComponent
    {
        public enum AxisType { Value, Category, Log, Time }
        public enum AxisMinMaxType { Default, MinMax, Custom, MinMaxAuto }

        public AxisType type { get; set; }
        public AxisMinMaxType minMaxType { get; set; }
        public int splitNumber { get; set; }
        public bool boundaryGap { get; set; }
        public AxisLabel axisLabel { get; } = new AxisLabel();
        /// The category labels, in order.
        public List<string> data { get; } = new List<string>();
    }

    public class XAxis : Axis { }
    public class YAxis : Axis { }

    public class SymbolStyle
    {
        public SymbolType type { get; set; }
        public Color color { get; set; }
    }

    public class SerieData
    {
        /// [index, value] as XCharts stores a point of a series.
        public List<double> data { get; } = new List<double>();
    }

    public class Serie
    {
        public string serieName { get; set; }
        public SymbolStyle symbol { get; } = new SymbolStyle();
        public List<SerieData> data { get; } = new List<SerieData>();
    }

    public class Line : Serie { }

    public class BaseChart : MaskableGraphic
    {
        private readonly List<MainComponent> components = new List<MainComponent>();

        public List<Serie> series { get; } = new List<Serie>();

        /// <summary>
        /// Init, SetSize, UpdateTheme and RefreshChart have empty bodies in this stub, so size,
        /// theme and drawing never change, whereas in XCharts these calls act on the chart.
        /// </summary>
        public void Init(bool defaultChart = true) { }

        public T EnsureChartComponent<T>() where T : MainComponent, new()
        {
            foreach (MainComponent c in components)
                if (c is T t) return t;
            T added = new T();
            components.Add(added);
            return added;
        }

        public void SetSize(float width, float height) { }

        public void UpdateTheme(Theme theme) { }

        /// Removes every series and the axes' category labels.
        public void RemoveData()
        {
            series.Clear();
            foreach (MainComponent c in components)
                if (c is Axis a) a.data.Clear();
        }

        public void AddXAxisData(string category) => EnsureChartComponent<XAxis>().data.Add(category);

        public T AddSerie<T>(string serieName = null) where T : Serie, new()
        {
            T serie = new T();
            serie.serieName = serieName;
            series.Add(serie);
            return serie;
        }

        public SerieData AddData(int serieIndex, double data)
        {
            if (serieIndex < 0 || serieIndex >= series.Count) return null;
            SerieData d = new SerieData();
            d.data.Add(series[serieIndex].data.Count);
            d.data.Add(data);
            series[serieIndex].data.Add(d);
            return d;
        }

        public void RefreshChart() { }
    }

    public class LineChart : BaseChart { }
}
