using System;
using VideoOS.Sdk.SystemInformation;

using System.Runtime.InteropServices;

using VideoOS.Sdk.SystemInformation.ComInterfaces;
namespace VideoOS.Sdk.UI
{
    /// <summary>
    /// Event Arguments when an image is received.
    /// </summary>
    [Guid("F9488E0A-6031-42a5-8789-E51B1F93CC22")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ImageReceivedEventArgs: EventArgs, IImageReceivedEventArgs
    {
        private System.DateTime _time;
        /// <summary>
        /// The private constructor stops code outside the class from creating arguments without a
        /// time.
        /// </summary>
        private ImageReceivedEventArgs()
        {
        }

        internal ImageReceivedEventArgs(System.DateTime time)
        {
            // The time is stored as given, with no conversion of its Kind.
            _time = time;
        }
        #region IImageReceivedEventArgs Members

        /// <summary>
        /// Time of image from video source.
        /// MinValue means time unknown.
        /// </summary>
        public System.DateTime Time
        {
            get { return _time; }
        }

        #endregion
    }
}
