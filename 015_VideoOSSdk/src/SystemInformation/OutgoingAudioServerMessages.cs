using System;
using System.Collections;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.IO;

namespace VideoOS.Sdk.SystemInformation
{

    /// <summary>
    /// Defines the different messages that can be sent to the audio server.
    /// </summary>
    public class OutgoingAudioServerMessages
    {
		#region Constants

		//
		// Message header constants.
		//

		private const string HeaderVersion = "HTTP/1.1";
        private const string HeaderContentSeparator = ": ";

        private const string HeaderContentTypeKey = "Content-Type";
        private const string HeaderContentTypeXml = "text/xml";
        private const string HeaderContentTypeGenericByteData = "application/x-genericbytedata-octet-stream";

        private const string HeaderContentLengthKey = "Content-Length";

        private const string HeaderRequestIdKey = "X-RequestId";
        private const string HeaderMethodNameKey = "X-MethodName";

        private const string HeaderNewline = "\r\n";

		//
		// Request header constants.
		//

		private const string RequestHeaderPost = "POST ";

		private const string RequestHeaderMethodCallConnect = "/imageserver?methodcall=connect ";
		private const string RequestHeaderMethodCallInitialize = "/imageserver?methodcall=initialize ";
		private const string RequestHeaderMethodCallUninitialize = "/imageserver?methodcall=uninitialize ";
		private const string RequestHeaderMethodCallBeginspeak = "/imageserver?methodcall=beginspeak ";
		private const string RequestHeaderMethodCallEndspeak = "/imageserver?methodcall=endspeak ";
		private const string RequestHeaderMethodCallSpeak = "/imageserver?methodcall=speak ";

		//
		// Response header constants.
		//

		private const string ResponseHeaderOk = "200 OK";
        private const string ResponseHeaderConflict = "409 Conflict";
        public const int ResponseReturnCodeOk = 200;
        public const int ResponseReturnCodeConflict = 409;

		//
		// Xml constants.
		//

		private const string XmlHeaderStart = "<?xml";

        private const string XmlRequestStart = "<methodcall>";
        private const string XmlRequestEnd = "</methodcall>";

        private const string XmlResponseStart = "<methodresponse>";
        private const string XmlResponseEnd = "</methodresponse>";

        private const string XmlYes = "yes";
        private const string XmlNo = "no";

        private const string XmlActionLive = "live";
        private const string XmlActionBrowse = "browse";
        private const string XmlActionSpeak = "speak";

		//
		// Generic Byte Data constants.
		//

		private const int GenericByteDataHeaderSize = 42;
        private const int GenericByteDataHeaderDataType = 32;
        private const int GenericByteDataHeaderCodecType = 1;

		//
		// Sizes
		//

		private const int ByteSizeInBytes = 1;
		private const int ShortSizeInBytes = 2;
		private const int IntSizeInBytes = 4;
		private const int LongSizeInBytes = 8;

		#endregion

		private OutgoingAudioServerMessages()
        {
        }

		//
		// Build messages.
		//

		/// <summary>
		/// Builds the byte array of the connect request.
		/// </summary>
		/// <param name="requestId">The request id.</param>
		/// <param name="securityToken">The security token.</param>
		/// <returns>Returns the byte array of the connect request.</returns>
		public static byte[] BuildConnectRequest(int requestId, string securityToken)
        {
            XmlDocument xmlDocument = GenerateConnectRequestXml(securityToken);

            // The XML is rendered once through InnerXml and the same text is used both for the
            // length and as the body, so the two stay in step.
            string requestHeader = GenerateRequestHeader(RequestHeaderMethodCallConnect, HeaderContentTypeXml, Encoding.UTF8.GetByteCount(xmlDocument.InnerXml), requestId);

            requestHeader += xmlDocument.InnerXml;

            // Header and body are encoded together as UTF-8 into a single buffer ready to send.
            byte[] request = Encoding.UTF8.GetBytes(requestHeader);

            return request;
        }

		/// <summary>
		/// Builds the byte array of the initialize request.
		/// </summary>
		/// <param name="requestId">The request id.</param>
		/// <param name="action">The action, must be either PublicMessageIds.XmlActionLive or PublicMessageIds.XmlActionBrowse.</param>
		/// <param name="deviceIds"> A system.collection.generic.list of device ids.</param>
		/// <returns>Returns the byte array of the initialize request.</returns>
		public static byte[] BuildInitializeRequest(int requestId, string action, List<Guid> deviceIds)
        {
            XmlDocument xmlDocument = GenerateInitializeRequestXml(action, deviceIds);

            string requestHeader = GenerateRequestHeader(RequestHeaderMethodCallInitialize, HeaderContentTypeXml, xmlDocument.InnerXml.Length, requestId);

            requestHeader += xmlDocument.InnerXml;

            byte[] request = Encoding.UTF8.GetBytes(requestHeader);

            return request;
        }

