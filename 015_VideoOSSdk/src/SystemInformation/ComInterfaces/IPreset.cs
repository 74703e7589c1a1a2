using System;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// This interface is the interface for the <see cref="Preset"/> class.
    /// </summary>
    [ComVisible(true), Guid("A3AA48A9-3880-476b-8AC4-1A248A811BB2"), 
     InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPreset
    {
        /// <summary>
        /// Gets the full name of the Preset. 
        /// </summary>
        /// <remarks>The full name is composed out of the recorder name, camera name, number of preset position and preset position name. </remarks>
        string FullName { get; }
        /// <summary>
        /// Returns name of the preset. 
        /// </summary>
        /// <remarks>If a name is associated with a preset number then it will be returned. If no name is associated with a preset number then the number will be returned.</remarks>
        string Name { get; }


        /// <summary>
        /// Returns the <see cref="Camera">Camera</see> object holding the Preset.
        /// </summary>
        Camera Camera { get; }

        /// <summary>
        /// Returns the <see cref="Recorder">Recorder</see> class for accessing information about the Recorder system object.
        /// </summary>
        Recorder Recorder { get; }

        /// <summary>
        /// Calls the <see cref="Camera.GoToPreset">GoToPreset</see> method on the camera owning the preset with number corresponding to "number" in the preset object.
        /// </summary>
        void MoveTo();
    }
}
