/*
 * Code-behind for a bookmark entry view; besides loading its XAML, it exposes slots other code
 * fills: the related mark view, its grid row and an integer type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Command;
using CustomControls.Common;

namespace CustomControls.Repeater
{
    /// <summary>
    /// 书签条目，带有时间显示和删除按钮
    /// </summary>
    public partial class RepMarkManageItemView : CommonBaseView
    {
        public RepMarkView markView { get; set;}
        public RowDefinition markRow { get; set; }
        public int type;
        public RepMarkManageItemView()
            : base()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// The argument is only stored in type; the parameterless constructor leaves type at 0.
        /// </summary>
        public RepMarkManageItemView(int aType) : base()
        {
            this.InitializeComponent();
            type = aType;
        }
    }
}