		/// <summary>
		/// Builds the byte array of the uninitialize request.
		/// </summary>
		/// <param name="requestId">The request id.</param>
		/// <returns>Returns the byte array of the uninitialize request.</returns>
		public static byte[] BuildUninitializeRequest(int requestId)
        {
            // Uninitialize carries no body, so no Content-Type line is written and the length is
            // zero.
            string requestHeader = GenerateRequestHeader(RequestHeaderMethodCallUninitialize, string.Empty, 0, requestId);

            byte[] request = Encoding.UTF8.GetBytes(requestHeader);

            return request;
        }

		/// <summary>
		/// Builds the byte array of the beginspeak request.
		/// </summary>
		/// <param name="requestId">The request id.</param>
		/// <param name="action">The action, must be either PublicMessageIds.XmlActionLive, PublicMessageIds.XmlActionBrowse or PublicMessageIds.XmlActionSpeak.</param>
		/// <param name="deviceIds"> An arraylist of device ids.</param>
		/// <param name="exclusive"> Whether it's exclusivly or not.</param>
		/// <returns>Returns the byte array of the beginspeak request.</returns>
		public static byte[] BuildBeginSpeakRequest(int requestId, string action, ArrayList deviceIds, bool exclusive)
        {
            XmlDocument xmlDocument = GenerateBeginSpeakRequestXml(action, deviceIds, exclusive);

            string requestHeader = GenerateRequestHeader(RequestHeaderMethodCallBeginspeak, HeaderContentTypeXml, xmlDocument.InnerXml.Length, requestId);

            requestHeader += xmlDocument.InnerXml;

            byte[] request = Encoding.UTF8.GetBytes(requestHeader);

            return request;
        }

		/// <summary>
		/// Builds the byte array of the endspeak request.
		/// </summary>
		/// <param name="requestId">The request id.</param>
		/// <returns>Returns the byte array of the endspeak request.</returns>
		public static byte[] BuildEndSpeakRequest(int requestId)
        {
            // Endspeak, like uninitialize, is header only, with no content type and zero length.
            string requestHeader = GenerateRequestHeader(RequestHeaderMethodCallEndspeak, string.Empty, 0, requestId);

            byte[] request = Encoding.UTF8.GetBytes(requestHeader);

            return request;
        }

		/// <summary>
		/// Builds the byte array of the speak request.
		/// </summary>
		/// <param name="requestId">The request id.</param>
		/// <param name="seqNumber">The sequence number.</param>
		/// <param name="data">The buffer data.</param>
		/// <param name="channelCount">The number of channel to signal.</param>
		/// <param name="BitsPerSample">The number of bitsPerSample.</param>
		/// <param name="sampleFrequency">The various Hz sample rates.</param>
		/// <returns>Returns the byte array of the speak request.</returns>
		public static byte[] BuildSpeakRequest(int requestId, int seqNumber, byte[] data,
                                               int channelCount, int BitsPerSample, int sampleFrequency)
        {
            // The HTTP Content-Length counts the 42-byte binary header plus the audio payload,
            // since both follow the blank line that ends the text header. For 3200 bytes of audio
            // the value is 3242.
            string requestHeader = GenerateRequestHeader(RequestHeaderMethodCallSpeak, HeaderContentTypeGenericByteData,
                                    GenericByteDataHeaderSize + data.Length, requestId);

            byte[] rh = Encoding.UTF8.GetBytes(requestHeader);

            // Sample count is bytes per sample frame times channels divided into the payload. For
            // 16-bit stereo, 3200 / ((16 / 8) * 2) = 800 samples. Bits per sample below 8, or zero
            // channels, make the divisor zero and the call throws.
            int samples = data.Length / ((BitsPerSample / 8) * channelCount);

            byte[] requestHeader2 = GenerateGenericByteDataHeader(seqNumber, data, samples,channelCount, BitsPerSample, sampleFrequency);

            // The request is laid out as text header, then binary header, then raw audio, and the
            // copies below must keep that order because index advances past each part in turn.
            byte[] requestData = new byte[rh.Length + requestHeader2.Length + data.Length];

            int index = 0;

            Buffer.BlockCopy(rh, 0, requestData, index, rh.Length);

            index += rh.Length;

            Buffer.BlockCopy(requestHeader2, 0, requestData, index, requestHeader2.Length);

            index += requestHeader2.Length;

            Buffer.BlockCopy(data, 0, requestData, index, data.Length);

            return requestData;
        }

