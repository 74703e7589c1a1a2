using System;
using System.Windows;
using System.Windows.Controls;
using log4net;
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
        PlaybackVideoMode = 2,

        // The search control's spellings: the inline player shows frames again (Normal) or hands
        // the video to the full resolution window (FullSize).
        Normal = PlaybackVideoMode,
        FullSize = PlaybackNoVideoMode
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

        // The search control's spellings for the same sizes: the path view's player
        // (NoCameraImage...; SidePanel with several sensors, Shrinked in the heat map), the video
        // summary's (Big/Mini one sensor, Regular/Small several, Medium/Tiny summary view; ...Wide
        // for wide images) and the thumbnail's.
        Thumbnail = TwoByTwo,
        NoCameraImage = NormalSingleSensor,
        NoCameraImageSidePanel = NormalMultipleSensors,
        NoCameraImageWide = WideSingleSensor,
        NoCameraImageSidePanelWide = WideMultipleSensors,
        NoCameraImageShrinked = ReducedHeatMapSingleSensor,
        NoCameraImageSidePanelShrinked = ReducedHeatMapMultipleSensor,
        Big = NormalSingleSensor,
        Regular = NormalMultipleSensors,
        Medium = NormalVideoSummary,
        PlaybackWide = WideSingleSensor,
        HeatMapWide = WideMultipleSensors,
        SummaryWide = WideVideoSummary,
        Mini = ReducedNormalSingleSensor,
        Small = ReducedNormalMultipleSensor,
        Tiny = ReducedNormalVideoSummary,
    }

    public delegate void SummaryBackEventHandler(object sender, EventArgs e);
    public delegate void SummaryNextEventHandler(object sender, EventArgs e);

    public delegate void ExtendVideoEventHandler(object sender, ExtendVideoEventArgs e);

    public delegate void ChangePlaybackSpeedEventHandler(object sender, ChangePlaybackSpeedEventArgs e);
}
