/*
 * Builds a 300-pixel-wide panel with up to two ClickPlaySpeedChangeSlider controls, one for each
 * non-null dictionary passed to the two-argument constructor. The height grows by 50 for each
 * slider added. Each slider's playSpeed range and tick marks come from the sorted integer keys of
 * its dictionary, and the public flags and references record which sliders exist.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CustomControls.ClickPlay;
using CustomControls.Common;

namespace CustomControls.Recorder
{
    /// <summary>
    /// RECSetView.xaml 的交互逻辑
    /// </summary>
    public partial class RECSetView : CommonBaseView
    {
        /// <summary>
        /// Only the two-argument constructor sets these, and only for a non-null dictionary; the
        /// parameterless constructor leaves them false and null.
        /// </summary>
        public bool hasSpeedChangeSlider = false;
        public bool hasToneChangeSlider = false;
        public ClickPlaySpeedChangeSlider speedChangeSlider = null;
        public ClickPlaySpeedChangeSlider toneChangeSlider = null;

        public RECSetView()
        {
            this.InitializeComponent();
        }


        public RECSetView(Dictionary<int, string> speedChangeDic, Dictionary<int, string> toneChangeDic)
        {
            this.InitializeComponent();
            this.Width = 300;
            // Height starts at 0 and grows by 50 per slider: both dictionaries give 100, one gives
            // 50, and two nulls leave a zero-height view.
            this.Height = 0;//压缩和变速、变调滑块都有,高度暂时命名为0
            if (null != speedChangeDic)
            {   //显示变速
                this.Height += 50;
                this.speedChangeSlider = new ClickPlaySpeedChangeSlider();
                this.speedChangeSlider.Visibility = Visibility.Visible;
                this.speedChangeSlider.IsEnabled = true;
                //将压缩的程度准备好
                int[] speedTimes = new int[speedChangeDic.Count];
                int index = 0;
                // Only the keys are used; the dictionary's values are not read here. A non-null
                // dictionary needs at least one key, because the first and last entries are read
                // after sorting.
                foreach (int intKey in speedChangeDic.Keys)
                {
                    speedTimes[index] = intKey;
                    index++;
                }
                // Sorting puts the smallest key first and the largest last: keys {3, -1, 1} become
                // [-1, 1, 3], giving Minimum -1, Maximum 3 and ticks at -1, 1 and 3.
                Array.Sort(speedTimes);
                this.speedChangeSlider.playSpeed.Minimum = speedTimes[0];
                this.speedChangeSlider.playSpeed.Maximum = speedTimes[speedTimes.Length - 1];

                DoubleCollection speedTicks = new DoubleCollection(speedTimes.Length);
                for (int i = 0; i < speedTimes.Length; i++)
                {
                    speedTicks.Add((double)speedTimes[i]);
                }
                this.speedChangeSlider.playSpeed.Ticks=speedTicks;
                this.speedChangeSlider.playSpeed.Tag = "变速";

                // Sliders are appended in order, so the speed slider, when present, comes before
                // the tone slider among panel's children.
                panel.Children.Add(this.speedChangeSlider);
                this.hasSpeedChangeSlider = true;
            }
            if (null != toneChangeDic)
            {
                //显示变调
                this.Height += 50;
                this.toneChangeSlider = new ClickPlaySpeedChangeSlider();
                this.toneChangeSlider.Visibility = Visibility.Visible;
                this.toneChangeSlider.IsEnabled = true;
                //将压缩的程度准备好
                int[] toneTimes = new int[toneChangeDic.Count];
                int index = 0;
                // Same key handling as the speed slider: the sorted keys set the range, with one
                // tick per key.
                foreach (int intKey in toneChangeDic.Keys)
                {
                    toneTimes[index] = intKey;
                    index++;
                }
                Array.Sort(toneTimes);
                this.toneChangeSlider.playSpeed.Minimum = toneTimes[0];
                this.toneChangeSlider.playSpeed.Maximum = toneTimes[toneTimes.Length - 1];

                DoubleCollection toneTicks = new DoubleCollection(toneTimes.Length);
                for (int i = 0; i < toneTimes.Length; i++)
                {
                    toneTicks.Add((double)toneTimes[i]);
                }
                this.toneChangeSlider.playSpeed.Ticks=toneTicks;
                this.toneChangeSlider.playSpeed.Tag = "变调";
                
                panel.Children.Add(this.toneChangeSlider);
                this.hasToneChangeSlider = true;
            }
        }
    }
}
