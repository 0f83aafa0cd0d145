/*
 * A view model that wraps one CommonBaseModel and turns its text fields into WPF-ready values. The
 * bounds string becomes a Rect in device units, the border keyword a Visibility, the width a
 * Thickness, and the bracketed RGB text a System.Drawing color. Other properties read and write
 * the model directly. Although it derives from the MvvmLight ViewModelBase, none of these
 * properties raise change notifications. Start and Close are empty virtual hooks that subclasses
 * such as VideoViewModel override.
 */
#region namespace

    using System;
    using System.Collections.Generic;
    using CustomControls.Core;
    using System.Windows;
    using System.Drawing;

#endregion namespace

namespace CustomControls.Common
{
    #region class


    /// <summary>
    /// Command可视控件基本类
    /// </summary>
    public class CommonBaseViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        //存放所有控件model的变量
        private CommonBaseModel baseModel;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="model"></param>
        public CommonBaseViewModel(CommonBaseModel model)
        {
            // The model is stored by reference, so every setter below writes straight into the
            // caller's model object.
            baseModel = model;
        }

        /// <summary>
        /// Leaves baseModel null. Every property below dereferences BaseModel, so BaseModel must be
        /// assigned before any of them is read or written.
        /// </summary>
        public CommonBaseViewModel()
        {
            

        }


        #region public properties


        /// <summary>
        /// 获取设置BaseModel值
        /// </summary>
        public CommonBaseModel BaseModel
        {
            get
            {
                return this.baseModel;
            }
            set
            {
                this.baseModel = value;
            }
        }
        /// <summary>
        /// 标识不同command控件类型
        /// </summary>
        public string ControlType
        {

            get
            {
                return BaseModel.Function_Type;
            }
            set
            {
                BaseModel.Function_Type = value;
            }
        }


        /// <summary>
        /// 边界、大小、位置
        /// </summary>
        public Rect Bound_Box
        {
            get
            {
                string[] boundBox = BaseModel.Bound_Box.Split(',',' ');
                return new Rect(Convert.ToDouble(boundBox[0]) * MainMsg.maindpi / 25.4,Convert.ToDouble(boundBox[1]) * MainMsg.maindpi / 25.4,Convert.ToDouble(boundBox[2])* MainMsg.maindpi / 25.4,Convert.ToDouble(boundBox[3]) * MainMsg.maindpi / 25.4);
            }
        }

        /// <summary>
        /// 控件id
        /// </summary>
        public int ID
        {
            get
            {
                return BaseModel.ID;
            }
            set
            {
                BaseModel.ID = value;
            }
        }

        /// <summary>
        /// 边界类型
        /// </summary>
        public Visibility BorderVisibility
        {
            get
            {
                // The comparison is exact and case-sensitive: only "NONE" hides the border, and
                // any other value, including null, shows it.
                if (BaseModel.Border == "NONE")
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
            set
            {
                // Only Collapsed writes "NONE"; Hidden and Visible both write "SOLID".
                if (value == Visibility.Collapsed)
                {
                    BaseModel.Border = "NONE";
                }
                else
                {
                    BaseModel.Border = "SOLID";
                }
            }
        }
        /// <summary>
        /// 边界宽度
        /// </summary>
        public Thickness BorderThickness
        {
            get
            {
                // The single width is applied uniformly to all four sides.
                return new Thickness(BaseModel.Border_Width);
            }
            set
            {
                // Only the Bottom side is stored back, so unequal sides set through this property
                // are lost.
                BaseModel.Border_Width = (float)value.Bottom;
            }
        }
        /// <summary>
        /// 边界颜色
        /// </summary>
        public Color BorderColor
        {
            get
            {
                string color = BaseModel.Border_Color;
                // 除去中间的括号
                color = color.Substring(1, color.Length - 2);
                // After the first and last characters are dropped, "[255 0 0 ]" becomes "255 0 0 "
                // and splits into "255", "0", "0" and an empty entry. Only the first three are
                // read, giving opaque red; alpha is always 255.
                string[] rgb = color.Split(',', ' ');
                return Color.FromArgb(255, Convert.ToInt32(rgb[0]), Convert.ToInt32(rgb[1]), Convert.ToInt32(rgb[2]));
            }
            set
            {
                // The setter writes "[R G B ]", so the value round-trips through the getter above.
                // Any alpha in the assigned color is discarded.
                BaseModel.Border_Color = "[" + value.R.ToString() + " " + value.G.ToString() + " " + value.B.ToString() + " ]";
            }

        }
        /// <summary>
        /// Logo图像位置
        /// </summary>
        public string LogoLocation
        {
            get
            {
                return BaseModel.Logo_Loc;
            }
            set
            {
                BaseModel.Logo_Loc = value;
            }
        }
        /// <summary>
        /// Logo图片位置
        /// </summary>
        public LogoPos LogoPos
        {
            get
            {
                return BaseModel.Logo_Pos;
            }
            set
            {
                BaseModel.Logo_Pos = value;
            }
        }

        /// <summary>
        /// 动画效果
        /// </summary>
        public List<AnimationModel> Animation_Array
        {
            get
            {
                return BaseModel.Animation_Array;
            }
            set
            {
                BaseModel.Animation_Array = value;
            }
        }
        #endregion public properties


        /// <summary>
        /// Empty lifecycle hooks; VideoViewModel overrides both and just calls the base.
        /// </summary>
        public virtual void Start()
        { }
        public virtual void Close() { }
    }

    #endregion class
}
