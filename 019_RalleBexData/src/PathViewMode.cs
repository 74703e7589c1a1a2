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
        HeatMap,

        // Names used by the search control.
        PathView = Path,
        Heatmap = HeatMap,
        HeatMapView = HeatMap
    }
}
