/*
 * Plain data holders with no logic. WeiBoItemModel holds what one displayed item shows, and its
 * sub-prefixed members describe a nested item. WeiBoLocalDataModel wraps a list of
 * WeiBoLocalDataItemModel records named in snake_case.
 */
using System.Collections.Generic;


using System.Windows;
using Microsoft.Win32;
using CustomControls.Common;

using System.Windows.Threading;

namespace CustomControls.WeiBo
{
    public class WeiBoItemModel
    {
        public string UserThumbImg { get; set; }
        public string NickName { get; set; }
        public string CreatTime { get; set; }
        public string MainText { get; set; }
        public Visibility MainTextVisibility { get; set; }
        public string ContentImg { get; set; }


        public string subNickName { get; set; }
        public string subMainText{ get; set; }
        public Visibility subMainTextVisibility { get; set; }
        public string subContentImg { get; set; }

    }

    public class WeiBoLocalDataModel
    {

        /// <summary>
        /// There is no initializer, so the list is null until it is assigned.
        /// </summary>
        public List<WeiBoLocalDataItemModel> WeiBoData_Array { get; set; }

    }

  
    public class WeiBoLocalDataItemModel   
    {

        ///发布时间
        public string created_at { get; set; }
        ///文字
        public string text { get; set; }
        public string thumbnail_pic { get; set; }
        ///用户名
        public string screen_name { get; set; }

        public string profile_image_url { get; set; }

        /// <summary>
        /// The retweeted_status_ members hold the text, picture and author name of a second, nested
        /// item.
        /// </summary>
        public string retweeted_status_text { get; set; }
        public string retweeted_status_thumbnail_pic { get; set; }
        public string retweeted_status_screen_name { get; set; }
    }
}
