/*
 * Builds the playback plan for a video summary from a list of detected-object metadata.
 * VideoSummaryManager.MergeEvents first has a fresh MergedVideoSummarySegment build its segment
 * timeline from the same list. It then computes a playback window for each object, merges
 * overlapping windows and assigns slider positions in milliseconds. MergedVideoSummarySegment
 * sorts objects by first appearance, turns each into a start/end window, joins overlapping windows
 * into Segments and lays them end to end. Its lookups then convert between wall-clock time,
 * summary playback position and position inside the source file. For file sources, both paths
 * write the file event offset and file name back onto the shared metadata objects.
 */
using System.Collections.Generic;
using VideoPluginFactory;

namespace RalleBex.VideoViewer
{
    using System;
    using System.Linq;
    using Data;
    using WPFUtils;

    #region Summary manager

    /// <summary>
    /// Holds the result of the last MergeEvents call: one PlaybackEventInfo per object, the subset
    /// that heads a merged group, and the segment timeline built from the same input.
    /// </summary>
    public class VideoSummaryManager
    {
        /// <summary>
        /// Only the events that start a merged group; later overlapping events stay in
        /// OriginalEventsList and point here through MergedEventNumber.
        /// </summary>
        public List<PlaybackEventInfo> MergedEventsList { get; set; }
        /// <summary>
        /// One entry per input object, in first-appearance order, including events absorbed into a
        /// merged group.
        /// </summary>
        public List<PlaybackEventInfo> OriginalEventsList { get; set; }
        /// <summary>
        /// Replaced by a new instance on every MergeEvents call, so its Segments list never carries
        /// over between calls.
        /// </summary>
        public MergedVideoSummarySegment VideoSummaryData { get; set; }
        #region Constructor

        public VideoSummaryManager()
        {
            VideoSummaryData = new MergedVideoSummarySegment();
            MergedEventsList = new List<PlaybackEventInfo>();
            OriginalEventsList = new List<PlaybackEventInfo>();
            
        }

        #endregion
        #region Public methods

