/*
 * View model for the recorder control. Most properties read and write the matching field on the
 * RecorderModel, while the image and media properties keep their own backing fields and mostly
 * raise PropertyChanged for bindings. The model constructor makes sure a RECORDER folder exists
 * inside a fixed subfolder of the system temp path and keeps its path in recorderTempPath. The
 * parameterless constructor leaves Model null, so the pass-through properties throw
 * NullReferenceException until Model is assigned.
 */
using System;
using System.Collections.Generic;
using System.Media;
using CustomControls.Common;
using CustomControls.Core;
using System.IO;
using CustomControls.Puzzle;
using CustomControls.Recorder;

namespace CustomControls.Recorder
{
    public class RecorderViewModel : CommonBaseViewModel
    {

        /// <summary>
        /// Kept apart from Percussion_List, which reads the model's list; the two are not linked in
        /// this class.
        /// </summary>
        public List<ImageModel> percussionList = new List<ImageModel>();

        /// <summary>
        /// Likewise separate from Accompaniment_Loc, which lives on the model.
        /// </summary>
        public string accompanimentPath;

        public string recorderTempPath;
        private RecorderModel recorderModel;

        public override void Start()
        {
            base.Start();
}

        public override void Close()
        {
            base.Close();
        }


        public RecorderViewModel(RecorderModel model)
            : base(model)
        {
            // GetTempPath ends with a directory separator, so plain concatenation forms a valid
            // path, and CreateDirectory also creates the intermediate folder when it is missing.
            string path = System.IO.Path.GetTempPath() + "FPCViewerTemp\\";
            // recorderTempPath has no trailing separator, so a file name joined to it needs one
            // added.
            recorderTempPath = path + "RECORDER";
            if (!System.IO.Directory.Exists(recorderTempPath))
            {
                System.IO.Directory.CreateDirectory(recorderTempPath);
            }
            recorderModel = model;
        }

        /// <summary>
        /// 设计时用
        /// </summary>
        public RecorderViewModel()
        {

        }




        /// <summary>
        /// Replacing the model raises no PropertyChanged, so bindings to the pass-through
        /// properties keep their old values until something else refreshes them.
        /// </summary>
        public RecorderModel Model
        {
            get
            {
                return recorderModel;
            }
            set
            {
                recorderModel = value;
            }
        }

        private string _JournalDataPath;
        /// <summary>
        /// Stored only on the view model and raises no change notification.
        /// </summary>
        public string JournalDataPath
        {
            get
            {
                return _JournalDataPath;
            }
            set
            {
                _JournalDataPath = value;
            }
        }

        /// <summary>
        /// 伴奏地址
        /// </summary>
        public string Accompaniment_Loc
        {
            get
            {
                return this.Model.Accompaniment_Loc;
            }
            // Writes the model and raises no PropertyChanged, as do the other pass-through setters
            // down to Percussion_List.
            set
            {
                this.Model.Accompaniment_Loc = value;
            }
        }

        /// <summary>
        /// 小节查看方式
        /// </summary>
        public int Bar_Style
        {
            get
            {
                return this.Model.Bar_Style;
            }
            set
            {
                this.Model.Bar_Style = value;
            }
        }

        /// <summary>
        /// 修改速度文件存储目录
        /// </summary>
        public string  Modified_Speed_Folder_Loc
        {
            get
            {
               return this.Model.Modified_Speed_Folder_Loc;
            }
            set
            {
                this.Model.Modified_Speed_Folder_Loc = value;
            }
        }

        /// <summary>
        /// 修改速度后的录音文件名
        /// </summary>
        public string Modified_Speed_Audio_name
        {
            get
            {
                return this.Model.Modified_Speed_Audio_name;
            }
            set
            {
                this.Model.Modified_Speed_Audio_name = value;
            }
        }

        /// <summary>
        /// 修改音高文件存储目录
        /// </summary>
        public string Modified_Tone_Folder_Loc
        {
            get
            {
                return this.Model.Modified_Tone_Folder_Loc;
            }
            set
            {
                this.Model.Modified_Tone_Folder_Loc = value;
            }
        }

        /// <summary>
        /// 修改音高后的录音文件名
        /// </summary>
        public string Modified_Tone_Audio_name
        {
            get
            {
                return this.Model.Modified_Tone_Audio_name;
            }
            set
            {
                this.Model.Modified_Tone_Audio_name = value;
            }
        }

        public List<ImageModel> Percussion_List
        {
            get
            {
                // Returns the model's list object itself, so changes to its items modify the model
                // directly.
                return this.Model.Percussion_List;
            }
            set
            {
                this.Model.Percussion_List = value;
            }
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
                // Raises PropertyChanged on every assignment, even when the value is unchanged;
                // the other notifying setters below behave the same.
                _MediaSource = value;
                RaisePropertyChanged("MediaSource");
            }
        }

        private string _BackgroundImage;
        public string BackgroundImage
        {
            get
            {
                return _BackgroundImage;
            }
            set
            {
                _BackgroundImage = value;
                RaisePropertyChanged("BackgroundImage");
            }
        }

        private string _PercussionListButtonImage;
        public string PercussionListButtonImage
        {
            get
            {
                return _PercussionListButtonImage;
            }
            set
            {
                _PercussionListButtonImage = value;
                RaisePropertyChanged("PercussionListButtonImage");
            }
        }

        private string _RecordOrPauseButtonImage;
        public string RecordOrPauseButtonImage
        {
            get
            {
                return _RecordOrPauseButtonImage;
            }
            set
            {
                _RecordOrPauseButtonImage = value;
                RaisePropertyChanged("RecordOrPauseButtonImage");
            }
        }

        /// <summary>
        /// Unlike most image properties here, this setter raises no PropertyChanged, so a binding
        /// to it does not see later changes.
        /// </summary>
        private string _RecordButtonImage;
        public string RecordButtonImage
        {
            get
            {
                return _RecordButtonImage;
            }
            set
            {
                _RecordButtonImage = value;
            }
        }

        /// <summary>
        /// Also silent on change, the same as RecordButtonImage.
        /// </summary>
        private string _PauseButtonImage;
        public string PauseButtonImage
        {
            get
            {
                return _PauseButtonImage;
            }
            set
            {
                _PauseButtonImage = value;
            }
        }

        private string _RecordListButtonImage;
        public string RecordListButtonImage
        {
            get
            {
                return _RecordListButtonImage;
            }
            set
            {
                _RecordListButtonImage = value;
                RaisePropertyChanged("RecordListButtonImage");
            }
        }

        private string _SpeedChangeImage;
        public string SpeedChangeImage
        {
            get
            {
                return _SpeedChangeImage;
            }
            set
            {
                _SpeedChangeImage = value;
                RaisePropertyChanged("SpeedChangeImage");
            }
        }
        private string _StopButtonImage;
        public string StopButtonImage
        {
            get
            {
                return _StopButtonImage;
            }
            set
            {
                _StopButtonImage = value;
                RaisePropertyChanged("StopButtonImage");
            }
        }
    }
}
