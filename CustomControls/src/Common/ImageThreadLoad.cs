/*
 * Reads an image file into memory on a background thread and later serves it as a full-size or
 * thumbnail BitmapImage. LoadImage checks the file, records Length and starts the worker. runLoad
 * copies the file in chunks into the shared MemoryStream, posting sendProgress after each chunk
 * and sendComplete at the end to the WPF dispatcher at ApplicationIdle priority. Status moves from
 * Ready to Progress to Complete, and both image getters return null until it is Complete with a
 * stream present. Destroy aborts the worker, drops the stream and detaches every handler.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Drawing.Imaging;
using System.Drawing;


namespace CustomControls.Common
{
    /// <summary>
    /// Ready until LoadImage starts the thread, Progress while it reads, Complete when it is done
    /// (also when the file was missing).
    /// </summary>
    public enum ImageLoadStatus
    {
        Ready,
        Progress,
        Complete
    }

    /// <summary>
    /// Raised on the dispatcher thread when loading ends, whether or not it succeeded; ErrorMessage
    /// and a null Image show a failure.
    /// </summary>
    public delegate void LoadComplete(ImageThreadLoad sender);

    /// <summary>bytesLoaded of length bytes are read so far.</summary>
    public delegate void LoadProgress(ImageThreadLoad sender, long bytesLoaded, long length);

    public class ImageThreadLoad : DependencyObject
    {
        /// <summary>
        /// DependencyObject values may only be set on the thread that owns the object, which is why
        /// the worker posts to the dispatcher instead of setting ByteLoaded or Status itself.
        /// </summary>
        public static DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(ImageLoadStatus), typeof(ImageThreadLoad), new PropertyMetadata(ImageLoadStatus.Ready));
        public static DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(Int64), typeof(ImageThreadLoad), new PropertyMetadata(0L));
        public static DependencyProperty ByteLoadedProperty = DependencyProperty.Register("ByteLoaded", typeof(Int64), typeof(ImageThreadLoad), new PropertyMetadata(0L));

        public ImageLoadStatus Status
        {
            get { return (ImageLoadStatus)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }
        public Int64 Length
        {
            get { return (Int64)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }
        public Int64 ByteLoaded
        {
            get { return (Int64)GetValue(ByteLoadedProperty); }
            set { SetValue(ByteLoadedProperty, value); }
        }

        public String ErrorMessage;
        public String ImagePath;

        /// <summary>
        /// Bounding box for ThumbnailImage: the longer side is fitted to it and the other side is
        /// scaled in proportion.
        /// </summary>
        public System.Windows.Size MaxSize = new System.Windows.Size(100, 100);

        private LoadComplete LoadComplete;
        private LoadProgress LoadProgress;


        /// <summary>
        /// Filled by the worker and then read by both image getters, which lock on it and rewind it
        /// before each read.
        /// </summary>
        private MemoryStream ms;
        /// <summary>
        /// Created once in the constructor, and a Thread can be started only once, so one instance
        /// performs at most one read.
        /// </summary>
        private Thread thread;


        public event LoadComplete Complete
        {
            add { LoadComplete += value; }
            remove { LoadComplete -= value; }
        }
        public event LoadProgress Progress
        {
            add { LoadProgress += value; }
            remove { LoadProgress -= value; }
        }

        public ImageThreadLoad()
        {
            thread = new Thread(runLoad);
            Status = ImageLoadStatus.Ready;
        }

        //得到Bitmap
        public BitmapImage Image
        {
            get
            {
                // Null while loading, after Destroy, and when a failed load left no stream.
                if (ms == null || Status != ImageLoadStatus.Complete) return null;

                BitmapImage bi = null;
                lock (ms)
                {
                    bi = new BitmapImage();
                    ms.Seek(0L, SeekOrigin.Begin);
                    bi.BeginInit();
                    bi.StreamSource = ms;
                    bi.EndInit();
                }
                return bi;
            }
        }


        //得到Bitmap(缩放后)
        public BitmapImage ThumbnailImage
        {
            get
            {
                if (ms == null || Status != ImageLoadStatus.Complete) return null;

                BitmapImage bi = null;
                lock (ms)
                {
                    ms.Seek(0L, SeekOrigin.Begin);

                    System.Drawing.Image original = System.Drawing.Image.FromStream(ms);

                    int newHeight = 0;
                    int newWidth = 0;

                    // Example with the default 100 by 100: a 400 by 200 image gives width 100 and
                    // height 200 * 100 / 400 = 50, while a 200 by 400 image gives height 100 and
                    // width 50. Square images take this branch, and integer division truncates.
                    if (original.Height <= original.Width)
                    {
                        newWidth = (Int32)MaxSize.Width;
                        newHeight = original.Height * (Int32)MaxSize.Width / original.Width;
                    }
                    else
                    {
                        newHeight = (Int32)MaxSize.Height;
                        newWidth = original.Width * (Int32)MaxSize.Height / original.Height;
                    }

                    System.Drawing.Image thumbnail = original.GetThumbnailImage(newWidth, newHeight, null, new System.IntPtr());

                    bi = new BitmapImage();
                    MemoryStream thumbnailStream = new MemoryStream();
                    // Re-encoding as PNG into a separate stream lets both System.Drawing images be
                    // disposed before the BitmapImage reads its data.
                    thumbnail.Save(thumbnailStream, ImageFormat.Png);
                    thumbnailStream.Seek(0L, SeekOrigin.Begin);
                    thumbnail.Dispose();
                    original.Dispose();

                    bi.BeginInit();
                    bi.StreamSource = thumbnailStream;
                    bi.EndInit();
                }


                return bi;
            }
        }

        public void Destroy()
        {
            if (thread != null && thread.IsAlive) thread.Abort();
            if (ms != null) {
                ms.Close();
                ms = null;
            }

            if (LoadComplete != null)
            {
                Delegate[] ds = LoadComplete.GetInvocationList();
                // GetInvocationList returns an array copy, so removing handlers while looping over
                // it is allowed.
                foreach (Delegate d in ds) Complete -= (LoadComplete)d;
            }

            if (LoadProgress != null)
            {
                Delegate[] ds = LoadProgress.GetInvocationList();
                foreach (Delegate d in ds) Progress -= (LoadProgress)d;
            }
        }

        /// <summary>
        /// Sets dependency properties, so it must run on the thread that owns this object. For an
        /// existing file it starts the read when Ready and only posts Complete again when already
        /// Complete. During Progress nothing more happens after ImagePath and Length are updated.
        /// </summary>
        public void LoadImage(String path)
        {
            ImagePath = path;
            FileInfo file = new FileInfo(path);
            if (file.Exists)
            {
                Length = file.Length;

                if (Status == ImageLoadStatus.Ready)
                {
                    Status = ImageLoadStatus.Progress;
                    thread.Start();
                }
                else if (Status == ImageLoadStatus.Complete)
                {
                    // BeginInvoke returns at once, so a handler subscribed right after this call
                    // on the same thread still receives Complete.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new ThreadStart(() =>
                    {
                        sendComplete();
                    }));
                }
            }
            else
            {
                ErrorMessage = "文件不存在！";
                // sendComplete still sets Complete, so listeners tell a missing file apart by
                // ErrorMessage.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new ThreadStart(() =>
                {
                    sendComplete();
                }));
            }
        }


        private void sendComplete()
        {
            Status = ImageLoadStatus.Complete;
            if (LoadComplete != null) LoadComplete(this);
        }

        private void runLoad()
        {
            ms = new MemoryStream();

            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(ImagePath, FileMode.Open, FileAccess.Read);

                // Chunks are 60 KB (61,440 bytes) with a 10 ms pause after each, so a 614,400-byte
                // file takes ten reads, at least 100 ms and ten progress posts.
                byte[] buffer = new byte[1024 * 60];
                long size = 0;
                int len = 0;

                while ((len = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    size += len;
                    ms.Write(buffer, 0, len);

                    Thread.Sleep(10);
                    try
                    {
                        // The lambda captures the variable size, not its current value, so a post
                        // handled after later chunks reports the newer total.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new ThreadStart(() =>
                        {
                            sendProgress(size);
                        }));
                    }
                    catch (Exception ex)
                    { }
                }
            }
            catch (IOException ex)
            {
                // A read error ends like a missing file: Complete with ErrorMessage and no stream.
                ErrorMessage = ex.Message;
                ms = null;
            }
            finally
            {
                if (fileStream != null) fileStream.Close();
            }

            try
            {
                // Posted after success and after an IOException alike, so a started read ends in
                // Complete.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new ThreadStart(() =>
                {
                    sendComplete();
                }));
            }
            catch (Exception ex)
            { }
        }

        private void sendProgress(long size)
        {
            ByteLoaded = size;
            if (LoadProgress != null) LoadProgress(this, ByteLoaded, Length);
        }
    }
}
