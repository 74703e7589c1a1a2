using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using BaseVideoPlugin;
using log4net;
using RalleBex.Data;
using RalleBex.VideoViewer;
using VideoPluginFactory;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Writes the frames that a VMS plugin exports for a time range into a Motion-JPEG AVI file,
    /// with the objects' tracking boxes drawn in when IncludeTracking is set. The subclasses say
    /// which ranges are exported and which objects are tracked.
    /// </summary>
    public abstract class ExportVideoManagerBase
    {
        public delegate void StartExportHandler(uint frameCount);

        protected static ILog s_log = LogManager.GetLogger(typeof(ExportVideoManagerBase));

        public event EndExportHandler EndExport;
        public event StartExportHandler StartExport;
        public event EventHandler ImageAdded;
        public event EventHandler ExportFailed;

        public string VideoFileName { get; set; }
        public bool IncludeTracking { get; set; }
        public uint VideoExportOffsetFromStart { get; set; }
        public uint VideoExportOffsetFromEnd { get; set; }

        /// <summary>
        /// True once the AVI file is open, which happens on the first exported frame.
        /// </summary>
        public bool IsOpenedExportFile
        {
            get { return AviWriter_ != null; }
        }

        protected VideoPluginExportManager ExportManager_;
        private AviWriter AviWriter_;
        private bool IsFinished_;

        public void Init(BasePluginManager pluginManager, int vmsId)
        {
            BasePlugin plugin;
            // A recorded file's sensor keeps its own VMS id, while the manager for files holds its
            // one file plugin under the default connection id.
            if (!pluginManager.VideoPluginsDictionary.ContainsKey(vmsId))
                vmsId = pluginManager.VideoPluginsDictionary.Where(p => p.Value is VideoPlugin && ((VideoPlugin)p.Value).ConnectionInfo.VideoPlugin_Type == VideoPluginType.FileVideoPlugin).Select(p => p.Key).DefaultIfEmpty(vmsId).First();
            if (!pluginManager.VideoPluginsDictionary.TryGetValue(vmsId, out plugin) || !(plugin is VideoPlugin))
            {
                s_log.Error("Export: no video plugin for VMS id " + vmsId);
                return;
            }
            ExportManager_ = new VideoPluginExportManager((VideoPlugin)plugin, vmsId);
            ExportManager_.ExportImage += ExportManager__ExportImage;
            ExportManager_.EndExport += ExportManager__EndExport;
        }

        /// <summary>
        /// The first range is exported through ExportVideo, which measures the frame rate.
        /// </summary>
        public void StartVideoExport(bool playMode)
        {
            if (ExportManager_ == null)
            {
                Fail();
                return;
            }
            IsFinished_ = false;
            DateTime start, end;
            GetExportRange(0, out start, out end);
            ExportManager_.ExportVideo(CameraId, start, end, start, playMode);
        }

        /// <summary>
        /// Closes the file and stops the plugin's export. EndExport is raised once per export.
        /// </summary>
        public void FinishVideoExport(bool success, bool isFromThread)
        {
            if (AviWriter_ != null)
                AviWriter_.Close();
            if (ExportManager_ != null)
                ExportManager_.FinishExport(isFromThread);
            if (IsFinished_)
                return;
            IsFinished_ = true;
            if (EndExport != null)
                EndExport(this, new EndExportArgs(success));
        }

        protected abstract string CameraId { get; }

        /// <summary>Total export time, from which the expected frame count is worked out.</summary>
        protected abstract TimeSpan ExportTime { get; }

        /// <summary>Returns false when there is no range with this index.</summary>
        protected abstract bool GetExportRange(int index, out DateTime start, out DateTime end);

        protected abstract IEnumerable<ObjectMetaData> GetTrackedObjects(DateTime frameTime);

        private int RangeIndex_;

        private void ExportManager__ExportImage(object sender, ExportImageArgs args)
        {
            if (args.VideoBitmap_ == null || IsFinished_)
                return;
            try
            {
                if (AviWriter_ == null)
                {
                    AviWriter_ = new AviWriter(VideoFileName, args.VideoBitmap_.Width, args.VideoBitmap_.Height, ExportManager_.ExportFrameRate);
                    if (StartExport != null)
                        StartExport((uint)Math.Round(ExportTime.TotalSeconds * ExportManager_.ExportFrameRate));
                }
                if (IncludeTracking)
                    DrawTracking(args.VideoBitmap_, args.PlaybackTime_);
                AviWriter_.AddFrame(args.VideoBitmap_);
                if (ImageAdded != null)
                    ImageAdded(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                s_log.Error("Export frame error: ", ex);
                Fail();
            }
        }

        /// <summary>
        /// A successful end of one range starts the next one, if any; otherwise the export ends.
        /// </summary>
        private void ExportManager__EndExport(object sender, EndExportArgs args)
        {
            DateTime start, end;
            if (args.Success && !IsFinished_ && GetExportRange(++RangeIndex_, out start, out end))
            {
                ExportManager_.RunSegmentVideoFromPlugin(start, end, start);
                return;
            }
            FinishVideoExport(args.Success, true);
        }

        private void Fail()
        {
            IsFinished_ = true;
            if (ExportFailed != null)
                ExportFailed(this, EventArgs.Empty);
        }

        private void DrawTracking(Bitmap frame, DateTime frameTime)
        {
            using (Graphics graphics = Graphics.FromImage(frame))
            using (Pen pen = new Pen(Color.Red, 2))
            {
                foreach (ObjectMetaData md in GetTrackedObjects(frameTime))
                {
                    var boxes = DataUtils.GetMDBoundingBoxes(md, frameTime);
                    if (boxes == null)
                        continue;
                    foreach (var box in boxes)
                        graphics.DrawRectangle(pen, box.Left * frame.Width, box.Top * frame.Height, (box.Right - box.Left) * frame.Width, (box.Bottom - box.Top) * frame.Height);
                }
            }
        }

        /// <summary>
        /// A Motion-JPEG AVI file: each frame is stored as a JPEG picture in the 'movi' list, and
        /// the frame count and sizes are written into the headers when the file is closed.
        /// </summary>
        private class AviWriter
        {
            private readonly BinaryWriter Writer_;
            private readonly List<int> FrameSizes_ = new List<int>();
            private long MoviStart_;
            private bool IsClosed_;

            public AviWriter(string fileName, int width, int height, uint frameRate)
            {
                Writer_ = new BinaryWriter(File.Create(fileName));
                frameRate = Math.Max(frameRate, 1);
                Fourcc("RIFF"); Writer_.Write(0); Fourcc("AVI ");
                Fourcc("LIST"); Writer_.Write(4 + 8 + 56 + 12 + 8 + 56 + 8 + 40); Fourcc("hdrl");
                Fourcc("avih"); Writer_.Write(56);
                Ints(1000000 / (int)frameRate, 0, 0, 0x10, 0, 0, 1, 0, width, height, 0, 0, 0, 0);
                Fourcc("LIST"); Writer_.Write(4 + 8 + 56 + 8 + 40); Fourcc("strl");
                Fourcc("strh"); Writer_.Write(56); Fourcc("vids"); Fourcc("MJPG");
                Ints(0, 0, 0, 1, (int)frameRate, 0, 0, 0, -1, 0);
                Writer_.Write((short)0); Writer_.Write((short)0); Writer_.Write((short)width); Writer_.Write((short)height);
                Fourcc("strf"); Writer_.Write(40);
                Ints(40, width, height);
                Writer_.Write((short)1); Writer_.Write((short)24); Fourcc("MJPG");
                Ints(width * height * 3, 0, 0, 0, 0);
                Fourcc("LIST"); Writer_.Write(0); MoviStart_ = Writer_.BaseStream.Position; Fourcc("movi");
            }

            public void AddFrame(Bitmap frame)
            {
                lock (this)
                using (MemoryStream jpeg = new MemoryStream())
                {
                    if (IsClosed_)
                        return;
                    frame.Save(jpeg, ImageFormat.Jpeg);
                    Fourcc("00dc"); Writer_.Write((int)jpeg.Length); jpeg.WriteTo(Writer_.BaseStream);
                    if (jpeg.Length % 2 == 1)
                        Writer_.Write((byte)0);
                    FrameSizes_.Add((int)jpeg.Length);
                }
            }

            public void Close()
            {
                lock (this)
                {
                    if (IsClosed_)
                        return;
                    IsClosed_ = true;
                    long moviEnd = Writer_.BaseStream.Position;
                    Fourcc("idx1"); Writer_.Write(FrameSizes_.Count * 16);
                    int offset = 4;
                    foreach (int size in FrameSizes_)
                    {
                        Fourcc("00dc"); Ints(0x10, offset, size);
                        offset += 8 + size + size % 2;
                    }
                    long end = Writer_.BaseStream.Position;
                    Patch(4, (int)(end - 8));
                    Patch(MoviStart_ - 4, (int)(moviEnd - MoviStart_));
                    Patch(48, FrameSizes_.Count);
                    Patch(140, FrameSizes_.Count);
                    Writer_.Close();
                }
            }

            private void Patch(long position, int value)
            {
                Writer_.Seek((int)position, SeekOrigin.Begin);
                Writer_.Write(value);
            }

            private void Fourcc(string code)
            {
                Writer_.Write(Encoding.ASCII.GetBytes(code));
            }

            private void Ints(params int[] values)
            {
                foreach (int value in values)
                    Writer_.Write(value);
            }
        }
    }

    /// <summary>
    /// Exports the span of the given objects, from the first appearance less the start offset to
    /// the last appearance plus the end offset, on the first object's sensor.
    /// </summary>
    public class ExportVideoManager : ExportVideoManagerBase
    {
        public ObjectMetaData[] ExportMetaData { get; set; }

        protected override string CameraId
        {
            get { return ExportMetaData[0].Sensor.SourceStreamInfo; }
        }

        protected override TimeSpan ExportTime
        {
            get
            {
                DateTime start, end;
                GetExportRange(0, out start, out end);
                return end - start;
            }
        }

        protected override bool GetExportRange(int index, out DateTime start, out DateTime end)
        {
            start = ExportMetaData.Min(m => m.FirstObjectAppearance).AddMilliseconds(-(double)VideoExportOffsetFromStart);
            end = ExportMetaData.Max(m => m.LastObjectAppearance).AddMilliseconds(VideoExportOffsetFromEnd);
            return index == 0;
        }

        protected override IEnumerable<ObjectMetaData> GetTrackedObjects(DateTime frameTime)
        {
            return ExportMetaData;
        }
    }

    /// <summary>
    /// Exports the video summary's segments one after the other into one file, tracking the
    /// objects of the segment that holds each frame.
    /// </summary>
    public class ExportVideoSummaryManager : ExportVideoManagerBase
    {
        public List<VideoSummarySegment> VideoSummarySegments { get; set; }
        public TimeSpan VideoSummaryExportTime { get; set; }

        protected override string CameraId
        {
            get { return VideoSummarySegments[0].MetadataList[0].Sensor.SourceStreamInfo; }
        }

        protected override TimeSpan ExportTime
        {
            get { return VideoSummaryExportTime; }
        }

        protected override bool GetExportRange(int index, out DateTime start, out DateTime end)
        {
            bool exists = index < VideoSummarySegments.Count;
            start = exists ? VideoSummarySegments[index].StartTime : DateTime.MinValue;
            end = exists ? VideoSummarySegments[index].EndTime : DateTime.MinValue;
            return exists;
        }

        protected override IEnumerable<ObjectMetaData> GetTrackedObjects(DateTime frameTime)
        {
            return VideoSummarySegments.Where(s => s.StartTime <= frameTime && frameTime <= s.EndTime).SelectMany(s => s.MetadataList);
        }
    }
}
