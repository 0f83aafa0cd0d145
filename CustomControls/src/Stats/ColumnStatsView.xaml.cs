using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CustomControls.Common;

namespace CustomControls.Stats
{
    /// <summary>
    /// 柱状图（左右、上下、投票）。ControlHelper or VotingViewModel picks the item template; the
    /// bars grow from their start size once the view is shown.
    /// </summary>
    public partial class ColumnStatsView : CommonBaseView
    {
        public ColumnStatsView()
        {
            InitializeComponent();
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            LoadControl(sender, e);
        }

        /// <summary>
        /// The bars grow once the view is both loaded and shown: Voting shows its result chart at
        /// once, a page shows the view when the host calls ViewStoryboard_Completed, which Panim
        /// does before the view is in the tree.
        /// </summary>
        public override void LoadControl(object sender, RoutedEventArgs e)
        {
            if (Visibility == Visibility.Visible)
            {
                BeginGrowAnimation();
            }
            base.LoadControl(sender, e);
        }

        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnLoadControl(sender, e);
        }

        public override void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            base.ViewStoryboard_Completed(sender, e);
            if (IsLoaded)
            {
                BeginGrowAnimation();
            }
        }

        /// <summary>
        /// 嵌入Panim且屏幕为144dpi时，按一半大小重建各柱（同VotingViewModel.ResetSizeWhenEmbedByPanim）
        /// </summary>
        public void ResetSizeWhenEmbedByPanim(bool isRelative)
        {
            StatsViewModel vm = DataContext as StatsViewModel;
            // The constructor has already told the reader why the data file could not be read.
            if (!vm.IsContinue)
            {
                return;
            }
            vm.IniHeight = vm.IniHeight / 2;
            vm.IniWidth = vm.IniWidth / 2;
            List<StatGraphItemModel> itemModels = vm.ParseAllItem(vm.CfgFilePath, isRelative);
            List<ColumnItemVM> columnItems = vm.CreateAllColumnItemVM(itemModels);
            vm.DisplayingItems = new ObservableCollection<StatsGraphItemVMBase>(columnItems);
            vm.ReCalcItemSize_Column(vm.IniWidth, vm.IniHeight);
        }

        /// <summary>
        /// 开始柱的生长动画（只执行一次）。The bars are reached after layout, when the item
        /// containers hold their templates.
        /// </summary>
        private void BeginGrowAnimation()
        {
            StatsViewModel vm = DataContext as StatsViewModel;
            if (vm.BeginAnimation)
            {
                return;
            }
            vm.BeginAnimation = true;
            Dispatcher.BeginInvoke(new Action(() => GrowItems(vm)), DispatcherPriority.Loaded);
        }

        private void GrowItems(StatsViewModel vm)
        {
            Duration duration = new Duration(GrowTime(vm.Speed));
            foreach (StatsGraphItemVMBase itemBase in vm.DisplayingItems)
            {
                ColumnItemVM item = (ColumnItemVM)itemBase;
                ContentPresenter container = (ContentPresenter)_itemsViewControl.ItemContainerGenerator.ContainerFromItem(item);
                container.ApplyTemplate();
                FrameworkElement bar = (FrameworkElement)_itemsViewControl.ItemTemplate.FindName("itemPanel", container);
                if (vm.Model.Orientation == enumOrientation.VERTICAL)
                {
                    bar.BeginAnimation(FrameworkElement.HeightProperty, new DoubleAnimation(item.ItemAniFromHeight, item.ItemAniToHeight, duration));
                }
                else
                {
                    bar.BeginAnimation(FrameworkElement.WidthProperty, new DoubleAnimation(item.ItemAniFromWidth, item.ItemAniToWidth, duration));
                }
            }
        }

        /// <summary>
        /// 生长时长：正常1秒，快的更短，慢的更长
        /// </summary>
        private static TimeSpan GrowTime(enumAnimationSpeed speed)
        {
            switch (speed)
            {
                case enumAnimationSpeed.VERY_FAST:
                    return TimeSpan.FromMilliseconds(300);
                case enumAnimationSpeed.FAST:
                    return TimeSpan.FromMilliseconds(600);
                case enumAnimationSpeed.SLOW:
                    return TimeSpan.FromMilliseconds(1500);
                case enumAnimationSpeed.VERY_SLOW:
                    return TimeSpan.FromMilliseconds(2000);
                default:
                    return TimeSpan.FromSeconds(1);
            }
        }
    }
}
