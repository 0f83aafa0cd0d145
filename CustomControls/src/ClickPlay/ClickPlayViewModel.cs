/*
 * Wraps a ClickPlayModel for the click-to-play view. The constructor makes sure a temp folder
 * exists. The view model joins the model's resource paths to JournalDataPath, converts the control
 * bar's box from millimetres to pixels, and passes a few settings through. It also holds the bound
 * image and audio source strings, each of which raises a change notification when set.
 */
using System;
using System.Windows;
using CustomControls.Common;

namespace CustomControls.ClickPlay
{
    /// <summary>
    /// 边听边点的视图模型。The *_Loc paths are JournalDataPath + the model's path, computed on each
    /// read: ControlHelper reads them before it sets JournalDataPath, and then they are relative.
    /// </summary>
    public class ClickPlayViewModel : CommonBaseViewModel
    {
        private ClickPlayModel clickPlayModel;

        /// <summary>
        /// %TEMP%\FPCViewerTemp\CLICKPLAY, where the reader's recording is kept.
        /// </summary>
        public string clickPlayTempPath;

        /// <summary>
        /// The folder is checked, and created if needed, each time a view model is constructed.
        /// </summary>
        public ClickPlayViewModel(ClickPlayModel model)
            : base(model)
        {
            // Path.GetTempPath returns a path ending in a separator, so plain concatenation gives
            // a valid folder path.
            string path = System.IO.Path.GetTempPath() + "FPCViewerTemp\\";
            clickPlayTempPath = path + "CLICKPLAY";
            if (!System.IO.Directory.Exists(clickPlayTempPath))
            {
                System.IO.Directory.CreateDirectory(clickPlayTempPath);
            }
            clickPlayModel = model;
        }

        public ClickPlayModel Model
        {
            get { return clickPlayModel; }
            // Because the path getters read Model on every access, replacing the model changes
            // them all at once.
            set { clickPlayModel = value; }
        }

        /// <summary>
        /// While this is null, a concatenation with null yields just the model's relative path.
        /// </summary>
        public string JournalDataPath { get; set; }

        /// <summary>
        /// null when the model has no such path, so callers can test the getters against null.
        /// </summary>
        private string FullPath(string loc)
        {
            // Example: JournalDataPath "data\" with "a.mp3" gives "data\a.mp3". The result is null
            // when the model has no path, rather than the bare prefix.
            return loc == null ? null : JournalDataPath + loc;
        }

        #region 资源路径

        public string Play_BG_Img_Loc
        {
            get { return FullPath(Model.Play_BG_Img_Loc); }
        }

        public string Music_Note_Icon_Loc
        {
            get { return FullPath(Model.Music_Note_Icon_Loc); }
        }

        public string Audio_Loc
        {
            get { return FullPath(Model.Audio_Loc); }
        }

        public string Accompaniment_Loc
        {
            get { return FullPath(Model.Accompaniment_Loc); }
        }

        public string Lrc_Loc
        {
            get { return FullPath(Model.Lrc_Loc); }
        }

        /// <summary>
        /// The speed names (comma list) and their folder stay raw; the view joins them itself.
        /// </summary>
        public string Modified_Speed_Audio_Name
        {
            get { return Model.Modified_Speed_Audio_Name; }
        }

        public string Modified_Speed_Folder_Loc
        {
            get { return Model.Modified_Speed_Folder_Loc; }
        }

        #endregion

        #region 控制栏

        /// <summary>
        /// 控制栏位置和大小, in millimetres within the widget, converted to pixels like Bound_Box.
        /// </summary>
        public Rect Bar_Bound_Box
        {
            get
            {
                // Expects x, y, width and height in millimetres, with a single comma or space
                // between each pair. The numbers are read in the current culture.
                string[] box = Model.Bar_Bound_Box.Split(',', ' ');
                // Each value is mm × maindpi / 25.4. At 96 dpi, 25.4 mm gives 96 px and 10 mm
                // gives about 37.8 px.
                return new Rect(Convert.ToDouble(box[0]) * MainMsg.maindpi / 25.4, Convert.ToDouble(box[1]) * MainMsg.maindpi / 25.4, Convert.ToDouble(box[2]) * MainMsg.maindpi / 25.4, Convert.ToDouble(box[3]) * MainMsg.maindpi / 25.4);
            }
        }

        public int Bar_Style
        {
            get { return Model.Bar_Style; }
        }

        public bool Auto_Play
        {
            get { return Model.Auto_Play; }
        }

        public float Delay_Time
        {
            get { return Model.Delay_Time; }
            // This writes straight through to the model, so the value is shared with anything else
            // holding the same model.
            set { Model.Delay_Time = value; }
        }

        #endregion

        #region 绑定的图片和音频

        private string _ClickImage;
        public string ClickImage
        {
            get { return _ClickImage; }
            // The setters do no equality check, so assigning the same path raises PropertyChanged
            // again. Each name string must match its property name exactly for bindings to
            // refresh.
            set { _ClickImage = value; RaisePropertyChanged("ClickImage"); }
        }

        private string _IconImage;
        public string IconImage
        {
            get { return _IconImage; }
            set { _IconImage = value; RaisePropertyChanged("IconImage"); }
        }

        private string _PlayImage;
        public string PlayImage
        {
            get { return _PlayImage; }
            set { _PlayImage = value; RaisePropertyChanged("PlayImage"); }
        }

        private string _RecordImage;
        public string RecordImage
        {
            get { return _RecordImage; }
            set { _RecordImage = value; RaisePropertyChanged("RecordImage"); }
        }

        private string _RecordPlayImage;
        public string RecordPlayImage
        {
            get { return _RecordPlayImage; }
            set { _RecordPlayImage = value; RaisePropertyChanged("RecordPlayImage"); }
        }

        private string _SpeedChangeImage;
        public string SpeedChangeImage
        {
            get { return _SpeedChangeImage; }
            set { _SpeedChangeImage = value; RaisePropertyChanged("SpeedChangeImage"); }
        }

        private string _PlayerSwitchImage;
        public string PlayerSwitchImage
        {
            get { return _PlayerSwitchImage; }
            set { _PlayerSwitchImage = value; RaisePropertyChanged("PlayerSwitchImage"); }
        }

        private string _mediaPlayer;
        /// <summary>
        /// 播放器的音频文件, bound to the MediaElement's Source; null leaves it empty.
        /// </summary>
        public string mediaPlayer
        {
            get { return _mediaPlayer; }
            // The notification uses the lowercase name "mediaPlayer", matching this property,
            // which is what the MediaElement's Source binding listens to.
            set { _mediaPlayer = value; RaisePropertyChanged("mediaPlayer"); }
        }

        #endregion
    }
}
