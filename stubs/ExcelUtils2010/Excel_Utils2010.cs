// Stand-in for the Excel export library ExcelUtils2010, which is not in the project: the two
// exports that ChartControl (statistics) and GarsaRen.SearchControl (heat map) call, written
// as .xlsx workbooks through ClosedXML.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using RalleBex.Data;
using WPFUtils;

namespace ExcelUtils2010
{
    public class Excel_Utils2010
    {
        /// <summary>
        /// One sheet: the report header and figures, then one row per time bucket with a count
        /// column per sensor. sensorId -1 exports every sensor of the report, any other id only
        /// that sensor.
        /// </summary>
        public void StatisticsResultsExportToXLS(string fileName, StatisticsReportInfo info, int sensorId)
        {
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.Worksheets.Add("Statistics");
                object[][] header =
                {
                    new object[] { "Report", info.ReportTitle }, new object[] { "Name", info.Name },
                    new object[] { "Object type", info.ObjectType }, new object[] { "Rule type", info.RuleType },
                    new object[] { "Start time", info.StartTime }, new object[] { "End time", info.EndTime },
                    new object[] { "Average", info.Average }, new object[] { "Minimum", info.Minimum },
                    new object[] { "Maximum", info.Maximum }, new object[] { "Total", info.Total },
                };
                sheet.Cell(1, 1).InsertData(header);

                List<SensorResultsInfo> sensors = info.SensorsResultsInfo
                    .Where(s => sensorId == -1 || s.SensorResult.SensorId == sensorId).ToList();
                int row = header.Length + 2;
                sheet.Cell(row, 1).Value = "Time";
                for (int col = 0; col < sensors.Count; col++)
                {
                    sheet.Cell(row, col + 2).Value = sensors[col].SensorName;
                    var counts = sensors[col].SensorResult.Counts;
                    for (int i = 0; counts != null && i < counts.Length; i++)
                    {
                        sheet.Cell(row + i + 1, 1).Value = counts[i].Timestamp.ToLocalTime();
                        sheet.Cell(row + i + 1, col + 2).Value = counts[i].Count;
                    }
                }
                Save(workbook, fileName);
            }
        }

        /// <summary>
        /// A rows x cols grid in the heat map's layout: each cell holds its object count, or its
        /// accumulated seconds when byTotalTime, on the cell's heat colour.
        /// </summary>
        public void HeatMapExport(string fileName, List<HeatMapCellInfo> cells, int rows, int cols, bool byTotalTime, string sensorName)
        {
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.Worksheets.Add("Heat map");
                sheet.Cell(1, 1).Value = sensorName;
                sheet.Cell(1, 2).Value = byTotalTime ? "Total time (s)" : "Object count";
                for (int i = 0; cells != null && i < cells.Count && i < rows * cols; i++)
                {
                    var cell = sheet.Cell(i / cols + 3, i % cols + 1);
                    cell.Value = byTotalTime ? cells[i].AccumulatedTime.TotalSeconds : cells[i].ObjectCount;
                    cell.Style.Fill.BackgroundColor = XLColor.FromArgb(cells[i].CellHeat.R, cells[i].CellHeat.G, cells[i].CellHeat.B);
                }
                Save(workbook, fileName);
            }
        }

        private static void Save(XLWorkbook workbook, string fileName)
        {
            // Written through a stream, so a name ending in .xls (offered for Excel 2003) still
            // gets the workbook.
            using (var stream = File.Create(fileName))
            {
                workbook.SaveAs(stream);
            }
        }
    }
}
