/*
 * Every field is text, including IsAd and both page-number lists, so any flag or number is parsed
 * by the reader. Article fields and advert fields sit side by side in one entry.
 */
namespace MainFrame.Model
{
    /// <summary>
    /// 文章或广告（StructInfoModel.ArticleList 的一项）
    /// </summary>
    public class ArticleModel
    {
        public string IsAd { get; set; }
        public string ArticleChannel { get; set; }
        public string ArticleTitle { get; set; }
        public string TitleImage { get; set; }
        public string ArticlePageNumList { get; set; }
        public string AdChannel { get; set; }
        public string AdTitle { get; set; }
        public string AdTitleImage { get; set; }
        public string AdNote { get; set; }
        public string AdPageNumList { get; set; }
    }
}
