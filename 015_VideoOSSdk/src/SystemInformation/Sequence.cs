using System;
using System.Runtime.InteropServices;

using VideoOS.Sdk.SystemInformation.ComInterfaces;
using VideoOS.Sdk.SystemInformation.RecorderServices;
namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// Holds the begin, trigger and end time of a recorded sequence.
    /// </summary>
    [Guid("18CD36A9-8084-4b7b-B889-E449C7099BCB")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class Sequence : ISequence
    {
        #region internal data
        private DateTime _timeBegin, _timeTrigged, _timeEnd;
        #endregion

        /// <summary>
        /// Leaves all three times at DateTime.MinValue.
        /// </summary>
        internal Sequence()
        {
        }

        internal Sequence(DateTime begin, DateTime trigger, DateTime end)
        {
            _timeBegin = begin;
            _timeTrigged = trigger;
            _timeEnd = end;
            // Only values marked Utc are converted. Local and Unspecified values are kept as they
            // are, so an Unspecified value that is really UTC stays off by the local offset.
            if (_timeBegin.Kind == DateTimeKind.Utc)
                _timeBegin = _timeBegin.ToLocalTime();

            if (_timeTrigged.Kind == DateTimeKind.Utc)
                _timeTrigged = _timeTrigged.ToLocalTime();
            if (_timeEnd.Kind == DateTimeKind.Utc)
                _timeEnd = _timeEnd.ToLocalTime();
        }
        #region ISequence Members

        /// <summary>
        /// Begin time of the sequence.
        /// </summary>
        public DateTime BeginTime
        {
            get { return _timeBegin; }
        }

        /// <summary>
        /// Trigger time of the sequence.
        /// </summary>
        public DateTime TriggerTime
        {
            get { return _timeTrigged; }
        }

        /// <summary>
        /// End Time of the sequence.
        /// </summary>
        public DateTime EndTime
        {
            get { return _timeEnd; }
        }
        #endregion
    }
}
