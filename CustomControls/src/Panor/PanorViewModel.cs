/*
 * Holds the panorama model together with the data folder path, joins that path onto the poster and
 * image names, and keeps the drag position Turn normalized to one revolution for PanorView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CustomControls.Common;
using CustomControls.Core;

namespace CustomControls.Panor
{
    /// <summary>
    /// 全景图组件的 ViewModel。路径都加上 JournalDataPath；Turn 记录全景转过的比例。
    /// </summary>
    public class PanorViewModel : CommonBaseViewModel
    {
        public PanorViewModel(PanorModel model, string journalDataPath)
            : base(model)
        {
            this.Model = model;
            this.JournalDataPath = journalDataPath;
        }

        public PanorModel Model { get; set; }

        /// <summary>
        /// 日志数据路径
        /// </summary>
        public string JournalDataPath { get; set; }

        /// <summary>
        /// 封面的完整路径；没有封面时为 null，直接显示全景
        /// </summary>
        public string Poster_Loc
        {
            // The plain null check lets the view hide the poster when none is configured.
            get { return this.Model.Poster_Loc == null ? null : this.JournalDataPath + this.Model.Poster_Loc; }
        }

        /// <summary>
        /// 全景图片的完整路径，按顺序从左到右拼成一圈
        /// </summary>
        public List<string> Image_List
        {
            // A new list is built on every read. LoadControl and UnLoadControl therefore get the
            // same paths only while JournalDataPath and the model stay unchanged.
            get { return this.Model.Image_List.Select(image => this.JournalDataPath + image.Image_Loc).ToList(); }
        }

        private double _Turn;
        /// <summary>
        /// 全景向右转过一圈的比例，在 0（含）与 1 之间：拖过一端时从另一端接上，
        /// 如 -0.25 记为 0.75，1.5 记为 0.5。
        /// </summary>
        public double Turn
        {
            get { return this._Turn; }
            set
            {
                // Subtracting the floor wraps any value into [0, 1). For example, 2.0 becomes 0
                // and -1.1 becomes 0.9 (up to rounding).
                this._Turn = value - Math.Floor(value);
                // The change is announced even when the wrapped value equals the old one.
                this.RaisePropertyChanged("Turn");
            }
        }
    }
}
