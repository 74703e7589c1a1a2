using System;
using System.Web;
using System.Web.Services;
using VideoOS.Common.Proxy.Server;
using System.Runtime.InteropServices;


namespace VideoOS.Sdk.SystemInformation
{
	/// <summary>
	/// Query object containing server time line information
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true),
    Guid("26E8A618-7B50-4a53-8F97-8E2C16DF56CF")]
	public class TimeLineInformation : ComInterfaces.ITimeLineInformation
	{
		/// <summary>
		/// Device ID, not nescesarely a recorder / camera ID
		/// </summary>
		private Guid _deviceId;
		/// <summary>
		/// XProtect Device type (gop, alert, archive, remote filter, etc.)
		/// </summary>

		private Guid _type;
		/// <summary>
		/// Absolute time of beginning of first element
		/// </summary>

		private DateTime _timeBegin;
		/// <summary>
		/// Number of ticks between each element
		/// </summary>

		private long _interval;
		/// <summary>
		/// Total number of elements
		/// </summary>

		private int _count;
		/// <summary>
		/// Raw data from server, use property data to decode specific type
		/// All data in Xml with root element unused
		/// </summary>
		private string _data;

		/// <summary>
		/// Constructor internal (not to be called by customer)
		/// </summary>
		internal TimeLineInformation()
		{
		}

		/// <summary>
		/// Constructor internal (not to be called by customer)
		/// </summary>
		internal TimeLineInformation( Guid deviceId, Guid type, DateTime begin, long interval, int count, string data )
		{
			_deviceId = deviceId;
			_type = type;
			_timeBegin = begin;
			_interval = interval;
			_count = count;
			_data = data;

			// Only UTC values are converted; Local and Unspecified values are kept as they are, so
			// BeginTime is treated as local time.
			if( _timeBegin.Kind == DateTimeKind.Utc )
				_timeBegin = _timeBegin.ToLocalTime();
		}

		/// <summary>
		/// Device ID, not nescesarely a recorder / camera ID
		/// </summary>
		public Guid DeviceId
		{
			get { return _deviceId; }
		}
		/// <summary>
		/// XProtect Device type (gop, alert, archive, remote filter, etc.)
		/// </summary>

		public Guid Type
		{
			get { return _type; }
		}
		/// <summary>
		/// Absolute time of beginning of first element in local time
		/// </summary>
		public DateTime BeginTime
		{
			get { return _timeBegin; }
		}
		/// <summary>
		/// Number of ticks between each element (DateTime.Ticks)
		/// </summary>
		public long Interval
		{
			get { return _interval; }
		}
		/// <summary>
		/// Total number of elements (count values not index based)
		/// </summary>
		public int Count
		{
			get { return _count; }
		}
		/// <summary>
		/// Raw data from server, use property data to decode specific type
		/// Type guid is standard:
		///		MediaDatabaseGOPGuid
		///		MediaDatabaseAlertGuid
		///		MediaDatabaseTamperGuid
		///		MediaDatabasePreAlarmGuid
		/// All data in Xml with root element unused
		/// </summary>
		public string Data
		{
			get { return _data; }
		}
	}
}
