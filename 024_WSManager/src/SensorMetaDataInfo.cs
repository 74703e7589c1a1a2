using System;

namespace WSManager
{
    /// <summary>
    /// A helper class to keep track of a sensor's Subscription/Unsubscription progress.
    /// </summary>
    public class SensorMetaDataInfo
    {
        #region constructor

        /// <summary>
        /// A constructor that sets the Id in the SensorMetaDataInfo class.
        /// </summary>
        /// <param name="id">the id for this sensor</param>
        public SensorMetaDataInfo(uint id)
        {
            // Only Id is set here. Token and waitingCalls keep their default of zero until a
            // caller assigns them, so a new instance reports no requests in flight.
            this.Id = id;
        }
        #endregion constructor

        #region public members

        /// <summary>
        ///  A public member to hold the sensor Id
        /// </summary>
        public uint Id;
        /// <summary>
        ///  A public member to hold the sensor subscription/unsubscription event
        /// </summary>
        public uint Token;
        /// <summary>
        ///  A public member to hold the number of current requests in flight for this sensor
        /// </summary>
        public Int32 waitingCalls;

        #endregion public memebrs
    }
}
