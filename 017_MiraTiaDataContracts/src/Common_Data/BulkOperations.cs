/*
 * Holds flags that choose which bulk actions to run, and Reset sets all six back to false. A
 * separate result record has five success flags that start true instead of at the bool default.
 */
namespace MiraTia.Data.Contracts.Common_Data
{
    public class BulkOperations
    {
        public bool IsCaptureRefImage;

        public bool IsStartAsl;

        public bool IsStopAsl;

        public bool IsUpdateSensorSettings;

        public bool IsDeleteMetadata;

        public bool IsAllSensors;

        public void Reset()
        {
            IsCaptureRefImage = false;
            IsStartAsl = false;
            IsStopAsl = false;
            IsUpdateSensorSettings = false;
            IsDeleteMetadata = false;
            IsAllSensors = false;
        }
    }


    public class BulkOperationsResult
    {
        public bool IsCaptureRefImageSuccess = true;

        public bool IsStartAslSucces = true;

        public bool IsStopAslSucces = true;

        public bool IsUpdateSensorSettingsSuccess = true;

        public bool IsDeleteMetadataSuccess = true;
    }
}
