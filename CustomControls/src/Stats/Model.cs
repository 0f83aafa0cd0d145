/*
 * Plain data holders for chart items. StatGraphItemModel carries one item's name, value, colour
 * string and note, and a list of ItemData entries, each pairing a string key with a numeric value.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CustomControls.Stats
{
    public class ItemData
    {
        public string DataKey { get; set; }
        public double DataVal { get; set; }
    }

    public class StatGraphItemModel
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 数值
        /// </summary>
        public double Value { get; set; }
        /// <summary>
        /// 颜色
        /// </summary>
        public string ItemColor { get; set; }
        /// <summary>
        /// 注释
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Not initialised, so it is null until assigned.
        /// </summary>
        public List<ItemData> ItemDatas { get; set; }
        
    }
}
