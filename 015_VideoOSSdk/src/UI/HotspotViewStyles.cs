namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// Placement styles for the hotspot in a matrix view.
	/// </summary>
	internal enum HotspotViewStyles
	{
		/// <summary>
		/// No hotspot is placed; the remaining values name corner or double-width placements.
		/// </summary>
		None,
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,
		DoubleTop,
		DoubleLeft,
		DoubleRight,
		DoubleBottom
	}
}
