/*
 * Static image helpers that read pixel dimensions, test whether a path decodes as an image, and
 * write a solid white PNG of a given size. The first two load the file through WPF's BitmapImage
 * and turn any exception into a failure result instead of throwing.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CustomControls.Core
{
    public static class GetImageMsg
    {
        /// <summary>
        /// Returns 0 with the pixel size on success; on any failure it returns -1 and sets both
        /// outputs to 0.
        /// </summary>
        public static int GetImageWidthHeight(string filein, out int imagewidth, out int imageheight)
        {
            try
            {
                // new Uri rejects relative paths, so filein must be absolute or the call fails.
                BitmapImage image = new BitmapImage(new Uri(filein));
                imagewidth = image.PixelWidth;
                imageheight = image.PixelHeight;
            }
            catch (Exception)
            {
                imagewidth = 0;
                imageheight = 0;
                return -1;
            }
            return 0;
        }

        public static bool IsImageFile(string filein)
        {
            try
            {
                BitmapImage image = new BitmapImage(new Uri(filein));

            }
            catch (Exception)
            {
                return false;
            }

            return true;

        }
        public static void CreateWhiteImg(string filepath, int width, int height)
        {
            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext dc = drawingVisual.RenderOpen();
            SolidColorBrush solidBrush = new SolidColorBrush();
            solidBrush.Color = Color.FromArgb(255, 255, 255, 255);
            dc.DrawRectangle(solidBrush, null, new Rect(0, 0, width, height));
            dc.Close();

            RenderTargetBitmap bmp = new RenderTargetBitmap(width, height, 0, 0, PixelFormats.Pbgra32);
            bmp.Render(drawingVisual);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            // FileMode.Create overwrites any existing file at filepath.
            FileStream stream = new FileStream(filepath, FileMode.Create, System.IO.FileAccess.ReadWrite);
            encoder.Save(stream);
            stream.Close();
        }


    }
}
