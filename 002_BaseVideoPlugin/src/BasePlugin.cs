/*
 * Gives every plugin a playback speed that starts at Normal, plus a speed-change capability flag
 * and the three speed values.
 */
namespace BaseVideoPlugin
{
	public abstract class BasePlugin
	{
		public PlaybackSpeed PlaybackSpeed { get; set; }
		public BasePlugin()
		{
			PlaybackSpeed = BaseVideoPlugin.PlaybackSpeed.Normal;
		}
	}

	public class PluginCapabilities
	{
		public bool CanChangeSpeed { get; set; }
		public PluginCapabilities()
		{
		}
	}

	public enum PlaybackSpeed
	{
		Normal = 0,
		Slow = 1,
		Fast = 2
	}
}
