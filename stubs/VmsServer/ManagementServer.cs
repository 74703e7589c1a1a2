// Stand-in for the management server's ServerCommandService (SOAP): login tokens, the
// configuration built from VmsServer.xml, event triggers and the alerts they leave.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace VmsServer
{
    internal class ManagementServer
    {
        internal const string Ns = "http://videoos.net/2/XProtectCSServerCommand";
        private const int Version = 1;
        private static readonly TimeSpan TokenLifetime = TimeSpan.FromHours(4);

        private readonly XmlDocument _data;
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly List<KeyValuePair<Guid, DateTime>> _alerts = new List<KeyValuePair<Guid, DateTime>>();

        public ManagementServer(XmlDocument data)
        {
            _data = data;
        }

        /// <summary>Fails the call unless the token came from Login.</summary>
        internal void CheckToken(string token)
        {
            // Tokens are never removed, so a token stays valid past the four-hour TimeToLive it
            // was issued with, whereas the server rejects a token that has expired.
            lock (_tokens)
                if (!_tokens.Contains(token))
                    throw new SoapFault("Invalid token");
        }

        public void Invoke(string operation, XmlElement call, XmlWriter w)
        {
            switch (operation)
            {
                case "GetVersion":
                    Program.Write(w, "GetVersionResult", Version);
                    return;
                case "Login":
                    Login(Program.Text(call, "currentToken"), w);
                    return;
                case "GetConfiguration":
                    CheckToken(Program.Text(call, "token"));
                    WriteConfiguration(w);
                    return;
                case "EventTrigger":
                case "EventTriggerWithMetadata":
                    CheckToken(Program.Text(call, "token"));
                    TriggerEvent(Program.Guid(call, "eventId"));
                    return;
                case "AlertsGetAroundWithSpan":
                    CheckToken(Program.Text(call, "token"));
                    AlertsAround(call, w);
                    return;
            }
            throw new SoapFault("Operation not supported: " + operation);
        }

        /// <summary>A known token is renewed; anything else gets a new one.</summary>
        private void Login(string currentToken, XmlWriter w)
        {
            string token;
            lock (_tokens)
            {
                // No credentials are checked, so any caller gets a token, whereas the
                // ServerCommandService logs on only a caller whose HTTP request authenticates.
                token = _tokens.Contains(currentToken) ? currentToken : "TOKEN#" + System.Guid.NewGuid() + "#";
                _tokens.Add(token);
            }
            w.WriteStartElement("LoginResult");
            Program.Write(w, "Token", token);
            w.WriteStartElement("TimeToLive");
            Program.Write(w, "MicroSeconds", TokenLifetime.Ticks / 10);
            w.WriteEndElement();
            w.WriteEndElement();
        }

        private void TriggerEvent(Guid eventId)
        {
            if (_data.SelectSingleNode(string.Format("//event[@guid='{0}']", eventId)) == null)
                throw new SoapFault("Unknown event " + eventId);
            lock (_alerts)
                _alerts.Add(new KeyValuePair<Guid, DateTime>(eventId, DateTime.UtcNow));
        }

        /// <summary>The alerts of the given types within the span around the centre time, at most
        /// maxCountBefore before it and maxCountAfter after it, in time order.</summary>
        private void AlertsAround(XmlElement call, XmlWriter w)
        {
            var ids = new HashSet<Guid>(Program.Child(call, "alertIds").ChildNodes.OfType<XmlElement>().Select(e => new Guid(e.InnerText)));
            DateTime center = Program.Time(call, "centerTime");
            DateTime from = center - Program.Duration(call, "maxTimeBefore");
            DateTime to = center + Program.Duration(call, "maxTimeAfter");
            List<KeyValuePair<Guid, DateTime>> alerts;
            lock (_alerts)
                alerts = _alerts.Where(a => ids.Contains(a.Key) && a.Value >= from && a.Value <= to).OrderBy(a => a.Value).ToList();
            var before = alerts.Where(a => a.Value < center).Reverse().Take(Program.Int(call, "maxCountBefore")).Reverse();
            var after = alerts.Where(a => a.Value >= center).Take(Program.Int(call, "maxCountAfter"));

            w.WriteStartElement("AlertsGetAroundWithSpanResult");
            foreach (var alert in before.Concat(after))
            {
                w.WriteStartElement("AlertOccurrence");
                Program.Write(w, "AlertId", alert.Key);
                Program.Write(w, "Time", alert.Value);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>The ConfigurationInfo of the data file: recorders with their devices, and the
        /// events as event and alert types.</summary>
        private void WriteConfiguration(XmlWriter w)
        {
            w.WriteStartElement("GetConfigurationResult");
            w.WriteStartElement("Recorders");
            foreach (XmlElement engine in _data.SelectNodes("//engine"))
            {
                w.WriteStartElement("RecorderInfo");
                Program.Write(w, "RecorderId", engine["guid"].InnerText);
                Program.Write(w, "Name", engine.GetAttribute("name"));
                Program.Write(w, "WebServerUri", string.Format("http://{0}:{1}/", engine["hostname"].InnerText, engine["port"].InnerText));
                Program.Write(w, "XmlEncoding", "utf-8");
                WriteDevices(w, engine, "Cameras", "CameraInfo", "cameras/camera");
                WriteDevices(w, engine, "Microphones", "MicrophoneInfo", "audiodevices/audiodevice");
                WriteDevices(w, engine, "Speakers", "SpeakerInfo", "speakerdevices/speakerdevice");
                WriteDevices(w, engine, "Outputs", "OutputInfo", "outputdevices/outputdevice");
                w.WriteEndElement();
            }
            w.WriteEndElement();
            // Every event of the data file is written twice, as an event type and as an alert type
            // with the same id, whereas the server configures its event types and alert types
            // separately.
            WriteEventTypes(w, "EventTypes", "EventTypeInfo", "EventTypeId");
            WriteEventTypes(w, "AlertTypes", "AlertTypeInfo", "AlertTypeId");
            w.WriteElementString("MatrixMonitors", "");
            w.WriteEndElement();
        }

        private static void WriteDevices(XmlWriter w, XmlElement engine, string list, string item, string path)
        {
            w.WriteStartElement(list);
            foreach (XmlElement device in engine.SelectNodes(path))
            {
                w.WriteStartElement(item);
                Program.Write(w, "DeviceId", device["guid"].InnerText);
                Program.Write(w, "Name", device.GetAttribute("name"));
                if (item == "CameraInfo")
                {
                    WriteList(w, "Streams", "StreamInfo", device.SelectNodes("streams/stream"), "Name", "name", "StreamId", "guid");
                    w.WriteStartElement("PtzSettings");
                    WriteList(w, "Presets", "PresetInfo", device.SelectNodes("presets/preset"), "Number", "number", "Name", "name");
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>An array of items whose members come from attributes of the nodes, given as
        /// pairs of member and attribute name.</summary>
        private static void WriteList(XmlWriter w, string list, string item, XmlNodeList nodes, params string[] members)
        {
            w.WriteStartElement(list);
            foreach (XmlElement node in nodes)
            {
                w.WriteStartElement(item);
                for (int i = 0; i < members.Length; i += 2)
                    Program.Write(w, members[i], node.GetAttribute(members[i + 1]));
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        private void WriteEventTypes(XmlWriter w, string list, string item, string idName)
        {
            w.WriteStartElement(list);
            foreach (XmlElement ev in _data.SelectNodes("//event"))
            {
                w.WriteStartElement(item);
                Program.Write(w, idName, ev.GetAttribute("guid"));
                Program.Write(w, "Name", ev.InnerText);
                Program.Write(w, "Description", ev.GetAttribute("type"));
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }
}
