/*
 * Exports a time range of recorded video from the current VMS plugin as a stream of bitmaps.
 * ExportVideo sets the range, turns on frame-rate measurement and asks the plugin to export. The
 * plugin raises SendImage for each frame. The handler stamps the run's start on the first frame,
 * starts the worker thread and buffers frames in VideoFramesList_ under a lock. The worker first
 * measures the frame rate from the buffered frames, then moves frames one at a time into
 * ImagesQueue_, turns those before the stop time into bitmaps and raises ExportImage. Once the end
 * flag is set and both buffers are empty, it raises EndExport. FinishExport stops the plugin,
 * unsubscribes and, through CloseThread, sets the end flag so the worker drains and stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BaseVideoPlugin;
using MiraTia.Utils;
using System.Drawing;

namespace VideoPluginFactory
{
  public class VideoPluginExportManager : VideoPluginManager
  {
    /// <summary>
    /// The logger is named after the base type VideoPluginManager, so this class's messages appear
    /// under that name.
    /// </summary>
    private log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(VideoPluginManager));
    private ExportImageHandler ExportImageDelegate_;
    private EndExportHandler EndExportDelegate_;
    /// <summary>
    /// Static, so it is shared by every instance. ExportVideo sets it and the worker clears it once
    /// the rate is known. While it is true, the worker forwards no frames.
    /// </summary>
    private static bool IsCalculateFrameRateStarted_=false;
    /// <summary>
    /// Seconds of playback to buffer before the frame rate is measured.
    /// </summary>
    private uint FrameRateCollectionTime_ = 3;
    private Queue<SendImageArgs> ImagesQueue_;
    /// <summary>
    /// Filled by the SendImage handler and drained by the worker, so every access that must be
    /// consistent locks on this list.
    /// </summary>
    private List<SendImageArgs> VideoFramesList_;
    /// <summary>
    /// Created unstarted here and again by RunSegmentVideoFromPlugin. The first frame of a run
    /// starts it.
    /// </summary>
    private Thread ImagesThread_;
    /// <summary>
    /// Playback time the newest buffered frame must reach before measuring, or the stop time if the
    /// range is shorter.
    /// </summary>
    private DateTime FrameRateTime_;
    private TimeSpan TimeToPlay_;
    private int ImagesCount_;
    /// <summary>
    /// Playback time of a run's first frame, as ticks since DateTime.MinValue. EndExportTime_ adds
    /// the range length to it, and CurExportSecond_ is the whole-second cursor that
    /// CalculateFramesByInterval advances.
    /// </summary>
    private TimeSpan StartExportTime_;
    private TimeSpan EndExportTime_;
    private long CurExportSecond_ = 0;
    /// <summary>
    /// The worker loop ends only when this is true and both buffers are empty. It is set by the
    /// plugin's end event or by CloseThread.
    /// </summary>
    private bool IsFinishReceiveImages_ = false;
    /// <summary>
    /// Cleared at the start of each segment so the next frame is treated as the run's first frame.
    /// </summary>
    private bool IsNextExportStarted_ = false;

    /// <summary>
    /// The base constructor runs first, so the plugin dictionary and _CurrentPlayingVms are already
    /// set when the handlers are subscribed.
    /// </summary>
    public VideoPluginExportManager(VideoPlugin videoPlugin, Int32 vmsId)
      : base(videoPlugin, vmsId)
    {
      RegisterExportEvents();
      ImagesQueue_ = new Queue<SendImageArgs>();
      VideoFramesList_ = new List<SendImageArgs>();

      ImagesThread_ = new Thread(OnImagesThread);
    }

    public VideoPluginExportManager(List<VMSConnectionInfo> connInfo, int vmsFrameDelay)
      : base(connInfo, vmsFrameDelay)
    { }

    /// <summary>
    /// Handlers are kept in ExportImageDelegate_, which the worker invokes once per forwarded
    /// frame.
    /// </summary>
    public event ExportImageHandler ExportImage
    {
      add
      {
        ExportImageDelegate_ += value;
      }
      remove
      {
        ExportImageDelegate_ -= value;
      }
    }

    /// <summary>
    /// Raised at once on a failed plugin export, by the worker when too few frames arrive, or after
    /// the worker has drained.
    /// </summary>
    public event EndExportHandler EndExport
    {
      add
      {
        EndExportDelegate_ += value;
      }
      remove
      {
        EndExportDelegate_ -= value;
      }
    }

    private void RegisterExportEvents()
    {
      VideoPlugin vp = MyVideoPluginsDictionary[_CurrentPlayingVms] as VideoPlugin;
      if (vp == null)
      {
        return;
      }
      vp.SendImage += new SendImageHandler(MyVideoPlugin_SendImage);
      vp.EndExport += new EndExportHandler(MyVideoPlugin_EndExport);      
    }

    /// <summary>
    /// On success only the flag is set, and the worker raises EndExport itself after forwarding the
    /// remaining frames.
    /// </summary>
    void MyVideoPlugin_EndExport(object sender, EndExportArgs args)
    {
      IsFinishReceiveImages_ = true;
      if (args.Success == false)
      {
        if (EndExportDelegate_ != null)
          EndExportDelegate_(this, args);
      }
    }

    /// <summary>
    /// Removing a new delegate instance works because delegates compare equal by target and method.
    /// </summary>
    private void UnRegiserExportEvents()
    {
      VideoPlugin vp = MyVideoPluginsDictionary[_CurrentPlayingVms] as VideoPlugin;
      if (vp == null)
      {
        return;
      }
      vp.SendImage -= new SendImageHandler(MyVideoPlugin_SendImage);
      vp.EndExport -= new EndExportHandler(MyVideoPlugin_EndExport);
    }

    /// <summary>
    /// Example: start 10:00:00 and finish 10:00:02 give TimeToPlay_ of 2 s, which is under the 3 s
    /// collection time, so FrameRateTime_ becomes the finish time.
    /// </summary>
    public void ExportVideo(string CameraID, DateTime start, DateTime finish, DateTime offset, bool playMode)
    {
      VideoPlugin vp = MyVideoPluginsDictionary[_CurrentPlayingVms] as VideoPlugin;
      if (vp == null)
      {
        return;
      }

      PlaybackStartTime_ = start;
      PlaybackStopTime_ = finish;
      vp.IsExportStarted = true;
      IsCalculateFrameRateStarted_ = true;
      TimeToPlay_ = TimeSpan.FromTicks(PlaybackStopTime_.Ticks - PlaybackStartTime_.Ticks);
      FrameRateTime_ = PlaybackStartTime_.AddSeconds(FrameRateCollectionTime_);      
      if (TimeToPlay_.TotalSeconds < FrameRateCollectionTime_)
        FrameRateTime_ = PlaybackStopTime_;
      ImagesCount_ = 0;

      s_log.Debug("Export time: " + TimeToPlay_.TotalSeconds);

      StartExportVideoFromPlugin(CameraID, PlaybackStartTime_, PlaybackStopTime_, offset, playMode);
    }

    /// <summary>
    /// Only flags the plugin and forwards the call. The counters and the measurement are reset only
    /// by ExportVideo.
    /// </summary>
    public void StartExportVideoFromPlugin(string CameraID, DateTime start, DateTime finish, DateTime offset, bool playMode)
    {
      VideoPlugin vp = MyVideoPluginsDictionary[_CurrentPlayingVms] as VideoPlugin;
      if (vp == null)
      {
        return;
      }
      vp.IsExportStarted = true;
      vp.ExportVideo(_CurrentPlayingVms, CameraID, start, finish, offset, playMode);      
    }

    /// <summary>
    /// Plays the next segment without measuring the rate again, so ExportFrameRate from the earlier
    /// measurement stays in use. IsNextExportStarted_ is reset so the segment's first frame
    /// restamps the start times.
    /// </summary>
    public void RunSegmentVideoFromPlugin(DateTime start, DateTime finish, DateTime offset)
    {
      VideoPlugin vp = MyVideoPluginsDictionary[_CurrentPlayingVms] as VideoPlugin;

      if (vp == null)
      {
        return;
      }

      ImagesCount_ = 0;
      vp.MovieOffset = offset;
      PlaybackStartTime_ = start;
      PlaybackStopTime_ = finish;
      IsNextExportStarted_ = false;

      TimeToPlay_ = TimeSpan.FromTicks(PlaybackStopTime_.Ticks - PlaybackStartTime_.Ticks);
      s_log.Debug("Export segment time: " + TimeToPlay_.TotalSeconds);

      vp.IsExportStarted = true;
      vp.RunPlayback(start, finish, start);
      ImagesThread_ = new Thread(OnImagesThread);         
    }

    /// <summary>
    /// Frames with a null image are dropped and do not count as the run's first frame.
    /// </summary>
    void MyVideoPlugin_SendImage(object sender, SendImageArgs args)
    {
      if (args.VideoImage_ != null)
      {
        if (IsNextExportStarted_ == false)
        {
          IsNextExportStarted_ = true;
          IsFinishReceiveImages_ = false;
          StartExportTime_ = TimeSpan.FromTicks(args.PlaybackTime_.Ticks);
          CurExportSecond_ = (long)StartExportTime_.TotalSeconds;
          // The end time is counted from the first frame received, not from the requested start
          // time.
          EndExportTime_ = StartExportTime_.Add(TimeToPlay_);

          // Starts the worker only on the first frame of a run and only when it is not already
          // running.
          if (ImagesThread_ != null && !ImagesThread_.IsAlive)
            ImagesThread_.Start();
        }

        lock (VideoFramesList_)
        {
          VideoFramesList_.Add(args);
        }
      }
    }

    private void OnImagesThread()
    {
      SendImageArgs el = null;
      bool isEnough = true;

      // Runs until the plugin has finished and both the buffer and the queue are empty.
      while (IsFinishReceiveImages_ == false || VideoFramesList_.Count > 0 || ImagesQueue_.Count > 0)
      {
        try
        {
          if (IsCalculateFrameRateStarted_)
          {
            SendImageArgs lastFrame = null;
            SendImageArgs firstFrame = null;
            int framesCount;
            lock (VideoFramesList_)
            {
              framesCount = VideoFramesList_.Count;
              if (framesCount > 0)
              {
                // On a List, ElementAt(count - 1) returns the newest buffered frame.
                lastFrame = VideoFramesList_.ElementAt(framesCount - 1);
                firstFrame = VideoFramesList_[0];
              }
            }

            if (lastFrame != null && (lastFrame.PlaybackTime_ >= FrameRateTime_ || IsFinishReceiveImages_))
            {
              // Waits until the buffered frames span the collection time, or until the plugin has
              // ended the export. The comparison uses only the Seconds component of the span.
              TimeSpan timeTo4th = lastFrame.PlaybackTime_ - firstFrame.PlaybackTime_;

              if (timeTo4th.Seconds < FrameRateCollectionTime_ && !IsFinishReceiveImages_)
              {
                Thread.Sleep(50);
                continue;
              }
              else
              {
                // With fewer than 10 frames the export is reported as failed, and the worker
                // returns without forwarding any frames.
                if (framesCount < 10)
                {
                  s_log.Info("No video for last 4 seconds, received images count = " + framesCount);
                  if (EndExportDelegate_ != null)
                    EndExportDelegate_(this, new EndExportArgs(false));
                  return;
                }
                // The rate counts gaps between frames, not frames. For example, 31 frames over 3
                // seconds gives (31 - 1) / 3 = 10 frames per second. A span under one second, from
                // an export that ended early, counts as one second.
                ExportFrameRate = (uint)((framesCount - 1) / Math.Max(timeTo4th.Seconds, 1));
                s_log.Debug("Export Frame Rate: " + ExportFrameRate);
                // Example: a 60 s range at 10 frames per second expects 60 × 10 = 600 images.
                ExportImagesCount = (uint)Math.Round(TimeToPlay_.TotalSeconds * ExportFrameRate);
                s_log.Debug("Expected Images Count: " + ExportImagesCount);
                IsCalculateFrameRateStarted_ = false;
              }
            }

            Thread.Sleep(50);
            continue;
          }

          // Moves one frame per pass. With the 50 ms sleeps this forwards at most about 20 frames
          // per second of wall time.
          lock (VideoFramesList_)
          {
            if (VideoFramesList_.Count > 0)
            {
              ImagesQueue_.Enqueue(VideoFramesList_[0]);
              VideoFramesList_.RemoveAt(0);
            }
          }

          if (ImagesQueue_.Count == 0)
          {
            Thread.Sleep(50);
            continue;
          }
          
          el = ImagesQueue_.Dequeue();
          // Frames at or after the stop time are consumed but not forwarded or counted.
          if (el.PlaybackTime_ < PlaybackStopTime_)
          {
            ImagesCount_ ++;
            Bitmap bmImg = DrawingUtils.ConvertByteArrayToBitmap(el.VideoImage_);
            ExportImageArgs imageArgs = new ExportImageArgs(bmImg, el.PlaybackTime_);
            if (ExportImageDelegate_ != null)
              ExportImageDelegate_(this, imageArgs);
          }

          Thread.Sleep(50);
        }
        catch (ThreadAbortException)
        {
          break;
        }
        catch (System.OutOfMemoryException)
        {
          // Out of memory stops the loop, and EndExport is then raised with Success false.
          isEnough = false;
          break;
        }
        catch (Exception ex)
        {
          // Any other error is logged and the loop goes on with the next pass.
          s_log.Error("OnImagesThread error: ", ex);
        }
      }

      s_log.Info("Exported Images Count: " + ImagesCount_);
      if (EndExportDelegate_ != null)
        EndExportDelegate_(this, new EndExportArgs(isEnough));
    }

    /// <summary>
    /// When isFromThread is false, it also makes the worker finish through CloseThread. The plugin
    /// is stopped before the handlers are removed.
    /// </summary>
    public void FinishExport(bool isFromThread)
    {
      if (VideoFramesList_ != null)
      {
        VideoFramesList_.Clear();
      }

      VideoPlugin vp = MyVideoPluginsDictionary[_CurrentPlayingVms] as VideoPlugin;
      if (vp != null)
      {
        vp.FinishExport();
        vp.IsExportStarted = false;
      }
      IsNextExportStarted_ = false;      
      UnRegiserExportEvents();

      if (!isFromThread)
        CloseThread();
    }
    
    /// <summary>
    /// Regroups buffered frames by whole playback seconds so that each second adds exactly
    /// ExportFrameRate frames to the queue, thinning or repeating frames as needed. With isEnd
    /// false it covers seconds up to one before the newest frame's second. With isEnd true it runs
    /// to one second past the end time.
    /// </summary>
    private void CalculateFramesByInterval(bool isEnd)
    {
      long endSecond = 0;
      try
      {
        if (VideoFramesList_.Count == 0)
          return;
        
        if (!isEnd)
          endSecond = (long)(TimeSpan.FromTicks(VideoFramesList_[VideoFramesList_.Count - 1].PlaybackTime_.Ticks).TotalSeconds) - 1;
        else
          endSecond = (long)EndExportTime_.TotalSeconds + 1;

        // Milliseconds between output frames: 10 frames per second gives 100 ms.
        double interval = 1000.0 / ExportFrameRate;
        SendImageArgs[] images = GetImagesByInterval(isEnd, interval, endSecond);
        if(images == null)
        {
          VideoFramesList_.RemoveAt(VideoFramesList_.Count - 1);
          return;
        }
        
        while (CurExportSecond_ < endSecond)
        {
          var countSecFrames = images.Where(f => TimeSpan.FromTicks(f.PlaybackTime_.Ticks).TotalSeconds >= CurExportSecond_ && TimeSpan.FromTicks(f.PlaybackTime_.Ticks).TotalSeconds < CurExportSecond_ + 1);
          // A two-second window holding exactly twice the rate is taken whole, which allows for
          // frames split unevenly across the second boundary.
          if (endSecond - CurExportSecond_ >= 2)
          {
            var combFrames = images.Where(f => TimeSpan.FromTicks(f.PlaybackTime_.Ticks).TotalSeconds >= CurExportSecond_ && TimeSpan.FromTicks(f.PlaybackTime_.Ticks).TotalSeconds < CurExportSecond_ + 2);
            if (combFrames != null && combFrames.Count() == 2 * ExportFrameRate)
            {              
              foreach (var image in combFrames)
              {
                ImagesQueue_.Enqueue(image);
              }

              CurExportSecond_ += 2;
              continue;
            }
          }

          if ((countSecFrames != null) && (countSecFrames.Count() == ExportFrameRate))
          {            
            foreach (var image in countSecFrames)
            {
              ImagesQueue_.Enqueue(image);
            }
            CurExportSecond_++;
            continue;
          }

          // The run's first second, and at the end its last second, pass through unchanged
          // whatever their count.
          if (CurExportSecond_ == (long)StartExportTime_.TotalSeconds || (isEnd && CurExportSecond_ == endSecond - 1))
          {
            foreach (var image in countSecFrames)
            {
              ImagesQueue_.Enqueue(image);
            }
            CurExportSecond_++;
            continue;
          }

          if (countSecFrames.Count() > ExportFrameRate)
          {
            double curTime = TimeSpan.FromTicks(countSecFrames.ElementAt(0).PlaybackTime_.Ticks).TotalMilliseconds;
            for (int i = 0; i < ExportFrameRate; i++)
            {
              // The tolerance uses integer division: with 12 frames in the second it is 1500 / 12
              // = 125 ms around each target time.
              var framesInTime = countSecFrames.Where(f => Math.Abs(curTime - TimeSpan.FromTicks(f.PlaybackTime_.Ticks).TotalMilliseconds) <= 1500/countSecFrames.Count());
              if (framesInTime.Count() == 0)
              {
                s_log.Info("no frame for timespan");
                continue;
              }

              ImagesQueue_.Enqueue(framesInTime.First());
              curTime += interval;
            }
          }        
          else
          {
            // Example at 10 frames per second: 7 frames give maxAddImages 3, so the first 3 are
            // enqueued twice, giving 10 in all. A lone frame is repeated 10 times.
            int maxAddImages = (int)ExportFrameRate - countSecFrames.Count();
            for(int i = 0; i < countSecFrames.Count(); i++)
            {
              var image = countSecFrames.ElementAt(i);
              ImagesQueue_.Enqueue(image);
              if (countSecFrames.Count() == 1)
              {
                for (int j = 0; j < ExportFrameRate - 1; j++)
                {
                  ImagesQueue_.Enqueue(countSecFrames.ElementAt(0));
                }
              }
              else if (countSecFrames.Count() == 2)
              {
                for (int j = 0; j < ExportFrameRate / 2; j++)
                {
                  ImagesQueue_.Enqueue(image);
                }
              }
              else if (maxAddImages <= countSecFrames.Count() && i < maxAddImages)
                ImagesQueue_.Enqueue(image);
            }
          }
          CurExportSecond_ ++;
        }
      }
      catch (Exception ex)
      {
        s_log.Error("CalculateFramesInInterval error: ", ex);
      }
    }

    /// <summary>
    /// Takes frames out of the shared buffer under its lock. Without isEnd it takes the frames
    /// older than one second before the newest frame's second and leaves the rest. With isEnd it
    /// takes every frame. It returns null if there is nothing to take.
    /// </summary>
    private SendImageArgs[] GetImagesByInterval(bool isEnd, double interval, long endSecond)
    {
      SendImageArgs[] sendimageArr = null;

      lock (VideoFramesList_)
      {
        if (VideoFramesList_.Count > 0)
        {
          if (!isEnd)
          {
            endSecond = (long)(TimeSpan.FromTicks(VideoFramesList_[VideoFramesList_.Count - 1].PlaybackTime_.Ticks).TotalSeconds) - 1;
            var frames = VideoFramesList_.Where(f => TimeSpan.FromTicks(f.PlaybackTime_.Ticks).TotalSeconds < endSecond);
            if (frames.Count() == 0)
            {
              VideoFramesList_.RemoveAt(VideoFramesList_.Count - 1);
              return null;
            }
            sendimageArr = new SendImageArgs[frames.Count()];
            frames.ToList().CopyTo(sendimageArr);
            VideoFramesList_.RemoveAll(f => TimeSpan.FromTicks(f.PlaybackTime_.Ticks).TotalSeconds < endSecond);
          }
          else
          {
            sendimageArr = new SendImageArgs[VideoFramesList_.Count];
            endSecond = (long)EndExportTime_.TotalSeconds + 1;
            VideoFramesList_.CopyTo(sendimageArr);
            VideoFramesList_.Clear();
          }         
        }
      }

      return sendimageArr;
    }
    
    /// <summary>
    /// Acts only while the worker runs. It sets the end flag and empties the queue, so the loop
    /// ends once VideoFramesList_ is empty, which FinishExport ensures by clearing it first.
    /// </summary>
    private void CloseThread()
    {
      if(ImagesThread_ != null && ImagesThread_.IsAlive)
      {
        s_log.Info("Export thread finish.");
        IsFinishReceiveImages_ = true;
        if (ImagesQueue_ != null)
        {
          ImagesQueue_.Clear();
        }
      }
    }
  }
}
