using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Security.Cryptography;
using System.Runtime;


/// <summary>
/// BitmapUtils class - wide usage for convertion of image types, work with points, etc.
/// </summary>
namespace WPFUtils
{
    /// <summary>
    /// Image helpers for WPF and GDI+ types. Methods that build a BitmapImage set
    /// BitmapCacheOption.OnLoad, so the image is fully decoded at EndInit and keeps no link to its
    /// source stream.
    /// </summary>
    public static class BitmapUtils
    {
        /// <summary>
        /// converts image to byte array
        /// </summary>
        /// <param name="imageToConvert">image to convert</param>
        /// <param name="formatOfImage">image format</param>
        /// <returns>image in byte array bitmap</returns>
        public static byte[] ConvertImageToByteArray(System.Drawing.Image imageToConvert, System.Drawing.Imaging.ImageFormat formatOfImage)
        {
            // Encodes the image in formatOfImage. Exceptions from Save reach the caller unchanged,
            // and a null image throws.
            byte[] Result = null;
            try
            {
                using (System.IO.MemoryStream mStream = new System.IO.MemoryStream())
                {
                    imageToConvert.Save(mStream, formatOfImage);
                    Result = mStream.ToArray();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return Result;
        }

        /// <summary>
        /// A null array throws at Length before any stream is created.
        /// </summary>
        public static System.Drawing.Image ConvertByteArrayToImage(byte[] myByteArray)
        {
            System.Drawing.Image tmpMap = null;
            // The stream is left open because GDI+ reads from it for the lifetime of the image.
            System.IO.MemoryStream stream = new System.IO.MemoryStream(myByteArray, 0, myByteArray.Length);
            stream.Write(myByteArray, 0, myByteArray.Length);
            stream.Seek(0, SeekOrigin.Begin);
            tmpMap = System.Drawing.Image.FromStream(stream, true);
            return tmpMap;
        }

        /// <summary>
        /// Convert a BitmapSource to BitmapFrame.
        /// </summary>
        /// <param name="bitmap">BitmapSource object to convert.</param>
        /// <returns>BitmapFrame object.</returns>
        public static System.Windows.Media.Imaging.BitmapFrame BitmapToBitmapFrame(System.Drawing.Bitmap bitmap)
        {
            // BMP is lossless, so the frame has the same pixels as the GDI+ bitmap.
            MemoryStream ms = new MemoryStream(ConvertImageToByteArray(bitmap, System.Drawing.Imaging.ImageFormat.Bmp));
            BitmapImage bi = new BitmapImage();
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.BeginInit();
            bi.StreamSource = ms;
            bi.EndInit();
            return System.Windows.Media.Imaging.BitmapFrame.Create(bi);
        }

        /// <summary>
        /// Same as BitmapToBitmapFrame but in the caller's format, so a lossy format such as Jpeg
        /// changes the pixels.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapFrame ImageToBitmapFrame(System.Drawing.Bitmap bitmap, System.Drawing.Imaging.ImageFormat format)
        {
            MemoryStream ms = new MemoryStream(ConvertImageToByteArray(bitmap, format));
            BitmapImage bi = new BitmapImage();
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.BeginInit();
            bi.StreamSource = ms;
            bi.EndInit();
            return System.Windows.Media.Imaging.BitmapFrame.Create(bi);
        }
    
        public static System.Windows.Media.Imaging.BitmapImage ByteToBitmapImage(byte[] bmp)
        {
            // A null array gives null here, while ByteToBitmapFrame has no null check.
            if (bmp != null)
            {
                MemoryStream ms = new MemoryStream(bmp);
                BitmapImage bi = new System.Windows.Media.Imaging.BitmapImage();
                bi.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bi.BeginInit();
                bi.StreamSource = ms;
                bi.EndInit();
                bmp=null;
                return bi;
            }
            return null;
        }

        /// <summary>
        /// Convert a Byte array to BitmapFrame
        /// </summary>
        /// <param name="myByteArray">byte array to convert.</param>
        /// <returns>BitmapFrame object.</returns>
        public static System.Windows.Media.Imaging.BitmapFrame ByteToBitmapFrame(byte[] myByteArray)
        {
            MemoryStream ms = new MemoryStream(myByteArray);
            BitmapImage bi = new BitmapImage();
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.BeginInit();
            bi.StreamSource = ms;
            bi.EndInit();
            return System.Windows.Media.Imaging.BitmapFrame.Create(bi);    
        }

        /// <summary>
        /// Convert icon to ImageSource.
        /// </summary>
        /// <param name="image">Icon to be converted.</param>
        /// <returns>Converted ImageSource object.</returns>
        public static ImageSource IconToImageSource(System.Drawing.Icon image)
        {
            if (image == null)
                return null;
            // Writes the icon in ICO form for WPF's icon decoder.
            MemoryStream stream = new MemoryStream();
            image.Save(stream);
            stream.Seek(0, SeekOrigin.Begin);
            return BitmapFrame.Create(stream);
        }
           

        /// <summary>
        /// Get associated icon of file and draw environment for it.
        /// </summary>
        /// <param name="filePath">File path of the associated file.</param>
        public static BitmapImage SetIcon(String filePath)
        {
            try
            {
                // A missing file and any failure while extracting or encoding both return null.
                if (!System.IO.File.Exists(filePath))
                    return null;
                System.Drawing.Icon associatedIcon = System.Drawing.Icon.ExtractAssociatedIcon(filePath);
                System.Drawing.Bitmap tmp = associatedIcon.ToBitmap();
                System.IO.MemoryStream ms = new MemoryStream();
                tmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                System.Windows.Media.Imaging.BitmapImage bm = new BitmapImage();
                bm.BeginInit();
                // Save leaves the position at the end of the stream. Without the rewind the
                // decoder would start reading past the data.
                ms.Seek(0, SeekOrigin.Begin);
                bm.StreamSource = ms;
                bm.EndInit();
                return bm;
            }
            catch
            {
                return null;
            }
        }

        public static ImageSource ConvertIconToImageSource(String filePath)
        {
            try
            {
                if (!System.IO.File.Exists(filePath))
                    return null;
                // Unlike SetIcon, this loads the file itself as an icon, so a file that is not an
                // icon throws and yields null.
                System.Drawing.Icon associatedIcon = new System.Drawing.Icon(filePath);
                return IconToImageSource(associatedIcon);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Convert point from relative coordinates to absolute
        /// </summary>
        /// <param name="point">relative point</param>
        /// <param name="size">precision size</param>
        /// <returns>absolute point</returns>
        public static Point DenormalizePoint(Point point, Size size)
        {
            // Scales a relative point to the size. For example, (0.25, 0.5) with 640x480 gives
            // (160, 240).
            return new Point { X = point.X * size.Width, Y = point.Y * size.Height };
            
        }

        /// <summary>
        /// convert from absolute to relative
        /// </summary>
        /// <param name="point">absolute point</param>
        /// <param name="size">precision size</param>
        /// <returns>output point</returns>
        public static Point NormalizePoint(Point point, Size size)
        {
            // Inverse of DenormalizePoint: (160, 240) with 640x480 gives (0.25, 0.5). A zero width
            // or height gives Infinity or NaN instead of throwing.
            return new Point { X = point.X / size.Width, Y = point.Y / size.Height };
        }

        /// <summary>
        /// converts collection of points to relative points
        /// </summary>
        /// <param name="points">points for convertion</param>
        /// <param name="size">precision size</param>
        /// <returns>collection of points</returns>
        public static PointCollection NormalizePoints(PointCollection points, Size size)
        {
            // Builds a new collection and leaves the input unchanged. A null collection throws at
            // the foreach.
            PointCollection pcoll = new PointCollection();
            foreach (Point p in points)
            {
                pcoll.Add(NormalizePoint(p, size));
            }
            return pcoll;
        }
        /// <summary>
        /// converts collection of points to absolute points
        /// </summary>
        /// <param name="points">points for convertion</param>
        /// <param name="size">precision size</param>
        /// <returns>collection of points</returns>
        public static PointCollection DenormalizePoints(PointCollection points, Size size)
        {
            PointCollection pcoll = new PointCollection();
            foreach (Point p in points)
            {
                pcoll.Add(DenormalizePoint(p, size));
            }
            return pcoll;
        }

        public static Point CheckPoint(Point point)
        {
            // Only negative values are clamped; there is no upper bound. Point is a struct, so the
            // caller's value is not modified.
            if (point.X < 0)
                point.X = 0;
            if (point.Y < 0)
                point.Y = 0;

            return new Point(point.X, point.Y);
        }

        public static Point CheckPointBySize(Point point , Size size)
        {
            
            if (point.X < 0)
                point.X = 0;
            if (point.Y < 0)
                point.Y = 0;

            // Clamps to the size inclusively. For example, X = 700 with width 640 becomes 640, not
            // 639.
            if (point.X >= size.Width)
                point.X = size.Width;
            if (point.Y >= size.Height)
                point.Y = size.Height;

            return new Point(point.X, point.Y);
        }


        /// <summary>
        /// Calculate distance between to points
        /// </summary>
        /// <param name="pnt1">Point 1</param>
        /// <param name="pnt2">Point 2</param>
        /// <returns>distance between point 1 and point 2</returns>
        public static double CalculateDistance(Point pnt1, Point pnt2)
        {
            

            // The axis-aligned shortcuts give the same result as the general formula. For example,
            // (0,0) and (3,4) are 5 apart.
            if (pnt1.X == pnt2.X)
            {
                return Math.Abs(pnt1.Y - pnt2.Y);
            }

            else if (pnt1.Y == pnt2.Y)
            {
                return Math.Abs(pnt1.X - pnt2.X);
            }
            else
            {
                return Math.Sqrt(Math.Pow(pnt1.X - pnt2.X, 2) + Math.Pow(pnt1.Y - pnt2.Y, 2));

            }


        }

        /// <summary>
        /// Retrieves the file name from path.
        /// </summary>
        /// <param name="path">The file path (relative or absolute)</param>
        /// <returns>
        /// the file name if the path is valid
        /// else null.
        /// </returns>
        public static string RetrieveFileNameFromPath(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return null;
            }
            // Only backslash is a separator, so "C:\a\b.png" gives "b.png", a path with forward
            // slashes comes back whole, and a trailing backslash gives an empty string.
            char [] sepr = {'\\'};
            string[] retCollection = path.Split(sepr);
            if (retCollection.Length == 0)
                return null;

            return retCollection[retCollection.Length - 1];
        }

        /// <summary>
        /// cheching valid of file name.
        /// </summary>
        /// <param name="FileName">File name to check.</param>
        /// <returns>true if file name is ok.</returns>
        public static bool CheckAvailableFileName(String FileName)
        {
            // Rejects | : * ? < > " \ and /. An empty name passes, and a null name throws.
            string BadCharacters = "|:*?<>";
            int nUpperBoundIndex = -1;
            nUpperBoundIndex = FileName.IndexOfAny(BadCharacters.ToCharArray());
            if (nUpperBoundIndex != -1)
                return false;
            if (FileName.IndexOf('\"') != -1)
                return false;
            if (FileName.IndexOf('\\') != -1)
                return false;
            if (FileName.IndexOf('/') != -1)
                return false;
            return true;
        }

        /// <summary>
        /// Convert filename with path to byte array
        /// </summary>
        /// <param name="filePath">image file</param>
        /// <returns>image in byte representation</returns>
        public static Byte[] ConvertFilePathToByteArray(String filePath)
        {
            try
            {
                System.IO.FileInfo fileInfo = new FileInfo(filePath);
                // The length is read before the file is opened. Convert.ToInt32 throws
                // OverflowException for files over int.MaxValue bytes.
                long numBytes = fileInfo.Length;
                // Opne file for reading
                System.IO.FileStream fStream = new System.IO.FileStream(filePath, 
                System.IO.FileMode.Open, System.IO.FileAccess.Read);
                // Create a binary reader for reding the file
                System.IO.BinaryReader br = new System.IO.BinaryReader(fStream);
                // Read contents of file into byte array.
                Byte[] bytes = br.ReadBytes(Convert.ToInt32(numBytes));
                // Release resources.
                fileInfo = null;
                fStream.Close();
                fStream.Dispose();
                br.Close();

                return bytes;
            }
            catch
            {
                throw;
            }
        }




    }
}
