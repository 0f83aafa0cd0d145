using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace CustomControls.Core
{
    /// <summary>
    /// 可播放 GIF 动画的图片控件。A plain Image until AnimatedImageControl is called; setting
    /// Source from outside afterwards ends the animation.
    /// </summary>
    public class GIFImageControl : Image
    {
        private readonly DispatcherTimer timer = new DispatcherTimer();
        private List<BitmapSource> frames = new List<BitmapSource>();
        private List<TimeSpan> delays = new List<TimeSpan>();
        private int current;

        public GIFImageControl()
        {
            timer.Tick += OnTick;
            Loaded += (s, e) => { if (frames.Count > 1) timer.Start(); };
            Unloaded += (s, e) => timer.Stop();
        }

        /// <summary>
        /// Shows the GIF file at path and plays its frames in a loop. The file is read at once
        /// and not kept open. A file that is not a GIF throws.
        /// </summary>
        public void AnimatedImageControl(string path)
        {
            timer.Stop();
            GifBitmapDecoder decoder = new GifBitmapDecoder(new Uri(path, UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            ComposeFrames(decoder);
            current = 0;
            Source = frames[0];
            if (frames.Count > 1)
            {
                timer.Interval = delays[0];
                timer.Start();
            }
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (Source != frames[current])
            {
                timer.Stop();
                return;
            }
            current = (current + 1) % frames.Count;
            Source = frames[current];
            timer.Interval = delays[current];
        }

        /// <summary>
        /// A GIF frame may cover only part of the picture and says what becomes of it after it is
        /// shown (its disposal: 2 clears its area, 3 brings back what was before). Each frame is
        /// drawn here onto the frames before it, so every shown frame is a whole picture.
        /// </summary>
        private void ComposeFrames(GifBitmapDecoder decoder)
        {
            frames = new List<BitmapSource>();
            delays = new List<TimeSpan>();
            int width = Query(decoder.Metadata, "/logscrdesc/Width", decoder.Frames[0].PixelWidth);
            int height = Query(decoder.Metadata, "/logscrdesc/Height", decoder.Frames[0].PixelHeight);
            Rect whole = new Rect(0, 0, width, height);
            BitmapSource background = null;
            foreach (BitmapFrame frame in decoder.Frames)
            {
                BitmapMetadata metadata = frame.Metadata as BitmapMetadata;
                Rect area = new Rect(Query(metadata, "/imgdesc/Left", 0), Query(metadata, "/imgdesc/Top", 0), frame.PixelWidth, frame.PixelHeight);
                BitmapSource shown = Render(width, height, dc =>
                {
                    if (background != null) dc.DrawImage(background, whole);
                    dc.DrawImage(frame, area);
                });
                frames.Add(shown);
                // The delay is in hundredths of a second; 0 or 1 is shown as 0.1 s, as browsers do.
                int delay = Query(metadata, "/grctlext/Delay", 10);
                delays.Add(TimeSpan.FromMilliseconds((delay <= 1 ? 10 : delay) * 10));

                int disposal = Query(metadata, "/grctlext/Disposal", 0);
                if (disposal == 2)
                {
                    BitmapSource before = shown;
                    background = Render(width, height, dc =>
                    {
                        dc.PushClip(new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(whole), new RectangleGeometry(area)));
                        dc.DrawImage(before, whole);
                        dc.Pop();
                    });
                }
                else if (disposal != 3)
                {
                    background = shown;
                }
            }
        }

        private static BitmapSource Render(int width, int height, Action<DrawingContext> draw)
        {
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                draw(dc);
            }
            RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }

        private static int Query(BitmapMetadata metadata, string query, int fallback)
        {
            if (metadata == null || !metadata.ContainsQuery(query))
            {
                return fallback;
            }
            return Convert.ToInt32(metadata.GetQuery(query));
        }
    }
}
