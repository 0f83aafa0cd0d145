#region namespace

using System.Collections.Generic;
using CustomControls.Core;

#endregion namespace

namespace  CustomControls.Common
{
    #region class


    /// <summary>
    /// Command可视控件基本类
    /// </summary>
    public class CommonBaseModel
    {
        #region public properties




        /// <summary>
        /// 标识不同command控件类型
        /// </summary>
        public string Function_Type { get; set; }

        /// <summary>
        /// 控件id
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 边界、大小、位置
        /// </summary>
        public string Bound_Box { get; set; }

        /// <summary>
        /// 边界类型
        /// </summary>
        public string Border { get; set; }

        /// <summary>
        /// 边界宽度
        /// </summary>
        public float Border_Width { get; set; }

        /// <summary>
        /// 边界颜色
        /// </summary>
        public string Border_Color { get; set; }

        /// <summary>
        /// Logo图像位置
        /// </summary>
        public string Logo_Loc { get; set; }

        /// <summary>
        /// Logo图片位置
        /// </summary>
        public LogoPos Logo_Pos { get; set; }

        /// <summary>
        /// Logo图像缩放比例
        /// </summary>
        public float Logo_Scale { get; set; }

        /// <summary>
        /// 动画效果
        /// </summary>
        public List<AnimationModel> Animation_Array { get; set; }
        #endregion public properties
    }

    #endregion class
}
