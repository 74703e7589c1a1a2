/*
 * Shows sensor count statistics as a Visifire column chart and exports the displayed report to PDF
 * or Excel. InitStatisticsInfo takes per-sensor query results and keeps each sensor that has at
 * least one non-zero count. It picks a display frequency from the query interval and date span,
 * and with several sensors it sums them into a combined series. SetStatisticsResultsForSensor, the
 * summary/compare radio buttons and the frequency combo then choose which series LoadSensorResults
 * draws. Day, week and month views regroup raw counts through GetSensorResultsInfoByInterval and
 * SetTime, which both read LastGraphFrequency_, so that field must be set before any regrouping.
 * LoadSensorResults also copies the drawn series' figures into the shared StatisticsReportInfo
 * that both exporters read.
 */
using ExcelUtils2010;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RalleBex.Data;
using Visifire;
using Visifire.Charts;
using WPFUtils;
using WSManager.ViGateway;
using ChartControl.Properties;
using VideoSensor = RalleBex.Data.VideoSensor;

namespace ChartControl
{
	/// <summary>
	/// Interaction logic for StatisticsControl.xaml
	/// </summary>
	public partial class StatisticsControl : UserControl
	{		
		#region Members
		private static readonly ILog s_log = LogManager.GetLogger(typeof(StatisticsControl));
		/// <summary>
		/// Report shared by drawing and export: the kept sensors, the time range, and the title and
		/// figures of whatever LoadSensorResults drew last.
		/// </summary>
		private StatisticsReportInfo SensorsReportInfo_;
		/// <summary>
		/// Sum of all kept sensors, built only when InitStatisticsInfo keeps more than one sensor;
		/// null otherwise, and SetStatisticsResultsForSensor then returns -1.
		/// </summary>
		private SensorResultsInfo AllResultsInfo_;
		/// <summary>
		/// Raw query interval in seconds as passed to InitStatisticsInfo; GetFrequencyType turns it
		/// into GraphFrequency_ again each time.
		/// </summary>
		private uint LastFrequency_;
		/// <summary>
		/// Sensor whose series is drawn, or -1 when the combined or multiple-sensor series is
		/// drawn; the combo handler and the Excel export read it.
		/// </summary>
		private int LastSensorID_ = -1;
		private int ExcelVersion_;
		/// <summary>
		/// Frequency derived automatically by the last GetFrequencyType call, as opposed to
		/// LastGraphFrequency_, which the combo can change.
		/// </summary>
		private GraphFrequency GraphFrequency_;
		/// <summary>
		/// Frequency actually used for bucketing, labels and titles; the combo handler overwrites
		/// it on every selection change.
		/// </summary>
		private GraphFrequency LastGraphFrequency_;
		/// <summary>
		/// Only Sunday and Monday produce week boundaries in SetWeekTime and asterisk checks in
		/// LoadSensorResults.
		/// </summary>
		private DayOfWeek StartWeek_;
		/// <summary>
		/// Day count of the report range, updated only when the query interval is 86400 seconds;
		/// SetSettingsByType shows the frequency selector for daily data only above 5 days.
		/// </summary>
		private int NumberOfDays_;
        /// <summary>
        /// One-based filter index of the save dialog, 1 for PDF and 2 for Excel, remembered between
        /// exports.
        /// </summary>
        private int LastFilterIndex_ = 1;
		/// <summary>
		/// Series currently drawn, either raw or regrouped into week or month buckets;
		/// ExportToExcel reuses it for a single-sensor report.
		/// </summary>
		private SensorResultsInfo LastResultsInfo_;
		/// <summary>
		/// While true, ComboBox_SelectionChanged records the new frequency but does not redraw, so
		/// code can set cb_Type.SelectedIndex without a second draw.
		/// </summary>
		private Boolean IsInit_;
		#endregion

		#region DependencyProperty
		/// <summary>
		/// Chart title, written by SetSettingsByType and LoadCompareGraph together with
		/// SensorsReportInfo_.ReportTitle.
		/// </summary>
		public static readonly DependencyProperty ReportTitleProperty = DependencyProperty.Register("ReportTitle", typeof(String), typeof(StatisticsControl), new UIPropertyMetadata());
		public String ReportTitle
		{
			get { return (String)GetValue(ReportTitleProperty); }
			set { SetValue(ReportTitleProperty, value); }
		}

		public static readonly DependencyProperty StartTimeProperty = DependencyProperty.Register("StartTime", typeof(String), typeof(StatisticsControl), new UIPropertyMetadata());
		public String StartTime
		{
			get { return (String)GetValue(StartTimeProperty); }
			set { SetValue(StartTimeProperty, value); }
		}

		public static readonly DependencyProperty EndTimeProperty = DependencyProperty.Register("EndTime", typeof(String), typeof(StatisticsControl), new UIPropertyMetadata());
		public String EndTime
		{
			get { return (String)GetValue(EndTimeProperty); }
			set { SetValue(EndTimeProperty, value); }
		}
		#endregion

		#region Properties

		/// <summary>
		/// Setting this does not redraw; the next regrouping or LoadSensorResults call uses the new
		/// value.
		/// </summary>
		public GraphFrequency LastGraphFrequency
		{
			get
			{
				return LastGraphFrequency_;
			}
			set
			{
				LastGraphFrequency_ = value;
			}
		}

		/// <summary>
		/// Week start used for week buckets and for the partial-week markers; changing it takes
		/// effect on the next draw.
		/// </summary>
		public DayOfWeek Start_Week
		{
			get
			{
				return StartWeek_;
			}
			set
			{
				StartWeek_ = value;
			}
		}
		#endregion