        public void MergeEvents(List<ObjectMetaData> origList, uint preTime, uint postTime, uint maxVehiclePlaybackTime,
            bool limitPlaybackTime,VideoPluginsType pluginType, FilePluginManager filePluginMngr, bool noGaps)
        {
            try
            {
                // A new segment object is needed because InitVideoSummarySegments appends to
                // Segments without clearing it.
                VideoSummaryData = new MergedVideoSummarySegment();
                VideoSummaryData.InitVideoSummarySegments(origList, preTime, postTime, maxVehiclePlaybackTime,
                    limitPlaybackTime,pluginType, filePluginMngr, noGaps);
                MergedEventsList.Clear();
                OriginalEventsList.Clear();
                                
                // Sorting by first appearance is what lets the later merge pass look only forward
                // (j > i) for overlapping events.
                List<ObjectMetaData> sortedList = origList.OrderBy(m => m.FirstObjectAppearance).ToList();
                DateTime minPre = DateTime.MaxValue;
                DateTime maxPost = DateTime.MinValue;
                for (int i = 0; i < sortedList.Count; i++)
                {
                    ObjectMetaData md = sortedList[i];
                    PlaybackEventInfo ei = new PlaybackEventInfo();
                    ei.EventMetaData = md;
                    // -1 marks an event not yet placed in any merged group; the merge pass checks
                    // for this value.
                    ei.MergedEventNumber = -1;
                    if (pluginType == VideoPluginsType.File)
                    {
                        // For fromVC sources the offset comes from the file plugin manager;
                        // otherwise it is derived from the sensor's offline search start time.
                        bool fromVC = !md.Sensor.SourceStreamInfo.StartsWith("file:///");

                        var avi = new FileVideoPlugin.AVIFileThumbQuery(new BaseVideoPlugin.ThumbnailQueryInfo(md.EventTime, md.Sensor.Id, md.Sensor.AMPPort, md.Sensor.SourceStreamInfo, md.FirstObjectAppearance, md.LastObjectAppearance, md.Sensor.VmsId));
                        
                        // A non-zero offset already stored on the metadata is reused, so repeated
                        // calls do not query the plugin again.
                        if (md.FileEventOffsetMSec == 0)
                            if (fromVC)
                                md.FileEventOffsetMSec = filePluginMngr.GetEventOffset(avi);
                            else
                            {
                                var diff = md.EventTime - md.Sensor.OfflineSearchStartTime;
                                md.FileEventOffsetMSec = (uint)diff.TotalMilliseconds;

                            }

                        // span is how long after first appearance the event happened; subtracting
                        // it from the event's file offset gives the file position of first
                        // appearance. Example: offset 12000 ms, event 4 s after first appearance →
                        // 8000 ms.
                        TimeSpan span = md.EventTime - md.FirstObjectAppearance;
                        double evTimeFirstApTime = md.FileEventOffsetMSec- span.TotalMilliseconds;


                        // A negative result means first appearance would lie before the file
                        // start, so the offset is queried again using first appearance as the
                        // event time.
                        if (evTimeFirstApTime < 0)
                        {
                            var avi1 = new FileVideoPlugin.AVIFileThumbQuery(
                                new BaseVideoPlugin.ThumbnailQueryInfo(
                                    md.FirstObjectAppearance,  // start of seg -
                                    md.Sensor.Id,
                                    md.Sensor.AMPPort,
                                    md.Sensor.SourceStreamInfo,
                                    md.FirstObjectAppearance,
                                    md.LastObjectAppearance,
                                    md.Sensor.VmsId));

                            evTimeFirstApTime =  filePluginMngr.GetEventOffset(avi1);
                        }

                        // The pre-roll cannot reach further back than the start of the file.
                        // Example: preTime 5000, first appearance at 3000 ms → pre-roll 3000 ms
                        // and StartPlaybackOffset 0; at 8000 ms → pre-roll 5000 ms and offset 3000
                        // ms.
                        double realsegpre = evTimeFirstApTime > preTime ? preTime : evTimeFirstApTime;

                        // if we "Extend playback on" we are supposed to stream the full pre & post.
                        if ((md.UseVideoSummaryPrePostTimes || (i == 0)))
                        {

                            if (evTimeFirstApTime > preTime)
                            {
                                realsegpre = preTime;
                            }
                            else
                            {
                                realsegpre = evTimeFirstApTime;

                            }

                        }
                        else
                        {
                            realsegpre = 0;

                        }

                        // StartPlaybackOffset is the file position matching StartPlaybackTime,
                        // i.e. first appearance in the file minus the pre-roll actually used.
                        ei.StartPlaybackTime = md.FirstObjectAppearance.AddMilliseconds(-realsegpre);
                        ei.StartPlaybackOffset = TimeSpan.FromMilliseconds(evTimeFirstApTime - realsegpre);

                        md.FileName = avi.FilePath;
                    }
                    else
                    {
                        // Non-file sources have no file start to clamp against, so the full
                        // preTime is applied.
                        if (md.UseVideoSummaryPrePostTimes || (i == 0))
                            ei.StartPlaybackTime = md.FirstObjectAppearance.AddMilliseconds(-preTime);
                        else
                            ei.StartPlaybackTime = md.FirstObjectAppearance;
                    }
                    // Post-roll follows the same rule as pre-roll, with the last object in place
                    // of the first.
                    if (md.UseVideoSummaryPrePostTimes || (i == sortedList.Count-1))
                        ei.EndPlaybackTime = md.LastObjectAppearance.AddMilliseconds(postTime);
                    else
                        ei.EndPlaybackTime = md.LastObjectAppearance;

                    // if set in Admin (limitPlaybackTime - Maximum time for vehicle playback)
                    if (limitPlaybackTime)
                    {
                        // Caps the window at event time plus maxVehiclePlaybackTime seconds plus
                        // postTime milliseconds. Example: 30 s and 2000 ms → end no later than 32
                        // s after the event; shorter windows are left alone.
                        DateTime maxPB = (md.EventTime + TimeSpan.FromSeconds(maxVehiclePlaybackTime)).AddMilliseconds(postTime);
                        if (maxPB < ei.EndPlaybackTime)
                            ei.EndPlaybackTime = maxPB;
                    }
                    OriginalEventsList.Add(ei);

                     
                    // With noGaps, the latest end over all events is tracked so every window can
                    // later be stretched to it.
                    if(noGaps)
                    {


                        if (ei.StartPlaybackTime < minPre)
                        minPre = ei.StartPlaybackTime;
                    if(ei.EndPlaybackTime > maxPost)
                        maxPost = ei.EndPlaybackTime;
                    }


                }

                PlaybackEventInfo firstEvent = OriginalEventsList[0];
                int xi = -1;
                if(noGaps)
                {
                 foreach (PlaybackEventInfo ei in OriginalEventsList)
                    {
                        // All windows share one end time, so each later event starts inside the
                        // first group's window and the merge pass joins them into that group.
                        ei.EndPlaybackTime = maxPost;
                    }
                }

                // Walks events in order; an event still unmerged starts a new group, then every
                // later unmerged event starting inside its window is folded into it.
                for (int i = 0; i < OriginalEventsList.Count; i++)
                {
                    PlaybackEventInfo evInfo = OriginalEventsList[i];

                    // Without noGaps, every unmerged event opens a group; with noGaps, only the
                    // first does, while MergedEventsList is still empty.
                    if (evInfo.MergedEventNumber==-1 && !noGaps || (evInfo.MergedEventNumber == -1 && noGaps!=false && MergedEventsList.Count==0))
                        {
                        // Slider positions continue from the previous group's end. For the first
                        // group, firstEvent is still a freshly built entry whose slider values and
                        // durations are zero, so the slider starts at 0.
                        evInfo.StartSliderValue = firstEvent.EndSliderValue;
                        evInfo.StartEventDuration = firstEvent.StartEventDuration + firstEvent.EventDuration;
                        // The window start is never later than first appearance, so the object is
                        // always visible within its own window.
                        if (evInfo.StartPlaybackTime > evInfo.EventMetaData.FirstObjectAppearance)
                            evInfo.StartPlaybackTime = evInfo.EventMetaData.FirstObjectAppearance;
                        // Slider values are milliseconds along the summary. Example: group start
                        // 0, event 7 s after StartPlaybackTime → EventSliderValue 7000.
                        evInfo.EventSliderValue = evInfo.StartSliderValue + (evInfo.EventMetaData.EventTime - evInfo.StartPlaybackTime).TotalMilliseconds;
                        evInfo.EventDuration = evInfo.EndPlaybackTime - evInfo.StartPlaybackTime;
                        evInfo.EndSliderValue = evInfo.StartSliderValue + (evInfo.EventDuration.TotalMilliseconds);
                        // Keeps the event marker from lying beyond the group's end on the slider.
                        if (evInfo.EndSliderValue < evInfo.EventSliderValue)
                            evInfo.EndSliderValue = evInfo.EventSliderValue;
                        MergedEventsList.Add(evInfo);
                        firstEvent = evInfo;
                        // xi is the index of the newest group in MergedEventsList; absorbed events
                        // record it as MergedEventNumber.
                        ++xi;
                    }

                    for (int j = i + 1; j < OriginalEventsList.Count; j++)
                    {
                        PlaybackEventInfo evInfo1 = OriginalEventsList[j];
                        // The start must fall inside the group window, inclusive at the start and
                        // exclusive at the end; an event starting exactly at the group's end opens
                        // a new group.
                        if (evInfo1.MergedEventNumber == -1 && 
                            evInfo1.StartPlaybackTime >= evInfo.StartPlaybackTime && 
                            evInfo1.StartPlaybackTime < evInfo.EndPlaybackTime)
                        {
                            // Merge #1
                            if (evInfo1.EndPlaybackTime > evInfo.EndPlaybackTime)
                            {
                                // A longer absorbed event stretches the group, and the group's
                                // duration and end slider value are recomputed from its start.
                                evInfo.EndPlaybackTime = evInfo1.EndPlaybackTime;
                                MergedEventsList[xi].EventDuration = evInfo.EndPlaybackTime - evInfo.StartPlaybackTime;
                                MergedEventsList[xi].EndSliderValue = evInfo.StartSliderValue + MergedEventsList[xi].EventDuration.TotalMilliseconds;
                                if (evInfo.EndSliderValue < evInfo.EventSliderValue)
                                    evInfo.EndSliderValue = evInfo.EventSliderValue;
                            }
                            if (evInfo1.StartPlaybackTime > evInfo1.EventMetaData.FirstObjectAppearance)
                                evInfo1.StartPlaybackTime = evInfo1.EventMetaData.FirstObjectAppearance;
                            // Absorbed events measure their slider positions from the group's
                            // start and StartSliderValue. Example: group slider start 0 at
                            // 10:00:00, object first seen at 10:00:05 → StartSliderValue 5000.
                            evInfo1.StartEventDuration = evInfo.StartEventDuration + (evInfo1.StartPlaybackTime - evInfo.StartPlaybackTime);
                            evInfo1.StartSliderValue = evInfo.StartSliderValue + (evInfo1.EventMetaData.FirstObjectAppearance - evInfo.StartPlaybackTime).TotalMilliseconds;
                            evInfo1.EventSliderValue = evInfo.StartSliderValue + (evInfo1.EventMetaData.EventTime - evInfo.StartPlaybackTime).TotalMilliseconds;
                            if (evInfo1.EventSliderValue < 0)
                                evInfo1.EventSliderValue = 0;
                            evInfo1.EndSliderValue = evInfo.StartSliderValue + (evInfo1.EndPlaybackTime - evInfo.StartPlaybackTime).TotalMilliseconds;
                            evInfo1.EventDuration = evInfo1.EndPlaybackTime - evInfo1.StartPlaybackTime;
                            // Marks the event as absorbed so no later pass opens a group for it or
                            // merges it twice.
                            evInfo1.MergedEventNumber = xi;
                        }
                    }
                }
                
            }
            catch (Exception exc)
            {
                // Any exception ends the call; lists already cleared or partly filled stay as they
                // are.
                _ = exc.Message;
            }
        }

