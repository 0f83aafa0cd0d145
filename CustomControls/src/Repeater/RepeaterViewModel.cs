/*
 * View model over a RepeaterModel that forwards the model's fields as properties. The two file
 * locations are returned as full paths by prefixing JournalDataPath. It adds view-only state: the
 * media source, background brush, play image, default image index, visibility flags and start and
 * end times. Setters of that view-only state raise PropertyChanged, except for the two times, and
 * the forwarded model properties raise nothing. The model constructor also makes sure a REPEATER
 * folder exists under the system temp path and exposes it in repeaterTempPath.
 */
using System;
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CustomControls.Core;
using System.Windows.Controls.Primitives;

namespace CustomControls.Repeater
{
    public class RepeaterViewModel:CommonBaseViewModel 
    {
        private RepeaterModel repeaterModel;

        public String repeaterTempPath;

		/// <summary>
		/// Leaves the model null, so the Model-forwarding properties throw NullReferenceException
		/// until Model is assigned.
		/// </summary>
		public RepeaterViewModel()
		{
			
		}

        public RepeaterViewModel(RepeaterModel model): base(model)
        {
            // GetTempPath ends with a separator, so a temp path of C:\Temp\ gives
            // C:\Temp\FPCViewerTemp\REPEATER. CreateDirectory also creates the FPCViewerTemp
            // parent if it is missing.
            String strTempPath = System.IO.Path.GetTempPath() + "FPCViewerTemp\\";
            repeaterTempPath = strTempPath + "REPEATER";
            if (!System.IO.Directory.Exists(repeaterTempPath))
            {
                System.IO.Directory.CreateDirectory(repeaterTempPath);
            }
            repeaterModel = model;
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// The base folder is joined by plain string concatenation, so it must end with a
        /// separator; a null value acts as an empty string.
        /// </summary>
        public String JournalDataPath
        {
            get;
            set;
        }

        private Uri _MediaSource;
        public Uri MediaSource
        {
            get
            {
                return _MediaSource;
            }
            set
            {
                _MediaSource = value;
                this.RaisePropertyChanged("MediaSource");
            }
        }

        public RepeaterModel Model
        {
            get
            {
                return repeaterModel;
            }
            set
            {
                repeaterModel = value;
            }
        }

        public String File_Type
        {
            get
            {
                return Model.File_Type;
            }
            set
            {
                Model.File_Type = value;
            }
        }

        public String Main_File_Loc
        {
            get
            {
                // The getter returns JournalDataPath plus the stored value, so "D:\data\" and
                // "media\a.mp4" give "D:\data\media\a.mp4". The setter stores the value
                // unprefixed, so reading back after a set differs from what was set unless
                // JournalDataPath is empty.
                return JournalDataPath + Model.Main_File_Loc;
            }
            set
            {
                Model.Main_File_Loc = value;
            }
        }

        public String Alternate_File_Loc
        {
            get
            {
                return JournalDataPath + Model.Alternate_File_Loc;
            }
            set
            {
                Model.Alternate_File_Loc = value;
            }
        }

        /// <summary>
        /// The start and end times are plain fields; setting them raises no change notification, so
        /// bindings do not see updates.
        /// </summary>
        private TimeSpan _Rep_Start_Time;
        public TimeSpan Rep_Start_Time
        {
            get
            {
                return _Rep_Start_Time;
            }
            set
            {
                _Rep_Start_Time = value;
            }
        }

        private TimeSpan _Rep_End_Time;
        public TimeSpan Rep_End_Time
        {
            get
            {
                return _Rep_End_Time;
            }
            set
            {
                _Rep_End_Time = value;
            }
        }

        private System.Windows.Media.SolidColorBrush _BackColor;
        public SolidColorBrush BackColor
        {
            get
            {
                return _BackColor;
            }
            set
            {
                _BackColor = value;
                this.RaisePropertyChanged("BackColor");
            }
        }

        private String _Play_Image;
        public String Play_Image
        {
            get
            {
                return _Play_Image;
            }
            set
            {
                _Play_Image = value;
                RaisePropertyChanged("Play_Image");
            }
        }

        private Int32 _DefaultVideoImageindex;
        public Int32 DefaultVideoImageindex
        {
            get
            {
                return _DefaultVideoImageindex;
            }
            set
            {
                _DefaultVideoImageindex = value;
                RaisePropertyChanged("DefaultVideoImageindex");
            }
        }

        private Visibility _FPOVisible;
        public Visibility FPOVisible
        {
            get
            {
                return _FPOVisible;
            }
            set
            {
                _FPOVisible = value;
                RaisePropertyChanged("FPOVisible");
            }
        }
        private Visibility _PlayBtnVisible;
        public Visibility PlayBtnVisible
        {
            get
            {
                return _PlayBtnVisible;
            }
            set
            {
                _PlayBtnVisible = value;
                RaisePropertyChanged("PlayBtnVisible");
            }
        }

        private String _DefaultVideoImage;
        public String DefaultVideoImage
        {
            get
            {
                return _DefaultVideoImage;
            }
            set
            {
                _DefaultVideoImage = value;
                RaisePropertyChanged("DefaultVideoImage");
            }
        }

        /// <summary>
        /// Returns the raw model value, without the JournalDataPath prefix used by the two file
        /// locations, and raises no change notification.
        /// </summary>
        public String FPO_Content_Image
        {
            get
            {
                return Model.FPO_Content_Image;
            }
            set
            {
                Model.FPO_Content_Image = value;

            }
        }

    }
}
