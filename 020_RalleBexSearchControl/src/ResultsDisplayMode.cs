/*
 * Lists five ways to show query results, numbered 0 to 4.
 */
namespace RalleBex.SearchControl
{
	#region ResultsDisplayMode

	//-------------------------------------------------------------------------------------------------
	// Description: results display mode options enumeration
	//-------------------------------------------------------------------------------------------------
	public enum ResultsDisplayMode
	{
		EventsThumbnailsView,	 // DEFAULT
		StatisticsView,
		MovementPathView,
		HeatMapView,
		VideoSummary,
		/// <summary>
		/// BrowseVideoMode is an alias with the same value 0 as EventsThumbnailsView, so the two
		/// cannot be told apart at run time.
		/// </summary>
		BrowseVideoMode = EventsThumbnailsView
	}

	#endregion ResultsDisplayMode
}
