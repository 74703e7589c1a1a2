// Stand-in for WPFMediaKit's DirectShow media detector (WPFMediaKit.DirectShow.MediaPlayers), used
// by 008's DShowHelper. It reads the main header of an AVI file (size, frame rate, length) and
// gives a blank frame of that size for any position: there is no DirectShow decoder here.
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WPFMediaKit.DirectShow.MediaPlayers
{
    /// <summary>
    /// LoadMedia throws InvalidDataException unless an avih chunk lies within the first 256 bytes.
    /// WPFMediaKit's detector opens any file DirectShow can read and decodes real frames.
    /// </summary>
    public enum MediaState { Manual, Play }

    public enum MediaPositionFormat { MediaTime }

    public enum VideoRendererType { EnhancedVideoRenderer }

    public class MediaDetector : IDisposable
    {
        public Size VideoResolution { get; private set; }
        public TimeSpan VideoStreamLength { get; private set; }
        public double FrameRate { get; private set; }

        public void LoadMedia(string fileName)
        {
            byte[] head = new byte[256];
            int n;
            using (FileStream file = File.OpenRead(fileName))
                n = file.Read(head, 0, head.Length);
            int avih = -1;
            for (int i = 12; i + 48 <= n && avih < 0; i++)
                if (head[i] == 'a' && head[i + 1] == 'v' && head[i + 2] == 'i' && head[i + 3] == 'h')
                    avih = i;
            if (avih < 0)
                throw new InvalidDataException("Not an AVI file: " + fileName);
            uint microSecPerFrame = BitConverter.ToUInt32(head, avih + 8);
            uint frames = BitConverter.ToUInt32(head, avih + 24);
            FrameRate = microSecPerFrame == 0 ? 0 : 1000000.0 / microSecPerFrame;
            VideoStreamLength = TimeSpan.FromTicks((long)frames * microSecPerFrame * 10);
            VideoResolution = new Size(BitConverter.ToUInt32(head, avih + 40), BitConverter.ToUInt32(head, avih + 44));
        }

        public BitmapSource GetImage(TimeSpan position)
        {
            if (position > VideoStreamLength || VideoResolution.Width < 1 || VideoResolution.Height < 1)
                return null;
            int width = (int)VideoResolution.Width, height = (int)VideoResolution.Height;
            return BitmapSource.Create(width, height, 96, 96, PixelFormats.Gray8, null, new byte[width * height], width);
        }

        public void Dispose()
        {
        }
    }
}
