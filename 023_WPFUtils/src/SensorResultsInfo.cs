/*
 * Holds one sensor's statistics query result and derives its minimum, maximum, total and average
 * count from the result's time-stamped counts. Copy duplicates the object, building new Counts
 * items rather than sharing the source array.
 */
using System;
using System.Linq;
using WSManager;
using WSManager.ViGateway;


namespace WPFUtils
{
    public class SensorResultsInfo
    {
        // name
        public string SensorName;
        public bool IsMultipleSensor { get; set; }
        public double Average;
        public long Minimum;
        public long Maximum;
        public long Total;
        public QueryStatisticsResult SensorResult;

        /// <summary>
        /// Recomputes the figures from SensorResult.Counts. SensorResult must be set beforehand;
        /// the Counts array may be null or empty.
        /// </summary>
        public void CalculateReportData()
        {

            Total = 0;
            Average = 0;
            // With no counts, Total and Average end at 0 while Minimum and Maximum keep whatever
            // values they held before.
            if (SensorResult.Counts == null || SensorResult.Counts.Count() == 0)
                return;
            int len = SensorResult.Counts.Count();
            if (SensorResult.Counts[SensorResult.Counts.Count() - 1].Timestamp.DayOfYear == DateTime.Now.DayOfYear)
                len = SensorResult.Counts.Count();
            if (SensorResult.Counts != null && SensorResult.Counts.Count() > 0)
            {
                // Seeding from the first count lets the loop only ever narrow the range. For
                // counts 5, 2 and 9, the result is Minimum 2, Maximum 9, Total 16 and Average 16 /
                // 3.0, about 5.33.
                Minimum = Maximum = (long)SensorResult.Counts[0].Count;
                for (var i = 0; i < len; i++)
                {

                    if (Minimum > (long)SensorResult.Counts[i].Count)
                    {
                        Minimum = (long)SensorResult.Counts[i].Count;
                    }

                    if (Maximum < (long)SensorResult.Counts[i].Count)
                    {
                        Maximum = (long)SensorResult.Counts[i].Count;
                    }

                    Total += (long)SensorResult.Counts[i].Count;
                }
                // Casting len to double makes this a floating-point division, so the fraction is
                // kept.
                Average = (Total / (double)len);
            }
        }


        public SensorResultsInfo()
        {

        }

        /// <summary>
        /// Builds new QueryStatisticsResultItem objects holding the same Count and Timestamp
        /// values, so editing the copy's items leaves this object's items untouched. The method
        /// needs SensorResult and its Counts to be non-null.
        /// </summary>
        public SensorResultsInfo Copy()
        {
            SensorResultsInfo data = new SensorResultsInfo();
            data.SensorName = SensorName;
            data.Minimum = Minimum;
            data.Maximum = Maximum;
            data.Total = Total;
            data.Average = Average;
            data.SensorResult = new QueryStatisticsResult();
            data.SensorResult.SensorId = SensorResult.SensorId;
            data.SensorResult.MaxEventsReached = SensorResult.MaxEventsReached;
            data.SensorResult.Counts = new QueryStatisticsResultItem[SensorResult.Counts.Count()];
            for (int i = 0; i < SensorResult.Counts.Count(); i++)
            {
                data.SensorResult.Counts[i] = new QueryStatisticsResultItem();
                data.SensorResult.Counts[i].Count = SensorResult.Counts[i].Count;
                data.SensorResult.Counts[i].Timestamp = SensorResult.Counts[i].Timestamp;

            }
            
            return data;
        }
    }
}
