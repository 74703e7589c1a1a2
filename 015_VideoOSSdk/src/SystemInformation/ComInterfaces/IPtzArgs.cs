using System;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// Provides the position and speed values for a PTZ movement.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch), 
     ComVisible(true), 
     Guid("9FCBD28F-1572-4572-866D-D5490E9B6105")]
    public interface IPtzArgs
    {
        /// <summary>
        /// Gets or sets the pan value.
        /// </summary>
        double Pan { get; set; }

        /// <summary>
        /// Gets or sets the tilt value.
        /// </summary>
        double Tilt { get; set; }

        /// <summary>
        /// Gets or sets the zoom value.
        /// </summary>
        double Zoom { get; set; }

        /// <summary>
        /// Gets or sets the pan speed.
        /// </summary>
        double PanSpeed { get; set; }

        /// <summary>
        /// Gets or sets the tilt speed.
        /// </summary>
        double TiltSpeed { get; set; }

        /// <summary>
        /// Gets or sets the zoom speed.
        /// </summary>
        double ZoomSpeed { get; set; }
    }
}
