/*
 * Derives the page address and the visibility of the navigation bar and embedded browser from the
 * model, for HylnkView to bind to.
 */
using System.Windows;
using CustomControls.Common;

namespace CustomControls.Hylnk
{
    /// <summary>
    /// 超链接组件的 ViewModel：页面地址以及导航条、内嵌浏览器是否显示
    /// </summary>
    public class HylnkViewModel : CommonBaseViewModel
    {
        public HylnkViewModel(HylnkModel model, string rootPath)
            : base(model)
        {
            Model = model;
            // The root path is fixed at construction and used only by Url.
            JournalDataPath = rootPath;
        }

        public HylnkModel Model { get; set; }

        public string JournalDataPath { get; set; }

        /// <summary>
        /// 本地文件的 URL 相对 JournalDataPath，直接相接；否则按原样使用
        /// </summary>
        public string Url
        {
            get
            {
                // No separator is inserted. For example, "C:\data\" plus "web\index.html" gives
                // "C:\data\web\index.html", so JournalDataPath must end with one.
                return Model.Local_File ? JournalDataPath + Model.URL : Model.URL;
            }
        }

        /// <summary>
        /// 导航条（后退、前进、刷新）
        /// </summary>
        public Visibility NavBarVisible
        {
            get
            {
                return Model.Need_Nav_Bar ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Allow_Safari 时页面在系统浏览器中打开，控件只是点击区域，不显示内嵌浏览器
        /// </summary>
        public Visibility BrowserVisible
        {
            get
            {
                return Model.Allow_Safari ? Visibility.Collapsed : Visibility.Visible;
            }
        }
    }
}
