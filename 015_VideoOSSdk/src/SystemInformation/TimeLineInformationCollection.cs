using System.Collections.Generic;
using System.Collections.ObjectModel;
using VideoOS.Sdk.SystemInformation.RecorderServices;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// Time line information returned by a recorder.
    /// </summary>
    public class TimeLineInformationCollection : ReadOnlyCollection<TimeLineInformation>, ComInterfaces.ITimeLineInformationCollection
    {
        internal TimeLineInformationCollection()
            : base(new List<TimeLineInformation>())
        {
        }

        /// <summary>
        /// Appends the entries the recorder returned; the interval is kept in microseconds.
        /// </summary>
        internal void CreateTimeLineInformationCollection(TimeLineInformationData[] data)
        {
            foreach (TimeLineInformationData entry in data)
                Items.Add(new TimeLineInformation(entry.DeviceId, entry.Type, entry.BeginTime, entry.Interval.MicroSeconds, entry.Count, entry.Data));
        }

        TimeLineInformation ComInterfaces.ITimeLineInformationCollection.this[int index]
        {
            get { return this[index]; }
        }

        /// <summary>
        /// Enumerates the entries.
        /// </summary>
        new public IEnumerator<TimeLineInformation> GetEnumerator()
        {
            return base.GetEnumerator();
        }
    }
}
