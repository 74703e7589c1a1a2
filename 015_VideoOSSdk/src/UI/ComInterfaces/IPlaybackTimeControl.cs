using System;
using System.ComponentModel;

using VideoOS.Sdk.SystemInformation;
using VideoOS.Sdk.SystemInformation.ComInterfaces;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.UI.ComInterfaces
{
    /// <summary>
    /// This interface is the interface to the SDK developer for the <see cref="PlaybackTimeControl">PlaybackTimeControl</see> class. It contains events, properties and methods
    /// to provide the <see cref="PlaybackTimeControl">PlaybackTimeControl</see> with information and methods for generic usage of the SDK-DLLs in COM-enabled environments like C, Java, COM-enabled scripting language, etc.
    /// </summary>
    [Guid("2742D549-CB77-4163-8CAF-581468085A9C"),
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
    ComVisible(true)]
    public interface IPlaybackTimeControl
    {
        /// <summary>
        /// Scale value is for converting seconds to days! So 2.0 will be scale of 2 days to 1 second. Decimal values are therefore allowed.
        /// </summary>
        [DefaultValue(1.0)]
        double Scale { get; set; }

        /// <summary>
        /// Gets or sets the play direction and state.
        /// </summary>
        [Browsable(false)]
        PlayState Play { get; set; }

        /// <summary>
        /// This property determines the actual time in the recorded datastream to focus on. The trigger comes from outside in for example a smoother moving frame. (+/-1-2 seconds precision is normal). 
        /// </summary>
        DateTime Time { get; set; }

        /// <summary>
        /// Gets whether playback is playing. Indicates whether the playback is either in a Play forward/Reverse or it is stopping.
        /// </summary>
        bool IsPlaying { get; }

        /// <summary>
        /// Transisions to Stop state.
        /// </summary>
        void StopPlayback();

        /// <summary>
        /// Method for setting play back time.
        /// </summary>
        void SetPlaybackTime(DateTime time);

        /// <summary>
        /// Method for setting the playback time with specified fire event.
        /// </summary>
        void SetPlaybackTime(double time, bool fire);

        /// <summary>
        /// Method for getting the playback time.
        /// </summary>
        double GetPlaybackTime();
    }
}
