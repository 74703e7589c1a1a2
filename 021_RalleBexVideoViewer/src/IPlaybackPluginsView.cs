using System;
using System.Windows;
using System.Windows.Controls;
using log4net;
using RalleBex.CommonUtility.UI;
using RalleBex.Data;

namespace RalleBex.VideoViewer
{
    /// <summary>
    /// Explicit numbers keep each member's value stable if members are reordered or added.
    /// </summary>
    public enum PlaybackVisualMode
    {
        PlaybackNoVideoMode = 0,
        PlaybackMediaMode = 1,
        PlaybackVideoMode = 2
    }

    /// <summary>
    /// Values run from 0 to 14 with no gaps: grid layouts first, then the Normal, Wide and Reduced
    /// variants.
    /// </summary>
    public enum PlaybackVideoSize
    {
        TwoByTwo = 0,
        ThreeByThree = 1,
        TwoByThree = 2,
        ThreeByFour = 3,

        NormalSingleSensor = 4,

        NormalMultipleSensors = 5,

        NormalVideoSummary = 6,

        WideSingleSensor = 7,

        WideMultipleSensors = 8,

        WideVideoSummary = 9,

        ReducedNormalSingleSensor = 10,

        ReducedNormalMultipleSensor = 11,

        ReducedNormalVideoSummary = 12,
        
        ReducedHeatMapSingleSensor = 13,

        ReducedHeatMapMultipleSensor = 14,
    }

    public delegate void SummaryBackEventHandler(object sender, EventArgs e);
    public delegate void SummaryNextEventHandler(object sender, EventArgs e);

    /// <summary>
    /// The event parameter for ExtendVideoEvent.
    /// </summary>
    public class ExtendVideoEventArgs : System.EventArgs
    {
        /// <summary>
        /// Preset durations a request may carry. Duration is a plain int and is not limited to
        /// these three.
        /// </summary>
        public const int Option1 = 60;
        public const int Option2 = 150;
        public const int Option3 = 300;
        public int Duration { set; get; }
    }
    public delegate void ExtendVideoEventHandler(object sender, ExtendVideoEventArgs e);

    public class ChangePlaybackSpeedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Members are numbered implicitly from 0, so inserting one shifts the values of those
        /// after it.
        /// </summary>
        public enum Speed { X30, X60, X300};
        private Speed speed;
        public void SetSpeed(Speed speed)
        {
            this.speed = speed;
        }
    }
    public delegate void ChangePlaybackSpeedEventHandler(object sender, ChangePlaybackSpeedEventArgs e);
}
