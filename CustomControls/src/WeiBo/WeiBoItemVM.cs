using System.Windows;

namespace CustomControls.WeiBo
{
    /// <summary>
    /// singleWeiBo 模板所绑定的一条微博：发布人的头像、昵称、时间、正文和图片，以及转发的正文和图片。
    /// Each fetched page replaces the whole item list, so the values are set once, before display.
    /// </summary>
    public class WeiBoItemVM
    {
        public string UserThumbImg { get; set; }
        public string NickName { get; set; }
        public string CreatTime { get; set; }
        public string MainText { get; set; }
        public Visibility MainTextVisibility { get; set; }
        public string ContentImg { get; set; }

        public string subMainText { get; set; }
        public Visibility subMainTextVisibility { get; set; }
        public string subContentImg { get; set; }
    }
}
