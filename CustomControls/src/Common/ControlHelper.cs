/*
 * Turns a list of widget description files into positioned WPF views, with one switch branch per
 * widget type read from each file. For each file, InitLoading parses a model and passes that
 * type's resource files through EnDecode, using the two encryption flags held in the shared
 * ExtendModel. It then wraps the model in a view model and gives the view its Canvas position and
 * size from Bound_Box. Animation models and ID-to-control entries go into the two caller-supplied
 * lists. Built views are collected into ResultControl objects, whose fullscreen handlers are
 * hooked to some of the views, and files are handled in the order given.
 */
using CustomControls.Audio;
using CustomControls.ELF;
using CustomControls.PPT;
using CustomControls.Frameseq;
using CustomControls.Imcmp;
using CustomControls.Panim;
using CustomControls.Panor;
using CustomControls.Quiz;
using CustomControls.Repeater;
using CustomControls.SlideLine;
using CustomControls.Slide;
using CustomControls.TextFrame;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CustomControls.Stats;
using CustomControls.MagicPic;
using CustomControls.ClickPlay;
using System.IO;
using CustomControls.Popup;
using CustomControls.Recorder;
using CustomControls.Video;
using CustomControls.Puzzle;
using CustomControls.Voting;
using CustomControls.WeiBo;
using CustomControls._3D;
using MainFrame.Service;
using CustomControls.Hylnk;
using CustomControls.Map;
using CustomControls.Picture;


namespace CustomControls.Common
{
    /// <summary>
    /// All members are static, so the two models and the two flags are shared by every caller in
    /// the process. InitLoading reads its encryption flags from ExtendModel inside its loop instead
    /// of taking them as parameters. Set those flags before calling InitLoading; a change made
    /// while it runs would apply from the next file onward.
    /// </summary>
    public class ControlHelper
    {

        /// <summary>
        /// Created once, when the class is first used, and exposed through a getter only. Callers
        /// change its contents in place instead of replacing it, and its EncryptedPluginRes and
        /// EncryptedLogo values become the decode flags in InitLoading.
        /// </summary>
        private static ExtendInfo _extendModel = new ExtendInfo();
        public static ExtendInfo ExtendModel
        {
            get
            {
                return ControlHelper._extendModel;
            }
        }

        /// <summary>
        /// Same pattern as the extend model: a single instance created at type initialization and
        /// exposed read-only. InitLoading does not touch it.
        /// </summary>
        private static MainModel _mainModel = new MainModel();
        public static MainModel MainModel
        {
            get { return _mainModel; }
        }


        /// <summary>
        /// Static auto-property defaulting to false. InitLoading takes its own isRelative argument
        /// and does not read this value.
        /// </summary>
        public static bool IsRelativeResPath
        {
            get;
            set;
        }

        /// <summary>
        /// Static flag defaulting to false. Nothing in InitLoading reads or writes it; fullscreen
        /// requests there go through the ResultControl handlers instead.
        /// </summary>
        public static bool CustomControlFullScreen
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the ResultControl objects in the order of the input paths. LABEL files, unknown
        /// type strings and IMCMP widgets that fail inside their try block add no entry, so the
        /// result can be shorter than plistFilePath and its indices need not line up with it.
        /// AllAnimationModels and AllIDtoControl are only appended to, never cleared, so entries
        /// already in them are kept. pageSize is used only by the POPUP and PICTURE branches, and
        /// rootPath only when isRelative is true.
        /// </summary>
        public static List<ResultControl> InitLoading(Size pageSize, List<string> plistFilePath, bool isRelative, string rootPath, List<CustomControls.Core.AnimationModel> AllAnimationModels, List<AnimationIDtoControl> AllIDtoControl)
        {
            List<ResultControl> lstResult = new List<ResultControl>();

            // Each path is handled on its own. Nothing carries over from one file to the next
            // except the three lists that are being appended to.
            foreach (var item in plistFilePath)
            {
                // The type string selects the switch branch below. Matching is exact and
                // case-sensitive, so a type not spelled exactly like one of the case labels falls
                // to default and yields no widget.
                string controlType = XMLParser.GetControlType(item);
                // zipRootPath is put in front of relative resource paths below by plain string
                // concatenation, with no separator inserted. When isRelative is false it stays
                // empty, so model paths are used as they are. Example: rootPath "D:\\book\\" with
                // Image_Loc "res/a.png" gives "D:\\book\\res/a.png", while "D:\\book" would give
                // "D:\\bookres/a.png".
                String zipRootPath = string.Empty;
                if (isRelative)
                {
                    zipRootPath = rootPath;
                }

                // Both flags are read again for every file. Logo images use the logo flag and all
                // other resources use the plugin flag. ResoDecode receives the flag as an argument
                // and is called in either case, whereas each ResDecode call below sits inside an
                // if on the plugin flag.
                var isPluginResEncrypted = ExtendModel.EncryptedPluginRes;
                var isLogoEncrypted = ExtendModel.EncryptedLogo;
                switch (controlType)
                {
                    case "PANOR":
                        // Each branch casts the object returned by the parser to the model type
                        // for its case label. The parser must therefore return that type for the
                        // given type string, or the cast throws InvalidCastException.
                        PanorModel panorModel = (PanorModel)XMLParser.GenerateModelObj(item);

                        // Panorama images are decoded only when plugin resources are flagged as
                        // encrypted. The optional poster and logo go through ResoDecode with their
                        // own flags.
                        if (isPluginResEncrypted)
                        {
                            for (int i = 0; i < panorModel.Image_List.Count; i++)
                            {
                                EnDecode.ResDecode(zipRootPath + panorModel.Image_List[i].Image_Loc);
                            }
                        }

                        if (panorModel.Poster_Loc != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + panorModel.Poster_Loc, isPluginResEncrypted);
                        }
                        if (panorModel.Logo_Loc != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + panorModel.Logo_Loc, isLogoEncrypted);
                        }

                        if (panorModel != null)
                        {
                            var panorView = new CustomControls.Panor.PanorView();
                            // The panorama view model receives zipRootPath in its constructor,
                            // whereas many other branches assign JournalDataPath after
                            // construction.
                            var panorViewModel = new CustomControls.Panor.PanorViewModel(panorModel, zipRootPath);

                            // Each animation of this widget is stamped with the view model's ID
                            // before it joins the shared list, so the entries it adds to
                            // AllAnimationModels carry the ID of the widget they came from. Most
                            // branches below repeat this stamping.
                            foreach (var m in panorViewModel.Animation_Array)
                            {
                                m.Control_ID = panorViewModel.ID;
                            }

                            AllAnimationModels.AddRange(panorViewModel.Animation_Array);

                            // Bound_Box feeds two placement channels: the Canvas attached Left and
                            // Top, which a Canvas parent uses for layout, and the view's own Top
                            // and Left properties, together with Width and Height. The same block
                            // recurs in most branches, so keep both channels in step when changing
                            // one.
                            var rect = panorViewModel.Bound_Box;
                            Canvas.SetLeft(panorView, rect.Left);
                            Canvas.SetTop(panorView, rect.Top);
                            panorView.Top = rect.Top;
                            panorView.Left = rect.Left;
                            panorView.Width = rect.Width;
                            panorView.Height = rect.Height;
                            panorView.DataContext = panorViewModel;

                            // The ID-to-control entries are built from the finished view. In every
                            // branch that assigns DataContext here, that assignment comes before
                            // CreateIDtoControl.
                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(panorView));

                            // One ResultControl wraps this widget. Its fullscreen and unfullscreen
                            // handlers are subscribed to the view's events, so those events reach
                            // the result. Branches without this wiring never route the events
                            // through their result.
                            var result = new ResultControl();
                            panorView.fullScreenEvent += result.onFullScreenControl;
                            panorView.UnfullScreenEvent += result.onUnFullScreenControl;
                            result.Window.Add(panorView);
                            lstResult.Add(result);
                        }

