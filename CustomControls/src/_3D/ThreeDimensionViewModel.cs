/*
 * Converts the 3D model's text settings into numbers at construction and exposes them to the view.
 * CurScale and CurAngleDegree raise PropertyChanged on every set, even when the value is
 * unchanged, so bindings follow each assignment.
 */
using System;
using System.Windows.Media.Media3D;
using CustomControls.Common;

namespace CustomControls._3D
{
    /// <summary>
    /// 3D 模型控件的 ViewModel。模型把缩放许可、初始角度和初始缩放存为字符串，这里换成数值；
    /// CurScale 与 CurAngleDegree 通知界面，视图的变换绑定它们。
    /// </summary>
    public class ThreeDimensionViewModel : CommonBaseViewModel
    {
        public ThreeDimensionViewModel(ThreeDimensionModel model)
            : base(model)
        {
            this.Model = model;
            // 没有 InitScale 时按原大小显示
            this._CurScale = model.InitScale == null ? 1 : Convert.ToDouble(model.InitScale);
            // InitAngleDegree 是绕 X、Y、Z 轴的角度，如 "30 45 0"
            if (model.InitAngleDegree != null)
            {
                // Splitting on commas and spaces with empty parts dropped reads "30, 45, 0" and
                // "30 45 0" the same way. Fewer than three parts throws, and without the setting
                // the angle stays at (0, 0, 0).
                string[] degrees = model.InitAngleDegree.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                this._CurAngleDegree = new Vector3D(Convert.ToDouble(degrees[0]), Convert.ToDouble(degrees[1]), Convert.ToDouble(degrees[2]));
            }
        }

        public ThreeDimensionModel Model { get; set; }

        /// <summary>
        /// 日志数据路径，ControlHelper 在构造之后设置
        /// </summary>
        public string JournalDataPath { get; set; }

        /// <summary>
        /// .obj 文件的完整路径
        /// </summary>
        public string _3DFilePath
        {
            // This is plain string joining, so JournalDataPath must be set first and must already
            // end with a path separator.
            get { return this.JournalDataPath + this.Model._3DFilePath; }
        }

        /// <summary>
        /// 是否允许滚轮缩放（"true" / "false"，没有时不允许）
        /// </summary>
        public bool AllowScale
        {
            // Convert.ToBoolean returns false for null, accepts "true" and "false" in any letter
            // case, and throws FormatException on any other text.
            get { return Convert.ToBoolean(this.Model.AllowScale); }
        }

        public enumRotateStyle RotateStyle
        {
            get { return this.Model.RotateStyle; }
        }

        private double _CurScale;
        /// <summary>
        /// 当前缩放
        /// </summary>
        public double CurScale
        {
            get { return this._CurScale; }
            set
            {
                this._CurScale = value;
                this.RaisePropertyChanged("CurScale");
            }
        }

        private Vector3D _CurAngleDegree;
        /// <summary>
        /// 当前绕 X、Y、Z 轴旋转的角度
        /// </summary>
        public Vector3D CurAngleDegree
        {
            get { return this._CurAngleDegree; }
            set
            {
                this._CurAngleDegree = value;
                this.RaisePropertyChanged("CurAngleDegree");
            }
        }
    }
}
