/*
 * Holds one frame's bytes with its byte count, two timestamps and the VMS camera id. The second
 * constructor also records trail start and end times. Both constructors read Frame.Length, so
 * passing a null frame throws.
 */
using System;

namespace VMSAdapterPlugin
{
  public  class VMSFrameData
    {
        public VMSFrameData(byte[] frame, double timeStamp, double imageTimeStamp, string vmsCameraId)
        {
            try
            {
                Frame = frame;
                // The size is the array length cast to uint, so a 1024-byte frame gives 1024.
                FrameSize = (uint)Frame.Length;
                TimeStamp = timeStamp;
                ImageTimeStamp = imageTimeStamp;
                VmsCameraId = vmsCameraId;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public VMSFrameData(byte[] frame, double timeStamp, double imageTimeStamp, string vmsCameraId, DateTime trailStartTime, DateTime trailEndTime)
        {
            try
            {
                Frame = frame;
                FrameSize = (uint)Frame.Length;
                TimeStamp = timeStamp;
                ImageTimeStamp = imageTimeStamp;
                VmsCameraId = vmsCameraId;
                TrailStartTime = trailStartTime;
                TrailEndTime = trailEndTime;

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// The finalizer only drops the reference to the byte array.
        /// </summary>
        ~VMSFrameData()
        {
            Frame = null;
        }

        public byte[] Frame;
        public UInt32 FrameSize;
        public double TimeStamp;
        public double ImageTimeStamp;
        /// <summary>
        /// Both trail times keep DateTime's default value when the first constructor is used.
        /// </summary>
        public DateTime TrailStartTime;
        public DateTime TrailEndTime;
        public string VmsCameraId;
        /// <summary>
        /// Neither constructor sets SensorId, so it stays 0 until assigned.
        /// </summary>
        public uint SensorId;
    }
}