                        break;
                    case "CLICKPLAY":
                        var clickPlayModel = (ClickPlayModel)XMLParser.GenerateModelObj(item);
                        if (clickPlayModel != null)
                        {
                            // The view model is built from the model alone. The root path reaches
                            // it only through JournalDataPath further down.
                            var clickPlayViewModel = new ClickPlayViewModel(clickPlayModel);

                            foreach (var m in clickPlayViewModel.Animation_Array)
                            {
                                m.Control_ID = clickPlayViewModel.ID;
                            }

                            AllAnimationModels.AddRange(clickPlayViewModel.Animation_Array);

                            // With plugin encryption on, the background image and note icon are
                            // always decoded, the audio and accompaniment only when set, and the
                            // modified-speed files through a comma-separated name list. These
                            // paths are read from the view model, not from the model.
                            if (isPluginResEncrypted)
                            {
                                EnDecode.ResDecode(zipRootPath + clickPlayViewModel.Play_BG_Img_Loc);
                                EnDecode.ResDecode(zipRootPath + clickPlayViewModel.Music_Note_Icon_Loc);
                                if (clickPlayViewModel.Audio_Loc != null)
                                {
                                    EnDecode.ResDecode(zipRootPath + clickPlayViewModel.Audio_Loc);
                                }
                                if (clickPlayViewModel.Accompaniment_Loc != null)
                                {
                                    EnDecode.ResDecode(zipRootPath + clickPlayViewModel.Accompaniment_Loc);
                                }
                                if (clickPlayViewModel.Modified_Speed_Audio_Name != null)
                                {
                                    // Names are split on commas without trimming, and each one is
                                    // joined as root + folder + "/" + name. Example: folder
                                    // "speed" with names "s1.mp3,s2.mp3" gives root+"speed/s1.mp3"
                                    // and root+"speed/s2.mp3". A space after a comma stays in the
                                    // name, and no existence check is made here, unlike in the
                                    // RECORDER branch.
                                    string[] filesName = clickPlayViewModel.Modified_Speed_Audio_Name.Split(',');
                                    foreach (var file in filesName)
                                    {
                                        var modifiedSp = zipRootPath + clickPlayViewModel.Modified_Speed_Folder_Loc + "/" + file;
                                        EnDecode.ResDecode(modifiedSp);
                                    }
                                }
                            }

                            // The paths above are built from zipRootPath directly, so setting
                            // JournalDataPath after the decoding does not change them.
                            clickPlayViewModel.JournalDataPath = zipRootPath;

                            var playView = new CustomControls.ClickPlay.ClickPlayView();
                            var rect = clickPlayViewModel.Bound_Box;
                            Canvas.SetLeft(playView, rect.Left);
                            Canvas.SetTop(playView, rect.Top);
                            playView.Top = rect.Top;
                            playView.Left = rect.Left;
                            playView.Width = rect.Width;
                            playView.Height = rect.Height;
                            playView.DataContext = clickPlayViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(playView));
                            var result = new ResultControl();
                            result.Window.Add(playView);
                            lstResult.Add(result);

                        }

