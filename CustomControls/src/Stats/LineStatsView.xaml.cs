/*
 * Draws a line chart onto chartCanvas from a StatsViewModel whose displaying items are all line
 * items. InitData collects the distinct keys of all lines into one shared horizontal axis and
 * fixes a vertical range that includes zero. It then adds the axes and their labels, a legend
 * along the top band, and for each line a polyline with one dot per point. AddText creates and
 * places every label, so all text has one size and trimming. Loading and unloading are only passed
 * on to the base view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CustomControls.Common;

namespace CustomControls.Stats
{
    /// <summary>
    /// 折线图：每个LineItemVM一条折线，横轴为各数据的键（按首次出现的顺序），纵轴为数值
    /// </summary>
    public partial class LineStatsView : CommonBaseView
    {
        /// <summary>
        /// Margins around the plot area: the left band holds the max and min value labels, the top
        /// band the legend, and the bottom band the key labels.
        /// </summary>
        private const double AxisLeft = 50;
        private const double AxisRight = 20;
        private const double AxisTop = 30;
        private const double AxisBottom = 30;
        private const double LabelFontSize = 12;

        public LineStatsView()
        {
            InitializeComponent();
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadControl(sender, e);
        }

        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnLoadControl(sender, e);
        }

        /// <summary>
        /// 画出坐标轴、图例和各条折线
        /// </summary>
        public void InitData(StatsViewModel vm)
        {
            double width = vm.IniWidth;
            double height = vm.IniHeight;
            chartCanvas.Width = width;
            chartCanvas.Height = height;
            chartCanvas.Children.Clear();

            // Every displaying item must be a LineItemVM, since Cast throws InvalidCastException
            // on any other kind.
            List<LineItemVM> lines = vm.DisplayingItems.Cast<LineItemVM>().ToList();
            List<string> keys = new List<string>();
            foreach (LineItemVM line in lines)
            {
                foreach (ItemData data in line.ItemDatas)
                {
                    // Keys keep the order in which they are first met, so lines with keys Jan, Feb
                    // and Feb, Mar give Jan, Feb, Mar.
                    if (!keys.Contains(data.DataKey))
                    {
                        keys.Add(data.DataKey);
                    }
                }
            }
            // Nothing was read (the view model has already said why).
            if (keys.Count == 0)
            {
                return;
            }

            // This list is never empty here, because at least one key means at least one value, so
            // Min and Max cannot throw.
            List<double> values = lines.SelectMany(line => line.ItemDatas).Select(data => data.DataVal).ToList();
            // Clamping the minimum to at most zero keeps zero on the bottom axis for all-positive
            // data: values 5 to 20 give a range of 0 to 20, while -3 to 8 stays -3 to 8.
            double minValue = Math.Min(0, values.Min());
            double maxValue = values.Max();
            // This only happens when every value is the same number, no greater than zero. All
            // zeros become 0 to 1, which keeps the y calculation below from dividing by zero.
            if (maxValue == minValue)
            {
                maxValue = minValue + 1;
            }
            double plotWidth = width - AxisLeft - AxisRight;
            double plotHeight = height - AxisTop - AxisBottom;
            // Each key owns a column of this width, and its points sit at the column centre. A
            // plotWidth of 400 with 4 keys gives a step of 100 and x values of 100, 200, 300 and
            // 400 after the 50 left margin.
            double step = plotWidth / keys.Count;
            Brush textBrush = vm.Text_Color;

            //坐标轴
            chartCanvas.Children.Add(new Line { X1 = AxisLeft, Y1 = AxisTop, X2 = AxisLeft, Y2 = AxisTop + plotHeight, Stroke = textBrush });
            chartCanvas.Children.Add(new Line { X1 = AxisLeft, Y1 = AxisTop + plotHeight, X2 = AxisLeft + plotWidth, Y2 = AxisTop + plotHeight, Stroke = textBrush });
            AddText(maxValue.ToString(), 0, AxisTop - LabelFontSize / 2 - 2, AxisLeft - 4, TextAlignment.Right, textBrush);
            AddText(minValue.ToString(), 0, AxisTop + plotHeight - LabelFontSize / 2 - 2, AxisLeft - 4, TextAlignment.Right, textBrush);
            for (int i = 0; i < keys.Count; i++)
            {
                AddText(keys[i], AxisLeft + step * i, AxisTop + plotHeight + 4, step, TextAlignment.Center, textBrush);
            }

            //图例
            double legendLeft = AxisLeft;
            foreach (LineItemVM line in lines)
            {
                Rectangle mark = new Rectangle { Width = 10, Height = 10, Fill = line.ItemBkColor };
                Canvas.SetLeft(mark, legendLeft);
                Canvas.SetTop(mark, 8);
                chartCanvas.Children.Add(mark);
                TextBlock name = AddText(line.ItemName, legendLeft + 14, 4, double.NaN, TextAlignment.Left, textBrush);
                name.ToolTip = line.Note;
                // A NaN width leaves the legend text at its natural size, which Measure reports.
                // The next entry then starts after 14 for the marker and gap, the text width, and
                // 16 of spacing.
                name.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                legendLeft += 14 + name.DesiredSize.Width + 16;
            }

            //折线
            foreach (LineItemVM line in lines)
            {
                Polyline polyline = new Polyline { Stroke = line.ItemBkColor, StrokeThickness = 2 };
                foreach (ItemData data in line.ItemDatas)
                {
                    double x = AxisLeft + step * (keys.IndexOf(data.DataKey) + 0.5);
                    // Maps each value linearly, with minValue on the baseline and maxValue at
                    // AxisTop. With plotHeight 200, a range of 0 to 20 and a value of 5, y is 30 +
                    // 200 - 50 = 180.
                    double y = AxisTop + plotHeight - (data.DataVal - minValue) / (maxValue - minValue) * plotHeight;
                    polyline.Points.Add(new Point(x, y));
                    Ellipse dot = new Ellipse { Width = 6, Height = 6, Fill = line.ItemBkColor, ToolTip = line.ItemName + " " + data.DataKey + ": " + data.DataVal };
                    Canvas.SetLeft(dot, x - 3);
                    Canvas.SetTop(dot, y - 3);
                    chartCanvas.Children.Add(dot);
                }
                chartCanvas.Children.Add(polyline);
            }
        }

        /// <summary>
        /// Returns the TextBlock so the legend can attach a tooltip to it and measure it.
        /// </summary>
        private TextBlock AddText(string text, double left, double top, double width, TextAlignment alignment, Brush foreground)
        {
            TextBlock block = new TextBlock { Text = text, Width = width, FontSize = LabelFontSize, TextAlignment = alignment, Foreground = foreground, TextTrimming = TextTrimming.CharacterEllipsis };
            Canvas.SetLeft(block, left);
            Canvas.SetTop(block, top);
            chartCanvas.Children.Add(block);
            return block;
        }
    }
}
