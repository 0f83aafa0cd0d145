/*
 * Hosts one page: a bitmap and the plugin controls found in the page's Plugins folder, placed on
 * containerCanvas at the bitmap's pixel size. ShowPage clears the previous page, loads controls
 * through ControlHelper, registers their animations with an AnimationManager and plays the on-load
 * group; each later click on bare page area plays the next click group. AddChildControl wires
 * controls to this page and to the window's delegate fields, and RemoveChildControl undoes most of
 * that wiring. A full-screen request keeps the control on the canvas, stretches it over the page
 * and hides the rest until it is restored.
 */
using CustomControls.Audio;
using CustomControls.ClickPlay;
using CustomControls.Common;
using CustomControls.Common.CustomEventArgs;
using CustomControls.Core;
using CustomControls.Panim;
using CustomControls.Popup;
using CustomControls.PPT;
using CustomControls.Recorder;
using CustomControls.Repeater;
using CustomControls.SlideLine;
using CustomControls.Video;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace CalteDorReader
{
    /// <summary>
    /// 页面：页面图片与页面上的插件控件，插件的宿主（与 PanimView 嵌入子控件的方式相同）
    /// </summary>
    public partial class PageView : CommonBaseView
    {
        /// <summary>
        /// Callbacks set by the window; their current values are copied into each plugin control as
        /// it is added, so changing them later does not reach controls already on the page.
        /// </summary>
        public EventHandler<ControlBGMusicEventArgs> controlBGMusicEvent;
        public EventHandler<GoToPageArgs> goToPageEvent;
        public EventHandler<ShowControlHostInWindowEventArgs> showControlHostInWindowEvent;
        public EventHandler<ShowEmbedControlFullScreenEventArgs> embedControlFullScreenEvent;
        public EventHandler<ShowEmbedControlFullScreenEventArgs> embedControlUnFullScreenEvent;

        /// <summary>
        /// Holds the current page's animation models, the ID-to-control map, the grouped animation
        /// collections and the started storyboards; LeavePage resets it.
        /// </summary>
        private AnimationManager _animationManager = new AnimationManager();
        /// <summary>
        /// Index of the next click group to play; ShowPage sets it to the OnClick group and each
        /// qualifying click advances it by one.
        /// </summary>
        private int _clickGroup;
        /// <summary>
        /// True only while a left press that began on the page image or the canvas itself is
        /// waiting for its release.
        /// </summary>
        private bool _pagePressed;
        /// <summary>
        /// Canvas position and size of the full-screen control before it was stretched, used to put
        /// it back; only one such box is kept.
        /// </summary>
        private Rect _fullViewBox;
        /// <summary>
        /// Z-index of the full-screen control before it was raised, restored by UnFullScreen.
        /// </summary>
        private int _fullViewZIndex;
        /// <summary>
        /// Controls that FullScreen collapsed, and so the only ones UnFullScreen shows again.
        /// </summary>
        private List<CommonBaseView> _hiddenViews = new List<CommonBaseView>();

        public PageView()
        {
            InitializeComponent();
            IsEnabled = true;
            Visibility = Visibility.Visible;
        }

        #region 页面
        /// <summary>
        /// 显示页面图片，加载页面插件（页面文件旁 Plugins 目录下的 exfc 文件）并播放载入动画
        /// </summary>
        public void ShowPage(string imagePath, string pagePath, string pageXmlPath, string rootPath)
        {
            // Everything from the previous page is cleared first, so ShowPage can be called for
            // each new page without other cleanup.
            LeavePage();
            pageImage.Source = null;
            if (File.Exists(imagePath))
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad decodes the whole file during EndInit, so the image file is not held open
                // afterwards.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.UriSource = new Uri(imagePath);
                bitmap.EndInit();
                pageImage.Source = bitmap;
                // The page takes the bitmap's pixel size, which plugin layout and full-screen
                // sizing below use; if the image is missing, the previous size stays.
                Width = pageImage.Width = bitmap.PixelWidth;
                Height = pageImage.Height = bitmap.PixelHeight;
            }
            CEBXPath = pagePath;
            PageXmlPath = pageXmlPath;

            List<string> plugins = new List<string>();
            // Slashes are turned into backslashes first; e.g. a page path x/p1/page.cebx gives the
            // folder x\p1\Plugins.
            string pluginDir = Path.Combine(Path.GetDirectoryName(pagePath.Replace('/', '\\')), "Plugins");
            if (Directory.Exists(pluginDir))
            {
                // Only files whose extension is .exfc are taken, compared case-insensitively, so
                // .EXFC counts too.
                plugins.AddRange(Directory.GetFiles(pluginDir).Where(file => string.Compare(Path.GetExtension(file), ".exfc", true) == 0));
            }

            List<ResultControl> controls = ControlHelper.InitLoading(new Size(Width, Height), plugins, ControlHelper.IsRelativeResPath, rootPath, _animationManager.AllAnimationModels, _animationManager.AllIDtoControl);
            AddChildControl(controls);
            // Animation collections are grouped only after the controls have been loaded and added
            // to the canvas.
            _animationManager.CreateAllCollections();
            foreach (CommonBaseView view in controls.SelectMany(control => control.Window).OfType<CommonBaseView>())
            {
                // Each view's DataContext must be a CommonBaseViewModel, whose ID links the view
                // to its animations.
                int id = (view.DataContext as CommonBaseViewModel).ID;
                view.LoadAnimationNum = _animationManager.CalcAnimationNumFromLoadCollection(id);
                view.ClickAnimationNum = _animationManager.CalcAnimationNumFromClickCollection(id);
                // A control with neither load nor click animations is shown at once and finished
                // as if an animation had ended; the handler detaches itself so it runs only on the
                // first Loaded.
                if (view.LoadAnimationNum == 0 && view.ClickAnimationNum == 0)
                {
                    view.Visibility = Visibility.Visible;
                    // 控件载入（LoadControl）之后再开始
                    RoutedEventHandler start = null;
                    start = (sender, e) =>
                    {
                        view.Loaded -= start;
                        view.ViewStoryboard_Completed(null, null);
                        view.CallWhenNoAnimation();
                    };
                    view.Loaded += start;
                }
                else
                {
                    // 第一个动画是退出动画时，控件先显示出来
                    AnimationModel first = _animationManager.AllCollections.SelectMany(group => group).SelectMany(step => step.Collections).FirstOrDefault(animation => animation.Control_ID == id);
                    if (first != null && first.Animation_Action_Type == AnimationActionType.OUT)
                    {
                        view.Visibility = Visibility.Visible;
                    }
                }
            }
            // The on-load group starts at step 0, and PlayStep chains the later steps itself.
            PlayStep((int)painterAttribute.OnLoaded, 0);
            _clickGroup = (int)painterAttribute.OnClick;
        }

        /// <summary>
        /// 离开页面：停止动画，移除插件控件（控件 Unloaded 时执行 UnLoadControl）
        /// </summary>
        public void LeavePage()
        {
            // Animations are reset before the controls are removed, so no running storyboard is
            // left on a control that has already left the page.
            _animationManager.ResetAnimationCollection();
            RemoveChildControl(ChildControlList);
            _hiddenViews.Clear();
            // A page change never starts with the full-screen flag still set by the previous
            // page's plugin.
            ControlHelper.CustomControlFullScreen = false;
        }

        private void Page_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses on the bare image or canvas count; presses that land on a plugin
            // control do not start a page click.
            _pagePressed = e.OriginalSource == pageImage || e.OriginalSource == containerCanvas;
        }

        /// <summary>
        /// 点击页面（按下与松开都在页面上）播放下一组点击动画
        /// </summary>
        private void Page_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            bool pressed = _pagePressed;
            // The flag is cleared on every release, so a press on a plugin followed by a release
            // on the page plays nothing.
            _pagePressed = false;
            // Each full click plays the next group until the groups run out; e.g. with 3 groups
            // and _clickGroup at 2, this click plays group 2 and later clicks do nothing.
            if (pressed && (e.OriginalSource == pageImage || e.OriginalSource == containerCanvas) && _clickGroup < _animationManager.AllCollections.Count)
            {
                PlayStep(_clickGroup++, 0);
            }
        }
        #endregion

        #region 动画
        /// <summary>
        /// 播放一组动画中的一步，这一步最后结束的动画完成后播放下一步
        /// </summary>
        private void PlayStep(int group, int step)
        {
            // An out-of-range group or step ends the chain, which is how the last step of a group
            // stops.
            if (group >= _animationManager.AllCollections.Count || step >= _animationManager.AllCollections[group].Count)
            {
                return;
            }
            List<Storyboard> storyboards = new List<Storyboard>();
            foreach (AnimationModel animation in _animationManager.AllCollections[group][step].Collections)
            {
                // One storyboard is built per animation and matching control, since one animation
                // ID may map to several controls.
                foreach (AnimationIDtoControl idToControl in _animationManager.AllIDtoControl.FindAll(item => item.ID == animation.Animation_ID))
                {
                    storyboards.Add(AnimationHelper.CreateStoryBoard(idToControl.Control, new Size(Width, Height), new List<AnimationModel> { animation }));
                }
            }
            // Storyboards are sorted by their first child's end time (begin plus duration); e.g.
            // ends at 1s, 3s and 2s become 1s, 2s, 3s, and only the 3s one starts the next step.
            storyboards = storyboards.OrderBy(sb => sb.Children[0].Duration.TimeSpan + sb.Children[0].BeginTime).ToList();
            for (int i = 0; i < storyboards.Count; i++)
            {
                Storyboard storyboard = storyboards[i];
                // The first child's target is taken as the animated view; Begin, the disabling and
                // the completion handler all use it.
                CommonBaseView view = Storyboard.GetTarget(storyboard.Children[0]) as CommonBaseView;
                // The last flag is captured per storyboard, so only the final storyboard's
                // Completed handler advances to the next step.
                bool last = i == storyboards.Count - 1;
                storyboard.Completed += (sender, e) =>
                {
                    StoryboardCompleted(storyboard, view, group);
                    if (last)
                    {
                        PlayStep(group, step + 1);
                    }
                };
                // Begin is called with the view as containing object and made controllable, which
                // Stop(view) in StoryboardCompleted relies on.
                storyboard.Begin(view, true);
                view.IsEnabled = false;
                _animationManager.AllStoryboards.Add(storyboard);
            }
        }

        private void StoryboardCompleted(Storyboard storyboard, CommonBaseView view, int group)
        {
            // Stopping removes the animated values, so the view's properties return to their base
            // values.
            storyboard.Stop(view);
            // A storyboard whose name ends with "O" hides its control when it finishes.
            if (storyboard.Name.EndsWith("O"))
            {
                view.Visibility = Visibility.Collapsed;
            }
            // Completions are counted per control against the counts set in ShowPage; when a count
            // matches, that control's load phase or click phase ends. All non-load groups add to
            // the one click counter.
            if (group == (int)painterAttribute.OnLoaded)
            {
                if (++view.LoadAnimationCompletedNum == view.LoadAnimationNum)
                {
                    view.ViewStoryboard_Completed(null, null);
                    view.CallAfterLoadAnimation();
                }
            }
            else if (++view.ClickAnimationCompletedNum == view.ClickAnimationNum)
            {
                view.ViewStoryboard_Completed(null, null);
                view.CallAfterClickAnimation();
            }
        }
        #endregion

        #region 子控件
        public override void AddChildControl(List<ResultControl> childrenControl)
        {
            foreach (ResultControl pluginLoader in childrenControl)
            {
                // Fullscreen handlers are added only when none is attached yet, so adding the same
                // ResultControl again does not subscribe twice.
                if (pluginLoader.IsFullScreenEventNull())
                {
                    pluginLoader.onFullscreen += this.FullScreen;
                }
                if (pluginLoader.IsUnFullScreenEventNull())
                {
                    pluginLoader.onUnFullscreen += this.UnFullScreen;
                }
                foreach (CommonBaseView childrenWindow in pluginLoader.Window)
                {
                    // Parent and paths are set even for views already on the canvas; only the
                    // wiring below is skipped for them.
                    childrenWindow.ParentControl = this;
                    childrenWindow.CEBXPath = this.CEBXPath;
                    childrenWindow.PageXmlPath = this.PageXmlPath;
                    if (containerCanvas.Children.Contains(childrenWindow))
                    {
                        continue;
                    }
                    if (childrenWindow is ICOView)
                    {
                        // An ICOView must carry a PopupViewModel; its show and shut events route
                        // popups back into this page.
                        PopupViewModel popup = childrenWindow.DataContext as PopupViewModel;
                        if (popup.IsShowPopupEventNull())
                        {
                            popup.showPopupEvent += ShowPopupControl;
                        }
                        if (popup.IsShutPopupEventNull())
                        {
                            popup.shutPopupEvent += ShutPopupControl;
                        }
                        // The window's callbacks are copied as delegate values at add time, so
                        // controls keep whatever the fields held then.
                        popup.controlBGMusicEvent = this.controlBGMusicEvent;
                        popup.goToPageEvent = this.goToPageEvent;
                    }
                    if (childrenWindow is PanimView)
                    {
                        (childrenWindow as PanimView).showControlHostInWindowEvent = this.showControlHostInWindowEvent;
                        (childrenWindow as PanimView).embedControlFullScreenEvent = this.embedControlFullScreenEvent;
                        (childrenWindow as PanimView).embedControlUnFullScreenEvent = this.embedControlUnFullScreenEvent;
                        (childrenWindow as PanimView).controlBGMusicEvent = this.controlBGMusicEvent;
                    }
                    if (childrenWindow is AudioView)
                    {
                        (childrenWindow.DataContext as AudioViewModel).controlBGMusicEvent = this.controlBGMusicEvent;
                    }
                    if (childrenWindow is VideoView)
                    {
                        (childrenWindow.DataContext as VideoViewModel).controlBGMusicEvent = this.controlBGMusicEvent;
                    }
                    if (childrenWindow is RepeaterView)
                    {
                        (childrenWindow as RepeaterView).controlBGMusicEvent = this.controlBGMusicEvent;
                        (childrenWindow as RepeaterView).showRepeaterBookMarkViewEvent += OnShowRepeaterBookMarkViewEvent;
                        (childrenWindow as RepeaterView).shutRepeaterBookMarkViewEvent += OnShutRepeaterBookMarkViewEvent;
                    }
                    if (childrenWindow is RecorderView)
                    {
                        (childrenWindow as RecorderView).showRecorderViewEvent += OnShowRecorderViewEvent;
                        (childrenWindow as RecorderView).shutRecorderViewEvent += OnShutRecorderViewEvent;
                        (childrenWindow as RecorderView).controlBGMusicEvent = this.controlBGMusicEvent;
                    }
                    if (childrenWindow is PPTView)
                    {
                        (childrenWindow as PPTView).controlBGMusicEvent = this.controlBGMusicEvent;
                    }
                    if (childrenWindow is ClickPlayView)
                    {
                        (childrenWindow as ClickPlayView).showClickPlayViewEvent += OnShowClickPlayViewEvent;
                        (childrenWindow as ClickPlayView).shutClickPlayViewEvent += OnShutClickPlayViewEvent;
                    }
                    if (childrenWindow is SlideLineView)
                    {
                        (childrenWindow.DataContext as SlideLineViewModel).controlBGMusicEvent = this.controlBGMusicEvent;
                    }
                    // A control opened by a trigger reports its loading to that trigger; every
                    // other control is closed by the page.
                    if (childrenWindow.TriggerControl != null)
                    {
                        childrenWindow.ControlLoaded += childrenWindow.TriggerControl.OnControlAddInPage;
                    }
                    else
                    {
                        // 弹出层之外的控件由页面关闭
                        childrenWindow.CloseControlEvent += OnCloseControl;
                    }
                    containerCanvas.Children.Add(childrenWindow);
                }
                ChildControlList.Add(pluginLoader);
            }
        }

        public override void RemoveChildControl(List<ResultControl> childrenControl)
        {
            // A copy is iterated because the list passed in may be ChildControlList itself, which
            // is modified inside the loop.
            foreach (ResultControl resultControl in new List<ResultControl>(childrenControl))
            {
                // Removing a handler that was never attached does nothing, so every control is
                // unhooked without checks.
                resultControl.onFullscreen -= this.FullScreen;
                resultControl.onUnFullscreen -= this.UnFullScreen;
                foreach (CommonBaseView childrenWindow in resultControl.Window)
                {
                    childrenWindow.ParentControl = null;
                    childrenWindow.CloseControlEvent -= OnCloseControl;
                    if (childrenWindow is ICOView)
                    {
                        (childrenWindow.DataContext as PopupViewModel).showPopupEvent -= ShowPopupControl;
                        (childrenWindow.DataContext as PopupViewModel).shutPopupEvent -= ShutPopupControl;
                        (childrenWindow.DataContext as PopupViewModel).goToPageEvent = null;
                    }
                    // 关闭事件保留：控件卸载（UnLoadControl）时关闭它打开的面板
                    if (childrenWindow is RepeaterView)
                    {
                        (childrenWindow as RepeaterView).showRepeaterBookMarkViewEvent -= OnShowRepeaterBookMarkViewEvent;
                    }
                    if (childrenWindow is RecorderView)
                    {
                        (childrenWindow as RecorderView).showRecorderViewEvent -= OnShowRecorderViewEvent;
                    }
                    if (childrenWindow is ClickPlayView)
                    {
                        (childrenWindow as ClickPlayView).showClickPlayViewEvent -= OnShowClickPlayViewEvent;
                    }
                    containerCanvas.Children.Remove(childrenWindow);
                }
                ChildControlList.Remove(resultControl);
            }
        }

        private void OnCloseControl(object sender, EventArgs e)
        {
            // The ResultControl owning the closing view is found, and all of its views are removed
            // together.
            ResultControl resultControl = ChildControlList.Find(item => item.Window.Contains(sender));
            if (resultControl != null)
            {
                RemoveChildControl(new List<ResultControl> { resultControl });
            }
        }
        #endregion

        #region 全屏与弹出
        /// <summary>
        /// 页面控件全屏：控件留在页面画布上（移到别的父元素会卸载再载入控件），铺满页面，
        /// 其余控件隐藏（网页控件是原生窗口，会盖在一切之上）
        /// </summary>
        public override void FullScreen(object sender, EventArgs e)
        {
            // Only the first view of the requesting ResultControl is stretched over the page.
            CommonBaseView full = (sender as ResultControl).Window[0] as CommonBaseView;
            foreach (CommonBaseView childrenWindow in containerCanvas.Children.OfType<CommonBaseView>())
            {
                if (childrenWindow != full)
                {
                    // Other controls are disabled, and only the visible ones are collapsed and
                    // remembered, so controls that were already hidden stay hidden afterwards.
                    childrenWindow.IsEnabled = false;
                    if (childrenWindow.Visibility == Visibility.Visible)
                    {
                        childrenWindow.Visibility = Visibility.Collapsed;
                        _hiddenViews.Add(childrenWindow);
                    }
                }
            }
            full.HideCloseButton();
            // The box is the control's canvas position and set size; e.g. a 200x150 control at
            // (40, 60) is put back there by UnFullScreen.
            _fullViewBox = new Rect(Canvas.GetLeft(full), Canvas.GetTop(full), full.Width, full.Height);
            _fullViewZIndex = Panel.GetZIndex(full);
            Canvas.SetLeft(full, 0);
            Canvas.SetTop(full, 0);
            full.Width = Width;
            full.Height = Height;
            // A z-index of 100 places it above siblings that have lower values.
            Panel.SetZIndex(full, 100);
        }

        /// <summary>
        /// 取消全屏：放回全屏前的位置与大小，显示全屏时隐藏的控件
        /// </summary>
        public override void UnFullScreen(object sender, EventArgs e)
        {
            CommonBaseView full = (sender as ResultControl).Window[0] as CommonBaseView;
            foreach (CommonBaseView childrenWindow in containerCanvas.Children.OfType<CommonBaseView>())
            {
                // Every canvas control is re-enabled, and only the controls FullScreen collapsed
                // are shown again.
                childrenWindow.IsEnabled = true;
            }
            foreach (CommonBaseView hidden in _hiddenViews)
            {
                hidden.Visibility = Visibility.Visible;
            }
            _hiddenViews.Clear();
            // The close button returns for controls without a trigger, or for triggered controls
            // whose model sets Close_By_Button.
            if (full.TriggerControl == null || full.TriggerControl.Model.Multi_Status_Info.Close_By_Button)
            {
                full.ShowCloseButton();
            }
            full.Width = _fullViewBox.Width;
            full.Height = _fullViewBox.Height;
            Canvas.SetLeft(full, _fullViewBox.Left);
            Canvas.SetTop(full, _fullViewBox.Top);
            Panel.SetZIndex(full, _fullViewZIndex);
        }

        public override void ShowPopupControl(object sender, PopupControlArgs e)
        {
            AddChildControl(e.Popups);
        }

        public override void ShutPopupControl(object sender, PopupControlArgs e)
        {
            // All canvas controls are re-enabled before the popups close.
            foreach (CommonBaseView childrenWindow in containerCanvas.Children.OfType<CommonBaseView>())
            {
                childrenWindow.IsEnabled = true;
            }
            // Each popup view's statuses are closed before its control is removed from the page.
            foreach (ICOView item in e.Popups.SelectMany(group => group.Window).OfType<ICOView>())
            {
                (item.DataContext as PopupViewModel).CloseALLStatus();
            }
            RemoveChildControl(e.Popups);
        }

        /// <summary>
        /// Panels opened by recorder, click-play and repeater controls are placed directly on the
        /// page canvas and are removed again on their shut events.
        /// </summary>
        private void OnShowRecorderViewEvent(object sender, ShowRecorderViewEventArgs e)
        {
            containerCanvas.Children.Add(e.content);
        }

        private void OnShutRecorderViewEvent(object sender, ShowRecorderViewEventArgs e)
        {
            containerCanvas.Children.Remove(e.content);
        }

        private void OnShowClickPlayViewEvent(object sender, ShowClickPlayViewEventArgs e)
        {
            containerCanvas.Children.Add(e.content);
        }

        private void OnShutClickPlayViewEvent(object sender, ShowClickPlayViewEventArgs e)
        {
            containerCanvas.Children.Remove(e.content);
        }

        private void OnShowRepeaterBookMarkViewEvent(object sender, ShowRepeaterBookMarkViewEventArgs e)
        {
            containerCanvas.Children.Add(e.content);
        }

        private void OnShutRepeaterBookMarkViewEvent(object sender, ShowRepeaterBookMarkViewEventArgs e)
        {
            containerCanvas.Children.Remove(e.content);
        }
        #endregion
    }
}
