namespace RalleBex.Data
{
    /// <summary>
    /// Derived from the gateway's panoramic and overhead flags in the VideoSensor constructor.
    /// </summary>
    public enum CameraType
    {
        Angled,
        Overhead,
        Panoramic,
        Thermal,

        // Names used by the search control.
        FIXED = Angled,
        FixedCam = Angled,
        PAN = Panoramic
    }
}
