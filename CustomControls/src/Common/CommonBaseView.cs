 /*
  * A WPF UserControl base for the command controls, which owns their shared animation transforms,
  * full-screen toggling and close button wiring. The constructor builds a scale, rotate, skew and
  * translate group centred on the control, starts it hidden and disabled, and hooks the
  * ButtonPanel's resize and close events. A resize click flows through ToggleFullScreen, which
  * flips FullScreenState and raises fullScreenEvent or UnfullScreenEvent. When the load storyboard
  * completes, ResetProperties enables the control, restores opacity and scale and places it on its
  * Canvas at Top and Left. Most remaining members are empty virtual hooks for subclasses to
  * override.
  */
 #region namespace

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using CustomControls;
using CustomControls.Popup;
using CustomControls.Core;
using CustomControls.Common.CustomEventArgs;
using System.Windows.Media.Animation;

#endregion namespace

namespace CustomControls.Common
{
    #region class

    /// <summary>
    /// Command可视控件基本类
    /// </summary>
    public partial class CommonBaseView : UserControl
    {
        #region event
        /// <summary>
        /// 全屏事件
        /// </summary>
        public event EventHandler fullScreenEvent;
        /// <summary>
        /// 离开全屏事件
        /// </summary>
        public event EventHandler UnfullScreenEvent;
        /// <summary>
        /// 关闭控件
        /// </summary>
        public event EventHandler CloseControlEvent;
        /// <summary>
        /// 控件加载事件
        /// </summary>
        public event EventHandler ControlLoaded;
        #endregion event

        #region public property
        /// <summary>
        /// 所在Popup控件
        /// </summary>
        public PopupViewModel TriggerControl
        {
            // Cleared to null by the constructor; stays null until outside code assigns a popup.
            get;
            set;
        }

        /// <summary>
        /// CEBX文件路径
        /// </summary>
        public string CEBXPath
        {
            get;
            set;
        }

        /// <summary>
        /// CEBX页面XML文件路径
        /// </summary>
        public string PageXmlPath
        {
            get;
            set;
        }

        /// <summary>
        /// 控件离总图的Top偏移量
        /// </summary>
        public double Top
        {
            // Read by ResetProperties as the Canvas top coordinate; the Left property below
            // supplies the left coordinate the same way.
            get;
            set;
        }

        /// <summary>
        /// 控件离总图的Left偏移量
        /// </summary>
        public double Left
        {
            get;
            set;
        }
        /// <summary>
        /// A C# event can only be raised inside its declaring class, so this getter returns the
        /// current delegate so other code can raise it. VideoViewModel.PlayPauseCmd does this and
        /// then sets FullScreenState itself.
        /// </summary>
        public EventHandler GetFullScreenEventHandler
        {
            get { return fullScreenEvent; }
        }

        public EventHandler GetUnFullScreenEventHandler
        {
            get { return UnfullScreenEvent; }
        }

        /// <summary>
        /// Flipped by ToggleFullScreen and also written from outside, so it may change without
        /// either event being raised here.
        /// </summary>
        public bool FullScreenState
        {
            get;
            set;
        }

        /// <summary>
        /// 该控件所绑定的弹出窗口控件
        /// 格式：DirectoryControl|FunctionnControl
        /// </summary>
        public string PopupTag
        {
            // Documented format is DirectoryControl|FunctionnControl; nothing in this class parses
            // it.
            get;
            set;
        }

        /// <summary>
        /// 父控件
        /// </summary>
        public UserControl ParentControl
        {
            get;
            set;
        }

        /// <summary>
        /// 结果响应区域列表
        /// 以xxx.xxx格式存放结果响应区域绑定的控件
        /// </summary>
        public List<ResultControl> ChildControlList
        {
            // Never null after construction, because the constructor assigns an empty list.
            get;
            set;
        }

        /// <summary>
        /// 载入动画数量
        /// </summary>
        public int LoadAnimationNum
        {
            // The constructor sets both animation counts to -1, while the two completed counters
            // start at 0.
            get;
            set;
        }

        /// <summary>
        /// 点击动画数量
        /// </summary>
        public int ClickAnimationNum
        {
            get;
            set;
        }

        /// <summary>
        /// 载入动画播放完成数量
        /// </summary>
        public int LoadAnimationCompletedNum
        {
            get;
            set;
        }

        /// <summary>
        /// 点击动画播放完成数量
        /// </summary>
        public int ClickAnimationCompletedNum
        {
            get;
            set;
        }
        #endregion public property

        /// <summary>
        /// One panel per instance. The constructor pins it to Canvas (0,0) with ZIndex 10 so it
        /// draws above siblings in the same panel, but this class never adds it to a visual tree.
        /// </summary>
        public ButtonPanel buttonPanel = new ButtonPanel();

        #region public method

