/*
 * Keeps a set of sensor IDs registered for metadata on the current gateway, polls each sensor's
 * latest metadata every 300 ms, and raises MetaDataLatest with the XML strings. Add, replace and
 * remove requests are queued to the thread pool and all change sensorList_ under _AddSensorIdLock,
 * which the timer poll also takes, so list changes and polling never interleave. Each
 * SensorMetaDataInfo carries a server token, where 0 means not registered, and a waitingCalls
 * count. When a poll meets a sensor with token 0 it registers that sensor first, and any poll
 * failure resets the token so the sensor re-registers on the next tick. Every server call goes
 * through WSWrapper_.WSViGateway at call time, so after a failover requests go to whichever server
 * is current.
 */
using System;
using System.Linq;
using System.Timers;
using WSManager.ViGateway;
using log4net;
using System.Threading;
using System.Collections.Generic;

namespace WSManager
{
    public class WebServiceVideoManager
    {
        /// <summary>
        /// Server calls read its WSViGateway at the moment of each call.
        /// </summary>
        public ViGatewayWrapper WSWrapper_;
        private static ILog s_log = LogManager.GetLogger(typeof(WebServiceVideoManager));
        private System.Timers.Timer Timer_;

        #region MetaDataLatest
        public event MetaDataLatestEventHandler MetaDataLatest;
        #endregion MetaDataLatest

        /// <summary>
        /// Sensors currently tracked; the add paths keep at most one entry per ID, and the list is
        /// changed only under _AddSensorIdLock.
        /// </summary>
        private List<SensorMetaDataInfo> sensorList_ = new List<SensorMetaDataInfo>();

        private readonly object _AddSensorIdLock = new object();

        /// <summary>
        /// The timer is configured but not started; the first add that creates an entry starts it.
        /// Elapsed runs on thread-pool threads, so ticks can overlap, but they are serialized by
        /// the lock in GetLatestMetadata.
        /// </summary>
        public WebServiceVideoManager(ViGatewayWrapper wsWrapper_)
        {
            WSWrapper_ = wsWrapper_;

            Timer_ = new System.Timers.Timer();
            // Hook up the Elapsed event for the timer. 
            Timer_.Elapsed += Timer__Tick;
            // Set the Interval to 300 milliseconds.
            Timer_.Interval = 300;
        }

        /// <summary>
        /// Timer tick
        /// </summary>
        /// <param name="sender">the event sender</param>
        /// <param name="e">event args</param>
        void Timer__Tick(object sender, EventArgs e)
        {
            GetLatestMetadata();
        }

        #region Start / Stop timer

        private void StartMetadataTimer()
        {
            if (!Timer_.Enabled)
            {
                Timer_.Start();
            }
        }

        public void StopMetadataTimer()
        {
            if (Timer_.Enabled)
            {
                Timer_.Stop();
            }
        }
        #endregion

