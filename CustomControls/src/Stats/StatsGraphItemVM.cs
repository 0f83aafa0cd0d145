/*
 * Item view models for the three chart kinds, each keeping the StatGraphItemModel it came from.
 * ColumnItemVM turns the item's colour text into a brush in its constructor. It exposes sizes,
 * animation end points and text styling as properties that raise change notification through
 * MvvmLight's Set. LineItemVM and PieItemVM are plain property bags without notification, which
 * the line and pie views read when they draw.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight;

namespace CustomControls.Stats
{
    /// <summary>
    /// 统计图中一项（柱、线、饼块）的ViewModel基类
    /// </summary>
    public class StatsGraphItemVMBase : ViewModelBase
    {
        /// <summary>
        /// 数据文件中读出的项
        /// </summary>
        public StatGraphItemModel Item { get; set; }
    }

    /// <summary>
    /// 柱状图的一根柱（左右、上下、投票柱状图）。StatsViewModel sets the sizes after it is built
    /// and again when the chart is resized, so every property notifies.
    /// </summary>
    public class ColumnItemVM : StatsGraphItemVMBase
    {
        private Thickness _itemMargin;
        private double _itemValue;
        private string _itemName;
        private double _itemNameHeight;
        private double _itemNameWidth;
        private double _titleHeight;
        private double _titleWidth;
        private double _itemWidth;
        private double _itemHeight;
        private double _itemAniFromHeight;
        private double _itemAniToHeight;
        private double _itemAniFromWidth;
        private double _itemAniToWidth;
        private double _itemFontSize;
        private SolidColorBrush _fontColor;
        private bool _textAnimation;

        /// <summary>
        /// The colour is "0xRRGGBB" in a Stats data file and an enumVoteColor name such as
        /// "_248_128_0" (decimal r, g, b) in the file Voting writes.
        /// </summary>
        public ColumnItemVM(StatGraphItemModel item, StatsViewModel owner)
        {
            Item = item;
            ItemName = item.Name;
            string color = item.ItemColor;
            Color itemColor;
            // Decimal form: "_248_128_0" drops its first underscore and splits into 248, 128 and
            // 0. Any part over 255, or any part that is not a number, makes Convert.ToByte throw;
            // a null colour fails at StartsWith.
            if (color.StartsWith("_"))
            {
                string[] rgb = color.Substring(1).Split('_');
                itemColor = Color.FromRgb(Convert.ToByte(rgb[0]), Convert.ToByte(rgb[1]), Convert.ToByte(rgb[2]));
            }
            else
            {
                // Hex form: the first two characters are skipped as the "0x" prefix, so "0xF88000"
                // gives 248, 128 and 0. Text shorter than eight characters throws.
                itemColor = Color.FromRgb(Convert.ToByte(color.Substring(2, 2), 16), Convert.ToByte(color.Substring(4, 2), 16), Convert.ToByte(color.Substring(6, 2), 16));
            }
            // ItemBkColor has a private setter, so this is the only place it is set.
            ItemBkColor = new SolidColorBrush(itemColor);
        }

        /// <summary>
        /// 柱的颜色
        /// </summary>
        public SolidColorBrush ItemBkColor { get; private set; }

        /// <summary>
        /// Set stores the value and raises PropertyChanged only when the value differs from the old
        /// one; otherwise it returns false.
        /// </summary>
        public Thickness ItemMargin { get { return _itemMargin; } set { Set(ref _itemMargin, value); } }
        public double ItemValue { get { return _itemValue; } set { Set(ref _itemValue, value); } }
        public string ItemName { get { return _itemName; } set { Set(ref _itemName, value); } }
        public double ItemNameHeight { get { return _itemNameHeight; } set { Set(ref _itemNameHeight, value); } }
        public double ItemNameWidth { get { return _itemNameWidth; } set { Set(ref _itemNameWidth, value); } }
        public double TitleHeight { get { return _titleHeight; } set { Set(ref _titleHeight, value); } }
        public double TitleWidth { get { return _titleWidth; } set { Set(ref _titleWidth, value); } }
        public double ItemWidth { get { return _itemWidth; } set { Set(ref _itemWidth, value); } }
        public double ItemHeight { get { return _itemHeight; } set { Set(ref _itemHeight, value); } }
        /// <summary>
        /// 生长动画的起止高度（上下柱状图）
        /// </summary>
        public double ItemAniFromHeight { get { return _itemAniFromHeight; } set { Set(ref _itemAniFromHeight, value); } }
        public double ItemAniToHeight { get { return _itemAniToHeight; } set { Set(ref _itemAniToHeight, value); } }
        /// <summary>
        /// 生长动画的起止宽度（左右、投票柱状图）
        /// </summary>
        public double ItemAniFromWidth { get { return _itemAniFromWidth; } set { Set(ref _itemAniFromWidth, value); } }
        public double ItemAniToWidth { get { return _itemAniToWidth; } set { Set(ref _itemAniToWidth, value); } }
        public double ItemFontSize { get { return _itemFontSize; } set { Set(ref _itemFontSize, value); } }
        public SolidColorBrush FontColor { get { return _fontColor; } set { Set(ref _fontColor, value); } }
        /// <summary>
        /// 数值文字是否随柱生长而递增
        /// </summary>
        public bool TextAnimation { get { return _textAnimation; } set { Set(ref _textAnimation, value); } }
    }

    /// <summary>
    /// 折线图的一条线
    /// </summary>
    public class LineItemVM : StatsGraphItemVMBase
    {
        public string ItemName { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// One brush colours the line's polyline, its dots and its legend marker.
        /// </summary>
        public SolidColorBrush ItemBkColor { get; set; }
        /// <summary>
        /// 各点的键与值
        /// </summary>
        public List<ItemData> ItemDatas { get; set; }
    }

    /// <summary>
    /// 饼状图的一块。Angles are in degrees clockwise from the top; the slice draws from
    /// ItemAniBeginTime for ItemAniDuration.
    /// </summary>
    public class PieItemVM : StatsGraphItemVMBase
    {
        public string ItemName { get; set; }
        public double ItemValue { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Shown as the slice's tooltip and, after a click, as the pie's note text.
        /// </summary>
        public string ItemToolTip { get; set; }
        /// <summary>
        /// The pie view turns the pie by 180 minus the mean of these two angles to bring the slice
        /// to the bottom. The end angle is also the target of the growth animation.
        /// </summary>
        public double ItemStartAngle { get; set; }
        public double ItemEndAngle { get; set; }
        public TimeSpan ItemAniDuration { get; set; }
        /// <summary>
        /// Each slice's delay before its growth starts, so slices can draw one after another.
        /// </summary>
        public TimeSpan ItemAniBeginTime { get; set; }
        public SolidColorBrush ItemBkColor { get; set; }
    }
}
