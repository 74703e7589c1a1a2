/*
 * Converts images between raw byte arrays, WPF bitmap types and GDI+ bitmaps, mostly by encoding
 * into or decoding from in-memory streams as JPEG or BMP, and maps points between pixel positions
 * and fractions of a size. ConvertToJpeg shrinks an image to fit given bounds and then hands it to
 * a private overload that encodes it and disposes the bitmap. The helpers are static and
 * independent of each other. On failure, ByteArrayToBitmapImage returns null,
 * GetByteArraysFromJpgFile logs to the supplied log, and the others let the exception reach the
 * caller.
 */
using log4net;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Point = System.Windows.Point;
using Size = System.Windows.Size;


namespace MiraTia.Utils
{
    public class DrawingUtils
    {
        /// <summary>
        /// Scales a fractional point back to pixels, reversing NormalizePoint: (0.25, 0.25) in a
        /// 200x100 size gives (50, 25).
        /// </summary>
        public static Point DenormalizePoint(Point point, Size size)
        {
            return new Point
                       {
                           X = point.X * size.Width,
                           Y = point.Y * size.Height
                       };
        }

        /// <summary>
        /// Divides by the size, so (50, 25) in 200x100 gives (0.25, 0.25); a zero width or height
        /// yields infinity or NaN rather than an exception, because this is double division.
        /// </summary>
        public static Point NormalizePoint(Point point, Size size)
        {
            return new Point
                       {
                           X = (point.X / size.Width),
                           Y = (point.Y / size.Height)
                       };
        }

        public static BitmapImage ByteArrayToBitmapImage(byte[] bytes)
        {
            return ByteArrayToBitmapImage(bytes, null);
        }

