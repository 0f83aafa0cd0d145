/*
 * Turns a chart configuration file into view-model items for a bar, line or pie chart and works
 * out their sizes and animation timing. The four-argument constructor stores the journal and
 * config paths and parses the XML file into StatGraphItemModel objects with ParseAllItem.
 * According to Model.Style, it then builds column, line or pie item view models and publishes them
 * through DisplayingItems. Bar charts are laid out for vertical, horizontal or voting orientation;
 * ReCalcItemSize_Column finishes the voting layout and asks GetSize to shrink the font until texts
 * and bars fit. Most settings are read from and written to the StatsModel in Model, so Model must
 * be set before they are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml;
using CustomControls.Common;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Effects;
using System.Collections.ObjectModel;

namespace CustomControls.Stats
{
    public class StatsViewModel : CommonBaseViewModel
    {
        #region 属性
        private double _iniHeight;
        private double _iniWidth;
        private string _cfgFilePath;
        private string _JournalDataPath;
        private VerticalAlignment _verticalAlignment;
        private HorizontalAlignment _horizontalAlignment;
        /// <summary>
        /// 开始执行动画
        /// </summary>
        private bool _beginAnimation;
        /// <summary>
        /// Raises a change notification on each set, unlike IniHeight, IniWidth and the path
        /// properties, which only store the value.
        /// </summary>
        public bool BeginAnimation
        {
            get
            {
                return _beginAnimation;
            }
            set
            {
                _beginAnimation = value;
                RaisePropertyChanged("BeginAnimation");
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get
            {
                return _verticalAlignment;
            }
            set
            {
                _verticalAlignment = value;
                RaisePropertyChanged("VerticalAlignment");
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return _horizontalAlignment;
            }
            set
            {
                _horizontalAlignment = value;
                RaisePropertyChanged("HorizontalAlignment");
            }
        }

        
        /// <summary>
        /// Bound-box height captured in the constructor; the column layout uses it together with
        /// IniWidth as the area it divides among the items.
        /// </summary>
        public double IniHeight
        {
            get
            {
                return _iniHeight;
            }
            set
            {
                _iniHeight = value;
            }
        }
        public double IniWidth
        {
            get
            {
                return _iniWidth;
            }
            set
            {
                _iniWidth = value;
            }
        }
        /// <summary>
        /// The four-argument constructor sets this to true, then back to false when parsing fails
        /// or finds no items, so the owner can tell whether the chart has content.
        /// </summary>
        public Boolean IsContinue
        {
            set;
            get;
        }
        public string CfgFilePath {
            get
            {
                return _cfgFilePath;
            }
            set
            {
                _cfgFilePath = value;
            }
        }
        /// <summary>
        /// ParseAllItem puts this in front of the config file name when the name is relative.
        /// </summary>
        public string JournalDataPath
        {
            get
            {
                return _JournalDataPath;
            }
            set
            {
                _JournalDataPath = value;
            }
        }
        #region 数据
        /// <summary>
        /// 统计图组件数据集合
        /// </summary>
        
        private ObservableCollection<StatsGraphItemVMBase> _displayingItems = new ObservableCollection<StatsGraphItemVMBase>();
        
        #endregion

        #endregion

        #region 构造函数
        /// <summary>
        /// Leaves Model null, so Style, Speed and the other model-backed properties cannot be read
        /// until Model is assigned.
        /// </summary>
        public StatsViewModel() { }
        
        private StatsModel _statGraphModel;
        public StatsModel Model {
            get { return _statGraphModel; }
            set { _statGraphModel = value; }
        }

        #region 构成函数
        public StatsViewModel(StatsModel model, string JournalPath, string cfgPath, Boolean IsRelative)
            : base(model)
        {
            // Model is assigned before parsing because ParseAllItem reads Style, which reads
            // Model.Style; the journal path is stored first for the same reason, since relative
            // names are joined to it.
            Model = model;
            // Bound_Box comes from the base class; its size becomes the area the column layout
            // divides among the items.
            IniHeight = Bound_Box.Height;
            IniWidth = Bound_Box.Width;

            _JournalDataPath = JournalPath;
            CfgFilePath = cfgPath;
            IsContinue = true;
            BeginAnimation = false;

            List<StatGraphItemModel> itemModels = null;
            try
            {
                // Errors are handled on two levels: a bad number is reported inside ParseAllItem,
                // which then returns null. Any other exception, such as a missing file, malformed
                // XML or an item with too few children, lands in the catch below, which shows a
                // warning and leaves itemModels null.
                itemModels = ParseAllItem(cfgPath, IsRelative);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("解析图表plist数据文件异常，请检查数据文件", "错误信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            // Null comes either from the catch above or from ParseAllItem's own early returns on a
            // bad number; an empty list from a file whose array holds no items. IsContinue tells
            // the owner not to go on.
            if (itemModels == null || itemModels.Count == 0)//没有读取到内容
            {
                IsContinue = false;
                return;
            }
            //1柱图（左右、上下、投票柱状图）
            if (Model.Style == enumStatGraphStyle.HISTOGRAM)
            {
                List<ColumnItemVM> colItems = CreateAllColumnItemVM(itemModels);
                DisplayingItems = new ObservableCollection<StatsGraphItemVMBase>(colItems);

                // Runs after DisplayingItems is assigned because it reads the items from that
                // collection; it only changes sizes in the voting orientation.
                ReCalcItemSize_Column(IniWidth, IniHeight);
            }
            //2线图
            if (Model.Style == enumStatGraphStyle.LINE)
            {
                // Line items carry their point series in ItemDatas; no sizes are computed for them
                // here.
                List<LineItemVM> lineItems = CreateAllLineItemVM(itemModels);
                DisplayingItems = new ObservableCollection<StatsGraphItemVMBase>(lineItems);
            }
            //3饼图
            if (Model.Style == enumStatGraphStyle.ROUND)
            {
                // A Style other than HISTOGRAM, LINE or ROUND leaves DisplayingItems as the empty
                // collection.
                List<PieItemVM> pieItems = CreateAllPieItemVM(itemModels);
                DisplayingItems = new ObservableCollection<StatsGraphItemVMBase>(pieItems);
            }
        }
        #endregion
        /// <summary>
        /// 解析配置文件
        /// </summary>
        /// <param name="plistFileName"></param>
        /// <returns></returns>
        public List<StatGraphItemModel> ParseAllItem(string plistFileName, Boolean IsRelative)
        {
            if (IsRelative)
            {
                // Plain string concatenation, so the journal path must end with its own separator:
                // "data/" and "a.plist" give "data/a.plist".
                plistFileName = _JournalDataPath + plistFileName;
            }
            XmlReaderSettings settings = new XmlReaderSettings();//新建一个设置的对象
            settings.IgnoreComments = true;//忽略文档里面的注释  
            settings.IgnoreProcessingInstructions = true;//忽略文档里面的处理指令  
            settings.IgnoreWhitespace = true;//忽略文档pcdata里面的空格  
            // With DTDs prohibited, a document that contains a DOCTYPE declaration makes the
            // reader throw, and the exception reaches the caller.
            settings.ProhibitDtd = true;//禁止DTD  

            XmlDocument xmlDoc = new XmlDocument();
            using (XmlReader reader = XmlReader.Create(plistFileName, settings))
            {
                xmlDoc.Load(reader);
            }
            
            XmlNode root = xmlDoc.DocumentElement;

            // The document element's first child is taken as the list of items; each child of that
            // node is one item, and its fields are read by position, not by name.
            XmlNode array = root.FirstChild;
            List<StatGraphItemModel> itemModels = new List<StatGraphItemModel>();
            //1柱图（左右、上下、投票柱状图）、饼状图
            if (Style == enumStatGraphStyle.HISTOGRAM||Style==enumStatGraphStyle.ROUND)
            {
                for (int i = 0; i < array.ChildNodes.Count; i++)
                {
                    XmlNode node = array.ChildNodes[i];
                    StatGraphItemModel itemModel = new StatGraphItemModel();
                    itemModel.Name = node.ChildNodes[0].InnerText;
                    try
                    {
                        itemModel.Value = Convert.ToDouble(node.ChildNodes[1].InnerText);
                    }
                    catch(Exception exp)
                    {
                        String msg = "解析plist文件时发生异常,无法构建组件对象.程序即将关闭.\r\n\r\n文件:" + plistFileName + "\r\n\r\n错误:" + exp.Message;
                        System.Windows.Forms.MessageBox.Show(msg, "错误信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return null;
                    }
                    //color
                    itemModel.ItemColor = node.ChildNodes[3].InnerText;
                    //notice
                    if (node.ChildNodes.Count > 4)
                    {
                        itemModel.Note = node.ChildNodes[5].InnerText;
                    }
                    else
                    { 
                        itemModel.Note = "";
                    }
                    itemModels.Add(itemModel);
                }
            }
            else//2折线图
            {
                // Line items read position 1 as the name and 3 as the color. With more than six
                // children, the note is at 5 and the point list at 7; otherwise the note is empty
                // and the point list is at 5. Value is never set for line items.
                for (int i = 0; i < array.ChildNodes.Count; i++)
                {
                    XmlNode node = array.ChildNodes[i];
                    StatGraphItemModel itemModel = new StatGraphItemModel();
                    itemModel.Name = node.ChildNodes[1].InnerText;
                    //color
                    itemModel.ItemColor = node.ChildNodes[3].InnerText;
                    //notice
                    if (node.ChildNodes.Count > 6)
                    {
                        itemModel.Note = node.ChildNodes[5].InnerText;
                    }
                    else
                    { 
                        itemModel.Note = "";
                    }
                    XmlNode ItemDataRoot = null;
                    if (node.ChildNodes.Count > 6)
                    {
                        ItemDataRoot = node.ChildNodes[7];
                    }
                    else
                    {
                        ItemDataRoot = node.ChildNodes[5];
                    }
                    List<ItemData> Itemdatas = new List<ItemData>();
                    //读取数据
                    if (ItemDataRoot != null)
                    {
                        // Each point node gives a key from its first child and a number from its
                        // second, so a series of four point nodes yields four ItemData entries in
                        // file order.
                        for (int count = 0; count < ItemDataRoot.ChildNodes.Count; count++)
                        {
                            try
                            {
                                Itemdatas.Add(new ItemData { DataKey = ItemDataRoot.ChildNodes[count].ChildNodes[0].InnerText, DataVal = Convert.ToDouble(ItemDataRoot.ChildNodes[count].ChildNodes[1].InnerText) });
                            }
                            catch (Exception exp)
                            {
                                String msg = "解析plist文件时发生异常,无法构建组件对象.程序即将关闭.\r\n\r\n文件:" + plistFileName + "\r\n\r\n错误:" + exp.Message;
                                System.Windows.Forms.MessageBox.Show(msg, "错误信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                // As above, one unreadable point value discards the whole result.
                                return null;
                            }
                        }
                    }
                    itemModel.ItemDatas = Itemdatas;

                    itemModels.Add(itemModel);
                }
            }
            return itemModels;
        }
        /// <summary>
        /// 创建所有集合的ColumnItemVM对象
        /// </summary>
        /// <param name="itemModels"></param>
        /// <returns></returns>
        public List<ColumnItemVM> CreateAllColumnItemVM(List<StatGraphItemModel> itemModels)
        {
            //动态计算字体大小
            #region
            int itemLength = 0;
            // Finds the widest label in characters by taking the longer of each item's name and
            // its value's text; the result is capped at 4 below. Name "Apples" (6) gives 6, capped
            // to 4; name "A" with value 7 gives 1. A value's text always has at least one
            // character, so the result is never 0 for a non-empty list, which keeps the font
            // divisions below finite.
            foreach (StatGraphItemModel item in itemModels)
            { 
                int len = 0;
                String name = item.Name;
                double val = item.Value;
                len = name.Length > val.ToString().Length ? name.Length : val.ToString().Length;
                if (len >= itemLength) 
                {
                    itemLength = len;
                }
            }
            itemLength = itemLength > 4 ? 4 : itemLength;
            #endregion
            List<ColumnItemVM> columnItems = new List<ColumnItemVM>();
            // Any orientation other than the three handled cases returns an empty list.
            switch (Model.Orientation)
            {
                #region 纵向显示
                case enumOrientation.VERTICAL:
                    {
                        VerticalAlignment = VerticalAlignment.Bottom;
                        HorizontalAlignment = HorizontalAlignment.Center;
                        double ItemMarginTop = 5;
                        double ItemMarginLeft = 5;
                        double ItemNameHeight = 30;
                        double TitleHeight = 30;
                        double boxHeight = IniHeight;
                        double boxWidth = IniWidth;
                        double ItemHeight = boxHeight - ItemMarginTop * 2;
                        // The box width is shared among the items: a 400-wide box with 4 items
                        // gives 400 / 4 - 10 = 90 per bar after the 5-pixel margins on each side.
                        double ItemWidth = boxWidth / itemModels.Count - ItemMarginLeft * 2;
                        //计算文字大小
                        double itemMaxValue = itemModels.Select(item => item.Value).Max();
                        // Font size is the bar width per label character, capped at the 30-pixel
                        // name row, then multiplied by 72/96. With ItemWidth 90 and itemLength 4,
                        // 90 / 4 = 22.5 is not above 30, so the size is 22.5 * 0.75 = 16.875.
                        double ItemFontSize = ItemWidth / itemLength > ItemNameHeight ? ItemNameHeight * 72 / 96 : ItemWidth / itemLength * 72 / 96;
                        // A maximum of 0 is replaced by 1 so the scaling below does not divide by
                        // zero; every bar then gets the minimum height.
                        if (itemMaxValue == 0) { itemMaxValue = 1; }
                        foreach (StatGraphItemModel item in itemModels)
                        {
                            ColumnItemVM itemVM = new ColumnItemVM(item, this);
                            //统一设置
                            itemVM.ItemMargin = new Thickness(ItemMarginLeft, ItemMarginTop, ItemMarginLeft, ItemMarginTop); ;//Margin
                            itemVM.ItemValue = item.Value;
                            itemVM.ItemNameHeight = ItemNameHeight;
                            itemVM.TitleHeight = TitleHeight;
                            itemVM.ItemWidth = ItemWidth;
                            itemVM.ItemAniFromHeight = itemVM.ItemNameHeight + itemVM.TitleHeight;
                            // Heights run from a 60-pixel floor (name plus title rows) for a value
                            // of 0 up to ItemHeight for the largest value. With a box height of
                            // 310, ItemHeight is 300, and a value of 25 against a maximum of 50
                            // gives 25 / 50 * 240 + 60 = 180.
                            itemVM.ItemHeight = (item.Value / itemMaxValue) * (ItemHeight - itemVM.ItemAniFromHeight) + itemVM.ItemAniFromHeight;
                            // The grow animation runs from the floor height set above to this
                            // final height.
                            itemVM.ItemAniToHeight = itemVM.ItemHeight;
                            itemVM.ItemFontSize = ItemFontSize;
                            itemVM.FontColor = Text_Color;
                            itemVM.TextAnimation = Text_Animation;
                            columnItems.Add(itemVM);
                        }
                    }
                    break;
                #endregion
                #region 横向显示
                case enumOrientation.HORIZONTAL:
                    {
                        VerticalAlignment = VerticalAlignment.Center;
                        HorizontalAlignment = HorizontalAlignment.Left;
                        double ItemMarginTop = 5;
                        double ItemMarginLeft = 5;
                        double ItemNameWidth = 60;
                        double TitleWidth = 50;
                        double boxHeight = IniHeight;
                        double boxWidth = IniWidth;
                        // Rows are stacked, so the box height is shared: a 240-high box with 4
                        // items gives 240 / 4 - 10 = 50 per row.
                        double ItemHeight = boxHeight / itemModels.Count - ItemMarginTop * 2;
                        double ItemWidth = boxWidth - ItemMarginLeft * 2;
                        //计算文字大小
                        double itemMaxValue = itemModels.Select(item => item.Value).Max();
                        // Here the fixed 60-pixel name column is divided per character and capped
                        // by the row height: itemLength 4 gives 15, which is below a 50-pixel row,
                        // so the size is 15 * 0.75 = 11.25.
                        double ItemFontSize = ItemNameWidth / itemLength > ItemHeight ? ItemHeight * 72 / 96 : ItemNameWidth / itemLength * 72 / 96;
                        if (itemMaxValue == 0) { itemMaxValue = 1; }
                        foreach (StatGraphItemModel item in itemModels)
                        {
                            ColumnItemVM itemVM = new ColumnItemVM(item, this);
                            //统一设置
                            itemVM.ItemMargin = new Thickness(ItemMarginLeft, ItemMarginTop, ItemMarginLeft, ItemMarginTop); ;//Margin
                            itemVM.ItemValue = item.Value;
                            itemVM.ItemNameWidth = ItemNameWidth;
                            itemVM.TitleWidth = TitleWidth;
                            itemVM.ItemHeight = ItemHeight;
                            itemVM.ItemNameHeight = ItemHeight;
                            itemVM.TitleHeight = ItemHeight;
                            itemVM.ItemAniFromWidth = itemVM.ItemNameWidth + itemVM.TitleWidth;
                            // Widths mirror the vertical case: a value of 0 keeps the 110-pixel
                            // name-plus-title floor, and the largest value reaches ItemWidth.
                            itemVM.ItemWidth = (item.Value / itemMaxValue) * (ItemWidth - itemVM.ItemAniFromWidth) + itemVM.ItemAniFromWidth;
                            itemVM.ItemAniToWidth = itemVM.ItemWidth;
                            itemVM.ItemFontSize = ItemFontSize;
                            itemVM.FontColor = Text_Color;
                            itemVM.TextAnimation = Text_Animation;
                            columnItems.Add(itemVM);
                        }
                    }
                    break;
                #endregion
                #region 投票形式
                case enumOrientation.VOTING:
                    {
                        VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        double ItemMarginTop = 10;
                        double ItemMarginLeft = 0;
                        double boxHeight = 0;
                        double boxWidth = 0;
                        // Both box sizes are 0 in this branch, so the sizes computed here do not
                        // depend on the real box. When this method runs from the constructor,
                        // ReCalcItemSize_Column right afterwards sets the margin, widths, heights,
                        // animated width and font of every item again from IniWidth and IniHeight.
                        double ItemHeight = boxWidth / itemModels.Count - ItemMarginTop * 2;
                        double ItemWidth = boxHeight - ItemMarginLeft * 2;
                        //计算文字大小
                        double itemMaxValue = itemModels.Select(item => item.Value).Max();
                        if (itemMaxValue == 0) { itemMaxValue = 1; }
                        foreach (StatGraphItemModel item in itemModels)
                        {
                            ColumnItemVM itemVM = new ColumnItemVM(item, this);
                            //统一设置
                            itemVM.ItemMargin = new Thickness(ItemMarginLeft, ItemMarginTop, ItemMarginLeft, ItemMarginTop);;//Margin
                            itemVM.ItemValue = item.Value;
                            itemVM.ItemHeight = ItemHeight;
                            itemVM.ItemWidth = ItemWidth;
                            itemVM.ItemNameHeight = ItemHeight / 2;
                            itemVM.ItemAniFromWidth = 0;
                            itemVM.ItemAniToWidth = (item.Value / itemMaxValue) * ItemWidth;
                            itemVM.ItemFontSize= ItemWidth / 20;
                            itemVM.FontColor = Text_Color;
                            columnItems.Add(itemVM);
                        }
                    }
                    break;
                #endregion
                default:
                    break;
            }
            return columnItems;
        }
        /// <summary>
        /// 改变组件大小是，重设组件的宽高
        /// </summary>
        public void ReCalcItemSize_Column(double newW, double newH)
        {
            //纵向投票
            if (Model.Orientation == enumOrientation.VOTING)
            {
                // The voting layout lays bars along the width, so the roles swap: boxHeight holds
                // the new width and serves as bar length and text wrap width, while boxWidth holds
                // the new height that GetSize divides among the items. Other orientations are left
                // unchanged.
                double boxWidth = newH;
                double boxHeight = newW;
                int fontsize,gap;
                int[] textheight=new int[DisplayingItems.Count];
                string[] textitems = new string[DisplayingItems.Count];
                for (int i = 0; i < DisplayingItems.Count; i++)
                {
                    // The measured text is the name, the value and a fixed suffix, such as "Yes:
                    // 12  (COUNT)"; it is used only to size the rows and is not assigned to any
                    // item.
                    textitems[i] = DisplayingItems[i].Item.Name + ":  " + DisplayingItems[i].Item.Value.ToString() + "  (COUNT)";
                }
                int barThickness = 20;
                // The initial value of barThickness is overwritten. Afterwards it holds the bar thickness
                // chosen by GetSize.
                GetSize(boxHeight, boxWidth, textitems, out fontsize, out gap, out barThickness, out textheight);
                //重新设置柱状图的左上Margin;

                double ItemMarginTop = 0;
                // gap is an int, so halving drops any remainder: a gap of 15 puts 7 above and 7
                // below each item through the margin set below.
                double ItemMarginLeft = gap / 2;//边沿
                double ItemHeight = boxHeight - ItemMarginTop * 2;

                //计算比例   
                double ItemMaxValue = DisplayingItems.Select(item => item.Item.Value).Max();
                if (ItemMaxValue == 0) { ItemMaxValue = 1; }
                bool IsInt=true;
                // A decimal point in the largest value's text switches labels to a whole-number
                // percent form and truncates the maximum. For example, 62.5 becomes 62, and an
                // item of 31.2 is labeled "31% " with a bar 31 / 62 of the full length. Without a
                // decimal point, the value is shown as it is.
                if(ItemMaxValue.ToString().IndexOf(".")!=-1)
                {
                 IsInt=false;
                 ItemMaxValue = (int)ItemMaxValue;
                }
                for (int i = 0; i < DisplayingItems.Count; i++)
                {
                    ColumnItemVM itemVM = (ColumnItemVM)DisplayingItems[i];
                    // The label is built by appending to the item's current ItemName.
                    if (IsInt)
                        itemVM.ItemName = itemVM.ItemName + ":  " + itemVM.ItemValue.ToString();
                    else
                        itemVM.ItemName = itemVM.ItemName + ":  " + ((int)itemVM.ItemValue).ToString()+"% ";
                    
                    itemVM.ItemMargin = new Thickness(ItemMarginTop,ItemMarginLeft, ItemMarginTop,ItemMarginLeft );
                    itemVM.ItemWidth = ItemHeight;
                    // Each row is its measured text height plus the bar thickness chosen by
                    // GetSize, so rows whose text wraps are taller.
                    itemVM.ItemHeight = textheight[i]+barThickness;
                    itemVM.ItemNameHeight = textheight[i];
                    itemVM.ItemNameWidth = ItemHeight;
                    itemVM.ItemAniFromWidth = 0;
                    // The value is truncated before scaling: with a maximum of 6 and a 400-pixel
                    // length, a value of 3 animates from 0 to 200 and a value of 6 to 400.
                    itemVM.ItemAniToWidth = (int)itemVM.ItemValue / ItemMaxValue * (ItemHeight);
                    itemVM.ItemFontSize = fontsize;
                    itemVM.FontColor = Text_Color;
                }
            }
        }

        /// <summary>
        /// 创建折线图对象
        /// </summary>
        /// <param name="itemModels"></param>
        /// <returns></returns>
        private List<LineItemVM> CreateAllLineItemVM(List<StatGraphItemModel> itemModels)
        {
            List<LineItemVM> lineItems = new List<LineItemVM>();
            foreach (StatGraphItemModel item in itemModels)
            {
                LineItemVM itemVM = new LineItemVM();
                itemVM.ItemName = item.Name;
                itemVM.Note = item.Note;
                //获取背景色
                String color = item.ItemColor;
                // The color string is read as two leading characters followed by six hex digits
                // for red, green and blue, at full opacity; "0x3366CC" gives red 51, green 102 and
                // blue 204. Shorter strings make Substring throw.
                String strRed = color.Substring(2, 2);
                String strGreen = color.Substring(4, 2);
                String strBlue = color.Substring(6, 2);
                byte red = Convert.ToByte(strRed,16);
                byte green = Convert.ToByte(strGreen,16);
                byte blue = Convert.ToByte(strBlue,16);
                System.Windows.Media.Color itemColor = System.Windows.Media.Color.FromArgb(0xff, red, green, blue);
                System.Windows.Media.SolidColorBrush background = new System.Windows.Media.SolidColorBrush();
                background.Color = itemColor;
                itemVM.ItemBkColor = background;
                itemVM.ItemDatas = item.ItemDatas;
                lineItems.Add(itemVM);
            }
            return lineItems;
        }
        /// <summary>
        /// 动态构建饼状图item
        /// </summary>
        /// <param name="itemModels"></param>
        /// <returns></returns>
        private List<PieItemVM> CreateAllPieItemVM(List<StatGraphItemModel> itemModels)
        {
            List<PieItemVM> pieItems = new List<PieItemVM>();
            // Total animation time for the whole pie: 3 seconds by default, or 1, 2, 4 or 5
            // seconds for the very fast, fast, slow and very slow speeds.
            TimeSpan pieDuration = new TimeSpan(0,0,3);
            if(Speed == enumAnimationSpeed.VERY_FAST)
            {
                pieDuration = new TimeSpan(0,0,1);
            }
            if(Speed == enumAnimationSpeed.FAST)
            {
                pieDuration = new TimeSpan(0, 0, 2);
            }
            if(Speed == enumAnimationSpeed.SLOW)
            {
                pieDuration = new TimeSpan(0, 0, 4);
            }
            if(Speed == enumAnimationSpeed.VERY_SLOW)
            {
                pieDuration = new TimeSpan(0, 0, 5);
            }
            //计算总数
            double totalValue = itemModels.Select(item => item.Value).Sum();
            // A total of 0 becomes 1 so the angle division stays finite; all slices then have a
            // zero angle.
            if (totalValue == 0) { totalValue = 1; }
            double StartAngle = 0;
            int beginTime = 0;
            foreach (StatGraphItemModel item in itemModels)
            {
                PieItemVM itemVM = new PieItemVM();
                itemVM.ItemName = item.Name;
                itemVM.ItemValue = item.Value;
                itemVM.Note = item.Note;
                //构建个部分的ToolTip
                itemVM.ItemToolTip = itemVM.ItemName +":"+ itemVM.Note+" " + itemVM.ItemValue.ToString();

                // Each slice starts where the previous one ended and covers its share of 360
                // degrees: values 1 and 3 give 0 to 90 and 90 to 360.
                double ItemAngle = itemVM.ItemValue / totalValue * 360;
                itemVM.ItemStartAngle = StartAngle;
                itemVM.ItemEndAngle = StartAngle + ItemAngle;
                StartAngle = itemVM.ItemEndAngle;
                // Each slice's animation lasts its share of the total time and begins when the
                // previous one ends, so the slices draw one after another. With a 3-second pie and
                // values 1 and 3, the durations are 750 ms and 2250 ms, starting at 0 and at 750
                // ms.
                int AnimationDuration = (int)((ItemAngle / 360) * pieDuration.Seconds * 1000);
                itemVM.ItemAniDuration = new TimeSpan(0, 0, 0, AnimationDuration / 1000, AnimationDuration % 1000);
                itemVM.ItemAniBeginTime = new TimeSpan(0, 0, 0, beginTime / 1000, beginTime % 1000);
                beginTime += AnimationDuration;
                //获取背景色
                String color = item.ItemColor;
                String strRed = color.Substring(2, 2);
                String strGreen = color.Substring(4, 2);
                String strBlue = color.Substring(6, 2);
                byte red = Convert.ToByte(strRed, 16);
                byte green = Convert.ToByte(strGreen, 16);
                byte blue = Convert.ToByte(strBlue, 16);
                System.Windows.Media.Color itemColor = System.Windows.Media.Color.FromArgb(0xff, red, green, blue);
                System.Windows.Media.SolidColorBrush background = new System.Windows.Media.SolidColorBrush();
                background.Color = itemColor;
                itemVM.ItemBkColor = background;
                pieItems.Add(itemVM);
            }
            return pieItems;
        }
        #endregion
        #region 动态计算Item的各区域大小
        /// <summary>
        /// Chooses a font size, bar thickness and gap per item so that all texts, wrapped to
        /// boxwidth, plus one bar each, fit in boxheight with a gap of at least half the font size.
        /// Starts at font 24 and bar 20 and lowers them one step at a time. Needs at least one
        /// text, since the gap is divided by the count.
        /// </summary>
        public void GetSize(Double boxwidth, Double boxheight,String[] textitems, out int fontsize, out int gap,out int columnHeight,out int[] textheight)
        {
            int itemCount = textitems.Length;
            fontsize = 24;
            columnHeight = 20;
            int[] itemTextHeights = new int[itemCount];
            gap = 0;
            int totalTextHeight = 0;
            int totalColumnHeight = 0;
            for(int i=0;i<itemCount;i++)
            {
                #region
                SolidColorBrush fontBrush = new SolidColorBrush();
                fontBrush.Color = Color.FromRgb(255, 255, 255);
                // Text is measured in Times New Roman with wrapping at the box width, so a label
                // that spans two lines counts about twice its single-line height.
                FormattedText ft = new FormattedText(textitems[i],
                    System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                    System.Windows.FlowDirection.LeftToRight,
                    new Typeface("Times New Roman"),
                    fontsize,
                    fontBrush);
                ft.MaxTextWidth = (int)boxwidth;
                ft.TextAlignment =System.Windows.TextAlignment.Left;;
                ft.Trimming =System.Windows.TextTrimming.WordEllipsis;
                itemTextHeights[i] = (int)ft.Height;
                totalTextHeight = totalTextHeight + itemTextHeights[i];
                #endregion
            }
            totalColumnHeight = columnHeight * itemCount;
            // Integer division spreads the leftover height evenly: a 400-high box with 108 of text
            // and 4 bars of 20 gives (400 - 108 - 80) / 4 = 53, which is at least 12 (half of 24),
            // so no shrinking is needed.
            gap = ((int)boxheight - totalTextHeight - totalColumnHeight) / itemCount;
            if(gap<fontsize*0.5)
            {
                do
                { 
                    // The bar shrinks only once the font is no larger than it. The bar stays at 20
                    // while the font falls from 24 to 20; after that, both drop by one per step
                    // and stay equal.
                    if(fontsize<=columnHeight)
                    {
                        columnHeight = columnHeight - 1;
                        totalColumnHeight = columnHeight * itemCount;
                    }
                    fontsize = fontsize - 1;
                    // Font size 1 is the floor; reaching it ends the loop even if the gap is still
                    // too small, so gap can come back negative.
                    if(fontsize == 0)
                    {
                        fontsize = 1;
                        break;
                    }
                    // Heights are measured again at the new size because both wrapping and line
                    // height change with the font.
                    totalTextHeight = 0;
                    for (int i = 0; i < itemCount; i++)
                    {
                        #region
                        SolidColorBrush fontBrush = new SolidColorBrush();
                        FormattedText ft = new FormattedText(textitems[i],
                            System.Globalization.CultureInfo.GetCultureInfo("en-us"),
                            System.Windows.FlowDirection.LeftToRight,
                            new Typeface("Times New Roman"),
                            fontsize,
                            fontBrush);
                        ft.MaxTextWidth = (int)boxwidth;
                        ft.TextAlignment = TextAlignment.Left;
                        ft.Trimming = TextTrimming.WordEllipsis;
                        itemTextHeights[i] = (int)ft.Height;
                        totalTextHeight = totalTextHeight + itemTextHeights[i];
                        #endregion
                    }
                    gap = ((int)boxheight - totalTextHeight - totalColumnHeight) / itemCount;

                }while (gap<fontsize*0.5);
            }
            textheight=itemTextHeights;
        }
        #endregion
        #region 设置属性
        #region 通用属性
        /// <summary>
        /// Reads and writes Model directly, so it fails while Model is null; ParseAllItem uses it
        /// to choose the item layout.
        /// </summary>
        public enumStatGraphStyle Style
        {
            get
            {
                return Model.Style;
            }
            set 
            {
                Model.Style = value;
            }
        }
        /// <summary>
        /// 动画持续时间
        /// </summary>
        public enumAnimationSpeed Speed
        {
            // CreateAllPieItemVM turns this into the pie's total animation time.
            get
            {
                return Model.Speed;
            }
            set
            {
                Model.Speed = value;
            }
        }
        public string Data_Path
        {
            get
            {
                return Model.Data_Path;
            }
            set
            {
                Model.Data_Path = value;
            }
        }
        #endregion
        #region 柱图自有属性
        /// <summary>
        /// 显示方向
        /// </summary>
        public System.Windows.Controls.Orientation Orientation
        {
            // Maps the bar orientation to a panel orientation: horizontal bars stack vertically,
            // vertical bars sit side by side, and any other value, including voting, also gives
            // Vertical.
            get
            {
                if (Model.Orientation == enumOrientation.HORIZONTAL)
                {
                    return System.Windows.Controls.Orientation.Vertical;
                }
                if (Model.Orientation == enumOrientation.VERTICAL)
                {
                    return System.Windows.Controls.Orientation.Horizontal;
                }
                return System.Windows.Controls.Orientation.Vertical;
            }
        }
        public SolidColorBrush Text_Color {
            get
            { 
                
                // Model.Text_Color is expected as three decimal numbers in brackets, separated by
                // a comma or a space, such as "[255 128 0]". The first and last characters are
                // dropped before splitting, and without a model value the text is black.
                string color = "[0 0 0]";
                if (Model.Text_Color != null)
                {
                    color = Model.Text_Color;
                }
                color = color.Substring(1, color.Length-2);
                string[] rgb = color.Split(new char[]{',',' '});
                
                System.Windows.Media.Color textColor= System.Windows.Media.Color.FromArgb(0xff,Convert.ToByte(rgb[0]), Convert.ToByte(rgb[1]), Convert.ToByte(rgb[2]));
                return new SolidColorBrush(textColor);
            }
        }
        public bool Text_Animation
        {
            get
            {
                // Any value except "false" in any letter case, including null, counts as enabled;
                // the setter stores "True" or "False", which this check reads back correctly.
                bool enabled = true;
                if (Model.Text_Animation != null && Model.Text_Animation.ToLower() == "false")
                {
                    enabled = false;
                }
                return enabled;
            }
            set
            {
                Model.Text_Animation = value.ToString();
            }
        }
        public bool _3D
        {
            get
            {
                // Same rule as Text_Animation: only a case-insensitive "false" turns it off.
                bool enabled = true;
                if (Model._3D != null && Model._3D.ToLower() == "false")
                {
                    enabled = false;
                }
                return enabled;
            }
            set
            {
                Model._3D = value.ToString();
            }
        }
        #endregion

        #endregion
        #region 柱图属性
        /// <summary>
        /// Assigning a new collection raises a change notification, which is how the constructor
        /// publishes the items it builds. The field starts as an empty collection, so the getter
        /// does not return null unless null is assigned.
        /// </summary>
        public ObservableCollection<StatsGraphItemVMBase> DisplayingItems 
        { 
            get 
            { 
                return _displayingItems; 
            } 
            set 
            { 
                _displayingItems = value;
                RaisePropertyChanged("DisplayingItems");
            } 
        }
        #endregion
    }
}
