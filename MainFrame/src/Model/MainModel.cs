/*
 * Holds the magazine's root settings, mostly as text, so page counts, layout codes and direction
 * codes are parsed by whoever reads them. Each BaseLoc and InfoName pair covers documents, pages
 * or adverts. The two nested enums choose the page file format and the page content format.
 */
namespace MainFrame.Model
{
    /// <summary>
    /// 杂志根配置（JournalData\MagInfo.plist）
    /// </summary>
    public class MainModel
    {
        public enum enumPageFileType
        {
            CEBXFile,
            XMLFile
        }

        public enum enumPageCotentType
        {
            Jpg,
            Pdf
        }

        public string MagGUID { get; set; }
        /// <summary>
        /// 页数
        /// </summary>
        public string MagPage { get; set; }
        /// <summary>
        /// "0"：每页一个目录项
        /// </summary>
        public string PagesLayout { get; set; }
        /// <summary>
        /// Resolution is the only number here; both view sizes stay strings.
        /// </summary>
        public int Resolution { get; set; }
        public string VerticalViewSize { get; set; }
        public string HorizontalViewSize { get; set; }
        /// <summary>
        /// "0"：竖版，"1"：横版，"2"：双向
        /// </summary>
        public string PageDirection { get; set; }
        public string DocBaseLoc { get; set; }
        public string DocInfoName { get; set; }
        public string PageBaseLoc { get; set; }
        public string PageInfoName { get; set; }
        public string AdBaseLoc { get; set; }
        public string AdPageInfoName { get; set; }
        public string PluginResBaseLoc { get; set; }
        public enumPageFileType PageFileType { get; set; }
        public enumPageCotentType PageCotentType { get; set; }
    }
}
