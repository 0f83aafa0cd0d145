/*
 * Builds a slider from the integer keys of a dictionary. The keys are sorted and become the
 * slider's minimum, maximum and tick positions. The type argument picks the title text, and the
 * first five sorted keys are written into the mark labels.
 */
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
        /// The dictionary values are not read here; only the keys shape the slider.
        /// </summary>
        public RECSliderView(Dictionary<int, String> changeDic, int type)
        {
            this.InitializeComponent();

            int[] keys = new int[changeDic.Count];
            int i = 0;
            foreach (int key in changeDic.Keys)
            {
                keys[i] = key;
                i++;
            }

            // Sorting makes keys[0] the minimum and the last entry the maximum, whatever order
            // the dictionary returns its keys in. changeDic must hold at least one key, or
            // keys[0] throws.
            Array.Sort(keys);
            slider.Minimum = keys[0];
            slider.Maximum = keys[keys.Length - 1];

            DoubleCollection ticks = new DoubleCollection(keys.Length);
            for (int j = 0; j < keys.Length; j++)
            {
                ticks.Add((double)keys[j]);
            }
            slider.Ticks = ticks;

            // A type other than 0 or 1 leaves the title as defined in XAML.
            if (type == 0)
            {
                this.title.Text = "变速";
            }
            else if (type == 1)
            {
                this.title.Text = "变调";
            }
            // Only the first five sorted keys get a label. For example, keys {2, -2, 0} fill mark1
            // to mark3 with -2, 0 and 2, and mark4 and mark5 keep their XAML text.
            for (int j = 0; j < keys.Length; j++)
            {
                if (j == 0)
                {
                    this.mark1.Text = keys[0].ToString();
                }
                else if (j == 1)
                {
                    this.mark2.Text = keys[1].ToString();
                }
                else if (j == 2)
                {
                    this.mark3.Text = keys[2].ToString();
                }
                else if (j == 3)
                {
                    this.mark4.Text = keys[3].ToString();
                }
                else if (j == 4)
                {
                    this.mark5.Text = keys[4].ToString();
                }

            }

        }

    }
}
