/*
 * Plain holder for one sensor's name, stream info, feed URI and IP address; each starts null.
 */
namespace BaseVideoPlugin
{
	public class SensorInfo
	{
		public string Name;
		public string SourceStreamInfo;
		public string FeedUri;
		public string IpAddress;

		public SensorInfo()
		{
		}
	}
}
