/*
 * Tracks seven independent bool change flags as properties. Init sets all seven back to false. A
 * new instance already starts with every flag false, so Init matters when one object is reused
 * between rounds of changes. A property added later must also be cleared in Init to keep that
 * behavior.
 */
namespace MiraTia.Data.Contracts.Common_Data
{
    public class SettingsManagerChanges
    {
        public void Init()
        {
            IsSensorsFilterChanged = false;
            IsDisplayVmsCamerasChanged = false;
            IsDisplayEventsChanged = false;
            IsAgentsFilterChanged = false;
            IsThumbnailSizeChanged = false;
            IsTreeDefaultStateChanged = false;
            IsMaxEventsChanged = false;
        }

        public bool IsSensorsFilterChanged
        {
            get;
            set;
        }

        public bool IsAgentsFilterChanged
        {
            get;
            set;
        }
        
        public bool IsThumbnailSizeChanged
        {
            get;
            set;
        }

        public bool IsDisplayVmsCamerasChanged
        {
            get;
            set;
        }

        public bool IsDisplayEventsChanged
        {
            get;
            set;
        }
        public bool IsTreeDefaultStateChanged
        {
            get;
            set;
        }
        public bool IsMaxEventsChanged
        {
            get;
            set;
        }

    }

}
