namespace RalleBex.Data
{
    /// <summary>
    /// Display Mode for Search Results
    /// </summary>
    public enum PathViewMode
    {
        /// <summary>
        /// Draws each result's trajectory as a separate path.
        /// </summary>
        Path,
        HeatMap
    }
}
