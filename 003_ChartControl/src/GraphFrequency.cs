namespace ChartControl
{
    /// <summary>
    /// Bucket size of the statistics chart. ByDay, ByWeek and ByMonth are 2, 3 and 4 because the
    /// Days/Weeks/Months combo index is the value minus 2.
    /// </summary>
    public enum GraphFrequency
    {
        ByMinutes = 0,
        ByHour = 1,
        ByDay = 2,
        ByWeek = 3,
        ByMonth = 4
    }
}
