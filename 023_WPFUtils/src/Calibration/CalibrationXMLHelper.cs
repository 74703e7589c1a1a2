/*
 * Converts sensor calibration data between XML text and in-memory objects, and rewrites the
 * reference-point list inside reference image XML. GetSensorCalibrations merges the Data XML of
 * every gateway calibration record into one SensorCalibrationsInfo holding a flat list of
 * CalibrationInfo lines. SetSensorCalibrations writes such an object back out as a Calibration
 * document, and can also save it to a free temp file chosen by GetFileName. There are two layouts:
 * overhead calibrations use Object2 elements with two full endpoints and a Length, and the other
 * kind uses Object elements with one X, two Y values and a Height. The four conversion methods
 * catch their own exceptions, log them through the shared logger and return null.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace WPFUtils.Calibration
{
    public static class CalibrationXMLHelper
    {

        /// <summary>
        /// One logger shared by the whole static class; conversion failures are reported here
        /// instead of being thrown to callers.
        /// </summary>
        static ILog s_log = LogManager.GetLogger(typeof(CalibrationXMLHelper));

        /// <summary>
        /// Calibrations list from Calibration XML
        /// </summary>
        public static SensorCalibrationsInfo GetSensorCalibrations(WSManager.ViGateway.Calibration[] sensorCalibrations)
        {
            // Any failure abandons the whole array and yields null rather than a partial result.
            // Failures include malformed XML, a number that does not parse, a null array, or a
            // missing attribute, since Attribute then returns null and reading .Value throws.
            try
            {
                // Every record in the array is merged into this one object, so lines from all
                // records end up in a single list.
                SensorCalibrationsInfo sensorCalibrationsInfo = new SensorCalibrationsInfo();

                foreach (WSManager.ViGateway.Calibration calib in sensorCalibrations)
                {
                    // These are overwritten on each pass, so after the loop Source_ and Timestamp_
                    // hold the values of the last record in the array.
                    sensorCalibrationsInfo.Source_ = calib.Source;
                    sensorCalibrationsInfo.Timestamp_ = calib.Timestamp;

                    XDocument document = XDocument.Parse(calib.Data); 
                    // The overhead layout is tried first; Descendants searches the whole tree, so
                    // Object2 elements are found at any depth.
                    var descendants = document.Descendants("Object2");
                    foreach (var calibration in descendants)
                    {
                        CalibrationInfo item = new CalibrationInfo();
                        item.CalibLine_ = new PointCollection();

                        // Parsing with the invariant culture means the XML must use a dot as the
                        // decimal separator whatever the machine's locale, e.g. X1="12.5".
                        double X1 = double.Parse(calibration.Attribute("X1").Value, System.Globalization.CultureInfo.InvariantCulture);
                        double Y1 = double.Parse(calibration.Attribute("Y1").Value, System.Globalization.CultureInfo.InvariantCulture);
                        item.CalibLine_.Add(new Point(X1, Y1));

                        double X2 = double.Parse(calibration.Attribute("X2").Value, System.Globalization.CultureInfo.InvariantCulture);
                        double Y2 = double.Parse(calibration.Attribute("Y2").Value, System.Globalization.CultureInfo.InvariantCulture);
                        item.CalibLine_.Add(new Point(X2, Y2));

                        item.CalibLength_ = double.Parse(calibration.Attribute("Length").Value, System.Globalization.CultureInfo.InvariantCulture);

                        // Set for each element found, and a record with no Object2 elements leaves
                        // it as it was. Once true, it stays true for later records in the array,
                        // so their Object elements are not read.
                        sensorCalibrationsInfo.IsOverheadCalibration_ = true;

                        sensorCalibrationsInfo.CalibrationsList_.Add(item);
                    }
                    // The vertical layout is read only when no overhead element has been seen so
                    // far.
                    if (sensorCalibrationsInfo.IsOverheadCalibration_ == false)
                    {
                        descendants = document.Descendants("Object");
                        foreach (var calibration in descendants)
                        {
                            CalibrationInfo item = new CalibrationInfo();
                            item.CalibLine_ = new PointCollection();
                            // The single X attribute is used for both endpoints, which gives a
                            // vertical line. Example: X="10" Y1="20" Y2="80" Height="1.8" becomes
                            // the line (10,20)-(10,80) with CalibLength_ 1.8.
                            double X1 = double.Parse(calibration.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture);
                            double Y1 = double.Parse(calibration.Attribute("Y1").Value, System.Globalization.CultureInfo.InvariantCulture);
                            item.CalibLine_.Add(new Point(X1, Y1));

                            double Y2 = double.Parse(calibration.Attribute("Y2").Value, System.Globalization.CultureInfo.InvariantCulture);
                            item.CalibLine_.Add(new Point(X1, Y2));

                            item.CalibLength_ = double.Parse(calibration.Attribute("Height").Value, System.Globalization.CultureInfo.InvariantCulture);

                            sensorCalibrationsInfo.CalibrationsList_.Add(item);
                        }
                    }
                }
                // An empty input array gives an object with an empty list and
                // IsOverheadCalibration_ false.
                return sensorCalibrationsInfo;
            }
            catch (Exception ex)
            {
                s_log.Error("GetSensorCalibrations :", ex);
                return null;
            }
        }


        /// <summary>
        /// Builds Calibration XML from the sensor calibrations.
        /// </summary>
        /// <param name="sensorCalibrationsInfo">Sensor calibrations</param>
        /// <param name="SaveToFile">true to also save the XML to a temp file</param>
        /// <returns>
        /// the Calibration XML if there are calibrations
        /// else null.
        /// </returns>
        public static string SetSensorCalibrations(SensorCalibrationsInfo sensorCalibrationsInfo, bool SaveToFile)
        {
            try
            {
                // Nothing is built when the object is null or its list is empty, and the caller
                // gets null, the same value returned on failure.
                if ( (sensorCalibrationsInfo != null) && (sensorCalibrationsInfo.CalibrationsList_.Count > 0) )
                {
                    // Create new Calibrations XML document.
                    XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", null));

                    // The result is a Calibration root holding a Version element and then one
                    // container; GetSensorCalibrations later reads back the container's Object2 or
                    // Object children.
                    XElement calibrationElement = new XElement("Calibration");
                    XElement xVersion = new XElement("Version");
                    xVersion.Value = "1.0.0.0";
                    calibrationElement.Add(xVersion);
                    document.Add(calibrationElement);

                    XElement calibrationObjectsElement;
                    // The flag picks one layout for the whole document, so lines of the two forms
                    // cannot be mixed in one file.
                    if(sensorCalibrationsInfo.IsOverheadCalibration_ == true)
                    {
                        calibrationObjectsElement = new XElement("ReferenceObjects2");
                    }
                    else
                    {
                        calibrationObjectsElement = new XElement("ReferenceObjects");
                    }
                    calibrationElement.Add(calibrationObjectsElement);
                    
                            foreach (CalibrationInfo calibration in sensorCalibrationsInfo.CalibrationsList_)
                            {
                                // Lines with fewer than two points are skipped silently. Only the
                                // first two points are written, so any extra points are dropped.
                                if (calibration.CalibLine_.Count >= 2)
                                {
                                    XElement calibrationElem;
                                    if(sensorCalibrationsInfo.IsOverheadCalibration_ == true)
                                    {
                                        calibrationElem = new XElement("Object2");

                                        calibrationElem.Add(new XAttribute("X1", calibration.CalibLine_[0].X));
                                        calibrationElem.Add(new XAttribute("Y1", calibration.CalibLine_[0].Y));

                                        calibrationElem.Add(new XAttribute("X2", calibration.CalibLine_[1].X));
                                        calibrationElem.Add(new XAttribute("Y2", calibration.CalibLine_[1].Y));

                                        calibrationElem.Add(new XAttribute("Length", calibration.CalibLength_));
                                    }
                                    else
                                    {
                                        calibrationElem = new XElement("Object");

                                        // Only the first point's X is stored and the second
                                        // point's X is not kept, so reading the file back puts
                                        // both ends at this X.
                                        calibrationElem.Add(new XAttribute("X", calibration.CalibLine_[0].X));

                                        calibrationElem.Add(new XAttribute("Y1", calibration.CalibLine_[0].Y));
                                        calibrationElem.Add(new XAttribute("Y2", calibration.CalibLine_[1].Y));

                                        calibrationElem.Add(new XAttribute("Height", calibration.CalibLength_));
                                    }
                                    calibrationObjectsElement.Add(calibrationElem);

                                }
                            }
                        
                    // The temp file is only a side copy: the string is returned whether or not a
                    // file is saved or a free name is found.
                    if (SaveToFile)
                    {
                        // Save Calibrations XML document to tmp file.
                        String filePath = GetFileName();
                        if (filePath != null)
                            document.Save(filePath);
                    }
                    // XDocument.ToString leaves out the XML declaration, so it is added in front
                    // here to give complete document text.
                    String pathString = document.Declaration + document.Document.ToString();
                    return(pathString);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                s_log.Error("SetSensorCalibrations :", ex);
                return null;
            }
        }


        /// <summary>
        /// Reference points from Reference image XML
        /// </summary>
        public static PointCollection GetReferencePoints(String xml)
        {
            PointCollection referencePoints = new PointCollection();
            try
            {
                XDocument document = XDocument.Parse(xml);
                // Each Object element anywhere in the document becomes one point, in document
                // order. Each one needs both X and Y, or the whole call returns null.
                var descendants = document.Descendants("Object");
                foreach (var calibration in descendants)
                {
                    Point refPoint = new Point();
                    refPoint.X = double.Parse(calibration.Attribute("X").Value, System.Globalization.CultureInfo.InvariantCulture);
                    refPoint.Y = double.Parse(calibration.Attribute("Y").Value, System.Globalization.CultureInfo.InvariantCulture);

                    referencePoints.Add(refPoint);
                }
                // A document with no Object elements gives an empty collection, not null.
                return referencePoints;
            }
            catch (Exception ex)
            {
                s_log.Error("GetSensorCalibrations :", ex);
                return null;
            }
        }

        /// <summary>
        /// Replaces the reference points in Reference image XML.
        /// </summary>
        /// <param name="xml">Reference image XML</param>
        /// <param name="refPoints">Reference points to write</param>
        /// <returns>
        /// the Reference image XML if Reference image XML is valid 
        /// else null.
        /// </returns>
        public static String SetReferencePoints(String xml, PointCollection refPoints)
        {
            try
            {
                // Parse Reference XML document.
                XDocument document = XDocument.Parse(xml);
                // If the document has no ReferenceImageObjects element, nothing changes and the
                // input XML comes back re-serialised.
                var descendants = document.Descendants("ReferenceImageObjects");
                foreach (XElement sensorCalibElem in descendants)
                {
                    // The existing children are cleared first, so the result holds exactly the
                    // given points. Every matching container receives its own set of them.
                    sensorCalibElem.Elements().Remove();
                    foreach (Point point in refPoints)
                    {
                        XElement calibrationElem = new XElement("Object");

                        // Values are written with the invariant culture so that GetReferencePoints
                        // can parse them back on any locale.
                        calibrationElem.Add(new XAttribute("X", point.X.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                        calibrationElem.Add(new XAttribute("Y", point.Y.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                        calibrationElem.Add(new XAttribute("Description", ""));

                        sensorCalibElem.Add(calibrationElem);
                    }
                }

                // The declaration is added in front for the same reason as in
                // SetSensorCalibrations.
                return document.Declaration + document.Document.ToString();
            }
            catch (Exception ex)
            {
                s_log.Error("GetSensorCalibrations :", ex);
                return null;
            }
        }

        public static string GetFileName()
        {
            string tempPath = System.IO.Path.GetTempPath();
            // {0} is filled with a counter, giving names such as Calibration0.xml and
            // Calibration1.xml in the user's temp folder.
            string path = tempPath + "Calibration{0}.xml";
            // Returns the first name from Calibration0.xml to Calibration9998.xml that does not
            // exist yet. The file is not created here, so the name is free only at the moment of
            // the check.
            for (int i = 0; i < 9999; i++)
            {
                string fileName = string.Format(path, i);
                if (!File.Exists(fileName))
                {
                    return fileName;
                }
            }
            // When all 9999 names are taken, the user is told in a message box and null is
            // returned; SetSensorCalibrations then skips the save.
            MessageBox.Show(WPFUtils.Properties.Resource.MSG_SAVE_CALIBRATION_ERROR);
            return null;
        }



       
    }

    /// <summary>
    /// Represent calibration of sensor
    /// </summary>
    public class SensorCalibrationsInfo
    {
        /// <summary>
        /// Calibration of sensor id
        /// </summary>
        public uint SensorID_;
        /// <summary>
        /// Calibration of sensor name
        /// </summary>
        public string SensorName_;
        /// <summary>
        /// File path to uploaded Calibration file
        /// </summary>
        public string Source_;
        /// <summary>
        /// Calibration Timestamp
        /// </summary>
        public DateTime Timestamp_;
        /// <summary>
        /// Calibration IsOverheadCalibration
        /// </summary>
        public bool IsOverheadCalibration_;
        /// <summary>
        /// List of calibration
        /// </summary>
        public List<CalibrationInfo> CalibrationsList_;

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorCalibrationsInfo"/> class.
        /// </summary>
        public SensorCalibrationsInfo()
        {
            // The list is created at construction so that GetSensorCalibrations and callers can
            // add items without a null check.
            CalibrationsList_ = new List<CalibrationInfo>();
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <returns></returns>
        public SensorCalibrationsInfo CopyTo()
        {
            SensorCalibrationsInfo copy = new SensorCalibrationsInfo();
            copy.SensorID_ = SensorID_;
            copy.SensorName_ = SensorName_;
            copy.Source_ = Source_;
            copy.Timestamp_ = Timestamp_;
            copy.IsOverheadCalibration_ = IsOverheadCalibration_;
            copy.CalibrationsList_ = new List<CalibrationInfo>();
            // The copy gets its own list, but it holds the same CalibrationInfo instances. Editing
            // an item's CalibLine_ or CalibLength_ therefore affects both objects, while adding or
            // removing items affects only one list.
            copy.CalibrationsList_ = new List<CalibrationInfo>(CalibrationsList_);
            CalibrationsList_.CopyTo(copy.CalibrationsList_.ToArray());
            return copy;
        }

    }

    /// <summary>
    /// Represent calibration item
    /// </summary>
    public class CalibrationInfo
    {
        /// <summary>
        /// Calibration Line
        /// </summary>
        public PointCollection CalibLine_;
        /// <summary>
        /// Calibration Length
        /// </summary>
        public double CalibLength_ = 0.0;
    }
}