		//
		// Read response messages.
		//

		/// <summary>
		/// Reads a method response and collects the devices that did not succeed.
		/// </summary>
		/// <param name="response">The response xml string.</param>
		/// <param name="deviceIds">The ids of the devices that did not succeed, or null if there are none.</param>
		public static void ReadResponseXml(string response, out ArrayList deviceIds)
        {
            // Callers get null both when every device succeeded and when the response is not
            // well-formed XML, so null alone does not mean success.
            deviceIds = null;

            XmlDocument xmlDocument = new XmlDocument();

            try
            {
                // A malformed response returns quietly with deviceIds left null instead of
                // throwing.
                xmlDocument.LoadXml(response);
            }
            catch (XmlException)
            {
                return;
            }

            XmlNodeList deviceNodes = xmlDocument.SelectNodes("/methodresponse/devices/device");

            foreach (XmlNode deviceNode in deviceNodes)
            {
                // A device is listed only when it has a success element whose text is exactly "no"
                // and also has an id; any other value counts as not failed.
                if (deviceNode["success"] != null && deviceNode["success"].InnerText.ToString() == XmlNo && deviceNode["id"] != null)
                {
                    if (deviceIds == null)
                    {
                        deviceIds = new ArrayList();
                    }

                    // The id text must be a valid Guid, otherwise the Guid constructor throws out
                    // of this method.
                    Guid deviceId = new Guid(deviceNode["id"].InnerText.ToString());

                    deviceIds.Add(deviceId);
                }
            }

        }

		//
		// Helper methods to generate request messages.
		//

		/// <summary>
		/// Generates an audio server request header.
		/// </summary>
		/// <param name="methodCall">The method call part of the request line.</param>
		/// <param name="contentType">The content type, or an empty string for none.</param>
		/// <param name="contentLength">The content length.</param>
		/// <param name="RequestId">The request id.</param>
		/// <returns>Returns the request header.</returns>
		private static string GenerateRequestHeader(string methodCall, string contentType, int contentLength, int RequestId)
        {
            // The request line is POST, the method call path with its trailing space, then the
            // HTTP version.
            StringBuilder requestHeader = new StringBuilder(RequestHeaderPost + methodCall + HeaderVersion);

            requestHeader.Append(HeaderNewline);

            // An empty content type means no body, so the Content-Type line is left out
            // altogether.
            if (contentType != string.Empty)
            {
                requestHeader.Append(HeaderContentTypeKey);
                requestHeader.Append(HeaderContentSeparator);
                requestHeader.Append(contentType);
                requestHeader.Append(HeaderNewline);
            }

            requestHeader.Append(HeaderContentLengthKey);
            requestHeader.Append(HeaderContentSeparator);
            requestHeader.Append(contentLength);
            requestHeader.Append(HeaderNewline);

            requestHeader.Append(HeaderRequestIdKey);
            requestHeader.Append(HeaderContentSeparator);
            requestHeader.Append(RequestId.ToString());
            requestHeader.Append(HeaderNewline);

            // The second newline ends the header block; any body must follow directly after it.
            requestHeader.Append(HeaderNewline);

            return requestHeader.ToString();
        }

		/// <summary>
		/// Generates the xml content of the connect request.
		/// </summary>
		/// <param name="securityToken">The security token.</param>
		/// <returns>Returns an XmlDocument of the xml content of the connect request.</returns>
		private static XmlDocument GenerateConnectRequestXml(string securityToken)
        {
            MemoryStream memoryStream = new MemoryStream();
            XmlTextWriter xmlTextWriter = GenerateXmlStart(memoryStream);

            xmlTextWriter.WriteElementString("token", securityToken);

            return GenerateXmlEnd(memoryStream, xmlTextWriter);
        }

		/// <summary>
		/// Generates the xml content of the initialize request.
		/// </summary>
		/// <param name="action">The action, must be either PublicMessageIds.XmlActionLive or PublicMessageIds.XmlActionBrowse.</param>
		/// <param name="deviceIds">A list of device ids.</param>

