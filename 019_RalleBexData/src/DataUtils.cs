/*
 * Static helpers for a video metadata viewer: they convert images between GDI+ (System.Drawing),
 * WPF bitmap types and byte arrays, copy gateway data objects, prepare bounding boxes for
 * playback, build scaled line and arrow geometry, and handle small color, hex and file-name tasks.
 * Bounding boxes come from ObjectMetaData query results. AddBoundingBoxes fills the first object's
 * track with one box per BOXES_INTERVAL through AddNewBoxes, and SmoothBoundingBoxes then runs
 * PseudoGaussSmooth over box centers and sizes. GetMDBoundingBoxes and GetBoundingBoxesFromResult
 * pick the boxes that match a playback time. NormalizePoint scales geometry recorded at one frame
 * size to the player size through NormalizePathFigure, NormalizeArrowGeometry adds arrowheads from
 * GetEndArrowPoint and GetFilledArrow, and SavePathImage renders the result into a bitmap.
 * Timestamps are read everywhere as Timestamp.Value plus a separate Timestamp.MilliSeconds part
 * added together.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Effects;


using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using Brushes = System.Windows.Media.Brushes;
using Path = System.Windows.Shapes.Path;
using Image = System.Drawing.Image;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

namespace RalleBex.Data
{
    using Gateway = WSManager.ViGateway;

    /// <summary>
    /// A static class with no mutable fields. The only shared value is BOXES_INTERVAL, and results
    /// pass between methods through arguments and return values. Several methods change the objects
    /// they are given.
    /// </summary>
    public static class DataUtils
    {
        /// <summary>
        /// Step and tolerance in milliseconds. AddBoundingBoxes inserts one interpolated box per
        /// 200 ms between recorded boxes, and GetBoundingBoxesFromResult accepts a box whose time
        /// is within 200 ms of the playback time.
        /// </summary>
        public const uint BOXES_INTERVAL = 200;
        /// <summary>
        /// Extension method that encodes the GDI+ image in the requested format into a new byte
        /// array. The memory stream is disposed before returning, so the array is the only copy the
        /// caller holds. Encoding errors reach the caller.
        /// </summary>
        public static byte[] ConvertImageToByteArray(this Image imageToConvert, ImageFormat formatOfImage)
        {
            byte[] Ret;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    imageToConvert.Save(ms, formatOfImage);
                    Ret = ms.ToArray();
                }
            }
            catch (Exception) { throw; }
            return Ret;
        }

        /// <summary>
        /// convert byte array into Image class
        /// </summary>
        /// <param name="myByteArray"></param>
        /// <returns></returns>

        public static Image ConvertByteArrayToImage(byte[] myByteArray)
        {
            // Returns the Bitmap built by ConvertByteArrayToBitmap, typed as Image, so it is the
            // same detached copy described there.
            return ConvertByteArrayToBitmap(myByteArray);
        }
        /// <summary>
        /// convert byte array into bitmap class
        /// </summary>
        /// <param name="myByteArray"></param>
        /// <returns></returns>
        public static Bitmap ConvertByteArrayToBitmap(byte[] myByteArray)
        {
            // The stream wraps the caller's array, so what the decoder reads are the bytes of
            // myByteArray.
            MemoryStream myStream = new MemoryStream(myByteArray, 0, myByteArray.Length);
            try
            {
                myStream.Write(myByteArray, 0, myByteArray.Length);
                // Write leaves the position at the end of the stream. Without rewinding,
                // FromStream would start reading where no data is left.
                myStream.Seek(0, SeekOrigin.Begin);
                // GDI+ needs the source stream to stay open for as long as an image loaded from it
                // is used. The decoded image is therefore copied into a new Bitmap before the
                // temporary image and the stream are disposed, and the returned Bitmap no longer
                // depends on either.
                using (Image streamImage = Image.FromStream(myStream, true))
                {
                    return new Bitmap(streamImage);
                }
            }
            finally
            {
                // Runs whether decoding succeeds or throws, so the stream is released on
                // unreadable image data too.
                myStream?.Dispose();
            }
        }
        /// <summary>
        /// convert from Bitmap class into BitmapFrame Class
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapFrame BitmapToBitmapFrame(Bitmap bitmap, System.Drawing.Imaging.ImageFormat imageFormat)
        {
            // Convert Bitmap to a byte array

            byte[] bitmapByteArray = DataUtils.ConvertImageToByteArray(bitmap, imageFormat);

            // Convert the byte array to a System.Windows.Media.Imaging.BitmapImage

            MemoryStream stream = new MemoryStream(bitmapByteArray);

            // Round trip: the GDI+ bitmap is encoded in imageFormat and the bytes are decoded
            // again by WPF, because the two libraries share no pixel type. A lossy format such as
            // Jpeg changes the pixels on the way.
            System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();

            // OnLoad makes EndInit read and decode the whole stream at once, so the finished image
            // does not go back to the stream later.
            bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;

            bitmapImage.BeginInit();

            bitmapImage.StreamSource = stream;

            // Decoding happens here, so bytes that no WPF decoder can read throw at this call
            // rather than on first use.
            bitmapImage.EndInit();

            // Now a BitmapFrame can be created from the BitmapImage

            return System.Windows.Media.Imaging.BitmapFrame.Create(bitmapImage);
        }
        /// <summary>
        /// convert from byte array into bitmapFrame class
        /// </summary>
        /// <param name="myByteArray"></param>
        /// <returns></returns>
        public static System.Windows.Media.Imaging.BitmapFrame ByteToBitmapFrame(byte[] myByteArray)
        {
            // myByteArray must hold an encoded image, such as PNG, JPEG or BMP data, that a WPF
            // decoder recognizes; raw pixel data is not accepted. The loading sequence is the same
            // as in BitmapToBitmapFrame, without the encoding step.
            MemoryStream stream = new MemoryStream(myByteArray);

            System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();

            bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;

            bitmapImage.BeginInit();

            bitmapImage.StreamSource = stream;

            bitmapImage.EndInit();

            // Now a BitmapFrame can be created from the BitmapImage

            return System.Windows.Media.Imaging.BitmapFrame.Create(bitmapImage);
        }
        /// <summary>
        /// convert from BitmapFrame class into byte array 
        /// </summary>
        /// <param name="bitmapFrame"></param>
        /// <returns></returns>
        public static byte[] BitmapFrameToByteArray(this BitmapSource bitmapFrame)
        {
            // A null source returns null rather than an empty array.
            if (bitmapFrame != null)
            {
                // The output is always JPEG, whatever the source format was, so the bytes are
                // lossy and an alpha channel is not kept.
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();

                // Encoder frames must be BitmapFrame instances, so other BitmapSource types are
                // wrapped with BitmapFrame.Create first.
                if (bitmapFrame is BitmapFrame)
                {
                    encoder.Frames.Add((BitmapFrame)bitmapFrame);
                }
                else
                {
                    encoder.Frames.Add(BitmapFrame.Create(bitmapFrame));
                }

                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    return stream.ToArray();
                }
            }
            else
            {
                return null;
            }
        }


        public static BitmapImage ByteToBitmapImage(byte[] bmp)
        {
            // Decodes encoded image bytes into a BitmapImage with the same OnLoad sequence as
            // ByteToBitmapFrame; null input returns null.
            if (bmp != null)
            {
                MemoryStream ms = new MemoryStream(bmp);
                BitmapImage image = new BitmapImage();
                image.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                image.BeginInit();
                image.StreamSource = ms;
                image.EndInit();
                bmp = null;
                return image;
            }
            return null;
        }

        /// <summary>
        /// convert from BitmapSource into Bitmap class
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static Bitmap ConvertBitmap(BitmapSource src)
        {
            // Null in gives null out.
            if (src == null)
                return null;
            try
            {
                MemoryStream ms = new MemoryStream();
                // BMP serves as the intermediate format because it is lossless, so the GDI+ Bitmap
                // gets the same pixels as the WPF source.
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(src));
                enc.Save(ms);
                // The Bitmap is built over ms, and the stream is not disposed here, because a GDI+
                // bitmap created from a stream reads from it during its lifetime.
                return new System.Drawing.Bitmap(ms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// create the filled arrow figure at the end point
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="arrowLength"></param>
        /// <returns></returns>
        public static PathFigure GetFilledArrow(Point startPoint, Point endPoint, double arrowLength)
        {
            // Builds a closed, filled triangle whose tip is endPoint and whose base lies
            // arrowLength back along the line from startPoint to endPoint, with a half-width of
            // arrowLength / 3.
            var figure = new PathFigure();

            figure.IsClosed = true;
            figure.IsFilled = true;

            // theta is the direction of travel from startPoint to endPoint; Atan2 keeps the
            // correct quadrant for all four directions.
            double theta = Math.Atan2(endPoint.Y - startPoint.Y, endPoint.X - startPoint.X);
            // find sin and cos

            double cos = Math.Cos(theta);
            double sin = Math.Sin(theta);

            // firstPoint is endPoint plus the vector (-arrowLength, arrowLength / 3) rotated by
            // theta. Example: start (0, 0), end (10, 0) and arrowLength 6 give theta 0 and
            // firstPoint (4, 2).
            double x = endPoint.X + (float)(-arrowLength * cos - (arrowLength / 3) * sin);
            double y = endPoint.Y + (float)(-arrowLength * sin + (arrowLength / 3) * cos);
            var firstPoint = new Point(x, y);

            // secondPoint mirrors it: endPoint plus (-arrowLength, -arrowLength / 3) rotated by
            // theta. The same example gives (4, -2).
            double x1 = endPoint.X + (float)(-arrowLength * cos + (arrowLength / 3) * sin);
            double y1 = endPoint.Y - (float)((arrowLength / 3) * cos + arrowLength * sin);
            var secondPoint = new Point(x1, y1);

            // add the points to the point collection
            figure.StartPoint = endPoint;

            // add the points to the line segment points
            var line = new LineSegment();
            line.Point = firstPoint;
            // Only two segments are added because the figure is closed, and closing draws the edge
            // from secondPoint back to the tip.
            figure.Segments.Add(line);
            var line1 = new LineSegment();
            line1.Point = secondPoint;
            figure.Segments.Add(line1);

            return figure;
        }

        /// <summary>
        /// create the boundingboxes list that related for the playback
        /// </summary>
        /// <param name="Metadata"></param>
        /// <param name="PlayBackTime"></param>
        /// <returns></returns>
        public static List<Gateway.Box> GetMDBoundingBoxes(ObjectMetaData Metadata, DateTime PlayBackTime)
        {
            // Missing or empty metadata returns null, not an empty list, so callers must check for
            // null.
            if (Metadata == null)
                return null;
            if (Metadata.QueryResultObjects == null)
                return null;
            if (Metadata.QueryResultObjects.Count == 0)
                return null;

            // The list is created only once some object's time range covers PlayBackTime, so null
            // means no object is present at that time.
            List<Gateway.Box> ResultBoundingBoxes = null;
            foreach (var queryObject in Metadata.QueryResultObjects)
            {
                if (queryObject.ObjectInstances != null && queryObject.ObjectInstances.Count() > 0)
                {
                    // An instance's full time is Timestamp.Value plus Timestamp.MilliSeconds. For
                    // example, Value 12:00:05 with MilliSeconds 250 gives 12:00:05.250. The first
                    // and last instances are taken as the object's start and end, so
                    // ObjectInstances is expected in time order.
                    uint fistBoundingBoxTimeInMS = queryObject.ObjectInstances.First().Timestamp.MilliSeconds;
                    DateTime StartDateTime = queryObject.ObjectInstances.First().Timestamp.Value.AddMilliseconds(fistBoundingBoxTimeInMS);
                    uint lastBoudningBoxTimeInMS = queryObject.ObjectInstances.Last().Timestamp.MilliSeconds;
                    DateTime EndDateTime = queryObject.ObjectInstances.Last().Timestamp.Value.AddMilliseconds(lastBoudningBoxTimeInMS);
                    // Both ends are excluded. A playback time that equals the first or the last
                    // instance's time counts as outside the object's life and yields no box.
                    if ((PlayBackTime <= StartDateTime) || (PlayBackTime >= EndDateTime))
                        continue;
                    if (ResultBoundingBoxes == null)
                        ResultBoundingBoxes = new List<Gateway.Box>();

                    // Linear search for the instance nearest in time. When two distances are
                    // equal, the earlier instance in the array is kept because the comparison is
                    // strict.
                    Gateway.QueryResultObjectInstance closestBoudningbox = queryObject.ObjectInstances.First();

                    foreach (var boundingbox in queryObject.ObjectInstances)
                    {
                        var vTimeDifference1 = Math.Abs(closestBoudningbox.Timestamp.Value.AddMilliseconds(closestBoudningbox.Timestamp.MilliSeconds).Ticks - PlayBackTime.Ticks);
                        var vTimeDifference = Math.Abs(boundingbox.Timestamp.Value.AddMilliseconds(boundingbox.Timestamp.MilliSeconds).Ticks - PlayBackTime.Ticks);
                        if (vTimeDifference < vTimeDifference1)
                            closestBoudningbox = boundingbox;
                    }
                    // Ticks are 100 ns, so 10000000 ticks is one second, and an object whose
                    // nearest box is more than a second away adds nothing. The list may already
                    // exist at this point, so the method can return an empty list instead of null.
                    if (Math.Abs(closestBoudningbox.Timestamp.Value.AddMilliseconds(closestBoudningbox.Timestamp.MilliSeconds).Ticks - PlayBackTime.Ticks) > 10000000)
                        continue;

                    ResultBoundingBoxes.Add(closestBoudningbox.BoundingBox);
                }
            }
            return ResultBoundingBoxes;

        }

        /// <summary>
        /// create the boundingboxes list for displayng the result results
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="PlayBackTime"></param>
        /// <returns></returns>
        public static List<Gateway.Box> GetBoundingBoxesFromResult(Gateway.QueryResultObject obj, DateTime PlayBackTime)
        {
            // Handles a single query object. It returns null when the object has no instances or
            // when PlayBackTime lies outside its exclusive first-to-last range; otherwise it
            // returns a list holding at most one box.
            List<Gateway.Box> ResultBoundingBoxes = null;
            if (obj == null || obj.ObjectInstances == null || obj.ObjectInstances.Count() == 0)
                return ResultBoundingBoxes;

            uint fistBoundingBoxTimeInMS = obj.ObjectInstances.First().Timestamp.MilliSeconds;
            DateTime StartDateTime = obj.ObjectInstances.First().Timestamp.Value.AddMilliseconds(fistBoundingBoxTimeInMS);
            uint lastBoudningBoxTimeInMS = obj.ObjectInstances.Last().Timestamp.MilliSeconds;
            DateTime EndDateTime = obj.ObjectInstances.Last().Timestamp.Value.AddMilliseconds(lastBoudningBoxTimeInMS);
            if ((PlayBackTime <= StartDateTime) || (PlayBackTime >= EndDateTime))
                return ResultBoundingBoxes;

            if (ResultBoundingBoxes == null)
                ResultBoundingBoxes = new List<Gateway.Box>();

            // Takes the first instance, in array order, that lies within BOXES_INTERVAL, not the
            // nearest one. Example: playback at .300 with instances at .000, .200 and .400 skips
            // .000 (300 ms away) and returns the box at .200 (100 ms away) without looking at
            // .400.
            foreach (var boundingbox in obj.ObjectInstances)
            {
                // Both times become TimeSpans of absolute ticks so their difference can be
                // measured in milliseconds, with the instance's separate MilliSeconds part
                // included.
                DateTime date = new DateTime(boundingbox.Timestamp.Value.Ticks);
                var time = TimeSpan.FromTicks(date.AddMilliseconds(boundingbox.Timestamp.MilliSeconds).Ticks);
                var time2 = TimeSpan.FromTicks(PlayBackTime.Ticks);
                var vTimeDifference = Math.Abs(time.TotalMilliseconds - time2.TotalMilliseconds);
                if (vTimeDifference > BOXES_INTERVAL)
                    continue;
                ResultBoundingBoxes.Add(boundingbox.BoundingBox);
                // Stops after the first match, so the list never holds more than one box.
                break;

            }
            return ResultBoundingBoxes;

        }
        /// <summary>
        ///  add more bounding boxes for  loaded smart-search saved file ,the boxes are add as per BOXES_INTERVAL  (200 millisecond)
        /// </summary>
        /// <param name="Metadata"></param>
        public static void AddBoundingBoxes(ObjectMetaData Metadata)
        {

            // Nothing happens unless the first query object has instances. Only that first object
            // is turned into the VirtualPTZBoxes track; later query objects are not used here.
            if (Metadata == null)
                return;
            if (Metadata.QueryResultObjects == null)
                return;
            if (Metadata.QueryResultObjects.Count == 0)
                return;
            if (Metadata.QueryResultObjects.First().ObjectInstances == null || Metadata.QueryResultObjects.First().ObjectInstances.Count() == 0)
                return;

            try
            {
                //add more boundingboxes in each 200ms
                Gateway.QueryResultObject objResualt = CopyQueryResultObject(Metadata.QueryResultObjects.First());
                // The new object takes the identity and time fields of the first object through
                // CopyQueryResultObject but gets its own instance array built here, so the
                // source's ObjectInstances array is not replaced.
                List<Gateway.QueryResultObjectInstance> ListObjectInstances = new List<Gateway.QueryResultObjectInstance>();

                //add the first boundingbox 
                ListObjectInstances.Add(Metadata.QueryResultObjects.First().ObjectInstances[0]);

                //add other boundingboxes
                for (int i = 1; i < Metadata.QueryResultObjects.First().ObjectInstances.Count(); i++)
                {
                    // Each call appends the earlier instance of a consecutive pair, then
                    // interpolated copies that fill the gap to the later instance at
                    // BOXES_INTERVAL steps.
                    if (i > 0)
                        AddNewBoxes(Metadata.QueryResultObjects.First().ObjectInstances[i - 1], Metadata.QueryResultObjects.First().ObjectInstances[i], ListObjectInstances, DataUtils.BOXES_INTERVAL);
                }

                // TotalObjectInstances is kept equal to the length of the new array.
                objResualt.ObjectInstances = ListObjectInstances.ToArray();
                objResualt.TotalObjectInstances = (uint)ListObjectInstances.Count();
                // The filled track is stored in VirtualPTZBoxes and then smoothed in place, so
                // callers reading VirtualPTZBoxes afterwards see smoothed boxes.
                Metadata.VirtualPTZBoxes = objResualt;
                DataUtils.SmoothBoundingBoxes(Metadata);
            }
            catch (Exception ex)
            {
                // Any exception is caught and only its message is read, so the caller gets no
                // error. If the failure happens before VirtualPTZBoxes is assigned, the old value
                // stays; if smoothing throws, the unsmoothed track stays.
                var s = ex.Message;
            }
        }

        /// <summary>
        /// Smooths the VirtualPTZBoxes track by filtering box centers, widths and heights as
        /// separate series, then rebuilding the edges from them. It returns false only when there
        /// is no track to smooth.
        /// </summary>
        public static bool SmoothBoundingBoxes(ObjectMetaData metadata)
        {
            int SMOOTH_TIME_INTERVAL = 20;
            if (metadata.VirtualPTZBoxes == null || metadata.VirtualPTZBoxes.ObjectInstances == null)
                return false;
            // At most 10 passes. Tracks longer than 20 boxes use SMOOTH_TIME_INTERVAL / 2, and
            // shorter ones use count / 2, so 7 boxes give 3 passes. Both values meet the 2 *
            // radius <= count check in PseudoGaussSmooth, so smoothing is not skipped here.
            int smoothRadius = metadata.VirtualPTZBoxes.ObjectInstances.Count() > SMOOTH_TIME_INTERVAL ? SMOOTH_TIME_INTERVAL / 2 : metadata.VirtualPTZBoxes.ObjectInstances.Count() / 2;
            List<Gateway.QueryResultObjectInstance> listOfInstances = new List<Gateway.QueryResultObjectInstance>(metadata.VirtualPTZBoxes.ObjectInstances);
            List<double> xx = new List<double>(listOfInstances.Count);
            // Filtering centers and sizes keeps each smoothed width and height a weighted average
            // of the recorded ones, so they stay non-negative when the recorded sizes are.
            xx = listOfInstances.Select(x => (double)(x.BoundingBox.Left + ((x.BoundingBox.Right - x.BoundingBox.Left) / 2))).ToList();
            PseudoGaussSmooth(xx, smoothRadius);

            List<double> yy = new List<double>(listOfInstances.Count);
            yy = listOfInstances.Select(y => (double)(y.BoundingBox.Top + ((y.BoundingBox.Bottom - y.BoundingBox.Top) / 2))).ToList();
            PseudoGaussSmooth(yy, smoothRadius);

            List<double> width = new List<double>(listOfInstances.Count);
            width = listOfInstances.Select(w => (double)(w.BoundingBox.Right - w.BoundingBox.Left)).ToList();
            PseudoGaussSmooth(width, smoothRadius);

            List<double> height = new List<double>(listOfInstances.Count);
            height = listOfInstances.Select(h => (double)(h.BoundingBox.Bottom - h.BoundingBox.Top)).ToList();
            PseudoGaussSmooth(height, smoothRadius);


            // Edges are rebuilt as the center minus and plus half the smoothed size. The four
            // lists share the order of ObjectInstances, so index i refers to the same box in each.
            for (int i = 0; i < listOfInstances.Count; i++)
            {
                metadata.VirtualPTZBoxes.ObjectInstances[i].BoundingBox.Left = (float)(xx.ElementAt(i) - (width.ElementAt(i) / 2d));
                metadata.VirtualPTZBoxes.ObjectInstances[i].BoundingBox.Right = (float)(xx.ElementAt(i) + (width.ElementAt(i) / 2d));
                metadata.VirtualPTZBoxes.ObjectInstances[i].BoundingBox.Top = (float)(yy.ElementAt(i) - (height.ElementAt(i) / 2d));
                metadata.VirtualPTZBoxes.ObjectInstances[i].BoundingBox.Bottom = (float)(yy.ElementAt(i) + (height.ElementAt(i) / 2d));
            }
            return true;
        }


        /// <summary>
        /// Appends objTrialStart to listObjectInstances, followed by floor(gap / interval)
        /// interpolated instances between objTrialStart and objTrialEnd. objTrialEnd itself is not
        /// appended here; for a following pair it is appended as that pair's start.
        /// </summary>
        public static void AddNewBoxes(Gateway.QueryResultObjectInstance objTrialStart, Gateway.QueryResultObjectInstance objTrialEnd, List<Gateway.QueryResultObjectInstance> listObjectInstances, uint interval)
        {
            listObjectInstances.Add(objTrialStart);
            DateTime startDate = new DateTime(objTrialStart.Timestamp.Value.AddMilliseconds(objTrialStart.Timestamp.MilliSeconds).Ticks);
            DateTime endDate = new DateTime(objTrialEnd.Timestamp.Value.AddMilliseconds(objTrialEnd.Timestamp.MilliSeconds).Ticks);
            // A zero or negative gap, from equal or out-of-order timestamps, adds nothing beyond
            // objTrialStart.
            TimeSpan tsDuration = endDate - startDate;

            if (tsDuration.TotalMilliseconds > 0)
            {
                // Integer truncation. A 650 ms gap with interval 200 gives 3 inserted boxes at
                // +200, +400 and +600 ms, moved 1/3, 2/3 and 3/3 of the way to objTrialEnd's box,
                // so the last one carries the end box at a time before objTrialEnd.
                int nInsertBoxes = (int)(tsDuration.TotalMilliseconds / interval);
                if (nInsertBoxes > 0)
                {
                    for (int i = 0; i < nInsertBoxes; i++)
                    {
                        // The copy has the start box's edges and an empty Timestamp, which the
                        // next lines fill.
                        Gateway.QueryResultObjectInstance newObjInstance = CopyQueryResultObjectInstance(objTrialStart);
                        // The new time is split into whole seconds in Value and the millisecond
                        // part in MilliSeconds, the same layout that the rest of this code adds
                        // back together.
                        newObjInstance.Timestamp.Value = new DateTime(startDate.AddMilliseconds((i + 1) * interval).Ticks);
                        newObjInstance.Timestamp.MilliSeconds = (uint)newObjInstance.Timestamp.Value.Millisecond;
                        newObjInstance.Timestamp.Value = newObjInstance.Timestamp.Value.AddMilliseconds(-newObjInstance.Timestamp.Value.Millisecond);
                        // Each edge moves by (i + 1) / nInsertBoxes of its total change; the
                        // inequality test only skips adding zero.
                        if (objTrialEnd.BoundingBox.Left != objTrialStart.BoundingBox.Left)
                            newObjInstance.BoundingBox.Left += (((i + 1) * (objTrialEnd.BoundingBox.Left - objTrialStart.BoundingBox.Left)) / nInsertBoxes);
                        if (objTrialEnd.BoundingBox.Top != objTrialStart.BoundingBox.Top)
                            newObjInstance.BoundingBox.Top += (((i + 1) * (objTrialEnd.BoundingBox.Top - objTrialStart.BoundingBox.Top)) / nInsertBoxes);
                        if (objTrialEnd.BoundingBox.Right != objTrialStart.BoundingBox.Right)
                            newObjInstance.BoundingBox.Right += (((i + 1) * (objTrialEnd.BoundingBox.Right - objTrialStart.BoundingBox.Right)) / nInsertBoxes);
                        if (objTrialEnd.BoundingBox.Bottom != objTrialStart.BoundingBox.Bottom)
                            newObjInstance.BoundingBox.Bottom += (((i + 1) * (objTrialEnd.BoundingBox.Bottom - objTrialStart.BoundingBox.Bottom)) / nInsertBoxes);
                        listObjectInstances.Add(newObjInstance);
                    }
                }
            }
        }
        /// <summary>
        /// copy queryResultObjectInstance class object
        /// </summary>
        /// <param name="baseResObject"></param>
        /// <returns></returns>
        public static Gateway.QueryResultObjectInstance CopyQueryResultObjectInstance(Gateway.QueryResultObjectInstance baseResObject)
        {
            // Copies only the box edges, into a new Box. The Timestamp is a new empty Time, so the
            // caller must set the time, as AddNewBoxes does.
            Gateway.QueryResultObjectInstance resObject = new Gateway.QueryResultObjectInstance();
            resObject.Timestamp = new Gateway.Time();
            resObject.BoundingBox = new Gateway.Box();
            resObject.BoundingBox.Left = baseResObject.BoundingBox.Left;
            resObject.BoundingBox.Top = baseResObject.BoundingBox.Top;
            resObject.BoundingBox.Right = baseResObject.BoundingBox.Right;
            resObject.BoundingBox.Bottom = baseResObject.BoundingBox.Bottom;
            return resObject;
        }
        /// <summary>
        /// copy  QueryResultObjectInstanceDebug class object
        /// </summary>
        /// <param name="baseResObject"></param>
        /// <returns></returns>
        public static Gateway.QueryResultObjectInstanceDebug CopyQueryResultObjectInstanceDebug(Gateway.QueryResultObjectInstanceDebug baseResObject)
        {
            // Member-wise copy of five members into a new debug object; each value is assigned as
            // it is, with no further copying.
            return new Gateway.QueryResultObjectInstanceDebug() { ObjectClasses = baseResObject.ObjectClasses, Size = baseResObject.Size, Speed = baseResObject.Speed, Direction = baseResObject.Direction, Height = baseResObject.Height };

        }
        /// <summary>
        /// copy queryResultObject class object
        /// </summary>
        /// <param name="baseResObject"></param>
        /// <returns></returns>
        public static Gateway.QueryResultObject CopyQueryResultObject(Gateway.QueryResultObject baseResObject)
        {
            // A null source gives an empty object rather than null. ObjectInstances and
            // TotalObjectInstances are not copied, and AddBoundingBoxes fills them itself.
            Gateway.QueryResultObject resObject = new Gateway.QueryResultObject();
            if (baseResObject != null)
            {
                resObject.ObjectBirthTime = baseResObject.ObjectBirthTime;
                resObject.DebugObjectCharacteristics = baseResObject.DebugObjectCharacteristics;
                resObject.ObjectDeathTime = baseResObject.ObjectDeathTime;
                resObject.ObjectId = baseResObject.ObjectId;
                resObject.ObjectInstanceOnEvent = baseResObject.ObjectInstanceOnEvent;

            }
            return resObject;
        }
        /// <summary>
        /// copy VideoSensor class object
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public static VideoSensor CopySensor(VideoSensor sensor)
        {
            // Most members are assigned as they are, so reference-typed ones such as CrossLines
            // are shared with the original sensor. Polygon, MapPolygon and OfflineSearchStartTime
            // are rebuilt, and ReferencePoints gets a new list.
            VideoSensor newVideoSensor = new VideoSensor();
            newVideoSensor.AgentDevice = sensor.AgentDevice;
            newVideoSensor.AgentId = sensor.AgentId;
            newVideoSensor.AMPPort = sensor.AMPPort;
            newVideoSensor.Camera_Type = sensor.Camera_Type;
            newVideoSensor.CrossLines = sensor.CrossLines;
            newVideoSensor.DetectionAreas = sensor.DetectionAreas;
            newVideoSensor.HasCalibration = sensor.HasCalibration;
            newVideoSensor.HasLicense = sensor.HasLicense;
            newVideoSensor.HasMetadata = sensor.HasMetadata;
            newVideoSensor.HasRefImage = sensor.HasRefImage;
            newVideoSensor.Id = sensor.Id;
            newVideoSensor.IsChecked = sensor.IsChecked;
            newVideoSensor.IsDummySensor = sensor.IsDummySensor;
            newVideoSensor.IsExpanded = sensor.IsExpanded;
            newVideoSensor.IsMapped = sensor.IsMapped;
            newVideoSensor.IsSelected = sensor.IsSelected;
            newVideoSensor.LinesCrossingAny = sensor.LinesCrossingAny;
            newVideoSensor.Name = sensor.Name;
            newVideoSensor.OfflineSearchStartTime = new DateTime(sensor.OfflineSearchStartTime.Ticks);
            newVideoSensor.Polygon = CopyPolygon(sensor.Polygon);
            newVideoSensor.ReferenceImage = sensor.ReferenceImage;
            newVideoSensor.RefImageSize = sensor.RefImageSize;
            newVideoSensor.Site = sensor.Site;
            newVideoSensor.SiteId = sensor.SiteId;
            newVideoSensor.SourceStreamInfo = sensor.SourceStreamInfo;
            newVideoSensor.GarsaRenEnabled = sensor.GarsaRenEnabled;
            newVideoSensor.BIEnabled = sensor.BIEnabled;
            newVideoSensor.HasBILicense = sensor.HasBILicense;
            newVideoSensor.MapPolygon = DataUtils.CopyPoints(sensor.MapPolygon);
            // ReferencePoints gets a new list with the same elements only when the source has
            // some; otherwise the copy keeps the default value of a new VideoSensor.
            if ((sensor.ReferencePoints != null) && (sensor.ReferencePoints.Count > 0))
                newVideoSensor.ReferencePoints = new List<ReferencePointsPair>(sensor.ReferencePoints.ToArray());
            return newVideoSensor;
        }

        /// <summary>
        /// copy Point[] class object
        /// </summary>
        /// <param name="basePoints"></param>
        /// <returns></returns>
        public static System.Windows.Point[] CopyPoints(System.Windows.Point[] basePoints)
        {
            // Null and empty arrays both return null, not an empty array.
            if ((basePoints != null) && (basePoints.Count() > 0))
            {

                System.Windows.Point[] resPoints = new System.Windows.Point[basePoints.Count()];
                for (int i = 0; i < basePoints.Count(); i++)
                {
                    System.Windows.Point tmpPoint = basePoints[i];
                    var p = new System.Windows.Point();
                    p.X = tmpPoint.X;
                    p.Y = tmpPoint.Y;
                    resPoints[i] = p;
                }

                return resPoints;
            }
            return null;
        }


        /// <summary>
        /// copy Vigateway.Point[] class object
        /// </summary>
        /// <param name="basePoints"></param>
        /// <returns></returns>
        public static Gateway.Point[] CopyPoints(Gateway.Point[] basePoints)
        {
            // Same rules as the System.Windows overload: null or empty input gives null; otherwise
            // the result is a new array with a new Gateway.Point per element holding the same X
            // and Y.
            if ((basePoints != null) && (basePoints.Count() > 0))
            {
                Gateway.Point[] resPoints = new Gateway.Point[basePoints.Count()];
                for (int i = 0; i < basePoints.Count(); i++)
                {
                    Gateway.Point tmpPoint = basePoints[i];
                    var point = new Gateway.Point();
                    point.X = tmpPoint.X;
                    point.Y = tmpPoint.Y;
                    resPoints[i] = point;

                }
                return resPoints;
            }
            return null;
        }

        /// <summary>
        /// copy Polygon class object
        /// </summary>
        /// <param name="basePolygon"></param>
        /// <returns></returns>
        public static Gateway.Polygon CopyPolygon(Gateway.Polygon basePolygon)
        {
            // Always returns a new Polygon. Points stays unset when the source or its points are
            // null, and is null when the points are empty, because CopyPoints returns null for
            // empty arrays.
            Gateway.Polygon resPolygon = new Gateway.Polygon();
            if ((basePolygon != null) && (basePolygon.Points != null))
            {
                resPolygon.Points = DataUtils.CopyPoints(basePolygon.Points);
            }
            return resPolygon;
        }

        /// <summary>
        /// copy QueryResultObjectInstanceOnEvent class object(QueryResultObject.ObjectInstanceOnEvent)
        /// </summary>
        /// <param name="baseObject"></param>
        /// <returns></returns>
        public static Gateway.QueryResultObjectInstance CopyObjectInstanceOnEvent(Gateway.QueryResultObjectInstance baseObject)
        {
            // Unlike CopyQueryResultObjectInstance, this copies the timestamp as well, keeping
            // Value and MilliSeconds as separate fields.
            Gateway.QueryResultObjectInstance resObject = new Gateway.QueryResultObjectInstance();
            resObject.BoundingBox = CopyBox(baseObject.BoundingBox);
            resObject.Timestamp = new Gateway.Time();
            resObject.Timestamp.MilliSeconds = baseObject.Timestamp.MilliSeconds;
            resObject.Timestamp.Value = new DateTime(baseObject.Timestamp.Value.Ticks);

            return resObject;
        }
        /// <summary>
        /// copy Box class  object 
        /// </summary>
        /// <param name="basebox"></param>
        /// <returns></returns>
        public static Gateway.Box CopyBox(Gateway.Box basebox)
        {
            // New Box with the same four edges.
            return new Gateway.Box() { Top = basebox.Top, Left = basebox.Left, Bottom = basebox.Bottom, Right = basebox.Right };

        }
        /// <summary>
        /// copy MetadataObjectCharacteristics class object
        /// </summary>
        /// <param name="moc"></param>
        /// <returns></returns>
        public static Gateway.MetadataObjectCharacteristics CopyMetadataObjectCharacteristics(Gateway.MetadataObjectCharacteristics moc)
        {
            // Member-wise copy in which each property is assigned as it is.
            return new Gateway.MetadataObjectCharacteristics()
            {
                Classification = moc.Classification,
                ClassificationSize = moc.ClassificationSize,
                Colors = moc.Colors,
                ColorsMatch = moc.ColorsMatch,
                LandscapeHeight = moc.LandscapeHeight,
                LandscapeSize = moc.LandscapeSize,
                PortraitHeight = moc.PortraitHeight,
                PortraitSize = moc.PortraitSize,
                Speed = moc.Speed

            };
        }


        /// <summary>
        /// draw polygons for online recording and loaded file for querycrossinglines
        /// </summary>
        /// <param name="sensor">sensor object</param>
        /// <param name="imageSize">new size for the player</param>
        /// <returns></returns>
        public static ObservableCollection<DetectionArea> DrawSavedDetectionAreas(VideoSensor sensor, Size imageSize)
        {
            // Always returns a collection. It is empty when the sensor is null or has neither a
            // polygon nor cross lines.
            ObservableCollection<DetectionArea> polygons = new ObservableCollection<DetectionArea>();
            if (sensor == null)
                return polygons;
            DetectionDrawings DD = null;

            // A polygon takes precedence: when one is present, a single area with an empty name is
            // returned and cross lines are not drawn.
            if (sensor.Polygon != null)
            {
                DD = new DetectionDrawings(sensor, true);
                DD.NormalizePathGeometry(sensor.Polygon, imageSize);
                polygons.Add(new DetectionArea(string.Empty, DD.AreaGeometry, DD.ArrowsGeometry, DD.ArrowEnum));
                return polygons;
            }

            if (sensor.CrossLines == null)
                return polygons;

            DD = new DetectionDrawings(sensor, false);

            // Players narrower than 200 units get smaller arrows (height 8, length 6) on the
            // drawing object shared by all lines.
            if (imageSize.Width < 200)
            {
                DD.ArrowHeight = 8;
                DD.ArrowLength = 6;
            }
            for (int i = 0; i < sensor.CrossLines.Count(); i++)
            {
                try
                {
                    // DD is reused for every line, so each area takes clones of the current
                    // geometries before the next line is processed.
                    DetectionArea polygon = new DetectionArea();
                    Gateway.QuerySensorLineCross Line = sensor.CrossLines[i];
                    polygon.ArrowEnum = Line.LineCrossDir;
                    DD.ArrowEnum = Line.LineCrossDir;
                    DD.NormalizePathGeometry(Line.Line, imageSize);
                    // Line ids are 1-based positions in CrossLines. A line that throws is skipped
                    // without renumbering, so if the second of three lines fails, the ids are 1
                    // and 3.
                    polygon.LineId = (i + 1).ToString();

                    polygon.LineGeometry = DD.AreaGeometry.Clone();
                    polygon.ArrowGeometry = DD.ArrowsGeometry.Clone();
                    polygons.Add(polygon);
                }
                catch
                {
                }

            }
            return polygons;

        }
        /// <summary>
        /// retrieve the file name in path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string RetrieveFileNameFromPath(string path)
        {
            // Null and empty paths return null.
            if (path == null)
                return null;
            if (path == string.Empty)
                return null;
            // Splits only on backslashes. C:\dir\clip.dat gives clip.dat, a path ending in a
            // backslash gives an empty string, and forward slashes are not treated as separators.
            string[] paths = path.Split('\\');
            if (paths.Length == 0)
                return null;
            return paths[paths.Length - 1];

        }
        /// <summary>
        /// check if the file name contain any character that cannot be used
        /// " / \ * : ? < > |
        /// </summary>
        /// <param name="FileName">file name without extensions</param>
        /// <returns></returns>
        public static bool CheckAvailableFileName(string FileName)
        {
            // FileName must not be null, because IndexOfAny is called on it directly. The set
            // here, together with the double quote, backslash and slash tested below, makes up the
            // forbidden characters, and any one of them makes the name unavailable.
            string InvalidNames = "|:*?<>";
            if (FileName.IndexOfAny(InvalidNames.ToCharArray()) != -1)
            {
                return false;
            }
            if (FileName.IndexOf('"') != -1)
            {
                return false;
            }
            if (FileName.IndexOf('\\') != -1)
            {
                return false;
            }
            if (FileName.IndexOf('/') != -1)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// convert byte to hex string
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string ByteToHex(byte number)
        {
            // Uppercase hex padded to two digits: 10 gives 0A and 255 gives FF.
            string tmp = number.ToString("X");
            if (tmp.Length == 1)
                return "0" + tmp;
            return tmp;
        }


        /*----------------------------------------------*/
        //pseudo gaussian fuction for smoothing boundingboxes
        /*----------------------------------------------*/
        /* A pseudo Gaussian function, used for the weighting moving average for
         * smoothing the movement blob.
         * smoothRadius is the number of smoothing passes.
         * */
        public static bool PseudoGaussSmooth(List<double> values, int smoothRadius)
        {
            int i;
            // valuesLength is the last index, not the count.
            int valuesLength = values.Count() - 1;

            // Values are left untouched when 2 * smoothRadius exceeds the count, for example 3
            // values with smoothRadius 2.
            if (2 * smoothRadius > valuesLength + 1)
                return false;

            while (smoothRadius > 0)
            {
                // Forward pass: each entry except the last becomes v[i] + v[i+1].
                for (i = 0; i < valuesLength; ++i)
                    values[i] += values[i + 1];
                // The backward pass runs from the top down so that values[i - 1] still holds its
                // forward-pass sum. Inner entries end as v[i-1] + 2v[i] + v[i+1], the first as
                // v[0] + v[1] and the last as v[n-1] + 2v[n].
                for (i = valuesLength; i > 0; --i)
                    values[i] += values[i - 1];

                // Dividing by the weight totals 4, 2 and 3 turns the sums into weighted averages,
                // so a constant list stays constant. Example: [0, 0, 4, 0, 0] becomes [0, 1, 2, 1,
                // 0] after one pass.
                for (i = 1; i < valuesLength; ++i)
                    values[i] /= 4.00f;

                values[0] /= 2.00f;
                values[valuesLength] /= 3.00f;

                // Each further pass applies the same [1, 2, 1] filter again, which widens the
                // weighting toward a Gaussian shape.
                --smoothRadius;
            }
            return false;
        }
        /// <summary>
        /// convert from RGB value into HSV values
        /// </summary>
        /// <param name="rgb"></param>
        /// <param name="hue"></param>
        /// <param name="saturation"></param>
        /// <param name="value"></param>
        public static void ColorToHSV(Gateway.RgbColor rgb, out double hue, out double saturation, out double value)
        {
            // Goes through System.Drawing.Color to use its GetHue, which returns degrees from 0 up
            // to 360 and 0 for grays.
            System.Drawing.Color systemColor = System.Drawing.Color.FromArgb(rgb.R, rgb.G, rgb.B);

            int max = Math.Max(systemColor.R, Math.Max(systemColor.G, systemColor.B));
            // Saturation and value follow the HSV model from the largest and smallest channel.
            // Example: RGB (255, 128, 0) gives saturation 1, value 1 and a hue of about 30. Black
            // has max 0 and gets saturation 0 instead of a division by zero.
            int min = Math.Min(systemColor.R, Math.Min(systemColor.G, systemColor.B));
            // Hue
            hue = systemColor.GetHue();
            // Saturation
            saturation = (max == 0) ? 0 : 1d - (1d * min / max);
            // Value
            value = max / 255d;
        }
        /// <summary>
        /// convert from HSV values to RGB values
        /// </summary>
        /// <param name="h_in"></param>
        /// <param name="s_in"></param>
        /// <param name="v_in"></param>
        /// <returns></returns>
        public static Color HSVtoRGB(float h_in, float s_in, float v_in)
        {
            byte r = 0, g = 0, b = 0;
            // h_in is in degrees and is scaled to 0..1 here; s_in and v_in are expected in 0..1.
            float h = h_in / 360;
            float s = s_in;
            float v = v_in;
            float lr, lg, lb;
            // Zero saturation, or a hue of -1, gives a gray with all three channels equal to v.
            if (s == 0 || h_in == -1)
            {
                lr = v;
                lg = v;
                lb = v;
            }
            else
            {
                float varH = h * 6f;
                // varI selects one of six 60-degree sectors, and varH - varI is the position
                // within it. var1 is the lowest channel level, var2 falls and var3 rises across
                // the sector.
                float varI = (float)Math.Floor(varH);
                float var1 = v * (1f - s);
                float var2 = v * (1f - s * (varH - varI));
                float var3 = v * (1f - s * (1f - (varH - varI)));

                // Example: h_in 120, s 1, v 1 gives varH 2, sector 2 and fraction 0, so var1 and
                // var3 are 0 and the color is pure green (0, 255, 0).
                if (varI == 0)
                {
                    lr = v;
                    lg = var3;
                    lb = var1;
                }
                else if (varI == 1)
                {
                    lr = var2;
                    lg = v;
                    lb = var1;
                }
                else if (varI == 2)
                {
                    lr = var1;
                    lg = v;
                    lb = var3;
                }
                else if (varI == 3)
                {
                    lr = var1;
                    lg = var2;
                    lb = v;
                }
                else if (varI == 4)
                {
                    lr = var3;
                    lg = var1;
                    lb = v;
                }
                else
                {
                    lr = v;
                    lg = var1;
                    lb = var2;
                }
            }
            // Casting to byte truncates, so a channel level of 0.5 maps to 127, not 128.
            r = (byte)(lr * 255d);
            g = (byte)(lg * 255d);
            b = (byte)(lb * 255d);

            return System.Windows.Media.Color.FromRgb(r, g, b);
        }
        /// <summary>
        /// Create the PathGeometry of polygon/line for online recording or loaded smart-search file
        /// </summary>
        /// <param name="curGeometry">geometry to normalize</param>
        /// <returns></returns>
        public static PathGeometry NormalizePathGeometry(PathGeometry curGeometry, Size oldSize, Size newSize)
        {
            // Scales every figure from oldSize to newSize into a new geometry. The segments
            // themselves are scaled in place and moved over, as NormalizePathFigure does.
            PathGeometry normalizedGeometry = new PathGeometry();
            for (int i = 0; i < curGeometry.Figures.Count; i++)
            {
                var figure = NormalizePathFigure(curGeometry.Figures[i], oldSize, newSize);
                normalizedGeometry.Figures.Add(figure);
            }
            return normalizedGeometry;
        }

        /// <summary>
        /// Scales each figure like NormalizePathGeometry and builds arrowheads from the already
        /// scaled figure, so ARROW_LENGTH in NormalizeArrowGeometry is measured in newSize units.
        /// </summary>
        public static PathGeometry NormalizePathAndArrowGeometry(PathGeometry pathGeometry, ref PathGeometry arrowGeometry, Size oldSize, Size newSize)
        {
            PathGeometry normalizedGeometry = new PathGeometry();
            for (int i = 0; i < pathGeometry.Figures.Count; i++)
            {
                var figure = NormalizePathFigure(pathGeometry.Figures[i], oldSize, newSize);
                arrowGeometry = NormalizeArrowGeometry(figure, oldSize, newSize);
                normalizedGeometry.Figures.Add(figure);
            }
            return normalizedGeometry;
        }

        /// <summary>
        /// Returns a new figure whose start point is scaled. Its LineSegment and PolyLineSegment
        /// entries are the original segment objects, scaled in place and added to it, so the input
        /// figure's segment points change as well. Other segment kinds are dropped, and a null or
        /// segment-less figure gives an empty figure.
        /// </summary>
        public static PathFigure NormalizePathFigure(PathFigure curFigure, Size oldSize, Size newSize)
        {

            var normalizedFigure = new PathFigure();
            if (curFigure != null && curFigure.Segments.Count > 0)
            {

                normalizedFigure.IsClosed = curFigure.IsClosed;
                normalizedFigure.StartPoint = NormalizePoint(curFigure.StartPoint, oldSize, newSize);
                for (int i = 0; i < curFigure.Segments.Count; i++)
                {
                    if (curFigure.Segments[i] is LineSegment)
                    {
                        LineSegment curSegment = ((LineSegment)curFigure.Segments[i]);
                        curSegment.Point = NormalizePoint(curSegment.Point, oldSize, newSize);
                        normalizedFigure.Segments.Add(curSegment);
                    }
                    else if ((curFigure.Segments[i]) is PolyLineSegment)
                    {
                        PolyLineSegment curSegment = ((PolyLineSegment)curFigure.Segments[i]);
                        for (int j = 0; j < curSegment.Points.Count; j++)
                        {
                            curSegment.Points[j] = NormalizePoint(curSegment.Points[j], oldSize, newSize);
                        }
                        normalizedFigure.Segments.Add(curSegment);
                    }
                }
            }
            return normalizedFigure;
        }
        /// <summary>
        /// calculate the end point of the line arrows
        /// </summary>
        /// <param name="firstPoint"></param>
        /// <param name="lastPoint"></param>
        /// <returns></returns>
        public static Point GetEndArrowPoint(Point firstPoint, Point lastPoint, double arrowLength)
        {
            // Returns the point arrowLength away from firstPoint on the side opposite lastPoint,
            // extending the line beyond firstPoint. theta uses absolute differences, so it stays
            // within 0..90 degrees and the two decrement factors restore the signs. Example: first
            // (10, 0), last (20, 0) and length 10 give (0, 0).
            Point arrowEnd = new Point();
            var theta = Math.Atan2(Math.Abs(firstPoint.Y - lastPoint.Y), Math.Abs(firstPoint.X - lastPoint.X));

            double cos = arrowLength * Math.Cos(theta);
            double sin = arrowLength * Math.Sin(theta);
            var decrement = firstPoint.X < lastPoint.X ? 1 : -1;
            arrowEnd.X = firstPoint.X - (cos * decrement);
            decrement = firstPoint.Y < lastPoint.Y ? 1 : -1;
            arrowEnd.Y = firstPoint.Y - (sin * decrement);
            return arrowEnd;
        }
        /// <summary>
        /// create the pathGeometry of arrows that belongs to line
        /// </summary>
        /// <param name="curFigure"></param>
        /// <param name="oldSize"></param>
        /// <param name="newSize"></param>
        /// <returns></returns>
        public static PathGeometry NormalizeArrowGeometry(PathFigure curFigure, Size oldSize, Size newSize)
        {
            // Builds arrowheads only for PolyLineSegment entries; LineSegment entries get none.
            // When the segment reaches index 1, an arrowhead is tipped at the figure's start
            // point; when its last point comes later, another sits beyond that last point. Both
            // point in the direction from the first point toward the last.
            PathFigure normalizedFigure = new PathFigure();
            PathGeometry arrowGeoMetry = new PathGeometry();
            //----the line arrow Length-----
            double ARROW_LENGTH = 10;
            if (curFigure != null && curFigure.Segments.Count > 0)
            {
                normalizedFigure.IsClosed = curFigure.IsClosed;

                Point startPoint = curFigure.StartPoint;
                for (int i = 0; i < curFigure.Segments.Count; i++)
                {
                    if (curFigure.Segments[i] is PolyLineSegment)
                    {
                        var curSegment = ((PolyLineSegment)curFigure.Segments[i]);
                        for (int j = 0; j < curSegment.Points.Count; j++)
                        {
                            Point curPoint = curSegment.Points[j];
                            if (j == 1)
                            {
                                // The direction neighbour is the first point for which
                                // CalculateDistance from the start reaches ARROW_LENGTH / 2, or
                                // the last point if none does.
                                Point secondPoint = curPoint;
                                int k;
                                //iterate until we find the next point that is not too close to the first one
                                for (k = j; (k + 1 < curSegment.Points.Count) && WPFUtils.BitmapUtils.CalculateDistance(startPoint, secondPoint) < ARROW_LENGTH / 2; k++)
                                {
                                    secondPoint = curSegment.Points[k + 1];
                                }
                                // newPoint1 lies ARROW_LENGTH before the start, on the side away
                                // from secondPoint. Drawing from it to startPoint puts the tip on
                                // startPoint, pointing along the line.
                                Point newPoint1 = GetEndArrowPoint(startPoint, secondPoint, ARROW_LENGTH);
                                normalizedFigure = GetFilledArrow(newPoint1, startPoint, ARROW_LENGTH);
                                arrowGeoMetry.Figures.Add(normalizedFigure);
                            }

                            else if (j == curSegment.Points.Count - 1)
                            {
                                normalizedFigure = new PathFigure();
                                Point secondPoint = curSegment.Points[j - 1];
                                int k = j - 1;
                                // The same search runs backwards from the end: the neighbour is
                                // the nearest earlier point whose CalculateDistance to the last
                                // point reaches ARROW_LENGTH / 2, or point 0.
                                while ((k - 1 >= 0) && WPFUtils.BitmapUtils.CalculateDistance(secondPoint, curPoint) < ARROW_LENGTH / 2)
                                {
                                    k--;
                                    secondPoint = curSegment.Points[k];

                                }
                                // newPoint1 lies ARROW_LENGTH past the last point, so the arrow's
                                // base sits on the last point and its tip sticks out beyond the
                                // end of the line.
                                Point newPoint1 = GetEndArrowPoint(curPoint, secondPoint, ARROW_LENGTH);
                                normalizedFigure = GetFilledArrow(curPoint, newPoint1, ARROW_LENGTH);
                                arrowGeoMetry.Figures.Add(normalizedFigure);
                            }
                        }


                    }
                }


            }
            return arrowGeoMetry;
        }
        /// <summary>
        /// Normalize the point to screen resulotion.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="oldSize"></param>
        /// <param name="newSize"></param>
        /// <returns></returns>
        public static Point NormalizePoint(Point point, Size oldSize, Size newSize)
        {
            // Each axis is scaled by its own ratio, so aspect changes are followed: (100, 50) from
            // 640x480 to 320x240 gives (50, 25). A zero old width or height makes the double
            // division yield infinity or NaN rather than an exception.
            return new Point()
            {
                X = point.X * (newSize.Width / oldSize.Width),
                Y = point.Y * (newSize.Height / oldSize.Height)
            };
        }

        /// <summary>
        /// convert Matadat  movment path and non moving region geometryies list into ImageSource , to save them into image before saving smart-search file
        /// </summary>
        /// <param name="movementPathWidth">movmenet path width</param>
        /// <param name="movementPathHeight">movmenet path height</param>
        /// <param name="movementGeometryList">movment path geometries list</param>
        /// <param name="nmdGeometryList_">non moving region geometries list</param>
        /// <param name="newSize">player size to normalize paths to</param>
        /// <returns>the rendered image</returns>
        public static ImageSource SavePathImage(double movementPathWidth, double movementPathHeight, Dictionary<ulong, StreamGeometry> movementGeometryList, Dictionary<ulong, StreamGeometry> arrowsGeometryList, Dictionary<ulong, StreamGeometry> nmdGeometryList_, Size newSize)
        {
            // Renders offscreen: the canvas is not added to any window here, only laid out and
            // drawn into a bitmap of newSize.
            Canvas canvasToRend = new Canvas();
            canvasToRend.Background = Brushes.Transparent;
            // Clipping keeps geometry scaled beyond newSize from being drawn, and the transparent
            // background leaves undrawn pixels fully transparent.
            canvasToRend.ClipToBounds = true;
            // Movement paths take precedence: non-moving-region geometries are drawn only when
            // there are no movement geometries.
            if (movementGeometryList.Count != 0)
            {
                GeometryGroup MD_GeometryGroup = new GeometryGroup();
                GeometryGroup MD_ArrowGeometryGroup = new GeometryGroup();
                MD_ArrowGeometryGroup.FillRule = FillRule.Nonzero;
                Path MD_Path = new Path();
                MD_Path.Width = newSize.Width;
                MD_Path.Height = newSize.Height;
                MD_Path.StrokeThickness = 1;
                MD_Path.Stroke = Brushes.Red;
                Path MD_ArrowPath = new Path();
                MD_ArrowPath.Width = newSize.Width;
                MD_ArrowPath.Height = newSize.Height;
                MD_ArrowPath.Fill = Brushes.Blue;
                MD_ArrowPath.StrokeThickness = 1;
                MD_ArrowPath.Stroke = Brushes.Blue;


                foreach (KeyValuePair<ulong, StreamGeometry> tmpMovementGeometry in movementGeometryList)
                {
                    PathGeometry normalizedGeometry = new PathGeometry();
                    PathGeometry normalizedArrowGeometry = new PathGeometry();
                    // Each StreamGeometry is copied into a PathGeometry so its figures and
                    // segments can be enumerated and scaled from movementPathWidth x
                    // movementPathHeight to newSize, with arrows built in the scaled coordinates.
                    normalizedGeometry.AddGeometry(tmpMovementGeometry.Value);
                    normalizedGeometry = DataUtils.NormalizePathAndArrowGeometry(normalizedGeometry, ref normalizedArrowGeometry, new Size(movementPathWidth, movementPathHeight), newSize);

                    // All movement lines go into one red-stroked Path and all arrowheads into one
                    // blue-filled Path. The arrow Path is added after the line Path, so arrows are
                    // drawn on top.
                    MD_GeometryGroup.Children.Add(normalizedGeometry);
                    MD_ArrowGeometryGroup.Children.Add(normalizedArrowGeometry);
                }
                MD_Path.Data = MD_GeometryGroup;
                canvasToRend.Children.Add(MD_Path);
                MD_ArrowPath.Data = MD_ArrowGeometryGroup;
                canvasToRend.Children.Add(MD_ArrowPath);
            }
            else
            {
                GeometryGroup NMD_GeometryGroup = new GeometryGroup();
                Path NMD_Path = new Path();
                NMD_Path.Width = newSize.Width;
                NMD_Path.Height = newSize.Height;
                NMD_Path.StrokeThickness = 1;
                NMD_Path.Stroke = Brushes.Red;
                // Non-moving-region outlines are scaled the same way but get no arrows.
                foreach (KeyValuePair<ulong, StreamGeometry> tmpNMD_Geometry in nmdGeometryList_)
                {

                    PathGeometry normalizedNMD_Geometry = new PathGeometry();
                    normalizedNMD_Geometry.AddGeometry(tmpNMD_Geometry.Value);
                    normalizedNMD_Geometry = DataUtils.NormalizePathGeometry(normalizedNMD_Geometry, new Size(movementPathWidth, movementPathHeight), newSize);
                    NMD_GeometryGroup.Children.Add(normalizedNMD_Geometry);

                }
                NMD_Path.Data = NMD_GeometryGroup;
                canvasToRend.Children.Add(NMD_Path);
            }

            // Arrange gives the canvas its size, so ActualWidth and ActualHeight are set for the
            // bitmap below.
            canvasToRend.Arrange(new Rect(0, 0, newSize.Width, newSize.Height));

            // At 96 DPI one WPF unit is one pixel, so the bitmap is newSize pixels, and Pbgra32
            // keeps the transparency.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)canvasToRend.ActualWidth, (int)canvasToRend.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(canvasToRend);
            return rtb;
        }
    }
}
