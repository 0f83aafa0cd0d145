/*
 * Backs a text-frame control: it wraps a TextFrameModel, exposes its input mode and background
 * path for binding, and supplies three mouse commands. Each command is built once, on first read.
 * Only while the model's Input_Mode is "HANDWRITING" does a command mark its mouse event handled;
 * in any other mode the event passes on untouched. The model constructor also makes sure a
 * TEXTFRAME folder exists under the user's temp directory.
 */
using System.IO;


using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Ink;

using CustomControls.Common;
using GalaSoft.MvvmLight.Command;

namespace CustomControls.TextFrame
{
    public class TextFrameViewModel : CommonBaseViewModel
    {
        /// <summary>
        /// Set by the model constructor; stays empty when the parameterless constructor is used.
        /// </summary>
        public string textFrameTempPath = string.Empty;

        private TextFrameModel textFrameModel;

        public override void Start()
        {
            base.Start();
        }

        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Leaves Model null, so Model must be assigned before the bound properties or commands
        /// run, since each of them reads through it.
        /// </summary>
        public TextFrameViewModel()
        {
        }

        public TextFrameModel Model
        {
            get
            {
                return textFrameModel;
            }
            set
            {
                textFrameModel = value;
            }
        }

        public TextFrameViewModel(TextFrameModel model)
            : base(model)
        {
            // GetTempPath ends with a separator, so plain concatenation yields
            // ...\FPCViewerTemp\TEXTFRAME.
            string tempFilePath = System.IO.Path.GetTempPath() + "FPCViewerTemp\\";

            textFrameTempPath = tempFilePath + "TEXTFRAME";

            if (!Directory.Exists(textFrameTempPath))
            {
                Directory.CreateDirectory(textFrameTempPath);
            }

            textFrameModel = model;
        }

        /// <summary>
        /// Prefix for inputBGbmp; this class reads it but never sets it.
        /// </summary>
        public string JournalDataPath { get; set; }

        #region bottombar控件
        #region inputmode
        public string Input_Mode
        {
            get
            {
                return Model.Input_Mode;
            }
            set
            {
                Model.Input_Mode = value;
            }
        }
        public string Input_BG_Path
        {
            get
            {
                return Model.Input_BG_Path;
            }
            set
            {
                Model.Input_BG_Path = value;
            }
        }

        /// <summary>
        /// The two parts are joined without adding a separator: "data\" + "bg\in.bmp" gives
        /// "data\bg\in.bmp", so one side must carry the backslash.
        /// </summary>
        public string inputBGbmp
        {
            get { return JournalDataPath + Input_BG_Path; }
        }

        private RelayCommand<MouseButtonEventArgs> _MouseLeftButtonDownCommand = null;
        public RelayCommand<MouseButtonEventArgs> MouseLeftButtonDownCommand
        {
            get
            {
                if (_MouseLeftButtonDownCommand == null)
                {
                    _MouseLeftButtonDownCommand = new RelayCommand<MouseButtonEventArgs>((e) =>
                    {
                        // Exact, case-sensitive comparison; "handwriting" would not match.
                        if (Model.Input_Mode == "HANDWRITING")
                        {
                            MouseLeftButtonDownMethod(e);
                        }
                    });
                }

                return _MouseLeftButtonDownCommand;
            }
        }

        public void MouseLeftButtonDownMethod(MouseButtonEventArgs e)
        {
            // Marking the routed event handled keeps handlers further along its route from running
            // for it.
            e.Handled = true;
        }

        private RelayCommand<MouseButtonEventArgs> _MouseUpCommand = null;
        public RelayCommand<MouseButtonEventArgs> MouseUpCommand
        {
            get
            {
                if (_MouseUpCommand == null)
                {
                    _MouseUpCommand = new RelayCommand<MouseButtonEventArgs>((e) =>
                    {
                        if (Model.Input_Mode == "HANDWRITING")
                        {
                            MouseUpMethod(e);
                        }
                    });
                }

                return _MouseUpCommand;
            }
        }

        public void MouseUpMethod(MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private RelayCommand<MouseEventArgs> _MouseMoveCommand = null;
        public RelayCommand<MouseEventArgs> MouseMoveCommand
        {
            get
            {
                if (_MouseMoveCommand == null)
                {
                    _MouseMoveCommand = new RelayCommand<MouseEventArgs>((e) =>
                    {
                        if (Model.Input_Mode == "HANDWRITING")
                        {
                            MouseMoveMethod(e);
                        }
                    });
                }

                return _MouseMoveCommand;
            }
        }

        public void MouseMoveMethod(MouseEventArgs e)
        {
            e.Handled = true;
        }
        #endregion
        #endregion
    }
}
