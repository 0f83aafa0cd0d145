/*
 * Plain settings for a sharing control, all held as strings, including the share box and image
 * path, added on top of the common base model.
 */
using System;
using System.Windows;
using CustomControls.Common;

namespace CustomControls.WeiBo
{
    public class WeiBoModel : CommonBaseModel
    {
        public String WeiBo_Type { get; set; }
        public String WeiBo_Info { get; set; }
        public String Share_Func_Box { get; set; }
        public String Share_Func_Img_Path { get; set; }
        public string Share_Default_Message { get; set; }
    }
}
