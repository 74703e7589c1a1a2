/*
 * Routed event data for a request about objects similar to a selected one. It bundles the selected
 * object's metadata, a start and end time, the time, sensor and parameter settings, the chosen
 * sensor ids and an IsSearch flag. A SearchSimilarObjectsHandler receives it.
 */
using System;
using System.Collections.Generic;
using RalleBex.Data;
using WSManager.ViGateway;
using System.Windows;

namespace RalleBex.SearchControl
{
    public class SearchSimilarObjectsEventArgs : RoutedEventArgs
    {
        public ObjectMetaData SelObjectMetaData;
        public DateTime StartObjectsTime;
        public DateTime EndObjectsTime;
        public ObjectTimeSettings ObjectTimeSettings_;
        public ObjectSensorsSettings ObjectSensorsSettings_;
        public ObjectParamSettings ObjectParamSettings_;
        public List<UInt32> SelSensorsId_;
        public bool IsSearch;
        public MetadataObjectCharacteristics ObjectCharacteristics;

        /// <summary>
        /// Every argument is stored in a public field as given. The id list is kept by reference,
        /// so later changes the caller makes to it show through SelSensorsId_. The
        /// objectColorsSettings argument fills ObjectParamSettings_. The parameterless base leaves
        /// RoutedEvent unset, so a raiser has to assign it before routing the event.
        /// </summary>
        public SearchSimilarObjectsEventArgs(ObjectMetaData selObjectMetaData, DateTime startTime, DateTime endTime,
            ObjectTimeSettings objectTimeSettings,ObjectSensorsSettings objectSensorsSettings, ObjectParamSettings objectColorsSettings,
            List<UInt32> selSensorsId_,
            bool isSearch)
            : base()
        {
            SelObjectMetaData = selObjectMetaData;
            StartObjectsTime = startTime;
            EndObjectsTime = endTime;
            ObjectTimeSettings_ = objectTimeSettings;
            ObjectSensorsSettings_ = objectSensorsSettings;
            ObjectParamSettings_ = objectColorsSettings;
            SelSensorsId_ = selSensorsId_;
            IsSearch = isSearch;

        }
    }
}

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   SearchSimilarObjectsEventArgs
    // Date:   03 Apr 2011
    //*************************************************************************************************

    #region SearchSimilarObjectsHandler

    /// <summary>
    /// Represents the method that will handle the search similar objects event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void SearchSimilarObjectsHandler(object sender, SearchSimilarObjectsEventArgs args);

    #endregion SearchSimilarObjectsHandler

}
