/*
 * The same four templates as AdInfoModel, here for ordinary content pages.
 */
namespace MainFrame.Model
{
    /// <summary>
    /// 正文页文件模板：第一个 # 为 PageID，第二个 # 为方向（H/V）
    /// </summary>
    public class PageInfoModel
    {
        public string PagePathName { get; set; }
        public string PageXMLPathName { get; set; }
        public string ImagePathName { get; set; }
        public string ImageEndorsePathName { get; set; }
    }
}
