/*
 * Immutable event payload naming a video sensor, its agent and a site id; the constructor sets all
 * three once, taking them in sensor, agent, site order.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class SensorMovementEventArgs : EventArgs
    {
        public uint SiteId { get; private set; }
        public IAgent Agent { get; private set; }
        public IVideoSensor Sensor { get; private set; }
        public SensorMovementEventArgs(IVideoSensor sensor, IAgent agent, uint siteId)
        {
            SiteId = siteId;
            Sensor = sensor;
            Agent = agent;
        }
    }
}
