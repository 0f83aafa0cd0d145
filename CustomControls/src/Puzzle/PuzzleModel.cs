using System.Collections.Generic;
using CustomControls.Core;
using CustomControls.Common;

namespace CustomControls.Puzzle
{
    /// <summary>
    /// Data for a puzzle page: the cover image, the piece images and the ranking rule.
    /// </summary>
    public class PuzzleModel : CommonBaseModel
    {
        /// <summary>
        /// 封面地址
        /// </summary>
        public string Poster_Loc { get; set; }

        /// <summary>
        /// 图片地址列表
        /// </summary>
        public List<ImageModel> Puzzle_Image_List { get; set; }
        /// <summary>
        /// 评级参数
        /// </summary>             
        public Rank Rank_Param { get; set; }

    }

    /// <summary>
    /// Rank_Dead_Line is kept as raw text; nothing here parses it as a date.
    /// </summary>
    public class Rank
    {
        /// <summary>
        /// 拼图排名描述
        /// </summary>
        public int Rank_Num { get; set; }
        /// <summary>
        /// 排名排序，正数排或倒数排
        /// </summary>
        public enumRankOrder Rank_Order { get; set; }
        /// <summary>
        /// 考核的截至时间
        /// </summary>
        public string Rank_Dead_Line { get; set; }
    }
}
