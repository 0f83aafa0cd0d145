using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Command;
using CustomControls.Common;
using System.Collections.Generic;
using CustomControls.Popup;
using CustomControls.Core;
using GalaSoft.MvvmLight.Messaging;
using System.Linq;

namespace CustomControls.Imcmp
{
    /// <summary>
    /// Most properties read and write the model directly. Only Error_Image raises a change
    /// notification.
    /// </summary>
    public class ImcmpViewModel : CustomControls.Common.CommonBaseViewModel
    {
        public ImcmpViewModel(ImCmpModel model)
            : base(model)
        {
            Model = model;
        }
        private ImCmpModel _ImCmpModel;
        public ImCmpModel Model
        {
            get { return _ImCmpModel; }

            set
            {
                _ImCmpModel = value;
            }
        }

        public string JournalDataPath { get; set; }

        public int Image_Width
        {
            get { return Model.Image_Width; }

            set
            {
                Model.Image_Width = value;
            }
        }
        public int Image_Height
        {
            get { return Model.Image_Height; }

            set
            {
                Model.Image_Height = value;
            }
        }
        public string Image_Directory
        {
            get { return Model.Image_Directory; }

            set
            {
                Model.Image_Directory = value;
            }
        }
        /// <summary>
        /// Only a stored "false", in any letter case, turns this off. Null or any other text reads
        /// as true. The setter stores "True" or "False".
        /// </summary>
        public bool Horizontal
        {
            get
            {
                bool tmpH = true;
                if ((null != Model.Horizontal) && (Model.Horizontal.ToLower() == "false"))
                {
                    tmpH = false;
                }
                return tmpH;
            }

            set
            {
                Model.Horizontal = value.ToString();
            }
        }

        public double Init_Ratio
        {
            get
            {
                double tmpR = 0.5;
                if (null != Model.Init_Ratio)
                {
                    tmpR = Convert.ToDouble(Model.Init_Ratio);
                }
                return tmpR;
            }

            set
            {
                Model.Init_Ratio = value.ToString();
            }
        }
        /// <summary>
        /// Each comma-separated name gets JournalDataPath, Image_Directory and a backslash in
        /// front, so "a.png,b.png" gives two full paths. A null Image_Name throws.
        /// </summary>
        public List<string> Image_Names
        {
            get
            {
                string[] imgStr = Model.Image_Name.Split(',');
                List<string> imgStrList = new List<string>();
                for (int i = 0; i < imgStr.Count(); i++)
                {
                    imgStrList.Add(JournalDataPath + Image_Directory + "\\" + imgStr[i]);
                }
                return imgStrList;
            }

            set
            {
                List<string> imgStrList = value;
                string imgStr = "";
                foreach (string  s in imgStrList)
                {
                    imgStr += s;
                    imgStr += ",";
                }
                Model.Image_Name = imgStr.Length == 0 ? imgStr : imgStr.Remove(imgStr.Length - 1);
            }
        }

        public String Slider_Img_Path
        {
            get { return Model.Slider_Img_Path; }
            set
            {
                Model.Slider_Img_Path = value;
            }
        }
        private string _Error_Image;
        /// <summary>
        /// This is the one property here that notifies bindings when it changes.
        /// </summary>
        public string Error_Image
        {
            get
            {
                return _Error_Image;
            }

            set
            {
                _Error_Image = value;
                RaisePropertyChanged("Error_Image");
            }
        }


    }
}