		/// <returns>Returns an XmlDocument of the xml content of the initialize request.</returns>
		private static XmlDocument GenerateInitializeRequestXml(string action, List<Guid> deviceIds)
        {
            MemoryStream memoryStream = new MemoryStream();

            XmlTextWriter xmlTextWriter = GenerateXmlStart(memoryStream);

            xmlTextWriter.WriteElementString("action", action);

            xmlTextWriter.WriteStartElement("devices");

            foreach (Guid deviceId in deviceIds)
            {
                xmlTextWriter.WriteStartElement("device");
                xmlTextWriter.WriteElementString("id", deviceId.ToString());
                xmlTextWriter.WriteEndElement();
            }

            xmlTextWriter.WriteEndElement();

            return GenerateXmlEnd(memoryStream, xmlTextWriter);
        }

		/// <summary>
		/// Generates the xml content of the beginspeak.
		/// </summary>
		/// <param name="action">The action, must be either PublicMessageIds.XmlActionLive,
		/// PublicMessageIds.XmlActionBrowse or PublicMessageIds.XmlActionSpeak.</param>
		/// <param name="deviceIds">An arraylist of device ids.</param>

		/// <returns>Returns an XmlDocument of the xml content of the beginspeak request.</returns>
		private static XmlDocument GenerateBeginSpeakRequestXml(string action, ArrayList deviceIds, bool exclusive)
        {
            MemoryStream memoryStream = new MemoryStream();

            XmlTextWriter xmlTextWriter = GenerateXmlStart(memoryStream);

            xmlTextWriter.WriteElementString("action", action);

            xmlTextWriter.WriteStartElement("devices");

            // Every item in the list must be a Guid; anything else fails the cast in the loop.
            foreach (Guid deviceId in deviceIds)
            {
                xmlTextWriter.WriteStartElement("device");
                xmlTextWriter.WriteElementString("id", deviceId.ToString());

                // The same exclusive flag is written for every device in the request.
                if (exclusive)
                {
                    xmlTextWriter.WriteElementString("exclusive", XmlYes);
                }
                else
                {
                    xmlTextWriter.WriteElementString("exclusive", XmlNo);
                }
                xmlTextWriter.WriteEndElement();
            }

            xmlTextWriter.WriteEndElement();

            return GenerateXmlEnd(memoryStream, xmlTextWriter);
        }

		/// <summary>
		/// Generates starting part of xml and returns an XmlTextWriter.
		/// </summary>
		/// <param name="memoryStream">The memory stream to use.</param>
		/// <returns>Returns a XmlTextWriter that have the starting part of the xml content written.</returns>
		private static XmlTextWriter GenerateXmlStart(MemoryStream memoryStream)
        {
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);

            // The standalone declaration is written here and the methodcall root is opened;
            // GenerateXmlEnd closes that root, so the two must always be used as a pair.
            xmlTextWriter.WriteStartDocument(true);
            xmlTextWriter.WriteStartElement("methodcall");

            return xmlTextWriter;
        }


		/// <summary>
		/// Closes the xml and returns an XmlDocument.
		/// </summary>
		/// <param name="memoryStream">The memory stream to use.</param>
		/// <param name="xmlTextWriter">The xml text writer to use.</param>
		/// <returns>Returns an XmlDocument.</returns>
		private static XmlDocument GenerateXmlEnd(MemoryStream memoryStream, XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndDocument();
            // Flushing before rewinding ensures every written byte is in the stream when the
            // document is loaded back from it.
            xmlTextWriter.Flush();

            // The stream is rewound so the load reads from the beginning of what was written.
            memoryStream.Position = 0;

            XmlDocument xmlDocument = new XmlDocument();

            xmlDocument.Load(memoryStream);

            return xmlDocument;
        }
		
