using System;
using System.ComponentModel;
using WSManager.ViGateway;

namespace MapManagementView
{
    /// <summary>
    /// argument of the ErrorEventHandler: the message shown to the user
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public ErrorEventArgs(string error)
        {
            Error = error;
        }

        public string Error { get; private set; }
    }

    /// <summary>
    /// argument of the DoubleClickEventHandler: the list index or id of the selected item
    /// </summary>
    public class SelsectedSensorEventArgs : EventArgs
    {
        public SelsectedSensorEventArgs(int selectedIndex)
        {
            SelectedIndex = selectedIndex;
        }

        public int SelectedIndex { get; private set; }
    }

    /// <summary>
    /// argument of the GeoMapsEventHandler: all geo maps of the gateway
    /// </summary>
    public class GeoMapsEventArgs : EventArgs
    {
        public GeoMapsEventArgs(GeoMap[] maps)
        {
            Maps = maps;
        }

        public GeoMap[] Maps { get; private set; }
    }

    /// <summary>
    /// argument of the TestModeHandler: the point the user points at
    /// </summary>
    public class TestModeEventArgs : EventArgs
    {
        public TestModeEventArgs(System.Windows.Point testPoint)
        {
            TestPoint = testPoint;
        }

        public System.Windows.Point TestPoint { get; private set; }
    }

    /// <summary>
    /// argument of the GeoMapAddEventHandler: the id the gateway gave the new map
    /// </summary>
    public class GeoMapAddEventArgs : EventArgs
    {
        public GeoMapAddEventArgs(uint mapID)
        {
            MapID = mapID;
        }

        public uint MapID { get; private set; }
    }

    /// <summary>
    /// one numbered reference point shown on a ReferencePointsDrawControl; the number is raised
    /// as changed, because the points are renumbered after a deletion
    /// </summary>
    public class RefPoint_Instance : INotifyPropertyChanged
    {
        private uint RefPointId_;

        public RefPoint_Instance(uint refPointId, System.Windows.Point refPointLocation)
        {
            RefPointId_ = refPointId;
            RefPointLocation = refPointLocation;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public uint RefPointId
        {
            get { return RefPointId_; }
            set
            {
                RefPointId_ = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("RefPointId"));
                }
            }
        }

        public System.Windows.Point RefPointLocation { get; private set; }
    }
}
