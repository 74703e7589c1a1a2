/*
 * Pulls still frames out of a video file through a WPFMediaKit MediaDetector. A caller queues
 * thumbnail requests with AddThumb, then calls GetImages. GetImages opens the file once, grabs a
 * frame at each request's millisecond offset and raises EventImageReady for each frame, then
 * raises ProcessingDone. Setting Terminate from outside stops that loop between requests.
 * Separately, LoadMediaDetector keeps a detector in the public field so GetSingleImage and
 * FrameRate can query one file repeatedly, while the static GetResolution and GetFileDuration
 * open, read and dispose their own detector on each call.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Collections.Generic;
using log4net;
using MiraTia.Utils;
using BaseVideoPlugin;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace FileVideoPlugin
{
    public class DShowHelper
    {
        #region Static members
        private static readonly ILog s_log = LogManager.GetLogger(typeof(DShowHelper)); 
        #endregion

        #region Private member variables

        /// <summary>
        /// Requests kept in the order they were added; GetImages walks them without dequeuing, so
        /// the entries are still there after a run.
        /// </summary>
        private Queue<AVIFileThumbQuery> ThumbsQueue_;

        private string FilePath_ = null;

        /// <summary>
        /// GetImages reads this once per queued request, so setting it true stops the run before
        /// the next request; the detector is still disposed and ProcessingDone still raised.
        /// </summary>
        private bool Terminate_ = false;

        private Size VideoResolution;

        #endregion

        #region Events / Delegates

        public event EventImageReadyEventHandler EventImageReady;

        public event EventHandler ProcessingDone;

        #endregion

		#region Constructors
        /// <summary>
        /// Only this constructor creates the thumbnail queue; after the parameterless constructor
        /// the queue is null and GetImages returns at once.
        /// </summary>
        public DShowHelper(string path)
        {
            ThumbsQueue_ = new Queue<AVIFileThumbQuery>();
            FilePath = path;
            VideoResolution = new Size(180, 135);
        } 

        public DShowHelper()
        {
        }
        #endregion

        #region Public methods

        public void AddThumb(AVIFileThumbQuery thumb)
        {
            ThumbsQueue_.Enqueue(thumb);
        }

        #endregion

        #region Public properties

        public string FilePath
        {
            get { return FilePath_; }
            set { FilePath_ = value; }
        }

        public bool Terminate
        {
            get { return Terminate_; }
            set { Terminate_ = value; }
        } 
        #endregion

        #region Helper methods

        public WPFMediaKit.DirectShow.MediaPlayers.MediaDetector MediaDetector;
        /// <summary>
        /// Replaces the field with a detector opened on fileName; GetSingleImage and FrameRate use
        /// it until it is replaced again.
        /// </summary>
        public void LoadMediaDetector(string fileName)
        {
            MediaDetector = new WPFMediaKit.DirectShow.MediaPlayers.MediaDetector();
            MediaDetector.LoadMedia(fileName);

        }

        #region Frame Rate

        public double FrameRate
        {
            get 
            {
                if (MediaDetector != null)
                {
                    return MediaDetector.FrameRate;
                    
                }

                // Fallback of 6 when LoadMediaDetector has not been called.
                return 6;
            }
        }

        #endregion

        #endregion

        #region Public Methods



        /// <summary>
        /// Opens a short-lived detector just to read the video resolution and disposes it before
        /// returning.
        /// </summary>
        public static Size GetResolution(string fileName, double offset)
        {
            Size res = new Size();

            WPFMediaKit.DirectShow.MediaPlayers.MediaDetector MediaDetector = new WPFMediaKit.DirectShow.MediaPlayers.MediaDetector();
            MediaDetector.LoadMedia(fileName);

            res = MediaDetector.VideoResolution;

            MediaDetector.Dispose();
    

            return res;
        }

        /// <summary>
        /// Same open, read and dispose pattern as GetResolution, returning the video stream length.
        /// </summary>
        public static TimeSpan GetFileDuration(string filePath)
        {
            WPFMediaKit.DirectShow.MediaPlayers.MediaDetector mediaDetector = new WPFMediaKit.DirectShow.MediaPlayers.MediaDetector();
            mediaDetector.LoadMedia(filePath);

            TimeSpan videoStreamLength = mediaDetector.VideoStreamLength;

            mediaDetector.Dispose();

            return videoStreamLength;
        }

        /// <summary>
        /// Returns null when no detector was loaded or when it yields no frame at position;
        /// otherwise the frame is frozen and converted to a System.Drawing bitmap by
        /// DrawingUtils.ConvertBitmap.
        /// </summary>
        public System.Drawing.Bitmap GetSingleImage(TimeSpan position)
        {
            if (MediaDetector == null)
                return null;
            System.Windows.Media.Imaging.BitmapSource bmpFromVideo = MediaDetector.GetImage(position);
            if (bmpFromVideo == null)
                return null;
            RenderOptions.SetBitmapScalingMode(bmpFromVideo, BitmapScalingMode.LowQuality);
            bmpFromVideo.Freeze();
            return DrawingUtils.ConvertBitmap(bmpFromVideo);
        }

        public void GetImages()
        {
            // With no requests there is no work, and the method returns without raising
            // ProcessingDone.
            if (ThumbsQueue_ == null ||
                ThumbsQueue_.Count <= 0      
                )
                return;

            // The resolution is read once, from a separate detector, and attached to the event
            // args of every frame.
            Size resolution = GetResolution(FilePath, ThumbsQueue_.ElementAt(0).Offset);

               // This local detector shadows the public field, so the run never touches the one
               // set by LoadMediaDetector.
               WPFMediaKit.DirectShow.MediaPlayers.MediaDetector MediaDetector = new WPFMediaKit.DirectShow.MediaPlayers.MediaDetector();
               MediaDetector.LoadMedia(FilePath);
               
               System.Windows.Media.Imaging.BitmapSource bmpFromVideo;
               foreach (AVIFileThumbQuery f in ThumbsQueue_)
               {
                   if (Terminate)
                       break;
                   try
                   {
                       // Offsets are milliseconds into the file, so an offset of 2500 seeks to 2.5
                       // s.
                       bmpFromVideo = MediaDetector.GetImage(TimeSpan.FromMilliseconds(f.Offset));

                       if (bmpFromVideo == null)
                       {
                           s_log.Error("Error while retrieving image from video file: " + FilePath + ", offset: " + f.Offset);

                           continue;
                       }

                       // Frames become events only when a handler is attached; without one the
                       // loop still calls GetImage but drops the result.
                       if (EventImageReady != null)
                       {
                           RenderOptions.SetBitmapScalingMode(bmpFromVideo, BitmapScalingMode.LowQuality);
                           // Freezing makes the bitmap read-only so handlers on other threads can
                           // use it.
                           bmpFromVideo.Freeze();

                           EventImageDataEventArgs args = new EventImageDataEventArgs(f.EventTime, f.SensorId, f.SourceStreamInfo, bmpFromVideo,
                              new Size(resolution.Width, resolution.Height));
                           args.FileName = FilePath;
                           args.FileOffsetMSec = f.Offset;
                           args.IsFilePlugin = true;

                          EventImageReady(this, args);
                       }
                   }
                   catch (Exception ex)
                   {
                       // A failing request is logged and skipped, and the loop goes on with the
                       // next one.
                       s_log.Error("Exception while retrieving image from video file: " + FilePath + ", offset: " + f.Offset);
                       s_log.Error(ex);
                   }
                 
               }
               // This is reached whether the loop ran to the end or broke on Terminate, so the
               // detector is released and ProcessingDone is raised in both cases.
               MediaDetector.Dispose();

               if (ProcessingDone != null)
               {
                   ProcessingDone(this, new EventArgs());
               }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Decodes encoded image bytes into a BitmapImage, scaling at decode time to any positive
        /// width or height; null data gives null.
        /// </summary>
        static ImageSource CreateImage(byte[] imageData, int decodePixelWidth, int decodePixelHeight)
        {
            if (imageData == null)
                return null;

            var bi3 = new BitmapImage();
            bi3.BeginInit();
            if (decodePixelWidth > 0)
                bi3.DecodePixelWidth = decodePixelWidth;
            if (decodePixelHeight > 0)
                bi3.DecodePixelHeight = decodePixelHeight;
            bi3.StreamSource = new System.IO.MemoryStream(imageData);
            bi3.CreateOptions = BitmapCreateOptions.None;
            bi3.CacheOption = BitmapCacheOption.Default;
            RenderOptions.SetBitmapScalingMode(bi3, BitmapScalingMode.LowQuality);
            bi3.EndInit();
            return bi3;
        }
        #endregion
    }
}
