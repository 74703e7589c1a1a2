/*
 * Small independent helpers for the UI with no shared state. They recognise two component kinds by
 * exact name strings, turn images into bytes, convert a system colour, tidy paths, walk the WPF
 * visual tree up and down, resolve a host to an IPv4 address, and check whether a local agent port
 * is taken.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using WSManager.ViGateway;

namespace WPFUtils
{
    /// <summary>
    /// Common Utils
    /// </summary>
    public static class CommonUtils
    {
        /// <summary>
        /// The match is exact and case-sensitive against either spelling, so other casing, extra
        /// spaces or null all return false.
        /// </summary>
        public static bool IsPCEncoder(String str)
        {
            if (str == null)
                return false;
            String encoderStr = "VIPCEncoder";
            String encoderStr2 = "Vi PC Encoder";
            return (str == encoderStr || str == encoderStr2);
        }

        public static bool IsVAP(String str)
        {
            if (str == null)
                return false;
            String VAPStr = "VIAgentProxy";
            String VAPStr2 = "Vi-Agent Proxy";
            return (str == VAPStr || str == VAPStr2);
        }

        /// <summary>
        /// Null input yields null instead of an exception; errors while saving reach the caller
        /// unchanged.
        /// </summary>
        public static byte[] ConvertImageToByteArray(System.Drawing.Image imageToConvert, System.Drawing.Imaging.ImageFormat formatOfImage)
        {
            if (imageToConvert == null)
                return null;

            byte[] Result = null;
            try
            {
                using (System.IO.MemoryStream mStream = new System.IO.MemoryStream())
                {
                    imageToConvert.Save(mStream, formatOfImage);
                    Result = mStream.ToArray();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return Result;
        }

        public static System.Windows.Media.Color GetControlColor()
        {
            System.Windows.Media.Color color;
            color = new System.Windows.Media.Color();
            // FromName resolves the system colour named Control. Its channels are copied one by
            // one because the System.Drawing and WPF colour types are separate.
            System.Drawing.Color color2 = System.Drawing.Color.FromName("Control");
            color.A = color2.A;
            color.R = color2.R;
            color.G = color2.G;
            color.B = color2.B;
            return color;
        }

        /// <summary>
        /// Runs of backslashes collapse to one because empty segments are dropped, e.g. C:, a and b
        /// with repeated separators between them become C:\a\b. A result ending in a colon, such as
        /// C:, gets its backslash back as C:\ so that it still names the drive root.
        /// </summary>
        public static String RemovePathBackslashes(String path)
        {
            String[] coll = path.Split('\\');
            if (coll == null || coll.Count() == 0)
                return path;
            String retPath = coll[0];
            for (int i = 1; i < coll.Count(); i++)
            {
                if (coll[i] != String.Empty)
                {
                    retPath = retPath + "\\" + coll[i];
                }
            }
            if (retPath.Substring(retPath.Length - 1, 1) == ":")
                retPath += "\\";
            return retPath;
        }

        /// <summary>
        /// The start element itself is tested first and returned if it is already a T. Otherwise
        /// parents are followed until one matches or a null parent ends the search.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {

                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        /// <summary>
        /// Finds a descendant element with the given name in the visual tree.
        /// </summary>
        /// <param name="parent">Element to search under.</param>
        /// <param name="name">Name of the element.</param>
        /// <returns>The named element or null if not found.</returns>
        private static DependencyObject FindNamedElementInVisualTree(DependencyObject parent, string name)
        {
            // Depth-first search: each child is compared before its own subtree is searched, and a
            // subtree is finished before the next sibling, so the first match in that order wins.
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                string childName = (string)child.GetValue(FrameworkElement.NameProperty);
                if (childName == name)
                    return child;

                child = FindNamedElementInVisualTree(child, name);
                if (child != null)
                    return child;
            }
            return null;
        }

        /// <summary>
        /// Converts host name to the ip address.
        /// </summary>
        /// <param name="host">Host URL or IP address.</param>
        /// <returns>IP address or null if not host name found.</returns>
        public static String HostToIp(String host)
        {
            try
            {
                System.Net.IPAddress[] ipArr = System.Net.Dns.GetHostAddresses(host);

                if (ipArr.Length > 0)
                {
                    foreach (System.Net.IPAddress ipaddr in ipArr)
                    {
                        // Only IPv4 counts, and the first such address in the returned order is
                        // used. A host with only IPv6 addresses gives null, as does any failed
                        // lookup.
                        if (ipaddr.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            return ipaddr.ToString();
                        }
                    }
                }
                return null;
            }
            catch            
            {
                return null;
            }
        }

        /// <summary>
        /// Returns false only when some agent uses the same AmpPort and its Host equals the local
        /// name or IP by exact string comparison. Any error while scanning, such as a null list,
        /// counts as available.
        /// </summary>
        public static bool IsAgentAvailable (int port, String localComputerName, String localComputerIP, Agent[] agentList)
        {
            try
            {
                foreach (Agent agt in agentList)
                {
                    if (agt.AmpPort == port)
                    {
                        if (agt.Host == localComputerName || agt.Host == localComputerIP)
                        {
                            //skip running template if port is the same.
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return true;
            }
            
            return true;
        }
    }
}