		#region Constructor
		public StatisticsControl()
		{
			InitializeComponent();
			// Created here so the report is never null for the event handlers, even before
			// InitStatisticsInfo runs.
			SensorsReportInfo_ = new StatisticsReportInfo();
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns the total of the series first drawn, or -1 when queryCountResult is null or
		/// empty. The first result must have a non-empty Counts array, since its first and last
		/// timestamps define the report range. Every SensorId must be a key of sensors, or the
		/// dictionary indexer throws.
		/// </summary>
		public int InitStatisticsInfo(string objectClass, QueryType ruleType, uint graphFrequency, QueryStatisticsResult[] queryCountResult, Dictionary<uint, VideoSensor> sensors)
		{
			if (queryCountResult != null && queryCountResult.Count() > 0)
			{
				IsInit_ = true;
				// This end time is the raw last timestamp; GetFrequencyType reads both times to
				// count days, so they must be set before it runs.
				SensorsReportInfo_.StartTime = queryCountResult[0].Counts[0].Timestamp.ToLocalTime();
                SensorsReportInfo_.EndTime = queryCountResult[0].Counts[queryCountResult[0].Counts.Count()-1].Timestamp.ToLocalTime();
				SensorsReportInfo_.Name = Properties.Resources.RES_MULTI_SENSORS;
				SensorsReportInfo_.ObjectType = objectClass;
				SensorsReportInfo_.RuleType = GetRuleType(ruleType);
				LastFrequency_ = graphFrequency;
				// A sensor is added once, at its first non-zero count (the break), so sensors with
				// all-zero or null counts are left out of the report.
				for (int i = 0; i < queryCountResult.Length; i++)
				{
					if (queryCountResult[i].Counts != null)
					{
                        for (int j = 0; j < queryCountResult[i].Counts.Count(); j++)
                        {
                            if (queryCountResult[i].Counts[j].Count != 0)
                            {
                                var sensorResultsInfo = new SensorResultsInfo();
                                sensorResultsInfo.SensorName = sensors[queryCountResult[i].SensorId].Name;
                                sensorResultsInfo.IsMultipleSensor = sensors[queryCountResult[i].SensorId].IsDummySensor;
                                sensorResultsInfo.SensorResult = queryCountResult[i];
                                sensorResultsInfo.CalculateReportData();
                                SensorsReportInfo_.SensorsResultsInfo.Add(sensorResultsInfo);
                                break;
                            }
                        }
					}
				}
				GetFrequencyType(LastFrequency_);
				LastGraphFrequency_ = GraphFrequency_;
                // The end time is moved one frequency step past the last sample, capped at now by
                // SetTime. This needs LastGraphFrequency_, which is why it runs after
                // GetFrequencyType. Example: hourly data whose last sample is at 14:00 ends at
                // 15:00, or at the current time if that is earlier.
                SensorsReportInfo_.EndTime = SetTime(queryCountResult[0].Counts[queryCountResult[0].Counts.Count() - 1].Timestamp.ToLocalTime(), DateTime.Now);
				// Only a multi-sensor report gets a combined series and the summary/compare
				// options; with no kept sensor, LastResultsInfo_ stays as it was and may be null,
				// which makes LoadSensorResults return 0.
				if (SensorsReportInfo_.SensorsResultsInfo.Count > 1)
				{
					CalculateAllResults();
					LastResultsInfo_ = AllResultsInfo_;
					ChartGraphOption.Visibility = Visibility.Visible;
					if (LastGraphFrequency_ == GraphFrequency.ByWeek || LastGraphFrequency_ == GraphFrequency.ByMonth)
					{
						// ByWeek gives index 1 and ByMonth index 2; IsInit_ is still true here, so
						// the combo handler only stores the frequency.
						cb_Type.SelectedIndex = (int)LastGraphFrequency_ - (int)GraphFrequency.ByDay;
						// Week and month views are regrouped from the daily counts over the whole
						// range; day view draws the raw counts.
						LastResultsInfo_ = GetSensorResultsInfoByInterval(AllResultsInfo_, AllResultsInfo_.SensorResult.Counts[0].Timestamp, AllResultsInfo_.SensorResult.Counts[AllResultsInfo_.SensorResult.Counts.Count() - 1].Timestamp);
					}
					else if (LastGraphFrequency_ == GraphFrequency.ByDay)
					{
						cb_Type.SelectedIndex = (int)LastGraphFrequency_ - (int)GraphFrequency.ByDay;
					}
				}
				else if (SensorsReportInfo_.SensorsResultsInfo.Count == 1)
				{
					LastResultsInfo_ = SensorsReportInfo_.SensorsResultsInfo[0];
					ChartGraphOption.Visibility = Visibility.Collapsed;
					if (LastGraphFrequency_ == GraphFrequency.ByWeek || LastGraphFrequency_ == GraphFrequency.ByMonth)
					{
						cb_Type.SelectedIndex = (int)LastGraphFrequency_ - (int)GraphFrequency.ByDay;
						LastResultsInfo_ = GetSensorResultsInfoByInterval(SensorsReportInfo_.SensorsResultsInfo[0], SensorsReportInfo_.SensorsResultsInfo[0].SensorResult.Counts[0].Timestamp, SensorsReportInfo_.SensorsResultsInfo[0].SensorResult.Counts[SensorsReportInfo_.SensorsResultsInfo[0].SensorResult.Counts.Count() - 1].Timestamp);
					}
					else if (LastGraphFrequency_ == GraphFrequency.ByDay)
					{
						cb_Type.SelectedIndex = (int)LastGraphFrequency_ - (int)GraphFrequency.ByDay;
					}
				}
				// Cleared before drawing so later user changes of the combo redraw again.
				IsInit_ = false;
				return LoadSensorResults(LastResultsInfo_);
			}
			return -1;
		}

		/// <summary>
		/// Each rule type maps to one localized caption, with paired enum values sharing a caption;
		/// unmatched values return "Any".
		/// </summary>
		private string GetRuleType(QueryType queryType)
		{
			String ruleType = "Any";
			switch (queryType)
			{
			case QueryType.Appear:
			case QueryType.NEW_OBJECT:
				ruleType = Properties.Resources.RES_Moving;
				break;
			case QueryType.CrossingLine:
			case QueryType.LINE_CROSSING:
				ruleType = Properties.Resources.RES_CrossingLine;
				break;
			case QueryType.Crowding:
			case QueryType.CROWD_MOVEMENT:
			case QueryType.CROWD_ESTIMATION:
				ruleType = Properties.Resources.RES_Crowding;
				break;
			case QueryType.Occupancy:
			case QueryType.LOITERING:
				ruleType = Properties.Resources.RES_Occupancy;
				break;
			case QueryType.Stopped:
			case QueryType.FAST_VEHICLE:
				ruleType = Properties.Resources.RES_Stopped;
				break;
			case QueryType.Removed:
				ruleType = Properties.Resources.RES_Removed;
				break;
			case QueryType.Suspicious:
				ruleType = Properties.Resources.RES_Suspicious;
				break;
			default:
				break;
			}

			return ruleType;
		}

		/// <summary>
		/// sensorId -1 selects the combined view, where the summary radio draws the summed series
		/// and otherwise one bar per sensor is drawn. Any other id draws that sensor alone. Returns
		/// the combined total, the drawn total for a found sensor, 0 when no sensor matches, and -1
		/// when no combined series exists or drawing throws.
		/// </summary>
		public Int64 SetStatisticsResultsForSensor(Int32 sensorId)
		{
			Int64 totalCount = 0;
			if (AllResultsInfo_ == null)
				return -1;

			try
			{
				ClearResults();
				// Restores GraphFrequency_ to the automatic value; LastGraphFrequency_ keeps the
				// user's last combo choice.
				GetFrequencyType(LastFrequency_);
				if (sensorId == -1)
				{
					if (rb_Summary.IsChecked == true)
					{
						LastResultsInfo_ = AllResultsInfo_;
						if (LastGraphFrequency_ == GraphFrequency.ByDay || LastGraphFrequency_ == GraphFrequency.ByWeek || LastGraphFrequency_ == GraphFrequency.ByMonth)
						{
							// The combo assignment does not redraw; the combined series is drawn
							// once below.
							IsInit_ = true;
							cb_Type.SelectedIndex = (int)LastGraphFrequency_ - (int)GraphFrequency.ByDay;
							IsInit_ = false;
							if (LastGraphFrequency_ != GraphFrequency.ByDay)
							{
								LastResultsInfo_ = GetSensorResultsInfoByInterval(AllResultsInfo_, AllResultsInfo_.SensorResult.Counts[0].Timestamp, AllResultsInfo_.SensorResult.Counts[AllResultsInfo_.SensorResult.Counts.Count() - 1].Timestamp);
							}
							LoadSensorResults(LastResultsInfo_);
						}
						else
						{
							LoadSensorResults(LastResultsInfo_);
						}
					}
					else
					{
						LoadCompareGraph(SensorsReportInfo_);
					}
					ChartGraphOption.Visibility = Visibility.Visible;
					// The combined total is returned whichever graph was drawn.
					totalCount = AllResultsInfo_.Total;
				}
				else
				{
					if (SensorsReportInfo_ != null && SensorsReportInfo_.SensorsResultsInfo.Count() > 0)
					{
						foreach (SensorResultsInfo sensorResultInfo in SensorsReportInfo_.SensorsResultsInfo)
						{
                            if (sensorResultInfo.SensorResult.SensorId == sensorId)
							{
								// Suppresses the combo redraw so the sensor is drawn once, by the
								// LoadSensorResults call below.
								IsInit_ = true;
								LastResultsInfo_ = sensorResultInfo;
								if (LastGraphFrequency_ == GraphFrequency.ByDay)
								{
									cb_Type.SelectedIndex = (int)LastGraphFrequency_ - (int)GraphFrequency.ByDay;
								}
								else if (LastGraphFrequency_ == GraphFrequency.ByWeek || LastGraphFrequency_ == GraphFrequency.ByMonth)
								{
									cb_Type.SelectedIndex = (int)LastGraphFrequency_ - (int)GraphFrequency.ByDay;
									LastResultsInfo_ = GetSensorResultsInfoByInterval(sensorResultInfo, sensorResultInfo.SensorResult.Counts[0].Timestamp, sensorResultInfo.SensorResult.Counts[sensorResultInfo.SensorResult.Counts.Count() - 1].Timestamp);
								}
								totalCount = LoadSensorResults(LastResultsInfo_);
								IsInit_ = false;
								break;
							}
						}
					}
					// Summary/compare options only apply to the combined view.
					ChartGraphOption.Visibility = Visibility.Collapsed;
				}
			}
			catch (Exception e)
			{
				s_log.Error("SetStatisticsResults error :", e);
				return -1;
			}

			return totalCount;
		}

		/// <summary>
		/// Clears the drawn points only; the report data and the selected series stay.
		/// </summary>
		public void ClearResults()
		{
			ChartSeries.DataPoints.Clear();
		}

		/// <summary>
		/// A shallow copy: the new control shares the same report and combined-series objects, so
		/// changes made through one control show in the other. The week start, drawn series and
		/// automatic frequency are not copied, and the new chart has no points until something is
		/// loaded.
		/// </summary>
		public StatisticsControl Copy()
		{
			StatisticsControl sensorsOccupancyControl = new StatisticsControl();
			sensorsOccupancyControl.SensorsReportInfo_ = SensorsReportInfo_;
			sensorsOccupancyControl.AllResultsInfo_ = AllResultsInfo_;
			sensorsOccupancyControl.LastFrequency_ = LastFrequency_;
			sensorsOccupancyControl.LastFilterIndex_ = LastFilterIndex_;
			sensorsOccupancyControl.LastSensorID_ = LastSensorID_;
			sensorsOccupancyControl.LastGraphFrequency_ = LastGraphFrequency_;
			return sensorsOccupancyControl;
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Sums sensors index by index, so the combined series has the length of the first sensor's
		/// counts and each sensor contributes only at indexes it has. Example: sensor A counts
		/// [3,5] and sensor B counts [1,2,4] give [4,7], and B's third value is dropped. Each
		/// timestamp is taken from the last sensor that has that index.
		/// </summary>
		private void CalculateAllResults()
		{
			if (SensorsReportInfo_ != null && SensorsReportInfo_.SensorsResultsInfo.Count > 0)
			{
				AllResultsInfo_ = new SensorResultsInfo();
				AllResultsInfo_.SensorName = Properties.Resources.RES_MULTI_SENSORS;
				AllResultsInfo_.IsMultipleSensor = true;
				AllResultsInfo_.SensorResult = new QueryStatisticsResult();
				AllResultsInfo_.SensorResult.Counts = new QueryStatisticsResultItem[SensorsReportInfo_.SensorsResultsInfo[0].SensorResult.Counts.Count()];
				for (int i = 0; i < AllResultsInfo_.SensorResult.Counts.Count(); i++)
				{
					AllResultsInfo_.SensorResult.Counts[i] = new QueryStatisticsResultItem();
					foreach (SensorResultsInfo sensorResultsInfo in SensorsReportInfo_.SensorsResultsInfo)
					{
						if (sensorResultsInfo.SensorResult.Counts.Count() > i)
						{
							AllResultsInfo_.SensorResult.Counts[i].Count += sensorResultsInfo.SensorResult.Counts[i].Count;
							AllResultsInfo_.SensorResult.Counts[i].Timestamp = sensorResultsInfo.SensorResult.Counts[i].Timestamp;
						}
					}
				}
				AllResultsInfo_.CalculateReportData();
			}
		}

		/// <summary>
		/// Regroups counts into consecutive buckets [countTime, countTimeTo) that start at
		/// startTime and grow by SetTime steps of LastGraphFrequency_, each capped at endTime. A
		/// new object is returned that keeps the source's name and figures; the source's Counts
		/// array is not changed. An empty source, or any exception, returns the source itself.
		/// </summary>
		private SensorResultsInfo GetSensorResultsInfoByInterval(SensorResultsInfo sensorResult, DateTime startTime, DateTime endTime)
		{
			try
			{
				if (sensorResult.SensorResult.Counts.Count() == 0)
				{
					return sensorResult;
				}
				SensorResultsInfo sensorResultsInfo = GetSensorResultsInfo(sensorResult);
				DateTime countTime = startTime;
				// Example for ByMonth from the 15th: the first bucket ends on the 1st of the next
				// month, and each later one spans a whole month, the last being cut at endTime.
				DateTime countTimeTo = SetTime(startTime, endTime);
				if (LastGraphFrequency_ != GraphFrequency.ByMinutes && LastGraphFrequency_ != GraphFrequency.ByHour)
				{
					// For day or longer buckets, a range ending today is extended by a day so that
					// today's samples get a bucket.
					if (endTime.Date == DateTime.Now.Date)
					{
						endTime = endTime.AddDays(1);
					}
				}
				List<QueryStatisticsResultItem> statisticsResultItem = new List<QueryStatisticsResultItem>();
				while (countTime < endTime)
				{
					QueryStatisticsResultItem resultItem = new QueryStatisticsResultItem();
					// Bucket timestamps are marked Local, the kind the label code converts with
					// ToLocalTime.
					resultItem.Timestamp = new DateTime(countTime.Ticks, DateTimeKind.Local);
					statisticsResultItem.Add(resultItem);
					// Every bucket scans all source samples, so the cost grows with buckets times
					// samples.
					for (int i = 0; i < sensorResult.SensorResult.Counts.Count(); i++)
					{
						if (sensorResult.SensorResult.Counts[i].Timestamp >= countTime && sensorResult.SensorResult.Counts[i].Timestamp < countTimeTo)
						{
							resultItem.Count += sensorResult.SensorResult.Counts[i].Count;
						}
					}
					if (countTime == endTime)
						break;
					countTime = countTimeTo;
					countTimeTo = SetTime(countTimeTo, endTime);
				}
				sensorResultsInfo.SensorResult.Counts = statisticsResultItem.ToArray();
				return sensorResultsInfo;
			}
			catch (Exception e)
			{
				s_log.Error("GetSensorResultsInfoByInterval error:", e);
				return sensorResult;
			}
		}

		/// <summary>
		/// Copies the name, sensor flag, average, minimum, maximum, total and sensor id but not the
		/// counts; the figures are not recalculated for the regrouped series.
		/// </summary>
		private SensorResultsInfo GetSensorResultsInfo(SensorResultsInfo sensorResult)
		{
			SensorResultsInfo sensorResultsInfo = new SensorResultsInfo();
			sensorResultsInfo.SensorName = sensorResult.SensorName;
			sensorResultsInfo.IsMultipleSensor = sensorResult.IsMultipleSensor;
			sensorResultsInfo.Average = sensorResult.Average;
			sensorResultsInfo.Minimum = sensorResult.Minimum;
			sensorResultsInfo.Maximum = sensorResult.Maximum;
			sensorResultsInfo.Total = sensorResult.Total;
			sensorResultsInfo.SensorResult = new QueryStatisticsResult();
			sensorResultsInfo.SensorResult.SensorId = sensorResult.SensorResult.SensorId;
			return sensorResultsInfo;
		}

		/// <summary>
		/// Returns the start of the next bucket after countTime, never later than endTime. ByMonth
		/// adds the days left in the month plus one: from the 15th of a 31-day month it adds 17
		/// days, landing on the 1st of the next month.
		/// </summary>
		private DateTime SetTime(DateTime countTime, DateTime endTime)
		{
			DateTime time = countTime;
			switch (LastGraphFrequency_)
			{
			case GraphFrequency.ByMinutes:
				time = countTime.AddMinutes(10);
				break;
			case GraphFrequency.ByHour:
				time = countTime.AddHours(1);
				break;
			case GraphFrequency.ByDay:
				time = countTime.AddDays(1);
				break;
			case GraphFrequency.ByWeek:
				time = SetWeekTime(countTime);
				break;
			case GraphFrequency.ByMonth:
				time = countTime.AddDays((Double)DateTime.DaysInMonth(countTime.Year, countTime.Month) - countTime.Day + 1);
				break;
			default:
				break;
			}
			if (time > endTime)
			{
				time = endTime;
			}			
			return time;
		}

		/// <summary>
		/// Moves to the next week start. For Sunday, 7 - dayOfWeek days are added: a Wednesday (3)
		/// gains 4 days and a Sunday gains 7. For Monday, (7 - dayOfWeek) % 7 + 1 days are added: a
		/// Wednesday gains 5, a Sunday gains 1 and a Monday gains 7.
		/// </summary>
		private DateTime SetWeekTime(DateTime countTime)
		{
			DateTime time = countTime;
			switch (StartWeek_)
			{
			case DayOfWeek.Sunday:
				time = countTime.AddDays(7 - (int)countTime.DayOfWeek);
				break;
			case DayOfWeek.Monday:
				time = countTime.AddDays((7 - (int)countTime.DayOfWeek) % 7 + 1);
				break;
			case DayOfWeek.Tuesday:
				break;
			case DayOfWeek.Wednesday:
				break;
			case DayOfWeek.Thursday:
				break;
			case DayOfWeek.Friday:
				break;
			case DayOfWeek.Saturday:
				break;
			default:
				break;
			}
			return time;
		}

		/// <summary>
		/// Draws one column per bucket and returns the sum of the drawn counts, or 0 for a null
		/// series or on an exception. It also copies the series' average, minimum, maximum, total
		/// and name into SensorsReportInfo_ for export, and sets LastSensorID_.
		/// </summary>
		private Int32 LoadSensorResults(SensorResultsInfo sensorResult)
		{
			if (sensorResult == null)
			{
				return 0;
			}
			try
			{
				tb_Description.Visibility = Visibility.Collapsed;
				if (sensorResult.SensorResult.Counts.Count() > 1)
				{
					// The last row is dropped when it falls on the same day as the row before it.
					if (sensorResult.SensorResult.Counts[sensorResult.SensorResult.Counts.Count() - 1].Timestamp.DayOfYear == sensorResult.SensorResult.Counts[sensorResult.SensorResult.Counts.Count() - 2].Timestamp.DayOfYear)
					{
						if (LastGraphFrequency_ == GraphFrequency.ByDay || LastGraphFrequency_ == GraphFrequency.ByWeek)
						{
							List<QueryStatisticsResultItem> countsList = sensorResult.SensorResult.Counts.ToList();
							// This replaces the Counts array of the object passed in, so the
							// shortened series stays in whichever list or field holds that object.
							countsList.RemoveAt(sensorResult.SensorResult.Counts.Count() - 1);
							sensorResult.SensorResult.Counts = countsList.ToArray();
						}
					}
				}
				int countNumber = sensorResult.SensorResult.Counts.Count();
				// BeginInit/EndInit group all point changes into one chart update.
				StatisticsChart.BeginInit();
				ChartSeries.DataPoints.Clear();
				AxisX.AxisLabels.FontColor = Brushes.WhiteSmoke;
				AxisY.AxisLabels.FontColor = Brushes.WhiteSmoke;
				// tb_Description is hidden above and made visible wherever a label gets the " *"
				// marker for a partial period.
				Int32 totalCount = 0;
				SensorsReportInfo_.Average = sensorResult.Average;
				SensorsReportInfo_.Minimum = sensorResult.Minimum;
				SensorsReportInfo_.Maximum = sensorResult.Maximum;
				SensorsReportInfo_.Total = sensorResult.Total;
				SensorsReportInfo_.Name = sensorResult.SensorName;

				SetSettingsByType(LastGraphFrequency_);
				if (sensorResult.IsMultipleSensor)
				{
					LastSensorID_ = -1;
				}
				else
				{
					LastSensorID_ = (int)sensorResult.SensorResult.SensorId;
				}

				for (int i = 0; i < countNumber; i++)
				{
					DataPoint dataPoint = new DataPoint();
					// Short-date label used as the default, and as the suffix in the day and week
					// labels below.
					dataPoint.AxisXLabel = sensorResult.SensorResult.Counts[i].Timestamp.Date.ToLocalTime().ToString("d");
					switch (LastGraphFrequency_)
					{
						case GraphFrequency.ByMinutes:
						case GraphFrequency.ByHour:
							dataPoint.AxisXLabel = sensorResult.SensorResult.Counts[i].Timestamp.ToLocalTime().ToShortTimeString();				
							break;
						case GraphFrequency.ByDay:
							dataPoint.AxisXLabel = sensorResult.SensorResult.Counts[i].Timestamp.Date.ToLocalTime().DayOfWeek + ", " + dataPoint.AxisXLabel;
							DateTime countDate = sensorResult.SensorResult.Counts[i].Timestamp.Date.ToLocalTime();
							// Today is not a full day.
							if (DateTime.Now.Year == countDate.Year && DateTime.Now.Month == countDate.Month && DateTime.Now.Day == countDate.Day)
							{
								if (!dataPoint.AxisXLabel.Contains("*"))
								{
									dataPoint.AxisXLabel += " *";
								}
								tb_Description.Visibility = Visibility.Visible;
							}
							break;
						case GraphFrequency.ByWeek:
							dataPoint.AxisXLabel = sensorResult.SensorResult.Counts[i].Timestamp.Date.ToLocalTime().DayOfWeek + ", " + dataPoint.AxisXLabel;
							// A week bucket not starting on the chosen week start is a partial
							// first week, as produced by SetWeekTime from a mid-week start.
							if (StartWeek_ == DayOfWeek.Sunday && sensorResult.SensorResult.Counts[i].Timestamp.Date.ToLocalTime().DayOfWeek != DayOfWeek.Sunday ||
								 StartWeek_ == DayOfWeek.Monday && sensorResult.SensorResult.Counts[i].Timestamp.Date.ToLocalTime().DayOfWeek != DayOfWeek.Monday)
							{
								dataPoint.AxisXLabel += " *";
								tb_Description.Visibility = Visibility.Visible;
							}
							// Last week is not full.
							if (i == countNumber - 1)
							{
								// The last week is marked when it does not begin on the week start
								// or falls on the same date as the bucket before it; the Contains
								// check avoids a second marker.
								if (StartWeek_ == DayOfWeek.Sunday && sensorResult.SensorResult.Counts[i].Timestamp.Date.DayOfWeek != DayOfWeek.Sunday ||
										StartWeek_ == DayOfWeek.Monday && sensorResult.SensorResult.Counts[i].Timestamp.Date.DayOfWeek != DayOfWeek.Monday || countNumber > 1 && sensorResult.SensorResult.Counts[i].Timestamp.Date.ToLocalTime() == sensorResult.SensorResult.Counts[i - 1].Timestamp.Date.ToLocalTime())
                                {
                                    if (!dataPoint.AxisXLabel.Contains("*"))
                                    {
                                        dataPoint.AxisXLabel += " *";
                                    }
                                    tb_Description.Visibility = Visibility.Visible;
								}
							}							
							break;
						case GraphFrequency.ByMonth:
							// The "y" format gives month and year; a bucket that does not start on
							// day 1 is a partial first month.
							dataPoint.AxisXLabel = sensorResult.SensorResult.Counts[i].Timestamp.Date.ToLocalTime().ToString("y");							
							if (sensorResult.SensorResult.Counts[i].Timestamp.Date.ToLocalTime().Day != 1)
							{
								dataPoint.AxisXLabel += " *";
								tb_Description.Visibility = Visibility.Visible;
							}
							// Last month is not full.
							if (i == countNumber - 1)
							{
								// The last-month check looks at the day before the bucket start
								// and compares it with the month length and the bucket's month.
								DateTime countTimeTo = sensorResult.SensorResult.Counts[i].Timestamp.Date.ToLocalTime();
								DateTime countTime = countTimeTo;
								countTime = countTime.AddDays(-1);
								if ((DateTime.DaysInMonth(countTime.Year, countTime.Month) != countTime.Day) || (countTime.Month != countTimeTo.Month))
								{
                                    if (!dataPoint.AxisXLabel.Contains("*"))
                                    {
                                        dataPoint.AxisXLabel += " *";
                                    }
                                    tb_Description.Visibility = Visibility.Visible;
								}
							}							
							break;
					}
					dataPoint.YValue = sensorResult.SensorResult.Counts[i].Count;
					dataPoint.LabelEnabled = true;					
					dataPoint.LabelText = sensorResult.SensorResult.Counts[i].Count.ToString();
					dataPoint.LabelFontColor = Brushes.WhiteSmoke;
					dataPoint.LabelStyle = LabelStyles.Inside;
					// The returned total adds the drawn counts, which after regrouping can differ
					// from the Total copied into the report above.
					totalCount += (Int32)dataPoint.YValue;
					ChartSeries.DataPoints.Add(dataPoint);
				}
				StatisticsChart.EndInit();
				return totalCount;
			}
			catch (Exception e)
			{
				s_log.Error("LoadSensorResults error :", e);
				return 0;
			}
		}

		/// <summary>
		/// Sets both the title property and the report title used by the PDF export, and shows the
		/// frequency selector for week and month. Daily data shows the selector only when
		/// NumberOfDays_, set by the last daily GetFrequencyType call, is above 5.
		/// </summary>
		private void SetSettingsByType(GraphFrequency frequency)
		{
			switch (frequency)
			{
				case GraphFrequency.ByMinutes:
					SensorsReportInfo_.ReportTitle = ReportTitle = Properties.Resources.CAPTION_TITLE + Properties.Resources.CAPTION_MINUTES;
					sp_Type.Visibility = Visibility.Collapsed;
					break;
				case GraphFrequency.ByHour:
					SensorsReportInfo_.ReportTitle = ReportTitle = Properties.Resources.CAPTION_TITLE + Properties.Resources.CAPTION_HOUR;
					sp_Type.Visibility = Visibility.Collapsed;
					break;
				case GraphFrequency.ByDay:
					SensorsReportInfo_.ReportTitle = ReportTitle = Properties.Resources.CAPTION_TITLE + Properties.Resources.CAPTION_DAYS;
					if (NumberOfDays_ > 5)
					{
						sp_Type.Visibility = Visibility.Visible; ;
					}
					else
					{
						sp_Type.Visibility = Visibility.Collapsed;
					}
					break;
				case GraphFrequency.ByWeek:
					SensorsReportInfo_.ReportTitle = ReportTitle = Properties.Resources.CAPTION_TITLE + Properties.Resources.CAPTION_WEEKS;
					sp_Type.Visibility = Visibility.Visible;
					break;
				case GraphFrequency.ByMonth:
					SensorsReportInfo_.ReportTitle = ReportTitle = Properties.Resources.CAPTION_TITLE + Properties.Resources.CAPTION_MONTHS;
					sp_Type.Visibility = Visibility.Visible;
					break;
				default:
					break;
			}             
		}

		/// <summary>
		/// Maps 3600 seconds to ByHour and 86400 to ByDay, and any other value to ByMinutes. For
		/// daily data the report range picks the view: more than 28 and up to 90 days gives ByWeek,
		/// more than 90 gives ByMonth. Example: 45 days becomes ByWeek and 120 days becomes
		/// ByMonth. The report start and end times must already be set.
		/// </summary>
		private void GetFrequencyType(uint frequency)
		{
			GraphFrequency_ = GraphFrequency.ByMinutes;
			switch (frequency)
			{					
				case 3600:
					GraphFrequency_ = GraphFrequency.ByHour;
					break;
				case 86400:
					GraphFrequency_ = GraphFrequency.ByDay;
					NumberOfDays_ = DateTimeUtils.GetDaysByTimeInterval(SensorsReportInfo_.StartTime, SensorsReportInfo_.EndTime);
					if (NumberOfDays_ > 28 && NumberOfDays_ <= 90)
					{
						GraphFrequency_ = GraphFrequency.ByWeek;
					}
					else if (NumberOfDays_ > 90)
					{
						GraphFrequency_ = GraphFrequency.ByMonth;
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Draws one bar per sensor with the sum of all its counts; the frequency selector is
		/// hidden because this view has no time axis.
		/// </summary>
		private void LoadCompareGraph(StatisticsReportInfo repInfo)
		{
			sp_Type.Visibility = Visibility.Collapsed;
			StatisticsChart.BeginInit();
			ChartSeries.DataPoints.Clear();
			AxisX.AxisLabels.FontColor = Brushes.WhiteSmoke;
			AxisY.AxisLabels.FontColor = Brushes.WhiteSmoke;
			SensorsReportInfo_.ReportTitle = ReportTitle = Properties.Resources.CAPTION_TITLE + Properties.Resources.CAPTION_SENSORS;
			foreach(SensorResultsInfo result in repInfo.SensorsResultsInfo)
			{
				DataPoint dataPoint = new DataPoint();
				UInt32 count = 0;
				dataPoint.AxisXLabel = result.SensorName;

				for (int i = 0; i < result.SensorResult.Counts.Count(); i++)
				{
					count += result.SensorResult.Counts[i].Count;
				}
				dataPoint.LabelEnabled = true;
				dataPoint.LabelText = count.ToString();
				dataPoint.LabelFontColor = Brushes.WhiteSmoke;
				dataPoint.LabelStyle = LabelStyles.Inside;
				dataPoint.YValue = count;
				ChartSeries.DataPoints.Add(dataPoint);
			}
			StatisticsChart.EndInit();
		}

		/// <summary>
		/// Sets the axis label, line and title colors together; the PDF export switches them to
		/// black and back to WhiteSmoke.
		/// </summary>
		private void ChangeFontColor(Brush brush)
		{
			StatisticsChart.BeginInit();
			AxisX.AxisLabels.FontColor = brush;
			AxisY.AxisLabels.FontColor = brush;
			AxisX.LineColor = brush;
			AxisY.LineColor = brush;
			AxisX.TitleFontColor = brush;
			AxisY.TitleFontColor = brush;
			StatisticsChart.EndInit();
		}

		#endregion
		#region Events

		private void hyperExport_Click(object sender, RoutedEventArgs e)
		{			
			// Export is queued on the dispatcher at Normal priority, so the dialogs open after the
			// click handler has returned.
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
			{
				Export();
			}));			
		}

		void Export()
		{
			try
			{				
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				// A result of 11 selects the .xls extension and any other value .xlsx;
				// ExportToExcel later checks the stored value for -1.
				ExcelVersion_ = RegistryHelper.CheckExcelVersion();
				if (ExcelVersion_ == 11)
				{
					saveFileDialog.Filter = "PDF files (*.pdf)|*.pdf|Excel files (*.xls)|*.xls";
				}
				else
				{
					saveFileDialog.Filter = "PDF files (*.pdf)|*.pdf|Excel files (*.xlsx)|*.xlsx";
				}
				saveFileDialog.FilterIndex = LastFilterIndex_;
				saveFileDialog.RestoreDirectory = true;
				if (saveFileDialog.ShowDialog() == true && saveFileDialog.FileName != null)
				{
					// The chosen filter is kept so the next dialog opens with the same format.
					LastFilterIndex_ = saveFileDialog.FilterIndex;
					
					if (LastFilterIndex_ == 1)
					{
						if (!RegistryHelper.CheckIfAcrobatExists())
						{
							UserMessage userMsg = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_ACROBAT_INSTALL, Properties.Resources.MSG_ACROBAT_INSTALL);
							userMsg.ShowDialog();
							return;
						}
						ExportToPdf(saveFileDialog.FileName);
					}
					else
					{
						ExportToExcel(saveFileDialog.FileName);
					}
				}
			}
			catch (Exception e)
			{
				s_log.Error("SaveToPdf error :", e);
			}
		}

		void ExportToPdf(string fileName)
		{
			// The chart is moved into an off-screen canvas for rendering, so it must be removed
			// from BaseGrid first: a WPF element can have only one parent. It is restored to
			// BaseGrid with its transparent background and light text afterwards.
			Canvas canvas = new Canvas();
			canvas.Background = Brushes.Gray;
			canvas.ClipToBounds = true;			
			StatisticsChart.Background = Brushes.White;
			ChangeFontColor(Brushes.Black);
			BaseGrid.Children.Remove(StatisticsChart);
			canvas.Children.Add(StatisticsChart);
			canvas.Arrange(new Rect(0, 0, StatisticsChart.ActualWidth, StatisticsChart.ActualHeight));

			// The bitmap has the chart's current on-screen size at 96 dpi, so the exported image
			// matches the displayed chart.
			RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)StatisticsChart.ActualWidth, (int)StatisticsChart.ActualHeight, 96d, 96d, PixelFormats.Pbgra32);
			renderBitmap.Render(canvas);
			PngBitmapEncoder pngImage = new PngBitmapEncoder();
			BitmapSource source = BitmapFrame.Create(renderBitmap);
			canvas.Children.Remove(StatisticsChart);
			StatisticsChart.Background = Brushes.Transparent;
			ChangeFontColor(Brushes.WhiteSmoke);
			BaseGrid.Children.Add(StatisticsChart);
			// The PDF is built from the rendered image together with the title and figures
			// LoadSensorResults last stored in the report.
			SensorsReportInfo_.ChartImage = source;
			PDFUtils.SaveChartReport(fileName, SensorsReportInfo_);
		}

