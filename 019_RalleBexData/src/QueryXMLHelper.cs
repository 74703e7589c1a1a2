using System;
using System.IO;
using System.Xml.Serialization;

namespace RalleBex.Data
{
    /// <summary>
    /// Saves a search query to an XML file and loads it back.
    /// </summary>
    public static class QueryXMLHelper
    {
        public static void SerializeQuery(string fileName, SearchQuery searchQuery)
        {
            var serializer = new XmlSerializer(typeof(SearchQuery));
            using (var writer = new StreamWriter(fileName))
            {
                serializer.Serialize(writer, searchQuery);
            }
        }

        /// <summary>
        /// Returns null when the file cannot be read as a saved query.
        /// </summary>
        public static SearchQuery DeserializeQuery(string fileName)
        {
            try
            {
                var serializer = new XmlSerializer(typeof(SearchQuery));
                using (var reader = new StreamReader(fileName))
                {
                    return (SearchQuery)serializer.Deserialize(reader);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
