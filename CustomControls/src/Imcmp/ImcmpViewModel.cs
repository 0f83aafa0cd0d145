/*
 * Exposes an image-compare model to bindings. Width, height, directory and slider path pass
 * straight through to the model. Orientation and the initial ratio are kept as text in the model
 * and parsed on every read. Image names are kept as one comma-joined string and read back as full
 * paths built from JournalDataPath and Image_Directory.
 */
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
    public class ImcmpViewModel : CustomControls.Common.CommonBaseViewModel
    {
        public ImcmpViewModel(ImCmpModel model)
            : base(model)
        {
            // The same model goes to the base class and to Model, and every pass-through property
            // reads Model, so it must not be null.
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
        public bool Horizontal
        {
            get
            {
                bool horizontal = true;
                // Only the text "false", in any letter case, gives a vertical layout. A null value
                // or any other text reads as horizontal.
                if ((null != Model.Horizontal) && (Model.Horizontal.ToLower() == "false"))
                {
                    horizontal = false;
                }
                return horizontal;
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
                double ratio = 0.5;
                if (null != Model.Init_Ratio)
                {
                    ratio = Convert.ToDouble(Model.Init_Ratio);
                }
                return ratio;
            }

            set
            {
                Model.Init_Ratio = value.ToString();
            }
        }
        public List<string> Image_Names
        {
            get
            {
                // Each name becomes JournalDataPath + Image_Directory + backslash + name. For
                // example, "a.png,b.png" gives two paths ending in "\a.png" and "\b.png". A null
                // Image_Name throws here.
                string[] names = Model.Image_Name.Split(',');
                List<string> paths = new List<string>();
                for (int i = 0; i < names.Count(); i++)
                {
                    paths.Add(JournalDataPath + Image_Directory + "\\" + names[i]);
                }
                return paths;
            }

            set
            {
                // Joins the names with commas and drops the trailing comma, so ["a","b"] stores
                // "a,b" and an empty list stores an empty string. Names are stored as given, not
                // as the full paths the getter returns.
                string joined = "";
                foreach (string  s in value)
                {
                    joined += s;
                    joined += ",";
                }
                Model.Image_Name = joined.Length == 0 ? joined : joined.Remove(joined.Length - 1);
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
        /// <summary>
        /// Error_Image is held in the view model rather than in Model, and it is the only property
        /// here that raises change notification.
        /// </summary>
        private string _Error_Image;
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
