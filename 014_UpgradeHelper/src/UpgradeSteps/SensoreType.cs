/*
 * Sensor kinds with explicit numeric values 1 through 4.
 */
using CommonInstallUtils;

namespace UpgradeHelper.UpgradeSteps
{
    public enum SensoreType
    {
        VideoSensor = 1,
        DigitalInputOutput = 2,
        PTZ = 3,
        PTZPreset = 4
    }
}
