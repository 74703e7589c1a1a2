/*
 * Converts reference point pairs to and from a small XML format. A ReferencePoints root holds one
 * ReferencePoint per pair, each with SensorPoint and MapPoint children that carry X and Y
 * attributes. Numbers are written and parsed with the invariant culture, so the text reads back
 * the same in any locale.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Globalization;
using System.Windows;


namespace RalleBex.Data
{
    public static class XMLMapsManager
    {
        /// <summary>
        /// Parse XML with ReferencePoints and store them in a structures of lists
        /// </summary>
        public static List<ReferencePointsPair> GetReferencePoints(string xml)
        {
            // Null or empty text gives null rather than an empty list. Text that is not
            // well-formed XML makes LoadXml throw, because that call is outside the try.
            if (xml == null || xml == string.Empty)
                return null;

            XmlDocument doc = new XmlDocument();
            // With no resolver set, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            List<ReferencePointsPair> refPoints = new List<ReferencePointsPair>();
            // Matches only a root element named ReferencePoints; any other root gives an empty
            // list.
            XmlNodeList nodeList = doc.SelectNodes("ReferencePoints");
            if (nodeList.Count > 0)
            {
                nodeList = nodeList[0].SelectNodes("ReferencePoint");
                foreach (XmlNode node in nodeList)
                    try
                    {
                        // A ReferencePoint with no children is skipped. One lacking a SensorPoint
                        // or MapPoint child keeps the default point 0, 0 for that side.
                        if (node.ChildNodes.Count == 0)
                            continue;

                        ReferencePointsPair pair = new ReferencePointsPair();

                        foreach (XmlNode n in node.ChildNodes)
                        {
                            if (n.Name == "SensorPoint")
                            {
                                // A missing X or Y attribute throws here, and an unparsable number
                                // throws in double.Parse below.
                                string strX = n.Attributes["X"].Value.ToString();
                                string strY = n.Attributes["Y"].Value.ToString();
                                if (!string.IsNullOrEmpty(strX) && !string.IsNullOrEmpty(strY))
                                    pair.SensorRefPoint = new Point(double.Parse(strX, CultureInfo.InvariantCulture),
                                                                  double.Parse(strY, CultureInfo.InvariantCulture));
                            }
                            if (n.Name == "MapPoint")
                            {
                                string strX = n.Attributes["X"].Value.ToString();
                                string strY = n.Attributes["Y"].Value.ToString();
                                if (!string.IsNullOrEmpty(strX) && !string.IsNullOrEmpty(strY))
                                    pair.MapRefPoint = new Point(double.Parse(strX, CultureInfo.InvariantCulture),
                                                                  double.Parse(strY, CultureInfo.InvariantCulture));
                            }
                        }

                        refPoints.Add(pair);
                    }
                    catch
                    {
                        // Any failure in one pair discards the whole list, not just the pairs read
                        // so far, so the sensor ends up with no points.
                        return null;
                    }
            }
            return refPoints;
        }

        /// <summary>
        /// Create the XML from the ReferencePoints structures Point lists.
        /// </summary>
        public static string CreateReferencePointsXML(List<ReferencePointsPair> points)
        {
            // Null gives null, while an empty list gives a document with an empty ReferencePoints
            // root.
            if (points == null)
                return null;

            XmlDocument doc = new XmlDocument();
            //Create the xml declaration
            XmlDeclaration xmldecl;
            // The empty standalone argument leaves standalone out of the declaration.
            xmldecl = doc.CreateXmlDeclaration("1.0", "utf-8", string.Empty);

            //Add the new node to the document.
            doc.AppendChild(xmldecl);

            XmlElement refPointsEl = doc.CreateElement("ReferencePoints");

            foreach (ReferencePointsPair pair in points)
            {
                XmlElement refPointEl = doc.CreateElement("ReferencePoint");

                XmlElement sensorPointEl = doc.CreateElement("SensorPoint");
                sensorPointEl.SetAttribute("X", pair.SensorRefPoint.X.ToString(CultureInfo.InvariantCulture));
                sensorPointEl.SetAttribute("Y", pair.SensorRefPoint.Y.ToString(CultureInfo.InvariantCulture));

                XmlElement mapPointEl = doc.CreateElement("MapPoint");
                mapPointEl.SetAttribute("X", pair.MapRefPoint.X.ToString(CultureInfo.InvariantCulture));
                mapPointEl.SetAttribute("Y", pair.MapRefPoint.Y.ToString(CultureInfo.InvariantCulture));

                refPointEl.AppendChild(sensorPointEl);
                refPointEl.AppendChild(mapPointEl);

                refPointsEl.AppendChild(refPointEl);
            }

            doc.AppendChild(refPointsEl);

            // The returned string starts with the xml declaration, followed by the root element.
            return doc.OuterXml;
        }
    }
}
