namespace RalleBex.Data
{
    /// <summary>
    /// Measurement system used to display values.
    /// </summary>
    public enum UnitSystemEnum
    {
        Metric,
        Imperial,
        METRIC = Metric,
        IMPERIAL = Imperial
    }

    /// <summary>
    /// Kind of quantity being converted; TimeMilliSec separates millisecond times from plain Time.
    /// </summary>
    public enum UnitTypeEnum {
        Length,
        Area,
        Time,
        TimeMilliSec,
        Speed,

        // Names used by the search control: heights convert as lengths, sizes as areas.
        HEIGHT = Length,
        LENGTH = Area
    }
}
