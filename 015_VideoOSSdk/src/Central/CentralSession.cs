using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VideoOS.Sdk.Central
{
    /// <summary>
    /// The channel to a central server at http(s)://server:port/central/: a GET of that path on
    /// a TCP (or TLS) connection, after which the server streams XML messages, each ending with
    /// &lt;/milestoneSurveillance&gt; (line breaks between them are dropped), in UTF-16 or UTF-8, and
    /// takes commands in the same encoding.
    /// </summary>
    internal class CentralSession
    {
        private const string MessageEnd = "</milestoneSurveillance>";

        private TcpClient _client;
        private Stream _stream;
        private Thread _reader;
        private Queue<string> _messages = new Queue<string>();
        private bool _isUnicode = true;

        /// <summary>
        /// Whether the server writes UTF-16; known once the first message has arrived.
        /// </summary>
        public bool IsUnicode
        {
            get { return _isUnicode; }
        }

        public bool Connect(Uri uri)
        {
            try
            {
                _client = new TcpClient(uri.Host, uri.Port);
                _stream = _client.GetStream();
                if (uri.Scheme == Uri.UriSchemeHttps)
                {
                    SslStream ssl = new SslStream(_stream);
                    ssl.AuthenticateAsClient(uri.Host);
                    _stream = ssl;
                }
                byte[] request = Encoding.ASCII.GetBytes("GET " + uri.PathAndQuery + " HTTP/1.1\r\nHost: " + uri.Host + ":" + uri.Port + "\r\n\r\n");
                _stream.Write(request, 0, request.Length);

                _reader = new Thread(Read);
                _reader.IsBackground = true;
                _reader.Start();
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
                Disconnect();
                return false;
            }
        }

        public void Disconnect()
        {
            if (_client != null)
                _client.Close();
            _client = null;
        }

        /// <summary>
        /// The next complete message, or null when none has arrived.
        /// </summary>
        public string Receive()
        {
            lock (_messages)
            {
                return _messages.Count > 0 ? _messages.Dequeue() : null;
            }
        }

        public void Send(string data)
        {
            byte[] bytes = (_isUnicode ? Encoding.Unicode : Encoding.UTF8).GetBytes(data);
            _stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Skips the HTTP response header, picks the encoding from the first message byte pair
        /// ('&lt;' then 0 is UTF-16) and splits the stream into messages.
        /// </summary>
        private void Read()
        {
            MemoryStream pending = new MemoryStream();
            bool headerDone = false;
            byte[] buffer = new byte[8192];
            try
            {
                int read;
                while ((read = _stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending.Write(buffer, 0, read);
                    byte[] data = pending.ToArray();
                    int start = 0;
                    if (!headerDone)
                    {
                        int headerEnd = Encoding.ASCII.GetString(data).IndexOf("\r\n\r\n", StringComparison.Ordinal);
                        if (headerEnd < 0 || data.Length < headerEnd + 6)
                            continue;
                        start = headerEnd + 4;
                        _isUnicode = data[start + 1] == 0;
                        headerDone = true;
                    }
                    Encoding encoding = _isUnicode ? Encoding.Unicode : Encoding.UTF8;
                    string text = encoding.GetString(data, start, data.Length - start);
                    int end;
                    while ((end = text.IndexOf(MessageEnd, StringComparison.Ordinal)) >= 0)
                    {
                        lock (_messages)
                        {
                            _messages.Enqueue(text.Substring(0, end + MessageEnd.Length).TrimStart());
                        }
                        text = text.Substring(end + MessageEnd.Length);
                    }
                    pending = new MemoryStream();
                    byte[] rest = encoding.GetBytes(text);
                    pending.Write(rest, 0, rest.Length);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }
    }
}