        #endregion
    }

    #endregion
    #region Segment Definition

    /// <summary>
    /// A single playback window on the wall-clock timeline. FileOffset is the file position
    /// matching StartTime and stays zero unless set by the file-source path.
    /// </summary>
    public class VideoSummarySegment
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public TimeSpan FileOffset { get; set; }
        public List<ObjectMetaData> MetadataList { get; set; }

        public VideoSummarySegment()
        {
            // MinValue marks an unset window; TotalPlaybackTime of an unset window is zero.
            StartTime = EndTime = DateTime.MinValue;
            MetadataList = new List<ObjectMetaData>();
        }

        /// <summary>
        /// Base mapping that treats the file as starting at StartTime; the merged class overrides
        /// it to search its segments.
        /// </summary>
        public virtual TimeSpan GetFilePlaybackOffset(DateTime dt)
        {
            return dt - StartTime;
        }

        public virtual TimeSpan TotalPlaybackTime
        {
            get { return EndTime - StartTime; }
        }
    }

    #endregion
    #region Merged segment definition

    /// <summary>
    /// Base StartTime/EndTime span all segments, gaps included, while TotalPlaybackTime counts only
    /// the time inside segments.
    /// </summary>
    public class MergedVideoSummarySegment : VideoSummarySegment
    {
        #region Private fields

        /// <summary>
        /// Sum of segment durations, filled by MergeSegments and returned by the TotalPlaybackTime
        /// override.
        /// </summary>
        private TimeSpan TotalPlaybackTime_ = TimeSpan.Zero;

        #endregion
        #region Public fields

        /// <summary>
        /// Position of each object's first appearance on the gap-free summary timeline, in the same
        /// order as the sorted metadata.
        /// </summary>
        public List<TimeSpan> ObjectOffsets { get; set; }
        /// <summary>
        /// Merged, non-overlapping windows in start order; lookups below treat them as laid end to
        /// end.
        /// </summary>
        public List<VideoSummarySegment> Segments { get; set; }

        #endregion
        #region Constructor

        public MergedVideoSummarySegment()
        {
            Segments = new List<VideoSummarySegment>();
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Must run once on a fresh instance: it appends to Segments and ObjectOffsets, and later
        /// lookups expect both to be filled.
        /// </summary>
        public void InitVideoSummarySegments(List<ObjectMetaData> mdList, uint preTime, uint postTime, uint maxVehiclePlaybackTime, bool limitPlaybackTime, VideoPluginsType pluginType, FilePluginManager filePluginMngr, bool noGaps)
        {
            // Sorting here is needed because MergeSegments only compares each window with the last
            // merged one.
            mdList = mdList.OrderBy(m => m.FirstObjectAppearance).ToList();
            MetadataList = mdList;
            ObjectOffsets = new List<TimeSpan>();

            TotalPlaybackTime_ = TimeSpan.Zero;

            var segments = new List<VideoSummarySegment>();
            for (int i = 0; i < mdList.Count; i++)
            {
                var tmpSegment = new VideoSummarySegment();
                ObjectMetaData md = mdList[i];

                if (pluginType == VideoPluginsType.File)
                {
                    // Also stores the file event offset and file name on the metadata, which
                    // MergeEvents then reuses instead of querying again.
                    InitFileOffset(filePluginMngr, md);

                    TimeSpan span = md.EventTime - md.FirstObjectAppearance;
                    double evTimeFirstApTime = md.FileEventOffsetMSec - span.TotalMilliseconds;

                    if (evTimeFirstApTime < 0)
                    {
                        var avi1 = new FileVideoPlugin.AVIFileThumbQuery(new BaseVideoPlugin.ThumbnailQueryInfo(md.FirstObjectAppearance, md.Sensor.Id, md.Sensor.AMPPort, md.Sensor.SourceStreamInfo, md.FirstObjectAppearance, md.LastObjectAppearance, md.Sensor.VmsId));
                        evTimeFirstApTime = filePluginMngr.GetEventOffset(avi1);
                    }

                    // Objects that get no pre-roll keep 0 here, so their window starts at first
                    // appearance and FileOffset is first appearance in the file.
                    double realsegpre = 0;

                    if (md.UseVideoSummaryPrePostTimes || (i == 0))
                    {
                        if (evTimeFirstApTime > preTime)
                        {
                            realsegpre = preTime;
                        }
                        else
                        {
                            realsegpre = evTimeFirstApTime;

                        }

                    }

                    tmpSegment.StartTime = md.FirstObjectAppearance.AddMilliseconds(-realsegpre);
                    tmpSegment.FileOffset = TimeSpan.FromMilliseconds(evTimeFirstApTime - realsegpre);
                }
                else
                {
                    if (md.UseVideoSummaryPrePostTimes || (i == 0))
                        tmpSegment.StartTime = md.FirstObjectAppearance.AddMilliseconds(-preTime);
                    else
                        tmpSegment.StartTime = md.FirstObjectAppearance;
                }
                if (md.UseVideoSummaryPrePostTimes || (i == mdList.Count - 1))
                    tmpSegment.EndTime = md.LastObjectAppearance.AddMilliseconds(postTime);
                else
                    tmpSegment.EndTime = md.LastObjectAppearance;

                // i == 0 seeds StartTime, because the base default of MinValue would never be
                // later than any window start.
                if (i == 0 || StartTime > tmpSegment.StartTime)
                    StartTime = tmpSegment.StartTime;

                if (EndTime < tmpSegment.EndTime)
                    EndTime = tmpSegment.EndTime;

                tmpSegment.MetadataList.Add(md);
                segments.Add(tmpSegment);
            }

            // Merge segents
            MergeSegments(segments);
        }

        /// <summary>
        /// Joins windows that overlap or touch, then fills the playback total and per-object
        /// offsets. Example: 10:00:00–10:00:20, 10:00:15–10:00:40 and 10:01:00–10:01:10 become two
        /// segments of 40 s and 10 s, 50 s in total.
        /// </summary>
        private void MergeSegments(List<VideoSummarySegment> segments)
        {
            Segments.Add(segments[0]);

            int j;
            for (int i = 1; i < segments.Count; i = j, i++)
            {
                for (j = i; j < segments.Count; j++)
                {
                    VideoSummarySegment last = Segments.Last();
                    // The bound is inclusive, so a window starting exactly at the previous end is
                    // joined, unlike the exclusive check in MergeEvents.
                    if (segments[j].StartTime >= last.StartTime && segments[j].StartTime <= last.EndTime)
                    {
                        // The joined segment keeps the earlier window's StartTime and FileOffset,
                        // and its end becomes the later of the two ends.
                        last.EndTime = new DateTime(Math.Max(last.EndTime.Ticks, segments[j].EndTime.Ticks));
                        foreach (ObjectMetaData md in segments[j].MetadataList)
                        {
                            // Skips metadata already in the group, so no object appears twice in a
                            // segment.
                            if (!last.MetadataList.Contains(md))
                                last.MetadataList.Add(md);
                        }
                    }
                    else
                    {
                        Segments.Add(segments[j]);
                    }
                }
                if (j == segments.Count - 1)
                    break;
            }

            Segments.ForEach(s => TotalPlaybackTime_ += s.TotalPlaybackTime);

            TimeSpan tmpOffset = TimeSpan.Zero;
            // Offsets run across segments back to back. Example: with a first segment of 40 s, an
            // object seen 2 s into the second segment gets 42 s.
            foreach (VideoSummarySegment seg in Segments)
            {
                foreach (ObjectMetaData md in seg.MetadataList)
                {
                    ObjectOffsets.Add(tmpOffset + (md.FirstObjectAppearance - seg.StartTime));
                }
                tmpOffset += seg.TotalPlaybackTime;
            }
        }

        /// <summary>
        /// Fills FileEventOffsetMSec only when it is still zero, and always sets FileName from the
        /// query built from the metadata's event time.
        /// </summary>
        private static void InitFileOffset(FilePluginManager filePluginMngr, ObjectMetaData currMD)
        {
            FileVideoPlugin.AVIFileThumbQuery avi = new FileVideoPlugin.AVIFileThumbQuery(
                new BaseVideoPlugin.ThumbnailQueryInfo(currMD.EventTime,
                    currMD.Sensor.Id, currMD.Sensor.AMPPort, currMD.Sensor.SourceStreamInfo,
                    currMD.FirstObjectAppearance, currMD.LastObjectAppearance,
                    currMD.Sensor.VmsId));

            bool fromVC = !currMD.Sensor.SourceStreamInfo.StartsWith("file:///");

            if (currMD.FileEventOffsetMSec == 0)
                if (fromVC)
                    currMD.FileEventOffsetMSec = filePluginMngr.GetEventOffset(avi);
                else
                {
                    var diff = currMD.EventTime - currMD.Sensor.OfflineSearchStartTime;
                    currMD.FileEventOffsetMSec = (uint) diff.TotalMilliseconds;
                }

            currMD.FileName = avi.FilePath;
        }

        /// <summary>
        /// Returns file position, the segment's start file position and summary position together.
        /// If dt falls in no segment, FilePlaybackOffset stays zero and the other two stay null.
        /// </summary>
        public VideoSummaryPositionData GetPositionDataByTime(DateTime dt)
        {
            var pos = new VideoSummaryPositionData();
            TimeSpan tmpPlaybackOffset = TimeSpan.Zero;
            foreach (VideoSummarySegment seg in Segments)
            {
                if (seg.StartTime <= dt && seg.EndTime >= dt)
                {
                    pos.FilePlaybackOffset = seg.FileOffset + (dt - seg.StartTime);
                            pos.SegmentStartFileOffset = seg.FileOffset;
                    // tmpPlaybackOffset holds the total length of all earlier segments, so gaps
                    // between segments are skipped.
                    pos.PlaybackOffset = tmpPlaybackOffset + (dt - seg.StartTime);

                    return pos;
                }
                tmpPlaybackOffset += seg.TotalPlaybackTime;
            }

            return pos;
        }

        /// <summary>
        /// Returns zero when dt is outside every segment, which callers cannot tell apart from a
        /// real position at the file start.
        /// </summary>
        public override TimeSpan GetFilePlaybackOffset(DateTime dt)
        {
            foreach (VideoSummarySegment seg in Segments)
            {
                if (seg.StartTime <= dt && seg.EndTime >= dt)
                {
                    return seg.FileOffset + (dt - seg.StartTime);
                }
            }
            return TimeSpan.Zero;
        }

        /// <summary>
        /// Null, rather than zero, signals that dt lies in no segment.
        /// </summary>
        public TimeSpan? GetSegmentStartFileOffset(DateTime dt)
        {
            foreach (VideoSummarySegment seg in Segments)
            {
                if (seg.StartTime <= dt && seg.EndTime >= dt)
                {
                      return seg.FileOffset;
                    
                }
            }
            return null;
        }

        
        /// <summary>
        /// Before the first segment, or after the last (wrapping around), this gives the first
        /// segment's offset; in a gap it gives the next segment's. Inside a segment, no case
        /// matches and the first segment's offset is returned.
        /// </summary>
        public TimeSpan GetNextSegmentStartFileOffset(DateTime dt)
        {
            for (int i = 0; i < Segments.Count; i++)
            {
                if (i == 0 && dt < Segments[i].StartTime)
                {
                   return Segments[i].FileOffset;
                }
                if (i == Segments.Count - 1 && dt > Segments[i].EndTime)
                {
                    
                    return Segments[0].FileOffset;
                }
                // Cross segments
                if (dt > Segments[i].EndTime && dt < Segments[i + 1].StartTime)
                {
                    return Segments[i + 1].FileOffset;
                }
            }
            return Segments[0].FileOffset;
        }

        

       

        /// <summary>
        /// Each segment covers [FileOffset, FileOffset + duration] in the file; the first one
        /// containing offset wins, otherwise the overall StartTime is returned.
        /// </summary>
        public DateTime GetTimeByFileOffset(TimeSpan offset)
        {
            DateTime dt = StartTime;
            foreach (VideoSummarySegment seg in Segments)
            {
                TimeSpan segFileOffsetStart = seg.FileOffset;
                TimeSpan segFileOffsetEnd = seg.FileOffset + seg.TotalPlaybackTime;
                if (offset >= segFileOffsetStart && offset <= segFileOffsetEnd)
                {
                    dt = seg.StartTime + (offset - segFileOffsetStart);
                    break;
                }
            }
            return dt;
        }

        #region GetPlaybackOffset + GetAbsoluteTimeByOffset
               
        /// <summary>
        /// Maps wall-clock time to the gap-free summary position. It returns null when dt is
        /// neither inside a segment nor near one's start.
        /// </summary>
        public TimeSpan? GetPlaybackOffset(DateTime dt)
        {
            TimeSpan tmpPlaybackOffset = TimeSpan.Zero;
            foreach (VideoSummarySegment seg in Segments)
            {
                if (seg.StartTime <= dt && seg.EndTime >= dt)
                {
                        return tmpPlaybackOffset + (dt - seg.StartTime);   
                }

                // Also accepts times within one second (10,000,000 ticks) of a segment start.
                // Example: second segment placed at 20 s, dt 0.5 s before its start → 19.5 s.
                if (Math.Abs(seg.StartTime.Ticks - dt.Ticks) < 10000000)
                    return tmpPlaybackOffset + (dt - seg.StartTime);

                tmpPlaybackOffset += seg.TotalPlaybackTime;
            }
            return null;
        }

        /// <summary>
        /// Inverse of GetPlaybackOffset. Example: segments of 20 s and 10 s, offset 25 s → second
        /// segment start + 5 s. An offset exactly at a boundary resolves to the earlier segment's
        /// end; out-of-range offsets give StartTime.
        /// </summary>
        public DateTime GetAbsoluteTimeByOffset(TimeSpan offset)
        {
            DateTime dt = StartTime;
            TimeSpan tmpPlaybackOffset = TimeSpan.Zero;
            foreach (VideoSummarySegment seg in Segments)
            {
                TimeSpan segStart = tmpPlaybackOffset;
                tmpPlaybackOffset += seg.TotalPlaybackTime;
                TimeSpan segEnd = tmpPlaybackOffset;
                if (offset >= segStart && offset <= segEnd)
                {
                    dt = seg.StartTime + offset - segStart;
                    break;
                }
            }
            return dt;
        }

        #endregion

        public DateTime GetObjectTime(int num)
        {
            // An index outside ObjectOffsets falls back to the summary start instead of throwing.
            if (num < 0 || num > ObjectOffsets.Count - 1)
                return StartTime;

            return GetAbsoluteTimeByOffset(ObjectOffsets[num]);
        }

        /// <summary>
        /// Times before the summary clamp to 0 and times after it clamp to the last index; a time
        /// in a gap maps to the following segment.
        /// </summary>
        public int GetSegmentNumber(DateTime dt)
        {
            if (dt < StartTime)
                return 0;

            if (dt > EndTime)
                return Segments.Count - 1;

            for (int i = 0; i < Segments.Count; i++)
            {
                VideoSummarySegment seg = Segments[i];
                if (dt >= seg.StartTime && dt <= seg.EndTime)
                {
                    return i;
                }
                // Cross segments
                if (dt > Segments[i].EndTime && dt < Segments[i + 1].StartTime)
                {
                    return i + 1;
                }

            }
            return Segments.Count - 1;
        }

        /// <summary>
        /// Offsets rise with index because metadata is sorted by first appearance. The method
        /// returns the last object whose offset is strictly below ts. Example: offsets [0, 5, 42]
        /// s, ts 5 → 0, ts 6 → 1.
        /// </summary>
        public int GetObjectNumber(TimeSpan ts)
        {
            if (ts < ObjectOffsets.First())
                return 0;

            if (ts > ObjectOffsets.Last())
                return ObjectOffsets.Count - 1;

            for (int i = ObjectOffsets.Count - 1; i >= 0; i--)
            {
                if (ObjectOffsets[i] < ts)
                    return i;
            }
            return 0;
        }
        #endregion
        #region Public properties

        /// <summary>
        /// Excludes the gaps between segments, unlike EndTime − StartTime.
        /// </summary>
        public override TimeSpan TotalPlaybackTime
        {
            get { return TotalPlaybackTime_; }
        }

        #endregion
    }

    #endregion
    #region Video summary data and playback event information

    /// <summary>
    /// Defaults mean "not found": zero file position and null segment start and summary position.
    /// </summary>
    public class VideoSummaryPositionData
    {
        public VideoSummaryPositionData()
        {
            FilePlaybackOffset = TimeSpan.Zero;
            SegmentStartFileOffset = null;
            PlaybackOffset = null;
        }

        public TimeSpan FilePlaybackOffset { get; set; }
        public TimeSpan? SegmentStartFileOffset { get; set; }
        public TimeSpan? PlaybackOffset { get; set; }
    }

    /// <summary>
    /// Per-object playback window and slider placement. Slider values are milliseconds on the
    /// summary slider; MergedEventNumber is -1 or the index of the group in MergedEventsList.
    /// </summary>
    public class PlaybackEventInfo
    {
        public ObjectMetaData EventMetaData { get; set; }
        /// <summary>
        /// File position matching StartPlaybackTime; set only for file sources.
        /// </summary>
        public TimeSpan StartPlaybackOffset { get; set; }
        public TimeSpan EventDuration { get; set; }
        /// <summary>
        /// Running playback time before this event's window within the summary.
        /// </summary>
        public TimeSpan StartEventDuration { get; set; }
        public double EventSliderValue { get; set; }
        public double StartSliderValue { get; set; }
        public double EndSliderValue { get; set; }
        public int MergedEventNumber { get; set; }
        public DateTime StartPlaybackTime { get; set; }
        public DateTime EndPlaybackTime { get; set; }



    }

    #endregion
}
