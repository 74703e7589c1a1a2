using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// Arguments represents an event where the VMS has been refreshed.
    /// </summary>
    public class VmsRefreshedArgs : EventArgs
    {
        /// <summary>
        /// Gets the identifier of the VMS that has been updated.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public uint Id { get; private set; }

        /// <summary>
        /// Gets the number cameras after the refresh.
        /// </summary>
        /// <value>
        /// The number cameras.
        /// </value>
        public int NumCameras { get; private set; }

        /// <summary>
        /// Gets a value indicating whether an error occurred while refreshing.
        /// </summary>
        /// <value>
        ///   <c>true</c> on error; otherwise, <c>false</c>.
        /// </value>
        public bool Error { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VmsRefreshedArgs"/> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="numCameras">The number cameras.</param>
        /// <param name="error">if set to <c>true</c> [error].</param>
        public VmsRefreshedArgs(uint id, int numCameras, bool error)
        {
            // An error refresh still carries a camera count, so check Error before trusting
            // NumCameras.
            Id = id;
            NumCameras = numCameras;
            Error = error;
        }
    }
}
