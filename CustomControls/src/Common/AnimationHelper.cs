/*
 * Builds WPF storyboards that move, scale, fade or flip a CommonBaseView as it enters or leaves,
 * from a list of AnimationModel entries. CreateStoryBoard stores the page size in the static
 * PageSize and sends each model to one builder chosen by its Animation_Style. It appends every
 * timeline that builder returns to a single storyboard, named from the first model and the view
 * model's ID. Each builder targets the same control, starts its visual animations after the
 * model's delay, and adds a keyframe animation that sets Visibility to Visible when that delay
 * ends. That keyframe animation's Completed handler reads the last letter of the storyboard name
 * to decide whether to set Visible as a local value, and the slide and bounce builders read
 * PageSize, so they depend on CreateStoryBoard having set it first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CustomControls.Core;

namespace CustomControls.Common
{
    // The empty WindowStyle control's namespace CustomControls.AnimationStyle would hide the enum.
    using AnimationStyle = CustomControls.Core.AnimationStyle;

    /// <summary>
    /// All members are static, and PageSize is the only state. Each call of CreateStoryBoard
    /// overwrites it, so the slide and bounce builders see the last page size passed in, even when
    /// they are called directly. All controls and pages share that one value.
    /// </summary>
    public class AnimationHelper
    {
        //页面大小
        public static Size PageSize { get; set; }


        /// <summary>
        /// 创建上下文活动对象列表
        /// </summary>
        /// <param name="userControl"></param>
        public static List<AnimationIDtoControl> CreateIDtoControl(UserControl userControl)
        {
            // Returns one entry per model in Animation_Array, each pairing that model's ID with
            // the same control. The DataContext must be a CommonBaseViewModel, otherwise viewModel is
            // null and the next line throws. An empty array gives an empty list. Control is null
            // when the control is not a CommonBaseView.
            CommonBaseViewModel viewModel = userControl.DataContext as CommonBaseViewModel;
            List<AnimationModel> animationModel_Array = viewModel.Animation_Array;
            List<AnimationIDtoControl> idToControls = new List<AnimationIDtoControl>();
            // Only the ID is read from each model here; its style, path, action type and timings
            // are not used when pairing.
            foreach (AnimationModel animationModel in animationModel_Array)
            {
                AnimationIDtoControl animationIDtoControl = new AnimationIDtoControl();
                // IDs are copied as they are, so two models with the same Animation_ID give two
                // separate entries rather than one merged entry.
                animationIDtoControl.ID = animationModel.Animation_ID;
                animationIDtoControl.Control = userControl as CommonBaseView;
                idToControls.Add(animationIDtoControl);
            }
            // The list follows the order of Animation_Array, so entry n belongs to model n.
            return idToControls;
        }

        /// <summary>
        /// 创建情节板
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="pageSize"></param>
        /// <param name="models">用于创建情节板的动画模型，为null或为空时返回null</param>
        /// <returns></returns>
        public static Storyboard CreateStoryBoard(UserControl userControl, Size pageSize, List<AnimationModel> models)
        {
            // PageSize is stored before the empty check. A call that returns null still changes
            // the page size that later direct calls to SlideAnimation or BounceAnimation read.
            PageSize = pageSize;
            // The view model is fetched here but only read after all timelines are built, when its
            // ID goes into the storyboard name. A DataContext of another type gives null, and the
            // code fails at that later point.
            CommonBaseViewModel viewModel = userControl.DataContext as CommonBaseViewModel;
            List<AnimationModel> animationModel_Array = models;

            // This is checked before viewModel is used, so a null or empty list returns null even when
            // the DataContext is not a CommonBaseViewModel. Callers must handle a null storyboard.
            if (animationModel_Array == null || animationModel_Array.Count == 0)
                return null;
            Storyboard storyboard = new Storyboard();
            //执行完成后保留当前属性设置，正确记录显示状态
            storyboard.FillBehavior = System.Windows.Media.Animation.FillBehavior.HoldEnd;
            // This one collection receives the timelines of all models in list order. The
            // timelines of one model keep the order their builder added them in.
            TimelineCollection timeLine_Collection = new TimelineCollection();
            storyboard.Children = timeLine_Collection;
            TimelineCollection newAnimation_Collection = new TimelineCollection();

            // Models play in parallel, not one after another. Each builder sets BeginTime from its
            // own model's delay, counted from the storyboard's start. For example, two models with
            // delays of 0 and 2 seconds start moving at 0 s and 2 s, whatever their run times are.
            for (int i = 0; i < animationModel_Array.Count; i++)
            {
                AnimationModel animationModel = animationModel_Array[i];
                // Every case passes the same control to its builder, so every timeline in the
                // storyboard targets that one control.
                switch (animationModel.Animation_Style)
                {
                    case AnimationStyle.BOUNCE:
                        newAnimation_Collection = BounceAnimation(userControl, animationModel);
                        break;
                    case AnimationStyle.FADE:
                        newAnimation_Collection = FadeAnimation(userControl, animationModel);
                        break;
                    case AnimationStyle.FALL:
                        newAnimation_Collection = FallAnimation(userControl, animationModel);
                        break;
                    case AnimationStyle.FLIP:
                        newAnimation_Collection = FlipAnimation(userControl, animationModel);
                        break;
                    case AnimationStyle.FLY:
                        newAnimation_Collection = FlyAnimation(userControl, animationModel);
                        break;
                    case AnimationStyle.POP:
                        newAnimation_Collection = PopAnimation(userControl, animationModel);
                        break;
                    case AnimationStyle.SLIDE:
                        newAnimation_Collection = SlideAnimation(userControl, animationModel);
                        break;
                    // A style without a builder adds no timelines, not even the visibility
                    // keyframe. That model leaves its control's Visibility untouched.
                    default:
                        newAnimation_Collection = new TimelineCollection();
                        break;
                }
                // Adding items one by one gives the storyboard a flat list of children.
                // delayanimation_Completed relies on this when it reads Children[0] to find the
                // target control.
                foreach (var item in newAnimation_Collection)
                {
                    timeLine_Collection.Add(item);
                }
            }
            // The name uses only the first model's ID and action type, so a list mixing IN and OUT
            // models is named after whichever comes first. Example: first model ID 12 with action
            // IN and view model ID 5 gives the name A12C5I.
            string animationID = animationModel_Array[0].Animation_ID.ToString();
            string viewModelID = viewModel.ID.ToString();
            // Any action type other than IN becomes O. This last letter is what
            // delayanimation_Completed tests to decide whether to make the control visible.
            string actionType = animationModel_Array[0].Animation_Action_Type == AnimationActionType.IN ? "I" : "O";
            storyboard.Name = "A" + animationID + "C" + viewModelID + actionType;
            return storyboard;
        }


        /// <summary>
        /// 延时动画完成处理函数
        /// </summary>
        static void delayanimation_Completed(object sender, EventArgs e)
        {
            ClockGroup clockGroup;
            Storyboard storyboard;
            CommonBaseView commonBaseUserControl;
            // The sender is the clock of one visibility keyframe animation, and its parent clock
            // belongs to the storyboard that contains it. That is how the handler gets from a
            // single child back to the storyboard and its name.
            clockGroup = (sender as AnimationClock).Parent as ClockGroup;
            storyboard = clockGroup.Timeline as Storyboard;
            //提取目标UI视图控件
            commonBaseUserControl = Storyboard.GetTarget(storyboard.Children[0]) as CommonBaseView;
            // Only names ending in I, which CreateStoryBoard gives when the first model enters,
            // get the control made visible; for O names the handler does nothing. Each builder
            // attaches this handler to its own keyframe animation, so it runs once per model that
            // has a builder. A storyboard of three faded models sets Visibility three times.
            if (storyboard.Name.EndsWith("I"))
            {
                // Setting the local value keeps the control visible after the storyboard is
                // stopped or removed. At that point the animated Visibility no longer applies and
                // the local value shows through.
                commonBaseUserControl.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 淡入淡出动画
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="aniModel"></param>
        /// <returns></returns>
        public static TimelineCollection FadeAnimation(UserControl userControl, AnimationModel aniModel)
        {
            // Returns two timelines: the opacity animation first, then the visibility keyframe
            // animation. Any action type other than IN is treated as an exit.
            TimelineCollection animations = new TimelineCollection();

            //透明动画
            DoubleAnimation controlanimation = new DoubleAnimation();
            // BeginTime holds the fade back by the model's delay in seconds, and Duration is the
            // run time. With delay 1 and run time 0.5, opacity changes between 1 s and 1.5 s after
            // the storyboard starts.
            controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {
                controlanimation.From = 0.0;
                controlanimation.To = 1.0;
                // A deceleration ratio of 0.9 keeps the opacity changing at full speed only for
                // the first tenth of the run time and slows it over the remaining nine tenths. The
                // control appears quickly and settles gently.
                controlanimation.DecelerationRatio = 0.9;
            }
            else
            {
                controlanimation.To = 0.0;
                controlanimation.From = 1.0;
                // The exit mirrors the entry. Opacity speeds up over the first nine tenths, so the
                // control lingers near full opacity and then vanishes quickly at the end.
                controlanimation.AccelerationRatio = 0.9;
            }
            Storyboard.SetTarget(controlanimation, userControl);
            Storyboard.SetTargetProperty(controlanimation, new PropertyPath(UserControl.OpacityProperty));
            animations.Add(controlanimation);


            // This animation has no BeginTime, so it runs from the storyboard's start. Before its
            // single key frame, Visibility keeps its base value, for example Collapsed. It
            // switches to Visible at the frame, which sits exactly at the delay, the moment the
            // opacity animation begins. Its default HoldEnd fill then holds Visible, for exits as
            // well as entries.
            ObjectAnimationUsingKeyFrames delayanimation = new ObjectAnimationUsingKeyFrames();
            Storyboard.SetTarget(delayanimation, userControl);
            Storyboard.SetTargetProperty(delayanimation, new PropertyPath(UserControl.VisibilityProperty));
            // Duration equals the key time, so the animation completes, and raises Completed, at
            // the same moment the control is shown. Example: a 2 s delay gives a 2 s animation
            // whose only frame fires at 2 s. A delay of 0 shows the control at once, and Duration
            // does not accept a negative span.
            delayanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            DiscreteObjectKeyFrame frame = new DiscreteObjectKeyFrame();
            frame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(aniModel.Animation_Delay_Time));
            frame.Value = Visibility.Visible;
            delayanimation.KeyFrames.Add(frame);
            // Every builder attaches this same static handler, which decides from the storyboard's
            // name whether to set a local Visible value.
            delayanimation.Completed += new EventHandler(delayanimation_Completed);
            animations.Add(delayanimation);
            return animations;
        }
        /// <summary>
        /// 滑动动画
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="aniModel"></param>
        /// <returns></returns>
        public static TimelineCollection SlideAnimation(UserControl userControl, AnimationModel aniModel)
        {
            // Returns one or two position animations for the model's path, then the visibility
            // keyframe animation. The control must be a CommonBaseView, because its Top and Left
            // give the resting position. The animations change Canvas.Top and Canvas.Left, which
            // only affect position inside a Canvas. A path without a case adds no motion, only the
            // visibility keyframe.
            TimelineCollection animations = new TimelineCollection();

            switch (aniModel.Animation_Path)
            {
                case AnimationPath.TOP:
                    {
                        //从Top滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            // Starts one full control height above the top edge, so the control is
                            // entirely out of view. Example: Height 80 and Top 40 move Canvas.Top
                            // from -80 to 40 on entry and from 40 to -80 on exit.
                            controlanimation.From = -userControl.Height;
                            // The as-cast yields null for a control that is not a CommonBaseView,
                            // and reading Top then throws. Every path case reads Top or Left this
                            // way.
                            controlanimation.To = (userControl as CommonBaseView).Top;
                        }
                        else
                        {
                            controlanimation.To = -userControl.Height;
                            controlanimation.From = (userControl as CommonBaseView).Top;
                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(controlanimation);
                        break;
                    }
                case AnimationPath.BOTTOM:
                    {
                        //从Bottom滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            // The start below the page is PageSize.Height, the page's bottom edge,
                            // so it depends on the size last given to CreateStoryBoard. Example:
                            // page height 600 and Top 40 slide Canvas.Top from 600 up to 40.
                            controlanimation.From = PageSize.Height;
                            controlanimation.To = (userControl as CommonBaseView).Top;
                        }
                        else
                        {
                            controlanimation.To = PageSize.Height;
                            controlanimation.From = (userControl as CommonBaseView).Top;
                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(controlanimation);
                        break;
                    }
                case AnimationPath.LEFT:
                    {

                        //从left滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            // Uses the control's own Width to start just past the left edge.
                            // Example: Width 120 and Left 30 move Canvas.Left from -120 to 30.
                            controlanimation.From = -userControl.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                        }
                        else
                        {
                            controlanimation.To = -userControl.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);
                        break;
                    }
                case AnimationPath.RIGHT:
                    {

                        //从right滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            // Starts at the page's right edge, PageSize.Width. Example: a page 800
                            // wide and Left 30 move Canvas.Left from 800 to 30 on entry and from
                            // 30 to 800 on exit.
                            controlanimation.From = PageSize.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                        }
                        else
                        {
                            controlanimation.To = PageSize.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);
                        break;
                    }
                // Diagonal paths pair a horizontal and a vertical animation with the same
                // BeginTime, the same Duration and no easing, so the control travels in a straight
                // line. LEFT_DOWN comes in from the left and from below the page.
                case AnimationPath.LEFT_DOWN:
                    {
                        //从left滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            controlanimation.From = -userControl.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                        }
                        else
                        {
                            controlanimation.To = -userControl.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);

                        // Example: Width 120, Left 30 and Top 40 on an 800 by 600 page give an
                        // entry from (-120, 600) to (30, 40).
                        DoubleAnimation topAnimation = new DoubleAnimation();
                        topAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        topAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            topAnimation.From = PageSize.Height;
                            topAnimation.To = (userControl as CommonBaseView).Top;
                        }
                        else
                        {
                            topAnimation.To = PageSize.Height;
                            topAnimation.From = (userControl as CommonBaseView).Top;
                        }
                        Storyboard.SetTarget(topAnimation, userControl);
                        Storyboard.SetTargetProperty(topAnimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(topAnimation);
                        break;
                    }
                // LEFT_UPPER comes in from the left and from above, using the control's width and
                // height as the LEFT and TOP cases do.
                case AnimationPath.LEFT_UPPER:
                    {
                        //从left滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            controlanimation.From = -userControl.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                        }
                        else
                        {
                            controlanimation.To = -userControl.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);

                        DoubleAnimation topAnimation = new DoubleAnimation();
                        topAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        topAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            // To is set before From here, unlike the other branches. The order
                            // makes no difference, since both values are only read when the
                            // animation runs.
                            topAnimation.To = (userControl as CommonBaseView).Top;
                            topAnimation.From = -userControl.Height;
                        }
                        else
                        {
                            topAnimation.To = -userControl.Height;
                            topAnimation.From = (userControl as CommonBaseView).Top;
                        }
                        Storyboard.SetTarget(topAnimation, userControl);
                        Storyboard.SetTargetProperty(topAnimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(topAnimation);
                        break;
                    }
                // RIGHT_DOWN takes both off-screen starts from PageSize: the right edge
                // horizontally and the bottom edge vertically.
                case AnimationPath.RIGHT_DOWN:
                    {
                        //从right滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            controlanimation.From = PageSize.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                        }
                        else
                        {
                            controlanimation.To = PageSize.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);

                        DoubleAnimation topAnimation = new DoubleAnimation();
                        topAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        topAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            topAnimation.To = (userControl as CommonBaseView).Top;
                            topAnimation.From = PageSize.Height;
                        }
                        else
                        {
                            topAnimation.To = PageSize.Height;
                            topAnimation.From = (userControl as CommonBaseView).Top;
                        }
                        Storyboard.SetTarget(topAnimation, userControl);
                        Storyboard.SetTargetProperty(topAnimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(topAnimation);
                        break;
                    }
                // RIGHT_UPPER mixes the two sources: the page width on the horizontal axis and the
                // control's own height above the top on the vertical axis.
                case AnimationPath.RIGHT_UPPER:
                    {
                        //从right滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            controlanimation.From = PageSize.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                        }
                        else
                        {
                            controlanimation.To = PageSize.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);


                        DoubleAnimation topAnimation = new DoubleAnimation();
                        topAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        topAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            topAnimation.To = (userControl as CommonBaseView).Top;
                            topAnimation.From = -userControl.Height;
                        }
                        else
                        {
                            topAnimation.To = -userControl.Height;
                            topAnimation.From = (userControl as CommonBaseView).Top;
                        }
                        Storyboard.SetTarget(topAnimation, userControl);
                        Storyboard.SetTargetProperty(topAnimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(topAnimation);

                        break;
                    }
            }

            // The visibility keyframe is added after the switch, so it is always the last timeline
            // in the returned collection, whichever path ran.
            ObjectAnimationUsingKeyFrames delayanimation = new ObjectAnimationUsingKeyFrames();
            Storyboard.SetTarget(delayanimation, userControl);
            Storyboard.SetTargetProperty(delayanimation, new PropertyPath(UserControl.VisibilityProperty));
            delayanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            DiscreteObjectKeyFrame frame = new DiscreteObjectKeyFrame();
            frame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(aniModel.Animation_Delay_Time));
            frame.Value = Visibility.Visible;
            delayanimation.KeyFrames.Add(frame);
            delayanimation.Completed += new EventHandler(delayanimation_Completed);
            animations.Add(delayanimation);
            return animations;
        }

        /// <summary>
        /// 弹跳动画
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="aniModel"></param>
        /// <returns></returns>
        public static TimelineCollection BounceAnimation(UserControl userControl, AnimationModel aniModel)
        {
            // Covers the same paths with the same start and end positions as SlideAnimation, but
            // each position animation uses a BounceEase. On entry the ease runs in EaseOut mode,
            // so the bounce happens as the control reaches its resting place. On exit, EaseIn puts
            // the bounce at the start, before the control leaves.
            TimelineCollection animations = new TimelineCollection();
            switch (aniModel.Animation_Path)
            {
                case AnimationPath.TOP:
                    {
                        //从Top滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        // Each case creates its own ease object with one bounce and the same
                        // bounciness. The entry or exit branch then picks its mode.
                        BounceEase ease = new BounceEase();
                        ease.Bounces = 1;
                        ease.Bounciness = 6.0;
                        controlanimation.EasingFunction = ease;

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            controlanimation.From = -userControl.Height;
                            controlanimation.To = (userControl as CommonBaseView).Top;
                            ease.EasingMode = EasingMode.EaseOut;

                        }
                        else
                        {
                            controlanimation.To = -userControl.Height;
                            controlanimation.From = (userControl as CommonBaseView).Top;
                            ease.EasingMode = EasingMode.EaseIn;
                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(controlanimation);
                        break;
                    }
                case AnimationPath.BOTTOM:
                    {
                        //从Bottom滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        BounceEase ease = new BounceEase();
                        ease.Bounces = 1;
                        ease.Bounciness = 6.0;
                        controlanimation.EasingFunction = ease;

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            // Example: a 600-high page and Top 40 move Canvas.Top from 600 up to
                            // 40, rebound part of the way back toward 600 once, and settle at 40.
                            controlanimation.From = PageSize.Height;
                            controlanimation.To = (userControl as CommonBaseView).Top;
                            ease.EasingMode = EasingMode.EaseOut;

                        }
                        else
                        {
                            controlanimation.To = PageSize.Height;
                            controlanimation.From = (userControl as CommonBaseView).Top;
                            ease.EasingMode = EasingMode.EaseIn;
                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(controlanimation);
                        break;
                    }
                case AnimationPath.LEFT:
                    {

                        //从left滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        BounceEase ease = new BounceEase();
                        ease.Bounces = 1;
                        ease.Bounciness = 6.0;
                        controlanimation.EasingFunction = ease;

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            // Same geometry as the LEFT slide: Canvas.Left goes from -Width to
                            // Left on entry and back on exit, with the bounce added by the ease.
                            controlanimation.From = -userControl.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseOut;


                        }
                        else
                        {
                            controlanimation.To = -userControl.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseIn;

                        }

                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);
                        break;
                    }
                case AnimationPath.RIGHT:
                    {

                        //从right滑入
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
                        BounceEase ease = new BounceEase();
                        ease.Bounces = 1;
                        ease.Bounciness = 6.0;
                        controlanimation.EasingFunction = ease;

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            // Same geometry as the RIGHT slide, starting or ending at the page's
                            // right edge taken from PageSize.Width.
                            controlanimation.From = PageSize.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseOut;

                        }
                        else
                        {
                            controlanimation.To = PageSize.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseIn;

                        }

                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);
                        break;
                    }
                case AnimationPath.LEFT_DOWN:
                    {
                        //从left滑入
                        BounceEase ease = new BounceEase();
                        ease.Bounces = 1;
                        ease.Bounciness = 6.0;
                        // In the diagonal cases one ease object drives both axes, so the
                        // horizontal and vertical bounces stay in step. The mode set here is
                        // replaced in the exit branch below, so exits still use EaseIn.
                        ease.EasingMode = EasingMode.EaseOut;
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
                        controlanimation.EasingFunction = ease;
                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            controlanimation.From = -userControl.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseOut;
                        }
                        else
                        {
                            controlanimation.To = -userControl.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseIn;

                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);

                        DoubleAnimation topAnimation = new DoubleAnimation();
                        topAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        topAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        // Shares the horizontal animation's ease, including the mode chosen above,
                        // so the vertical axis sets no mode of its own.
                        topAnimation.EasingFunction = ease;

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            topAnimation.From = PageSize.Height;
                            topAnimation.To = (userControl as CommonBaseView).Top;
                        }
                        else
                        {
                            topAnimation.To = PageSize.Height;
                            topAnimation.From = (userControl as CommonBaseView).Top;
                        }
                        Storyboard.SetTarget(topAnimation, userControl);
                        Storyboard.SetTargetProperty(topAnimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(topAnimation);
                        break;
                    }
                case AnimationPath.LEFT_UPPER:
                    {
                        //从left滑入
                        BounceEase ease = new BounceEase();
                        // No mode is set before the branch here; the branch below sets EaseOut for
                        // IN and EaseIn for anything else.
                        ease.Bounces = 1;
                        ease.Bounciness = 6.0;
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        controlanimation.EasingFunction = ease;

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            controlanimation.From = -userControl.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseOut;

                        }
                        else
                        {
                            controlanimation.To = -userControl.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseIn;

                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);

                        DoubleAnimation topAnimation = new DoubleAnimation();
                        topAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        topAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        topAnimation.EasingFunction = ease;

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            topAnimation.To = (userControl as CommonBaseView).Top;
                            topAnimation.From = -userControl.Height;
                        }
                        else
                        {
                            topAnimation.To = -userControl.Height;
                            topAnimation.From = (userControl as CommonBaseView).Top;
                        }
                        Storyboard.SetTarget(topAnimation, userControl);
                        Storyboard.SetTargetProperty(topAnimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(topAnimation);
                        break;
                    }
                case AnimationPath.RIGHT_DOWN:
                    {
                        //从right滑入
                        BounceEase ease = new BounceEase();
                        ease.Bounces = 1;
                        ease.Bounciness = 6.0;
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        controlanimation.EasingFunction = ease;

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            // RIGHT_DOWN takes both starts from PageSize. Example: an 800 by 600
                            // page and resting point (30, 40) give a bounce in from (800, 600).
                            controlanimation.From = PageSize.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseOut;

                        }
                        else
                        {
                            controlanimation.To = PageSize.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseIn;

                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);

                        DoubleAnimation topAnimation = new DoubleAnimation();
                        topAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        topAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        topAnimation.EasingFunction = ease;
                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            topAnimation.To = (userControl as CommonBaseView).Top;
                            topAnimation.From = PageSize.Height;
                        }
                        else
                        {
                            topAnimation.To = PageSize.Height;
                            topAnimation.From = (userControl as CommonBaseView).Top;
                        }
                        Storyboard.SetTarget(topAnimation, userControl);
                        Storyboard.SetTargetProperty(topAnimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(topAnimation);
                        break;
                    }
                case AnimationPath.RIGHT_UPPER:
                    {
                        //从right滑入
                        BounceEase ease = new BounceEase();
                        ease.Bounces = 1;
                        ease.Bounciness = 6.0;
                        DoubleAnimation controlanimation = new DoubleAnimation();
                        controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        controlanimation.EasingFunction = ease;

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            // RIGHT_UPPER starts at the page's right edge horizontally and one
                            // control height above the top vertically, with both axes sharing one
                            // ease.
                            controlanimation.From = PageSize.Width;
                            controlanimation.To = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseOut;

                        }
                        else
                        {
                            controlanimation.To = PageSize.Width;
                            controlanimation.From = (userControl as CommonBaseView).Left;
                            ease.EasingMode = EasingMode.EaseIn;

                        }
                        Storyboard.SetTarget(controlanimation, userControl);
                        Storyboard.SetTargetProperty(controlanimation, new PropertyPath(Canvas.LeftProperty));
                        animations.Add(controlanimation);


                        DoubleAnimation topAnimation = new DoubleAnimation();
                        topAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
                        topAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);

                        topAnimation.EasingFunction = ease;

                        if (aniModel.Animation_Action_Type == AnimationActionType.IN)
                        {
                            topAnimation.To = (userControl as CommonBaseView).Top;
                            topAnimation.From = -userControl.Height;
                        }
                        else
                        {
                            topAnimation.To = -userControl.Height;
                            topAnimation.From = (userControl as CommonBaseView).Top;
                        }
                        Storyboard.SetTarget(topAnimation, userControl);
                        Storyboard.SetTargetProperty(topAnimation, new PropertyPath(Canvas.TopProperty));
                        animations.Add(topAnimation);
                        break;
                    }
            }

            // As in the other builders, the visibility keyframe comes last and shows the control
            // exactly when the bounce begins.
            ObjectAnimationUsingKeyFrames delayanimation = new ObjectAnimationUsingKeyFrames();
            Storyboard.SetTarget(delayanimation, userControl);
            Storyboard.SetTargetProperty(delayanimation, new PropertyPath(UserControl.VisibilityProperty));
            delayanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            DiscreteObjectKeyFrame frame = new DiscreteObjectKeyFrame();
            frame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(aniModel.Animation_Delay_Time));
            frame.Value = Visibility.Visible;
            delayanimation.KeyFrames.Add(frame);
            delayanimation.Completed += new EventHandler(delayanimation_Completed);
            animations.Add(delayanimation);
            return animations;
        }
        /// <summary>
        /// 翻转动画
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="aniModel"></param>
        /// <returns></returns>
        public static TimelineCollection FlipAnimation(UserControl userControl, AnimationModel aniModel)
        {
            // Returns three timelines: a horizontal scale from 1 to -1, an opacity change, and the
            // visibility keyframe. Entry and exit flip the same way and differ only in opacity,
            // which rises from 0.5 to 1 on entry and falls from 1 to 0.5 on exit.
            TimelineCollection animations = new TimelineCollection();
            //翻转动画
            DoubleAnimation controlanimation = new DoubleAnimation();
            controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            // Without reversal the control ends at ScaleX -1, mirrored, and the default HoldEnd
            // fill keeps it that way.
            controlanimation.AutoReverse = false;

            //透明动画
            DoubleAnimation alpha = new DoubleAnimation();
            alpha.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            alpha.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {
                // ScaleX passes through 0 halfway, where the control has no width. With a 1 s run
                // time it is edge-on at 0.5 s and fully mirrored at 1 s.
                controlanimation.From = 1.0;
                controlanimation.To = -1.0;
                alpha.From = 0.5;
                alpha.To = 1.0;
            }
            else if (aniModel.Animation_Action_Type == AnimationActionType.OUT)
            {
                controlanimation.From = 1.0;
                controlanimation.To = -1.0;
                alpha.From = 1.0;
                alpha.To = 0.5;
            }
            Storyboard.SetTarget(controlanimation, userControl);
            // The path expects RenderTransform to be a TransformGroup whose first child is a
            // ScaleTransform. The control has to supply that, or the storyboard cannot resolve the
            // path when it begins. FallAnimation, FlyAnimation and PopAnimation use the same path.
            Storyboard.SetTargetProperty(controlanimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));
            Storyboard.SetTarget(alpha, userControl);
            Storyboard.SetTargetProperty(alpha, new PropertyPath(UserControl.OpacityProperty));
            animations.Add(controlanimation);
            animations.Add(alpha);

            ObjectAnimationUsingKeyFrames delayanimation = new ObjectAnimationUsingKeyFrames();
            Storyboard.SetTarget(delayanimation, userControl);
            Storyboard.SetTargetProperty(delayanimation, new PropertyPath(UserControl.VisibilityProperty));
            delayanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            DiscreteObjectKeyFrame frame = new DiscreteObjectKeyFrame();
            frame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(aniModel.Animation_Delay_Time));
            frame.Value = Visibility.Visible;
            delayanimation.KeyFrames.Add(frame);
            delayanimation.Completed += new EventHandler(delayanimation_Completed);
            animations.Add(delayanimation);
            return animations;
        }
        /// <summary>
        /// 坠落动画
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="aniModel"></param>
        /// <returns></returns>
        public static TimelineCollection FallAnimation(UserControl userControl, AnimationModel aniModel)
        {
            // Scales the control evenly while fading it. On entry it shrinks from twice its size
            // to normal while fading in; on exit it shrinks to nothing while fading out. Returns
            // the ScaleX, ScaleY and opacity animations, then the visibility keyframe.
            TimelineCollection animations = new TimelineCollection();

            DoubleAnimation controlanimation = new DoubleAnimation();
            controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {
                // X and Y use the same values and timing, so the aspect ratio holds. With no
                // easing, a 1 s entry has scale 1.5 at 0.5 s.
                controlanimation.From = 2.0;
                controlanimation.To = 1.0;
            }
            else
            {
                // The exit ends at scale 0, so the control collapses toward the ScaleTransform's
                // center.
                controlanimation.To = 0.0;
                controlanimation.From = 1.0;
            }
            Storyboard.SetTarget(controlanimation, userControl);
            Storyboard.SetTargetProperty(controlanimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));

            DoubleAnimation scaleYAnimation = new DoubleAnimation();
            scaleYAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            scaleYAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {
                scaleYAnimation.From = 2.0;
                scaleYAnimation.To = 1.0;
            }
            else
            {
                scaleYAnimation.To = 0.0;
                scaleYAnimation.From = 1.0;
            }
            Storyboard.SetTarget(scaleYAnimation, userControl);
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));

            //透明动画
            DoubleAnimation alpha = new DoubleAnimation();
            alpha.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            alpha.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {
                alpha.From = 0.0;
                alpha.To = 1.0;
                // The fade slows over its last 40 percent on entry and speeds up over its first 40
                // percent on exit, while both scale animations stay linear.
                alpha.DecelerationRatio = 0.4;
            }
            else
            {
                alpha.To = 0.0;
                alpha.From = 1.0;
                alpha.AccelerationRatio = 0.4;
            }
            Storyboard.SetTarget(alpha, userControl);
            Storyboard.SetTargetProperty(alpha, new PropertyPath(UserControl.OpacityProperty));

            animations.Add(controlanimation);
            animations.Add(scaleYAnimation);
            animations.Add(alpha);

            ObjectAnimationUsingKeyFrames delayanimation = new ObjectAnimationUsingKeyFrames();
            Storyboard.SetTarget(delayanimation, userControl);
            Storyboard.SetTargetProperty(delayanimation, new PropertyPath(UserControl.VisibilityProperty));
            delayanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            DiscreteObjectKeyFrame frame = new DiscreteObjectKeyFrame();
            frame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(aniModel.Animation_Delay_Time));
            frame.Value = Visibility.Visible;
            delayanimation.KeyFrames.Add(frame);
            delayanimation.Completed += new EventHandler(delayanimation_Completed);
            animations.Add(delayanimation);
            return animations;
        }
        /// <summary>
        /// 飞行动画
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="aniModel"></param>
        /// <returns></returns>
        public static TimelineCollection FlyAnimation(UserControl userControl, AnimationModel aniModel)
        {
            // Mirrors FallAnimation. On entry the control grows from scale 0 to full size while
            // fading in; on exit it grows to twice its size while fading out. None of the three
            // animations uses easing or speed ratios.
            TimelineCollection animations = new TimelineCollection();

            DoubleAnimation controlanimation = new DoubleAnimation();
            controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {
                controlanimation.From = 0.0;
                controlanimation.To = 1.0;
            }
            else
            {
                // Example with a 2 s run time: on exit the scale reaches 1.5 and opacity 0.5 at 1
                // s, then 2 and 0 at the end.
                controlanimation.To = 2.0;
                controlanimation.From = 1.0;
            }
            Storyboard.SetTarget(controlanimation, userControl);
            Storyboard.SetTargetProperty(controlanimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));

            DoubleAnimation scaleYAnimation = new DoubleAnimation();
            scaleYAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            scaleYAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {
                scaleYAnimation.From = 0.0;
                scaleYAnimation.To = 1.0;
            }
            else
            {
                scaleYAnimation.To = 2.0;
                scaleYAnimation.From = 1.0;
            }
            Storyboard.SetTarget(scaleYAnimation, userControl);
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));

            //透明动画
            DoubleAnimation alpha = new DoubleAnimation();
            alpha.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            alpha.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {
                alpha.From = 0.0;
                alpha.To = 1.0;
            }
            else
            {
                alpha.To = 0.0;
                alpha.From = 1.0;
            }

            Storyboard.SetTarget(alpha, userControl);
            Storyboard.SetTargetProperty(alpha, new PropertyPath(UserControl.OpacityProperty));

            animations.Add(controlanimation);
            animations.Add(scaleYAnimation);
            animations.Add(alpha);

            ObjectAnimationUsingKeyFrames delayanimation = new ObjectAnimationUsingKeyFrames();
            Storyboard.SetTarget(delayanimation, userControl);
            Storyboard.SetTargetProperty(delayanimation, new PropertyPath(UserControl.VisibilityProperty));
            delayanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            DiscreteObjectKeyFrame frame = new DiscreteObjectKeyFrame();
            frame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(aniModel.Animation_Delay_Time));
            frame.Value = Visibility.Visible;
            delayanimation.KeyFrames.Add(frame);
            delayanimation.Completed += new EventHandler(delayanimation_Completed);
            animations.Add(delayanimation);
            return animations;
        }
        /// <summary>
        /// 气泡动画
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="aniModel"></param>
        /// <returns></returns>
        public static TimelineCollection PopAnimation(UserControl userControl, AnimationModel aniModel)
        {
            // Scales the control with springy easing while fading it. Two ease objects are made
            // first, and each is shared by the ScaleX and ScaleY animations, so both axes follow
            // the same curve. The entry uses the elastic ease and the exit the back ease.
            TimelineCollection animations = new TimelineCollection();

            ElasticEase elasticEase = new ElasticEase();
            elasticEase.Oscillations = 1;
            elasticEase.Springiness = 1;
            // ElasticEase in EaseOut mode overshoots the target and swings back once before
            // settling. On entry, the scale starting at 0.5 briefly goes above 1.0.
            elasticEase.EasingMode = EasingMode.EaseOut;
            BackEase backEase = new BackEase();
            backEase.Amplitude = 1;
            // BackEase in EaseIn mode first moves slightly away from the target before heading
            // toward it. On exit, the scale rises a little above 1.0 before shrinking to 0.75.
            backEase.EasingMode = EasingMode.EaseIn;
            DoubleAnimation controlanimation = new DoubleAnimation();
            controlanimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            controlanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {
                controlanimation.EasingFunction = elasticEase;
                controlanimation.From = 0.5;
                controlanimation.To = 1.0;
            }
            else
            {
                controlanimation.EasingFunction = backEase;
                // The exit stops at scale 0.75, not 0. The control disappears through the opacity
                // animation, which reaches 0 over the same run time.
                controlanimation.To = 0.75;
                controlanimation.From = 1.0;
            }
            Storyboard.SetTarget(controlanimation, userControl);
            Storyboard.SetTargetProperty(controlanimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)"));

            DoubleAnimation scaleYAnimation = new DoubleAnimation();
            scaleYAnimation.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            scaleYAnimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);


            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {
                scaleYAnimation.EasingFunction = elasticEase;
                scaleYAnimation.From = 0.5;
                scaleYAnimation.To = 1.0;
            }
            else
            {
                scaleYAnimation.EasingFunction = backEase;
                scaleYAnimation.To = 0.75;
                scaleYAnimation.From = 1.0;
            }
            Storyboard.SetTarget(scaleYAnimation, userControl);
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)"));

            DoubleAnimation alpha = new DoubleAnimation();
            alpha.BeginTime = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            alpha.Duration = TimeSpan.FromSeconds(aniModel.Animation_Run_Time);
            if (aniModel.Animation_Action_Type == AnimationActionType.IN)
            {

                alpha.From = 0.0;
                alpha.To = 1.0;
                // As in FallAnimation, opacity uses a 0.4 deceleration ratio on entry and a 0.4
                // acceleration ratio on exit, apart from the easing on the scale.
                alpha.DecelerationRatio = 0.4;
            }
            else
            {
                
                alpha.To = 0.0;
                alpha.From = 1.0;
                alpha.AccelerationRatio = 0.4;
            }
            Storyboard.SetTarget(alpha, userControl);
            Storyboard.SetTargetProperty(alpha, new PropertyPath(UserControl.OpacityProperty));


            // The order is ScaleX, ScaleY, opacity, then visibility. When the first model pops,
            // Children[0] of the storyboard is this ScaleX animation, which still targets the
            // control, as delayanimation_Completed needs.
            animations.Add(controlanimation);
            animations.Add(scaleYAnimation);
            animations.Add(alpha);

            // Last, as in every builder, the visibility keyframe shows the control when the delay
            // ends and raises the shared Completed handler.
            ObjectAnimationUsingKeyFrames delayanimation = new ObjectAnimationUsingKeyFrames();
            Storyboard.SetTarget(delayanimation, userControl);
            Storyboard.SetTargetProperty(delayanimation, new PropertyPath(UserControl.VisibilityProperty));
            delayanimation.Duration = TimeSpan.FromSeconds(aniModel.Animation_Delay_Time);
            DiscreteObjectKeyFrame frame = new DiscreteObjectKeyFrame();
            frame.KeyTime = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(aniModel.Animation_Delay_Time));
            frame.Value = Visibility.Visible;
            delayanimation.KeyFrames.Add(frame);
            delayanimation.Completed += new EventHandler(delayanimation_Completed);
            animations.Add(delayanimation);
            return animations;
        }
    }
}
