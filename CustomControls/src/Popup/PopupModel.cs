/*
 * Data for the popup control: CommonBaseModel plus multi-state key settings and a list of ICO
 * images, with how many to show and whether they flash.
 */
using System.Collections.Generic;
using CustomControls.Common;

namespace CustomControls.Popup
{
    public class PopupModel : CommonBaseModel
    {
        /// <summary>
        /// 多状态键参数
        /// </summary>                     
        public MultiStatusModel Multi_Status_Info { get; set; }
        /// <summary>
        /// ICO图是否闪烁
        /// </summary>                    
        public bool ICO_Flash { get; set; }
        /// <summary>
        /// 显示ICO图的个数
        /// </summary>                    
        public int ICO_Num { get; set; }
        /// <summary>
        /// ICO数组
        /// </summary>
        public List<ICOModel> ICO_Array { get; set; }
    }
}