		/// <summary>
		/// Generates GenericByteDataHeader and returns it.
		/// </summary>
		/// <param name="seqNumber">The sequence number.</param>
		/// <param name="data">The header - which is needed for Content length</param>
		/// <param name="sampleCount">The number of samples.</param>
		/// <param name="channelCount">The number of channels</param>
		/// <param name="BitsPerSample">The number of bits per sample</param>
		/// <param name="sampleFrequency">The Hz sample rate</param>
		/// <returns>Returns GenericByteDataHeader as a byte array.</returns>
		private static byte[] GenerateGenericByteDataHeader(int seqNumber, byte[] data, int sampleCount, int channelCount, int BitsPerSample, int sampleFrequency)
        {
            byte[] GenericByteDataHeader = new byte[GenericByteDataHeaderSize];

			// Every byte starts at zero, and it matters: PositiveNumericValueToByteArray writes
			// nothing for values of zero or below, so such fields, the gap at bytes 10-11 and
			// bytes 30-41 stay zero.
			for (int i = 0; i < GenericByteDataHeaderSize; i++)
			{
				GenericByteDataHeader[i] = 0;
			}

			// Fields are written big-endian (the false argument). Layout: type at 0 (2 bytes),
			// length at 2 (4), codec at 6 (2), sequence at 8 (2), timestamp at 12 (8), samples at
			// 20 (4), channels at 24 (1), bits at 25 (1), rate at 26 (4).
			PositiveNumericValueToByteArray(GenericByteDataHeader, 0, GenericByteDataHeaderDataType, ShortSizeInBytes, false); // Data type

			// This repeats the HTTP Content-Length inside the binary header, so both must be
			// computed the same way.
			PositiveNumericValueToByteArray(GenericByteDataHeader, 2, GenericByteDataHeaderSize + data.Length, IntSizeInBytes, false); // Content length

			PositiveNumericValueToByteArray(GenericByteDataHeader, 6, GenericByteDataHeaderCodecType, ShortSizeInBytes, false); // Codec type
			// Only the low 16 bits of the sequence number fit here, so it wraps every 65536
			// requests.
			PositiveNumericValueToByteArray(GenericByteDataHeader, 8, seqNumber, ShortSizeInBytes, false); // Sequence number

			DateTime time = DateTime.Now;
			// The timestamp is the current local time converted by TimeConverter and truncated to
			// a whole number before being stored.
			long ti = (long) VideoOS.Sdk.UI.TimeConverter.ToDouble(time);
			PositiveNumericValueToByteArray(GenericByteDataHeader, 12, ti, LongSizeInBytes, false); // Timestamp

			PositiveNumericValueToByteArray(GenericByteDataHeader, 20, sampleCount, IntSizeInBytes, false); // Sample count
			PositiveNumericValueToByteArray(GenericByteDataHeader, 24, channelCount, ByteSizeInBytes, false); // Channel count
			PositiveNumericValueToByteArray(GenericByteDataHeader, 25, BitsPerSample, ByteSizeInBytes, false); // Bits per sample
			PositiveNumericValueToByteArray(GenericByteDataHeader, 26, sampleFrequency, IntSizeInBytes, false); // Sample rate

			return GenericByteDataHeader;
		}

		/// <summary>
		/// Inserts a long value into a byte array at a specific position.
		/// </summary>
		/// <param name="genericByteDataHeader">The byte array.</param>
		/// <param name="position">The position.</param>
		/// <param name="numValue">The long value to insert.</param>
		/// <param name="byteLength">The byte length.</param>
		/// <param name="littleIndian">Set to true to use little indian encoding.</param>
		private static void PositiveNumericValueToByteArray(byte[] genericByteDataHeader, int position, long numValue, int byteLength, bool littleIndian)
		{
			const int byteSize = 8;
			const short byteSignificant = 0xFF;

			// Zero and negative values are skipped entirely, leaving whatever the target already
			// holds, which is why the caller zeroes the header first.
			if (numValue > 0)
			{
				// Only widths of 1, 2, 4 or 8 bytes are written; any other width is silently
				// ignored.
				if (byteLength == ByteSizeInBytes ||
				   byteLength == ShortSizeInBytes ||
				   byteLength == IntSizeInBytes ||
				   byteLength == LongSizeInBytes)
				{
					// A field that would run past the end of the array is dropped rather than
					// partly written.
					if (genericByteDataHeader.Length >= position + byteLength)
					{
						byte[] numBytes = new byte[byteLength];

						for (int i = 0; i < byteLength; i++)
						{
							// With littleIndian false the lowest byte goes to the last slot, so
							// the most significant byte comes first. For 3242 in 4 bytes this
							// gives 00 00 0C AA.
							int index = ((littleIndian) ? i : byteLength - i - 1);
							numBytes[index] = (byte)(numValue & byteSignificant);
							numValue >>= byteSize;
						}

						for (int i = 0; i < byteLength; i++)
						{
							genericByteDataHeader[position + i] = numBytes[i];
						}
					}
				}
			}
		}

    }
}
