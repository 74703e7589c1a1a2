// Stand-in for the video-management system's servers, which can't be had here: the management
// server (systeminfo.xml, ServerCommandService SOAP), its recording servers
// (RecorderCommandService SOAP, talk-back) and the central status server, all on one loopback
// port. It answers from VmsServer.xml and from the calls it receives (tokens, triggered events,
// PTZ positions, output states, talk-back audio).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace VmsServer
{
    internal static class Program
    {
        internal const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>The users of VmsServer.xml, by name, with their passwords.</summary>
        private static readonly Dictionary<string, string> Users = new Dictionary<string, string>();

        /// <summary>Usage: VmsServer.exe &lt;port&gt; [corporate]. "corporate" serves no enterprise
        /// endpoints (systeminfo.xml, /servercommandservice/), so clients detect a corporate server.</summary>
        private static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("Usage: VmsServer <port> [corporate]");
                return 1;
            }
            bool corporateOnly = args.Length > 1 && args[1].ToLower() == "corporate";

            var data = new XmlDocument { PreserveWhitespace = true };
            data.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VmsServer.xml"));
            XmlElement users = data.DocumentElement["users"];
            foreach (XmlElement user in users.SelectNodes("user"))
                Users[user.GetAttribute("name")] = user.GetAttribute("password");
            data.DocumentElement.RemoveChild(users);
            foreach (XmlElement engine in data.SelectNodes("//engine"))
            {
                if (engine["hostname"].InnerText == "") engine["hostname"].InnerText = "127.0.0.1";
                if (engine["port"].InnerText == "") engine["port"].InnerText = port.ToString();
            }
            var management = new ManagementServer(data);
            var recorder = new RecordingServer(data, management);

            // The port's own listener serves talk-back and central connections and hands every
            // other connection on to the HTTP listener on a second loopback port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int httpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", httpPort));
            listener.Start();
            var front = new TcpListener(IPAddress.Loopback, port);
            front.Start();
            var talkBack = new TalkBackServer(data, management);
            var central = new CentralServer(data);
            new Thread(() => Accept(front, httpPort, talkBack, central)) { IsBackground = true }.Start();
            Console.WriteLine("VMS stand-in listening on http://127.0.0.1:{0}/{1}", port, corporateOnly ? " (corporate)" : "");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    string path = context.Request.Url.AbsolutePath.ToLower();
                    if (path == "/serverapi/servercommandservice.asmx"
                        || (!corporateOnly && path == "/servercommandservice/servercommandservice.asmx"))
                        Soap(context, ManagementServer.Ns, management.Invoke);
                    else if (path == "/recordercommandservice/recordercommandservice.asmx")
                        Soap(context, RecordingServer.Ns, recorder.Invoke);
                    else if (!corporateOnly && path == "/systeminfo.xml")
                        SystemInfo(context, data);
                    else
                        Reply(context, 404, "text/plain", "Not found");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    try { context.Response.Abort(); } catch { }
                }
            }
        }

        private static void Accept(TcpListener front, int httpPort, TalkBackServer talkBack, CentralServer central)
        {
            while (true)
            {
                TcpClient client = front.AcceptTcpClient();
                new Thread(() =>
                {
                    try
                    {
                        using (client)
                        {
                            NetworkStream stream = client.GetStream();
                            string requestLine = ReadLine(stream);
                            string[] parts = (requestLine ?? "").Split(' ');
                            if (parts.Length < 2)
                                return;
                            if (parts[1].StartsWith("/imageserver?"))
                                talkBack.Serve(stream, requestLine);
                            else if (parts[1].StartsWith("/central/"))
                                central.Serve(stream);
                            else
                                Forward(client, requestLine, httpPort);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }) { IsBackground = true }.Start();
            }
        }

        /// <summary>Passes a connection on to the HTTP listener, both ways, until either side
        /// closes.</summary>
        private static void Forward(TcpClient client, string requestLine, int httpPort)
        {
            using (var http = new TcpClient("127.0.0.1", httpPort))
            {
                byte[] line = Encoding.ASCII.GetBytes(requestLine + "\r\n");
                http.GetStream().Write(line, 0, line.Length);
                new Thread(() => { Copy(http.GetStream(), client.GetStream()); client.Close(); }) { IsBackground = true }.Start();
                Copy(client.GetStream(), http.GetStream());
            }
        }

        private static void Copy(Stream from, Stream to)
        {
            try { from.CopyTo(to); } catch (Exception) { }
        }

        /// <summary>A line of a request header, without its line end; null at the end of the
        /// stream.</summary>
        internal static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                line.Append((char)b);
            return b < 0 && line.Length == 0 ? null : line.ToString().TrimEnd('\r');
        }

        /// <summary>Whether the name (its domain part left out) and password are a user's of
        /// VmsServer.xml.</summary>
        internal static bool IsUser(string name, string password)
        {
            string known;
            return Users.TryGetValue(name.Substring(name.LastIndexOf('\\') + 1), out known) && known == password;
        }

        /// <summary>systeminfo.xml for a user who gives Basic credentials: without them the
        /// request is challenged (401); a wrong user or password gets userok "no".</summary>
        private static void SystemInfo(HttpListenerContext context, XmlDocument data)
        {
            string authorization = context.Request.Headers["Authorization"] ?? "";
            if (!authorization.StartsWith("Basic "))
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"VMS\"");
                Reply(context, 401, "text/plain", "Unauthorized");
                return;
            }
            string[] user = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6))).Split(new[] { ':' }, 2);
            if (user.Length == 2 && IsUser(user[0], user[1]))
                Reply(context, 200, "text/xml", data.OuterXml);
            else
                Reply(context, 200, "text/xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><methodresponse><userok>no</userok></methodresponse>");
        }

        /// <summary>One SOAP 1.1 document/literal call: the body's element names the operation, its
        /// children are the parameters; the handler writes the children of the response element.</summary>
        private static void Soap(HttpListenerContext context, string ns, Action<string, XmlElement, XmlWriter> handler)
        {
            var request = new XmlDocument();
            request.Load(context.Request.InputStream);
            var nsm = new XmlNamespaceManager(request.NameTable);
            nsm.AddNamespace("s", SoapNs);
            var call = request.SelectSingleNode("/s:Envelope/s:Body/*", nsm) as XmlElement;

            var body = new StringBuilder();
            int status = 200;
            using (XmlWriter w = XmlWriter.Create(body, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("soap", "Envelope", SoapNs);
                w.WriteStartElement("soap", "Body", SoapNs);
                try
                {
                    if (call == null || call.NamespaceURI != ns)
                        throw new SoapFault("Unknown operation");
                    var inner = new StringBuilder();
                    using (XmlWriter r = XmlWriter.Create(inner, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment }))
                    {
                        r.WriteStartElement(call.LocalName + "Response", ns);
                        handler(call.LocalName, call, r);
                        r.WriteEndElement();
                    }
                    w.WriteRaw(inner.ToString());
                }
                catch (SoapFault fault)
                {
                    status = 500;
                    w.WriteStartElement("soap", "Fault", SoapNs);
                    w.WriteElementString("faultcode", "soap:Client");
                    w.WriteElementString("faultstring", fault.Message);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndElement();
            }
            Reply(context, status, "text/xml; charset=utf-8", body.ToString());
        }

        private static void Reply(HttpListenerContext context, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // Helpers that read parameters and write values the way XmlSerializer does.
        internal static string Text(XmlElement call, string name)
        {
            // Parameters are found by local name alone, in any namespace, and a missing one ends
            // the call with a SOAP fault; this differs from XmlSerializer, which reads only
            // elements in the expected namespace and leaves a missing parameter at its default
            // value.
            foreach (XmlNode child in call.ChildNodes)
                if (child.LocalName == name)
                    return child.InnerText;
            throw new SoapFault("Missing parameter " + name);
        }

        internal static XmlElement Child(XmlElement parent, string name)
        {
            foreach (XmlNode child in parent.ChildNodes)
                if (child.LocalName == name)
                    return (XmlElement)child;
            return null;
        }

        internal static Guid Guid(XmlElement call, string name) { return new Guid(Text(call, name)); }

        internal static DateTime Time(XmlElement call, string name)
        {
            return XmlConvert.ToDateTime(Text(call, name), XmlDateTimeSerializationMode.Utc);
        }

        internal static int Int(XmlElement call, string name) { return XmlConvert.ToInt32(Text(call, name)); }

        /// <summary>A TimeDuration parameter, in microseconds, as a TimeSpan.</summary>
        internal static TimeSpan Duration(XmlElement call, string name)
        {
            XmlElement d = Child(call, name);
            return TimeSpan.FromTicks(XmlConvert.ToInt64(Child(d, "MicroSeconds").InnerText) * 10);
        }

        internal static void Write(XmlWriter w, string name, object value)
        {
            string text;
            if (value is DateTime) text = XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.Utc);
            else if (value is bool) text = XmlConvert.ToString((bool)value);
            else if (value is double) text = XmlConvert.ToString((double)value);
            else if (value is long) text = XmlConvert.ToString((long)value);
            else text = Convert.ToString(value);
            w.WriteElementString(name, text);
        }
    }

    /// <summary>Ends a call with a SOAP fault (the client's proxy throws a SoapException).</summary>
    internal class SoapFault : Exception
    {
        public SoapFault(string message) : base(message) { }
    }
}
