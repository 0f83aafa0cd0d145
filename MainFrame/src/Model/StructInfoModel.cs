/*
 * A plain data holder for one magazine's structure: its page direction, several string-valued
 * lists and base locations, and the background-music and article collections, each of which starts
 * empty.
 */
using System.Collections.Generic;

namespace MainFrame.Model
{
    /// <summary>
    /// 杂志结构（JournalData\&lt;DocBaseLoc&gt;\&lt;DocInfoName&gt;）
    /// </summary>
    public class StructInfoModel
    {
        public EnumPageMainDirection PageMainDirection { get; set; }
        public string PageList { get; set; }
        public string PageMapList { get; set; }
        public string AdPageStartID { get; set; }
        public string ThumbImgBaseLoc { get; set; }
        public string TitleImgBaseLoc { get; set; }
        public string BGMusicBaseLoc { get; set; }
        public string EndorsePageList { get; set; }
        public string EndorsePageMapList { get; set; }

        /// <summary>
        /// Both lists start empty, so callers can Add without a null check; the setters can still
        /// swap in another list or null.
        /// </summary>
        private List<BGMusicModel> _BGMusicList = new List<BGMusicModel>();
        public List<BGMusicModel> BGMusicList { get { return _BGMusicList; } set { _BGMusicList = value; } }

        private List<ArticleModel> _ArticleList = new List<ArticleModel>();
        public List<ArticleModel> ArticleList { get { return _ArticleList; } set { _ArticleList = value; } }
    }
}
