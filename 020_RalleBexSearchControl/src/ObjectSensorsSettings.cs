/*
 * Lists four choices for which sensors an object setting covers, numbered 0 to 3;
 * ObjectSameSensor, listed first, is the default value.
 */
namespace RalleBex.SearchControl
{
    #region ObjectSensorsSettings

    //-------------------------------------------------------------------------------------------------
    // Description: object sensors settings options enumeration
    //-------------------------------------------------------------------------------------------------
    public enum ObjectSensorsSettings
    {
        ObjectSameSensor,
        ObjectAllSensors,
        ObjectSelectedSensor,
        ObjectEventsSensors
    }

    #endregion ObjectSensorsSettings
}
