/*
 * Event-data types for query outcomes. A base class holds sensors, scan counts, timing, errors and
 * state. Subclasses add statistics counts or nested metadata result lists, and a separate class
 * holds a pair of license flags.
 */
using System;
using System.Collections.Generic;

using RalleBex.Data;
using WSManager.ViGateway;
using VideoSensor = RalleBex.Data.VideoSensor;

namespace RalleBex.SearchControl
{
    public class QueryResultsEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to true, while every other field starts at its type's default until the sender
        /// fills it.
        /// </summary>
        public bool RefreshResults = true;
        public Dictionary<uint, VideoSensor> Sensors;
        public uint ObjectsScanned;
        public TimeSpan QueryTime;
        public WSManager.ViGateway.QueryType QueryType;
        public uint ItemsCount;
        public bool LicenseError;
        public uint QueryError;
        public uint DwellTime;
        public QueryResultsState QueryResultsState;

        public QueryResultsEventArgs()
        {

        }
    }

    public class StatisticsQueryResultsEventArgs: QueryResultsEventArgs
    {
        public uint GraphFrequency;
        public QueryStatisticsResult[] QueryCountResult;
        public StatisticsQueryResultsEventArgs()
        {
        }
    }


    public class BILicenseEventArgs : EventArgs
    {
        public bool HasLicense;
        public bool HasBILicense;
        public BILicenseEventArgs(bool hasLicense, bool hasBILicense)
        {
            HasLicense = hasLicense;
            HasBILicense = hasBILicense;
        }
    }

    public class MetaDataQueryResultsEventArgs : QueryResultsEventArgs
    {
        /// <summary>
        /// Results arrive as a list of lists. The constructor leaves this null, as it does every
        /// field here except RefreshResults.
        /// </summary>
        public List<List<Query4Result>> QueryResult;
        public WSManager.ViGateway.ObjectClass Classifictaion;
        public bool IsFirstResults;
        public MetaDataQueryResultsEventArgs()
        {

        }
    }
}
