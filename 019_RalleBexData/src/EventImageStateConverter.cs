/*
 * Turns an event image's retrieval state into the localized placeholder text shown for it in a
 * multi-binding. value[0] is the EventImageState. For the NoSdk state, value[1] may be the
 * VideoPluginType, which is used to name the missing SDK. Messages start with blank lines.
 * Received gives no text, and any state not listed falls through to the failed-retrieval message.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RalleBex.Data.Properties;
using BaseVideoPlugin;
using VideoPluginFactory;

namespace RalleBex.Data
{
    [ValueConversion(typeof(EventImageState), typeof(String))]
    public class EventImageStateConverter : IMultiValueConverter
    {
		[SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId = "System.String.Format(System.String,System.Object,System.Object,System.Object)")]
		public Object Convert(Object[] value, Type targetType, Object parameter, CultureInfo culture)
        {
            // value[0] must be a boxed EventImageState; null or any other type makes this unboxing
            // cast throw.
            EventImageState state = (EventImageState)value[0];

            if (state == EventImageState.Retrieving)
            {
                return String.Format("\r\n\r\n\r\n\r\n{0}", Resources.RES_RetrieveImage);
            }

            if (state == EventImageState.NoFile)
            {
                return String.Format("\r\n\r\n\r\n\r\n{0}", Resources.RES_ClipNotPresent);
            }

            if (state == EventImageState.Received)
            {
                return String.Empty;
            }

            if (state == EventImageState.NoRecording)
            {
                return String.Format("\r\n\r\n\r\n\r\n{0}", Resources.Res_NoRecordingAvailable);
            }

            if (state == EventImageState.NoSdk)
            {
                // value[1] is read only for NoSdk, so bindings for other states do not need it. A
                // null or non-plugin value takes the generic message below.
                if (value[1] is VideoPluginType)
                {
                    VideoPluginType vmsType = (VideoPluginType)value[1];

                    if(vmsType == VideoPluginType.QLearning)
                    {
                        // For QLearning the enum value Retrieving itself is returned, not a
                        // string.
                        return EventImageState.Retrieving;
                    }
                    else
                    {
                        // Uses three leading line breaks instead of four. MSG_SDKNotInstalled is
                        // used as a format string and filled with the VMS name that
                        // VideoPluginFactory gives for the type.
                        return String.Format("\r\n\r\n\r\n{0}", String.Format(Resources.MSG_SDKNotInstalled, VideoPluginFactory.VideoPluginFactory.GetVMSNameByType(vmsType)));
                    }
                }
                else
                {
                    return String.Format("\r\n\r\n\r\n\r\n{0}", Resources.Res_NoSdk);
                }
            }

            if (state == EventImageState.NoCiscoSdk)
            {
                return String.Format("\r\n\r\n\r\n\r\n{0}", Resources.Res_NoCiscoSDK);
            }

            if (state == EventImageState.UnsupportedOS)
            {
                return String.Format("\r\n\r\n\r\n\r\n{0}", Resources.Res_UnsupportedOS);
            }

            if (state == EventImageState.NoConnection)
            {
                return String.Format("\r\n\r\n\r\n\r\n{0}", Resources.Res_NoConnect);
            }

            // Reached by any state not tested above, including undefined enum values.
            return String.Format("\r\n\r\n\r\n\r\n{0}", Resources.RES_FailedRetrieveImage);
        }

		/// <summary>
		/// Returns null because the binding only converts one way.
		/// </summary>
		public Object[] ConvertBack(Object value, Type[] targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
