/*
 * Logs in to a Milestone server and writes what it learns to text files beside the executable, for
 * another program to read. Main clears the two fixed output files, checks the argument count and
 * picks a path from the sixth argument. A mode not starting with "ws" downloads systeminfo.xml
 * over HTTP and saves it. The "ws" modes log in through the ServerCommandService proxy and, except
 * for wslogin, also fetch the configuration, which goes to exactly one writer chosen by mode. A
 * timer and the static Connected flag end the process with exit code 1 if login has not returned
 * within 90 seconds.
 */
using System;
using System.IO;
using System.Net;
using System.Timers;
using VideoOS.Common.Proxy.Server;
using System.Windows.Forms;

namespace MilestoneCorporateConnector
{
    internal class Program
    {
        #region Properties
        /// <summary>
        /// Output of the ws and wslogin modes, deleted at each start so a file from an earlier run
        /// is never taken as this run's result.
        /// </summary>
        private static string WSInfoFile = Application.StartupPath + @"\MilestoneConnector.txt";
        /// <summary>
        /// Output of the non-ws path, also deleted at each start.
        /// </summary>
        private static string XmlInfoFile = Application.StartupPath + @"\MilestoneConnector.xml";
        /// <summary>
        /// Set only after Login returns and read by timer_Elapsed on a timer thread to decide
        /// whether to end the process.
        /// </summary>
        private static bool Connected = false;
        #endregion

