/*
 * Captures thumbnails from a video file through a WPF MediaPlayer, driven by player and timer
 * events. After StartRender opens the file, MediaOpened renders a baseline frame. Each queued
 * request is then handled by seeking to its millisecond offset and waiting: every Changed event
 * renders the current frame, and the first frame whose pixels differ from the previous one is sent
 * through EventImageReady before the player seeks to the next request. A one-second
 * DispatcherTimer forces a capture if no changed frame arrives. When the queue runs dry the player
 * is closed and ProcessingDone is raised, and a failed open takes the same path without any
 * frames.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Threading;

using log4net;

using BaseVideoPlugin;

namespace FileVideoPlugin
{
     public class MPHelper
    {
        #region Private member variables

        private MediaPlayer MediaPlayer_ = new MediaPlayer();
        /// <summary>
        /// Frames are rendered at 180 by 135, so each pixel buffer holds 24,300 Pbgra32 values.
        /// </summary>
        private int FrameWidth = 180;
        private int FrameHeight = 135;


            private Queue<AVIFileThumbQuery> ThumbsQueue_ = new Queue<AVIFileThumbQuery>();

        private string FilePath_ = null;

        private AVIFileThumbQuery CurrThumb_;
        private uint[] FramePixels_;
        /// <summary>
        /// Two buffers are compared to detect a new picture after a seek and are swapped after each
        /// capture.
        /// </summary>
        private uint[] PrevFramePixels_;
        /// <summary>
        /// Gates Changed events so frames are captured only between StartRender and the end of the
        /// queue.
        /// </summary>
        private volatile bool Processing_;

        /// <summary>
        /// Watchdog timer; a DispatcherTimer ticks on the dispatcher of the thread that built this
        /// helper.
        /// </summary>
        private DispatcherTimer Timer_ = new DispatcherTimer();

        #endregion

        #region Events / Delegates

        public event EventImageReadyEventHandler EventImageReady;

        public event EventHandler ProcessingDone;

        #endregion


        #region Constructors
        public MPHelper(string path)
        {
            FramePixels_ = new uint[FrameWidth * FrameHeight];
            PrevFramePixels_ = new uint[FramePixels_.Length];

            Timer_.Interval = TimeSpan.FromMilliseconds(1000);
            Timer_.Tick += HandleWatchdogTimerTick;

            MediaPlayer_.MediaOpened += MediaPlayer__MediaOpened;
            MediaPlayer_.Changed += MediaPlayer__Changed;
            MediaPlayer_.MediaFailed += MediaPlayer__MediaFailed;


            ThumbsQueue_ = new Queue<AVIFileThumbQuery>();

            FilePath = path;
            
        } 
        #endregion

        #region Public properties

        public string FilePath
        {
            get { return FilePath_; }
            set { FilePath_ = value; }
        } 
        #endregion

        #region Helper methods

        private void MediaPlayer__Changed(object sender, EventArgs e)
        {
            if (Processing_)
            {
                CaptureCurrentFrame(false);
            }
        }

        private void MediaPlayer__MediaFailed(object sender, ExceptionEventArgs e)
        {
            // The file cannot be played, so no thumbnails can be taken; finish processing.
            ThumbsQueue_.Clear();
            // With the queue emptied, this call takes the finishing branch: it stops the timer,
            // closes the player and raises ProcessingDone.
            SeekToNextThumbnailPosition();
        }

        private void MediaPlayer__MediaOpened(object sender , EventArgs e)
        {
            // Renders the first frame into the previous-frame buffer so the first seek has a
            // baseline to compare against.
            RenderThumbnail(PrevFramePixels_);

            SeekToNextThumbnailPosition();
        }

        private void SeekToNextThumbnailPosition()
        {
            // ProcessingDone is raised with null event arguments.
            if (ThumbsQueue_.Count==0)
            {
                Timer_.Stop();
                MediaPlayer_.Close();
                Processing_ = false;

                if (ProcessingDone != null)
                {
                    ProcessingDone(this, null);
                }

                return;
            }

            CurrThumb_ = ThumbsQueue_.Dequeue();
            // Seeking prompts Changed events, and the timer gives the seek one second before a
            // capture is forced.
            MediaPlayer_.Position = TimeSpan.FromMilliseconds(CurrThumb_.Offset);
            Timer_.Start();
        }

        public void AddThumb(AVIFileThumbQuery thumb)
        {
            ThumbsQueue_.Enqueue(thumb);
        }

        public void StartRender()
        {
            
            Processing_ = true;
            // ScrubbingEnabled lets a seek show the new frame without playing, which the
            // Changed-driven capture relies on.
            MediaPlayer_.ScrubbingEnabled = true;
            // FilePath must be an absolute path or URI, or the Uri constructor throws.
            MediaPlayer_.Open(new Uri(FilePath_, UriKind.Absolute));
        }

        private ImageSource RenderThumbnail(uint[] pixels)
        {
            try
            {
                DrawingVisual drawingVisual = new DrawingVisual();
                var renderTargetBitmap = new RenderTargetBitmap(FrameWidth, FrameHeight, 96.0, 96.0, PixelFormats.Pbgra32);

                using (DrawingContext drawingContext = drawingVisual.RenderOpen())
                {
                    drawingContext.DrawVideo(MediaPlayer_, new Rect(0, 0, FrameWidth, FrameHeight));
                }
                renderTargetBitmap.Render(drawingVisual);
                // The stride is FrameWidth * 4 bytes because Pbgra32 uses 4 bytes per pixel,
                // giving 720 bytes per row.
                renderTargetBitmap.CopyPixels(pixels, FrameWidth * 4, 0);

                return renderTargetBitmap;
            }
            catch
            {
                // Any rendering failure yields null and leaves the pixel buffer as it was.
                return null;
            }
        }

        private void CaptureCurrentFrame(bool forceCapture)
        {
            ImageSource renderThumbnail = RenderThumbnail(FramePixels_);
           
            // Unchanged pixels mean the seek has not yet produced a new picture, so nothing
            // happens until a later Changed event or until the watchdog forces a capture.
            if (forceCapture || !FramePixels_.SequenceEqual(PrevFramePixels_))
            {
                Timer_.Stop();
                if (MediaPlayer_.Source != null && CurrThumb_ != null)
                {
                
                    if (EventImageReady != null)
                    {
                        EventImageReady(this, new EventImageDataEventArgs(CurrThumb_.EventTime, CurrThumb_.SensorId,CurrThumb_.SourceStreamInfo,
                            renderThumbnail, new Size(renderThumbnail.Width, renderThumbnail.Height)));
                    }

                }
                // Swaps rather than copies: the frame just captured becomes the baseline for the
                // next request.
                uint[] tmp = FramePixels_;
                FramePixels_ = PrevFramePixels_;
                PrevFramePixels_ = tmp;
                SeekToNextThumbnailPosition();
               
               
            }
        }

        /// <summary>
        /// Stops the timer first so it fires once per request; the forced capture also moves on to
        /// the next queued request.
        /// </summary>
        private void HandleWatchdogTimerTick(object sender, EventArgs e)
        {
            Timer_.Stop();
            CaptureCurrentFrame(true);
        } 
        #endregion
    }
}
