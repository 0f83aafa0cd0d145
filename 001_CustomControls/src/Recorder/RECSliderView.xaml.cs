using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using CustomControls.Common;

namespace CustomControls.Recorder
{
    public partial class RECSliderView : CommonBaseView
    {
        public RECSliderView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the slider from the keys of changeDic. The sorted keys set the range and the
        /// ticks. Type 0 sets the speed title and type 1 the pitch title; any other value leaves
        /// the title unset.
        /// </summary>
        public RECSliderView(Dictionary<int, String> changeDic, int type)
        {
            this.InitializeComponent();

            int[] intKey = new int[changeDic.Count];
            int i = 0;
            foreach (int sliderkey in changeDic.Keys)
            {
                intKey[i] = sliderkey;
                i++;
            }

            // Sorting makes intKey[0] the minimum and the last entry the maximum, whatever order
            // the dictionary returns its keys in. changeDic must hold at least one key, or
            // intKey[0] throws.
            Array.Sort(intKey);
            slider.Minimum = intKey[0];
            slider.Maximum = intKey[intKey.Length - 1];

            DoubleCollection myCollection = new DoubleCollection(intKey.Length);
            for (int j = 0; j < intKey.Length; j++)
            {
                myCollection.Add((double)intKey[j]);
            }
            slider.Ticks = myCollection;

            if (type == 0)
            {
                this.title.Text = "变速";
            }
            else if (type == 1)
            {
                this.title.Text = "变调";
            }
            // Only the first five sorted keys get a label, mark1 to mark5 from left to right. Any
            // further keys still become ticks but have no label.
            for (int j = 0; j < intKey.Length; j++)
            {
                if (j == 0)
                {
                    this.mark1.Text = intKey[0].ToString();
                }
                else if (j == 1)
                {
                    this.mark2.Text = intKey[1].ToString();
                }
                else if (j == 2)
                {
                    this.mark3.Text = intKey[2].ToString();
                }
                else if (j == 3)
                {
                    this.mark4.Text = intKey[3].ToString();
                }
                else if (j == 4)
                {
                    this.mark5.Text = intKey[4].ToString();
                }

            }

        }

    }
}
