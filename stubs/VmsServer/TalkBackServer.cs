// Stand-in for a recording server's talk-back channel: on one connection the client's
// "POST /imageserver?methodcall=..." requests (connect with a login token, initialize and
// beginspeak with speakers of VmsServer.xml, speak with audio, endspeak, uninitialize), each
// answered "200 OK" or "409 Conflict" with its X-RequestId. A speaker plays its audio into
// <speaker guid>.pcm next to the stand-in, begun anew at each beginspeak.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace VmsServer
{
    internal class TalkBackServer
    {
        private const int AudioHeaderSize = 42;
        private const int AudioDataType = 32;

        private readonly XmlDocument _data;
        private readonly ManagementServer _management;
        /// <summary>The speakers being spoken to, with the connection that speaks.</summary>
        private readonly Dictionary<Guid, object> _speaking = new Dictionary<Guid, object>();

        public TalkBackServer(XmlDocument data, ManagementServer management)
        {
            _data = data;
            _management = management;
        }

        public void Serve(Stream stream, string requestLine)
        {
            var session = new object();
            bool connected = false;
            var speakers = new List<Guid>();
            try
            {
                for (; requestLine != null; requestLine = Program.ReadLine(stream))
                {
                    int length = 0;
                    string requestId = "0", line;
                    while (!string.IsNullOrEmpty(line = Program.ReadLine(stream)))
                    {
                        string[] header = line.Split(new[] { ':' }, 2);
                        if (header[0].Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                            length = int.Parse(header[1]);
                        else if (header[0].Trim().Equals("X-RequestId", StringComparison.OrdinalIgnoreCase))
                            requestId = header[1].Trim();
                    }
                    byte[] body = new byte[length];
                    for (int read = 0, n; read < length; read += n)
                        if ((n = stream.Read(body, read, length - read)) <= 0)
                            return;

                    string method = requestLine.Split(' ')[1].Split('=').Last();
                    bool granted = true;
                    var results = new StringBuilder();
                    switch (method)
                    {
                        case "connect":
                            connected = IsToken(Call(body).SelectSingleNode("token").InnerText);
                            granted = connected;
                            break;
                        case "initialize":
                            granted = connected;
                            foreach (Guid id in Devices(body))
                                if (Result(results, id, granted && IsSpeaker(id)))
                                    speakers.Add(id);
                            break;
                        case "beginspeak":
                            granted = connected;
                            foreach (Guid id in Devices(body))
                                Result(results, id, granted && speakers.Contains(id) && BeginSpeak(id, session));
                            break;
                        case "speak":
                            Guid[] to;
                            lock (_speaking)
                                to = _speaking.Where(s => s.Value == session).Select(s => s.Key).ToArray();
                            granted = to.Length > 0 && body.Length >= AudioHeaderSize && (body[0] << 8 | body[1]) == AudioDataType;
                            if (granted)
                                foreach (Guid id in to)
                                    using (var file = new FileStream(AudioFile(id), FileMode.Append))
                                        file.Write(body, AudioHeaderSize, body.Length - AudioHeaderSize);
                            break;
                        case "endspeak":
                            EndSpeak(session);
                            break;
                        case "uninitialize":
                            return;
                        default:
                            granted = false;
                            break;
                    }

                    byte[] answer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><methodresponse>"
                        + (results.Length > 0 ? "<devices>" + results + "</devices>" : "") + "</methodresponse>");
                    byte[] head = Encoding.ASCII.GetBytes(string.Format("HTTP/1.1 {0}\r\nContent-Type: text/xml\r\nContent-Length: {1}\r\nX-RequestId: {2}\r\n\r\n",
                        granted ? "200 OK" : "409 Conflict", answer.Length, requestId));
                    stream.Write(head, 0, head.Length);
                    stream.Write(answer, 0, answer.Length);
                }
            }
            finally
            {
                EndSpeak(session);
            }
        }

        private static XmlElement Call(byte[] body)
        {
            var call = new XmlDocument();
            call.LoadXml(Encoding.UTF8.GetString(body));
            return call.DocumentElement;
        }

        private static IEnumerable<Guid> Devices(byte[] body)
        {
            return Call(body).SelectNodes("devices/device/id").Cast<XmlElement>().Select(id => new Guid(id.InnerText));
        }

        /// <summary>Adds a device's result to an answer; gives the result.</summary>
        private static bool Result(StringBuilder results, Guid id, bool success)
        {
            results.AppendFormat("<device><id>{0}</id><success>{1}</success></device>", id, success ? "yes" : "no");
            return success;
        }

        private bool IsToken(string token)
        {
            try
            {
                _management.CheckToken(token);
                return true;
            }
            catch (SoapFault)
            {
                return false;
            }
        }

        private bool IsSpeaker(Guid id)
        {
            return _data.SelectSingleNode(string.Format("//speakerdevice[guid='{0}']", id)) != null;
        }

        /// <summary>A speaker speaks for one connection at a time; its audio file begins anew.</summary>
        private bool BeginSpeak(Guid id, object session)
        {
            lock (_speaking)
            {
                object holder;
                if (_speaking.TryGetValue(id, out holder) && holder != session)
                    return false;
                _speaking[id] = session;
            }
            File.WriteAllBytes(AudioFile(id), new byte[0]);
            return true;
        }

        private void EndSpeak(object session)
        {
            lock (_speaking)
                foreach (Guid id in _speaking.Where(s => s.Value == session).Select(s => s.Key).ToList())
                    _speaking.Remove(id);
        }

        private static string AudioFile(Guid id)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, id + ".pcm");
        }
    }
}
