/*
 * Carries object trails to ObjectTrailReceived handlers, keyed by sensor id, each key mapped to
 * that sensor's result objects.
 */
namespace RalleBex.SearchControl
{
	using System;
	using System.Collections.Generic;
	using WSManager.ViGateway;

	//*************************************************************************************************
	// Name:   ObjectTrailReceivedEventArgs.cs
	// Date:   10/28/2011
	//*************************************************************************************************
	public class ObjectTrailReceivedEventArgs : EventArgs
	{
		public Dictionary<uint, QueryResultObject[]> QueryResultObjectDictionary;

		public ObjectTrailReceivedEventArgs(Dictionary<uint, QueryResultObject[]> trails)
		{
			// Stored as given, not copied; WSQueryManager passes null when a trail request fails,
			// so handlers must check for null.
			QueryResultObjectDictionary = trails;
		}

	}//ObjectTrailReceivedEventArgs

}//RalleBex.SearchControl
