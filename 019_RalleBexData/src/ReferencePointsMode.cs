namespace RalleBex.Data
{
    /// <summary>
    /// Current editing mode for placing reference points; None means no editing is in progress.
    /// </summary>
    public enum ReferencePointsMode
    {
        None,
        Draw,
        Select,
        Zoom,
        Test,

        // Names used by the map management view.
        Normal = None,
        Add = Draw,
        SettingRefPoint = Draw,
        PanTilt = Zoom,
        TestMode = Test
    }
}