		void ExportToExcel(string fileName)
		{
			try
			{
				bool isOneFull = false;
                // Each sensor's raw series is saved in an array so the list can be restored after
                // a week or month export.
                SensorResultsInfo[] sensorResults = new SensorResultsInfo[SensorsReportInfo_.SensorsResultsInfo.Count];
                SensorsReportInfo_.SensorsResultsInfo.CopyTo(sensorResults);
                if (LastGraphFrequency_ == GraphFrequency.ByWeek || LastGraphFrequency_ == GraphFrequency.ByMonth)
                {
                    SensorsReportInfo_.SensorsResultsInfo.Clear();
                    foreach (SensorResultsInfo sensorResult in sensorResults)
                    {
                        SensorsReportInfo_.SensorsResultsInfo.Add(GetSensorResultsInfoByInterval(sensorResult,
                            sensorResult.SensorResult.Counts[0].Timestamp,
                            sensorResult.SensorResult.Counts[sensorResult.SensorResult.Counts.Count() - 1].Timestamp));
                    }
                    isOneFull = true;
                    // With one sensor, the exported series is the one on screen rather than a
                    // freshly regrouped copy.
                    if (SensorsReportInfo_.SensorsResultsInfo.Count == 1)
                    {
                        SensorsReportInfo_.SensorsResultsInfo[0] = LastResultsInfo_;
                    }
			    }

				switch (ExcelVersion_)
				{
					// -1 from CheckExcelVersion means no Excel version was found, so only a
					// message is shown.
					case -1:
						UserMessage userMsg = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_EXCEL_INSTALL, Properties.Resources.MSG_EXCEL_INSTALL);
						userMsg.ShowDialog();
						break;
					default:
						Excel_Utils2010 excelUtils2010 = new Excel_Utils2010();
						// LastSensorID_ passes the drawn sensor, or -1 for the combined view, to
						// the exporter.
						excelUtils2010.StatisticsResultsExportToXLS(fileName, SensorsReportInfo_, LastSensorID_);
						break;
				}
				if (isOneFull)
				{
					// Puts the raw per-sensor series back so later regroupings start from daily
					// counts again.
					SensorsReportInfo_.SensorsResultsInfo = sensorResults.ToList();
				}
			}
			catch (Exception e)
			{
				s_log.Error("ExportToExcel error: ", e);
				UserMessage userMsg = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_EXCEL_SUPPORT_INSTALL, Properties.Resources.MSG_EXCEL_SUPPORT_INSTALL);
				userMsg.ShowDialog();
			}
		}

		/// <summary>
		/// Draws the combined series, regrouped unless the automatic frequency is minutes or hours.
		/// Does nothing when there is no combined series, as in a single-sensor report.
		/// </summary>
		private void rb_Summary_Checked(object sender, RoutedEventArgs e)
		{
			if (AllResultsInfo_ != null)
			{
				LastResultsInfo_ = AllResultsInfo_;
				if (GraphFrequency_ != GraphFrequency.ByMinutes && GraphFrequency_ != GraphFrequency.ByHour)
				{
					LastResultsInfo_ = GetSensorResultsInfoByInterval(AllResultsInfo_, AllResultsInfo_.SensorResult.Counts[0].Timestamp, AllResultsInfo_.SensorResult.Counts[AllResultsInfo_.SensorResult.Counts.Count() - 1].Timestamp);
				}
				GetFrequencyType(LastFrequency_);
				LoadSensorResults(LastResultsInfo_);
			}
		}

		private void rb_Compare_Checked(object sender, RoutedEventArgs e)
		{
			// Draws the per-sensor totals from the shared report.
			LoadCompareGraph(SensorsReportInfo_);
		}

		/// <summary>
		/// Builds one column series per sensor into StatisticsChart.Series, skipping sensors whose
		/// counts are all zero. The loop stops before the last item, so the last item is neither
		/// drawn nor checked for a value. A LastFrequency_ of 0 gives date-only labels, and other
		/// values give full local date and time labels.
		/// </summary>
		private void LoadLineChart()
		{
			if (SensorsReportInfo_ != null)
			{
				StatisticsChart.BeginInit();
				StatisticsChart.ColorSet = "Visifire1";
				foreach (SensorResultsInfo sensorResult in SensorsReportInfo_.SensorsResultsInfo)
				{
					Boolean hasValue = false;
					DataSeries serie = new DataSeries();
					serie.RenderAs = RenderAs.Column;
					serie.LineThickness = 3;
					for (int i = 0; i < sensorResult.SensorResult.Counts.Count() - 1; i++)
					{
						if (sensorResult.SensorResult.Counts[i].Count > 0)
						{
							hasValue = true;
						}
						DataPoint dataPoint = new DataPoint();
						if (LastFrequency_ == 0)
						{
							dataPoint.AxisXLabel = sensorResult.SensorResult.Counts[i].Timestamp.Date.ToShortDateString();
						}
						else
						{
							dataPoint.AxisXLabel = sensorResult.SensorResult.Counts[i].Timestamp.ToLocalTime().ToString();
						}
						dataPoint.YValue = sensorResult.SensorResult.Counts[i].Count;							
						dataPoint.LabelEnabled = true;
						dataPoint.LabelText = sensorResult.SensorResult.Counts[i].Count.ToString();
						dataPoint.LabelFontColor = Brushes.WhiteSmoke;
						dataPoint.LabelStyle = LabelStyles.Inside;
						serie.DataPoints.Add(dataPoint);
					}
					if (hasValue)
					{
						serie.LegendText = sensorResult.SensorName;
						StatisticsChart.Series.Add(serie);
					}
				}
				GetFrequencyType(LastFrequency_);
				StatisticsChart.EndInit();
			}
		}

		private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Combo indices 0, 1 and 2 map to GraphFrequency values 2, 3 and 4 (ByDay, ByWeek,
			// ByMonth). Every "(int)LastGraphFrequency_ - (int)GraphFrequency.ByDay" in this class relies on that. The
			// frequency is stored before the IsInit_ check, so it stays in step even when the
			// redraw is suppressed. A report without sensors (all counts zero) has nothing to
			// redraw.
			LastGraphFrequency_ = (GraphFrequency)(cb_Type.SelectedIndex + (int)GraphFrequency.ByDay);
			if (IsInit_ || SensorsReportInfo_.SensorsResultsInfo.Count == 0)
			{
				return;
			}
			// The combined view redraws from the summed series; index 0 (day) uses the raw daily
			// counts, and week or month regroups them.
			if (LastSensorID_ == -1 && AllResultsInfo_ != null)
			{
				LastResultsInfo_ = AllResultsInfo_;
				if (cb_Type.SelectedIndex > 0)
				{
					LastResultsInfo_ = GetSensorResultsInfoByInterval(AllResultsInfo_, AllResultsInfo_.SensorResult.Counts[0].Timestamp, AllResultsInfo_.SensorResult.Counts[AllResultsInfo_.SensorResult.Counts.Count() - 1].Timestamp);
				}
			}
			else
			{
				// When no kept sensor has LastSensorID_, the first one is used. Example: a
				// single-sensor report whose sensor is a dummy sensor has LastSensorID_ -1 and no
				// combined series, so it lands here and draws that sensor.
				SensorResultsInfo selectedSensor = SensorsReportInfo_.SensorsResultsInfo.FirstOrDefault(s => s.SensorResult.SensorId == LastSensorID_) ?? SensorsReportInfo_.SensorsResultsInfo[0];
				LastResultsInfo_ = selectedSensor;
				if (cb_Type.SelectedIndex > 0)
				{
					LastResultsInfo_ = GetSensorResultsInfoByInterval(selectedSensor, selectedSensor.SensorResult.Counts[0].Timestamp, selectedSensor.SensorResult.Counts[selectedSensor.SensorResult.Counts.Count() - 1].Timestamp);
				}
			}					
			LoadSensorResults(LastResultsInfo_);
		}
		#endregion
	}
}
