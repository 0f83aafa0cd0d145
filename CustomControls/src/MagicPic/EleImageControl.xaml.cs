/*
 * Animates one image element over a canvas. InitControl gives it a random opacity, scale, start
 * delay and spin, measures the scaled image, and loads a random path from AnimationPath into the X
 * and Y children of the path storyboard. PathAniStoryBoard_Completed draws a fresh path and
 * restarts at once, so the motion repeats. Gathering and dispersing stop the path storyboard and
 * run a short straight move from the current translate offset, and
 * ResetAnimationPathAfterGathering goes back to random paths. These methods share the public
 * flags, VM, eleImageCanvas and eleActualSize, so InitControl must run before any of them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using CustomControls.Common;
using CustomControls.Core;

namespace CustomControls.MagicPic
{
    public partial class EleImageControl : UserControl
    {
        /// <summary>
        /// Set by the owner. _isCollecting sends the next path to GatheringPoint, and
        /// _isCollectingFinished starts it at the given startPt. The Completed handler clears
        /// _isCollectingFinished and _isDispersing.
        /// </summary>
        public bool _isCollecting = false;
        public bool _isDispersing = false;
        public bool _isCollectingFinished = false;
        public EleImageControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Being static, one generator serves every instance, so controls created at the same
        /// moment still draw different values.
        /// </summary>
        private static Random randObj = new Random();
        public Point GatheringPoint { get; set; }
        /// <summary>
        /// Set by InitControl; its Model's Animation_Speed sets the start delay and every path
        /// duration.
        /// </summary>
        public MagicPicViewModel VM { get; set; }
        /// <summary>
        /// Set by InitControl. Later paths are sized from its RenderSize, while the first path uses
        /// the Bound_Box of its DataContext.
        /// </summary>
        public Canvas eleImageCanvas { get; set; }
        /// <summary>
        /// The image size times the random scale, filled by InitControl. AnimationPath uses it to
        /// put end points one element width or height past an edge, and to centre the element on
        /// points taken from the circle.
        /// </summary>
        Size eleActualSize = new Size();
        public void OnLoaded(object sender, RoutedEventArgs e)
        {

        }

        #region Control Initialize


        /// <summary>
        /// Ends both the rotation and the path motion. The other methods here only stop and restart
        /// the path storyboard and never touch the rotation.
        /// </summary>
        public void StopStoryboards()
        {
            Storyboard rotateStoryBoard = (Storyboard)this.Resources["rotateStoryBoard"];
            Storyboard pathAniStoryBoard = (Storyboard)this.Resources["pathAniStoryBoard"];
            rotateStoryBoard.Remove();
            pathAniStoryBoard.Remove();
        }
        /// <summary>
        /// Returns 0 once the element is set up and -1 when the image size can't be read. On -1 the
        /// out size is 0 by 0, and neither storyboard is changed. The parameter eleActualSize hides
        /// the field of the same name, which is why the field is written through this.
        /// </summary>
        public int InitControl(MagicPicViewModel vm, Canvas canvas,out Size eleActualSize)
        {
      
            VM = vm;
            eleImageCanvas = canvas;
            //opacity random.
            double dRandom = randObj.NextDouble();
            // Opacity falls in [0.5, 1), and the rotation timing below is derived from it.
            this.Opacity = 0.5 + 0.5 * dRandom;

            //scale random.
            double dScale = randObj.NextDouble();
            // Maps the [0, 1) draw onto [ScaleLowValue, ScaleUpValue). For example, bounds 0.5 and
            // 1.5 with a draw of 0.3 give 0.8.
            dScale = VM.ScaleLowValue + dScale * (VM.ScaleUpValue - VM.ScaleLowValue);
            renderScaleTransform.ScaleX = dScale;
            renderScaleTransform.ScaleY = dScale;
            //get actual size.
            int nWidth = 0;
            int nHeight = 0;
            // The two strings are joined as they are, with no separator added, and a -1 result
            // ends setup here.
            if ((-1 )== GetImageMsg.GetImageWidthHeight(VM.JournalDataPath + VM.Model.Element_Loc, out nWidth, out nHeight))
            {
                eleActualSize = new Size(0,0);
                return -1;
            }
            
            // Example: a 200x100 image at scale 0.8 gives 160x80.
            this.eleActualSize = new Size();
            this.eleActualSize.Width = nWidth * dScale;
            this.eleActualSize.Height = nHeight * dScale;
            eleActualSize = this.eleActualSize;

            //animation path.
            Storyboard pathAniStoryBoard = (Storyboard)this.Resources["pathAniStoryBoard"];
            // The canvas DataContext must be a MagicPicViewModel; otherwise the as cast yields
            // null and the property read throws.
            Size size = new Size((eleImageCanvas.DataContext as MagicPicViewModel).Bound_Box.Width, (eleImageCanvas.DataContext as MagicPicViewModel).Bound_Box.Height);
            // The (0, 0) start point only matters if _isCollectingFinished is already set.
            PathGeometry path = AnimationPath(size, this.eleActualSize, VM.Animation_Path, VM.AniPathType, new Point(0, 0));

            // AniDuration draws a new random value on every read. It is read once so both axes get
            // the same span; two reads would give X and Y different lengths and warp the path.
            TimeSpan ts = this.AniDuration;
            // The storyboard must hold two DoubleAnimationUsingPath children, X first and Y
            // second, or the casts throw. Both follow the same geometry, and each takes one
            // coordinate from it.
            DoubleAnimationUsingPath daX = (DoubleAnimationUsingPath)pathAniStoryBoard.Children[0];
            daX.PathGeometry = path;
            daX.Source = PathAnimationSource.X;
            daX.Duration = ts;

            DoubleAnimationUsingPath daY = (DoubleAnimationUsingPath)pathAniStoryBoard.Children[1];
            daY.PathGeometry = path;
            daY.Source = PathAnimationSource.Y;
            daY.Duration = ts;

            double dRandomDelay = randObj.NextDouble();
            // The start delay is a random share of a bound set by speed: 1 s, 2 s, 4 s or 6 s, and
            // 8 s for any other speed. Example: NORMAL with a draw of 0.25 gives 1000 ms.
            int nDelayMs = 0;
            if (VM.Model.Animation_Speed == enumAnimationSpeed.VERY_FAST)
            {
                nDelayMs = (int)(dRandomDelay * 1000);
            }
            else if (VM.Model.Animation_Speed == enumAnimationSpeed.FAST)
            {
                nDelayMs = (int)(dRandomDelay * 2000);
            }
            else if (VM.Model.Animation_Speed == enumAnimationSpeed.NORMAL)
            {
                nDelayMs = (int)(dRandomDelay * 4000);
            }
            else if (VM.Model.Animation_Speed == enumAnimationSpeed.SLOW)
            {
                nDelayMs = (int)(dRandomDelay * 6000);
            }
            else
            {
                nDelayMs = (int)(dRandomDelay * 8000);
            }
            // The five-argument constructor takes the milliseconds whole, so 7999 ms becomes 7.999
            // s. Only the first run waits, because PathAniStoryBoard_Completed sets BeginTime back
            // to zero.
            pathAniStoryBoard.BeginTime = new TimeSpan(0, 0, 0, 0, nDelayMs);

            //animation self rotation.
            Storyboard rotateStoryBd = (Storyboard)this.Resources["rotateStoryBoard"];
            DoubleAnimation da = (DoubleAnimation)rotateStoryBd.Children[0];
            // With opacity in [0.5, 1), nRotateMs lies in [0, 1000], and the span is 1 s plus that
            // many ms, so fainter elements turn more slowly. Example: opacity 0.75 gives 500 ms
            // and a 1.5 s turn, while 0.5 gives 1000, written as 2 s and 0 ms.
            int nRotateMs = (int)((1 - this.Opacity) * 2000);
            da.Duration = new TimeSpan(0, 0, 0, 1 + nRotateMs / 1000, nRotateMs % 1000);
            // The turn spans Element_Rotate_Range, back and forth unless the style is LOOP.
            da.From = VM.RotateFromValue;
            da.To = VM.RotateToValue;
            da.AutoReverse = VM.AutoReverse;

            return 0;

        }
        /// <summary>
        /// Builds a random path across a canvas of the given size. LINE gives one straight segment;
        /// any other style gives a cubic Bezier. With _isCollectingFinished set, every direction
        /// except TO_CENTER starts at startPt. With _isCollecting set, the path ends at
        /// GatheringPoint.
        /// </summary>
        public PathGeometry AnimationPath(Size size,Size eleSize, enumAnimationPath path, enumElementPathStyle type, Point startPt)
        {
            // Drawn once and shared by both ends of the four edge-to-edge directions. Vertical
            // moves therefore start and end at one x, and horizontal moves at one y.
            double dRandom = randObj.NextDouble();
            PathGeometry pathGeometry = new PathGeometry();
            // The directions below are separate ifs, and a path value that matches none of them
            // leaves this branch's geometry with no figure.
            if (type == enumElementPathStyle.LINE)
            {
                PathFigure pathFigure = new PathFigure();
                if (path == enumAnimationPath.FROM_CENTER)
                {
                    // The start lies in a 50x50 square around the canvas centre: x in [W/2 - 25,
                    // W/2 + 25), and likewise for y.
                    pathFigure.StartPoint = new Point(size.Width / 2 - 25 + 50 * randObj.NextDouble(), size.Height / 2 - 25 + 50 * randObj.NextDouble());
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }
                    // dRadiusSquare is the squared half-diagonal r², so the end lies on a circle
                    // through the canvas corners. dEndX2 falls in [-r, r), which keeps dSquare
                    // non-negative for Math.Sqrt. Example: 800x600 gives r = 500; dEndX2 = 200
                    // gives dSquare = 210000 and dEndY = 300 ± 458.3.
                    double dRadiusSquare = (size.Width / 2) * (size.Width / 2) + (size.Height / 2) * (size.Height / 2);
                    double dEndX1 = Math.Sqrt(dRadiusSquare) * 2 * randObj.NextDouble();
                    double dEndX2 = dEndX1 - Math.Sqrt(dRadiusSquare);
                    double dSquare = (dRadiusSquare) - dEndX2 * dEndX2;
                    double dEndY;
                    // The coin flip picks the lower or the upper half of the circle.
                    if (randObj.NextDouble() > 0.5)
                    {
                        dEndY = (size.Height / 2) + Math.Sqrt(dSquare);
                    }
                    else
                    {
                        dEndY = (size.Height / 2) - Math.Sqrt(dSquare);
                    }
                    // Subtracting half the element size centres the element on the circle point.
                    // Example: on 800x600 with a 100x50 element, dEndX2 = 200 and dEndY = 758.3
                    // give (550, 733.3).
                    Point pt = new Point(dEndX2 + size.Width / 2 - eleSize.Width / 2, dEndY - eleSize.Height / 2);
                    if (_isCollecting)
                    {
                        pt = GatheringPoint;
                    }
                    pathFigure.Segments.Add(new LineSegment(pt, true));

                    pathGeometry.Figures.Add(pathFigure);
                }
                // The reverse of FROM_CENTER: it starts on the circle through the canvas corners
                // and ends inside the central 50x50 square.
                if (path == enumAnimationPath.TO_CENTER)
                {
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }

                    double dRadiusSquare = (size.Width / 2) * (size.Width / 2) + (size.Height / 2) * (size.Height / 2);
                    double dEndX1 = Math.Sqrt(dRadiusSquare) * 2 * randObj.NextDouble();
                    double dEndX2 = dEndX1 - Math.Sqrt(dRadiusSquare);
                    double dSquare = (dRadiusSquare) - dEndX2 * dEndX2;
                    double dEndY;
                    if (randObj.NextDouble() > 0.5)
                    {
                        dEndY = (size.Height / 2) + Math.Sqrt(dSquare);
                    }
                    else
                    {
                        dEndY = (size.Height / 2) - Math.Sqrt(dSquare);
                    }
                    pathFigure.StartPoint = new Point(dEndX2 + size.Width / 2 - eleSize.Width / 2, dEndY - eleSize.Height / 2);
                    Point pt = new Point(size.Width / 2 - 25 + 50 * randObj.NextDouble(), size.Height / 2 - 25 + 50 * randObj.NextDouble());
                    if (_isCollecting)
                    {
                        pt = GatheringPoint;
                    }
                    pathFigure.Segments.Add(new LineSegment(pt, true));

                    pathGeometry.Figures.Add(pathFigure);
                }
                if (path == enumAnimationPath.DOWN_TO_UP)
                {
                    // Example: width 800 and dRandom 0.25 give a start at (200, H) and an end at
                    // (200, minus the element height), one element height above the top edge.
                    pathFigure.StartPoint = new Point(size.Width * dRandom, size.Height);
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }
                    Point pt = new Point(size.Width * dRandom, -eleSize.Height);
                    if (_isCollecting)
                    {
                        pt = GatheringPoint;
                    }
                    pathFigure.Segments.Add(new LineSegment(pt, true));
                    pathGeometry.Figures.Add(pathFigure);
                }
                if (path == enumAnimationPath.UP_TO_DOWN)
                {
                    // Runs from y = 0 to y = H at a fixed x. The curve form below ends 100 below
                    // the bottom edge instead.
                    pathFigure.StartPoint = new Point(size.Width * dRandom, 0);
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }
                    Point pt = new Point(size.Width * dRandom, size.Height);
                    if (_isCollecting)
                    {
                        pt = GatheringPoint;
                    }
                    pathFigure.Segments.Add(new LineSegment(pt, true));
                    pathGeometry.Figures.Add(pathFigure);
                }
                if (path == enumAnimationPath.LEFT_TO_RIGHT)
                {
                    // Runs from x = 0 to x = W at a fixed height of H times dRandom. The curve
                    // form below ends 100 past the right edge instead.
                    pathFigure.StartPoint = new Point(0, size.Height * dRandom);
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }
                    Point pt = new Point(size.Width, size.Height * dRandom);
                    if (_isCollecting)
                    {
                        pt = GatheringPoint;
                    }
                    pathFigure.Segments.Add(new LineSegment(pt, true));
                    pathGeometry.Figures.Add(pathFigure);
                }
                if (path == enumAnimationPath.RIGHT_TO_LEFT)
                {
                    pathFigure.StartPoint = new Point(size.Width, size.Height * dRandom);
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }
                    // Ends one element width left of the left edge, the same end the curve form
                    // uses.
                    Point pt = new Point(-eleSize.Width, size.Height * dRandom);
                    if (_isCollecting)
                    {
                        pt = GatheringPoint;
                    }
                    pathFigure.Segments.Add(new LineSegment(pt, true));

                    pathGeometry.Figures.Add(pathFigure);
                }
            }
            else
            {
                PathFigure pathFigure = new PathFigure();
                PointCollection ptList = new PointCollection();

                // After truncation toward zero the offset lies in (-300, 300]. The two control
                // points take it with opposite signs, so the curve bows one way and then the other
                // in an S shape.
                int nSideOffset = (int)(300 - 600 * randObj.NextDouble());
                if (path == enumAnimationPath.FROM_CENTER)
                {
                    pathFigure.StartPoint = new Point(size.Width / 2 - 25 + 50 * randObj.NextDouble(), size.Height / 2 - 25 + 50 * randObj.NextDouble());
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }
                    double dRadiusSquare = (size.Width / 2) * (size.Width / 2) + (size.Height / 2) * (size.Height / 2);
                    double dEndX1 = Math.Sqrt(dRadiusSquare) * 2 * randObj.NextDouble();
                    double dEndX2 = dEndX1 - Math.Sqrt(dRadiusSquare);
                    double dSquare = (dRadiusSquare) - dEndX2 * dEndX2;
                    double dEndY;
                    if (randObj.NextDouble() > 0.5)
                    {
                        dEndY = (size.Height / 2) + Math.Sqrt(dSquare);
                    }
                    else
                    {
                        dEndY = (size.Height / 2) - Math.Sqrt(dSquare);
                    }
                    if (_isCollecting)
                    {
                        ptList.Add(this.GatheringPoint);
                    }
                    else
                    {
                        // The three points form one cubic Bezier: two control points, then the end
                        // point, which matches the end of the straight FROM_CENTER path.
                        ptList.Add(new Point(dEndX2 / 3 + size.Width / 2 + nSideOffset, (dEndY + size.Height) / 3));
                        ptList.Add(new Point(dEndX2 * 2 / 3 + size.Width / 2 - nSideOffset, (dEndY * 2 + size.Height / 2) / 3));
                        ptList.Add(new Point(dEndX2 + size.Width / 2 - eleSize.Width / 2, dEndY - eleSize.Height / 2));
                    }

                }
                if (path == enumAnimationPath.TO_CENTER)
                {
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }

                    double dRadiusSquare = (size.Width / 2) * (size.Width / 2) + (size.Height / 2) * (size.Height / 2);
                    double dEndX1 = Math.Sqrt(dRadiusSquare) * 2 * randObj.NextDouble();
                    double dEndX2 = dEndX1 - Math.Sqrt(dRadiusSquare);
                    double dSquare = (dRadiusSquare) - dEndX2 * dEndX2;
                    double dEndY;
                    if (randObj.NextDouble() > 0.5)
                    {
                        dEndY = (size.Height / 2) + Math.Sqrt(dSquare);
                    }
                    else
                    {
                        dEndY = (size.Height / 2) - Math.Sqrt(dSquare);
                    }
                    pathFigure.StartPoint = new Point(dEndX2 + size.Width / 2 - eleSize.Width / 2, dEndY - eleSize.Height / 2);
                    if (_isCollecting)
                    {
                        ptList.Add(this.GatheringPoint);
                    }
                    else
                    {
                        // FROM_CENTER's control points in reverse order, with the end inside the
                        // central 50x50 square.
                        ptList.Add(new Point(dEndX2 * 2 / 3 + size.Width / 2 - nSideOffset, (dEndY * 2 + size.Height / 2) / 3));
                        ptList.Add(new Point(dEndX2 / 3 + size.Width / 2 + nSideOffset, (dEndY + size.Height) / 3));
                        ptList.Add(new Point(size.Width / 2 - 25 + 50 * randObj.NextDouble(), size.Height / 2 - 25 + 50 * randObj.NextDouble()));
                    }

                }
                if (path == enumAnimationPath.DOWN_TO_UP)
                {
                    pathFigure.StartPoint = new Point(size.Width * dRandom, size.Height);
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }
                    if (_isCollecting)
                    {
                        ptList.Add(this.GatheringPoint);
                    }
                    else
                    {
                        // Example: 800x600, dRandom 0.5 and offset 100 give a start of (400, 600),
                        // controls at (500, 400) and (300, 200), and an end at (400, minus the
                        // element height).
                        ptList.Add(new Point(size.Width * dRandom + nSideOffset, size.Height * 2 / 3));
                        ptList.Add(new Point(size.Width * dRandom - nSideOffset, size.Height / 3));
                        ptList.Add(new Point(size.Width * dRandom, -eleSize.Height));
                    }
                }
                if (path == enumAnimationPath.UP_TO_DOWN)
                {
                    pathFigure.StartPoint = new Point(size.Width * dRandom, 0);
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }
                    if (_isCollecting)
                    {
                        ptList.Add(this.GatheringPoint);
                    }
                    else
                    {
                        ptList.Add(new Point(size.Width * dRandom + nSideOffset, size.Height / 3));
                        ptList.Add(new Point(size.Width * dRandom - nSideOffset, size.Height * 2 / 3));
                        // Ends 100 below the bottom edge, where the straight form stops at y = H.
                        ptList.Add(new Point(size.Width * dRandom, size.Height + 100));
                    }
                }
                if (path == enumAnimationPath.LEFT_TO_RIGHT)
                {
                    pathFigure.StartPoint = new Point(0, size.Height * dRandom);
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }
                    if (_isCollecting)
                    {
                        ptList.Add(this.GatheringPoint);
                    }
                    else
                    {
                        ptList.Add(new Point(size.Width / 3, size.Height * dRandom + nSideOffset));
                        ptList.Add(new Point(size.Width * 2 / 3, size.Height * dRandom - nSideOffset));
                        // Ends 100 past the right edge, where the straight form stops at x = W.
                        ptList.Add(new Point(size.Width + 100, size.Height * dRandom));
                    }

                }
                if (path == enumAnimationPath.RIGHT_TO_LEFT)
                {
                    pathFigure.StartPoint = new Point(size.Width, size.Height * dRandom);
                    if (_isCollectingFinished)
                    {
                        pathFigure.StartPoint = startPt;
                    }
                    if (_isCollecting)
                    {
                        ptList.Add(this.GatheringPoint);
                    }
                    else
                    {
                        ptList.Add(new Point(size.Width * 2 / 3, size.Height * dRandom + nSideOffset));
                        ptList.Add(new Point(size.Width / 3, size.Height * dRandom - nSideOffset));
                        ptList.Add(new Point(-eleSize.Width, size.Height * dRandom));
                    }
                }
                // While gathering, ptList holds only GatheringPoint, so the path is a single
                // straight segment to it. Each cubic section of a PolyBezierSegment takes three
                // points.
                if (_isCollecting)
                {
                    pathFigure.Segments.Add(new LineSegment(ptList[0], true));
                    pathGeometry.Figures.Add(pathFigure);
                }
                else
                {
                    // The result is one figure holding one three-point Bezier, set as fresh
                    // Segments and Figures collections.
                    PolyBezierSegment pbs = new PolyBezierSegment();
                    pbs.Points = ptList;
                    PathSegmentCollection psc = new PathSegmentCollection();
                    psc.Add(pbs);
                    pathFigure.Segments = psc;
                    PathFigureCollection pfc = new PathFigureCollection();
                    pfc.Add(pathFigure);
                    pathGeometry.Figures = pfc;
                }

            }

            return pathGeometry;
        }

        #endregion

        #region For Animation Ending

        /// <summary>
        /// Each read draws a new length: a base of 4 s for NORMAL or any speed not listed, or 0, 2,
        /// 6 or 8 s for VERY_FAST, FAST, SLOW and VERY_SLOW, plus up to 3 s. Example: FAST with a
        /// draw of 0.5 gives 3.5 s. A VERY_FAST draw near zero gives a span near zero.
        /// </summary>
        public TimeSpan AniDuration
        {
            get
            {
                double dRandom = randObj.NextDouble();
                int nExtraMs = (int)(dRandom * 3000);
                TimeSpan ts = new TimeSpan(0, 0, 0, 4, nExtraMs);
                if (VM.Model.Animation_Speed == enumAnimationSpeed.VERY_FAST)
                {
                    ts = new TimeSpan(0, 0, 0, 0, nExtraMs);
                }
                if (VM.Model.Animation_Speed == enumAnimationSpeed.FAST)
                {
                    ts = new TimeSpan(0, 0, 0, 2, nExtraMs);
                }
                if (VM.Model.Animation_Speed == enumAnimationSpeed.SLOW)
                {
                    ts = new TimeSpan(0, 0, 0, 6, nExtraMs);
                }
                if (VM.Model.Animation_Speed == enumAnimationSpeed.VERY_SLOW)
                {
                    ts = new TimeSpan(0, 0, 0, 8, nExtraMs);
                }
                return ts;
            }
        }
        /// <summary>
        /// When a run ends, this builds a fresh random path and restarts at once. Clearing the
        /// flags makes the next path start at its own random point. _isCollecting is left
        /// unchanged, so a gathering piece keeps heading to GatheringPoint.
        /// </summary>
        void PathAniStoryBoard_Completed(object sender, EventArgs e)
        {
            _isDispersing = false;
            _isCollectingFinished = false;
            Storyboard pathAniStoryBoard = (Storyboard)this.Resources["pathAniStoryBoard"];
            // Sized from the canvas RenderSize, not the Bound_Box that InitControl uses.
            PathGeometry path = AnimationPath(eleImageCanvas.RenderSize, eleActualSize, VM.Animation_Path, VM.AniPathType, new Point(0, 0));
            // Read once for both axes, as in InitControl.
            TimeSpan ts = this.AniDuration;
            DoubleAnimationUsingPath daX = (DoubleAnimationUsingPath)pathAniStoryBoard.Children[0];
            daX.PathGeometry = path;
            daX.Source = PathAnimationSource.X;
            daX.Duration = ts;

            DoubleAnimationUsingPath daY = (DoubleAnimationUsingPath)pathAniStoryBoard.Children[1];
            daY.PathGeometry = path;
            daY.Source = PathAnimationSource.Y;
            daY.Duration = ts;

            // A zero BeginTime drops the random delay set by InitControl, so each later run
            // follows the last without a pause.
            pathAniStoryBoard.BeginTime=new TimeSpan(0,0,0);

            pathAniStoryBoard.Begin();
        }


        /// <summary>
        /// Straight one-second move to endPt, starting from the translate values read before the
        /// stop, which puts them back to their base values.
        /// </summary>
        public void ChangeAnimationPathForGather(Point endPt)
        {
            Storyboard pathAniStoryBoard = (Storyboard)this.Resources["pathAniStoryBoard"];
            // The cast needs the fourth child of UserControlRenderTransform to be a
            // TranslateTransform, and GetCurrentPosition relies on the same index.
            TranslateTransform translate = (TranslateTransform)UserControlRenderTransform.Children[3];
            Point curPt = new Point(translate.X, translate.Y);
            pathAniStoryBoard.Stop();
            PathGeometry path = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = curPt;
            pathFigure.Segments.Add(new LineSegment(endPt, true));
            path.Figures.Add(pathFigure);

            // Always one second, whatever Animation_Speed is.
            TimeSpan ts = new TimeSpan(0, 0, 1);
            DoubleAnimationUsingPath daX = (DoubleAnimationUsingPath)pathAniStoryBoard.Children[0];
            daX.PathGeometry = path;
            daX.Source = PathAnimationSource.X;
            daX.Duration = ts;

            DoubleAnimationUsingPath daY = (DoubleAnimationUsingPath)pathAniStoryBoard.Children[1];
            daY.PathGeometry = path;
            daY.Source = PathAnimationSource.Y;
            daY.Duration = ts;

            // Begin honours the storyboard's current BeginTime, which holds InitControl's random
            // delay until a completed run sets it to zero.
            pathAniStoryBoard.Begin();
        }
        /// <summary>
        /// Builds a normal random path from startPt. startPt is used only when the caller has set
        /// _isCollectingFinished, and never for TO_CENTER.
        /// </summary>
        public void ResetAnimationPathAfterGathering(Point startPt)
        {
            Storyboard pathAniStoryBoard = (Storyboard)this.Resources["pathAniStoryBoard"];
            // Stopping first ends the gather move. AnimationPath then reads the flags as the
            // caller has left them.
            pathAniStoryBoard.Stop();

            // Sized from RenderSize, like the Completed handler.
            PathGeometry path = AnimationPath(eleImageCanvas.RenderSize, eleActualSize, VM.Animation_Path, VM.AniPathType, startPt);
            TimeSpan ts = this.AniDuration;
            DoubleAnimationUsingPath daX = (DoubleAnimationUsingPath)pathAniStoryBoard.Children[0];
            daX.PathGeometry = path;
            daX.Source = PathAnimationSource.X;
            daX.Duration = ts;

            DoubleAnimationUsingPath daY = (DoubleAnimationUsingPath)pathAniStoryBoard.Children[1];
            daY.PathGeometry = path;
            daY.Source = PathAnimationSource.Y;
            daY.Duration = ts;

            pathAniStoryBoard.Begin();
        }
        #endregion

        private void MouseLBtnUp_UserControl(object sender, MouseButtonEventArgs e)
        {
            // The event is marked handled before the style check, so the release stops bubbling to
            // parent elements under every interaction style.
            e.Handled = true;
            if (VM.Interaction_Style == enumInteractionStyle.DISPERSE)
            {
                ChangeAnimationPathForDisperse();
            }
        }
        public Point GetCurrentPosition()
        {
            Storyboard pathAniStoryBoard = (Storyboard)this.Resources["pathAniStoryBoard"];

            TranslateTransform translate = (TranslateTransform)UserControlRenderTransform.Children[3];
            return new Point(translate.X, translate.Y);
        }
        /// <summary>
        /// A half-second straight move from the current offset to a random point. The flags are not
        /// changed here.
        /// </summary>
        public void ChangeAnimationPathForDisperse()
        {
            Storyboard pathAniStoryBoard = (Storyboard)this.Resources["pathAniStoryBoard"];

            // Read before the stop, which puts the animated values back to their base values.
            TranslateTransform translate = (TranslateTransform)UserControlRenderTransform.Children[3];
            Point curPt = new Point(translate.X, translate.Y);
            pathAniStoryBoard.Stop();

            //get random end point.
            Size size = eleImageCanvas.RenderSize;
            // End x is in [0, W). dSquare is at least (H/2)², so the square root is always defined.
            // End y is plus or minus that root, measured from the top edge rather than the centre.
            // Example: 800x600 with dEndX1 = 600 gives dEndX2 = 200 and an end point of (600,
            // ±458.3).
            double dRadiusSquare = (size.Width / 2) * (size.Width / 2) + (size.Height / 2) * (size.Height / 2);
            double dEndX1 = size.Width * randObj.NextDouble();
            double dEndX2 = dEndX1 - size.Width / 2;
            double dSquare = (dRadiusSquare) - dEndX2 * dEndX2;
            double dEndY = dSquare;
            if (randObj.NextDouble() > 0.5)
            {
                dEndY = Math.Sqrt(dSquare);
            }
            else
            {
                dEndY = -Math.Sqrt(dSquare);
            }
            // The end x is dEndX1, in [0, W), while dEndX2, its offset from the centre line, only
            // feeds the circle math.
            Point endPt = new Point(dEndX1, dEndY);
            PathGeometry path = new PathGeometry();
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = curPt;
            pathFigure.Segments.Add(new LineSegment(endPt, true));
            path.Figures.Add(pathFigure);

            TimeSpan ts = new TimeSpan(0, 0, 0, 0, 500);
            DoubleAnimationUsingPath daX = (DoubleAnimationUsingPath)pathAniStoryBoard.Children[0];
            daX.PathGeometry = path;
            daX.Source = PathAnimationSource.X;
            daX.Duration = ts;

            DoubleAnimationUsingPath daY = (DoubleAnimationUsingPath)pathAniStoryBoard.Children[1];
            daY.PathGeometry = path;
            daY.Source = PathAnimationSource.Y;
            daY.Duration = ts;

            pathAniStoryBoard.Begin();
        }
    }
}
