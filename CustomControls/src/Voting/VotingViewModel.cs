/*
 * Runs a voting control. votedata holds the current selection per option and voteresdata the
 * running totals, both indexed in step with Model.Vote_Content. VotingButton adds the selection
 * into the totals once, guarded by voted. CheckResult writes the totals to a plist in the temp
 * VOTING folder, builds a histogram view model over it, adds a ColumnStatsView to the passed Grid
 * and shifts MarginMove left by the chart width. Both arrays need at least Vote_Content.Count
 * entries before either command runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using CustomControls.Common;
using System.Windows.Media;
using CustomControls.Stats;
using CustomControls.Core;

namespace CustomControls.Voting
{
    public class VotingViewModel : CommonBaseViewModel
	{
		/// <summary>
		/// Set only after a vote with a nonzero selection; nothing here clears it, so later
		/// VotingButton calls return at once for the life of this instance.
		/// </summary>
		private bool voted = false;
        /// <summary>
        /// Filled by the model constructor; ShowVoteResultWindow appends the plist file name to it.
        /// </summary>
        private string votingTempPath;
        private GalaSoft.MvvmLight.Command.RelayCommand _UserControl_Loaded = null;
        private GalaSoft.MvvmLight.Command.RelayCommand _VotingButton = null;
        private GalaSoft.MvvmLight.Command.RelayCommand<Grid> _CheckResult = null;
        private GalaSoft.MvvmLight.Command.RelayCommand<Grid> _BackFromResult = null;


        #region parsetemplate相关

        public GalaSoft.MvvmLight.Command.RelayCommand UserControl_Loaded
        {
            get
            {
                if (_UserControl_Loaded == null)
                {
                    // Clearing the margin on load undoes the negative left offset that CheckResult
                    // applies when results are shown.
                    _UserControl_Loaded = new RelayCommand(() =>
                    {
                        MarginMove = "0,0,0,0";

                    });
                }
                return _UserControl_Loaded;
            }
        }
        #endregion

		private VotingModel votingModel = null;
		/// <summary>
		/// Leaves Model null; most members dereference Model, so it must be assigned before they
		/// are used.
		/// </summary>
		public VotingViewModel()
		{
		}

		public VotingModel Model
		{
			get { return votingModel; }
			set { votingModel = value; }
		}

        public String JournalDataPath
        {
            get;set;
        }

        private SolidColorBrush _Font_Color = null;
        public SolidColorBrush Font_Color
        {
            get
            {
                // A new brush is built on every read: black by default, or the model colour when
                // one is given.
                _Font_Color = new SolidColorBrush();
                _Font_Color.Color = Color.FromRgb(0, 0, 0);
                if (Model.Font_Color != null)
                {
                    // Expects three byte values wrapped in one leading and one trailing character,
                    // separated by a single comma or space: "[255 0 0]" becomes "255 0 0" and then
                    // red. A value above 255 makes Convert.ToByte throw OverflowException, and a
                    // ", " pair leaves an empty entry that throws FormatException. Fewer than
                    // three parts throws IndexOutOfRangeException.
                    string colorStr = Model.Font_Color.Substring(1, Model.Font_Color.Length - 2);
                    string[] colorNum = colorStr.Split(new char[2] { ',', ' ' });
                    _Font_Color.Color = Color.FromRgb(Convert.ToByte(colorNum[0]), Convert.ToByte(colorNum[1]), Convert.ToByte(colorNum[2]));
                }
                return _Font_Color;
            }
            set
            {
                _Font_Color = value;
                this.RaisePropertyChanged("Font_Color");
            }
        }

        /// <summary>
        /// Need to embed by panimand 1.1.1+144 version
        /// </summary>
        public Boolean EmbdByPanimand144
        {
            // When true, ShowVoteResultWindow halves the chart offset, position and size, and
            // rescales the chart items through ResetSizeWhenEmbedByPanim.
            get;set;
        }

        private string _MarginMove;
        /// <summary>
        /// A margin string in left,top,right,bottom order: "0,0,0,0" on load and a negative left
        /// value after CheckResult, such as "-500,0,0,0".
        /// </summary>
        public string MarginMove
        {
            get{ return _MarginMove; }
            set
            {
                _MarginMove = value;
                this.RaisePropertyChanged("MarginMove");
            }
        }

        /// <summary>
        /// One entry per option, in Vote_Content order; only replacing the whole array raises
        /// change notification.
        /// </summary>
        private uint[] _votedata;
        public uint[] votedata
        {
            get { return _votedata; }
            set
            {
                _votedata = value;
                this.RaisePropertyChanged("votedata");
            }
        }

        /// <summary>
        /// Running totals per option. VotingButton writes elements in place, which raises no
        /// notification, and CheckResult and WritePlistFile read the first Vote_Content.Count
        /// entries.
        /// </summary>
        private uint[] _voteresdata;
        public uint[] voteresdata
        {
            get { return _voteresdata; }
            set
            {
                _voteresdata = value;
                this.RaisePropertyChanged("voteresdata");
            }
        }

        public DateTime Dead_Line_DT
        {
            get
            {
                // Voting_Dead_Line must hold four dash-separated integers for year, month, day and
                // hour, while minutes and seconds are always zero. Fewer parts throw
                // IndexOutOfRangeException, and out-of-range values make the DateTime constructor
                // throw.
                string[] deadline = Model.Voting_Dead_Line.Split(new char[1] { '-' });
                return new DateTime(Convert.ToInt32(deadline[0]), Convert.ToInt32(deadline[1]), Convert.ToInt32(deadline[2]), Convert.ToInt32(deadline[3]), 0, 0);
            }
        }
        /// <summary>
        /// Measures each option text in Times New Roman wrapped at the box width, truncates each
        /// height to a whole number and spreads the leftover height evenly as gap. While gap is
        /// below half the font size, the font shrinks by one and all texts are measured again.
        /// Example: a box height of 300 with four texts of height 30 at size 24 gives gap
        /// (300-120)/4 = 45, which is above 12, so 24 is kept. Texts of height 80 would give gap -5
        /// and start the shrinking.
        /// </summary>
        public void GetSize(Double boxwidth, Double boxheight, out int fontsize, out Double gap, out Double[] textheight)
        {
            int count = Model.Vote_Content.Count;
            fontsize = Model.Font_Size;
            // A Font_Size of 0 counts as unset and falls back to 24.
            if (fontsize == 0)
            {
                fontsize = 24;
            }
            Double[] textheights = new double[count];
            gap = 0;
            Double totalTextHeight = 0;
            for (int i = 0; i < count; i++)
            {
                System.Windows.Media.SolidColorBrush fontBrush = new System.Windows.Media.SolidColorBrush();
                fontBrush.Color = System.Windows.Media.Color.FromRgb(255, 255, 255);
                System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(Model.Vote_Content[i].Vote_Item, System.Globalization.CultureInfo.GetCultureInfo("en-us"), System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Times New Roman"), fontsize, fontBrush);
                formattedText.MaxTextWidth = (int)boxwidth;
                formattedText.TextAlignment = TextAlignment.Left;
                formattedText.Trimming = TextTrimming.None;
                textheights[i] = (int)formattedText.Height;
                totalTextHeight = totalTextHeight + textheights[i];
            }
            // This is double division. With no options and a nonnegative box height the gap is
            // +Infinity or NaN, and neither compares below half the font size, so the shrink loop
            // is skipped.
            gap = (boxheight - totalTextHeight )/ count;
            if (gap < fontsize * 0.5)
            {
                do
                {
                    // Checked before decrementing, so the font never goes below 1; the gap may
                    // then stay under half the font size.
                    if (fontsize == 1)
                    {
                        break;
                    }
                    fontsize = fontsize - 1;
                    totalTextHeight = 0;
                    for (int i = 0; i < count; i++)
                    {
                        System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(Model.Vote_Content[i].Vote_Item, System.Globalization.CultureInfo.GetCultureInfo("en-us"), System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Times New Roman"), fontsize, new System.Windows.Media.SolidColorBrush());
                        formattedText.MaxTextWidth = (int)boxwidth;
                        formattedText.TextAlignment = TextAlignment.Left;
                        formattedText.Trimming = TextTrimming.None;
                        textheights[i] = (int)formattedText.Height;
                        totalTextHeight = totalTextHeight + textheights[i];
                    }
                    gap = (boxheight - totalTextHeight) / count;
                }
                while (gap < fontsize * 0.5);
            }

            textheight = textheights;
        }

        /// <summary>
        /// Sums the current selection. A nonzero sum confirms the vote, adds each option's
        /// selection into its total and locks further voting. A zero sum only warns and leaves
        /// voted false so the user can retry. Example: selection {0,1,0} on totals {3,4,5} gives
        /// {3,5,5}.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand VotingButton
        {
            get
            {
                if (_VotingButton == null)
                {
                    _VotingButton = new RelayCommand(() =>
                    {
                        if (voted)
                        {
                            return;
                        }
                        DateTime timeclick = DateTime.Now;
                        uint sum = 0;
                        for (int i = 0; i < Model.Vote_Content.Count; i++)
                        {
                            // Uses uint arithmetic; votedata must have at least Vote_Content.Count
                            // entries or indexing throws.
                            sum = sum + votedata[i];
                        }
                        if (sum > 0)
                        {
                            System.Windows.Forms.MessageBox.Show("投票成功！", "提示信息");
                            for (int i = 0; i < Model.Vote_Content.Count; i++)
                            {
                                voteresdata[i] = voteresdata[i] + votedata[i];
                            }
                            voted = true;
                        }
                        if (sum == 0)
                        {
                            System.Windows.Forms.MessageBox.Show("请选择投票项！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        }
                        
                    });
                }
                return _VotingButton;
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<Grid> CheckResult
        {
            get
            {
                if (_CheckResult == null)
                {
                    // Shows results only when the totals add up to more than zero; this guard also
                    // keeps WritePlistFile from dividing by a zero sum.
                    _CheckResult = new RelayCommand<Grid>((resultGrid) => {
                        double boxwidth = 0;
                        UInt32 resultsum = 0;    //当返回的投票数据全为0时，不显示结果
                        for (int i = 0; i < Model.Vote_Content.Count; i++)
                        {
                            resultsum = resultsum + voteresdata[i];
                        }
                        if (resultsum > 0)
                        {
                            ShowVoteResultWindow(resultGrid, out boxwidth);
                            // The left margin is the negative width returned by
                            // ShowVoteResultWindow.
                            MarginMove = boxwidth.ToString() + ",0,0,0";
                        }
                        else
                        {
                            System.Windows.Forms.MessageBox.Show("暂无投票数据！", "提示信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        }
                    });
                }
                return _CheckResult;
            }
        }

        public GalaSoft.MvvmLight.Command.RelayCommand<Grid> BackFromResult
        {
            get
            {
                if (_BackFromResult == null)
                {
                    _BackFromResult = new RelayCommand<Grid>((resultGrid) =>
                    {
                    });
                }
                return _BackFromResult;
            }
        }

        /// <summary>
        /// Writes the totals to VotingPlist.plist, then configures a 3D histogram StatsModel in
        /// voting orientation that reads that file, and wraps it in a StatsViewModel. It then adds
        /// a ColumnStatsView bound to that view model into resultGrid. boxwidth returns the
        /// negative offset that CheckResult uses for MarginMove.
        /// </summary>
        public void ShowVoteResultWindow(Grid resultGrid, out double boxwidth)
        {
            string path = this.votingTempPath;
            string fileName = @"\VotingPlist.plist";
            string filePath = path + fileName;

            // Written first, so the file named in Data_Path below holds the current totals.
            WritePlistFile(filePath);

            StatsModel statsModel = new StatsModel();
            statsModel._3D = "TRUE";
            statsModel.Orientation = enumOrientation.VOTING;
            statsModel.Speed = enumAnimationSpeed.NORMAL;
            statsModel.Style = enumStatGraphStyle.HISTOGRAM;
            statsModel.Text_Animation = "TRUE";
            statsModel.Text_Color = "[0 0 0]";
            string[] bounds = Model.Bound_Box.Split(new char[] { ',', ' ' });
            // Bound_Box is left, top, width and height separated by single commas or spaces. The
            // chart is inset by a tenth of the width and height and takes 80% of the width and 70%
            // of the height: "0,0,500,400" gives "50,40,400,280".
            var chartBox = new Rect(Convert.ToDouble(bounds[0]) + Convert.ToDouble(bounds[2])/10, Convert.ToDouble(bounds[1]) + Convert.ToDouble(bounds[3])/10, Convert.ToDouble(bounds[2])*0.8, Convert.ToDouble(bounds[3])*0.7);
            statsModel.Bound_Box = chartBox.Left.ToString() + "," + chartBox.Top.ToString() + "," + chartBox.Width.ToString() + "," + chartBox.Height.ToString();
            statsModel.Data_Path = filePath;
            StatsViewModel statsVM = new StatsViewModel(statsModel, this.JournalDataPath, statsModel.Data_Path, false);
            // Negates the stats box width divided by 0.8, the factor applied to the chart width
            // above; a width of 400 gives -500.
            boxwidth = 0 - statsVM.Bound_Box.Width/0.8;
            if (EmbdByPanimand144)
            {
                boxwidth = boxwidth / 2;
                ResetSizeWhenEmbedByPanim(statsVM);
            }
            statsVM.JournalDataPath = this.JournalDataPath;
            UserControl content = new UserControl();
            content = new ColumnStatsView();
                
            DataTemplate itemTemplate = null;
            if (statsVM.Model.Orientation == enumOrientation.VOTING)
            {
                // Replaces the column view's item template with the vote template stored in its
                // own resources when the orientation is VOTING.
                itemTemplate = (DataTemplate)content.Resources["itemTemplateVote"];
                (content as ColumnStatsView)._itemsViewControl.ItemTemplate = itemTemplate;
            }

            Rect outerSize = statsVM.Bound_Box;
            // Embedded mode halves position and size, in line with the halved offset and item
            // sizes above.
            if (EmbdByPanimand144)
            {
                Canvas.SetLeft(content, outerSize.Left/2);
                Canvas.SetTop(content, outerSize.Top/2);
                content.Width = outerSize.Width / 2;
                content.Height = outerSize.Height / 2;
            }
            else
            {
                Canvas.SetLeft(content, outerSize.Left);
                Canvas.SetTop(content, outerSize.Top);
                content.Width = outerSize.Width;
                content.Height = outerSize.Height;
            }
            content.DataContext = statsVM;
            resultGrid.Children.Add(content);
            content.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Writes a plist array with one dict per option: the escaped option text as a key followed
        /// by its count or percentage, then Color and Note entries. Percentages are truncated, so
        /// totals {1,2} give 33 and 66. A zero total would make the division NaN, so callers must
        /// check the sum first, as CheckResult does.
        /// </summary>
        public void WritePlistFile(string filePath)
        {
            FileStream fs = null;
            StreamWriter writer = null;

            // FileMode.Create replaces any earlier results file, and the StreamWriter writes
            // UTF-8, matching the declared header.
            fs = new FileStream(filePath, FileMode.Create);
            writer = new StreamWriter(fs);

            int sum = 0;
            int[] itemPercents = new int[Model.Vote_Content.Count];

            for (int i = 0; i < Model.Vote_Content.Count; i++)
            {
                sum = sum + (int)voteresdata[i];
            }

            for (int i = 0; i < Model.Vote_Content.Count; i++)
            {
                itemPercents[i] = (int)((double)voteresdata[i] / sum * 100);
            }

            string[] colorNames = Enum.GetNames(typeof(enumVoteColor));

            writer.Write("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n");//第一行必须是这个，要不然xmlreader在对其分析时会报解析格式错误.定义版本和编码
            writer.Write("<plist version=\"1.0\">\r\n");
            writer.Write("  <array>\r\n");
            for (int i = 0; i < Model.Vote_Content.Count; i++)
            {
                writer.Write("    <dict>\r\n");
                // SecurityElement.Escape turns &, <, >, quotes and apostrophes into XML entities,
                // so option texts containing markup characters stay inside the key element.
                writer.Write("      <key>" + System.Security.SecurityElement.Escape(Model.Vote_Content[i].Vote_Item) + "</key>\r\n");
                // Only the exact string COUNT writes raw totals; any other style, including null,
                // writes percentages.
                if (Model.Vote_Result_Style == "COUNT")
                {
                    writer.Write("      <string>" + voteresdata[i].ToString() + "</string>\r\n");
                }
                else
                {
                    writer.Write("      <string>" + itemPercents[i].ToString() + ".1" + "</string>\r\n");
                }
                writer.Write("      <key>Color</key>\r\n");
                // Colours cycle through the enum names by index: with N names, the option at index
                // N reuses the first colour.
                int colorIndex = i % colorNames.Count();
                writer.Write("      <string>" + colorNames[colorIndex] + "</string>\r\n");
                writer.Write("      <key>Note</key>\r\n");
                writer.Write("      <string>" + Model.Vote_Result_Style + "</string>\r\n");
                writer.Write("    </dict>\r\n");
                
            }
            writer.Write("  </array>\r\n");
            writer.Write("</plist>\r\n");
            writer.Flush();
            writer.Close();
            fs.Close();
        }

        /// <summary>
        /// Halves the stats view model's initial size and reparses the plist named by CfgFilePath.
        /// It then rebuilds the column item view models into DisplayingItems and recomputes their
        /// sizes at the halved dimensions.
        /// </summary>
        public void ResetSizeWhenEmbedByPanim(StatsViewModel VM)
        {
            VM.IniHeight = VM.IniHeight / 2;
            VM.IniWidth = VM.IniWidth / 2;
            List<StatGraphItemModel> itemModels = null;
            try
            {
                itemModels = VM.ParseAllItem(VM.CfgFilePath, false);
            }
            catch
            {
                // If parsing throws, a warning is shown and the code continues with itemModels
                // still null.
                System.Windows.Forms.MessageBox.Show("解析图表plist数据文件异常，请检查数据文件", "错误信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
            List<ColumnItemVM> columnItems = VM.CreateAllColumnItemVM(itemModels);
            VM.DisplayingItems = new System.Collections.ObjectModel.ObservableCollection<StatsGraphItemVMBase>(columnItems);
            VM.ReCalcItemSize_Column(VM.IniWidth, VM.IniHeight);
        }
        public override void Start()
        {
            base.Start();
        }

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// 构造函数 初始化一些变量
        /// </summary>
        /// <param name="model"></param>
        public VotingViewModel(VotingModel model)
            : base(model)
        {
            //建立投票文件临时存放目录
            string path = System.IO.Path.GetTempPath() + "DRAVOLIXViewerTemp\\";
            // Uses the same temp root as the map control, with a VOTING subfolder; CreateDirectory
            // also creates the root when it is missing.
            votingTempPath = path + "VOTING";
            if (!Directory.Exists(votingTempPath))
            {
                Directory.CreateDirectory(votingTempPath);
            }
            votingModel = model;
        }

    }
}
