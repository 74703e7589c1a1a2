namespace RalleBex.Data
{
    /// <summary>
    /// Converts a value between the metric and the imperial unit systems.
    /// </summary>
    public static class UnitsCalcHelper
    {
        private const double FeetPerMeter = 3.28083989501312;
        private const double MilesPerKilometer = 0.621371192237334;

        /// <summary>
        /// Converts value, given in fromSystem, to the other system: metres to feet, square metres
        /// to square feet, km/h to mph and back. Times have no unit system and come back unchanged.
        /// </summary>
        public static double ConvertUnit(UnitTypeEnum unitType, UnitSystemEnum fromSystem, double value)
        {
            double factor;
            switch (unitType)
            {
                case UnitTypeEnum.Length:
                    factor = FeetPerMeter;
                    break;
                case UnitTypeEnum.Area:
                    factor = FeetPerMeter * FeetPerMeter;
                    break;
                case UnitTypeEnum.Speed:
                    factor = MilesPerKilometer;
                    break;
                default:
                    return value;
            }
            return fromSystem == UnitSystemEnum.Metric ? value * factor : value / factor;
        }
    }
}
