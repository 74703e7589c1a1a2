namespace RalleBex.SearchControl
{
	using RalleBex.Data;

	//*************************************************************************************************
	// Name:   RequestObjectTrailsEventAgrs
	// Date:   10/28/2011
	//*************************************************************************************************

	#region RequestObjectTrailsEventHandler

	/// <summary>
	/// this event handler request object trails for certain results according to object Ids
	/// Key - string - device id + "_" event.id
	/// Value - the value FALSE is when the request has not been done yet, and the TRUE is otherwise. 
	/// The object trails are stored into the parameter list afterwards
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void RequestObjectTrailsEventHandler(object sender, RequestObjectTrailsEventAgrs e);

	#endregion RequestObjectTrailsEventHandler

}//RalleBex.SearchControl
