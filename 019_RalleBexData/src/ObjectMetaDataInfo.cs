/*
 * Turns a live ObjectMetaData into a flat, serializable snapshot made only of primitive values,
 * strings, arrays and copied gateway objects. The constructor reads the sensor's identity fields
 * into top-level fields, turns the reference image into bytes and writes the event rectangle out
 * as invariant-culture text. It also splits the color list into two parallel arrays and copies the
 * query results and event boxes into arrays.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using BaseVideoPlugin;
using MiraTia.Data.Contracts;
using WSManager.ViGateway;
using ContractsColor = System.Windows.Media.Color;
using Point = System.Windows.Point;

namespace RalleBex.Data
{
    /// <summary>
    /// All state lives in public fields, and runtime serialization writes those fields.
    /// </summary>
    [Serializable]
    public class ObjectMetaDataInfo
    {
        public uint AgentId;
        public uint AmpPort;
        public string AgentDevice;
        public string SourceStreamInfo;
        public ulong ObjectId;
        public DateTime EventTime;
        public DateTime BirthTime;
        /// <summary>
        /// Stays null when the source object has no reference image.
        /// </summary>
        public byte[] ReferenceImage = null;
        public uint SensorId;
        public int VmsId;
        public string SensorName;
        public float Height;
        public float Speed;
        public float Direction;
        public float RawLandscapeWidth;
        public float RawPortraitWidth;
        public float Width;
	    /// <summary>
	    /// ObjectColors and ColorPercents are parallel: index i in both arrays describes the same
	    /// color.
	    /// </summary>
	    public string[] ObjectColors;
	    public float[] ColorPercents;
        /// <summary>
        /// Held as text, not as a rectangle object; stays null when the source rectangle is null.
        /// </summary>
        public string EventRectangle;
        public bool ZoomedThumbs;
        public Size ImageResolution;
        public QueryResultObjectInstance[] ObjectTrail;
        public MetadataObjectCharacteristics ObjectCharacteristics;
        public QueryResultObject[] QueryResultObjects;
        public Box[] EventBoxes;

        /// <summary>
        /// objectMetaData, its Sensor, ObjectColors and QueryResultObjects are dereferenced without
        /// null checks, so each must be non-null.
        /// </summary>
        public ObjectMetaDataInfo(ObjectMetaData objectMetaData)
        {
            AgentId = objectMetaData.Sensor.AgentId;
            AmpPort = objectMetaData.Sensor.AMPPort;
            AgentDevice = objectMetaData.Sensor.AgentDevice;
            SourceStreamInfo = objectMetaData.Sensor.SourceStreamInfo;
            BirthTime = objectMetaData.BirthTime;
            Direction = objectMetaData.Direction;
            EventTime = objectMetaData.EventTime;
            Height = objectMetaData.Height;
            ObjectId = objectMetaData.ObjectId;
            ObjectCharacteristics = objectMetaData.ObjectCharacteristics;
            RawLandscapeWidth = objectMetaData.RawLandscapeWidth;
            // RawPortraitWidth is copied alongside RawLandscapeWidth so both widths are kept in the
            // snapshot.
            RawPortraitWidth = objectMetaData.RawPortraitWidth;

			// The reference image must be a BitmapSource at runtime, or the cast throws
			// InvalidCastException.
			if(objectMetaData.ReferenceImage!=null)
                ReferenceImage = DataUtils.BitmapFrameToByteArray((System.Windows.Media.Imaging.BitmapSource)objectMetaData.ReferenceImage);
			
			SensorId = objectMetaData.Sensor.Id;
			VmsId = objectMetaData.Sensor.VmsId;
			SensorName = objectMetaData.Sensor.Name;
			Speed = objectMetaData.Speed;
			Width = objectMetaData.Width;
                        if (objectMetaData.EventRectangle != null)
                        {
                            // The invariant culture keeps the text the same whatever the machine's
                            // culture setting is.
                            EventRectangle = objectMetaData.EventRectangle.ToString(CultureInfo.InvariantCulture);
                        }
			// Both arrays take the color count, so an empty color list gives two empty arrays and
			// the loop does not run.
			ObjectColors = new string[objectMetaData.ObjectColors.Count];
            ColorPercents = new float[objectMetaData.ObjectColors.Count];
            ZoomedThumbs = objectMetaData.ZoomedThumb;
            ImageResolution = objectMetaData.ImageResolution;
            for (int i = 0; i < objectMetaData.ObjectColors.Count; i++)
            {
                ObjectColors[i] = objectMetaData.ObjectColors[i].Hex;
                // Each color entry is cast to WPFBrushPercent, so an entry of any other type
                // throws InvalidCastException partway through the loop.
                ColorPercents[i] = ((WPFBrushPercent)objectMetaData.ObjectColors[i]).PercentAsFloat;
            }
            QueryResultObjects = objectMetaData.QueryResultObjects.ToArray();
            // Unlike QueryResultObjects, EventBoxes is optional and stays null when the source has
            // none.
            if (objectMetaData.EventBoxes != null)
                EventBoxes = objectMetaData.EventBoxes.ToArray();
        }
    }
}
