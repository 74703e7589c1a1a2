// Stand-in for the recording servers' RecorderCommandService (SOAP): PTZ positions and presets,
// output states, recorded sequences and the timeline, for the devices of VmsServer.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace VmsServer
{
    internal class RecordingServer
    {
        internal const string Ns = "http://videoos.net/2/XProtectCSRecorderCommand";

        private readonly XmlDocument _data;
        private readonly ManagementServer _management;
        private readonly Dictionary<Guid, Ptz> _ptz = new Dictionary<Guid, Ptz>();
        private readonly Dictionary<Guid, DateTime> _outputsOnUntil = new Dictionary<Guid, DateTime>();

        /// <summary>A camera's position (pan, tilt, zoom, iris in -1..1) and the speeds of a
        /// continuous move started by PTZMoveStart, in units per second.</summary>
        private class Ptz
        {
            public readonly Dictionary<string, double> Position = new Dictionary<string, double>();
            public Dictionary<string, double> Speed;
            public DateTime MoveStart;

            /// <summary>Applies the continuous move made so far.</summary>
            public void Settle()
            {
                if (Speed == null) return;
                DateTime now = DateTime.UtcNow;
                foreach (var s in Speed)
                    Move(s.Key, s.Value * (now - MoveStart).TotalSeconds, true);
                MoveStart = now;
            }

            public void Move(string axis, double value, bool relative)
            {
                double old;
                Position.TryGetValue(axis, out old);
                Position[axis] = Math.Max(-1, Math.Min(1, relative ? old + value : value));
            }
        }

        public RecordingServer(XmlDocument data, ManagementServer management)
        {
            _data = data;
            _management = management;
        }

        public void Invoke(string operation, XmlElement call, XmlWriter w)
        {
            _management.CheckToken(Program.Text(call, "token"));
            Guid deviceId = Program.Guid(call, "deviceId");
            XmlElement device = _data.SelectSingleNode(string.Format("//engine//*[guid='{0}']", deviceId)) as XmlElement;
            if (device == null)
                throw new SoapFault("Unknown device " + deviceId);

            switch (operation)
            {
                case "PTZMoveAbsolute":
                case "PTZMoveRelative":
                    lock (_ptz)
                    {
                        Ptz ptz = Camera(device, deviceId);
                        ptz.Settle();
                        foreach (var pair in Pairs(Program.Child(call, "ptzArgs"), "movement"))
                            ptz.Move(pair.Key, pair.Value, operation == "PTZMoveRelative");
                    }
                    return;
                case "PTZMoveStart":
                    lock (_ptz)
                    {
                        Ptz ptz = Camera(device, deviceId);
                        ptz.Settle();
                        ptz.Speed = Pairs(Program.Child(call, "ptzArgs"), "movement").ToDictionary(p => p.Key, p => p.Value);
                        ptz.MoveStart = DateTime.UtcNow;
                    }
                    return;
                case "PTZMoveStop":
                    lock (_ptz)
                    {
                        Ptz ptz = Camera(device, deviceId);
                        ptz.Settle();
                        ptz.Speed = null;
                    }
                    return;
                case "PTZMoveHome":
                    lock (_ptz)
                    {
                        Ptz ptz = Camera(device, deviceId);
                        ptz.Speed = null;
                        ptz.Position.Clear();
                    }
                    return;
                case "PresetMoveTo":
                    var preset = device.SelectSingleNode(string.Format("presets/preset[@name='{0}']", Program.Text(call, "presetName"))) as XmlElement;
                    if (preset == null)
                        throw new SoapFault("Unknown preset");
                    lock (_ptz)
                    {
                        Ptz ptz = Camera(device, deviceId);
                        ptz.Speed = null;
                        foreach (string axis in new[] { "pan", "tilt", "zoom" })
                            ptz.Move(axis, XmlConvert.ToDouble(preset.GetAttribute(axis)), false);
                    }
                    return;
                case "PTZGetAbsolutePosition":
                    w.WriteStartElement("PTZGetAbsolutePositionResult");
                    w.WriteStartElement("movement");
                    lock (_ptz)
                    {
                        Ptz ptz = Camera(device, deviceId);
                        ptz.Settle();
                        foreach (string axis in new[] { "pan", "tilt", "zoom" })
                        {
                            double value;
                            ptz.Position.TryGetValue(axis, out value);
                            w.WriteStartElement("PTZPairDouble");
                            Program.Write(w, "name", axis);
                            Program.Write(w, "value", value);
                            w.WriteEndElement();
                        }
                    }
                    w.WriteEndElement();
                    w.WriteEndElement();
                    return;
                case "SendDriverCommand":
                    Camera(device, deviceId);
                    // The command is only written to the console in this stub, whereas the
                    // recorder service passes it on to the camera's driver.
                    Console.WriteLine("Driver command for {0}: {1}", device.GetAttribute("name"), Program.Text(call, "command"));
                    return;
                case "OutputActivate":
                case "OutputDeactivate":
                case "OutputTrigger":
                    Output(device);
                    lock (_outputsOnUntil)
                        _outputsOnUntil[deviceId] = operation == "OutputActivate" ? DateTime.MaxValue
                            : operation == "OutputDeactivate" ? DateTime.MinValue
                            : DateTime.UtcNow + Program.Duration(call, "duration");
                    return;
                case "OutputGetState":
                    Output(device);
                    DateTime until;
                    lock (_outputsOnUntil)
                        _outputsOnUntil.TryGetValue(deviceId, out until);
                    Program.Write(w, "OutputGetStateResult", until > DateTime.UtcNow ? "Activated" : "Deactivated");
                    return;
                case "SequencesGetAroundWithSpan":
                    SequencesAround(device, call, w);
                    return;
                case "TimeLineInformationGet":
                    TimeLine(device, deviceId, call, w);
                    return;
            }
            throw new SoapFault("Operation not supported: " + operation);
        }

        private Ptz Camera(XmlElement device, Guid deviceId)
        {
            if (device.Name != "camera")
                throw new SoapFault("Not a camera");
            Ptz ptz;
            if (!_ptz.TryGetValue(deviceId, out ptz))
                _ptz[deviceId] = ptz = new Ptz();
            return ptz;
        }

        private static void Output(XmlElement device)
        {
            if (device.Name != "outputdevice")
                throw new SoapFault("Not an output");
        }

        /// <summary>The name/value pairs of one list of a PTZArgs parameter.</summary>
        private static IEnumerable<KeyValuePair<string, double>> Pairs(XmlElement ptzArgs, string list)
        {
            XmlElement pairs = ptzArgs == null ? null : Program.Child(ptzArgs, list);
            if (pairs == null)
                return Enumerable.Empty<KeyValuePair<string, double>>();
            return pairs.ChildNodes.OfType<XmlElement>().Select(p => new KeyValuePair<string, double>(
                Program.Child(p, "name").InnerText.ToLower(), XmlConvert.ToDouble(Program.Child(p, "value").InnerText))).ToList();
        }

        /// <summary>The camera's recorded sequences from the data file, as (begin, trigger, end).</summary>
        private static List<DateTime[]> Sequences(XmlElement device)
        {
            return device.SelectNodes("sequences/sequence").OfType<XmlElement>().Select(s => new[] { "begin", "trigger", "end" }
                .Select(a => XmlConvert.ToDateTime(s.GetAttribute(a), XmlDateTimeSerializationMode.Utc)).ToArray()).ToList();
        }

        /// <summary>Sequences that begin within the span before or after the centre time, at most
        /// maxCountBefore before it and maxCountAfter after it, in time order.</summary>
        private static void SequencesAround(XmlElement device, XmlElement call, XmlWriter w)
        {
            DateTime center = Program.Time(call, "centerTime");
            DateTime from = center - Program.Duration(call, "maxTimeBefore");
            DateTime to = center + Program.Duration(call, "maxTimeAfter");
            var all = Sequences(device).Where(s => s[2] >= from && s[0] <= to).OrderBy(s => s[0]).ToList();
            var before = all.Where(s => s[0] < center).Reverse().Take(Program.Int(call, "maxCountBefore")).Reverse();
            var after = all.Where(s => s[0] >= center).Take(Program.Int(call, "maxCountAfter"));

            w.WriteStartElement("SequencesGetAroundWithSpanResult");
            foreach (DateTime[] s in before.Concat(after))
            {
                w.WriteStartElement("SequenceEntry");
                Program.Write(w, "TimeBegin", s[0]);
                Program.Write(w, "TimeTrigged", s[1]);
                Program.Write(w, "TimeEnd", s[2]);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>For each requested type, one character per interval from the begin time: '1'
        /// where a recorded sequence covers part of the interval, else '0'.</summary>
        private static void TimeLine(XmlElement device, Guid deviceId, XmlElement call, XmlWriter w)
        {
            DateTime begin = Program.Time(call, "timeLineInformationBeginTime");
            TimeSpan interval = Program.Duration(call, "timeLineInformationInterval");
            int count = Program.Int(call, "timeLineInformationCount");
            var sequences = Sequences(device);
            string data = new string(Enumerable.Range(0, count).Select(i => sequences.Any(s =>
                s[0] < begin + TimeSpan.FromTicks(interval.Ticks * (i + 1)) && s[2] > begin + TimeSpan.FromTicks(interval.Ticks * i)) ? '1' : '0').ToArray());

            w.WriteStartElement("TimeLineInformationGetResult");
            foreach (XmlElement type in Program.Child(call, "timeLineInformationTypes").ChildNodes.OfType<XmlElement>())
            {
                w.WriteStartElement("TimeLineInformationData");
                Program.Write(w, "DeviceId", deviceId);
                Program.Write(w, "Type", type.InnerText);
                Program.Write(w, "BeginTime", begin);
                w.WriteStartElement("Interval");
                Program.Write(w, "MicroSeconds", interval.Ticks / 10);
                w.WriteEndElement();
                Program.Write(w, "Count", count);
                Program.Write(w, "Data", data);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }
    }
}
