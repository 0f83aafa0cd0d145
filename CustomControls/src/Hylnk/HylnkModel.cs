/*
 * Hyperlink model that GenerateModelObj fills from the XML generated for Function_Type HYLNK. Each
 * property name matches a plist key, and the bool properties read the lower-cased true/false text.
 * XmlSerializer needs the public parameterless constructor to create it.
 */
using System.Xml.Serialization;
using CustomControls.Common;

namespace CustomControls.Hylnk
{
    /// <summary>
    /// HylnkModel.cs
    /// </summary>
    public class HylnkModel : CommonBaseModel
    {
        public HylnkModel()
        {
        }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string URL
        {
            get;
            set;
        }

        /// <summary>
        /// 标识是否为本地文件
        /// </summary>
        public bool Local_File
        {
            get;
            set;
        }

        /// <summary>
        /// 是否允许使用Safari
        /// </summary>
        public bool Allow_Safari
        {
            get;
            set;
        }

        /// <summary>
        /// 是否适应屏幕大小
        /// </summary>
        public bool Scale_To_Fit
        {
            get;
            set;
        }

        /// <summary>
        /// 需求导航条
        /// </summary>
        public bool Need_Nav_Bar
        {
            get;
            set;
        }
    }
}
