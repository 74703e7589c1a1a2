/*
 * Event argument classes that carry data from the search control to its event handlers. One holds
 * an ObjectMetaData array together with an ObjectTrailConsumer, one holds a sensor ID and a
 * reference image, and one holds a sequence of ObjectMetaData.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using RalleBex.Data;

namespace RalleBex.SearchControl
{    
    public class RequestObjectTrailsEventAgrs : EventArgs
    {
        ObjectMetaData[] MDList_;
        ObjectTrailConsumer TrailConsumer_;

        public ObjectTrailConsumer TrailConsumer
        {
            get { return TrailConsumer_; }
        }

        public ObjectMetaData[] MDList
        {
            get { return MDList_; }
        }

        /// <summary>
        /// Stores both references as given, without copying the array, and exposes them only
        /// through read-only properties.
        /// </summary>
        public RequestObjectTrailsEventAgrs(ObjectMetaData[] mdList, ObjectTrailConsumer consumer)
        {
            MDList_ = mdList;
            TrailConsumer_ = consumer;
        }
    }

    public class UpdateRefImageAgrs : EventArgs
    {
        public uint SensorID;

        public ImageSource SensorRefImage;

        public UpdateRefImageAgrs(uint id, ImageSource image)
        {
            SensorID = id;
            SensorRefImage = image;
        }
    }

    public class DeleteObjectsEventArgs : EventArgs
    {
        /// <summary>
        /// A public field that handlers can reassign; the constructor stores the sequence without
        /// enumerating it.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ObjectMetaData> MdList;

        public DeleteObjectsEventArgs(System.Collections.Generic.IEnumerable<ObjectMetaData> mdList)
        {
            this.MdList = mdList;
        }
    }    
}
