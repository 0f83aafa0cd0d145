/*
 * Defines the enumerations for layout direction, cover animation path, speed, alignment and slide
 * direction, borders, rotation and path styles, statistics display, icon actions, slide and
 * function types, interaction, scrolling, object kinds, vote colors, logo position and navigation.
 * Where members have no explicit value, C# numbers them 0, 1, 2 in declaration order, so inserting
 * or reordering members changes every later integer.
 */
using CustomControls.Core;
using System.Windows;

namespace CustomControls.Common
{
    /// <summary>
    /// 元素在PageBar中的布局方向枚举
    /// </summary>
    public enum enumOrientation
    {
        /// <summary>
        /// 垂直布局
        /// </summary>
        VERTICAL = 0,
        /// <summary>
        /// 水平布局
        /// </summary>
        HORIZONTAL = 1,
        /// <summary>
        /// Unlike the two members above this has no summary; a switch over orientations must treat
        /// value 2 as a third case.
        /// </summary>
        VOTING = 2,
    }
    /// <summary>
    /// 封面动画类型枚举
    /// </summary>
    public enum enumAnimationPath
    {
        FROM_CENTER = 0,
        LEFT_TO_RIGHT = 1,
        RIGHT_TO_LEFT = 2,
        UP_TO_DOWN = 3,
        DOWN_TO_UP = 4,
        TO_CENTER = 5
    }

    /// <summary>
    /// 封面动画速度枚举
    /// </summary>
    public enum enumAnimationSpeed
    {
        /// <summary>
        /// Numeric order does not follow the names' speeds (NORMAL 0, VERY_FAST 1, SLOW 3), so
        /// comparing values does not rank speeds.
        /// </summary>
        NORMAL = 0,
        VERY_FAST = 1,
        FAST = 2,
        SLOW = 3,
        VERY_SLOW = 4
    }

    /// <summary>
    /// 封面对齐方式枚举
    /// </summary>
    public enum enumAlignment
    {
        LEFT = 0,
        CENTER = 1,
        RIGHT = 2
    }
    /// <summary>
    /// 边框类型
    /// </summary>
    public enum enumBorderType
    {
        NONE = 0,
        SOLID = 1        
    }
    /// <summary>
    /// 封面动画方向枚举
    /// </summary>
    public enum enumSlideDirection
    {
        /// <summary>
        /// Same four directions as enumAnimationPath but numbered from 0, so LEFT_TO_RIGHT is 0
        /// here and 1 there; convert by name, not by int cast.
        /// </summary>
        LEFT_TO_RIGHT = 0,
        RIGHT_TO_LEFT = 1,
        UP_TO_DOWN = 2,
        DOWN_TO_UP = 3
    }

    public enum enumRotateStyle
    {
        /// <summary>
        /// VERTICAL is 1 and HORIZONTAL 2 here but 0 and 1 in enumOrientation, so casting between
        /// the two shifts by one.
        /// </summary>
        FREE = 0,
        VERTICAL = 1,
        HORIZONTAL = 2
    }
    public enum enumElementRotateStyle
    {
        LOOP = 0,
        REVERSE = 1,
    }
    /// <summary>
    /// 元素在动画中的路径类型.
    /// </summary>
    public enum enumElementPathStyle
    {
        LINE = 0,
        CURVE = 1
    }
    //STATS专用
    public enum enumVoteResultStyle
    {
        COUNT = 0,
        RATIO = 1
    }
    //STATS专用
    public enum enumStatGraphStyle
    {
        HISTOGRAM = 0,
        ROUND = 1,
        LINE = 2
    }
    //STATS专用
    public enum enumRankOrder
    {
        ASCENDING = 0,
        DESCENDING = 1
    }

    //ico按钮点击后执行操作的枚举
    public enum enumICOAction
    {
        ACTION_POS,
        ACTION_NEXT,
        ACTION_PREV,
    }

    public enum SlideType
    {
        MAIN_IMG,
        THUMB_IMG,
        NAV_IMG,
        TEXT_IMG,
        AUDIO_LIST,
    }

    public enum enumFunctionType
    {
        /// <summary>
        /// Implicit values run 0 to 21, for example VOTING is 13; inserting a member shifts every
        /// member after it.
        /// </summary>
        PANOR,
        VIDEO,
        AUDIO,
        PANIM,
        SLIDE,
        Loc360,
        IMCMP,
        LABEL,
        HYLNK,
        PICTURE,
        STATS,
        MAGICPIC,
        PUZZLE,
        VOTING,
        POPUP,
        QUIZ,
        CLICKPLAY,
        ELF,
        TEXTFRAME,
        PPT,
        SLIDELINE,
        RECORDER,
    }

    public enum enumInteractionStyle
    {
        NONE,
        DISPERSE,
        GATHER,
    }

    public enum enumScrollSpeed
    {
        NORMAL,
        SLOW,
        FAST,
    }

    public enum enumObjectType
    {
        IMAGE,
        PAGE,
        INTERACT,
    }
    public enum enumVoteColor
    {
        /// <summary>
        /// Twelve members, implicitly valued 0 to 11 in this order.
        /// </summary>
        _248_128_0,
        _204_255_0,
        _156_0_255,
        _51_204_0,
        _153_204_51,
        _153_255_255,
        _251_210_6,
        _0_168_255,
        _255_255_0,
        _0_84_210,
        _255_0_255,
        _255_0_0
    }

    public enum LogoPos
    {
        CENTER = 0,
        LEFT_UPPER = 1,
        LEFT_DOWN = 2,
        RIGHT_UPPER = 3,
        RIGHT_DOWN = 4
    }

    public enum NavigationType
    {
        NAV_TO_PREV = 0,
        NAV_TO_NEXT = 1
    }
}
