using System.Drawing.Imaging;
using System.IO;

namespace MapManagementView
{
    public static class Utils
    {
        /// <summary>
        /// The image format of a map file, by its extension in any case; null when the file is not
        /// one of the image types the map list accepts.
        /// </summary>
        public static ImageFormat GetImageFormat(string fileName)
        {
            switch (new FileInfo(fileName).Extension.ToLower())
            {
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".gif":
                    return ImageFormat.Gif;
                case ".jpeg":
                case ".jpg":
                case ".jif":
                case ".jfif":
                    return ImageFormat.Jpeg;
                case ".png":
                    return ImageFormat.Png;
                default:
                    return null;
            }
        }
    }
}