        #region Methods
        /// <summary>
        /// Main processing point.
        /// </summary>
        /// <param name="args">Specify 6 parameters: Domain Name, User, Password, Milestone Server Address, Port, Mode.
        /// For the wstream mode, specify 8 parameters: Domain Name, User, Password, Milestone Server Address, Port, Mode, StreamIndex, CameraGuid.</param>
        private static void Main(string[] args)
        {
            // Both fixed files are removed before the argument check, so even a run with bad
            // arguments leaves neither file behind; the per-mode files written by the other
            // methods are not cleared here.
            if (File.Exists(WSInfoFile))
            {
                File.Delete(WSInfoFile);
            }

            if (File.Exists(XmlInfoFile))
            {
                File.Delete(XmlInfoFile);
            }

            // A count of seven also passes this check, matching Usage3.
            if (args.Length < 6 || args.Length > 8)
            {
                // if the parameter count is wrong, display help
                Console.WriteLine(String.Format("Error: {0} parameters received. Expected: 6 or 8", args.Length));
                Console.WriteLine("Usage1: MilestoneCorporateConnector <Domain Name> <User> <Password> <Milestone Server Address> <Port> <Mode>");
                Console.WriteLine("Usage2: MilestoneCorporateConnector <Domain Name> <User> <Password> <Milestone Server Address> <Port> <Mode> <StreamIndex> <CameraGuid>");

                Console.WriteLine("Usage3: MilestoneCorporateConnector <Domain Name> <User> <Password> <Milestone Server Address> <Port> <Mode> <CameraGuid>");

                Console.WriteLine("Example: MilestoneCorporateConnector MyDomain user pass 192.168.2.100 80 ws|wslogin|wstream|wsallstreams|wsrecorders|http");
                return;
            }

            LoginInfo logInfo;
            string ip = string.Empty;
            string user = string.Empty;
            string pass = string.Empty;
            string domain = string.Empty;
            string port = string.Empty;
            bool ws = true;
            bool getCameras = false;
            bool specificStream = false;
            bool allstreams = false;
            bool recorders = false;

            try
            {
                domain = args[0];
                user = args[1];
                pass = args[2];
                ip = args[3];
                port = args[4];
                // All mode flags come from one lowercased string. For example, "WSTREAM" gives ws,
                // getCameras and specificStream true, while "http" gives ws false and takes the
                // enterprise path. wslogin is the only ws mode that skips the configuration. An
                // unlisted ws mode such as "wsfoo" falls through to SaveWSDataToFile with cameras.
                ws = args[5].ToLower().StartsWith("ws");
                getCameras = args[5].ToLower() != "wslogin";
                specificStream = args[5].ToLower() == "wstream";
                allstreams = args[5].ToLower() == "wsallstreams";
                recorders = args[5].ToLower() == "wsrecorders";

                if (!ws)
                {
                    // ConnectToEnterprise rethrows its exceptions, and they end in the empty catch
                    // at the bottom of Main, which writes nothing.
                    ConnectToEnterprise(ip, domain, user, pass, port);
                }
                else
                {
                    ServerCommandService service = new ServerCommandService();
                    // An empty user name falls back to the process's own Windows identity.
                    // Otherwise a Negotiate credential is registered for the server's base URL,
                    // which is a prefix of the service URL set below, so the cache applies to it.
                    if (user == string.Empty)
                    {
                        service.Credentials = CredentialCache.DefaultNetworkCredentials;
                    }
                    else
                    {
                        CredentialCache cc = new CredentialCache();
                        string url = string.Format("http://{0}:{1}", ip, port);
                        Uri uri = new Uri(url);
                        cc.Add(uri, "Negotiate", new NetworkCredential(user, pass, domain));
                        service.Credentials = cc;
                    }

                    // The timer is a watchdog for the blocking Login call that follows. If Login
                    // has not returned after 90000 ms, timer_Elapsed exits the process. Connected
                    // is set before Stop, so a tick that races with the stop sees true and does
                    // nothing.
                    System.Timers.Timer timer = new System.Timers.Timer();
                    timer.Interval = 90000; //1.5 min
                    timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
                    service.Url = string.Format("http://{0}:{1}/ServerAPI/ServerCommandService.asmx", ip, port);
                    timer.Start();
                    // The token returned here is needed by GetConfiguration and is also written
                    // out by SaveWSDataToFile.
                    logInfo = service.Login(Guid.NewGuid(), "");

                    Connected = true;
                    timer.Stop();
                    timer.Elapsed -= new ElapsedEventHandler(timer_Elapsed);
                    // info stays null for wslogin; that mode reaches only SaveWSDataToFile, which
                    // returns before touching info because getCameras is false.
                    ConfigurationInfo info = null;
                    if (getCameras)
                    {
                        info = service.GetConfiguration(logInfo.Token);
                    }

                    // The mode string can equal only one of these values, so exactly one writer
                    // runs per login.
                    if (recorders)
                    {
                        SaveRecorderHostnames(info, ip);
                    }
                    else if (allstreams)
                    {
                        SaveAllStreamIdsToFile(info, ip, port);
                    }
                    else if (specificStream)
                    {
                        // args[6] is the 1-based stream index and args[7] the camera GUID.
                        SaveSpecifiedStreamIdToFile(info, args[6], args[7]);
                    }
                    else
                    {
                        SaveWSDataToFile(info, logInfo, getCameras);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Downloads systeminfo.xml with the given domain credentials, reads the whole response
        /// into one string and hands it to SaveXmlDataToFile.
        /// </summary>
        private static void ConnectToEnterprise(string ip, string domain, string user, string pass, string port)
        {
            try
            {
                System.Net.WebClient client = new System.Net.WebClient();
                client.Credentials = new NetworkCredential(user, pass, domain);
                Stream stream = client.OpenRead(string.Format("http://{0}:{1}/systeminfo.xml", ip, port));
                StreamReader reader = new StreamReader(stream);
                string xml = reader.ReadToEnd();
                SaveXmlDataToFile(xml);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Exit process after 1.5 minutes. Note that we intentionally do not wait for client timeout
        /// to occur - which is 100 seconds, as there may be actual valid connections that take longer
        /// than 100 seconds causing an invalid event to be generated.
        /// </summary>
        private static void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // If already connected, return without doing anything
            if (Connected)
            {
                // Once Connected is true the tick is ignored. Otherwise the next statement ends
                // the whole process with code 1, even while Login is still blocked on the main
                // thread.
                return;
            }

            // If no connection - exit
            Environment.Exit(1);
        }

        /// <summary>
        /// Saves content to a file.
        /// </summary>
        /// <param name="info">Configuration Information</param>
        /// <param name="logInfo">The logon information received from Milestone server.</param>
        /// <param name="getCameras">Specifies whether the cameras should be retrieved from Milestone server or not.</param>
        private static void SaveWSDataToFile(ConfigurationInfo info, LoginInfo logInfo, bool getCameras)
        {
            try
            {
                // The file is overwritten in an INI-like form. An [Info] section holds the quoted
                // token and TimeToLive in microseconds. Camera modes add a [Cameras] section with
                // one DeviceId="Name" line per camera across all recorders. Early returns inside
                // the using still flush and close the file.
                using (StreamWriter writer = new StreamWriter(WSInfoFile, false))
                {
                    writer.WriteLine("[Info]");
                    writer.WriteLine("Token=\"" + logInfo.Token + "\"");
                    writer.WriteLine("TimeToLive=\"" + logInfo.TimeToLive.MicroSeconds + "\"");
                    if (!getCameras)
                    {
                        // wslogin stops here, leaving only the [Info] section.
                        return;
                    }

                    writer.WriteLine("[Cameras]");
                    // With no recorders the file ends with an empty [Cameras] header.
                    if (info.Recorders.Length == 0)
                    {
                        return;
                    }

                    foreach (RecorderInfo recorder in info.Recorders)
                    {
                        if (recorder.Cameras.Length == 0)
                        {
                            continue;
                        }

                        foreach (CameraInfo camera in recorder.Cameras)
                        {
                            writer.WriteLine(camera.DeviceId.ToString() + "=\"" + camera.Name + "\"");
                        }
                    }
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error while writing Milestone configuration data to a file.");
            }
        }

        private static void SaveAllStreamIdsToFile(ConfigurationInfo info, string ip, string port)
        {
            try
            {
                // The file is keyed by server address and port; for example, host srv and port 80
                // give MilestoneStreams_srv_80.txt.
                var strFileName = Application.StartupPath + @"\MilestoneStreams_" + ip + "_" + port + ".txt";

                // Acts as a once-a-day cache. A file last written on today's local date is left
                // untouched, including an empty one, while a file from an earlier day is
                // overwritten.
                if (File.Exists(strFileName))
                {
                    DateTime dt = File.GetLastWriteTime(strFileName);
                    if (dt.Date == DateTime.Now.Date)
                    {
                        return;
                    }
                }

                using (StreamWriter writer = new StreamWriter(strFileName, false))
                {
                    if (info.Recorders.Length == 0)
                    {
                        return;
                    }

                    foreach (RecorderInfo recorder in info.Recorders)
                    {
                        if (recorder.Cameras.Length == 0)
                        {
                            continue;
                        }

                        foreach (CameraInfo camera in recorder.Cameras)
                        {
                            // Only cameras with at least two streams are listed. Each line is the
                            // camera GUID, "=", then every stream id followed by a bar, so two
                            // streams give "cam=s1|s2|".
                            if (camera.Streams.Length >= 2)
                            {
                                var strCameraName = camera.Name;
                                var strCameraGUID = camera.DeviceId.ToString();

                                string strText = strCameraGUID + "=";

                                foreach (StreamInfo stream in camera.Streams)
                                {
                                    var strStreamName = stream.Name;

                                    var strStreamGUID = stream.StreamId.ToString();

                                    strText += strStreamGUID + "|";
                                }

                                writer.WriteLine(strText);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error while writing Milestone all streams guids to a file.");
            }
        }

        private static void SaveSpecifiedStreamIdToFile(ConfigurationInfo info, 
                                                        string streamIndex, string CameraGUID)
        {
            try
            {
                // The file is named after the GUID argument as given. It is created before the
                // search, so an unknown camera or an out-of-range index leaves an empty file
                // rather than none.
                string strFilePath = Application.StartupPath + "\\" + CameraGUID + ".txt";
                if (File.Exists(strFilePath))
                {
                    File.Delete(strFilePath);
                }

                using (StreamWriter writer = new StreamWriter(strFilePath, false))
                {
                    if (info.Recorders.Length == 0)
                    {
                        return;
                    }

                    foreach (RecorderInfo recorder in info.Recorders)
                    {
                        if (recorder.Cameras.Length == 0)
                        {
                            continue;
                        }

                        foreach (CameraInfo camera in recorder.Cameras)
                        {
                            var strCameraGUID = camera.DeviceId.ToString();

                            // Ids are compared as strings, so the argument must match
                            // Guid.ToString's default form, which is lowercase with hyphens.
                            if (strCameraGUID != CameraGUID)
                                continue;

                            // Found the camera..

                            int nStreamIndex = int.Parse(streamIndex);
                            // The index is 1-based: with three streams, index 3 reads Streams[2]
                            // and index 4 returns with the file empty. Index 0 or below, or
                            // non-numeric text, throws and is reported by the catch.
                            if (camera.Streams.Length < nStreamIndex)
                            {
                                return;
                            }

                            var strStreamGUID = camera.Streams[nStreamIndex - 1].StreamId.ToString();

                            writer.WriteLine("StreamGUID=" + strStreamGUID);
                            // The search stops at the first matching camera.
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error while writing Milestone stream guid to a file.");
            }
        }

        private static void SaveRecorderHostnames(ConfigurationInfo info, string main_host)
        {
            try
            {
                // One file per main host. Each recorder that has cameras gets a REC: line with its
                // web server URI, followed by a CAM: line for each camera id; recorders without
                // cameras are left out entirely.
                string strFilePath = Application.StartupPath + "\\MilestoneRecorders_"+ main_host + ".txt";
                if (File.Exists(strFilePath))
                {
                    File.Delete(strFilePath);
                }

                using (StreamWriter writer = new StreamWriter(strFilePath, false))
                {
                    if (info.Recorders.Length == 0)
                    {
                        return;
                    }

                    foreach (RecorderInfo recorder in info.Recorders)
                    {
                        if (recorder.Cameras.Length == 0)
                        {
                            continue;
                        }

                        writer.WriteLine("REC:" + recorder.WebServerUri);

                        foreach (CameraInfo camera in recorder.Cameras)
                        {
                            writer.WriteLine("CAM:" + camera.DeviceId.ToString());
                        }
                    }
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error while writing recorder data to a file.");
            }
        }

        private static void SaveXmlDataToFile(string xml)
        {
            try
            {
                // Overwrites XmlInfoFile with the response text exactly as received.
                using (StreamWriter writer = new StreamWriter(XmlInfoFile, false))
                {
                    writer.Write(xml);
                }
            }
            catch (Exception)
            {
                Console.WriteLine("Error while writing Milestone xml to a file.");
            }
        }
        #endregion
    }
}
