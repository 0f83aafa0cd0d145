using System.Collections.Generic;
using CustomControls.Common;

namespace CustomControls.Popup
{
    /// <summary>
    /// 多状态键参数（PopupModel.Multi_Status_Info）。Status_Num and Object_Num are stored apart
    /// from their arrays, as ICO_Num is.
    /// </summary>
    public class MultiStatusModel
    {
        /// <summary>
        /// "true": only one status open at a time; PopupViewModel sets it when missing
        /// </summary>
        public string Is_Mutex { get; set; }

        public bool Show_First_Status { get; set; }

        /// <summary>
        /// 嵌入的组件是否显示关闭按钮
        /// </summary>
        public bool Close_By_Button { get; set; }

        public int Status_Num { get; set; }

        public List<StatusModel> Status_Array { get; set; }
    }

    /// <summary>
    /// 一个状态：同时打开的一组对象
    /// </summary>
    public class StatusModel
    {
        public int Object_Num { get; set; }

        public List<ObjectModel> Object_Array { get; set; }
    }

    /// <summary>
    /// 状态中的一个对象：图片、组件（plist）或页码
    /// </summary>
    public class ObjectModel
    {
        public enumObjectType Object_Type { get; set; }

        /// <summary>
        /// 图片或组件文件的路径；PAGE 对象为页码
        /// </summary>
        public string Object_Path { get; set; }

        /// <summary>
        /// 位置大小（毫米）"x y w h"
        /// </summary>
        public string Object_Box { get; set; }
    }
}
