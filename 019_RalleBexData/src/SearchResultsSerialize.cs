/*
 * Holds one saved search result: an array of object snapshots plus an ID, file name, display name,
 * creation time and description. Each public property only reads or writes its private backing
 * field. The constructor turns every ObjectMetaData in the given list into an ObjectMetaDataInfo,
 * keeping the order, and starts the text values empty.
 */
using System;
using System.Collections.Generic;


namespace RalleBex.Data
{
    /// <summary>
    /// Runtime serialization writes the private backing fields, not the properties.
    /// </summary>
    [Serializable]
    public class SearchResultsSerialize
    {
        private ObjectMetaDataInfo[] MetaDataList_;
        private int SearchResultsID_;
        private String SearchResultsFileName_;
        private String SearchResultsName_;
        private DateTime SearchResultsCreationTime_;
        private String SearchResultsDescription_;

        public ObjectMetaDataInfo[] MetaDataList
        {
            get { return MetaDataList_; }
            set { MetaDataList_ = value; }
        }

        public int SearchResultsID
        {
            get { return SearchResultsID_; }
            set { SearchResultsID_ = value; }
        }

        public string SearchResultsFileName
        {
            get { return SearchResultsFileName_; }
            set { SearchResultsFileName_ = value; }
        }

        public string SearchResultsName
        {
            get { return SearchResultsName_; }
            set { SearchResultsName_ = value; }
        }

        public DateTime SearchResultsCreationTime
        {
            get { return SearchResultsCreationTime_; }
            set { SearchResultsCreationTime_ = value; }
        }

        public string SearchResultsDescription
        {
            get { return SearchResultsDescription_; }
            set { SearchResultsDescription_ = value; }
        }

        /// <summary>
        /// metaDataList must be non-null; an empty list gives an empty array, and an exception from
        /// any single conversion aborts the whole construction.
        /// </summary>
        public SearchResultsSerialize(List<ObjectMetaData> metaDataList)
        {
            MetaDataList_ = new ObjectMetaDataInfo[metaDataList.Count];
            for (int i = 0; i < metaDataList.Count; i++)
            {
                MetaDataList_[i] = new ObjectMetaDataInfo(metaDataList[i]);
            }
            // The text values start as empty strings rather than null, while the ID stays 0 and
            // the creation time stays default(DateTime) until a caller sets them.
            SearchResultsFileName_ = string.Empty;
            SearchResultsName_ = String.Empty;
            SearchResultsDescription_ = String.Empty;
        }
    }
}
