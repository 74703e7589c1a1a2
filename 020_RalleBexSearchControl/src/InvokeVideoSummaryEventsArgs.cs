/*
 * Event data that carries a list of object metadata for a video summary. The constructor stores
 * the given list reference and starts with an empty sensor name, sensor id 0 and StopVideoSummary
 * false.
 */
using System;
using System.Collections.Generic;
using RalleBex.Data;

namespace RalleBex.SearchControl
{
    public class InvokeVideoSummaryEventsArgs : EventArgs
    {
        public InvokeVideoSummaryEventsArgs(List<ObjectMetaData> mdList)
        {
            this.MetadataList = mdList;
            this.SensorName = string.Empty;
            this.SensorId = 0;
            this.StopVideoSummary = false;
        }
        public List<ObjectMetaData> MetadataList { get; set; }
        public string SensorName { get; set; }
        public UInt32 SensorId { get; set; }
        public bool StopVideoSummary { get; set; }
    }
}
