/*
 * Each test writes a temporary history file and points a FilePluginManager at it through
 * MJPEGRecorderHistoryFile. It then checks that an event time inside a port's recording resolves
 * to the latest file started at or before that time. A time before any recording must resolve to
 * no file, no offset and no exported frames.
 */
using System;
using System.IO;
using FileVideoPlugin;
using VideoPluginFactory;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs against the native file reader stand-in (stubs/FileReader), which reads the recorder
    /// history: one section per agent port, one line per recorded file from its start time.
    /// </summary>
    public class FileVideoPluginTests
    {
        [Fact]
        public void GetEventOffset_MapsEventTimeToRecordedFileAndOffset()
        {
            string first = Path.GetTempFileName(), second = Path.GetTempFileName(), history = Path.GetTempFileName();
            try
            {
                // Port 4010 has first from Unix second 1700000000 and second from 1700000090. The
                // 4011 section comes earlier in the file.
                File.WriteAllText(history, "[4011]\n1700000050=" + first + "\n[4010]\n1700000000=" + first + "\n1700000090=" + second + "\n");
                var manager = new FilePluginManager { MJPEGRecorderHistoryFile = history };
                // The event is built as local time from Unix second 1700000100 plus 250 ms, on the
                // same clock as the history keys.
                DateTime eventTime = DateTimeOffset.FromUnixTimeSeconds(1700000100).LocalDateTime.AddMilliseconds(250);

                var query = new AVIFileThumbQuery { AmpPort = 4010, EventTime = eventTime, SourceStreamInfo = "record" };
                // second began at 1700000090, the latest start not after the event, so the offset
                // is 10 s + 250 ms = 10250 ms. The query's FilePath is set to that file.
                Assert.Equal(10250u, manager.GetEventOffset(query));
                Assert.Equal(second, query.FilePath);

                var beforeRecording = new AVIFileThumbQuery { AmpPort = 4010, EventTime = eventTime.AddMinutes(-5), SourceStreamInfo = "record" };
                // Five minutes earlier is before any 4010 entry, so the offset is 0 and FilePath
                // stays null. Only the null FilePath separates this from an event at a file's very
                // start.
                Assert.Equal(0u, manager.GetEventOffset(beforeRecording));
                Assert.Null(beforeRecording.FilePath);
            }
            finally
            {
                File.Delete(first); File.Delete(second); File.Delete(history);
            }
        }

        [Fact]
        public void ExportVideoFromFileToFile_ExportsRecordedSpanAndNothingWhenLookupFails()
        {
            string file = Path.GetTempFileName(), history = Path.GetTempFileName();
            try
            {
                File.WriteAllText(history, "[4010]\n1700000000=" + file + "\n");
                var manager = new FilePluginManager { MJPEGRecorderHistoryFile = history };
                int frames = 0;
                // Each ExportImage raise counts as one exported frame.
                manager.ExportImage += (sender, args) => frames++;
                DateTime start = DateTimeOffset.FromUnixTimeSeconds(1700000010).LocalDateTime;

                // The span from 1700000010 to 1700000011 lies inside the single recording and
                // yields eleven frames.
                manager.ExportVideoFromFileToFile("record", start, start.AddSeconds(1), 4010, null);
                Assert.Equal(11, frames);

                frames = 0;
                // A span before the recording raises no frames and does not throw.
                manager.ExportVideoFromFileToFile("record", start.AddMinutes(-5), start.AddMinutes(-5).AddSeconds(1), 4010, null);
                Assert.Equal(0, frames);
            }
            finally
            {
                File.Delete(file); File.Delete(history);
            }
        }
    }
}
