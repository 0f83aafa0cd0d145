/*
 * A view built on CommonBaseView whose constructor only loads its markup; ItemCount and flag_Edit
 * start at 0 and false.
 */
using System.Windows;
using System.Windows.Controls;
using CustomControls.Common;
using CustomControls.Core;
using MainFrame.Service;
namespace CustomControls.Repeater
{
    public partial class RepMarkManageView: CommonBaseView
    {
        public int ItemCount = 0;
        public bool flag_Edit = false;
        public RepMarkManageView()
        {
            InitializeComponent();
           


        }

    }
}
