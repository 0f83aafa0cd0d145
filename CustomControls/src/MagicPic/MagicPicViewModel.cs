/*
 * Adapts a MagicPicModel for binding. The element settings read and write straight through to the
 * model, while Image_Loc and Element_Loc keep their own values and raise change notifications.
 * Read-only properties derive animation parameters from the model: they parse the size and rotate
 * range strings into numeric bounds, with defaults when a range is null, and set rotation
 * auto-reverse from the rotate style. Start and Close only defer to the base class.
 */
using CustomControls.Common;
using System;

using System.Windows.Media.Imaging;
namespace CustomControls.MagicPic
{
    public class MagicPicViewModel : CommonBaseViewModel
    {
        private MagicPicModel _magicPicModel = null;
        public MagicPicModel Model { get{return _magicPicModel; }set{this._magicPicModel = value; }}
        public BitmapImage magicbmp;
        public string elementbmp;
        /// <summary>
        /// The base constructor gets the model and Model keeps it. Every pass-through and derived
        /// property dereferences Model, so a null model makes them throw NullReferenceException.
        /// </summary>
        public MagicPicViewModel(MagicPicModel model):base(model) { this.Model = model; }

     
        public string JournalDataPath { get; set; }

        private BitmapImage _Image_Loc;
        public BitmapImage Image_Loc { get { return this._Image_Loc; } set { this._Image_Loc = value; this.RaisePropertyChanged("Image_Loc"); } }

        private string _Element_Loc;
        public string Element_Loc { get { return this._Element_Loc; } set { this._Element_Loc = value; this.RaisePropertyChanged("Element_Loc"); } }
        /// <summary>
        /// Pass-through properties keep no state of their own and raise no PropertyChanged when
        /// set.
        /// </summary>
        public enumAnimationPath Animation_Path { get { return this.Model.Animation_Path; } set { this.Model.Animation_Path = value; } }
        public int Element_Num { get { return this.Model.Element_Num; } set { this.Model.Element_Num = value; } }
        public string Element_Size_Range { get { return this.Model.Element_Size_Range; } set { this.Model.Element_Size_Range = value; } }
        public string Element_Rotate_Range { get { return this.Model.Element_Rotate_Range; } set { this.Model.Element_Rotate_Range = value; } }
        /// <summary>
        /// Maps to the model's Element_Path_Style under a different name.
        /// </summary>
        public enumElementPathStyle AniPathType { get { return this.Model.Element_Path_Style; } set { this.Model.Element_Path_Style = value; } }
        public enumInteractionStyle Interaction_Style { get { return this.Model.Interaction_Style; } set { this.Model.Interaction_Style = value; } }


        public  bool AutoReverse
        {
            get
            {               
                // Rotation plays back and forth unless the rotate style is LOOP.
                bool autoReverse = true;
                if(this.Model.Element_Rotate_Style == enumElementRotateStyle.LOOP)
                {
                    autoReverse = false;
                }

                return autoReverse;
            }
        }

        public  double RotateFromValue
        {
            get
            {
                string rotateRange = "-180 180";
                if(this.Model.Element_Rotate_Range != null) { rotateRange = this.Model.Element_Rotate_Range; };
               // A range holds two numbers separated by one comma or one space. "-90,90" gives -90
               // here and 90 in RotateToValue, and a null range falls back to -180 and 180.
               string[] rotateRangeArr = rotateRange.Split(new char[]{',',' '});

               return  Convert.ToDouble(rotateRangeArr[0]);
            }
        }

        public  double RotateToValue
        {
            get
            {
                string rotateRange = "-180 180";
                if (this.Model.Element_Rotate_Range != null) { rotateRange = this.Model.Element_Rotate_Range; };
                string[] rotateRangeArr = rotateRange.Split(new char[] { ',', ' ' });

                return Convert.ToDouble(rotateRangeArr[1]);
            }
        }

        public  double ScaleLowValue
        {
            get
            {
                string scaleRange = "0.5 2";
                if (this.Model.Element_Size_Range != null) { scaleRange = this.Model.Element_Size_Range; };
                // Parsed the same way as the rotate range; a null size range gives a low value of
                // 0.5 and an upper value of 2.
                string[] scaleRangeArr = scaleRange.Split(new char[] { ',', ' ' });

                return Convert.ToDouble(scaleRangeArr[0]);
            }
        }

        public  double ScaleUpValue
        {
            get
            {
                string scaleRange = "0.5 2";
                if (this.Model.Element_Size_Range != null) { scaleRange = this.Model.Element_Size_Range; };
                string[] scaleRangeArr = scaleRange.Split(new char[] { ',', ' ' });

                return Convert.ToDouble(scaleRangeArr[1]);
            }
        }
        public override void Start() { base.Start(); }
        public override void Close() { base.Close(); }
    }
}
