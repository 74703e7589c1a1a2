namespace WPFUtils
{
    /// <summary>
    /// Settings for cropping an object's view out of the full frame (virtual PTZ). The ratios
    /// are percentages of the crop.
    /// </summary>
    public class VirtualPTZParameters
    {
        /// <summary>
        /// Percentage of the crop the objects' box should fill on a thumbnail.
        /// </summary>
        public uint ThumbnailBorderLimit { get; set; }
        public uint OptimalZoomRatio { get; set; }
        public uint CenterZoomRatio { get; set; }
        public uint BoundingZoomRatio { get; set; }

        public void InitVirtualPTZParameters(uint thumbnailBorderLimit, uint optimalZoomRatio, uint centerZoomRatio, uint boundingZoomRatio)
        {
            ThumbnailBorderLimit = thumbnailBorderLimit;
            OptimalZoomRatio = optimalZoomRatio;
            CenterZoomRatio = centerZoomRatio;
            BoundingZoomRatio = boundingZoomRatio;
        }
    }
}