                        break;
                    case "ELF":
                        var elfModel = (ELFModel)XMLParser.GenerateModelObj(item);
                        if (elfModel != null)
                        {
                            var elfViewModel = new ELFViewModel(elfModel);

                            foreach (var m in elfViewModel.Animation_Array)
                            {
                                m.Control_ID = elfViewModel.ID;
                            }

                            AllAnimationModels.AddRange(elfViewModel.Animation_Array);

                            // The logo is decoded with the logo flag whatever the plugin flag
                            // says. The images listed in Image_Names and the optional audio are
                            // decoded only when plugin encryption is on.
                            if (elfModel.Logo_Loc != null)
                            {
                                EnDecode.ResoDecode(zipRootPath + elfModel.Logo_Loc, isLogoEncrypted);
                            }

                            if (isPluginResEncrypted)
                            {
                                for (int i = 0; i < elfViewModel.Image_Names.Count; i++)
                                {
                                    EnDecode.ResDecode(zipRootPath + elfViewModel.Image_Names[i]);
                                }

                                if (elfViewModel.Audio_Loc != null)
                                {
                                    EnDecode.ResDecode(zipRootPath + elfViewModel.Audio_Loc);
                                }
                            }

                            elfViewModel.JournalDataPath = zipRootPath;
                            var elfView = new ELFView();
                            var rect = elfViewModel.Bound_Box;
                            Canvas.SetLeft(elfView, rect.Left);
                            Canvas.SetTop(elfView, rect.Top);
                            elfView.Top = rect.Top;
                            elfView.Left = rect.Left;
                            elfView.Width = rect.Width;
                            elfView.Height = rect.Height;
                            elfView.DataContext = elfViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(elfView));
                            var result = new ResultControl();
                            result.Window.Add(elfView);
                            lstResult.Add(result);
                        }
                        break;
                    case "FRAMESEQ":
                        var frameseqModel = (FrameseqModel)XMLParser.GenerateModelObj(item);
                        if (frameseqModel != null)
                        {
                            var frameseqViewModel = new FrameseqViewModel(frameseqModel);

                            foreach (var m in frameseqViewModel.Animation_Array)
                            {
                                m.Control_ID = frameseqViewModel.ID;
                            }

                            AllAnimationModels.AddRange(frameseqViewModel.Animation_Array);
                            // Follows the ELF pattern without the audio file: the logo uses the
                            // logo flag, and the frame images are decoded only under plugin
                            // encryption.
                            if (frameseqModel.Logo_Loc != null)
                            {
                                EnDecode.ResoDecode(zipRootPath + frameseqModel.Logo_Loc, isLogoEncrypted);
                            }

                            if (isPluginResEncrypted)
                            {
                                for (int i = 0; i < frameseqViewModel.Image_Names.Count; i++)
                                {
                                    EnDecode.ResDecode(zipRootPath + frameseqViewModel.Image_Names[i]);
                                }

                            }

                            frameseqViewModel.JournalDataPath = zipRootPath;
                            var frameseqView = new FrameseqView();
                            var rect = frameseqViewModel.Bound_Box;
                            Canvas.SetLeft(frameseqView, rect.Left);
                            Canvas.SetTop(frameseqView, rect.Top);
                            frameseqView.Top = rect.Top;
                            frameseqView.Left = rect.Left;
                            frameseqView.Width = rect.Width;
                            frameseqView.Height = rect.Height;
                            frameseqView.DataContext = frameseqViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(frameseqView));
                            var result = new ResultControl();
                            result.Window.Add(frameseqView);
                            lstResult.Add(result);
                        }
                        break;
                    case "SLIDELINE":
                        var slideLineModel = (SlideLineModel)XMLParser.GenerateModelObj(item);
                        if (slideLineModel != null)
                        {
                            var slideLineViewModel = new SlideLineViewModel(slideLineModel);

                            // The root is assigned first and GetAllImages runs next, and
                            // Image_Names is read only after that call. Its entries go to
                            // ResDecode without the zipRootPath prefix, whereas each Node_List
                            // audio path gets the prefix.
                            slideLineViewModel.JournalDataPath = zipRootPath;
                            if (slideLineModel.Slider_Icon_Path != null)
                            {
                                EnDecode.ResoDecode(zipRootPath + slideLineModel.Slider_Icon_Path, isPluginResEncrypted);
                            }

                            slideLineViewModel.GetAllImages();
                            if (isPluginResEncrypted)
                            {
                                for (int i = 0; i < slideLineViewModel.Image_Names.Count; i++)
                                {
                                    EnDecode.ResDecode(slideLineViewModel.Image_Names[i]);
                                }
                                // The loop bound comes from the model's Node_List, but the items
                                // are read from the view model's Node_List. The view model's list
                                // must therefore be at least as long as the model's, or indexing
                                // throws.
                                for (int i = 0; i < slideLineModel.Node_List.Count; i++)
                                {
                                    EnDecode.ResDecode(zipRootPath + slideLineViewModel.Node_List[i].Audio_Path);
                                }

                            }

                            // This branch stamps and adds no animation models. It only registers
                            // ID-to-control entries for the view.
                            var slideLineView = new SlideLineView();
                            var rect = slideLineViewModel.Bound_Box;
                            Canvas.SetLeft(slideLineView, rect.Left);
                            Canvas.SetTop(slideLineView, rect.Top);
                            slideLineView.Top = rect.Top;
                            slideLineView.Left = rect.Left;
                            slideLineView.Width = rect.Width;
                            slideLineView.Height = rect.Height;
                            slideLineView.DataContext = slideLineViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(slideLineView));
                            var result = new ResultControl();
                            result.Window.Add(slideLineView);
                            lstResult.Add(result);

                        }


                        break;
                    case "RECORDER":
                        var recorderModel = (RecorderModel)XMLParser.GenerateModelObj(item);
                        if (recorderModel != null)
                        {
                            var recorderViewModel = new RecorderViewModel(recorderModel);
                            // The root is stored on the view model first because the
                            // modified-speed and modified-tone paths below are built from
                            // JournalDataPath. Moving this line after them would drop the root
                            // from those paths.
                            recorderViewModel.JournalDataPath = zipRootPath;
                            if (recorderModel.Accompaniment_Loc != null)
                            {
                                // The accompaniment is optional and always goes through ResoDecode
                                // with the plugin flag when present.
                                EnDecode.ResoDecode(zipRootPath + recorderModel.Accompaniment_Loc, isPluginResEncrypted);
                            }
                            if (isPluginResEncrypted)
                            {
                                // Each percussion entry contributes an image and an audio file.
                                // Both are prefixed with the root and decoded only with plugin
                                // encryption on.
                                for (int i = 0; i < recorderModel.Percussion_List.Count; i++)
                                {
                                    EnDecode.ResDecode(zipRootPath + recorderModel.Percussion_List[i].Percussion_Image_Path);
                                    EnDecode.ResDecode(zipRootPath + recorderModel.Percussion_List[i].Percussion_Audio_Path);
                                }
                            }
                            // Modified-speed names are comma-separated. Each becomes
                            // JournalDataPath + folder + "/" + name and is decoded only if that
                            // file exists, so a missing variant is skipped without error. Example:
                            // "a.mp3,b.mp3" with folder "sp" checks root+"sp/a.mp3", then
                            // root+"sp/b.mp3".
                            if (recorderViewModel.Modified_Speed_Audio_name != null)
                            {
                                String[] nameArray = recorderViewModel.Modified_Speed_Audio_name.Split(',');
                                for (int i = 0; i < nameArray.Length; i++)
                                {
                                    var fileLoc = recorderViewModel.JournalDataPath + recorderViewModel.Modified_Speed_Folder_Loc + "/" + nameArray[i];
                                    if (File.Exists(fileLoc))
                                    {
                                        EnDecode.ResoDecode(fileLoc, isPluginResEncrypted);
                                    }
                                }
                            }
                            // Tone variants follow the same rule, with their own name list and
                            // folder.
                            if (recorderViewModel.Modified_Tone_Audio_name != null)
                            {
                                String[] nameArray = recorderViewModel.Modified_Tone_Audio_name.Split(',');
                                for (int i = 0; i < nameArray.Length; i++)
                                {
                                    var fileLoc = recorderViewModel.JournalDataPath + recorderViewModel.Modified_Tone_Folder_Loc + "/" + nameArray[i];
                                    if (File.Exists(fileLoc))
                                    {
                                        EnDecode.ResoDecode(fileLoc, isPluginResEncrypted);
                                    }
                                }
                            }

                            var recorderView = new RecorderView();
                            var rect = recorderViewModel.Bound_Box;
                            Canvas.SetLeft(recorderView, rect.Left);
                            Canvas.SetTop(recorderView, rect.Top);
                            recorderView.Top = rect.Top;
                            recorderView.Left = rect.Left;
                            recorderView.Width = rect.Width;
                            recorderView.Height = rect.Height;
                            recorderView.DataContext = recorderViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(recorderView));
                            var result = new ResultControl();
                            result.Window.Add(recorderView);
                            lstResult.Add(result);
                        }
                        break;
                    case "REPEATER":
                        RepeaterModel repeaterModel = (RepeaterModel)XMLParser.GenerateModelObj(item);
                        if (repeaterModel != null)
                        {
                            RepeaterViewModel repeaterViewModel = new RepeaterViewModel(repeaterModel);
                            repeaterViewModel.JournalDataPath = zipRootPath;
                            if (isPluginResEncrypted)
                            {
                                // Main_File_Loc and Alternate_File_Loc are used without the root
                                // prefix, as the view model gives them. Each is decoded only if
                                // that file exists, so a missing file is passed over without
                                // error.
                                var pmZip = repeaterViewModel.Main_File_Loc;
                                if (File.Exists(pmZip))
                                {
                                    EnDecode.ResDecode(pmZip);
                                }
                                if (repeaterViewModel.Alternate_File_Loc != null)
                                {
                                    var paZip = repeaterViewModel.Alternate_File_Loc;
                                    if (File.Exists(paZip))
                                    {
                                        EnDecode.ResDecode(paZip);
                                    }
                                }
                            }
                            // The FPO image is decoded only when it is named and present under the
                            // root, and the plugin flag is passed through to ResoDecode.
                            if (repeaterModel.FPO_Content_Image != null && File.Exists(zipRootPath + repeaterModel.FPO_Content_Image))
                            {
                                EnDecode.ResoDecode(zipRootPath + repeaterModel.FPO_Content_Image, isPluginResEncrypted);

                            }
                            RepeaterView repeaterView = new RepeaterView();
                            var rect = repeaterViewModel.Bound_Box;
                            Canvas.SetLeft(repeaterView, rect.Left);
                            Canvas.SetTop(repeaterView, rect.Top);
                            repeaterView.Top = rect.Top;
                            repeaterView.Left = rect.Left;
                            repeaterView.Width = rect.Width;
                            repeaterView.Height = rect.Height;
                            repeaterView.DataContext = repeaterViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(repeaterView));
                            var result = new ResultControl();
                            // Like the panorama, the repeater's view events are routed to this
                            // result's fullscreen handlers.
                            repeaterView.fullScreenEvent += result.onFullScreenControl;
                            repeaterView.UnfullScreenEvent += result.onUnFullScreenControl;
                            result.Window.Add(repeaterView);
                            lstResult.Add(result);
                        }
                        break;
                    case "IMCMP":
                        var imcmpModel = (ImCmpModel)XMLParser.GenerateModelObj(item);
                        if (imcmpModel != null)
                        {
                            var imcmpViewModel = new ImcmpViewModel(imcmpModel);

                            // These animation models are added before the try block below. They
                            // therefore stay in AllAnimationModels even when the widget itself is
                            // left out after a failure.
                            foreach (var m in imcmpViewModel.Animation_Array)
                            {
                                m.Control_ID = imcmpViewModel.ID;
                            }

                            AllAnimationModels.AddRange(imcmpViewModel.Animation_Array);

                            imcmpViewModel.JournalDataPath = zipRootPath;
                            if (imcmpViewModel.Slider_Img_Path != null)
                            {
                                // The slider image path is built from JournalDataPath, set on the
                                // line above, so that assignment must stay first.
                                EnDecode.ResoDecode(imcmpViewModel.JournalDataPath + imcmpViewModel.Slider_Img_Path, isPluginResEncrypted);
                            }
                            // Fewer than two images, or a failure while building or placing the
                            // view, is shown in a warning box. The widget is then left out of the
                            // result, and the loop carries on with the next file.
                            try
                            {
                                // Image_Names must hold at least two entries. Both are used as
                                // stored, with no zipRootPath prefix.
                                EnDecode.ResoDecode(imcmpViewModel.Image_Names[0], isPluginResEncrypted);
                                EnDecode.ResoDecode(imcmpViewModel.Image_Names[1], isPluginResEncrypted);
                                var imcmpView = new ImcmpView();
                                var rect = imcmpViewModel.Bound_Box;
                                Canvas.SetLeft(imcmpView, rect.Left);
                                Canvas.SetTop(imcmpView, rect.Top);
                                imcmpView.Top = rect.Top;
                                imcmpView.Left = rect.Left;
                                imcmpView.Width = rect.Width;
                                imcmpView.Height = rect.Height;
                                imcmpView.DataContext = imcmpViewModel;

                                AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(imcmpView));
                                var result = new ResultControl();
                                result.Window.Add(imcmpView);
                                lstResult.Add(result);

                            }
                            catch (Exception)
                            {
                                System.Windows.Forms.MessageBox.Show("组件参数错误:图像对比组件需要2张图片！", "错误信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                            }

                        }
                        break;
                    case "STATS":
                        var statsModel = (StatsModel)XMLParser.GenerateModelObj(item);
                        if (statsModel != null)
                        {
                            // The statistics view model receives the root, the data path and true
                            // in its constructor. The root is also stored in JournalDataPath
                            // below.
                            var statsViewModel = new StatsViewModel(statsModel, zipRootPath, statsModel.Data_Path, true);

                            foreach (var m in statsViewModel.Animation_Array)
                            {
                                m.Control_ID = statsViewModel.ID;
                            }

                            AllAnimationModels.AddRange(statsViewModel.Animation_Array);

                            statsViewModel.JournalDataPath = zipRootPath;

                            // A plain CommonBaseView is the starting value. It stays in use when
                            // Style matches none of HISTOGRAM, LINE or ROUND, and such a widget is
                            // still placed, registered and returned.
                            CommonBaseView view = new CommonBaseView();

                            if (statsModel.Style == enumStatGraphStyle.HISTOGRAM)
                            {
                                view = new ColumnStatsView();
                                if (statsViewModel.Model.Orientation == enumOrientation.HORIZONTAL)
                                {
                                    // For a histogram, the item template comes from the view's own
                                    // resources and is chosen by orientation: itemTemplateH for
                                    // HORIZONTAL, itemTemplateV for VERTICAL, and itemTemplateVote
                                    // for any other value.
                                    var itemTemplate = (DataTemplate)view.Resources["itemTemplateH"];
                                    ((ColumnStatsView)view)._itemsViewControl.ItemTemplate = itemTemplate;
                                }
                                else if (statsViewModel.Model.Orientation == enumOrientation.VERTICAL)
                                {
                                    var itemTemplate = (DataTemplate)view.Resources["itemTemplateV"];
                                    ((ColumnStatsView)view)._itemsViewControl.ItemTemplate = itemTemplate;
                                }
                                else
                                {
                                    var itemTemplate = (DataTemplate)view.Resources["itemTemplateVote"];
                                    ((ColumnStatsView)view)._itemsViewControl.ItemTemplate = itemTemplate;
                                }

                            }
                            else if (statsModel.Style == enumStatGraphStyle.LINE)
                            {
                                // A line chart is initialised from the view model and gets its
                                // DataContext both here and in the shared block below. A pie chart
                                // is initialised with an extra true argument and gets its
                                // DataContext only below.
                                view = new LineStatsView();
                                ((LineStatsView)view).InitData(statsViewModel);
                                view.DataContext = statsViewModel;
                            }
                            else if (statsModel.Style == enumStatGraphStyle.ROUND)
                            {
                                view = new PieStatsView();
                                ((PieStatsView)view).InitData(statsViewModel, true);
                            }

                            var rect = statsViewModel.Bound_Box;
                            Canvas.SetLeft(view, rect.Left);
                            Canvas.SetTop(view, rect.Top);
                            view.Top = rect.Top;
                            view.Left = rect.Left;
                            view.Width = rect.Width;
                            view.Height = rect.Height;
                            view.DataContext = statsViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(view));
                            var result = new ResultControl();
                            result.Window.Add(view);
                            lstResult.Add(result);
                        }

                        break;
                    case "MAGICPIC":
                        var magicpicModel = (MagicPicModel)XMLParser.GenerateModelObj(item);

                        // The base image and the element image both get the root prefix and go
                        // through ResoDecode with the plugin flag.
                        EnDecode.ResoDecode(zipRootPath + magicpicModel.Image_Loc, isPluginResEncrypted);
                        EnDecode.ResoDecode(zipRootPath + magicpicModel.Element_Loc, isPluginResEncrypted);

                        if (magicpicModel != null)
                        {
                            var magicpicViewModel = new MagicPicViewModel(magicpicModel);

                            foreach (var m in magicpicViewModel.Animation_Array)
                            {
                                m.Control_ID = magicpicViewModel.ID;
                            }

                            AllAnimationModels.AddRange(magicpicViewModel.Animation_Array);

                            magicpicViewModel.JournalDataPath = zipRootPath;

                            var magicpicView = new CustomControls.MagicPic.MagicPicView();
                            var rect = magicpicViewModel.Bound_Box;
                            Canvas.SetLeft(magicpicView, rect.Left);
                            Canvas.SetTop(magicpicView, rect.Top);
                            magicpicView.Top = rect.Top;
                            magicpicView.Left = rect.Left;
                            magicpicView.Width = rect.Width;
                            magicpicView.Height = rect.Height;
                            magicpicView.DataContext = magicpicViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(magicpicView));
                            var result = new ResultControl();
                            result.Window.Add(magicpicView);
                            lstResult.Add(result);
                        }
                        break;
                    case "VIDEO":
                        var videoModel = (VideoModel)XMLParser.GenerateModelObj(item);
                        // The logo and FPO image are optional, and the logo uses the logo flag.
                        // The video file itself is always passed to ResoDecode with the plugin
                        // flag.
                        if (videoModel.Logo_Loc != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + videoModel.Logo_Loc, isLogoEncrypted);
                        }
                        if (videoModel.FPO_Content_Image != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + videoModel.FPO_Content_Image, isPluginResEncrypted);
                        }
                        EnDecode.ResoDecode(zipRootPath + videoModel.Video_Path, isPluginResEncrypted);

                        if (videoModel != null)
                        {
                            var videoViewModel = new VideoViewModel(videoModel);

                            foreach (var m in videoViewModel.Animation_Array)
                            {
                                m.Control_ID = videoViewModel.ID;
                            }

                            AllAnimationModels.AddRange(videoViewModel.Animation_Array);

                            videoViewModel.JournalDataPath = zipRootPath;

                            var videoView = new VideoView();
                            var rect = videoViewModel.Bound_Box;
                            Canvas.SetLeft(videoView, rect.Left);
                            Canvas.SetTop(videoView, rect.Top);
                            videoView.Top = rect.Top;
                            videoView.Left = rect.Left;
                            videoView.Width = rect.Width;
                            videoView.Height = rect.Height;
                            videoView.DataContext = videoViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(videoView));
                            var result = new ResultControl();
                            // The video view's fullscreen events are routed to this result.
                            videoView.fullScreenEvent += result.onFullScreenControl;
                            videoView.UnfullScreenEvent += result.onUnFullScreenControl;
                            result.Window.Add(videoView);
                            lstResult.Add(result);
                        }

                        break;
                    case "AUDIO":
                        var audioModel = (Audio.AudioModel)XMLParser.GenerateModelObj(item);
                        // The pause and play icons are optional. The audio file is always passed
                        // to ResoDecode.
                        if (audioModel.Pause_Icon != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + audioModel.Pause_Icon, isPluginResEncrypted);
                        }
                        if (audioModel.Play_Icon != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + audioModel.Play_Icon, isPluginResEncrypted);
                        }
                        EnDecode.ResoDecode(zipRootPath + audioModel.Audio_Path, isPluginResEncrypted);

                        if (audioModel != null)
                        {
                            var audioViewModel = new AudioViewModel(audioModel);

                            foreach (var m in audioViewModel.Animation_Array)
                            {
                                m.Control_ID = audioViewModel.ID;
                            }

                            AllAnimationModels.AddRange(audioViewModel.Animation_Array);

                            audioViewModel.JournalDataPath = zipRootPath;
                            var audioView = new CustomControls.Audio.AudioView();
                            audioView.DataContext = audioViewModel;
                            var rect = audioViewModel.Bound_Box;
                            Canvas.SetLeft(audioView, rect.Left);
                            Canvas.SetTop(audioView, rect.Top);
                            audioView.Top = rect.Top;
                            audioView.Left = rect.Left;
                            audioView.Width = rect.Width;
                            audioView.Height = rect.Height;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(audioView));
                            var result = new ResultControl();
                            result.Window.Add(audioView);
                            lstResult.Add(result);
                        }

                        break;
                    case "PPT":
                        var pptModel = (PPTModel)XMLParser.GenerateModelObj(item);
                        if (pptModel != null)
                        {
                            var pptViewModel = new PPTViewModel(pptModel);
                            var pptView = new CustomControls.PPT.PPTView();
                            // InitPPTNeededFiles runs after JournalDataPath is set and before
                            // JPGFileArray, FPO_Content_Image and VideoFile are read. The JPG
                            // entries are decoded as given, without the root prefix, while the FPO
                            // and video paths get it.
                            pptViewModel.JournalDataPath = zipRootPath;
                            pptViewModel.InitPPTNeededFiles();
                            // A null JPGFileArray skips the slide images, and an empty one makes
                            // the loop run zero times. This branch adds no animation models.
                            if (pptViewModel.JPGFileArray != null)
                            {
                                for (int i = 0; i < pptViewModel.JPGFileArray.Length; i++)
                                {
                                    EnDecode.ResoDecode(pptViewModel.JPGFileArray[i], isPluginResEncrypted);
                                }
                            }
                            if (pptViewModel.FPO_Content_Image != null)
                            {
                                EnDecode.ResoDecode(zipRootPath + pptViewModel.FPO_Content_Image, isPluginResEncrypted);
                            }
                            if (pptViewModel.VideoFile != null)
                            {
                                EnDecode.ResoDecode(zipRootPath + pptViewModel.VideoFile, isPluginResEncrypted);
                            }

                            pptView.DataContext = pptViewModel;
                            var rect = pptViewModel.Bound_Box;
                            Canvas.SetLeft(pptView, rect.Left);
                            Canvas.SetTop(pptView, rect.Top);
                            pptView.Top = rect.Top;
                            pptView.Left = rect.Left;
                            pptView.Width = rect.Width;
                            pptView.Height = rect.Height;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(pptView));
                            var result = new ResultControl();
                            pptView.fullScreenEvent += result.onFullScreenControl;
                            pptView.UnfullScreenEvent += result.onUnFullScreenControl;
                            result.Window.Add(pptView);
                            lstResult.Add(result);

                        }
                        break;
                    case "PANIM":
                        var panimModel = (PanimModel)XMLParser.GenerateModelObj(item);
                        if (panimModel.Logo_Loc != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + panimModel.Logo_Loc, isLogoEncrypted);
                        }
                        // The image path is always decoded with the plugin flag, and the optional
                        // logo with the logo flag. The view model then receives the root directly.
                        EnDecode.ResoDecode(zipRootPath + panimModel.Image_Path, isPluginResEncrypted);
                        if (panimModel != null)
                        {
                            var panimViewModel = new PanimViewModel(panimModel, zipRootPath);

                            foreach (var m in panimViewModel.Animation_Array)
                            {
                                m.Control_ID = panimViewModel.ID;
                            }

                            AllAnimationModels.AddRange(panimViewModel.Animation_Array);

                            var panimView = new PanimView();
                            panimView.DataContext = panimViewModel;
                            var rect = panimViewModel.Bound_Box;
                            Canvas.SetLeft(panimView, rect.Left);
                            Canvas.SetTop(panimView, rect.Top);
                            panimView.Top = rect.Top;
                            panimView.Left = rect.Left;
                            panimView.Width = rect.Width;
                            panimView.Height = rect.Height;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(panimView));
                            var result = new ResultControl();
                            result.Window.Add(panimView);
                            lstResult.Add(result);
                        }

                        break;
                    case "SLIDE":
                        var slideModel = (SlideModel)XMLParser.GenerateModelObj(item);
                        if (slideModel != null)
                        {
                            // The slide view model receives the root and supplies its views in
                            // WindowList. This branch only wires and registers those views.
                            SlideViewModel slideViewModel = new SlideViewModel(slideModel, zipRootPath);

                            foreach (var m in slideViewModel.Animation_Array)
                            {
                                m.Control_ID = slideViewModel.ID;
                            }

                            AllAnimationModels.AddRange(slideViewModel.Animation_Array);

                            // One ResultControl holds every view of the slide, so a slide gives
                            // one result entry however many views it has.
                            var result = new ResultControl();
                            foreach (CommonBaseView baseView in slideViewModel.WindowList)
                            {
                                // Only a view whose Tag reads exactly "mainImg" has its fullscreen
                                // events hooked to the shared result. Tag.ToString() is called on
                                // every view, so each one must carry a non-null Tag.
                                if ("mainImg" == baseView.Tag.ToString())
                                {
                                    baseView.fullScreenEvent += result.onFullScreenControl;
                                    baseView.UnfullScreenEvent += result.onUnFullScreenControl;
                                }
                                // Top and Left are read back from the Canvas attached values
                                // already on the view, not from a Bound_Box, so both placement
                                // channels agree.
                                baseView.Top = Canvas.GetTop(baseView);
                                baseView.Left = Canvas.GetLeft(baseView);
                                AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(baseView));
                                result.Window.Add(baseView);
                            }
                            lstResult.Add(result);
                        }
                        break;
                    // A LABEL file gives no widget and no entries in any list, the same outcome as
                    // an unknown type.
                    case "LABEL":
                        break;
                    case "HYLNK":
                        var hylnkModel = (HylnkModel)XMLParser.GenerateModelObj(item);
                        if (hylnkModel != null)
                        {
                            var hylnkView = new CustomControls.Hylnk.HylnkView();
                            // The hyperlink view model receives the root directly, and its view's
                            // fullscreen events are routed to the result below.
                            var hylnkViewModel = new CustomControls.Hylnk.HylnkViewModel(hylnkModel, zipRootPath);

                            foreach (var m in hylnkViewModel.Animation_Array)
                            {
                                m.Control_ID = hylnkViewModel.ID;
                            }

                            AllAnimationModels.AddRange(hylnkViewModel.Animation_Array);

                            var rect = hylnkViewModel.Bound_Box;
                            Canvas.SetLeft(hylnkView, rect.Left);
                            Canvas.SetTop(hylnkView, rect.Top);
                            hylnkView.Top = rect.Top;
                            hylnkView.Left = rect.Left;
                            hylnkView.Width = rect.Width;
                            hylnkView.Height = rect.Height;
                            hylnkView.DataContext = hylnkViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(hylnkView));
                            var result = new ResultControl();
                            hylnkView.fullScreenEvent += result.onFullScreenControl;
                            hylnkView.UnfullScreenEvent += result.onUnFullScreenControl;
                            result.Window.Add(hylnkView);
                            lstResult.Add(result);
                        }

                        break;
                    case "QUIZ":
                        var quizModel = (CustomControls.Quiz.QuizModel)XMLParser.GenerateModelObj(item);
                        if (quizModel != null)
                        {
                            // Every file under Index_Loc, searched recursively, is a candidate. If
                            // the directory is missing, nothing is decoded, but the quiz widget is
                            // still built.
                            var resPath = zipRootPath + quizModel.Index_Loc;
                            if (Directory.Exists(resPath))
                            {
                                var filesPath = Directory.GetFiles(resPath, "*.*", SearchOption.AllDirectories);
                                if (filesPath.Length > 0)
                                {
                                    foreach (var itemPath in filesPath)
                                    {
                                        if (File.Exists(itemPath))
                                        {
                                            // The suffix is everything after the last dot of the
                                            // full path. Example: "q\\img\\a.png" gives "png". The
                                            // match is case-sensitive, so "A.PNG" gives "PNG" and
                                            // is skipped, and a path with no dot gives back the
                                            // whole path, which matches nothing.
                                            var suffix = itemPath.Substring(itemPath.LastIndexOf('.') + 1);
                                            if (suffix == "mp3" || suffix == "jpg" || suffix == "gif" || suffix == "png" || suffix == "mp4")
                                            {
                                                EnDecode.ResoDecode(itemPath, isPluginResEncrypted);
                                            }
                                        }
                                    }
                                }
                            }

                            CustomControls.Quiz.QuizView quizView = new CustomControls.Quiz.QuizView();
                            // The quiz view model receives the root directly, and its view's
                            // fullscreen events are routed to the result.
                            CustomControls.Quiz.QuizViewModel quizViewModel = new CustomControls.Quiz.QuizViewModel(quizModel, zipRootPath);
                            foreach (var m in quizViewModel.Animation_Array)
                            {
                                m.Control_ID = quizViewModel.ID;
                            }

                            AllAnimationModels.AddRange(quizViewModel.Animation_Array);

                            var rect = quizViewModel.Bound_Box;
                            Canvas.SetLeft(quizView, rect.Left);
                            Canvas.SetTop(quizView, rect.Top);
                            quizView.Top = rect.Top;
                            quizView.Left = rect.Left;
                            quizView.Width = rect.Width;
                            quizView.Height = rect.Height;
                            quizView.DataContext = quizViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(quizView));
                            var result = new ResultControl();
                            quizView.fullScreenEvent += result.onFullScreenControl;
                            quizView.UnfullScreenEvent += result.onUnFullScreenControl;
                            result.Window.Add(quizView);
                            lstResult.Add(result);
                        }

                        break;
                    case "TEXTFRAME":
                        var textframeModel = (CustomControls.TextFrame.TextFrameModel)XMLParser.GenerateModelObj(item);
                        // The input background is optional. This branch adds no animation models,
                        // only the view's ID-to-control entries.
                        if (textframeModel.Input_BG_Path != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + textframeModel.Input_BG_Path, isPluginResEncrypted);
                        }
                        if (textframeModel != null)
                        {
                            var textframeViewModel = new CustomControls.TextFrame.TextFrameViewModel(textframeModel);
                            var textframeView = new CustomControls.TextFrame.TextFrameView();
                            textframeViewModel.JournalDataPath = zipRootPath;

                            textframeView.DataContext = textframeViewModel;
                            var rect = textframeViewModel.Bound_Box;
                            Canvas.SetLeft(textframeView, rect.Left);
                            Canvas.SetTop(textframeView, rect.Top);
                            textframeView.Top = rect.Top;
                            textframeView.Left = rect.Left;
                            textframeView.Width = rect.Width;
                            textframeView.Height = rect.Height;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(textframeView));
                            var result = new ResultControl();
                            result.Window.Add(textframeView);
                            lstResult.Add(result);
                        }

                        break;
                    case "POPUP":
                        // Popup files go through a separate parser entry point,
                        // GenerateModelObjForPopup, instead of GenerateModelObj.
                        var popupModel = (PopupModel)XMLParser.GenerateModelObjForPopup(item);
                        // Each icon contributes a normal image and a highlight image, both decoded
                        // with the plugin flag. A null ICO_Array skips them.
                        if (popupModel.ICO_Array != null)
                        {
                            for (int i = 0; i < popupModel.ICO_Array.Count; i++)
                            {
                                EnDecode.ResoDecode(zipRootPath + popupModel.ICO_Array[i].ICO_Path, isPluginResEncrypted);
                                EnDecode.ResoDecode(zipRootPath + popupModel.ICO_Array[i].Highlight_ICO_Path, isPluginResEncrypted);
                            }
                        }
                        // The loops are bounded by Status_Num and Object_Num, not by the array
                        // lengths. Each count must not exceed the length of its array, or indexing
                        // throws. Only objects of type IMAGE have a file path decoded here.
                        for (int i = 0; i < popupModel.Multi_Status_Info.Status_Num; i++)
                        {
                            for (int j = 0; j < popupModel.Multi_Status_Info.Status_Array[i].Object_Num; j++)
                            {
                                if (popupModel.Multi_Status_Info.Status_Array[i].Object_Array[j].Object_Type == enumObjectType.IMAGE)
                                {
                                    EnDecode.ResoDecode(zipRootPath + popupModel.Multi_Status_Info.Status_Array[i].Object_Array[j].Object_Path, isPluginResEncrypted);
                                }
                            }
                        }
                        if (popupModel != null)
                        {
                            // resPath is the folder of the popup's own XML file, with forward
                            // slashes turned into backslashes and the trailing backslash kept.
                            // Example: "pages/p1/popup.xml" gives "pages\\p1\\". A path with no
                            // slash gives LastIndexOf -1, so resPath is empty.
                            string xmlPath = item.Replace("/", "\\");
                            string resPath = xmlPath.Substring(0,xmlPath.LastIndexOf("\\") + 1);
                            // Only this branch and PICTURE pass pageSize on to a view model.
                            var popupViewModel = new PopupViewModel(pageSize, popupModel, zipRootPath,resPath);

                            foreach (var m in popupViewModel.Animation_Array)
                            {
                                m.Control_ID = popupViewModel.ID;
                            }

                            AllAnimationModels.AddRange(popupViewModel.Animation_Array);
                            // As with SLIDE, one ResultControl gathers every icon view, each
                            // positioned from its own Canvas attached values. No fullscreen events
                            // are hooked here.
                            var result = new ResultControl();

                            foreach (var icoView in popupViewModel.GetIcoViewList())
                            {
                                icoView.Top = Canvas.GetTop(icoView);
                                icoView.Left = Canvas.GetLeft(icoView);
                                AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(icoView));
                                result.Window.Add(icoView);
                            }

                            lstResult.Add(result);
                        }
                        break;
                    case "PUZZLE":
                        var puzzleModel = (PuzzleModel)XMLParser.GenerateModelObj(item);
                        if (puzzleModel.Logo_Loc != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + puzzleModel.Logo_Loc, isLogoEncrypted);
                        }
                        if (puzzleModel.Poster_Loc != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + puzzleModel.Poster_Loc, isPluginResEncrypted);
                        }
                        // Every puzzle image goes through ResoDecode with the plugin flag.
                        // Puzzle_Image_List must be non-null, because its Count is read directly.
                        for (int i = 0; i < puzzleModel.Puzzle_Image_List.Count; i++)
                        {
                            EnDecode.ResoDecode(zipRootPath + puzzleModel.Puzzle_Image_List[i].Image_Loc, isPluginResEncrypted);
                        }
                        if (puzzleModel != null)
                        {
                            // The question number is the single character six places from the end
                            // of the file path, passed on as a string. Example: a path ending in
                            // "7abcde" gives "7". Only one character is taken, so a two-digit
                            // number contributes one digit, and a path shorter than six characters
                            // makes Substring throw.
                            var curQuestionNum = item.Substring(item.Length - 6, 1);
                            var puzzleView = new PuzzleView();
                            var puzzleViewModel = new PuzzleViewModel(puzzleModel, zipRootPath, curQuestionNum);

                            foreach (var m in puzzleViewModel.Animation_Array)
                            {
                                m.Control_ID = puzzleViewModel.ID;
                            }

                            AllAnimationModels.AddRange(puzzleViewModel.Animation_Array);

                            var rect = puzzleViewModel.Bound_Box;
                            Canvas.SetLeft(puzzleView, rect.Left);
                            Canvas.SetTop(puzzleView, rect.Top);
                            puzzleView.Top = rect.Top;
                            puzzleView.Left = rect.Left;
                            puzzleView.Width = rect.Width;
                            puzzleView.Height = rect.Height;
                            puzzleView.DataContext = puzzleViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(puzzleView));
                            var result = new ResultControl();
                            // Here the fullscreen events are subscribed on the view model, as
                            // FullScreenEvent and UnfullScreenEvent, not on the view as in the
                            // other branches.
                            puzzleViewModel.FullScreenEvent += result.onFullScreenControl;
                            puzzleViewModel.UnfullScreenEvent += result.onUnFullScreenControl;
                            result.Window.Add(puzzleView);
                            lstResult.Add(result);
                        }
                        break;
                    case "VOTING":
                        var votingModel = (CustomControls.Voting.VotingModel)XMLParser.GenerateModelObj(item);
                        if (votingModel != null)
                        {
                            var votingViewModel = new CustomControls.Voting.VotingViewModel(votingModel);

                            foreach (var m in votingViewModel.Animation_Array)
                            {
                                m.Control_ID = votingViewModel.ID;
                            }

                            AllAnimationModels.AddRange(votingViewModel.Animation_Array);

                            // The voting view model gets the root through JournalDataPath. No
                            // resources are decoded for voting widgets here.
                            votingViewModel.JournalDataPath = zipRootPath;
                            var votingView = new CustomControls.Voting.VotingView();
                            var rect = votingViewModel.Bound_Box;
                            Canvas.SetLeft(votingView, rect.Left);
                            Canvas.SetTop(votingView, rect.Top);
                            votingView.Top = rect.Top;
                            votingView.Left = rect.Left;
                            votingView.Width = rect.Width;
                            votingView.Height = rect.Height;
                            votingView.DataContext = votingViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(votingView));
                            var result = new ResultControl();
                            result.Window.Add(votingView);
                            lstResult.Add(result);
                        }
                        break;
                    case "PICTURE":
                        var pictureModel = (PictureModel)XMLParser.GenerateModelObj(item);
                        if (pictureModel.Logo_Loc != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + pictureModel.Logo_Loc, isLogoEncrypted);
                        }
                        // The image is always decoded with the plugin flag, and the optional logo
                        // with the logo flag.
                        EnDecode.ResoDecode(zipRootPath + pictureModel.Image_Loc, isPluginResEncrypted);
                        if (pictureModel != null)
                        {
                            // The picture view model receives both the root and pageSize.
                            var pictureViewModel = new PictureViewModel(pictureModel, zipRootPath,pageSize);

                            foreach (var m in pictureViewModel.Animation_Array)
                            {
                                m.Control_ID = pictureViewModel.ID;
                            }

                            AllAnimationModels.AddRange(pictureViewModel.Animation_Array);
                            var pictureView = new PictureView();
                            // The view model keeps a reference to its view, and the view's
                            // DataContext points back at the view model, so each refers to the
                            // other.
                            pictureViewModel.View = pictureView;
                            pictureView.DataContext = pictureViewModel;
                            // The result is created before the view is placed. No fullscreen
                            // events are hooked for pictures.
                            var result = new ResultControl();

                            var rect = pictureViewModel.Bound_Box;
                            Canvas.SetLeft(pictureView, rect.Left);
                            Canvas.SetTop(pictureView, rect.Top);
                            pictureView.Top = rect.Top;
                            pictureView.Left = rect.Left;
                            pictureView.Width = rect.Width;
                            pictureView.Height = rect.Height;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(pictureView));
                            result.Window.Add(pictureView);

                            lstResult.Add(result);
                        }

                        break;

                    case "MAP":
                        var mapModel = (CustomControls.Map.MapModel)XMLParser.GenerateModelObj(item);
                        // The annotation image is optional. The map view's fullscreen events are
                        // routed to the result below.
                        if (mapModel.Annotation_Image != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + mapModel.Annotation_Image, isPluginResEncrypted);
                        }
                        if (mapModel != null)
                        {
                            var mapViewModel = new CustomControls.Map.MapViewModel(mapModel);

                            foreach (var m in mapViewModel.Animation_Array)
                            {
                                m.Control_ID = mapViewModel.ID;
                            }

                            AllAnimationModels.AddRange(mapViewModel.Animation_Array);

                            mapViewModel.JournalDataPath = zipRootPath;
                            var mapView = new CustomControls.Map.MapView();
                            var rect = mapViewModel.Bound_Box;
                            Canvas.SetLeft(mapView, rect.Left);
                            Canvas.SetTop(mapView, rect.Top);
                            mapView.Top = rect.Top;
                            mapView.Left = rect.Left;
                            mapView.Width = rect.Width;
                            mapView.Height = rect.Height;
                            mapView.DataContext = mapViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(mapView));
                            var result = new ResultControl();
                            mapView.fullScreenEvent += result.onFullScreenControl;
                            mapView.UnfullScreenEvent += result.onUnFullScreenControl;
                            result.Window.Add(mapView);
                            lstResult.Add(result);
                        }
                        break;
                    case "3D":
                        var threeDimensionModel = (CustomControls._3D.ThreeDimensionModel)XMLParser.GenerateModelObj(item);
                        if (threeDimensionModel != null)
                        {
                            // No resources are decoded for 3D widgets here; only the root is
                            // stored, through JournalDataPath.
                            var threeDimensionViewModel = new ThreeDimensionViewModel(threeDimensionModel);

                            foreach (var m in threeDimensionViewModel.Animation_Array)
                            {
                                m.Control_ID = threeDimensionViewModel.ID;
                            }

                            AllAnimationModels.AddRange(threeDimensionViewModel.Animation_Array);

                            var threeDimensionView = new ThreeDimensionView();
                            threeDimensionViewModel.JournalDataPath = zipRootPath;
                            var rect = threeDimensionViewModel.Bound_Box;
                            Canvas.SetLeft(threeDimensionView, rect.Left);
                            Canvas.SetTop(threeDimensionView, rect.Top);
                            threeDimensionView.Top = rect.Top;
                            threeDimensionView.Left = rect.Left;
                            threeDimensionView.Width = rect.Width;
                            threeDimensionView.Height = rect.Height;
                            threeDimensionView.DataContext = threeDimensionViewModel;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(threeDimensionView));
                            var result = new ResultControl();
                            threeDimensionView.fullScreenEvent += result.onFullScreenControl;
                            threeDimensionView.UnfullScreenEvent += result.onUnFullScreenControl;
                            result.Window.Add(threeDimensionView);
                            lstResult.Add(result);
                        }
                        break;

                    case "WEIBO":
                        var weiboModel = (WeiBoModel)XMLParser.GenerateModelObj(item);
                        // The share image is optional and decoded with the plugin flag.
                        if (weiboModel.Share_Func_Img_Path != null)
                        {
                            EnDecode.ResoDecode(zipRootPath + weiboModel.Share_Func_Img_Path, isPluginResEncrypted);
                        }
                        if (weiboModel != null)
                        {
                            var weiboViewModel = new WeiBoViewModel(weiboModel);

                            foreach (var m in weiboViewModel.Animation_Array)
                            {
                                m.Control_ID = weiboViewModel.ID;
                            }

                            AllAnimationModels.AddRange(weiboViewModel.Animation_Array);

                            weiboViewModel.JournalDataPath = zipRootPath;
                            var weiboView = new WeiBoView();
                            weiboView.DataContext = weiboViewModel;
                            var rect = weiboViewModel.Bound_Box;
                            Canvas.SetLeft(weiboView, rect.Left);
                            Canvas.SetTop(weiboView, rect.Top);
                            weiboView.Top = rect.Top;
                            weiboView.Left = rect.Left;
                            weiboView.Width = rect.Width;
                            weiboView.Height = rect.Height;

                            AllIDtoControl.AddRange(AnimationHelper.CreateIDtoControl(weiboView));
                            var result = new ResultControl();
                            result.Window.Add(weiboView);
                            // The events are hooked after the view is added to the result. Either
                            // order leaves the same subscriptions in place before InitLoading
                            // returns.
                            weiboView.fullScreenEvent += result.onFullScreenControl;
                            weiboView.UnfullScreenEvent += result.onUnFullScreenControl;
                            lstResult.Add(result);
                        }

                        break;
                    // Any other type string is skipped without notice and adds nothing to any of
                    // the three lists.
                    default:
                        break;
                }
            }
            // The caller gets the results in file order. The two shared lists have been appended
            // to as a side effect.
            return lstResult;

        }
    }
}
