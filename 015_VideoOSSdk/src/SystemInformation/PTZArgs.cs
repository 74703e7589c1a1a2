/*
 * Stores named PTZ values in three public lists of name/value pairs: movement and speed hold
 * doubles, and automatic holds booleans. Values come in through the constructors, the setters, the
 * indexer or a hand-written XML reader. They go out through getters, which return NaN when a name
 * is absent, and through SaveAsXml, which writes each pair as a movement, speed or automatic
 * element with name and value children. Every lookup is a linear scan that matches names exactly
 * and case-sensitively. Because SetValue updates the first match or appends, a list filled only
 * through these methods holds each name once.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.Globalization;
using VideoOS.Sdk.SystemInformation.ComInterfaces;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM clients reach this
    /// object only through IPtzArgs, under the fixed GUID.
    /// </summary>
    [Serializable, ClassInterface(ClassInterfaceType.None), ComVisible(true), Guid("C54DDE33-19E7-4dc1-B93A-7D0580FBA013")]
    public class PTZArgs : IPtzArgs
    {
        /// <summary>
        /// Default root element written by SaveAsXml(XmlTextWriter); its closing tag also ends
        /// LoadXmlFragment.
        /// </summary>
        [XmlIgnore] private const string PrimaryXmlTag = "ptzargs";
        /// <summary>
        /// Tells XmlSerializer that this untyped list holds PTZPairDouble items, so they serialize
        /// as repeated elements with no wrapper element.
        /// </summary>
        [XmlElement(typeof(PTZPairDouble))]
        public ArrayList movement = new ArrayList();
        [XmlElement(typeof(PTZPairDouble))]
        public ArrayList speed = new ArrayList();
        /// <summary>
        /// Holds PTZPairBoolean items; the boolean helpers cast each item in their foreach, so an
        /// item of another type throws InvalidCastException.
        /// </summary>
        [XmlElement(typeof(PTZPairBoolean))]
        public ArrayList automatic = new ArrayList();
        /// <summary>
        /// No XML method reads or writes this flag, and the copy constructor leaves it at its
        /// default of true.
        /// </summary>
        public bool Normalized = true;
       
        #region Constructors

        public PTZArgs()
        {
        }

        // copy constructor

        public PTZArgs(PTZArgs args)
        {
            // ArrayList.Clone is shallow: the copy gets new lists but shares the pair objects, and
            // SetValue changes an existing pair's Value in place, so updating a name on the copy
            // also changes the original.
            movement = (ArrayList)args.movement.Clone();
            speed = (ArrayList)args.speed.Clone();
            automatic = (ArrayList)args.automatic.Clone();
        }

        // from xml
        public PTZArgs(string Xml)
        {
            LoadXml(Xml);
        }

        // from xml
        public void LoadXml(string Xml)
        {
            // The reader starts at the very beginning of the string, so LoadXmlFragment sees the
            // root element first.
            StringReader strReader = new StringReader(Xml);
            XmlTextReader xtr = new XmlTextReader(strReader);
            LoadXmlFragment(xtr);
            xtr.Close();
        }
        // Bounded Load
        // This presumes the reader is positioned at the start of the XML we want to process
        // Use sparingly as this hard code stuff is bad
        public void LoadXmlFragment(XmlTextReader xtr)
        {
            // Parser state; name and value are not reset between entries, so an entry lacking a
            // name or value element reuses the text from the previous entry.
            String currentTag="";
            String closeTag="";
            String name="";
            String value="";

            // Example: <ptzargs><movement><name>pan</name><value>0.5</value></movement></ptzargs>
            // sets currentTag to name, stores "pan", sets it to value, stores "0.5", calls
            // SetMovement("pan", 0.5) at </movement>, and returns at </ptzargs>.
            while (xtr.Read())
            {
                if (XmlNodeType.Element == xtr.NodeType)
                    currentTag = xtr.Name;
                else
                    if (XmlNodeType.EndElement == xtr.NodeType)
                    {
                        closeTag = xtr.Name;
                        switch (closeTag)
                        {
                            case "movement":
                                // InvariantCulture expects '.' as the decimal point, matching
                                // SaveAsXml; text that does not parse throws FormatException, and
                                // text "NaN" parses but SetMovement then drops it.
                                SetMovement(name, Convert.ToDouble(value, CultureInfo.InvariantCulture));
                                break;
                            case "speed":
                                SetSpeed(name, Convert.ToDouble(value, CultureInfo.InvariantCulture));
                                break;
                            case "automatic":
                                // Convert.ToBoolean accepts "true" or "false" in any case, which
                                // covers the lowercase literals SaveAsXml writes.
                                SetAuto(name, Convert.ToBoolean(value, CultureInfo.InvariantCulture));
                                break;
                            // Returning at the closing root or preset tag leaves a shared reader
                            // positioned just after this fragment; any other closing tag is passed
                            // over.
                            case PrimaryXmlTag:
                                return;
                            case "preset":
                                return;
                        }
                    }
                    else
                        if (XmlNodeType.Text == xtr.NodeType)
                        {
                            // Only text inside name and value elements is kept; indentation
                            // arrives as whitespace nodes, not Text, so it does not overwrite
                            // these values.
                            switch (currentTag)
                            {
                                case "name":
                                    name = xtr.Value;
                                    break;
                                case "value":
                                    value = xtr.Value;
                                    break;
                            }
                        }
            }
        }

        /// <summary>
        /// names and values are parallel arrays; values needs at least names.Length entries or
        /// GetValue throws. This path calls SetValue directly, so unlike SetMovement it also stores
        /// NaN.
        /// </summary>
        public PTZArgs(Array names, Array values)
        {
            for (int i = 0; i < names.Length; i++)
            {
                SetValue(movement, Convert.ToString(names.GetValue(i), CultureInfo.InvariantCulture), Convert.ToDouble(values.GetValue(i), CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Both lists receive the same names; speedvalues is indexed by position just like values.
        /// </summary>
        public PTZArgs(Array names, Array values, Array speedvalues)
        {
            for (int i = 0; i < names.Length; i++)
            {
                SetValue(movement, Convert.ToString(names.GetValue(i), CultureInfo.InvariantCulture), Convert.ToDouble(values.GetValue(i), CultureInfo.InvariantCulture));
            }

            for (int i = 0; i < names.Length; i++)
            {
                SetValue(speed, Convert.ToString(names.GetValue(i), CultureInfo.InvariantCulture), Convert.ToDouble(speedvalues.GetValue(i), CultureInfo.InvariantCulture));
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the XML as a string with no XML declaration, because WriteStartDocument is never
        /// called.
        /// </summary>
        public string SaveAsXml()
        {
            StringWriter strWriter = new StringWriter(CultureInfo.InvariantCulture);
            XmlTextWriter xtw = new XmlTextWriter(strWriter);
            SaveAsXml(xtw);
            strWriter.Flush();
            return strWriter.ToString();
        }
        // Bounded save
        // Presumes you want PrimaryXmlTag around everything...
        public void SaveAsXml(XmlTextWriter wr)
        {
            // Using PrimaryXmlTag lets the output be read back by LoadXml, which stops at that
            // closing tag.
            SaveAsXml(wr,PrimaryXmlTag);
        }
        // Bounded save
        // This lets you specifiy what the primary XML tag should be
        // e.g. ExportFilter  for example.
        public string SaveAsXMLFragment(string primaryTag)
        {
            // With a custom root, LoadXmlFragment does not stop at the root's closing tag (only
            // ptzargs or preset end it) and reads to the end of the reader instead.
            StringWriter strWriter = new StringWriter(CultureInfo.InvariantCulture);
            XmlTextWriter xtw = new XmlTextWriter(strWriter);
            SaveAsXml(xtw, primaryTag);
            strWriter.Flush();
            return strWriter.ToString();
        }
        
        /// <summary>
        /// Writes movement, then speed, then automatic entries; the reader does not depend on this
        /// order.
        /// </summary>
        void SaveAsXml(XmlTextWriter wr, string primarytag)
        {
            wr.WriteStartElement(primarytag);

            foreach (PTZPairDouble ptzp in movement)
            {
                wr.WriteStartElement("movement");

                string name = ptzp.Name;
                // The invariant format keeps '.' as the decimal point so the invariant parse in
                // LoadXmlFragment round-trips it; for example 0.5 becomes "0.5", and NaN becomes
                // "NaN".
                string value = Convert.ToString(Convert.ToDouble(ptzp.Value), CultureInfo.InvariantCulture);

                wr.WriteElementString("name", name);
                wr.WriteElementString("value", value);

                wr.WriteEndElement();
            }

            foreach (PTZPairDouble ptzp in speed)
            {
                wr.WriteStartElement("speed");

                string name = ptzp.Name;
                string value = Convert.ToString(Convert.ToDouble(ptzp.Value), CultureInfo.InvariantCulture);

                wr.WriteElementString("name", name);
                wr.WriteElementString("value", value);

                wr.WriteEndElement();
            }

            foreach (PTZPairBoolean ptzp in automatic)
            {
                wr.WriteStartElement("automatic");

                string name = ptzp.Name;
                // Literal lowercase strings keep the output independent of culture.
                string value = Convert.ToBoolean(ptzp.Value) ? "true" : "false";

                wr.WriteElementString("name", name);
                wr.WriteElementString("value", value);

                wr.WriteEndElement();
            }

            wr.WriteEndElement();
        }

        public bool isAutoDefined(string name)
        {
            return ContainsKey(automatic, name);
        }
        /// <summary>
        /// ContainsKey compares case-sensitively, so both the uppercase form and the default
        /// lowercase Guid string are tried; SetAuto(Guid) stores the lowercase form.
        /// </summary>
        public bool isAutoDefined(Guid guid)
        {
            return ContainsKey(automatic, guid.ToString().ToUpper(CultureInfo.InvariantCulture)) ||
                   ContainsKey(automatic, guid.ToString());
        }
       
        public bool GetAuto(string name)
        {
            // Returns false both when the name is absent and when it is stored as false.
            return isAutoDefined(name) && Convert.ToBoolean(GetBooleanValue(automatic, name));
        }
        public void SetAuto(string name, bool value)
        {
            SetValue(automatic, name, value);
        }
        public void SetAuto(Guid guid,bool value)
        {
            SetValue(automatic,guid.ToString(),value);
        }
        #region Properties

        /// <summary>
        /// Tests only whether the key is present, not its value; a NaN stored through the array
        /// constructors still counts as available.
        /// </summary>
        public bool isPanAvailable
        {
            get
            {
                return ContainsKey(movement, "pan");
            }
        }

        public bool isTiltAvailable
        {
            get
            {
                return ContainsKey(movement, "tilt");
            }
        }

        public bool isZoomAvailable
        {
            get
            {
                return ContainsKey(movement, "zoom");
            }
        }

        public bool isIrisAvailable
        {
            get
            {
                return ContainsKey(movement, "iris");
            }
        }

        public bool isPanSpeedAvailable
        {
            get
            {
                return ContainsKey(speed, "pan");
            }
        }

        public bool isTiltSpeedAvailable
        {
            get
            {
                return ContainsKey(speed, "tilt");
            }
        }

        public bool isZoomSpeedAvailable
        {
            get
            {
                return ContainsKey(speed, "zoom");
            }
        }

        public bool isIrisSpeedAvailable
        {
            get
            {
                return ContainsKey(speed, "iris");
            }
        }

        /// <summary>
        /// The getter returns NaN when no pan entry exists; the setter ignores NaN, so assigning
        /// NaN cannot remove an entry, and nothing in this class removes entries.
        /// </summary>
        [XmlIgnore]
        public double Pan
        {
            get
            {
                if (!isPanAvailable)
                    return double.NaN;
                return GetDoubleValue(movement, "pan");
            }

            set
            {
                    if (!Double.IsNaN(value))
                    SetValue(movement, "pan", value);
            }
        }

        [XmlIgnore]
        public double Tilt
        {
            get
            {
                if (!isTiltAvailable)
                    return double.NaN;
                return GetDoubleValue(movement, "tilt");
            }

            set
            {
                    if (!Double.IsNaN(value))
                    SetValue(movement, "tilt", value);
            }
        }

        [XmlIgnore]
        public double Zoom
        {
            get
            {
                if (!isZoomAvailable)
                    return double.NaN;
                return GetDoubleValue(movement, "zoom");
            }
            set
            {
                    if (!Double.IsNaN(value))
                    SetValue(movement, "zoom", value);
            }
        }

        [XmlIgnore]
        public double Iris
        {
            get
            {
                if (!isIrisAvailable)
                    return double.NaN;
                return GetDoubleValue(movement, "iris");
            }
            set
            {
                    if (!Double.IsNaN(value))
                    SetValue(movement, "iris", value);
            }
        }

        [XmlIgnore]
        public double PanSpeed
        {
            get
            {
                if (!isPanSpeedAvailable)
                    return double.NaN;
                return GetDoubleValue(speed, "pan");
            }

            set
            {
                    if (!Double.IsNaN(value))
                    SetValue(speed, "pan", value);
            }
        }

        [XmlIgnore]
        public double TiltSpeed
        {
            get
            {
                if (!isTiltSpeedAvailable)
                    return double.NaN;
                return GetDoubleValue(speed, "tilt");
            }

            set
            {
                    if (!Double.IsNaN(value))
                    SetValue(speed, "tilt", value);
            }
        }

        [XmlIgnore]
        public double ZoomSpeed
        {
            get
            {
                if (!isZoomSpeedAvailable)
                    return double.NaN;
                return GetDoubleValue(speed, "zoom");
            }

            set
            {
                    if (!Double.IsNaN(value))
                    SetValue(speed, "zoom", value);
            }
        }

        [XmlIgnore]
        public double IrisSpeed
        {
            get
            {
                if (!isIrisSpeedAvailable)
                    return double.NaN;
                return GetDoubleValue(speed, "iris");
            }

            set
            {
                    if (!Double.IsNaN(value))
                    SetValue(speed, "iris", value);
            }
        }

        #endregion

        #region Interface

        /// <summary>
        /// Also used by the indexer and by LoadXmlFragment, so all three share the rule that NaN is
        /// skipped.
        /// </summary>
        public void SetMovement(string name, double value)
        {
                if (!Double.IsNaN(value))
                SetValue(movement, name, value);
        }

        public void SetSpeed(string name, double value)
        {
                if (!Double.IsNaN(value))
                SetValue(speed, name, value);
        }

        public bool isAvailable(string name)
        {
            return ContainsKey(movement, name);
        }

        public bool isSpeedAvailable(string name)
        {
            return ContainsKey(speed, name);
        }

        public double GetMovement(string name)
        {
            // GetDoubleValue would also return NaN for a missing name; the explicit check simply
            // makes the absent case plain.
            if (!ContainsKey(movement, name))
                return double.NaN;
            return GetDoubleValue(movement,name);
        }

        public double GetSpeed(string name)
        {
            if (!ContainsKey(speed, name))
                return double.NaN;
            return GetDoubleValue(speed, name);
        }
        /// <summary>
        /// Indexer for movement values
        /// </summary>
        /// <param name="name">Movement name: as in pan|tilt|zoom|iris</param>
        /// <returns>If there is no such a name in the list NaN is returned</returns>
        public double this[string name]
        {
            get
            {
                return GetMovement(name);
            }
            set
            {
                SetMovement(name, value);
            }
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Each item is cast to IPTZName, so this works on all three lists; the match is exact and
        /// ordinal.
        /// </summary>
        private bool ContainsKey(ArrayList list, string name)
        {
            foreach (IPTZName item in list)
            {
                if (item.Name == name) 
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the first pair with a matching name in place, otherwise appends one; the foreach
        /// cast throws InvalidCastException if the list holds anything other than PTZPairDouble.
        /// </summary>
        private static void SetValue(ArrayList list, string name, double value)
        {
            foreach (PTZPairDouble item in list)
            {
                if (item.Name == name)
                {
                    item.Value = value;
                    return;
                }
            }
            list.Add(new PTZPairDouble(name, value));
        }

        private static void SetValue(ArrayList list, string name, bool value)
        {
            foreach (PTZPairBoolean item in list)
            {
                if (item.Name == name)
                {
                    item.Value = value;
                    return;
                }
            }
            list.Add(new PTZPairBoolean(name, value));
        }

        /// <summary>
        /// Returns the first match; NaN when absent, which the public getters also return after
        /// their own check.
        /// </summary>
        private static double GetDoubleValue(ArrayList list, string name)
        {
            foreach (PTZPairDouble item in list)
            {
                if (item.Name == name)
                    return item.Value;
            }
            return Double.NaN;
        }

        /// <summary>
        /// Returns false when the name is absent, which GetAuto also treats as false.
        /// </summary>
        private static bool GetBooleanValue(ArrayList list, string name)
        {
            foreach (PTZPairBoolean item in list)
            {
                if (item.Name == name)
                    return item.Value;
            }
            return false;
        }

        #endregion

        #endregion

    }

    /// <summary>
    /// Name/double pair used for movement and speed; the parameterless constructor lets serializers
    /// create an instance before setting name and value.
    /// </summary>
    [Serializable]
    internal class PTZPairDouble : IPTZName
    {
        private string _name;
        [XmlElement("value")]
        public double Value;

        public PTZPairDouble()
        { }

        public PTZPairDouble(string name, double value)
        {
            _name = name;
            Value = value;
        }

        #region IPTZName Members

        [XmlElement("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        #endregion
    }

    /// <summary>
    /// Boolean counterpart of PTZPairDouble, used for the automatic list with the same name and
    /// value element names.
    /// </summary>
    [Serializable]
    internal class PTZPairBoolean : IPTZName
    {
        private string _name;
        [XmlElement("value")]
        public bool Value;

        public PTZPairBoolean()
        { }

        public PTZPairBoolean(string name, bool value)
        {
            _name = name;
            Value = value;
        }

        #region IPTZName Members

        [XmlElement("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        #endregion
    }
}
