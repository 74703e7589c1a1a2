using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using log4net;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class URLHelpWrapper
    {
        #region fields

        private static ILog s_log = LogManager.GetLogger(typeof(URLHelpWrapper));

        #endregion
        private const string URLHelpXml = @"xml\URLHelp.xml";


        /// <summary>
        /// Open the help URL from XML for the given key (<Element Key="some_key" HelpURL="some_url"/>)
        /// If the key or its URL is not found, nothing is opened
        /// </summary>
        /// <param name="key">Button</param>
        /// <returns>True: external call was issued, False: external call was not issued or an error happened, NULL: the XML file doesn't exist</returns>
        public static bool? OpenURLHelp(string key)
        {
            try
            {
                if (!File.Exists(URLHelpXml))
                {
                    s_log.Error("File doesn't exist: xml\\URLHelp.xml");
                    return null;
                }

                XmlDocument doc = new XmlDocument()
                    ;
                doc.XmlResolver = null;
                doc.Load(URLHelpXml);

                string resultUrl = GetElementValue(doc.DocumentElement, key);
                if (!String.IsNullOrEmpty(resultUrl))
                {
                    Process.Start(resultUrl);
                    return true;
                }
                return false;
            }
            catch (Exception exc)
            {
                s_log.Error("OpenURLHelp error: ", exc);
            }

            return false;
        }

        private static string GetElementValue(XmlElement allElements, string elementName)
        {
            foreach (XmlElement xmlElement in allElements.ChildNodes)
            {
                if (xmlElement.Attributes["Key"].Value.ToLower() != elementName.ToLower()) continue;
                if (xmlElement.Attributes["HelpURL"] != null)
                {
                    return xmlElement.Attributes["HelpURL"].Value;
                }
                else
                {
                    return string.Empty;
                }
            }

            return string.Empty;
        }
    }
}
