/*
 * Four file-name templates for advert pages: the page file, its XML, its image and its endorse
 * image.
 */
namespace MainFrame.Model
{
    /// <summary>
    /// 广告页文件模板：第一个 # 为 PageID，第二个 # 为方向（H/V）
    /// </summary>
    public class AdInfoModel
    {
        public string AdPagePathName { get; set; }
        public string AdPageXMLPathName { get; set; }
        public string AdImagePathName { get; set; }
        public string ImageEndorsePathName { get; set; }
    }
}
