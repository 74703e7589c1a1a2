/*
 * Drives the talk-back session as a small state machine shared between the caller's thread and a
 * background reader thread. Connect opens the socket, starts ReadResponses and sends connect. Each
 * request is first registered in _pendingRequests under a fresh id, so the reader can match the
 * X-RequestId of an answer to the method it answers. Public calls report only whether bytes were
 * written; the state the server grants arrives later through ClientStateEvent, after which
 * IsConnected and IsSpeaking give the new state. Close resets the fields without raising the
 * event, so the event comes from Disconnect and the reader instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// Talk-back client of a recording server's audio channel. It sends the requests built by
    /// OutgoingAudioServerMessages over one TCP connection and reads the server's answers
    /// ("HTTP/1.1 200 OK" or "409 Conflict" with Content-Length and X-RequestId headers) on a
    /// reader thread. Every answer raises ClientStateEvent.
    /// </summary>
    internal class SpeakerConnectionClient
    {
        /// <summary>
        /// Carries no data; handlers read IsConnected and IsSpeaking to learn the new state.
        /// </summary>
        public class ClientStateEventArgs : EventArgs
        {
        }

        public delegate void ClientStateEventHandler(object sender, ClientStateEventArgs e);

        /// <summary>
        /// Raised on the reader thread for server answers and on the caller's thread by Disconnect,
        /// so handlers may run on either thread.
        /// </summary>
        public event ClientStateEventHandler ClientStateEvent;

        /// <summary>
        /// Connect moves the state from Disconnected to Connecting, a granted initialize moves it
        /// to Connected, granted beginspeak and endspeak move it between Connected and Speaking,
        /// and Close returns it to Disconnected.
        /// </summary>
        private enum ClientState { Disconnected, Connecting, Connected, Speaking }

        private ClientState _state = ClientState.Disconnected;
        private TcpClient _client;
        private NetworkStream _stream;
        /// <summary>
        /// Pre-incremented, so the first id is 1 and 0 is never registered; an answer without
        /// X-RequestId parses as 0 and matches nothing.
        /// </summary>
        private int _requestId;
        /// <summary>
        /// Post-incremented by each Speak call, starting at 0; neither Connect nor Close resets it.
        /// </summary>
        private int _sequenceNumber;
        /// <summary>
        /// Maps each outstanding request id to its method name; locked because the caller's thread
        /// adds entries while the reader thread removes them.
        /// </summary>
        private Dictionary<int, string> _pendingRequests = new Dictionary<int, string>();

        /// <summary>
        /// Set before Connect: the address and port open the socket, and Token goes into the
        /// connect request.
        /// </summary>
        public string ServerIPAddress { get; set; }
        public int ServerPort { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// The three audio settings go with every speak request, and DeviceIds goes into the
        /// initialize and beginspeak requests.
        /// </summary>
        public int AudioBitsPerSample { get; set; }
        public int AudioCannels { get; set; }
        public int AudioSamplePerSecond { get; set; }
        public List<Guid> DeviceIds { get; set; }

        /// <summary>
        /// Opens the connection and sends connect; initialize follows when connect is granted,
        /// and the client is connected when initialize is granted.
        /// </summary>
        public bool Connect()
        {
            // Returns true once connect is written, not once the server grants it; the connected
            // state arrives later through ClientStateEvent.
            try
            {
                _client = new TcpClient(ServerIPAddress, ServerPort);
                // _stream must be assigned before the reader starts, because ReadResponses copies
                // the field once at its start.
                _stream = _client.GetStream();
                _state = ClientState.Connecting;
                Thread reader = new Thread(ReadResponses);
                reader.IsBackground = true;
                reader.Start();
                // The id is registered before the request is sent, so the reader finds the method
                // when the answer comes back.
                int id = NextRequest("connect");
                Send(OutgoingAudioServerMessages.BuildConnectRequest(id, Token));
                return true;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("SpeakerConnectionClient - Connect - failed: " + exc.ToString());
                // Close resets the state and drops the socket; no event is raised for this
                // failure, so the false return is the only signal.
                Close();
                return false;
            }
        }

        public bool IsConnected()
        {
            // Speaking counts as connected, because speaking is only reached from an initialized
            // session.
            return _state == ClientState.Connected || _state == ClientState.Speaking;
        }

        public bool IsSpeaking()
        {
            return _state == ClientState.Speaking;
        }

        public bool Disconnect()
        {
            // False when no connection is open, such as before Connect or after a Close.
            if (_stream == null)
                return false;
            try
            {
                // Best effort: a failed write is only logged, and its pending entry is not waited
                // for because Close follows at once.
                Send(OutgoingAudioServerMessages.BuildUninitializeRequest(NextRequest("uninitialize")));
            }
            catch (Exception exc)
            {
                Trace.WriteLine("SpeakerConnectionClient - Disconnect - failed: " + exc.ToString());
            }
            // Closing the client ends the reader's blocking read, and because the state is already
            // Disconnected the reader raises no second event.
            Close();
            OnClientStateEvent();
            return true;
        }

        public bool BeginSpeak()
        {
            // The ArrayList copy throws ArgumentNullException when DeviceIds is null, and TrySend
            // cannot catch it because the copy is built before the call; Speaking is set only when
            // the reader sees the grant.
            return TrySend(OutgoingAudioServerMessages.BuildBeginSpeakRequest(NextRequest("beginspeak"), "speak", new ArrayList(DeviceIds), true));
        }

        public bool EndSpeak()
        {
            return TrySend(OutgoingAudioServerMessages.BuildEndSpeakRequest(NextRequest("endspeak")));
        }

        public bool Speak(byte[] data)
        {
            // The sequence number advances even when the write fails, so the next chunk skips that
            // number.
            return TrySend(OutgoingAudioServerMessages.BuildSpeakRequest(NextRequest("speak"), _sequenceNumber++, data,
                AudioCannels, AudioBitsPerSample, AudioSamplePerSecond));
        }

        private int NextRequest(string method)
        {
            // Example: connect gets id 1, the initialize sent after its grant gets 2, and a later
            // beginspeak gets 3.
            lock (_pendingRequests)
            {
                _pendingRequests[++_requestId] = method;
                return _requestId;
            }
        }

        /// <summary>
        /// Any write error, including a null _stream after Close, is logged and turned into false.
        /// </summary>
        private bool TrySend(byte[] request)
        {
            try
            {
                Send(request);
                return true;
            }
            catch (Exception exc)
            {
                Trace.WriteLine("SpeakerConnectionClient - Send - failed: " + exc.ToString());
                return false;
            }
        }

        private void Send(byte[] request)
        {
            // Serializes writes, because the reader thread sends initialize while the caller may
            // be writing to the same stream, and interleaved bytes would corrupt both requests.
            lock (this)
            {
                _stream.Write(request, 0, request.Length);
            }
        }

        private void Close()
        {
            // Does not raise ClientStateEvent; callers decide whether to.
            _state = ClientState.Disconnected;
            if (_client != null)
                _client.Close();
            _client = null;
            _stream = null;
        }

        private void OnClientStateEvent()
        {
            if (ClientStateEvent != null)
                ClientStateEvent(this, new ClientStateEventArgs());
        }

        /// <summary>
        /// Reads answers until the connection closes and moves the state by the request each one
        /// answers: connect granted sends initialize, initialize and endspeak granted mean
        /// connected, beginspeak granted means speaking; a refused connect or initialize closes.
        /// </summary>
        private void ReadResponses()
        {
            try
            {
                // Local copy: Close nulls the field, but this loop keeps reading the stream it
                // started on until a read fails or the stream ends.
                NetworkStream stream = _stream;
                while (true)
                {
                    string statusLine = ReadLine(stream);
                    // Null means the stream ended with no bytes, so the loop stops normally.
                    if (statusLine == null)
                        break;
                    // Defaults: with no Content-Length the body is empty, and with no X-RequestId
                    // the id stays 0, which matches no request.
                    int contentLength = 0;
                    int requestId = 0;
                    string line;
                    // Headers run until the blank line, which ReadLine returns as an empty string,
                    // or until the end of the stream, returned as null.
                    while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                    {
                        int colon = line.IndexOf(':');
                        // Lines without a colon are skipped rather than failing the answer.
                        if (colon < 0)
                            continue;
                        string key = line.Substring(0, colon).Trim();
                        string value = line.Substring(colon + 1).Trim();
                        // int.Parse throws on a malformed value; the outer catch then logs it, and
                        // the connection is closed.
                        if (key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                            contentLength = int.Parse(value);
                        else if (key.Equals("X-RequestId", StringComparison.OrdinalIgnoreCase))
                            requestId = int.Parse(value);
                    }
                    // The body is read in full even for answers dropped below, so the next status
                    // line starts on the right byte.
                    byte[] body = new byte[contentLength];
                    for (int read = 0; read < contentLength; )
                    {
                        // Read can return fewer bytes than asked: with Content-Length 120 it may
                        // return 64 and then 56 before the loop ends.
                        int n = stream.Read(body, read, contentLength - read);
                        // Zero or fewer bytes means the peer closed in the middle of the body; the
                        // exception ends the loop through the outer catch.
                        if (n <= 0)
                            throw new EndOfStreamException();
                        read += n;
                    }

                    string method;
                    lock (_pendingRequests)
                    {
                        // An unknown id, including 0, is dropped without an event; a known id is
                        // removed, so each request is answered once.
                        if (!_pendingRequests.TryGetValue(requestId, out method))
                            continue;
                        _pendingRequests.Remove(requestId);
                    }
                    // The code is the second space-separated token, so "HTTP/1.1 409 Conflict"
                    // yields "409", which is compared as text with ResponseReturnCodeOk.
                    bool granted = statusLine.Split(' ')[1] == OutgoingAudioServerMessages.ResponseReturnCodeOk.ToString();
                    ArrayList failedDevices;
                    OutgoingAudioServerMessages.ReadResponseXml(Encoding.UTF8.GetString(body), out failedDevices);
                    // A success code still counts as refused when the reply XML lists failed
                    // devices.
                    granted = granted && failedDevices == null;

                    switch (method)
                    {
                        // A granted connect sends initialize from this reader thread under a fresh
                        // id, and the state stays Connecting until that answer arrives; a refused
                        // connect closes the connection.
                        case "connect":
                            if (granted)
                                Send(OutgoingAudioServerMessages.BuildInitializeRequest(NextRequest("initialize"), "live", DeviceIds));
                            else
                                Close();
                            break;
                        // Only a granted initialize makes the session usable; a refusal closes it,
                        // and the event below then reports Disconnected.
                        case "initialize":
                            if (granted)
                                _state = ClientState.Connected;
                            else
                                Close();
                            break;
                        // A refused beginspeak or endspeak leaves the state as it was, but the
                        // event is still raised.
                        case "beginspeak":
                            if (granted)
                                _state = ClientState.Speaking;
                            break;
                        case "endspeak":
                            if (granted)
                                _state = ClientState.Connected;
                            break;
                        // Other methods, such as speak and uninitialize, are consumed here without
                        // an event.
                        default:
                            continue;
                    }
                    // One event per handled answer, raised after the state change.
                    OnClientStateEvent();
                }
            }
            catch (Exception exc)
            {
                // Parse and read errors end up here and only go to the trace; the connection is
                // closed below.
                Trace.WriteLine("SpeakerConnectionClient - reading - failed: " + exc.ToString());
            }
            // Skipped when Disconnect or a refused connect or initialize has already closed the
            // connection and raised the event, so each close is reported once.
            if (_state != ClientState.Disconnected)
            {
                Close();
                OnClientStateEvent();
            }
        }

        /// <summary>
        /// Reads one byte at a time, so no bytes past the line end are consumed and the following
        /// body read stays aligned.
        /// </summary>
        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                // Drops the carriage return of a CRLF ending; a line ending in a bare newline is
                // read too.
                if (b == '\n')
                    return line.ToString().TrimEnd('\r');
                // Each byte becomes one char, so only single-byte text such as ASCII headers is
                // read correctly.
                line.Append((char)b);
            }
            // At the end of the stream a partial last line is returned as it is, and null is
            // returned only when nothing was read.
            return line.Length > 0 ? line.ToString() : null;
        }
    }
}
