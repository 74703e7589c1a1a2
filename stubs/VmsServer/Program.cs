// Stand-in for the video-management system's servers, which can't be had here: the management
// server (systeminfo.xml, ServerCommandService SOAP) and its recording servers
// (RecorderCommandService SOAP), all on one loopback port. It answers from VmsServer.xml and from
// the calls it receives (tokens, triggered events, PTZ positions, output states).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace VmsServer
{
    internal static class Program
    {
        internal const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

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
            foreach (XmlElement engine in data.SelectNodes("//engine"))
            {
                if (engine["hostname"].InnerText == "") engine["hostname"].InnerText = "127.0.0.1";
                if (engine["port"].InnerText == "") engine["port"].InnerText = port.ToString();
            }
            var management = new ManagementServer(data);
            var recorder = new RecordingServer(data, management);

            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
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
                        Reply(context, 200, "text/xml", data.OuterXml);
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
