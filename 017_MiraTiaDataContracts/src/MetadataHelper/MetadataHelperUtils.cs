/*
 * Prepares event thumbnails for display. For each query result object it picks the bounding box
 * nearest in time to the frame being shown. It can zoom the thumbnail around those boxes, and it
 * builds a StreamGeometry of box outlines in display coordinates. Boxes hold normalized 0..1
 * coordinates: GetBoxBySize turns them into image pixels for choosing a crop, and
 * GetDrawCroppedBoxbySize maps them through the crop into the display area. Cropping is a round
 * trip: the frame is encoded, decoded into a GDI+ Bitmap, the region is drawn into a new bitmap
 * and saved as JPEG, then decoded again. UpdateEventBoxes fills the kind of box list that
 * CropThumb consumes.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using Drawing2D = System.Drawing.Drawing2D;
using MiraTia.Utils;
using WSManager.ViGateway;

#endregion

namespace MiraTia.Data.Contracts.MetadataHelper
{
    public class MetadataHelperUtils
    {
        #region fields

        private static ILog s_log = LogManager.GetLogger(typeof(MetadataHelperUtils));

        #endregion

        /// <summary>
        /// Clears eventBoxes and refills it with at most one box per query result object. It
        /// returns the display time, moved to firstObjectAppearance when earlier than it or to
        /// lastObjectAppearance when later, and the nearest-instance search uses that moved time.
        /// </summary>
        public static DateTime UpdateEventBoxes(DateTime firstObjectAppearance, DateTime lastObjectAppearance,
                                                List<Box> eventBoxes,
                                                List<QueryResultObject> queryResultObjects, DateTime imageDateTime)
        {
            if (imageDateTime < firstObjectAppearance)
            {
                imageDateTime = firstObjectAppearance;
                s_log.Debug(
                    String.Format("then updated Display time to FirstObjectAppearance:{0} {1}ms", imageDateTime,
                                  imageDateTime.Millisecond));
            }
            else if (imageDateTime > lastObjectAppearance)
            {
                imageDateTime = lastObjectAppearance;
                s_log.Debug(
                    String.Format("then updated Display time to LastObjectAppearance:{0} {1}ms", imageDateTime,
                                  imageDateTime.Millisecond));
            }

            eventBoxes.Clear();
            foreach (QueryResultObject queryResultObject in queryResultObjects)
            {
                if (queryResultObject != null && queryResultObject.ObjectInstances != null)
                {
                    // 10,000,000 ticks is one second. An instance is chosen only if its timestamp
                    // lies strictly within one second of the display time, and an object with no
                    // instance that close adds no box.
                    long minimumTimeDifference = 10000000;
                    QueryResultObjectInstance selectedInstance = null;

                    foreach (QueryResultObjectInstance instance in queryResultObject.ObjectInstances)
                    {
                        if (instance.Timestamp != null)
                        {
                            var timeStamp =
                                instance.Timestamp.Value.AddMilliseconds(instance.Timestamp.MilliSeconds);
                            // Ticks are 100 ns. With the display time at .500 s, instances at .200
                            // s and .900 s differ by 3,000,000 and 4,000,000 ticks, so .200 wins.
                            // Because the test is strict, a tie keeps the earlier instance.
                            if (Math.Abs(timeStamp.Ticks - imageDateTime.Ticks) < minimumTimeDifference)
                            {
                                minimumTimeDifference = Math.Abs(timeStamp.Ticks - imageDateTime.Ticks);
                                selectedInstance = instance;
                            }
                        }
                    }

                    if (selectedInstance != null)
                    {
                        eventBoxes.Add(selectedInstance.BoundingBox);
                        s_log.Debug("Added bounding box with timestamp: " +
                                    selectedInstance.Timestamp.Value.ToString() + " " +
                                    selectedInstance.Timestamp.MilliSeconds.ToString() + "ms");
                    }
                }
            }

            return imageDateTime;
        }

        /// <summary>
        /// Returns the image to show, and through eventRectangle the outline geometry, which is
        /// null when showBox is false. The thumbnail is cropped only when zoomThumbs and showBox
        /// are both set; otherwise thumb comes back as is. width and height describe the display
        /// area the outlines are drawn for. thumbnailBorderLimit is the percentage passed on to
        /// GetCroppedRectangle.
        /// </summary>
        public static ImageSource CropThumb(ImageSource thumb, bool showBox, List<Box> eventBoxes, bool zoomThumbs, System.Windows.Size imageResolution, int width, int height, uint thumbnailBorderLimit, out StreamGeometry eventRectangle)
        {
            ImageSource returnedScreenshot = null;
            var frameScreenshot = BitmapFrame.Create((BitmapSource)thumb);
            var cropRect = new System.Drawing.Rectangle(0, 0, (int)imageResolution.Width, (int)imageResolution.Height);
            if (zoomThumbs & showBox)
            {
                List<Box> actualEventBoxes = new List<Box>();
                foreach (var box in eventBoxes)
                {
                    actualEventBoxes.Add(box);
                }
                cropRect = GetCroppedRectangle(frameScreenshot.Width, frameScreenshot.Height, actualEventBoxes, (uint)width, (uint)height, thumbnailBorderLimit);
                // An empty rectangle (no boxes) or one covering the whole frame would crop
                // nothing, so the original image is reused and the encode and decode round trip is
                // skipped.
                if (cropRect.IsEmpty ||
                    (cropRect.X == 0 && cropRect.Y == 0 &&
                    cropRect.Width == (int)frameScreenshot.Width &&
                    cropRect.Height == (int)frameScreenshot.Height))
                {
                    returnedScreenshot = thumb;
                }
                else
                {
                    returnedScreenshot = CropBitmapFrameToBitmapImage(frameScreenshot,
                                                                      cropRect);
                }
            }
            else
            {
                returnedScreenshot = thumb;
            }
            if (showBox)
            {
               eventRectangle = new StreamGeometry();
                using (var context = eventRectangle.Open())
                {
                    foreach (var eventBox in eventBoxes)
                    {
                        // Without zoom, the outlines are mapped from the full image resolution
                        // with no crop offset.
                        if (!zoomThumbs)
                        {
                            cropRect = new System.Drawing.Rectangle(0, 0, (int)imageResolution.Width,
                                                                    (int)imageResolution.Height);
                        }
                        DrawCroppedBox(imageResolution.Width, imageResolution.Height,
                                       width, height, cropRect, eventBox, context);
                    }
                    context.Close();
                }
            }
            else
            {
                eventRectangle = null;
            }

            return returnedScreenshot;
        }

        /// <summary>
        /// Returns a region of the base image centred on the union of all boxes, with the requested
        /// crop size or larger. It grows when the union would otherwise fill more than borderlimit
        /// percent of the crop along its tighter axis. Growth keeps the cropWidth:cropHeight shape,
        /// and the region is then clamped inside the image. Null or no boxes give an empty
        /// rectangle.
        /// </summary>
        public static System.Drawing.Rectangle GetCroppedRectangle(double baseWidth, double baseHeight, List<Box> boxes, uint cropWidth,
                                             uint cropHeight, uint borderlimit)
        {
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle();
            if (boxes == null || boxes.Count == 0)
                return rect;

            Box cropBox = new Box();
            // The ratio is taken before the size is clamped to the image, so growth below keeps
            // the requested shape.
            double cropRatio = cropWidth / (double)cropHeight;
            // borderlimit is a percentage: 50 lets the boxes fill up to half the crop along its
            // tighter axis.
            double limit = borderlimit / 100.0;

            float left = 0.0f;
            float top = 0.0f;
            float right = 0.0f;
            float bottom = 0.0f;

            if (cropWidth > baseWidth)
                cropWidth = (uint)baseWidth;
            if (cropHeight > baseHeight)
                cropHeight = (uint)baseHeight;

            cropBox = GetBoxBySize(boxes[0], (uint)baseWidth, (uint)baseHeight);
            left = cropBox.Left;
            top = cropBox.Top;
            right = cropBox.Right;
            bottom = cropBox.Bottom;

            float boxWidth = right - left;
            float boxHeight = bottom - top;

            if (boxes.Count > 1)
            {
                right = left + (cropBox.Right - cropBox.Left);
                bottom = top + (cropBox.Bottom - cropBox.Top);
                // Widens left, top, right and bottom to the pixel rectangle that encloses every
                // box.
                for (int i = 0; i < boxes.Count; i++)
                {
                    cropBox = GetBoxBySize(boxes[i], (uint)baseWidth, (uint)baseHeight);

                    if (cropBox.Left < left)
                        left = cropBox.Left;

                    if (cropBox.Top < top)
                        top = cropBox.Top;

                    if (cropBox.Right > right)
                        right = cropBox.Right;

                    if (cropBox.Bottom > bottom)
                        bottom = cropBox.Bottom;
                }

                boxWidth = right - left;
                boxHeight = bottom - top;
            }

            // Example: base 1920x1080, crop 400x200, borderlimit 50 and one box
            // (0.5,0.5)-(0.6,0.7) give a 192x216 pixel union at (960,540). Height is the tighter
            // fit, since 216/200 > 192/400. 216/0.5 = 432 exceeds 200, so the crop grows to
            // 864x432.
            if ((double)boxHeight / cropHeight > (double)boxWidth / cropWidth)
            {
                uint scaledFactor = (uint)(boxHeight / limit);
                if (scaledFactor > cropHeight)
                {
                    cropHeight = scaledFactor;
                    cropWidth = (uint)(cropHeight * cropRatio);
                }
            }
            else
            {
                uint scaledFactor = (uint)(boxWidth / limit);
                if (scaledFactor > cropWidth)
                {
                    cropWidth = scaledFactor;
                    cropHeight = (uint)(cropWidth / cropRatio);
                }
            }

            if (cropWidth > baseWidth)
                cropWidth = (uint)baseWidth;
            if (cropHeight > baseHeight)
                cropHeight = (uint)baseHeight;

            // Continuing the example: cropX = 432 - 96 = 336, so the crop starts at x = 960 - 336
            // = 624, and likewise at y = 540 - 108 = 432, giving (624,432,864,432). The clamps
            // below push the crop back inside the image when centring would cross an edge.
            int cropX = (int)(cropWidth / 2 - boxWidth / 2.0f);
            int selectionX = (int)(left - cropX);
            if (selectionX < 0)
                selectionX = 0;

            if (selectionX + cropWidth > baseWidth)
                selectionX = (int)(baseWidth - cropWidth);

            int cropY = (int)(cropHeight / 2 - boxHeight / 2.0f);
            int selectionY = (int)(top - cropY);
            if (selectionY < 0)
                selectionY = 0;

            if (selectionY + cropHeight > baseHeight)
                selectionY = (int)(baseHeight - cropHeight);

            rect.X = selectionX;
            rect.Y = selectionY;
            rect.Width = (int)cropWidth;
            rect.Height = (int)cropHeight;
            return rect;
        }

        /// <summary>
        /// Clamps the normalized box to 0..1, Left and Top from below and Right and Bottom from
        /// above, then scales it by the given width and height. For example, Right 1.2 on a
        /// 1920-wide image becomes 1.0 and then 1920. The clamps write to the passed box's fields
        /// before the new box is built.
        /// </summary>
        public static Box GetBoxBySize(Box box, uint cropWidth, uint cropHeight)
        {
            if (box.Left < 0.0f)
                box.Left = 0.0f;
            if (box.Right > 1.0f)
                box.Right = 1.0f;
            if (box.Top < 0.0f)
                box.Top = 0.0f;
            if (box.Bottom > 1.0f)
                box.Bottom = 1.0f;

            Box newbox = new Box();
            newbox.Left = (float)(cropWidth * box.Left);
            newbox.Top = (float)(cropHeight * box.Top);
            newbox.Bottom = (float)(box.Bottom * cropHeight);
            newbox.Right = (float)(box.Right * cropWidth);
            return newbox;
        }

        /// <summary>
        /// Encodes the frame to bytes, cuts out cropArea and decodes the JPEG result into a
        /// BitmapImage; a null frame yields null.
        /// </summary>
        public static BitmapImage CropBitmapFrameToBitmapImage(BitmapFrame frame, System.Drawing.Rectangle cropArea)
        {
            if (frame != null)
            {
                //Convert bitmapFrame to byteArray; Crop resulting byteArray; Convert croppedArea back to BitmapSource
                var bitmapByteArray = DrawingUtils.BitmapFrameToByteArray(frame);
                frame = null;
                return DrawingUtils.ByteArrayToBitmapImage(CropImageFile(bitmapByteArray, cropArea));
            }

            return null;
        }

        /// <summary>
        /// Croping the Image to given area and return the bytearray
        /// </summary>
        /// <param name="byteArray">Represents byte array of the image</param>
        /// <param name="cropArea">Area to be cropped from the original area</param>
        /// <returns>Byte Array of the image cropped</returns>
        public static byte[] CropImageFile(byte[] byteArray, System.Drawing.Rectangle cropArea)
        {
            // GDI+ decodes the encoded bytes into a Bitmap so the region can be copied with
            // Graphics.
            var imgByteArray = new MemoryStream(byteArray);
            var bitmap = (Bitmap)Image.FromStream(imgByteArray);
            return CropBitmapToByteArray(bitmap, cropArea);
        }

        /// <summary>
        /// Croping the Image to given area and return the bytearray
        /// </summary>
        /// <param name="img">Bitmap of the image</param>
        /// <param name="cropArea">Area to be cropped from the original area</param>
        /// <returns>Byte Array of the image cropped</returns>
        public static byte[] CropBitmapToByteArray(Bitmap img, System.Drawing.Rectangle cropArea)
        {
            // Crop image
            var bitmap = new Bitmap(cropArea.Width, cropArea.Height);
            // The new bitmap is exactly cropArea's size, and DrawImage copies the source region
            // onto it pixel for pixel, so the output has cropArea's pixel dimensions.
            bitmap.SetResolution(96, 96);

            Graphics imageGraph = Graphics.FromImage(bitmap);
            imageGraph.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;
            imageGraph.InterpolationMode = Drawing2D.InterpolationMode.HighQualityBicubic;
            imageGraph.PixelOffsetMode = Drawing2D.PixelOffsetMode.HighQuality;

            imageGraph.DrawImage(img, new System.Drawing.Rectangle(0, 0, cropArea.Width, cropArea.Height),
                                      cropArea.X,
                                      cropArea.Y,
                                      cropArea.Width,
                                      cropArea.Height,
                                      GraphicsUnit.Pixel);

            // Create stream and put cropped image as bytes
            var bitmapStream = new MemoryStream();
            // The cropped image is re-encoded as JPEG, so every crop taken through this path is
            // lossy.
            bitmap.Save(bitmapStream, System.Drawing.Imaging.ImageFormat.Jpeg);
            bitmap.Dispose();
            imageGraph.Dispose();
            return bitmapStream.GetBuffer();
        }

        public static void DrawCroppedBox(double imageWidth, double imageHeight, double maxWidth, double maxHeight, System.Drawing.Rectangle cropArea, Box box, StreamGeometryContext context)
        {
            if (box == null)
                return;
            DrawBox(GetDrawCroppedBoxbySize(imageWidth, imageHeight, maxWidth, maxHeight, cropArea, box), maxWidth, maxHeight, context);
        }

        /// <summary>
        /// Maps a normalized box into display coordinates. It scales to image pixels with
        /// imageWidth and imageHeight, shifts by the crop origin, then scales each axis by display
        /// size over crop size. Example: image 1920x1080, crop (624,432,864,432), display 432x216
        /// and box (0.5,0.5)-(0.6,0.7) give left 336*0.5 = 168 and top 108*0.5 = 54. The size
        /// becomes 96x108, so the result is (168,54)-(264,162).
        /// </summary>
        public static Box GetDrawCroppedBoxbySize(double imageWidth, double imageHeight, double maxWidth, double maxHeight, System.Drawing.Rectangle cropArea, Box box)
        {
            Box drawBox = new Box();
            double left, top, width, height;

            height = (box.Bottom - box.Top) * imageHeight;
            width = (box.Right - box.Left) * imageWidth;

            //left edge
            left = imageWidth * box.Left - cropArea.X;
            //top edge  pos
            top = imageHeight * box.Top - cropArea.Y;

            if (cropArea.Width != maxWidth)
            {
                left = left * maxWidth / cropArea.Width;
                width = width * maxWidth / cropArea.Width;
            }
            if (cropArea.Height != maxHeight)
            {
                top = top * maxHeight / cropArea.Height;
                height = height * maxHeight / cropArea.Height;
            }

            // The result is kept at least 2 from the top-left edges and at least 5 in size. When
            // it would overflow, it is trimmed to end 2 short of the display's right or bottom
            // edge.
            if (left < 2)
                left = 2;

            if (top < 2)
                top = 2;

            if (height < 5)
                height = 5;

            if (width < 5)
                width = 5;

            if (left + width > maxWidth)
                width = maxWidth - left - 2;

            if (top + height > maxHeight)
                height = maxHeight - top - 2;

            drawBox.Left = (float)left;
            drawBox.Top = (float)top;

            drawBox.Right = (float)(left + width);
            drawBox.Bottom = (float)(top + height);

            return drawBox;
        }

        /// <summary>
        /// Boxes under 4 units wide or high are skipped. The others have each corner clamped to
        /// 2..max-2, so the stroke stays inside the display area.
        /// </summary>
        public static void DrawBox(Box box, double maxW, double maxH, StreamGeometryContext context)
        {
            if ((box.Right - box.Left) < 4 || (box.Bottom - box.Top) < 4)
                return;

            System.Windows.Point[] linePoints = new System.Windows.Point[4];
            linePoints[0] = new System.Windows.Point(box.Left, box.Top);
            linePoints[1] = new System.Windows.Point(box.Right, box.Top);
            linePoints[2] = new System.Windows.Point(box.Right, box.Bottom);
            linePoints[3] = new System.Windows.Point(box.Left, box.Bottom);

            for (int i = 0; i < linePoints.Length; i++)
            {
                if (linePoints[i].X < 2)
                    linePoints[i].X = 2;
                if (linePoints[i].X > maxW - 2)
                    linePoints[i].X = maxW - 2;
                if (linePoints[i].Y < 2)
                    linePoints[i].Y = 2;
                if (linePoints[i].Y > maxH - 2)
                    linePoints[i].Y = maxH - 2;
            }

            // The figure starts at the top-left corner, unfilled and closed. The three stroked
            // LineTo segments plus the automatic closing edge form the rectangle.
            context.BeginFigure(linePoints[0], false, true);
            context.LineTo(linePoints[1], true, false);
            context.LineTo(linePoints[2], true, false);
            context.LineTo(linePoints[3], true, false);
        }

        /// <summary>
        /// Same JPEG crop as CropBitmapToByteArray, decoded back into a Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap CropImage(System.Drawing.Bitmap img, System.Drawing.Rectangle cropArea)
        {
            return DrawingUtils.ConvertByteArrayToBitmap(CropBitmapToByteArray(img, cropArea));
        }
    }
}
