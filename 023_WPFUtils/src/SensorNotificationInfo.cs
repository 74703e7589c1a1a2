/*
 * Holds one sensor's notification state by numeric Id, with ASL start and end times, activity
 * flags and progress.
 */
using System;

namespace WPFUtils
{
    public class SensorNotificationInfo
    {
        public SensorNotificationInfo(uint iId) { Id = iId; }
        public string ASLEndTime = "";
        public uint Status;
        public uint Id;
        public DateTime ASLStartTime;
        public bool ASLIsActive;
        public bool ASLInProgress;
        public int ASLProgress;
    }
}
