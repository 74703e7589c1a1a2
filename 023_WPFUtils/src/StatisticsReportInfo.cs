/*
 * Collects everything a statistics chart report shows: title, time range, names, chart bitmap and
 * per-sensor results. CalculateReportData folds those sensor results into report-wide minimum,
 * maximum, total and average.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using WSManager;
using WSManager.ViGateway;


namespace WPFUtils
{
    public class StatisticsReportInfo
    {
        public StatisticsReportInfo()
        {
            SensorsResultsInfo = new List<SensorResultsInfo>();
        }
        //report title (for example: statistics hourly, statistics daily, weekly, etc.)
        public string ReportTitle;
        // start date/time
        public DateTime StartTime;
        // end date/time
        public DateTime EndTime;
        // name
        public string Name;
        // object type
        public string ObjectType;
        // rule type
        public string RuleType;

        // average
        public double Average;
        // min
        public long Minimum;
        // max
        public long Maximum;
        // total
        public long Total;
        // chart image
        public BitmapSource ChartImage;
        // sensors results info
        public List<SensorResultsInfo> SensorsResultsInfo;

        /// <summary>
        /// Aggregates entries from index 1 onward only. Example: entries [any, {Total 10, Min 1,
        /// Max 5}, {Total 30, Min 0, Max 8}] give Total 40, Minimum 0, Maximum 8 and Average 20.
        /// </summary>
        public void CalculateReportData()
        {

            Total = 0;
            Average = 0;
            if (SensorsResultsInfo != null && SensorsResultsInfo.Count > 1)
            {
                Minimum = SensorsResultsInfo[1].Minimum;
                Maximum = SensorsResultsInfo[1].Maximum;
                for (int i = 1; i < SensorsResultsInfo.Count; i++)
                {
                    if (Minimum > SensorsResultsInfo[i].Minimum)
                        Minimum = SensorsResultsInfo[i].Minimum;

                    if (Maximum < SensorsResultsInfo[i].Maximum)
                        Maximum = SensorsResultsInfo[i].Maximum;

                    Total += SensorsResultsInfo[i].Total;
                }
            }
            // The divisor is Count - 1, which matches the entries summed, so Average is the mean
            // of their Totals. With one entry or none, Total and Average stay 0 and Minimum and
            // Maximum keep their previous values.
            if (SensorsResultsInfo != null && SensorsResultsInfo.Count > 1)
                Average = ((double)Total / (SensorsResultsInfo.Count - 1));
        }
    }
}
