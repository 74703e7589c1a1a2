/*
 * Prepares an object thumbnail. InitObjectMetadata stores the metadata and crops its reference
 * image to fit Canvas_Thumb around the object boxes. It then replaces ReferenceImage with the crop
 * and builds EventRectangle, a StreamGeometry outlining the object inside the cropped image. Both
 * results are exposed as dependency properties.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalleBex.Data;
using WSManager.ViGateway;
using System.Windows.Media.Imaging;
using MiraTia.Data.Contracts.MetadataHelper;
using System.Drawing;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Interaction logic for SimilarObjectMode.xaml
    /// </summary>
    public partial class SimilarObjectMode : UserControl
    {
        public SimilarObjectMode()
        {
            Metadata = null;
            InitializeComponent();
        }

        /// <summary>
        /// Must be set before InitObjectMetadata is called with a reference image, because its
        /// ThumbnailBorderLimit feeds the crop calculation.
        /// </summary>
        public WPFUtils.VirtualPTZParameters Virtual_PTZParameters{ get; set; }

        /// <summary>
        /// Each call crops whatever ReferenceImage currently holds and overwrites it, so repeated
        /// calls on the same metadata crop an already cropped image. Without a reference image,
        /// EventRectangle stays null. Any exception while cropping or drawing is caught and
        /// ignored.
        /// </summary>
        public void InitObjectMetadata(ObjectMetaData md)
        {
            Metadata = md;
            EventRectangle = null;
            if (Metadata.ReferenceImage != null)
            {
                try
                {
                    EventRectangle = new StreamGeometry();
                    using (StreamGeometryContext targetImageGeoContext_ = EventRectangle.Open())
                    {
                        Rectangle cropRectangle;
                        List<Box> mds = new List<Box>();
                        foreach (var obj in Metadata.QueryResultObjects)
                        {
                            mds.Add(obj.ObjectInstanceOnEvent.BoundingBox);
                        }

                        // For unzoomed metadata, the crop covers the bounding boxes of all
                        // QueryResultObjects in full-resolution coordinates, while only the event
                        // object's own box is drawn.
                        if (!Metadata.ZoomedThumb)
                        {
                            cropRectangle = MetadataHelperUtils.GetCroppedRectangle(Metadata.ImageResolution.Width, Metadata.ImageResolution.Height,
                            mds,
                            (uint)Canvas_Thumb.Width, (uint)Canvas_Thumb.Height,
                            Virtual_PTZParameters.ThumbnailBorderLimit);

                            BitmapFrame frame = BitmapFrame.Create((BitmapSource)Metadata.ReferenceImage);
                            Metadata.ReferenceImage = MetadataHelperUtils.CropBitmapFrameToBitmapImage(frame, cropRectangle);

                            MetadataHelperUtils.DrawCroppedBox(Metadata.ImageResolution.Width, Metadata.ImageResolution.Height,
                               Canvas_Thumb.Width, Canvas_Thumb.Height,
                               cropRectangle, md.ObjectInstanceOnEvent.BoundingBox, targetImageGeoContext_);
                        }
                        else
                        {
                            // For zoomed metadata, the existing EventRectangle bounds, in
                            // reference-image pixels, become one box in fractions of the image
                            // size. For example, a left bound of 40 on a 400-pixel-wide image
                            // gives Left 0.1. That single box both drives the crop and is drawn.
                            List<Box> mds1 = new List<Box>();
                            Box mda = new Box();
                            double width_ = Metadata.ReferenceImage.Width;
                            double height_ = Metadata.ReferenceImage.Height;
                            mda.Left = (float)Metadata.EventRectangle.Bounds.Left / (float)width_;
                            mda.Top = (float)Metadata.EventRectangle.Bounds.Top / (float)height_;
                            mda.Right = (float)Metadata.EventRectangle.Bounds.Right / (float)width_;
                            mda.Bottom = (float)Metadata.EventRectangle.Bounds.Bottom / (float)height_;
                            mds1.Add(mda);

                            cropRectangle = MetadataHelperUtils.GetCroppedRectangle(Metadata.ReferenceImage.Width, Metadata.ReferenceImage.Height,
                            mds1,
                            (uint)Canvas_Thumb.Width, (uint)Canvas_Thumb.Height,
                            Virtual_PTZParameters.ThumbnailBorderLimit);

                            BitmapFrame frame = BitmapFrame.Create((BitmapSource)Metadata.ReferenceImage);
                            Metadata.ReferenceImage = MetadataHelperUtils.CropBitmapFrameToBitmapImage(frame, cropRectangle);

                            MetadataHelperUtils.DrawCroppedBox(width_, height_,
                               Canvas_Thumb.Width, Canvas_Thumb.Height,
                               cropRectangle, mda, targetImageGeoContext_);
                        }
                        targetImageGeoContext_.Close();
                    }
                }
                catch
                {
                }
            }
        }
        
        #region Metadata Dependency Property
        public static readonly DependencyProperty MetadataProperty =
           DependencyProperty.Register("Metadata", typeof(ObjectMetaData),
           typeof(SimilarObjectMode), new UIPropertyMetadata());

        public ObjectMetaData Metadata
        {
            set { SetValue(MetadataProperty, value); }
            get { return (ObjectMetaData)GetValue(MetadataProperty); }
        }
        #endregion

        #region EventRectangle Dependency Property
        public static readonly DependencyProperty EventRectangleProperty =
           DependencyProperty.Register("EventRectangle", typeof(StreamGeometry),
           typeof(SimilarObjectMode), new UIPropertyMetadata());

        public StreamGeometry EventRectangle
        {
            set { SetValue(EventRectangleProperty, value); }
            get { return (StreamGeometry)GetValue(EventRectangleProperty); }
        }
        #endregion
    }

}
