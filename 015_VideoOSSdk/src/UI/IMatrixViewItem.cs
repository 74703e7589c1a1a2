using System.Drawing;
using VideoOS.Sdk.UI;

namespace VideoOS.Sdk.UI
{
    /// <summary>
    /// Interface for a control that lives in a matrix.
    /// </summary>
    internal interface IMatrixViewItem 
    {
        /// <summary>
        /// The <see cref="MatrixView"/> that the item lives in.
        /// </summary>
        MatrixView MatrixView { get; }
        /// <summary>
        /// Is control a hotspot?
        /// </summary>
        bool IsHotspot { get; }
        /// <summary>
        /// Is control maximized?
        /// </summary>
        bool IsMaximized { get; }
        /// <summary>
        /// Is control connected to server?
        /// </summary>
        bool IsConnected { get; }
        /// <summary>
        /// Size of the control.
        /// </summary>
        Size Size { get; }
        /// <summary>
        /// The location of the control relative to parent's coordinate system.
        /// </summary>
        Point Location { get; }

        /// <summary>
        /// Method to maximize child control.
        /// </summary>
        void Maximize();
        /// <summary>
        /// Method to restore child control.
        /// </summary>
        void Restore();

        /// <summary>
        /// Name of the control.
        /// </summary>
        string Name { get; }
    }
}
