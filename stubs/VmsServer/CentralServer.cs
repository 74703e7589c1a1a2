// Stand-in for the central status server at /central/: after the client's GET it streams UTF-8
// messages, each a <milestoneSurveillance> document, and reads the client's commands in the same
// form. It offers sign-in (a user of VmsServer.xml), answers the status requests with the
// cameras of VmsServer.xml, sends its own system status (CPU share, memory and free disk of the
// stand-in's process and folder) when asked and at the interval asked, and an alive message at
// the alive interval it gives.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace VmsServer
{
    internal class CentralServer
    {
        private const string MessageEnd = "</milestoneSurveillance>";
        private const int AliveSeconds = 10;
        private const int MB = 1024 * 1024;

        private readonly XmlDocument _data;

        public CentralServer(XmlDocument data)
        {
            _data = data;
        }

        public void Serve(NetworkStream stream)
        {
            while (!string.IsNullOrEmpty(Program.ReadLine(stream)))
            {
            }
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\n\r\n");
            stream.Write(head, 0, head.Length);
            Send(stream, "<reply><base>XMLSimpleReply</base><object><classification>UserLoginManager</classification><id>1</id></object></reply>");

            int interval = 0;
            DateTime nextStatus = DateTime.MaxValue, nextAlive = DateTime.Now.AddSeconds(AliveSeconds);
            using (new Timer(_ =>
            {
                try
                {
                    if (DateTime.Now >= nextAlive)
                    {
                        nextAlive = DateTime.Now.AddSeconds(AliveSeconds);
                        Send(stream, "<alive />");
                    }
                    if (DateTime.Now >= nextStatus)
                    {
                        nextStatus = DateTime.Now.AddSeconds(interval);
                        SendSystemStatus(stream);
                    }
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }, null, 1000, 1000))
            {
                var reader = new StreamReader(stream, Encoding.UTF8);
                var text = new StringBuilder();
                char[] buffer = new char[4096];
                for (int read; (read = reader.Read(buffer, 0, buffer.Length)) > 0; )
                {
                    text.Append(buffer, 0, read);
                    for (int end; (end = text.ToString().IndexOf(MessageEnd, StringComparison.Ordinal)) >= 0; )
                    {
                        var message = new XmlDocument();
                        message.LoadXml(text.ToString(0, end + MessageEnd.Length).Trim());
                        text.Remove(0, end + MessageEnd.Length);
                        XmlNode command = message.SelectSingleNode("milestoneSurveillance/command/action/commandName");
                        switch (command == null ? "" : command.InnerText)
                        {
                            case "Sign In":
                                XmlNode login = message.SelectSingleNode("milestoneSurveillance/command/parameter/login");
                                if (!Program.IsUser(login["user"].InnerText, login["pass"].InnerText))
                                    return;
                                Send(stream, "<reply><base>XMLSimpleReply</base><object><classification>User</classification><id>2</id></object></reply>");
                                break;
                            case "Request Status Condenser":
                                Send(stream, "<reply><base>XMLSimpleReply</base><object><classification>StatusList</classification><id>3</id></object></reply>");
                                break;
                            case "Request Status":
                                SendStatusList(stream);
                                break;
                            case "Request Systeminfo":
                                interval = int.Parse(message.SelectSingleNode("milestoneSurveillance/command/action/interval").InnerText, CultureInfo.InvariantCulture);
                                nextStatus = interval > 0 ? DateTime.Now.AddSeconds(interval) : DateTime.MaxValue;
                                SendSystemStatus(stream);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>The status list: the alive interval and each camera of VmsServer.xml, served
        /// and so responding.</summary>
        private void SendStatusList(Stream stream)
        {
            var list = new StringBuilder();
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment };
            using (XmlWriter w = XmlWriter.Create(list, settings))
            {
                w.WriteElementString("aliveinterval", AliveSeconds.ToString(CultureInfo.InvariantCulture));
                foreach (XmlElement camera in _data.SelectNodes("//engine/cameras/camera"))
                {
                    w.WriteStartElement("object");
                    w.WriteElementString("classification", "CameraElement");
                    w.WriteElementString("id", camera["guid"].InnerText);
                    w.WriteElementString("name", camera.GetAttribute("name"));
                    w.WriteElementString("guid", camera["guid"].InnerText);
                    w.WriteElementString("status", "Responding");
                    w.WriteEndElement();
                }
            }
            Send(stream, "<reply><base>XMLStatus</base><object><classification>StatusList</classification><id>3</id><statuslist><object>"
                + list + "</object></statuslist></object></reply>");
        }

        private static void SendSystemStatus(Stream stream)
        {
            Process process = Process.GetCurrentProcess();
            // The CPU figure is this process's average share since it started, spread over all
            // processors: 2 s of processor time over 100 s on 4 processors gives 0.5. The server
            // instead reports the host's current load.
            double cpu = process.TotalProcessorTime.TotalSeconds / (DateTime.Now - process.StartTime).TotalSeconds / Environment.ProcessorCount * 100;
            long diskFree = new DriveInfo(Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory)).AvailableFreeSpace;
            Send(stream, string.Format(CultureInfo.InvariantCulture,
                "<base>XMLSystemInfo</base><object><cpuusage>{0:0.0}</cpuusage><memoryused>{1}</memoryused><virtualused>{2}</virtualused>"
                + "<diskfree>{3}</diskfree><spawnTime format=\"UTC\">{4:yyyy-MM-ddTHH:mm:ss}</spawnTime></object>",
                cpu, process.WorkingSet64 / MB, process.VirtualMemorySize64 / MB, diskFree / MB, DateTime.UtcNow));
        }

        private static void Send(Stream stream, string content)
        {
            byte[] message = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?><milestoneSurveillance protocolVersion=\"2.0\">" + content + MessageEnd);
            lock (stream)
                stream.Write(message, 0, message.Length);
        }
    }
}
