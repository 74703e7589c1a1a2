using System;
using System.Collections.Generic;

namespace WSManager
{
    /// <summary>
    /// A Class representing the MetaDataLatest event arguments
    /// </summary>
    public class MetaDataLatestEventArgs : EventArgs
    {
        #region constructor

        /// <summary>
        /// A constructor for the Metadata latest event arguments. It initializes the class with a list of 
        /// metadata and the sensor id that this metadata is for.
        /// </summary>
        /// <param name="sensorId">the sensor's id</param>
        /// <param name="metaDataList">A list of MetaData</param>
        public MetaDataLatestEventArgs(uint sensorId, List<string> metaDataList)
        {
            // The list is stored as given, not copied, so changes made later by the sender or by
            // any handler are seen by everyone holding these arguments. A null list is accepted
            // without a check.
            this.MetaDataList = metaDataList;
            this.SensorId = sensorId;
        }

        #endregion constructor

        #region public members

        /// <summary>
        /// A public  member that contains the list of MetaData
        /// </summary>
        public List<string> MetaDataList;

        /// <summary>
        /// A public member that contains a Sensor Id
        /// </summary>
        public uint SensorId;

        #endregion public members
    }
}
