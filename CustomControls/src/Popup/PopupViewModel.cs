/*
 * Drives a page popup made of icon buttons and numbered statuses, where each status is a set of
 * objects opened together. The main constructor builds and places the buttons through
 * CreateIcoView. A button press goes through _ICOVW_MouseLeftButtonDown to CreateObject, which
 * opens a status directly or steps to the next or previous one. ShowStatus then builds that
 * status's views, tags them and hands them out through showPopupEvent. Closing runs through
 * OnCloseControl, the button toggle or CloseALLStatus, which raise shutPopupEvent and prune the
 * shared resultList, PopupList and OpenStatusList. Once every window of a status has reported
 * through OnControlAddInPage, its on-click animations start group by group, and each group's last
 * storyboard starts the next group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;
using System.Windows.Input;
using System.Windows;
using System.Text.RegularExpressions;
using MainFrame.Service;
using CustomControls.Core;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CustomControls.Panim;
using System.Windows.Controls;
using CustomControls.Audio;
using CustomControls.Video;
using System.Windows.Media.Animation;
using CustomControls.Repeater;
namespace CustomControls.Popup
{
    /// <summary>
    /// Command 當事件觸動會執行
    /// Command 使用在兩種情境
    /// 1.Button click
    /// 2.顯示 show popup
    /// </summary>
    public class PopupViewModel : CommonBaseViewModel
    {
        /// <summary>
        /// show Popup事件
        /// </summary>
        public event EventHandler<PopupControlArgs> showPopupEvent;

        /// <summary>
        /// shut Popup 事件
        /// </summary>
        public event EventHandler<PopupControlArgs> shutPopupEvent;

        /// <summary>
        /// 播放前/後景音樂 事件
        /// </summary>

        public EventHandler<ControlBGMusicEventArgs> controlBGMusicEvent;

        /// <summary>
        /// 跳頁 事件
        /// </summary>

        public EventHandler<GoToPageArgs> goToPageEvent;

        /// <summary>
        /// Button views in ICO_Array order; each button's tags start with its position here, and
        /// the lookups below use that prefix to find a view from a button number.
        /// </summary>
        private List<ICOView> icoViewList = new List<ICOView>();

        /// <summary>
        /// Open statuses, each a list of groups of shown controls: ShowStatus appends one entry per
        /// call, and the close paths take controls out of the groups and drop a status entry once
        /// it is judged empty.
        /// </summary>
        private List<List<List<ResultControl>>> PopupList = new List<List<List<ResultControl>>>();

        /// <summary>
        /// 判斷是否為點及右手紙本，執行動畫
        /// </summary>
        private bool ClickPageAnimationStart
        {
            get;
            set;
        }

        /// <summary>
        /// 判斷是否執行完第一次動畫
        /// </summary>
        private bool AllLoadAnimationCompleted
        {
            get;
            set;
        }


        /// <summary>
        /// 紀錄開啟了幾個Wnd
        /// </summary>
        public int WndCount
        {
            // ShowStatus resets this to zero and adds one per window it creates;
            // OnControlAddInPage counts it down and starts animations only when it returns to
            // zero.
            get;
            set;
        }

        public string firstShowButtonNO = "NONE";

        /// <summary>
        /// One manager per status, indexed by the same action index as Status_Array; the
        /// constructor fills it with Status_Num entries.
        /// </summary>
        public AnimationManager[] AnimationManager
        {
            get;
            set;
        }

        public Size PageSize
        {
            get;
            set;
        }

        /// <summary>
        /// ICO_Array drives the buttons, and Multi_Status_Info holds the statuses plus the mutex
        /// and close-button flags.
        /// </summary>
        public PopupModel Model
        {
            get;
            set;
        }

        /// <summary>
        /// Folder prefixed to icon, highlight and image paths; an empty value makes ShowStatus load
        /// interactive objects as non-local.
        /// </summary>
        public string JournalDataPath
        {
            get;
            set;
        }

        /// <summary>
        /// Folder prefixed to the XML path of each interactive object before it is parsed and
        /// loaded.
        /// </summary>
        public string ObjectJournalDataPath
        {
            get;
            set;
        }

        /// <summary>
        /// Index of the status shown last and of the status that NEXT and PREV step from; -1 means
        /// none, so the first NEXT lands on status 0.
        /// </summary>
        private int LastOpenStatus = -1;
        private int CurrentOpenStatus = -1;

        /// <summary>
        /// Status indices currently open; NEXT and PREV skip any index already in it, and closing a
        /// status removes its index.
        /// </summary>
        public List<int> OpenStatusList = new List<int>();

        /// <summary>
        /// Every control currently shown across all open statuses; showPopupEvent receives the
        /// whole list, and CloseALLStatus shuts and clears it.
        /// </summary>
        private List<ResultControl> resultList = new List<ResultControl>();

        /// <summary>
        /// Fallback source given to an icon or image object whose picture fails to load; the
        /// constructor points it at a relative ImageError.png path.
        /// </summary>
        public BitmapImage ImageError = new BitmapImage();

        /// <summary>
        /// Option1 ObjectType == .png, json時，點擊右鍵開啟的 OnCloseControl事件
        /// 當接收到CommonBaseView的CloseControlEvent事件會執行此 OnCloseControl
        /// </summary>
        public void OnCloseControl(object sender, EventArgs e)
        {
            //取得Popup控制項的tag(paramID, type, buttonNo)
            string tag = (sender as CommonBaseView).PopupTag;
            // The tag has the form "number$status&type&button", as built in ShowStatus. For
            // "2$1&Image&3", paramID is "2$1", type is "Image" and buttonNo is "3". The type must
            // not contain "&", or the split shifts.
            string paramID = tag.Substring(0, tag.IndexOf("&"));
            string type = tag.Substring(paramID.Length + 1, tag.LastIndexOf("&") - tag.IndexOf("&") - 1);
            string buttonNo = tag.Substring(tag.LastIndexOf("&") + 1, tag.Length - tag.LastIndexOf("&") - 1);

            // firtag is the per-window number before '$' and subtag is the rest of the tag; for
            // "0$2&SLIDE&5" they are "0" and "2&SLIDE&5", so subtag is shared by every window that
            // one button opened for one status.
            string firtag = tag.Substring(0, tag.IndexOf("$"));
            string subtag = tag.Substring(firtag.Length + 1, tag.Length - firtag.Length - 1);

            bool lastGroupEmpty = false;


            List<List<ResultControl>> emptyStatus = null;

            List<ResultControl> emptyGroup = null;

            // A non-slide control closes on its own, while a slide closes as a whole: every window
            // that shares its subtag goes with it.
            if (type != "SLIDE")
            {
                //Option1 Remove
                ResultControl closedControl = new ResultControl();


                //更新resultList
                closedControl = resultList.Find(x => x.Window.Find(y => (y as CommonBaseView).PopupTag == tag) != null);

                // The shut event carries only the control that holds the clicked window.
                List<ResultControl> close = new List<ResultControl>();
                close.Add(closedControl);

                // shutPopupEvent is invoked without a null check, so a handler must be attached
                // before any popup can be closed.
                shutPopupEvent.Invoke(this, new PopupControlArgs(close));


                //更新PopupList
                foreach (List<List<ResultControl>> statusGroups in PopupList)
                {
                    foreach (List<ResultControl> group in statusGroups)
                    {
                        if (group.Count != 0)
                        {
                            // Before the removal, each non-empty group whose first window is a
                            // video, repeater or audio view in the tested play state raises
                            // controlBGMusicEvent with false; this check runs for every group
                            // visited, not only for the group being closed.
                            if (group[0].Window[0] is VideoView && (((group[0].Window[0] as VideoView).DataContext) as VideoViewModel).Play_Image == "Theme/Image/pause_1.png")
                            {
                                controlBGMusicEvent.Invoke(this, new ControlBGMusicEventArgs(false));
                                controlBGMusicEvent.Invoke(this, new ControlBGMusicEventArgs(false));
                            }

                            if (group[0].Window[0] is RepeaterView)
                            {
                                if ((((group[0].Window[0] as RepeaterView).DataContext) as RepeaterViewModel).Play_Image == "Theme/Image/pause_1.png" || (group[0].Window[0] as RepeaterView).flag_Playing == false)
                                {
                                    controlBGMusicEvent.Invoke(this, new ControlBGMusicEventArgs(false));
                                    controlBGMusicEvent.Invoke(this, new ControlBGMusicEventArgs(false));
                                }
                            }

                            if (group[0].Window[0] is AudioView && (((group[0].Window[0] as AudioView).DataContext) as AudioViewModel).IsPlaying == true)
                            {
                                controlBGMusicEvent.Invoke(this, new ControlBGMusicEventArgs(false));
                                controlBGMusicEvent.Invoke(this, new ControlBGMusicEventArgs(false));
                            }

                        }

                        // Find returns null for groups that do not hold the clicked tag, and
                        // List.Remove(null) then just returns false, so only the owning group
                        // changes.
                        group.Remove(group.Find(x => x.Window.Find(y => (y as CommonBaseView).PopupTag == tag) != null));


                        //Keep empty
                        if (group.Count == 0)
                        {
                            // The empty group is only remembered here and removed after the inner
                            // loop, because changing statusGroups while foreach walks it would
                            // throw.
                            emptyGroup = group;
                        }
                    }

                    if (emptyGroup != null)
                    {
                        statusGroups.Remove(emptyGroup);
                    }

                    // A status left with no groups is marked here and removed from PopupList after
                    // both loops, for the same enumeration reason.
                    if (statusGroups.Count == 0)
                    {
                        emptyStatus = statusGroups;
                    }
                }
            }
            else
            {
                //Option1 Remove
                List<ResultControl> close = new List<ResultControl>();

                //更新resultList
                close = resultList.FindAll(x => x.Window.Find(y =>
                       (y as CommonBaseView).PopupTag.Substring(firtag.Length + 1, (y as CommonBaseView).PopupTag.Length - firtag.Length - 1) == subtag) != null
                     );
                // The match above cuts every other tag at this tag's firtag length, so a window is
                // caught only when its number part has the same digit count: at offset 2,
                // "7$2&SLIDE&5" gives "2&SLIDE&5", but "12$2&SLIDE&5" gives "$2&SLIDE&5".
                close.ForEach(x => resultList.Remove(x));

                shutPopupEvent.Invoke(this, new PopupControlArgs(close));

                //重上而下，但是其實只會有兩項
                foreach (List<List<ResultControl>> statusGroups in PopupList)
                {
                    //重上而下，但是其實只會有兩項
                    foreach (List<ResultControl> group in statusGroups)
                    {
                        // Find returns one control per group, so each group gives up at most one
                        // slide window per pass.
                        group.Remove(group.Find(x => x.Window.Find(y =>
                             (y as CommonBaseView).PopupTag.Substring(firtag.Length + 1, (y as CommonBaseView).PopupTag.Length - firtag.Length - 1) == subtag) != null
                         ));

                        //Keep empty
                        if (group.Count == 0)
                        {
                            lastGroupEmpty = true;
                        }
                        else
                        {
                            lastGroupEmpty = false;
                        }
                    }

                    // lastGroupEmpty reflects only the last group of this status, so the status is
                    // dropped when that group ends up empty.
                    if (lastGroupEmpty)
                    {
                        emptyStatus = statusGroups;
                    }
                }
            }

            // On the non-slide path this drops the closed control from resultList; on the slide
            // path the controls are already gone and Find returns null.
            resultList.Remove(resultList.Find(x =>
                x.Window.Find(y => (y as CommonBaseView).PopupTag == tag) != null));

            //Update PopupList
            if (emptyStatus != null)
            {
                // Once a status has no controls left, its entry is removed. When the tag ends in a
                // button number rather than "NONE", that button also returns to its closed look
                // and the status index leaves OpenStatusList.
                PopupList.Remove(emptyStatus);

                if (IsNumber(buttonNo))
                {
                    // Views are matched by the icon tag minus its last letter, so "3O" and "3C"
                    // both match button "3".
                    ICOView icoVW = icoViewList.Find(x => x.ICOImage.Tag.ToString().Substring(0, x.ICOImage.Tag.ToString().Length - 1) == buttonNo);
                    ResumeAnimation(buttonNo, icoVW);
                    // The status index is the part of paramID after '$', so "0$2" gives 2.
                    OpenStatusList.Remove(int.Parse(paramID.Substring(paramID.IndexOf("$") + 1, paramID.Length - paramID.IndexOf("$") - 1)));
                }
            }
        }

        #region 右手Command 起始

        private RelayCommand<MouseEventArgs> _MouseLeftButtonDownCommand;

        /// <summary>
        /// Built on the first get and cached in the field; its action returns at once.
        /// </summary>
        public RelayCommand<MouseEventArgs> MouseLeftButtonDownCommand
        {
            get
            {
                if (_MouseLeftButtonDownCommand == null)
                {
                    _MouseLeftButtonDownCommand = new RelayCommand<MouseEventArgs>((e) =>
                    {
                        return;

                    });
                }
                return _MouseLeftButtonDownCommand;
            }
        }

        private RelayCommand<MouseEventArgs> _MouseLeftButtonUpCommand;

        /// <summary>
        /// Same pattern as MouseLeftButtonDownCommand: built on the first get, with an action that
        /// returns at once.
        /// </summary>
        public RelayCommand<MouseEventArgs> MouseLeftButtonUpCommand
        {
            get
            {
                if (_MouseLeftButtonUpCommand == null)
                {
                    _MouseLeftButtonUpCommand = new RelayCommand<MouseEventArgs>((e) =>
                    {
                        return;
                    });
                }
                return _MouseLeftButtonUpCommand;
            }
        }

        #endregion

        /// <summary>
        /// JournalDataPath must be set before CreateIcoView, which prefixes it to every icon path.
        /// Status_Num sizes AnimationManager, so it must cover every index of Status_Array that
        /// ShowStatus reads.
        /// </summary>
        public PopupViewModel(Size pageSize, PopupModel model, string rootPath, string pluginPath)
            : base(model)
        {
            // 程式中合併關聯一個物件記錄
            this.AllLoadAnimationCompleted = false;
            this.ClickPageAnimationStart = false;
            this.Model = model;
            this.PageSize = pageSize;
            this.JournalDataPath = rootPath;
            this.ObjectJournalDataPath = pluginPath;


            // A missing mutex flag defaults to "true", so opening a status closes the others
            // unless the model says otherwise; the flag is compared as the string "true".
            if (Model.Multi_Status_Info.Is_Mutex == null)
            {
                Model.Multi_Status_Info.Is_Mutex = "true";
            }

            CreateIcoView();

            // A missing bounding box defaults to four zeros.
            if (Model.Bound_Box == null)
            {
                Model.Bound_Box = "0 0 0 0";
            }

            ImageError.BeginInit();
            ImageError.UriSource = new Uri(@"../Common/Theme/Image/ImageError.png", UriKind.Relative);
            ImageError.EndInit();

            // Status_Num 3 gives managers 0, 1 and 2, matching the action indices that ShowStatus
            // and the completion handlers use.
            int cnt = model.Multi_Status_Info.Status_Num;
            this.AnimationManager = new CustomControls.Common.AnimationManager[cnt];

            for (int i = 0; i < cnt; i++)
            {
                this.AnimationManager[i] = new CustomControls.Common.AnimationManager();
            }
        }

        /// <summary>
        /// Sets no Model, AnimationManager or buttons, so members that read them need the other
        /// constructor.
        /// </summary>
        public PopupViewModel()
        {
        }

        #region IcoView的點擊、放開

        /// <summary>
        /// 改變ICO按鈕的圖像及高亮
        /// </summary>
        public void BeginOrStopAnimation(string buttonNo, string buttonStatus, ICOView icoVW)
        {
            // buttonStatus is the state before the press: "C" switches the button to open
            // (highlight shown, tags ending in "O"), and anything else switches it back to closed.
            // Button 4 passed "C" ends with both tags "4O".
            if (icoVW.HighlightImage.Source != null)
            {
                if (buttonStatus.CompareTo("C") == 0)//未開啟
                {
                    icoVW.ICOImage.Opacity = 0;
                    icoVW.HighlightImage.Opacity = 1;
                    icoVW.ICOImage.Tag = buttonNo + "O";
                    icoVW.HighlightImage.Tag = buttonNo + "O";
                }
                else
                {
                    icoVW.ICOImage.Opacity = 1;
                    icoVW.HighlightImage.Opacity = 0;
                    icoVW.ICOImage.Tag = buttonNo + "C";
                    icoVW.HighlightImage.Tag = buttonNo + "C";
                }
            }
            else
            {
                // Without a highlight image only the tag toggles, and the icon stays fully opaque.
                icoVW.ICOImage.Opacity = 1;
                if (buttonStatus.CompareTo("C") == 0)
                {
                    icoVW.ICOImage.Tag = buttonNo + "O";
                }
                else
                {
                    icoVW.ICOImage.Tag = buttonNo + "C";
                }
            }
        }

        /// <summary>
        /// Puts a button back to its closed look and "C" tag. With ICO_Flash set, it restarts the
        /// ImageFlicker storyboard from the view's resources for non-GIF icons and stops it for GIF
        /// icons.
        /// </summary>
        private void ResumeAnimation(string buttonNo, ICOView icoVW)
        {
            if (icoVW.HighlightImage.Source != null)
            {
                icoVW.ICOImage.Opacity = 1;
                icoVW.HighlightImage.Opacity = 0;
                icoVW.ICOImage.Tag = buttonNo + "C";
                icoVW.HighlightImage.Tag = buttonNo + "C";
            }
            else
            {
                icoVW.ICOImage.Opacity = 1;
                icoVW.ICOImage.Tag = buttonNo + "C";
            }

            if (Model.ICO_Flash)
            {
                Storyboard imageFlicker = (Storyboard)icoVW.Resources["ImageFlicker"];
                // The .gif test takes the last four characters of ICO_Path, so the path must be at
                // least four characters long.
                if (Model.ICO_Flash && icoVW.icoModel.ICO_Path.Substring(icoVW.icoModel.ICO_Path.Length - 4, 4).ToLower() != ".gif")
                    imageFlicker.Begin();
                else
                    imageFlicker.Stop();
            }
        }

        #endregion

        /// <summary>
        /// Returns the field itself, so any change a caller makes to the list changes the buttons
        /// this class looks up.
        /// </summary>
        public List<ICOView> GetIcoViewList()
        {
            return icoViewList;
        }

        private Rect ICO_Box(int index)
        {
            string[] splitICObox = Model.ICO_Array[index].ICO_Box.Split(',', ' ');
            return new Rect(
                Convert.ToDouble(splitICObox[0]) * MainMsg.maindpi / 25.4, //左
                Convert.ToDouble(splitICObox[1]) * MainMsg.maindpi / 25.4, //上
                Convert.ToDouble(splitICObox[2]) * MainMsg.maindpi / 25.4, //寬
                Convert.ToDouble(splitICObox[3]) * MainMsg.maindpi / 25.4  //高
            );
        }

        /// <summary>
        /// Builds one ICOView per ICO_Array entry and counts positions so each button's tags start
        /// with its index. That index is also what ICO_Box and the mouse handlers use to reach the
        /// button's model.
        /// </summary>
        private void CreateIcoView()
        {
            int count = 0;
            foreach (ICOModel icoModel in Model.ICO_Array)
            {
                ICOView icoVW = new ICOView(icoModel);

                try
                {
                    // GIF icons go through AnimatedImageControl and any other extension goes
                    // through ImageSourceConverter; a load failure falls back to ImageError.
                    if ((JournalDataPath + icoModel.ICO_Path).Substring((JournalDataPath + icoModel.ICO_Path).Length - 4, 4).ToLower() == ".gif")
                        icoVW.ICOImage.AnimatedImageControl(JournalDataPath + icoModel.ICO_Path);
                    else
                        icoVW.ICOImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + icoModel.ICO_Path) as ImageSource;
                }
                catch
                {
                    icoVW.ICOImage.Source = ImageError;
                }

                // A highlight image is used only when one is given and the main icon is not a GIF;
                // otherwise the highlight is collapsed.
                if (icoModel.Highlight_ICO_Path != null)
                {
                    if ((JournalDataPath + icoModel.ICO_Path).Substring((JournalDataPath + icoModel.ICO_Path).Length - 4, 4).ToLower() != ".gif")
                    {
                        try
                        {
                            icoVW.HighlightImage.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + icoModel.Highlight_ICO_Path) as ImageSource;
                        }
                        catch
                        {
                            icoVW.ICOImage.Source = ImageError;
                        }

                        icoVW.HighlightImage.Tag = count.ToString() + "C";
                    }
                    else
                    {
                        icoVW.HighlightImage.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                    icoVW.HighlightImage.Visibility = System.Windows.Visibility.Collapsed;

                icoVW.ICOImage.Tag = count.ToString() + "C";

                // The view's DataContext is this view model, and both mouse handlers are attached
                // here, so every button press arrives in _ICOVW_MouseLeftButtonDown and
                // _ICOVW_MouseLeftButtonUp.
                icoVW.DataContext = this;
                icoVW.MouseLeftButtonDown += new MouseButtonEventHandler(_ICOVW_MouseLeftButtonDown);
                icoVW.MouseLeftButtonUp += new MouseButtonEventHandler(_ICOVW_MouseLeftButtonUp);
                //-----重設ICO按鈕的大小-------
                Rect ICObox = ICO_Box(count);
                // Position and size come from ICO_Box at the same index as the button.
                Canvas.SetLeft(icoVW, ICObox.Left);
                Canvas.SetTop(icoVW, ICObox.Top);
                icoVW.Width = ICObox.Width;
                icoVW.Height = ICObox.Height;
                //----------------------------

                icoViewList.Add(icoVW);
                count++;
            }
        }


        /// <summary>
        /// Releasing a button whose action is not ACTION_POS returns it to its closed look through
        /// ResumeAnimation; ACTION_POS buttons keep the open or closed state set on press. The
        /// number comes from the tag of the element actually hit, so that element must be one of
        /// the tagged images.
        /// </summary>
        public void _ICOVW_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            FrameworkElement image = e.OriginalSource as FrameworkElement;

            // Stripping the last letter of a tag such as "2O" gives "2", which also indexes
            // ICO_Array.
            string buttonNo = image.Tag.ToString().Substring(0, image.Tag.ToString().Length - 1); //
            if (Model.ICO_Array[int.Parse(buttonNo)].ICO_Action != enumICOAction.ACTION_POS)
            {
                ICOView icoVW = icoViewList.Find(x => x.ICOImage.Tag.ToString().Substring(0, image.Tag.ToString().Length - 1) == buttonNo);

                ResumeAnimation(buttonNo, icoVW);
            }
        }

        /// <summary>
        /// Reads the button number and state from the icon tag, so "1C" gives button "1" and state
        /// "C". A closed button opens a status through CreateObject, and an open button closes the
        /// controls tagged with its number.
        /// </summary>
        public void _ICOVW_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            GIFImageControl image = (sender as ICOView).ICOImage;
            string buttonNo = image.Tag.ToString().Substring(0, image.Tag.ToString().Length - 1);
            int num = Convert.ToInt32(buttonNo);

            string buttonStatus = image.Tag.ToString().Substring(image.Tag.ToString().Length - 1, 1);

            try
            {
                //-----更換圖片-----
                ICOView icoVW = icoViewList.Find(x => x.ICOImage.Tag.ToString().Substring(0, image.Tag.ToString().Length - 1) == buttonNo);
                // The look switches first; BeginOrStopAnimation also rewrites the tag, so later
                // steps work from the captured buttonStatus.
                BeginOrStopAnimation(buttonNo, buttonStatus, icoVW);


                //如果Is_Mutex == true代表須CloseALLStatus()，否則不須
                int actionIndex = Model.ICO_Array[int.Parse(buttonNo)].Action_Pos_Index;
                if (buttonStatus.CompareTo("C") == 0)
                {
                    if (Model.Multi_Status_Info.Is_Mutex == "true")
                    {
                        // With mutex on, every open status is shut and all icon tags reset to "C",
                        // so this button's tag is set back to "O" right after.
                        CloseALLStatus();
                        image.Tag = buttonNo + "O";

                        // Without flashing, every other button is passed as "O" to
                        // BeginOrStopAnimation, which gives it the closed look and a "C" tag.
                        if (!Model.ICO_Flash)
                        {
                            foreach (ICOView vw in icoViewList)
                            {
                                string otherButtonNo = vw.ICOImage.Tag.ToString().Substring(0, vw.ICOImage.Tag.ToString().Length - 1);

                                if (otherButtonNo != buttonNo)
                                {
                                    BeginOrStopAnimation(otherButtonNo, "O", vw);
                                }
                            }
                        }
                    }
                    // CreateObject runs under both mutex settings; with mutex off, earlier
                    // statuses stay open beside the new one.
                    CreateObject(buttonNo, actionIndex);
                }
                else
                {
                    // On close, the status index leaves OpenStatusList first, and then each group
                    // is searched for a control whose window tag ends in this button number.
                    image.Tag = buttonNo + "C";

                    bool lastGroupEmpty = false;
                    OpenStatusList.Remove(actionIndex);

                    List<List<ResultControl>> emptyStatus = null;

                    List<ResultControl> closed = new List<ResultControl>();

                    foreach (List<List<ResultControl>> statusGroups in PopupList)
                    {
                        foreach (List<ResultControl> group in statusGroups)
                        {
                            // Compares the text after the last '&' of each window tag with
                            // buttonNo, so "1$0&Image&3" matches button "3".
                            ResultControl re = resultList.Find(x => x.Window.Find(y => 
                                (y as CommonBaseView).PopupTag.Substring((y as CommonBaseView).PopupTag.ToString().LastIndexOf("&") + 1, 
                                (y as CommonBaseView).PopupTag.ToString().Length - (y as CommonBaseView).PopupTag.ToString().LastIndexOf("&") - 1) 
                                == buttonNo) != null);

                            if (re != null)
                            {
                                if (re.Window[0] is VideoView && (((re.Window[0] as VideoView).DataContext) as VideoViewModel).Play_Image == "Theme/Image/pause_1.png")
                                {
                                    controlBGMusicEvent.Invoke(this, new ControlBGMusicEventArgs(false));
                                    controlBGMusicEvent.Invoke(this, new ControlBGMusicEventArgs(false));
                                }

                                if (re.Window[0] is AudioView && (((re.Window[0] as AudioView).DataContext) as AudioViewModel).IsPlaying == true)
                                {
                                    controlBGMusicEvent.Invoke(this, new ControlBGMusicEventArgs(false));
                                    controlBGMusicEvent.Invoke(this, new ControlBGMusicEventArgs(false));
                                }
                            }


                            // Removing null is harmless when nothing matched; a found control is
                            // collected for the shut event and taken out of its group.
                            resultList.Remove(re);

                            if (re != null)
                            {
                                closed.Add(re);
                                group.Remove(re);
                            }

                            // As in the slide path of OnCloseControl, only the last group of a
                            // status decides whether the status entry is dropped.
                            if (group.Count == 0)
                            {
                                lastGroupEmpty = true;
                            }
                            else
                            {
                                lastGroupEmpty = false;
                            }
                        }

                        if (lastGroupEmpty)
                        {
                            emptyStatus = statusGroups;
                        }
                    }

                    #region 
                    // Before the views close, every storyboard in this status's AnimationManager
                    // whose first child targets a closed window is stopped on that window and
                    // removed from AllStoryboards.
                    foreach (ResultControl re in closed)
                    {
                        foreach (object window in re.Window)
                        {
                            List<Storyboard> windowStoryboards = new List<Storyboard>();
                            windowStoryboards = AnimationManager[actionIndex].AllStoryboards.FindAll(e1 => window == (Storyboard.GetTarget(e1.Children[0]) as CommonBaseView));

                            foreach (Storyboard sb in windowStoryboards)
                            {
                                CommonBaseView comBaseView = Storyboard.GetTarget(sb.Children[0]) as CommonBaseView;
                                sb.Stop(comBaseView);
                            }

                            AnimationManager[actionIndex].AllStoryboards.RemoveAll
                                             (e1 => window == (Storyboard.GetTarget(e1.Children[0]) as CommonBaseView));
                        }
                    }
                    //Close此視窗
                    shutPopupEvent.Invoke(this, new PopupControlArgs(closed));
                    #endregion

                    // The emptied status entry is removed after the loops so that PopupList does
                    // not change during enumeration.
                    if (emptyStatus != null)
                    {
                        PopupList.Remove(emptyStatus);
                    }
                }
            }
            catch (Exception exc)
            {

            }
        }

        /// <summary>
        /// Show Popup事件有被註冊
        /// </summary>
        /// <returns></returns>
        public bool IsShowPopupEventNull()
        {
            // Returns true when no handler is attached to showPopupEvent.
            bool result = true;
            if (showPopupEvent != null)
                result = false;
            return result;
        }

        /// <summary>
        /// Shut Popup事件有被註冊
        /// </summary>
        /// <returns></returns>
        public bool IsShutPopupEventNull()
        {
            // Returns true when no handler is attached to shutPopupEvent.
            bool result = true;
            if (shutPopupEvent != null)
                result = false;
            return result;
        }

        /// <summary>
        /// Accepts digits with an optional leading '-' or '.', and rejects any other character, two
        /// dots or two minus signs: "12" passes, while "NONE" and "1.2.3" fail. Callers use it to
        /// tell a real button number from the "NONE" that FindButtonNo returns.
        /// </summary>
        public bool IsNumber(string strNumber)
        {
            if (strNumber != null)
            {
                Regex notNumber = new Regex("[^0-9.-]");
                Regex twoDot = new Regex(@"[0-9]*[.][0-9]*[.][0-9]*");
                Regex twoMinus = new Regex("[0-9]*[-][0-9]*[-][0-9]*");
                string realNumberString = @"^([-]|[.]|[-.]|[0-9])[0-9]*[.]*[0-9]+$";
                string intNumberString = @"^([-]|[0-9])[0-9]*$";
                Regex numberRegex = new Regex("(" + realNumberString + ")|(" + intNumberString + ")");
                return !notNumber.IsMatch(strNumber) &&
                       !twoDot.IsMatch(strNumber) &&
                       !twoMinus.IsMatch(strNumber) &&
                       numberRegex.IsMatch(strNumber);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns, as text, the index of the first ACTION_POS button whose Action_Pos_Index equals
        /// the status, or "NONE" when no button opens that status.
        /// </summary>
        private string FindButtonNo(int index)
        {
            for (int i = 0; i < Model.ICO_Array.Count; i++)
            {
                if (Model.ICO_Array[i].ICO_Action == enumICOAction.ACTION_POS && Model.ICO_Array[i].Action_Pos_Index == index)
                {
                    return (i).ToString();
                }
            }
            return "NONE";
        }

        /// <summary>
        /// ACTION_POS opens its own status. ACTION_NEXT and ACTION_PREV walk the statuses with
        /// CurrentOpenStatus and LastOpenStatus, skip open ones, and reset everything after passing
        /// the last or first status. Other actions do nothing.
        /// </summary>
        public void CreateObject(string buttonNo, int actionIndex)
        {
            string status = "";
            switch (Model.ICO_Array[int.Parse(buttonNo)].ICO_Action)
            {
                case enumICOAction.ACTION_POS:

                    OpenStatusList.Add(actionIndex);
                    ShowStatus(buttonNo, actionIndex);

                    break;
                case enumICOAction.ACTION_NEXT:

                    #region
                    // With Status_Num 3 and nothing open, presses show status 0, then 1, then 2,
                    // because ShowStatus sets both counters to the shown index. The fourth press
                    // finds CurrentOpenStatus equal to 2, closes everything and sets it back to
                    // -1, so the fifth press starts again at 0.
                    if (CurrentOpenStatus == Model.Multi_Status_Info.Status_Num - 1)
                    {
                        ResetStatus();
                        OpenStatusList.Clear();
                        CurrentOpenStatus = -1;
                    }
                    else
                    {
                        // LastOpenStatus wraps from the last index to 0, and the loop repeats
                        // while the chosen index is already open, moving CurrentOpenStatus by the
                        // same steps. At least one status must be closed for the loop to end.
                        do
                        {
                            CurrentOpenStatus++;

                            LastOpenStatus++;
                            if (LastOpenStatus > Model.Multi_Status_Info.Status_Num - 1)
                            {
                                status = 0.ToString();
                                LastOpenStatus = 0;
                            }
                            else
                            {
                                status = LastOpenStatus.ToString();
                            }
                        } while (OpenStatusList.Contains(Convert.ToInt32(status)));

                        OpenStatusList.Add(Convert.ToInt32(status));

                        // The ACTION_POS button for the chosen status, if there is one, switches
                        // to its open look. "NONE" skips that step and becomes the button part of
                        // the new windows' tags.
                        string buttonNumber = FindButtonNo(Convert.ToInt32(status));

                        if (IsNumber(buttonNumber))
                        {
                            ICOView icoVW = icoViewList.Find(x => x.ICOImage.Tag.ToString().Substring(0, x.ICOImage.Tag.ToString().Length - 1) == buttonNumber);
                            BeginOrStopAnimation(buttonNumber, "C", icoVW);
                        }

                        ShowStatus(buttonNumber, Convert.ToInt32(status));
                        LastOpenStatus = Convert.ToInt32(status);
                    }
                    #endregion

                    break;
                case enumICOAction.ACTION_PREV:

                    #region
                    // A negative CurrentOpenStatus (nothing shown yet, or just reset) moves to
                    // Status_Num, so the first decrement lands on the last status. With Status_Num
                    // 3, the first press shows status 2 (LastOpenStatus goes from -1 to -2 and
                    // wraps to 2), then 1, then 0; the next press sees 0, resets and sets -1.
                    if (CurrentOpenStatus < 0)
                    {
                        CurrentOpenStatus = Model.Multi_Status_Info.Status_Num;
                    }

                    if (CurrentOpenStatus == 0)
                    {
                        ResetStatus();
                        OpenStatusList.Clear();
                        CurrentOpenStatus = -1;
                    }
                    else
                    {
                        // Mirrors the NEXT loop: LastOpenStatus wraps below 0 to the last index,
                        // and statuses already open are skipped.
                        do
                        {
                            CurrentOpenStatus--;

                            LastOpenStatus--;
                            if (LastOpenStatus < 0)
                            {
                                status = (Model.Multi_Status_Info.Status_Num - 1).ToString();
                                LastOpenStatus = Convert.ToInt32(status);
                            }
                            else
                            {
                                status = LastOpenStatus.ToString();
                            }
                        } while (OpenStatusList.Contains(Convert.ToInt32(status)));

                        OpenStatusList.Add(Convert.ToInt32(status));

                        string buttonNumber = FindButtonNo(Convert.ToInt32(status));

                        if (IsNumber(buttonNumber))
                        {
                            ICOView icoVW = icoViewList.Find(x => x.ICOImage.Tag.ToString().Substring(0, x.ICOImage.Tag.ToString().Length - 1) == buttonNumber);
                            BeginOrStopAnimation(buttonNumber, "C", icoVW);
                        }

                        ShowStatus(buttonNumber, Convert.ToInt32(status));
                        LastOpenStatus = Convert.ToInt32(status);
                    }
                    #endregion

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Closes all statuses. With ICO_Flash set, it also returns every button to its closed look
        /// and "C" tag and restarts its flicker only when the storyboard reports no progress.
        /// </summary>
        private void ResetStatus()
        {
            CloseALLStatus();
            if (Model.ICO_Flash)
            {
                foreach (ICOView icoVW in icoViewList)
                {
                    if (icoVW.HighlightImage.Source != null)
                    {
                        icoVW.ICOImage.Opacity = 1;
                        icoVW.HighlightImage.Opacity = 0;
                        icoVW.ICOImage.Tag = icoVW.ICOImage.Tag.ToString().Substring(0, icoVW.ICOImage.Tag.ToString().Length - 1) + "C";
                        icoVW.HighlightImage.Tag = icoVW.HighlightImage.Tag.ToString().Substring(0, icoVW.HighlightImage.Tag.ToString().Length - 1) + "C";
                    }
                    else
                    {
                        icoVW.ICOImage.Opacity = 1;
                        icoVW.ICOImage.Tag = icoVW.ICOImage.Tag.ToString().Substring(0, icoVW.ICOImage.Tag.ToString().Length - 1) + "C";
                    }

                    Storyboard imageFlicker = (Storyboard)icoVW.Resources["ImageFlicker"];

                    //關於網址： http://forums.silverlight.net/forums/t/113492.aspx
                    //以下這句話是為了：如果storyboard在滑鼠停到按鈕上時執行，而滑鼠離開時停止執行，那麼在第二次執行時會有問題。
                    if (imageFlicker.GetCurrentProgress() == 0)
                    {
                        if (Model.ICO_Flash && icoVW.icoModel.ICO_Path.Substring(icoVW.icoModel.ICO_Path.Length - 4, 4).ToLower() != ".gif")
                            imageFlicker.Begin();
                        else
                            imageFlicker.Stop();
                    }

                }
            }
        }

        /// <summary>
        /// Builds the views for one status: images become ImageObjectView windows, interactive
        /// objects load from XML through ControlHelper, and page objects raise goToPageEvent
        /// instead of creating a view. Each window gets a tag of the form
        /// number$status&amp;type&amp;button, where the number counts up across all windows of the
        /// call, and each is wired to OnCloseControl. The status's animation collections are reset
        /// before loading and built afterwards.
        /// </summary>
        public void ShowStatus(string buttonNo, int actionIndex)
        {
            List<List<ResultControl>> statusGroups = new List<List<ResultControl>>();

            LastOpenStatus = actionIndex;
            CurrentOpenStatus = actionIndex;

            int number = 0;
            // WndCount restarts here and counts every window created below; OnControlAddInPage
            // relies on that total.
            WndCount = 0;

            AnimationManager[actionIndex].ResetAnimationCollection();

            foreach (ObjectModel objectModel in Model.Multi_Status_Info.Status_Array[actionIndex].Object_Array)
            {
                if (objectModel.Object_Type == enumObjectType.IMAGE)
                {
                    List<ResultControl> group = new List<ResultControl>();
                    ImageObjectView image = new ImageObjectView();
                    //-----將圖片顯示-----
                    try
                    {
                        image.image.Source = new ImageSourceConverter().ConvertFromString(JournalDataPath + objectModel.Object_Path) as ImageSource;
                    }
                    catch (Exception ex)
                    {
                        image.image.Source = ImageError;
                    }
                    // Object_Box uses the same four-value layout and scaling as ICO_Box.
                    string[] splitObjectbox = objectModel.Object_Box.Split(',', ' ');
                    Rect objectbox = new Rect(
                        Convert.ToDouble(splitObjectbox[0]) * MainMsg.maindpi / 25.4, //左
                        Convert.ToDouble(splitObjectbox[1]) * MainMsg.maindpi / 25.4, //上
                        Convert.ToDouble(splitObjectbox[2]) * MainMsg.maindpi / 25.4, //寬
                        Convert.ToDouble(splitObjectbox[3]) * MainMsg.maindpi / 25.4  //高
                    );
                    image.Width = objectbox.Width;
                    image.Height = objectbox.Height;
                    Canvas.SetLeft(image, objectbox.Left);
                    Canvas.SetTop(image, objectbox.Top);
                    // Top and Left are stored on the view as well as in the Canvas attached
                    // properties.
                    image.Top = objectbox.Top;
                    image.Left = objectbox.Left;

                    image.DataContext = this;
                    // The first image of status 1 opened by button 4 gets "0$1&Image&4".
                    image.PopupTag = number + "$" + actionIndex + "&Image&" + buttonNo;
                    number++;

                    //要先綁監聽事件
                    image.MouseLeftButtonDown += new MouseButtonEventHandler(this.OnCloseControl);

                    // Each image is its own ResultControl and its own group, and it is added both
                    // to resultList and to this status's groups.
                    ResultControl rc = new ResultControl();
                    image.TriggerControl = this;
                    WndCount += 1;
                    rc.Window.Add(image);
                    resultList.Add(rc);
                    group.Add(rc);
                    statusGroups.Add(group);
                }
                else
                {
                    //如果是Panim
                    if (objectModel.Object_Type == enumObjectType.INTERACT)
                    {
                        List<string> xml = new List<string>();
                        List<ResultControl> controls = new List<ResultControl>();
                        xml.Add(ObjectJournalDataPath + objectModel.Object_Path);
                        // Interactive objects load as local only when JournalDataPath is not
                        // empty.
                        bool localControl = JournalDataPath == string.Empty ? false : true;
                        string type = XMLParser.GetControlType(ObjectJournalDataPath + objectModel.Object_Path);

                        // The loader fills this status's AllAnimationModels and AllIDtoControl,
                        // which CreateAllCollections and the animation handlers read afterwards.
                        controls = ControlHelper.InitLoading(PageSize, xml, localControl, JournalDataPath, AnimationManager[actionIndex].AllAnimationModels,AnimationManager[actionIndex].AllIDtoControl);
                        foreach (ResultControl rc in controls)
                        {
                            foreach (CommonBaseView vw in rc.Window)
                            {
                                WndCount += 1;
                                // With Close_By_Button set, a slide shows its close button only on
                                // the view tagged "mainImg". Any other type shows it on each
                                // non-ICO view, but only when the object loaded as a single
                                // control.
                                if (Model.Multi_Status_Info.Close_By_Button)
                                {
                                    if (type == "SLIDE")
                                    {
                                        //Option 3
                                        if (vw.Tag.ToString() == "mainImg")
                                            vw.buttonPanel.closeButton.Visibility = System.Windows.Visibility.Visible;
                                    }
                                    else if (controls.Count == 1 && !(vw is ICOView))
                                    {
                                        vw.buttonPanel.closeButton.Visibility = System.Windows.Visibility.Visible;
                                    }

                                }

                                // Uses the same tag layout as images, with the XML control type in
                                // the middle, so that OnCloseControl can tell "SLIDE" apart.
                                vw.PopupTag = number + "$" + actionIndex + "&" + type + "&" + buttonNo;
                                number++;

                                // Interactive views close through CloseControlEvent and images
                                // through a left click; both reach OnCloseControl.
                                vw.CloseControlEvent += new EventHandler(this.OnCloseControl);
                                // Media views receive the current controlBGMusicEvent delegate
                                // value, so only handlers attached to the field before ShowStatus
                                // are the ones they invoke.
                                if (vw is PanimView)
                                {
                                    (vw as PanimView).controlBGMusicEvent = controlBGMusicEvent;
                                }
                                if (vw is AudioView)
                                {
                                    (vw.DataContext as AudioViewModel).controlBGMusicEvent = controlBGMusicEvent;
                                }
                                if (vw is VideoView)
                                {
                                    (vw.DataContext as VideoViewModel).controlBGMusicEvent = controlBGMusicEvent;
                                }
                                if (vw is RepeaterView)
                                {
                                    (vw as RepeaterView).controlBGMusicEvent = controlBGMusicEvent;
                                }

                                vw.TriggerControl = this;
                            }

                            // Each ResultControl joins resultList, and the controls list is added
                            // to the status's groups once per control it holds.
                            resultList.Add(rc);
                            statusGroups.Add(controls);
                        }
                    }
                    //如果是page
                    else if (objectModel.Object_Type == enumObjectType.PAGE)
                    {
                        // For a page object, Object_Path holds the target page number.
                        int nextPageNum = Convert.ToInt32(objectModel.Object_Path);
                        goToPageEvent.Invoke(this, new GoToPageArgs(nextPageNum)); ;
                    }
                }
            }

            // Collections are built only after all loaders have registered their animations.
            AnimationManager[actionIndex].CreateAllCollections();

            // The event carries the whole resultList, so handlers see the controls of every open
            // status, not only the new ones. The status's groups join PopupList afterwards.
            showPopupEvent.Invoke(this, new PopupControlArgs(resultList));
            PopupList.Add(statusGroups);
        }

        public void CloseALLStatus()
        {
            // Shuts every shown control in one event and sets each icon tag to end in "C" without
            // touching opacity, so callers restore the buttons' look themselves. It then clears
            // PopupList, resultList and OpenStatusList.
            shutPopupEvent.Invoke(this, new PopupControlArgs(resultList));
            foreach (ICOView icoVW in icoViewList)
            {
                icoVW.ICOImage.Tag = icoVW.ICOImage.Tag.ToString().Substring(0, icoVW.ICOImage.Tag.ToString().Length - 1) + "C";
                if (icoVW.HighlightImage.Source != null)
                    icoVW.HighlightImage.Tag = icoVW.HighlightImage.Tag.ToString().Substring(0, icoVW.HighlightImage.Tag.ToString().Length - 1) + "C";
            }
            PopupList.Clear();
            resultList.Clear();
            OpenStatusList.Clear();
        }



        #region Completed

        /// <summary>
        /// 當Window呼叫CallWhenNoAnimation()會執行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnControlAddInPage(object sender, EventArgs e)
        {
            // Runs as each window reports that it is in place. The status index is read from the
            // tag between '$' and the first '&', so "0$2&SLIDE&5" gives 2. Only the call that
            // brings WndCount to zero goes on, so nothing animates until every window has
            // reported.
            string tag = (sender as CommonBaseView).PopupTag;
            int statusIndex = Convert.ToInt32(tag.Substring(tag.IndexOf("$") + 1, tag.IndexOf("&") - tag.IndexOf("$") - 1));

            if (--WndCount == 0)
            {
                foreach (ResultControl re in resultList)
                {
                    foreach (Object win in re.Window)
                    {
                        // Windows with no on-click animation are shown and completed at once.
                        int clickAnimationCount = AnimationManager[statusIndex].CalcAnimationNumFromClickCollection(((win as CommonBaseView).DataContext as CommonBaseViewModel).ID);

                        if (clickAnimationCount == 0)
                        {
                            (win as CommonBaseView).Visibility = System.Windows.Visibility.Visible;
                            (win as CommonBaseView).ViewStoryboard_Completed(null, null);
                            (win as CommonBaseView).CallWhenNoAnimation();
                        }
                        else
                        {
                            // A window with click animations stays as it is unless the first
                            // OnClick group holding one of its animations is an OUT, in which case
                            // it is made visible so it can animate out.
                            AnimationModel am = null;
                            //首次進來，看若ANIM是out=>要在first出現，若ani_idx=-1
                            int controlID = ((win as CommonBaseView).DataContext as CommonBaseViewModel).ID;
                            foreach (AnimationCollection collections in AnimationManager[statusIndex].AllCollections[(int)painterAttribute.OnClick])
                            {
                                am = collections.Collections.Find(ee => ee.Control_ID == controlID);
                                if (am != null)
                                {
                                    if (am.Animation_Action_Type != AnimationActionType.OUT)
                                        break;
                                    (win as CommonBaseView).Visibility = System.Windows.Visibility.Visible;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Starts only the first OnClick group, at index 0; OnClickFlagStoryBoard_Completed
                // starts the later groups.
                if (AnimationManager[statusIndex].AllCollections[(int)painterAttribute.OnClick].Count != 0)
                {
                    AnimationCollection animations = AnimationManager[statusIndex].AllCollections[(int)painterAttribute.OnClick][0];
                    List<Storyboard> storyboards = new List<Storyboard>();
                    //首個動畫群組
                    foreach (AnimationModel animation in animations.Collections)
                    {
                        #region animation,control 配對
                        // One storyboard is made for each pairing of an animation with a control
                        // registered under its ID. Each control's ClickAnimationNum is set once,
                        // while it is still -1.
                        List<AnimationIDtoControl> imdls = AnimationManager[statusIndex].AllIDtoControl.FindAll(ee => ee.ID == animation.Animation_ID);

                        foreach (AnimationIDtoControl imdl in imdls)
                        {
                            CommonBaseView vw = imdl.Control;
                            if (vw.ClickAnimationNum == -1)
                            {
                                vw.ClickAnimationNum = AnimationManager[statusIndex].CalcAnimationNumFromClickCollection((vw.DataContext as CommonBaseViewModel).ID);
                            }

                            Storyboard sb = AnimationHelper.CreateStoryBoard(vw, PageSize, new List<AnimationModel> { animation });

                            storyboards.Add(sb);
                        }
                        #endregion
                    }

                    #region 處理multi-object 動畫先後執行順序
                    //將動畫結束時間 = 開始時間 + 播放時間，由大到小開始
                    List<Storyboard> ordered = storyboards.OrderBy(ee =>
                                        ee.Children[0].Duration.TimeSpan + ee.Children[0].BeginTime
                                        ).ToList();

                    //根據順序，開起動畫
                    for (int cnt = 0; cnt < ordered.Count; cnt++)
                    {
                        // OrderBy sorts by end time (Duration plus BeginTime) in ascending order,
                        // so the storyboard that ends last comes last, and only it gets the
                        // handler that starts the next group. Ends of 1 s, 3 s and 2 s put the 3 s
                        // storyboard last. Each first child needs a TimeSpan Duration, because
                        // Duration.TimeSpan throws otherwise.
                        if (cnt == ordered.Count - 1)
                        {
                            ordered[cnt].Completed += new EventHandler(OnClickFlagStoryBoard_Completed);
                        }
                        else
                        {
                            ordered[cnt].Completed += new EventHandler(OnClickStoryBoard_Completed);
                        }
                        CommonBaseView win = Storyboard.GetTarget(ordered[cnt].Children[0]) as CommonBaseView;
                        // Beginning with isControllable true lets the storyboard be stopped later
                        // on the same window. The window is disabled while it plays, and the
                        // storyboard is tracked in AllStoryboards.
                        ordered[cnt].Begin(win, true);
                        win.IsEnabled = false;

                        AnimationManager[statusIndex].AllStoryboards.Add(ordered[cnt]);
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// 當StoryBoard執行完成，將storyboard從pageStoryboards清除
        /// </summary>
        /// <param name="s"></param>
        public void StopCompletedStoryBoard(Storyboard s)
        {
            // Storyboard names are read as an animation ID, then 'C' and an index, then one kind
            // letter, so "A7C1O" gives ID "A7" and kind "O". The first 'C' splits the name, so the
            // ID part cannot contain one.
            string name = s.Name;
            CommonBaseView win = Storyboard.GetTarget(s.Children[0]) as CommonBaseView;
            string tag = win.PopupTag;
            // The status index is parsed from the tag as in OnControlAddInPage.
            int statusIndex = Convert.ToInt32(tag.Substring(tag.IndexOf("$") + 1, tag.IndexOf("&") - tag.IndexOf("$") - 1));

            int nameIndexBegin = name.IndexOf("C");
            int nameIndexEnd = name.Length - 1;

            string nameIndex = name.Substring(nameIndexBegin, nameIndexEnd - nameIndexBegin);

            string animationID = name.Substring(0, name.IndexOf("C"));

            string animationKind = name.Substring(nameIndexEnd, 1);
            // Every tracked storyboard of the status with the same animation ID is stopped on the
            // finished storyboard's window, and for kind "O" that window is collapsed.
            foreach (Storyboard sb in AnimationManager[statusIndex].AllStoryboards)
            {
                nameIndexBegin = sb.Name.IndexOf("C");
                nameIndexEnd = sb.Name.Length - 1;

                nameIndex = sb.Name.Substring(nameIndexBegin, nameIndexEnd - nameIndexBegin);
                string sbAnimationID = sb.Name.Substring(0, nameIndexBegin);
                string sbKind = sb.Name.Substring(nameIndexEnd, 1);

                if (sbAnimationID == animationID)
                {
                    sb.Stop(win);

                    if (sbKind == "O")
                    {
                        win.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
            }

        }

        /// <summary>
        /// 檢查是否一個Click群組的動畫全部都完成，無Delay的狀態
        /// </summary>
        public void CheckAllClickStoryBoardCompleted(Storyboard s)
        {
            // Counts one finished click animation for the window; when the count reaches
            // ClickAnimationNum, the window's completion and after-click hooks run.
            CommonBaseView win = Storyboard.GetTarget(s.Children[0]) as CommonBaseView;
            win.ClickAnimationCompletedNum += 1;
            if (win.ClickAnimationNum == win.ClickAnimationCompletedNum)
            {
                win.ViewStoryboard_Completed(null, null);
                win.CallAfterClickAnimation();
            }
        }

        /// <summary>
        /// 某個StoryBoard執行完成的ClickAnimation
        /// </summary>
        public void OnClickStoryBoard_Completed(object sender, EventArgs e)
        {
            // WPF raises Completed with the storyboard's clock as sender, so the storyboard is
            // read from the clock's Timeline.
            ClockGroup cg = sender as ClockGroup;
            Storyboard s = cg.Timeline as Storyboard;
            StopCompletedStoryBoard(s);
            CheckAllClickStoryBoardCompleted(s);

        }

        /// <summary>
        /// 點選轉翻頁動畫
        /// </summary>
        public void OnClickFlagStoryBoard_Completed(object sender, EventArgs e)
        {
            // Handles the storyboard that ends last in a group. After the usual stop and count, it
            // finds the OnClick group that held this animation and starts the group at that
            // group's Step index; when Step reaches the group count, it enables every button
            // instead.
            ClockGroup cg = sender as ClockGroup;
            Storyboard s = cg.Timeline as Storyboard;
            CommonBaseView win = Storyboard.GetTarget(s.Children[0]) as CommonBaseView;
            string tag = win.PopupTag;
            int statusIndex = Convert.ToInt32(tag.Substring(tag.IndexOf("$") + 1, tag.IndexOf("&") - tag.IndexOf("$") - 1));
            StopCompletedStoryBoard(s);
            CheckAllClickStoryBoardCompleted(s);


            string name = s.Name;
            int nameIndexBegin = name.IndexOf("C");
            int nameIndexEnd = name.Length - 1;

            string nameIndex = name.Substring(nameIndexBegin, nameIndexEnd - nameIndexBegin);

            string animationID = name.Substring(0, name.IndexOf("C"));

            string animationKind = name.Substring(nameIndexEnd, 1);
            
            int step = 0;
            #region 後執行onclick
            AnimationModel am = null;
            foreach (AnimationCollection collections in AnimationManager[statusIndex].AllCollections[(int)painterAttribute.OnClick])
            {
                // Names carry an "A" before the animation ID, so "A" plus Animation_ID is compared
                // with the ID taken from the name. If no group holds it, step stays 0.
                am = collections.Collections.Find(vv => "A" + vv.Animation_ID.ToString() == animationID);
                if (am != null)
                {
                    step = collections.Step;
                    break;
                }
            }

            // With three OnClick groups, a finished group whose Step is 1 starts the group at
            // index 1, and one whose Step is 3 ends the chain.
            if (step < AnimationManager[statusIndex].AllCollections[(int)painterAttribute.OnClick].Count)
            {
                // Builds and orders storyboards the same way as OnControlAddInPage, this time for
                // the group at index step.
                AnimationCollection animations = AnimationManager[statusIndex].AllCollections[(int)painterAttribute.OnClick][step];
                List<Storyboard> storyboards = new List<Storyboard>();
                //首個動畫群組
                foreach (AnimationModel animation in animations.Collections)
                {
                    #region animation,control 配對
                    List<AnimationIDtoControl> imdls = AnimationManager[statusIndex].AllIDtoControl.FindAll(ee => ee.ID == animation.Animation_ID);

                    foreach (AnimationIDtoControl imdl in imdls)
                    {
                        CommonBaseView vw = imdl.Control;
                        if (vw.ClickAnimationNum == -1)
                        {
                            vw.ClickAnimationNum = AnimationManager[statusIndex].CalcAnimationNumFromClickCollection((vw.DataContext as CommonBaseViewModel).ID);
                        }

                        Storyboard sb = AnimationHelper.CreateStoryBoard(vw, PageSize, new List<AnimationModel> { animation });

                        storyboards.Add(sb);
                    }
                    #endregion
                }

                #region 處理multi-object 動畫先後執行順序

                //將動畫結束時間 = 開始時間 + 播放時間，由大到小開始
                List<Storyboard> ordered = storyboards.OrderBy(ee =>
                                    ee.Children[0].Duration.TimeSpan + ee.Children[0].BeginTime
                                    ).ToList();

                //根據順序，開起動畫
                for (int cnt = 0; cnt < ordered.Count; cnt++)
                {
                    if (cnt == ordered.Count - 1)
                    {
                        ordered[cnt].Completed += new EventHandler(OnClickFlagStoryBoard_Completed);
                    }
                    else
                    {
                        ordered[cnt].Completed += new EventHandler(OnClickStoryBoard_Completed);
                    }
                    CommonBaseView win2 = Storyboard.GetTarget(ordered[cnt].Children[0]) as CommonBaseView;
                    ordered[cnt].Begin(win2, true);
                    win2.IsEnabled = false;

                    AnimationManager[statusIndex].AllStoryboards.Add(ordered[cnt]);
                }
                #endregion
            }
            else
            {
                // Once no group remains, every ICO button is enabled again.
                foreach (ICOView ico in icoViewList)
                {
                    ico.IsEnabled = true;
                }
            }
            #endregion
        }

        #endregion
    }
}