        #region Add/remove sensor list
        /// <summary>
        /// An empty list clears everything through RemoveAll. Otherwise, on a pool thread and under
        /// the lock, every sensor not in ids is unregistered and dropped, then AddSensorId is
        /// queued for each id with singleSensor false, which skips IDs already present. Example:
        /// current {1,2} and ids {2,3} remove 1, ignore 2 and add 3. The adds run as separate work
        /// items once this one releases the lock.
        /// </summary>
        public void ReplaceSensors(List<uint> ids)
        {
            if (!ids.Any())
            {
                RemoveAll();
                return;
            }

            ThreadPool.QueueUserWorkItem(o =>
                {
                    try
                    {
                        lock (_AddSensorIdLock)
                        {              
                            foreach (var currentSensorMetaDataInfo in sensorList_.ToList())
                            {
                                if (!ids.Contains(currentSensorMetaDataInfo.Id))
                                {
                                    if (currentSensorMetaDataInfo.Token != 0)
                                    {
                                        try
                                        {
                                            WSWrapper_.WSViGateway.MetaDataUnRegister(currentSensorMetaDataInfo.Token);
                                            // Token 0 marks the entry as unregistered, so it is
                                            // not unregistered twice.
                                            currentSensorMetaDataInfo.Token = 0;
                                        }
                                        catch (Exception exx)
                                        {
                                            s_log.Error("MetaDataUnRegister error", exx);
                                        }
                                    }
                                    sensorList_.Remove(currentSensorMetaDataInfo);
                                }
                            }

                            foreach (var id in ids)
                            {
                                AddSensorId(id, false);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        s_log.Debug("Exception at AddSensorId: " + ex);
                    }
                });
        }
     
        /// <summary>
        /// Runs asynchronously. With singleSensor false, the ID is added only if absent and other
        /// sensors are kept. With singleSensor true, every other sensor is unregistered and
        /// removed, so the list ends up holding only this ID; if it was already present, it is
        /// registered again only when its token is 0, and no new entry is made. A new entry is
        /// registered immediately and the poll timer is started.
        /// </summary>
        public void AddSensorId(uint id, bool singleSensor)
        {           
            ThreadPool.QueueUserWorkItem(o =>
                {
                    try
                    {
                        lock (_AddSensorIdLock)
                        {
                            if (!singleSensor)
                            {
                                foreach (var currentSensorMetaDataInfo in sensorList_.ToList())
                                {
                                    if (currentSensorMetaDataInfo.Id == id) //don't add again   
                                    {
                                        return;
                                    }

                                }
                            }
                            else
                            {
                                bool alreadyRegistered = false;
                                
                                foreach (var currentSensorMetaDataInfo in sensorList_.ToList())
                                {
                                    if (currentSensorMetaDataInfo.Id != id)
                                    {
                                        s_log.Debug(String.Format("MetaDataUnregister(id:{0} token:{1}) ",
                                            currentSensorMetaDataInfo.Id,
                                            currentSensorMetaDataInfo.Token));
                                        sensorList_.Remove(currentSensorMetaDataInfo);
                                        if (currentSensorMetaDataInfo.Token != 0)
                                        {
                                            try
                                            {
                                                WSWrapper_.WSViGateway.MetaDataUnRegister(currentSensorMetaDataInfo.Token);
                                                currentSensorMetaDataInfo.Token = 0;
                                            }
                                            catch (Exception exx)
                                            {
                                                s_log.Error("MetaDataUnRegister error", exx);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        MetaDataRegister(currentSensorMetaDataInfo);
                                        alreadyRegistered = true;
                                    }
                                } 
                                if (alreadyRegistered)
                                    return;
                                
                            }

                            // If MetaDataRegister fails, the entry is still added with token 0,
                            // and the next poll retries the registration.
                            var sensorMetaDataInfo = new SensorMetaDataInfo(id);
                            MetaDataRegister(sensorMetaDataInfo);
                            sensorList_.Add(sensorMetaDataInfo);

                            if (sensorList_.Any())
                            {
                                StartMetadataTimer();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        s_log.Debug("Exception at AddSensorId: " + ex);
                    }
                });
        }

        /// <summary>
        /// Registers only entries whose token is 0, storing the server token and resetting
        /// waitingCalls. Errors are logged and leave the token at 0, so a later call retries.
        /// </summary>
        private void MetaDataRegister(SensorMetaDataInfo sensorMetaDataInfo)
        {
            try
            {
                if (sensorMetaDataInfo.Token == 0)
                {
                    var register = WSWrapper_.WSViGateway.MetaDataRegister(sensorMetaDataInfo.Id);
                    s_log.Debug(String.Format("MetaDataRegister finish (id:{0} token:{1}) ",
                      sensorMetaDataInfo.Id,
                      register.Token));
                    sensorMetaDataInfo.Token = register.Token;
                    sensorMetaDataInfo.waitingCalls = 0;
                }
            }
            catch (Exception ex)
            {
                s_log.Error("MetaDataRegister error", ex);
            }
        }

        /// <summary>
        /// Removes the first entry with this ID, unregistering it if it holds a token, and stops
        /// the timer once the list is empty. Monitor.Enter with lockTaken plus the finally block
        /// releases the lock only if it was acquired. The emptiness check runs after the lock is
        /// released.
        /// </summary>
        public void RemoveSensorId(uint id)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {               
                bool lockTaken = false;

                try
                {
                    Monitor.Enter(_AddSensorIdLock, ref lockTaken);

                    foreach (var currentSensorMetaDataInfo in sensorList_.ToList())
                    {
                        if (currentSensorMetaDataInfo.Id == id)
                        {
                            s_log.Debug(String.Format("MetaDataUnregister(id:{0} token:{1}) ",
                                currentSensorMetaDataInfo.Id,
                                currentSensorMetaDataInfo.Token));
                            
                            sensorList_.Remove(currentSensorMetaDataInfo);

                            if (currentSensorMetaDataInfo.Token != 0)
                            {
                                try
                                {
                                    WSWrapper_.WSViGateway.MetaDataUnRegister(currentSensorMetaDataInfo.Token);
                                    currentSensorMetaDataInfo.Token = 0;
                                }
                                catch (Exception exx)
                                {
                                    s_log.Error("MetaDataUnRegister error", exx);
                                }
                            }
                            break;
                        }
                    }

                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(_AddSensorIdLock);
                }

                if (!sensorList_.Any())
                {
                    StopMetadataTimer();
                }
            });
        }

        /// <summary>
        /// Stops polling first, then unregisters every entry that holds a token and empties the
        /// list, all under the lock; an unregister failure is logged and the entry is dropped
        /// anyway.
        /// </summary>
        public void RemoveAll()
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                bool lockTaken = false;

                try
                {
                    Monitor.Enter(_AddSensorIdLock, ref lockTaken);

                    StopMetadataTimer();

                    foreach (var currentSensorMetaDataInfo in sensorList_.ToList())
                    {
                        s_log.Debug(String.Format("MetaDataUnregister(id:{0} token:{1}) ",
                            currentSensorMetaDataInfo.Id,
                            currentSensorMetaDataInfo.Token));
                        if (currentSensorMetaDataInfo.Token != 0)
                        {
                            try
                            {
                                WSWrapper_.WSViGateway.MetaDataUnRegister(currentSensorMetaDataInfo.Token);
                                currentSensorMetaDataInfo.Token = 0;
                            }
                            catch (Exception exx)
                            {
                                s_log.Error("MetaDataUnRegister error", exx);
                            }
                        }
                    }
                    sensorList_.Clear();
                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(_AddSensorIdLock);
                }
            });
        }
        #endregion

        /// <summary>
        /// Runs on each timer tick under the same lock as list changes. For each sensor it
        /// registers if needed, fetches the latest metadata by token, and raises MetaDataLatest
        /// with each item's XML when the server returns a list. waitingCalls is raised before the
        /// fetch and lowered after it returns; for example, token 7 with waitingCalls 0 goes to 1
        /// during the call and back to 0. A registered sensor with waitingCalls above 4 is skipped.
        /// </summary>
        private void GetLatestMetadata()
        {
            lock (_AddSensorIdLock)
            {
            foreach (var currentSensorMetaDataInfo in sensorList_.ToList())
            {
                try
                {
                    if (currentSensorMetaDataInfo.Token!=0 && currentSensorMetaDataInfo.waitingCalls > 4)
                        continue;

                    MetaDataRegister(currentSensorMetaDataInfo);
                    currentSensorMetaDataInfo.waitingCalls++;

                    var metaDataList = WSWrapper_.WSViGateway.MetaDataGetLatest(currentSensorMetaDataInfo.Token);

                    if (currentSensorMetaDataInfo.waitingCalls > 0)
                    {
                        currentSensorMetaDataInfo.waitingCalls -= 1;
                    }

                    if (metaDataList != null)
                    {
                        List<string> metadatas = new List<string>();
                        foreach (var metaData in metaDataList)
                        {
                            metadatas.Add(metaData.MetaDataXML);
                        }

                        if (MetaDataLatest != null)
                        {
                            // Handlers run on the timer thread while _AddSensorIdLock is held.
                            MetaDataLatest(this, new MetaDataLatestEventArgs(currentSensorMetaDataInfo.Id, metadatas));
                        }
                    }
                }
                catch (Exception exx)
                {
                    s_log.Error("GetLatestMetadata error: " + currentSensorMetaDataInfo.Id + " " + exx +
                        ", failed in token " + currentSensorMetaDataInfo.Token);
                    
                    // Clearing both the token and waitingCalls makes the next tick register the
                    // sensor again and poll it.
                    currentSensorMetaDataInfo.waitingCalls = 0;
                    currentSensorMetaDataInfo.Token = 0;
                }
            }
            }
        }    
    }
}
