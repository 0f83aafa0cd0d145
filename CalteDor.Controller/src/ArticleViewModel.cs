using MainFrame.Foundation;
using MainFrame.Model;
using System.Collections.Generic;

namespace CalteDor.Controller
{
    /// <summary>
    /// 文章实体
    /// </summary>
    public class ArticleViewModel : BaseViewModel
    {
        /// <summary>
        /// 文章栏目
        /// </summary>
        public string ArticleChannel { get; set; }
        /// <summary>
        /// 文章title
        /// </summary>
        public string ArticleTitle { get; set; }
        /// <summary>
        /// 文章是否是广告
        /// </summary>
        public bool IsAds { get; set; }
        /// <summary>
        /// 文章图片
        /// </summary>
        public string TitleImage { get; set; }
        /// <summary>
        /// 文章作者
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 文章包含的页面集合
        /// </summary>
        public List<PageModel> PageList { get; set; }
    }
}
