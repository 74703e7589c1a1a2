/*
 * Wraps a gateway web service client so that a map editing view can load video sensors with their
 * reference images, and can load, add, update and delete geographic maps. Each public method only
 * starts an asynchronous request. The results arrive in the private completion handlers, which
 * report back by raising this class's events, or DisplayError with a resource message when a call
 * failed. RegisterEvents must run before any request so that those handlers are attached, and
 * UnRegisterEvents detaches them. Loading sensors takes two steps: the filtered sensor list fills
 * VideoSensors, then a reference image request for those sensors adds the image data before
 * SensorsLoaded is raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using WSManager;
using WSManager.ViGateway;
using WPFUtils;

using RalleBex.Data;
using log4net;

namespace MapManagementView
{
    public class MapsDataManager
    {
        /// <summary>
        /// Raised at the end of the two-step sensor load, not after the sensor list alone.
        /// </summary>
        public event VideoSensorsEventHandler SensorsLoaded;
        /// <summary>
        /// Raised only when the map query returns at least one map; an empty result raises nothing.
        /// </summary>
        public event GeoMapsEventHandler MapsLoaded;
        public event GeoMapAddEventHandler MapAdded;
        /// <summary>
        /// Raised by the completion handlers on a failed call, with a user-facing resource string;
        /// an exception thrown while starting a request is only logged and never raised here.
        /// </summary>
        public event ErrorEventHandler DisplayError;
        public event EventHandler MapsDeleted = null;
        public event EventHandler MapUpdated = null;

        public ViGatewayWrapper WSWrapper { get; set; }
        /// <summary>
        /// Shared by the two sensor completion handlers: cleared when a load starts, filled from
        /// the sensor list, then given reference images in place.
        /// </summary>
        public ObservableCollection<IVideoSensor> VideoSensors { get; set; }

        private static readonly ILog s_Log = LogManager.GetLogger(typeof(MapsDataManager));

        /// <summary>
        /// Does not attach the service handlers, so RegisterEvents still has to be called
        /// afterwards.
        /// </summary>
        public MapsDataManager(ViGatewayWrapper wsWrapper)
        {
            WSWrapper = wsWrapper;
            VideoSensors = new ObservableCollection<IVideoSensor>();
        }

        public void RegisterEvents()
        {
            if (WSWrapper != null)
            {
                // The handlers are added with no check for an earlier registration, so calling
                // RegisterEvents twice without UnRegisterEvents makes every completion run its
                // handler twice.
                WSWrapper.WSViGateway.VideoSensorGetFilteredCompleted += new VideoSensorGetFilteredCompletedEventHandler(WSViGateway_VideoSensorGetFilteredCompleted);
                WSWrapper.WSViGateway.VideoSensorGetReferenceImageCompleted += new VideoSensorGetReferenceImageCompletedEventHandler(WSViGateway_VideoSensorGetReferenceImageCompleted);
                WSWrapper.WSViGateway.GeoMapAddCompleted += new GeoMapAddCompletedEventHandler(WSViGateway_GeoMapAddCompleted);
                WSWrapper.WSViGateway.GeoMapDelCompleted += new GeoMapDelCompletedEventHandler(WSViGateway_GeoMapDelCompleted);
                WSWrapper.WSViGateway.GeoMapUpdateCompleted += new GeoMapUpdateCompletedEventHandler(WSViGateway_GeoMapUpdateCompleted);
                WSWrapper.WSViGateway.GeoMapGetCompleted += new GeoMapGetCompletedEventHandler(WSViGateway_GeoMapGetCompleted);
                WSWrapper.WSViGateway.GeoMapClearReferencePointsCompleted += new GeoMapClearReferencePointsCompletedEventHandler(WSViGateway_GeoMapClearReferencePointsCompleted);
            }
        }

        /// <summary>
        /// Call this before dropping the manager so that the service client stops calling its
        /// handlers; it does nothing when WSWrapper is null.
        /// </summary>
        public void UnRegisterEvents()
        {
            if (WSWrapper != null)
            {
                WSWrapper.WSViGateway.VideoSensorGetFilteredCompleted -= WSViGateway_VideoSensorGetFilteredCompleted;
                WSWrapper.WSViGateway.VideoSensorGetReferenceImageCompleted -= WSViGateway_VideoSensorGetReferenceImageCompleted;
                WSWrapper.WSViGateway.GeoMapAddCompleted -= WSViGateway_GeoMapAddCompleted;
                WSWrapper.WSViGateway.GeoMapDelCompleted -= WSViGateway_GeoMapDelCompleted;
                WSWrapper.WSViGateway.GeoMapUpdateCompleted -= WSViGateway_GeoMapUpdateCompleted;
                WSWrapper.WSViGateway.GeoMapGetCompleted -= WSViGateway_GeoMapGetCompleted;
                WSWrapper.WSViGateway.GeoMapClearReferencePointsCompleted -= WSViGateway_GeoMapClearReferencePointsCompleted;
            }
        }

        /// <summary>
        /// Loads filtered video sensors from WS
        /// </summary>
        public void LoadSensorsFromWS()
        {
            // A null WSWrapper, or a failure to start the request, is logged and swallowed here,
            // so no DisplayError is raised; the other request methods behave the same way.
            try
            {
                s_Log.Debug("Requesting all video sensors from WS.");
                // Emptied before the request so that the completion handler adds to a fresh
                // collection rather than to the sensors from an earlier load.
                VideoSensors.Clear();
                WSWrapper.WSViGateway.VideoSensorGetFilteredAsync(null, false, null, false, null, false, null, false, null, false, true, true, false, false, false, false, null, false, null, false);
            }
            catch (Exception ex)
            {
                s_Log.Error("LoadSensorsFromWS error: ", ex);
            }
        }

        /// <summary>
        /// Add geomap in WS
        /// </summary>
        /// <param name="map">map</param>
        public void AddGeoMap(Map map)
        {
            try
            {
                if (map == null)
                    return;

                s_Log.Debug("Add map to WS :" + map.MapName);

                // If the conversion returns null, nothing is sent and neither MapAdded nor
                // DisplayError follows.
                var geoMap = MapUtils.GetGeoMap(map);
                if (geoMap != null)
                    WSWrapper.WSViGateway.GeoMapAddAsync(geoMap, WSWrapper.NextUserState);

            }
            catch (Exception ex)
            {
                s_Log.Error("AddGeoMap error: ", ex);
            }
        }

        /// <summary>
        /// Update geomap in WS
        /// </summary>
        /// <param name="map">map</param>
        public void UpdateGeoMap(Map map)
        {
            try
            {
                if (map == null)
                    return;

                s_Log.Debug("Update map from WS :" + map.MapName);

                var geoMap = MapUtils.GetGeoMap(map);
                // If the map cannot be converted, neither the clear request nor the update request
                // is sent.
                if (geoMap == null)
                    return;

                // A map with no reference points also goes through the clear call, and every map
                // goes through the update call, which sends the image. Only the update's completion
                // raises MapUpdated, so listeners see one outcome.
                if (geoMap.ReferencePoints == null || geoMap.ReferencePoints.Count() == 0)
                    WSWrapper.WSViGateway.GeoMapClearReferencePointsAsync(geoMap.Id, WSWrapper.NextUserState);
                // Started without waiting for the clear request to complete, so both requests can
                // be outstanding at once.
                WSWrapper.WSViGateway.GeoMapUpdateAsync(geoMap.Id, geoMap.MapImage, null, geoMap.ReferencePoints, WSWrapper.NextUserState);
            }
            catch (Exception ex)
            {
                s_Log.Error("UpdateGeoMap error: ", ex);
            }
        }

        /// <summary>
        /// Delete geomap in WS
        /// </summary>
        /// <param name="maps">maps</param>
        public void DeleteGeoMaps(List<Map> maps)
        {
            // A null list sends nothing; an empty list still sends a delete request with an empty
            // id array.
            if (maps == null)
                return;

            try
            {
                s_Log.Debug("Delete maps from WS.");
                // Ids keep the order of the list, e.g. maps with ids 4 and 9 become {4, 9}; a null
                // element throws inside the try, and then no request is sent.
                uint[] ids = new uint[maps.Count];
                for (int i = 0; i < maps.Count; i++)
                    ids[i] = maps[i].MapId;

                WSWrapper.WSViGateway.GeoMapDelAsync(ids, WSWrapper.NextUserState);
            }
            catch(Exception ex)
            {
                s_Log.Error("DeleteGeoMaps error: ", ex);
            }
        }

        /// <summary>
        /// Gets the maps from WS
        /// </summary>
        public void LoadMapsFromWS()
        {
            try
            {
                s_Log.Debug("Requesting all maps from WS.");
                // The result arrives in WSViGateway_GeoMapGetCompleted, which raises MapsLoaded.
                WSWrapper.WSViGateway.GeoMapGetAsync(null, null, WSWrapper.NextUserState);
            }
            catch (Exception ex)
            {
                s_Log.Error("LoadMapsFromWS error: ", ex );
            }
        }

        /// <summary>
        /// Gets the reference images from WS
        /// </summary>
        private void GetRefImagesFromWS(uint[] ids)
        {
            try
            {
                s_Log.Debug("Requesting all ref. images from WS.");

                // A null or empty id array ends the sensor load here, and SensorsLoaded is not
                // raised.
                if (ids == null || ids.Count() == 0)
                    return;

                // Completion goes to WSViGateway_VideoSensorGetReferenceImageCompleted, which
                // matches the returned images to VideoSensors by sensor id.
                WSWrapper.WSViGateway.VideoSensorGetReferenceImageAsync(ids, WSWrapper.NextUserState);

            }
            catch (Exception ex)
            {
                s_Log.Error("GetRefImagesFromWS error: ", ex);
            }
        }

        /// <summary>
        /// Get all geo maps from WS completed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event handler</param>
        private void WSViGateway_GeoMapGetCompleted(object sender, GeoMapGetCompletedEventArgs e)
        {
            // On failure, listeners get DisplayError and MapsLoaded is not raised.
            if (e.Error != null)
            {
                s_Log.Error("VideoSensorGetReferenceImage error: " + e.Error.Message);

                if (DisplayError != null)
                    DisplayError(new ErrorEventArgs(Properties.Resources.MES_ERROR_LOAD_MAPS));
                return;
            }

            // A query that returns no maps is only logged; no event tells listeners that it came
            // back empty.
            if (e.Result == null || e.Result.Count() == 0)
            {
                s_Log.Error("There are no maps in system");
                return;
            }

            if (MapsLoaded != null)
                MapsLoaded(new GeoMapsEventArgs(e.Result));
        }

        /// <summary>
        /// Get all video sensors from WS completed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event handler</param>
        private void WSViGateway_VideoSensorGetFilteredCompleted(object sender, VideoSensorGetFilteredCompletedEventArgs e)
        {
            // A failed sensor query ends the sequence here, so the reference image request is
            // never made and SensorsLoaded is not raised.
            if (e.Error != null)
            {
                s_Log.Error("LoadSensorsFromWS error: " + e.Error.Message);

                if (DisplayError != null)
                    DisplayError(new ErrorEventArgs(Properties.Resources.MES_ERROR_LOAD_SENSOR));

                return;
            }

            // An empty sensor list also ends the sequence with no event raised, and VideoSensors
            // stays empty.
            if (e.Result == null || e.Result.Count() == 0)
            {
                return;
            }

            s_Log.Debug(string.Format("Received {0} sensors from the WS.", e.Result.Count()));
            uint[] ids = new uint[e.Result.Count()];
            for (int i = 0; i < e.Result.Count(); i++)
            {
                var sensor = e.Result[i];
                // Sensors whose EnablePtz equals 1 are left out of VideoSensors and get no id
                // written. For example, 4 sensors including one such sensor add 3 entries.
                if (sensor.EnablePtz == 1)
                    continue;

                VideoSensorMapInfo vs = new VideoSensorMapInfo(sensor);
                VideoSensors.Add(vs);
                ids[i] = sensor.Id;
            }

            // The reference image step starts only after the whole list has been processed,
            // because its handler walks VideoSensors.
            GetRefImagesFromWS(ids);
        }

        /// <summary>
        /// Get all reference image from WS completed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event handler</param>
        private void WSViGateway_VideoSensorGetReferenceImageCompleted(object sender, VideoSensorGetReferenceImageCompletedEventArgs e)
        {
            // A failed image request raises DisplayError instead of SensorsLoaded, so the sensors
            // already in VideoSensors are not announced.
            if (e.Error != null)
            {
                s_Log.Error("VideoSensorGetReferenceImage error: " + e.Error.Message);

                if (DisplayError != null)
                    DisplayError(new ErrorEventArgs(Properties.Resources.MES_ERROR_REF_IMAGES));

                return;
            }

            // If no images come back, SensorsLoaded is still raised with the sensors VideoSensors
            // already holds.
            if (e.Result == null || e.Result.Count() == 0)
            {
                if (SensorsLoaded != null)
                    SensorsLoaded(new VideoSensorsEventArgs(VideoSensors));
                return;
            }

            s_Log.Debug(string.Format("Received {0} reference images from the WS.", e.Result.Count()));

            try
            {
                // Keys are sensor ids; a duplicate id makes ToDictionary throw, the catch below
                // logs it, and SensorsLoaded is then not raised.
                var images = e.Result.ToDictionary(r => r.Frame.SensorId, r => r.Frame.Data);

                // Example: VideoSensors holds sensors 3 and 5 and only sensor 5 has an image.
                // Sensor 3 gets HasRefImage false and keeps its ReferenceImage, while sensor 5
                // gets HasRefImage true and the received bytes.
                for (int i = 0; i < VideoSensors.Count; i++)
                {
                    byte[] refImage = null;
                    if (images.ContainsKey(VideoSensors[i].Id))
                        refImage = images[VideoSensors[i].Id];


                    // An image entry whose data is null is treated the same as a missing entry.
                    if (refImage == null)
                        VideoSensors[i].HasRefImage = false;
                    else
                        VideoSensors[i].HasRefImage = true;

                    if (refImage != null)
                        VideoSensors[i].ReferenceImage = refImage;
                }

                if (SensorsLoaded != null)
                    SensorsLoaded(new VideoSensorsEventArgs(VideoSensors));
            }
            catch(Exception ex)
            {
                s_Log.Error("Exception while retrieving reference images: " + ex.ToString());
            }
        }

        /// <summary>
        /// Update map completed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event handler</param>
        private void WSViGateway_GeoMapUpdateCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Handles only the update request; the clear request has its own handler, which
            // reports through the same message.
            if (e.Error != null)
            {
                s_Log.Error("Update map error: " + e.Error.Message);

                if (DisplayError != null)
                    DisplayError(new ErrorEventArgs(Properties.Resources.MES_ERROR_UPDATE_MAP));
                return;
            }

            if (MapUpdated != null)
                MapUpdated(this, new EventArgs());
        }

        /// <summary>
        /// Update map completed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event handler</param>
        private void WSViGateway_GeoMapClearReferencePointsCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // A failed clear raises the same message as a failed update, so one UpdateGeoMap call
            // can raise DisplayError twice.
            if (e.Error != null)
            {
                s_Log.Error("Update map error: " + e.Error.Message);

                if (DisplayError != null)
                    DisplayError(new ErrorEventArgs(Properties.Resources.MES_ERROR_UPDATE_MAP));
                return;
            }

            // MapUpdated is raised by the update call that UpdateGeoMap sends with this one.
        }

        /// <summary>
        /// Delete map completed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event handler</param>
        private void WSViGateway_GeoMapDelCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // All the ids go out in one request, so success or failure is reported once for the
            // whole batch.
            if (e.Error != null)
            {
                s_Log.Error("Delete map error: " + e.Error.Message);

                if (DisplayError != null)
                    DisplayError(new ErrorEventArgs(Properties.Resources.MES_ERROR_DELETE_MAPS));

                return;
            }

            if (MapsDeleted != null)
                MapsDeleted(this, new EventArgs());
        }

        /// <summary>
        /// Add map completed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event handler</param>
        private void WSViGateway_GeoMapAddCompleted(object sender, GeoMapAddCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                s_Log.Error("Add map error: " + e.Error.Message);

                if (DisplayError != null)
                    DisplayError(new ErrorEventArgs(Properties.Resources.MES_ERROR_DELETE_MAPS));
                return;
            }

            // Listeners receive only the id of the stored map from the completed result, not the
            // Map object that AddGeoMap was given.
            if (MapAdded != null)
                MapAdded(new GeoMapAddEventArgs(e.geoMap.Id));
        }
    }
}
