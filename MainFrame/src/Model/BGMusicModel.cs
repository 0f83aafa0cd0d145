/*
 * The range stays as text in PageNumRange while PageNumList holds integers; this class derives
 * neither from the other.
 */
using System.Collections.Generic;

namespace MainFrame.Model
{
    /// <summary>
    /// 背景音乐：PageNumRange 为 "起始页,结束页"
    /// </summary>
    public class BGMusicModel
    {
        public string BGMusicNameInPages { get; set; }
        public string PageNumRange { get; set; }
        public List<int> PageNumList { get; set; }
        public bool PlayLoop { get; set; }
    }
}
