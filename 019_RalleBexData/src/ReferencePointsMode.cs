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
        Test
    }
}
