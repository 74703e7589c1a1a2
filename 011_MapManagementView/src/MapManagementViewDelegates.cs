namespace MapManagementView
{
    /// <summary>
    /// delegate to response to the exception event
    /// </summary>
    /// <param name="e"></param>
    public delegate void ErrorEventHandler(ErrorEventArgs e);

    /// <summary>
    /// delegate to response to the event when user double click the sensor
    /// </summary>
    /// <param name="e"></param>
    public delegate void DoubleClickEventHandler(SelsectedSensorEventArgs e);

    /// <summary>
    /// delegate to response the event that return back all geo maps
    /// </summary>
    /// <param name="e"></param>
    public delegate void GeoMapsEventHandler(GeoMapsEventArgs e);

    /// <summary>
    /// delegate the event that user is in test mode
    /// </summary>
    /// <param name="e"></param>
    public delegate void TestModeHandler(TestModeEventArgs e);

    /// <summary>
    /// delegate for the event that return back the new created geo map
    /// </summary>
    /// <param name="e"></param>
    public delegate void GeoMapAddEventHandler(GeoMapAddEventArgs e);
}
