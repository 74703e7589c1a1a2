// Stand-in for the analytics gateway's web service, which can't be had here: a SOAP 1.1 server on
// http://127.0.0.1:<port>/ that answers the operations of the client's WSManager.ViGateway proxy
// from a small in-memory store (Gateway), seeded by GatewayServer.xml. Users log in with HTTP
// Basic credentials checked against the store's users.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Proxy = WSManager.ViGateway.ViGateway;

namespace GatewayServer
{
    /// <summary>A failed call, answered with a SOAP fault.</summary>
    public class SoapFault : Exception
    {
        public SoapFault(string message) : base(message) { }
    }

    public class Server
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string GatewayNs = "urn:ViGateway";

        /// <summary>Request element name to the proxy method that describes the operation.</summary>
        private static readonly Dictionary<string, MethodInfo> Operations = typeof(Proxy).GetMethods()
            .Select(m => new { m, a = (SoapDocumentMethodAttribute)Attribute.GetCustomAttribute(m, typeof(SoapDocumentMethodAttribute)) })
            .Where(x => x.a != null)
            .ToDictionary(x => x.a.RequestElementName, x => x.m);

        private static readonly Dictionary<string, XmlSerializer> Serializers = new Dictionary<string, XmlSerializer>();

        private readonly HttpListener _listener = new HttpListener();
        public Gateway Gateway { get; private set; }

        public Server(int port, string dataFile)
        {
            Gateway = new Gateway(GatewayData.Load(dataFile));
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            _listener.AuthenticationSchemes = AuthenticationSchemes.Basic;
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        /// <summary>Usage: GatewayServer.exe &lt;port&gt; [data file]</summary>
        private static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.WriteLine("Usage: GatewayServer <port> [data file]");
                return 1;
            }
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GatewayServer.xml");
            new Server(port, data).Start();
            Console.WriteLine("Gateway stand-in listening on http://127.0.0.1:{0}/", port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // Calls run side by side: a notification wait may hold its request for seconds.
                ThreadPool.QueueUserWorkItem(o => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                var user = context.User == null ? null : context.User.Identity as HttpListenerBasicIdentity;
                if (user == null || !Gateway.CheckUser(user.Name, user.Password))
                {
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"ViGateway\"");
                    Reply(context, 401, "text/plain", "Unauthorized");
                    return;
                }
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
                        Invoke(call, w);
                    }
                    catch (SoapFault fault)
                    {
                        status = 500;
                        w.WriteStartElement("soap", "Fault", SoapNs);
                        w.WriteElementString("faultcode", "soap:Server");
                        w.WriteElementString("faultstring", fault.Message);
                        w.WriteElementString("detail", "");
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                Reply(context, status, "text/xml; charset=utf-8", body.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                try { context.Response.Abort(); } catch { }
            }
        }

        /// <summary>Reads the parameters the proxy method names, runs the Gateway method of the same
        /// name and writes its return value and out parameters as the proxy expects them.</summary>
        private void Invoke(XmlElement call, XmlWriter w)
        {
            MethodInfo operation;
            if (call == null || call.NamespaceURI != GatewayNs || !Operations.TryGetValue(call.LocalName, out operation))
                throw new SoapFault("Unknown operation");
            MethodInfo handler = typeof(Gateway).GetMethod(operation.Name);
            if (handler == null)
                throw new SoapFault(operation.Name + " is not served by the stand-in gateway");

            ParameterInfo[] parameters = operation.GetParameters();
            var args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                ParameterInfo p = parameters[i];
                object[] element = p.GetCustomAttributes(typeof(XmlElementAttribute), false);
                Type type = p.ParameterType.IsByRef ? p.ParameterType.GetElementType() : p.ParameterType;
                if (Attribute.IsDefined(p, typeof(XmlIgnoreAttribute)))
                    args[i] = args[i - 1] != null; // the "…Specified" flag of the parameter before it
                else if (!p.IsOut)
                    args[i] = Read(call, ElementName(element, p.Name), type, element.OfType<XmlElementAttribute>().Select(a => a.DataType).FirstOrDefault());
            }
            object result;
            try
            {
                result = handler.Invoke(Gateway, args);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }

            var soap = (SoapDocumentMethodAttribute)Attribute.GetCustomAttribute(operation, typeof(SoapDocumentMethodAttribute));
            w.WriteStartElement(soap.ResponseElementName, GatewayNs);
            if (operation.ReturnType != typeof(void))
                Write(w, ElementName(operation.ReturnTypeCustomAttributes.GetCustomAttributes(typeof(XmlElementAttribute), false), operation.Name + "Result"), result, operation.ReturnType);
            for (int i = 0; i < parameters.Length; i++)
                if (parameters[i].ParameterType.IsByRef)
                    Write(w, ElementName(parameters[i].GetCustomAttributes(typeof(XmlElementAttribute), false), parameters[i].Name), args[i], parameters[i].ParameterType.GetElementType());
            w.WriteEndElement();
        }

        private static string ElementName(object[] attributes, string name)
        {
            var element = attributes.OfType<XmlElementAttribute>().FirstOrDefault();
            return element != null && !string.IsNullOrEmpty(element.ElementName) ? element.ElementName : name;
        }

        /// <summary>A parameter: one element, or one element per item for an array.</summary>
        private static object Read(XmlElement call, string name, Type type, string dataType)
        {
            var elements = call.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == name).ToList();
            if (type.IsArray && type != typeof(byte[]))
            {
                if (elements.Count == 0)
                    return null;
                Array array = Array.CreateInstance(type.GetElementType(), elements.Count);
                for (int i = 0; i < elements.Count; i++)
                    array.SetValue(Deserialize(elements[i], type.GetElementType()), i);
                return array;
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (elements.Count == 0 || elements[0].GetAttribute("nil", XmlSchema.InstanceNamespace) == "true")
                return underlying != null || !type.IsValueType ? null : Activator.CreateInstance(type);
            // The serializer reads a byte[] root as base64 only, whatever DataType its root names.
            if (dataType == "hexBinary")
                return SoapHexBinary.Parse(elements[0].InnerText).Value;
            return Deserialize(elements[0], underlying ?? type);
        }

        private static object Deserialize(XmlElement element, Type type)
        {
            return Serializer(type, element.LocalName).Deserialize(new XmlNodeReader(element));
        }

        private static void Write(XmlWriter w, string name, object value, Type type)
        {
            if (value == null)
                return;
            if (type.IsArray && type != typeof(byte[]))
            {
                foreach (object item in (Array)value)
                    Write(w, name, item, type.GetElementType());
                return;
            }
            var ns = new XmlSerializerNamespaces();
            ns.Add("", GatewayNs);
            Serializer(Nullable.GetUnderlyingType(type) ?? type, name).Serialize(w, value, ns);
        }

        private static XmlSerializer Serializer(Type type, string name)
        {
            lock (Serializers)
            {
                XmlSerializer serializer;
                string key = type.FullName + " " + name;
                if (!Serializers.TryGetValue(key, out serializer))
                {
                    serializer = new XmlSerializer(type, new XmlRootAttribute(name) { Namespace = GatewayNs });
                    Serializers.Add(key, serializer);
                }
                return serializer;
            }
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
    }
}