        /// <summary>
        /// When count is given, only the first count bytes are decoded; a count larger than the
        /// array makes the stream constructor throw, and the catch turns that into null like any
        /// decode failure.
        /// </summary>
        public static BitmapImage ByteArrayToBitmapImage(byte[] bytes, int? count)
        {
            try
            {
                if (bytes == null) return null;
                MemoryStream stream;

                if (count.HasValue)
                    stream = new MemoryStream(bytes, 0, count.Value);
                else
                    stream = new MemoryStream(bytes);

                stream.Seek(0, SeekOrigin.Begin);

                BitmapImage val = new BitmapImage();
                val.BeginInit();
                // OnLoad makes EndInit read the whole stream at once, which is what allows the
                // stream to be disposed straight after.
                val.CacheOption = BitmapCacheOption.OnLoad;
                val.StreamSource = stream;
                val.EndInit();
                // Freezing makes the image read-only so it can be passed to other threads.
                val.Freeze();

                //Cleanup
                stream.Dispose();
                stream = null;

                return val;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Only images larger than the bounds in either dimension are resized, and the side that is
        /// larger in the source is fixed to its bound. For example, 1920x1080 with bounds 640x480
        /// has aspect 1.777…, giving 640x360. 1000x1500 takes the portrait branch and gives
        /// (int)(480*0.667)=320 by 480. The scaled side is bumped to the next even number when odd.
        /// In both paths the bitmap is disposed by the private overload.
        /// </summary>
        public static byte[] ConvertToJpeg(byte[] source, int width, int hight)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream(source))
                {
                    Bitmap srcImg = new Bitmap(ms);
                    if (srcImg.Width > width || srcImg.Height > hight)
                    {
                        int nWidth = 0;
                        int nHeight = 0;
                        double aspectRatio = (double)srcImg.Width / (double)srcImg.Height;
                        if (srcImg.Width > srcImg.Height)
                        {
                            nWidth = width;
                            nHeight = (int)(width / aspectRatio);
                            if (nHeight % 2 != 0) nHeight++;
                        }
                        else
                        {
                            nWidth = (int)(hight * aspectRatio);
                            if (nWidth % 2 != 0) nWidth++;
                            nHeight = hight;
                        }

                        Bitmap newImg = new Bitmap(srcImg, nWidth, nHeight);
                        srcImg.Dispose();

                        return ConvertToJpeg(newImg);
                    }
                    else
                    {
                        return ConvertToJpeg(srcImg);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Encodes as JPEG and then disposes bmpSource, so callers hand over ownership and must not
        /// touch the bitmap afterwards.
        /// </summary>
        private static byte[] ConvertToJpeg(Bitmap bmpSource)
        {
            try
            {
                using (MemoryStream outPut = new MemoryStream())
                {
                    bmpSource.Save(outPut, ImageFormat.Jpeg);
                    bmpSource.Dispose();
                    return outPut.ToArray();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads the file and then deletes it whether or not the read succeeded, so the file is
        /// consumed exactly once. It returns null when the file does not exist or the read failed.
        /// Errors go to log, which therefore must be non-null whenever an error occurs.
        /// </summary>
        public static byte[] GetByteArraysFromJpgFile(string eventImageFile, ILog log)
        {
            byte[] ret = null;
            if (File.Exists(eventImageFile))
            {
                try
                {
                    //Read the File into Byte[]
                    ret = File.ReadAllBytes(eventImageFile);
                }
                catch(Exception ex)
                {
                    log.Error("Error on GetByteArraysFromJpgFile: "+ex.Message);
                }
           
                //Delete File
                try
                {
                    File.Delete(eventImageFile);
                }
                catch (Exception ex)
                {
                    log.Error("Error on GetByteArraysFromJpgFile, File.Delete: " + ex.Message);
                }
            }
            return ret;
        }
        public static byte[] BitmapFrameToByteArray(BitmapSource bitmapFrame)
        {
            if (bitmapFrame != null)
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                // These two types are wrapped with BitmapFrame.Create. Any other source is cast
                // directly, so it must already be a BitmapFrame or the cast throws
                // InvalidCastException.
                if (bitmapFrame is RenderTargetBitmap || bitmapFrame is CachedBitmap)
                {
                    encoder.Frames.Add(BitmapFrame.Create(bitmapFrame));
                }
                else
                {
                    encoder.Frames.Add((BitmapFrame)bitmapFrame);
                }

                using (System.IO.MemoryStream myMemoryStream = new System.IO.MemoryStream())
                {
                    encoder.Save(myMemoryStream);
                    return myMemoryStream.ToArray();
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Used to convert a byte array to a System.Drawing.Bitmap
        /// </summary>
        /// 
        /// <param name="myByteArray">
        /// A byte array containing an image.
        /// </param>
        /// <returns>
        /// a System.Drawing.Bitmap constructed from the byte array
        /// </returns>
        public static Bitmap ConvertByteArrayToBitmap(byte[] myByteArray)
        {
            using (MemoryStream myMemoryStream = new MemoryStream(myByteArray, 0, myByteArray.Length))
            {
                myMemoryStream.Write(myByteArray, 0, myByteArray.Length);
                myMemoryStream.Seek(0, SeekOrigin.Begin);
                // Copying into a new Bitmap detaches the result from the stream, which GDI+ would
                // otherwise need to keep open and which the using block disposes.
                return new Bitmap(System.Drawing.Image.FromStream(myMemoryStream, true));
            }
        }

        public static BitmapFrame ByteToBitmapFrame(byte[] myByteArray)
        {
            MemoryStream ms = new System.IO.MemoryStream(myByteArray);
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = ms;
            bitmapImage.EndInit();

            BitmapFrame bF = BitmapFrame.Create(bitmapImage);

            return bF;
        }

        /// <summary>
        /// Re-encodes image bytes into another format by decoding them to a GDI+ bitmap first.
        /// </summary>
        public static byte[] ConvertImageToByteArray(byte[] myByteArray, ImageFormat formatOfImage)
        {
            return ConvertImageToByteArray(ConvertByteArrayToBitmap(myByteArray), formatOfImage);
        }

        /// <summary>
        /// Converts an System::Drawing::Image to a byte[]
        /// </summary>
        /// 
        /// <param name="imageToConvert">
        /// A System::Drawing::Image to convert
        /// </param>
        /// 
        /// <param name="formatOfImage">
        /// The format of the System::Drawing::Image
        /// </param>
        /// <returns>
        /// A byte[] containing the image. Includes any metadata that was in the original file.
        /// </returns>
        public static byte[] ConvertImageToByteArray(System.Drawing.Image imageToConvert, ImageFormat formatOfImage)
        {
            byte[] Ret;
            try
            {
                using (MemoryStream myMemoryStream = new MemoryStream())
                {
                    imageToConvert.Save(myMemoryStream, formatOfImage);
                    Ret = myMemoryStream.ToArray();
                }
            }
            catch (Exception) { throw; }

            return Ret;
        }

        /// <summary>
        /// Moves a GDI+ bitmap into WPF by round-tripping it through BMP bytes, so no pixel data is
        /// lost to compression.
        /// </summary>
        public static BitmapFrame BitmapToBitmapFrame(Bitmap bitmap)
        {
            MemoryStream ms = new System.IO.MemoryStream(ConvertImageToByteArray(bitmap, System.Drawing.Imaging.ImageFormat.Bmp));
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = ms;
            bitmapImage.EndInit();

            return BitmapFrame.Create(bitmapImage);
        }

        /// <summary>
        /// Goes the other way, WPF to GDI+, through a BMP encoding. The stream is left open because
        /// the GDI+ Bitmap reads from it.
        /// </summary>
        public static Bitmap ConvertBitmap(BitmapSource src)
        {
            if (src == null)
                return null;

            
            try
            {
                MemoryStream ms = new System.IO.MemoryStream();
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(src));
                enc.Save(ms);
                return new System.Drawing.Bitmap(ms);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Encodes the image as a single-frame JPEG.
        /// </summary>
        public static byte[] BitmatImageToByteArray(BitmapImage imageC)
        {
            MemoryStream ms = new MemoryStream();
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(imageC));
            encoder.Save(ms);
            return ms.ToArray();
        }
    }
}
