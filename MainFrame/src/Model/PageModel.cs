/*
 * Holds one page's identity and file paths in two layers. Default* paths are set first, and
 * UpdatePageResInfo copies them into the current paths. Those have private setters, so only that
 * method changes them, and every current path is null until it runs.
 */
namespace MainFrame.Model
{
    /// <summary>
    /// 页面实体：PageModelManager 先设置 Default* 路径，UpdatePageResInfo 再得出当前使用的资源路径
    /// </summary>
    public class PageModel
    {
        /// <summary>
        /// 页面在页面列表中的位置（从1开始）
        /// </summary>
        public int PageIndex { get; set; }
        public int PageID { get; set; }
        public string ArticleTitle { get; set; }
        /// <summary>
        /// 角标图片
        /// </summary>
        public string EndorseImage { get; set; }

        public string DefaultCEBXPath { get; set; }
        public string DefaultJPGPath { get; set; }
        public string DefaultPageXmlPath { get; set; }
        public string DefaultThumbPath { get; set; }

        /// <summary>
        /// 背景音乐文件（完整路径）
        /// </summary>
        public string BGMusicNameInPages { get; set; }
        public bool BGMusicPlayLoop { get; set; }

        /// <summary>
        /// 当前页面文件；插件（Plugins\*.exfc）放在它所在的目录里
        /// </summary>
        public string CEBXPath { get; private set; }
        public string JPGPath { get; private set; }
        public string PageXmlPath { get; private set; }
        public string ThumbPath { get; private set; }

        /// <summary>
        /// 由 Default* 路径得出当前路径；没有 CEBX 页面文件时，以页面图片所在目录为页面目录
        /// </summary>
        public void UpdatePageResInfo()
        {
            // A missing CEBX file falls back to the image path: DefaultCEBXPath null and
            // DefaultJPGPath "p1.jpg" give a CEBXPath of "p1.jpg". With both null, CEBXPath stays
            // null.
            CEBXPath = DefaultCEBXPath ?? DefaultJPGPath;
            JPGPath = DefaultJPGPath;
            PageXmlPath = DefaultPageXmlPath;
            ThumbPath = DefaultThumbPath;
        }
    }
}