        /// <summary>
        /// 构造函数
        /// </summary>
        public CommonBaseView()
        {
            // 添加动画需要的转换属性
            ScaleTransform scale = new ScaleTransform();
            // The order of the four children matters: ResetProperties reads Children[0] and casts
            // it to ScaleTransform, so the scale must stay first.
            RotateTransform rotate = new RotateTransform();
            SkewTransform skew = new SkewTransform();
            TranslateTransform translate = new TranslateTransform();
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(scale);
            transformGroup.Children.Add(rotate);
            transformGroup.Children.Add(skew);
            transformGroup.Children.Add(translate);

            RenderTransform = transformGroup;
            // A (0.5, 0.5) origin makes scale, rotate and skew pivot around the control's centre
            // rather than its top-left corner.
            RenderTransformOrigin = new Point(0.5, 0.5);
            // 添加动画需要的转换属性

            IsEnabled = false;
            // The control starts hidden and disabled. ResetProperties later re-enables it, but it
            // never changes Visibility.
            Visibility = Visibility.Hidden;

            // Clicks on the panel's resize and close buttons are routed to the virtual handlers
            // below, so subclasses that override them change what those buttons do.
            buttonPanel.ResizeEvent += resizeButton_Click;
            buttonPanel.CloseEvent += closeButton_Click;
            Canvas.SetTop(buttonPanel, 0);
            Canvas.SetLeft(buttonPanel, 0);
            Panel.SetZIndex(buttonPanel, 10);

            LoadAnimationNum = -1;
            ClickAnimationNum = -1;
            LoadAnimationCompletedNum = 0;
            ClickAnimationCompletedNum = 0;

            // 初始化响应区域列表
            ChildControlList = new List<ResultControl>();

            // 所在Popup控件初始化为空
            TriggerControl = null;

        }

        /// <summary>
        /// 执行全屏操作
        /// </summary>
        private void ToggleFullScreen()
        {
            // On entry, FullScreenState becomes true before the event is raised, even with no
            // subscriber. ControlHelper.CustomControlFullScreen changes only when a handler
            // exists. On exit the event is raised first and the state is cleared afterwards.
            if (!FullScreenState)
            {
                this.FullScreenState = true;
                // 应该执行全屏操作
                EventHandler h = fullScreenEvent;
                if (h != null)
                {
                    h(this, EventArgs.Empty);
                    ControlHelper.CustomControlFullScreen = true;
                }
            }
            else
            {
                // 复位操作
                EventHandler h = UnfullScreenEvent;
                if (h != null)
                {
                    h(this, EventArgs.Empty);
                    ControlHelper.CustomControlFullScreen = false;
                }
                this.FullScreenState = false;
            }
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void closeButton_Click(object sender, EventArgs e)
        {
            // With no close handler subscribed the click is ignored.
            EventHandler h = CloseControlEvent;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 还原属性
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        public void ResetProperties(double left, double top)
        {
            // The left and top arguments are not read; the position comes from the Top and Left
            // properties. This snaps the control to its final state after an animation: enabled,
            // fully opaque, at unit scale.
            IsEnabled = true;
            Opacity = 1;
            Canvas.SetTop(this, Top);
            Canvas.SetLeft(this, Left);

            // The cast assumes RenderTransform is still the group built in the constructor. If it
            // were replaced, the as-cast would give null and the next line would throw.
            ScaleTransform scale = ((RenderTransform as TransformGroup).Children[0] as ScaleTransform);
            scale.ScaleX = 1;
            scale.ScaleY = 1;
        }

        /// <summary>
        /// 隐藏buttonpanel的关闭按钮
        /// </summary>
        public void HideCloseButton()
        {
            this.buttonPanel.HideCloseButton();
        }

        /// <summary>
        /// 显示buttonpanel的关闭按钮
        /// </summary>
        public void ShowCloseButton()
        {
            this.buttonPanel.ShowCloseButton();
        }

        #endregion public method

        #region event handler

        /// <summary>
        /// 全屏按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void resizeButton_Click(object sender, EventArgs e)
        {
            // Virtual, so a subclass can intercept the resize button before or instead of the
            // default toggle.
            ToggleFullScreen();
        }


        //播放页面加载动画完成事件
        public virtual void ViewStoryboard_Completed(object sender, EventArgs e)
        {
            // Runs when the load storyboard finishes, so any scale or opacity left by the
            // animation is reset to 1.
            ResetProperties(Left, Top);
        }
        //控件加载时的预操作接口
        public virtual void LoadControl(object sender, RoutedEventArgs e)
        {
            // The signature matches RoutedEventHandler so it can be attached to Loaded. It raises
            // ControlLoaded only when someone has subscribed.
            if (ControlLoaded != null)
                ControlLoaded(this, EventArgs.Empty);
        }

        //控件卸载时的预操作接口
        public virtual void UnLoadControl(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 接收一个指向子控件的列表，放入相应子控件中
        /// </summary>
        public virtual void AddChildControl(List<ResultControl> childrenControl)
        {
            
        }

        /// <summary>
        /// 接收一个指向子控件的列表，从相应子控件中移除
        /// </summary>
        public virtual void RemoveChildControl(List<ResultControl> childrenControl)
        {

        }

        /// <summary>
        /// 当触发全屏事件时的响应接口
        /// </summary>
        public virtual void FullScreen(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 当恢复非全屏状态时的响应接口
        /// </summary>
        public virtual void UnFullScreen(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 接收Popup控件的消息，显示Popup控件
        /// </summary>
        public virtual void ShowPopupControl(object sender, PopupControlArgs e)
        {
        }

        /// <summary>
        /// 接收Popup控件的消息，隐藏Popup控件
        /// </summary>
        public virtual void ShutPopupControl(object sender, PopupControlArgs e)
        {
        }

        /// <summary>
        /// 没有载入动画时，当载入动画播放完毕时做的操作
        /// </summary>
        public virtual void CallWhenNoAnimation()
        { }

        /// <summary>
        /// 当执行载入动画完毕后，继续执行的操作
        /// </summary>
        public virtual void CallAfterLoadAnimation()
        { }

        /// <summary>
        /// 当执行点击动画完毕后，继续执行的操作
        /// </summary>
        public virtual void CallAfterClickAnimation()
        { }
        #endregion event handler

    }
    #endregion class
}
