/*
 * Builds one-page PDF reports with PDFsharp, saves them to the given path and opens the saved
 * file. Both public methods follow the same steps: create a document with one page, draw text and
 * a bitmap at fixed point positions with embedded Arial fonts, add a footer with the current time,
 * save, close, and start the file. ToPngStream turns a WPF BitmapSource into the image stream that
 * both methods draw. Label text comes from the Resource strings. Any exception inside either
 * method is caught and shown in a message box rather than passed to the caller.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System.Diagnostics;
using WPFUtils.Properties;

namespace WPFUtils
{
    public static class PDFUtils
    {
        /// <summary>
        /// Writes a report with a title, one sensor-name line and the given image at its own size.
        /// On failure, the user sees only the exception message, and the caller gets no signal that
        /// nothing was saved.
        /// </summary>
        public static void SaveView(string fileName, BitmapSource image, string sensorName, string title)
        {
            try
            {
                PdfDocument document = new PdfDocument();
                // All drawing below goes through one XGraphics bound to this single page; nothing
                // adds a second page, so content placed below the page bottom is cut off.
                PdfPage page = document.AddPage();

                //Draw title
                XGraphics gfx = XGraphics.FromPdfPage(page);
                // Unicode encoding lets titles and names outside Latin-1 draw correctly, and
                // embedding puts the font inside the file so the PDF renders the same on machines
                // without Arial.
                XPdfFontOptions options = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Always);
                XFont fontTitle = new XFont("Arial", 16, XFontStyleEx.Bold, options);
                // The rectangle starts 20 points from the top and spans the full page width, so
                // TopCenter centres the title horizontally near the top edge.
                gfx.DrawString(title, fontTitle, XBrushes.Black, new XRect(0, 20, page.Width, page.Height), XStringFormats.TopCenter);

                //Draw sensor name
                XFont fontText = new XFont("Arial", 14, XFontStyleEx.Regular, options);
                // The resource label and the value are joined into one string, so the output looks
                // like "<label>: <sensorName>".
                gfx.DrawString(Resource.RES_SensorName + ": " + sensorName, fontText, XBrushes.Black, new XRect(30, 80, page.Width, page.Height), XStringFormats.TopLeft);

                //Draw image
                XImage xImage = XImage.FromStream(ToPngStream(image));
                // The bitmap's Width and Height values are used directly as the drawn size in
                // points at offset (40, 120); nothing scales the image to the page.
                gfx.DrawImage(xImage, 40, 120, image.Width, image.Height);

                //Footer
                XFont fontFooter = new XFont("Arial", 10, XFontStyleEx.Regular, options);
                // RES_Produced is used as a format string whose {0} receives the current local
                // time. The rectangle ends 10 points above the page bottom, so BottomCenter places
                // the footer centred just above the edge.
                gfx.DrawString(string.Format(Resource.RES_Produced, DateTime.Now.ToString()), fontFooter, XBrushes.Black,
                               new XRect(0, 0, page.Width, page.Height - 10),
                               XStringFormats.BottomCenter);

                //Save and launch
                document.Save(fileName);
                document.Close();
                // Process.Start with the file path hands the saved PDF to the system to open. This
                // runs only after Save and Close succeed.
                Process.Start(fileName);
            }
            catch (Exception ex)
            {
                // Catches every exception from building, saving or opening the file, including a
                // locked or invalid path, and shows only its message.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Writes a chart report: a title, four detail rows, the chart image in a fixed box, and a
        /// block of average, minimum, maximum and total values. The block's figures come either
        /// from the report's per-sensor list or from its precomputed fields, as the branch below
        /// decides.
        /// </summary>
        public static void SaveChartReport(string fileName, StatisticsReportInfo chartReportInfo)
        {

            try
            {
                PdfDocument document = new PdfDocument();
                PdfPage page = document.AddPage();

                //Draw title
                XGraphics gfx = XGraphics.FromPdfPage(page);
                XPdfFontOptions options = new XPdfFontOptions(PdfFontEncoding.Unicode, PdfFontEmbedding.Always);
                XFont fontTitle = new XFont("Arial", 16, XFontStyleEx.Bold, options);
                gfx.DrawString(chartReportInfo.ReportTitle, fontTitle, XBrushes.Black, new XRect(0, 20, page.Width, page.Height), XStringFormats.TopCenter);

                //Draw report details and chart image
                XFont fontText = new XFont("Arial", 14, XFontStyleEx.Regular, options);
                // Detail rows are 20 points apart at y = 80, 100, 120 and 140, all starting at x =
                // 30.
                gfx.DrawString(Resource.RES_From + ": " + chartReportInfo.StartTime.ToString(), fontText, XBrushes.Black, new XRect(30, 80, page.Width, page.Height), XStringFormats.TopLeft);
                gfx.DrawString(Resource.RES_To + ": " + chartReportInfo.EndTime.ToString(), fontText, XBrushes.Black, new XRect(30, 100, page.Width, page.Height), XStringFormats.TopLeft);
                gfx.DrawString(Resource.RES_SensorName + ": " + chartReportInfo.Name, fontText, XBrushes.Black, new XRect(30, 120, page.Width, page.Height), XStringFormats.TopLeft);
                gfx.DrawString(Resource.RES_ObjectType + ": " + chartReportInfo.ObjectType.ToString() + ", " + Resource.RES_Behavior + ": " + chartReportInfo.RuleType.ToString(), fontText, XBrushes.Black, new XRect(30, 140, page.Width, page.Height), XStringFormats.TopLeft);
                XImage xImage = XImage.FromStream(ToPngStream(chartReportInfo.ChartImage));
                // The chart is drawn into a fixed 550 by 250 point box, so any chart image is
                // stretched to that shape whatever its own proportions.
                gfx.DrawImage(xImage, 30, 200, 550, 250);

                // Draw statistics data
                XFont fontDataDescription = new XFont("Arial", 10, XFontStyleEx.Bold, options);
                // Each statistics row puts its label at x = 30 and its value at x = 90, with rows
                // 20 points apart from y = 500 to 560.
                gfx.DrawString(Resource.RES_Average + ": ", fontDataDescription, XBrushes.Black, new XRect(30, 500, page.Width, page.Height), XStringFormats.TopLeft);

                long minimum = 0;
                long maximum = 0;
                double average = 0;
                // A title that contains "sensors" in any letter case selects the per-sensor path.
                // For example, entries with Totals 10, 30 and 20 and a report Total of 60 give an
                // average of 20.0, a minimum of 10 and a maximum of 30.
                if (chartReportInfo.ReportTitle.ToLower().IndexOf("sensors") != -1)
                {
                    average = (double)chartReportInfo.Total / (double)chartReportInfo.SensorsResultsInfo.Count;
                    // An empty list makes this index throw. The catch turns that into a message
                    // box, and no PDF is written.
                    minimum = maximum = chartReportInfo.SensorsResultsInfo[0].Total;
                    for (int i = 1; i < chartReportInfo.SensorsResultsInfo.Count; i++)
                    {
                        if (chartReportInfo.SensorsResultsInfo[i].Total < minimum)
                            minimum = chartReportInfo.SensorsResultsInfo[i].Total;
                        if (chartReportInfo.SensorsResultsInfo[i].Total > maximum)
                            maximum = chartReportInfo.SensorsResultsInfo[i].Total;
                    }
                }
                else
                {
                    // Any other title uses the values already stored on the report, such as those
                    // filled by StatisticsReportInfo.CalculateReportData.
                    average = chartReportInfo.Average;
                    minimum = chartReportInfo.Minimum;
                    maximum = chartReportInfo.Maximum;
                }

                // "F1" prints the average with one decimal place, so 20 becomes "20.0" and 5.333
                // becomes "5.3".
                gfx.DrawString(average.ToString("F1"), fontDataDescription, XBrushes.Black, new XRect(90, 500, page.Width, page.Height), XStringFormats.TopLeft);
                gfx.DrawString(Resource.RES_Minimum + ": ", fontDataDescription, XBrushes.Black, new XRect(30, 520, page.Width, page.Height), XStringFormats.TopLeft);
                gfx.DrawString(minimum.ToString(), fontDataDescription, XBrushes.Black, new XRect(90, 520, page.Width, page.Height), XStringFormats.TopLeft);
                gfx.DrawString(Resource.RES_Maximum + ": ", fontDataDescription, XBrushes.Black, new XRect(30, 540, page.Width, page.Height), XStringFormats.TopLeft);
                gfx.DrawString(maximum.ToString(), fontDataDescription, XBrushes.Black, new XRect(90, 540, page.Width, page.Height), XStringFormats.TopLeft);
                gfx.DrawString(Resource.RES_Total + ": ", fontDataDescription, XBrushes.Black, new XRect(30, 560, page.Width, page.Height), XStringFormats.TopLeft);
                // The total row always shows the report's own Total field, in both branches.
                gfx.DrawString(chartReportInfo.Total.ToString(), fontDataDescription, XBrushes.Black, new XRect(90, 560, page.Width, page.Height), XStringFormats.TopLeft);

                //Footer
                XFont fontFooter = new XFont("Arial", 10, XFontStyleEx.Regular, options);
                gfx.DrawString(string.Format(Resource.RES_Produced, DateTime.Now.ToString()), fontFooter, XBrushes.Black,
                               new XRect(0, 0, page.Width, page.Height - 10),
                               XStringFormats.BottomCenter);

                //Save and launch
                document.Save(fileName);
                document.Close();
                Process.Start(fileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// PDFsharp takes images as encoded streams, so the bitmap is handed over as a PNG.
        /// </summary>
        private static Stream ToPngStream(BitmapSource image)
        {
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            MemoryStream stream = new MemoryStream();
            encoder.Save(stream);
            // The encoder leaves the position at the end of the stream, so it is rewound here;
            // otherwise the reader would see no data.
            stream.Position = 0;
            return stream;
        }
    }
}
