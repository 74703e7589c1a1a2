/*
 * Lists the stages of a query run, from Started at 0 to Terminated at 3.
 */
namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   QueryExecutionStatusEnum
    // Date:   26 Apr 2011
    //*************************************************************************************************

    #region QueryExecutionStatusEnum

    //-------------------------------------------------------------------------------------------------
    // Description: Query execution status options
    //-------------------------------------------------------------------------------------------------
    public enum QueryExecutionStatus
    {
        Started,               
        InProgress,            
        Finished,              
        Terminated,
        /// <summary>
        /// TerminatationStatus shares the value 3 with Terminated, so code cannot tell them apart
        /// at run time, and a switch that has a case for both names will not compile.
        /// </summary>
        TerminatationStatus = Terminated
    }

    #endregion QueryExecutionStatusEnum

}
