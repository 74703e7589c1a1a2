/*
 * Keeps a crop window that follows the first tracked box from frame to frame. CroppedRect_ is the
 * crop actually applied to each frame, and PreviewCroppedRect_ holds the last candidate crop,
 * which each new crop is compared against. On the first call with boxes, both crop methods compute
 * CroppedRect_ from the image size and the boxes, then seed the preview. On later calls
 * CreateNewCropRect uses the VirtualPTZParameters thresholds to decide whether to move the applied
 * crop or only update the preview. This state carries over between calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using MiraTia.Data.Contracts.MetadataHelper;
using WSManager.ViGateway;
using WPFUtils;


namespace RalleBex.Data
{
    public class CropVideoManager
    {
        #region private members
        /// <summary>
        /// Supplies OptimalZoomRatio to GetCroppedRectangle, and BoundingZoomRatio and
        /// CenterZoomRatio, which are read as percentages.
        /// </summary>
        private VirtualPTZParameters VirtualPTZParameters_;

        /// <summary>
        /// A width of zero means no preview exists yet, and CreateNewCropRect is skipped while that
        /// is so.
        /// </summary>
        private Rectangle PreviewCroppedRect_;
        /// <summary>
        /// A width of zero makes the next crop call compute this rectangle from the boxes.
        /// </summary>
        private Rectangle CroppedRect_;
        #endregion

        #region properties
        public VirtualPTZParameters VirtualPTZParameters
        {
            get
            {
                return VirtualPTZParameters_;
            }
            set
            {
                VirtualPTZParameters_ = value;
            }
        }
        public Rectangle CroppedRect
        {
            get
            {
                return CroppedRect_;
            }
            set
            {
                CroppedRect_ = value;
            }
        }

        public Rectangle PreviewCroppedRect
        {
            get
            {
                return PreviewCroppedRect_;
            }
            set
            {
                PreviewCroppedRect_ = value;
            }
        }

        #endregion

        #region constructor
        public CropVideoManager(VirtualPTZParameters virtualPTZParameters)
        {
            VirtualPTZParameters_ = virtualPTZParameters;
            // A default Rectangle has zero width, which is what triggers the first computed crop.
            CroppedRect_ = new Rectangle();
            PreviewCroppedRect_ = new Rectangle();
        }
        #endregion

        #region methods

        /// <summary>
        /// With null boxes the current CroppedRect_ is applied unchanged; before any crop has been
        /// computed, that is the empty rectangle. With boxes, the first call computes the crop and
        /// seeds the preview, and every later call runs CreateNewCropRect first.
        /// </summary>
        public ImageSource CropImageByRectangle(BitmapFrame image, List<Box> boxes, uint cropWidth, uint cropHeight)
        {
            if (boxes != null)
            {
                if (CroppedRect_.Width == 0)
                {
                    CroppedRect_ = MetadataHelperUtils.GetCroppedRectangle(image.Width, image.Height, boxes, cropWidth, cropHeight, VirtualPTZParameters_.OptimalZoomRatio);
                }

                if (PreviewCroppedRect_.Width > 0 && PreviewCroppedRect_.Height > 0)
                {
                    CreateNewCropRect(VirtualPTZParameters_, image.Width, image.Height, boxes, cropWidth, cropHeight);
                }

                // The preview is overwritten with the applied crop on every call, so a
                // preview-only update made by CreateNewCropRect does not carry into the next frame
                // on this path.
                PreviewCroppedRect_ = CroppedRect_;
            }

            return MetadataHelperUtils.CropBitmapFrameToBitmapImage(image, CroppedRect_);
        }

        /// <summary>
        /// An empty boxes list leaves both rectangles as they are, because only boxes[0] is tracked.
        /// </summary>
        private void CreateNewCropRect(VirtualPTZParameters virtualPTZParameters, double imageWidth, double imageHeight, List<Box> boxes, uint cropWidth, uint cropHeight)
        {
            if (boxes.Count == 0)
            {
                return;
            }
            //get the bounding box inside the current crop
            Box currentBb = MetadataHelperUtils.GetDrawCroppedBoxbySize(imageWidth, imageHeight, CroppedRect_.Width, CroppedRect_.Height, CroppedRect_, boxes[0]);



            // If the recomputed crop equals the preview, both rectangles stay as they are.
            Rectangle newCrop = MetadataHelperUtils.GetCroppedRectangle(imageWidth, imageHeight, boxes, cropWidth, cropHeight, virtualPTZParameters.OptimalZoomRatio);
            if (PreviewCroppedRect_ == newCrop)
            {
                return;
            }

            // Example: CenterZoomRatio 20 gives 0.2. With cropWidth 640, the box centre may move
            // more than 128 px from 320 before the horizontal test fires. cropWidth / 2 is
            // unsigned integer division, so an odd width such as 641 also gives 320.
            double boundingZoomRatio = virtualPTZParameters.BoundingZoomRatio / 100d;
            double centerZoomRatio = virtualPTZParameters.CenterZoomRatio / 100d;

            double currentBbWidth = currentBb.Right - currentBb.Left;
            double currentBbHeight = currentBb.Bottom - currentBb.Top;
            double currentBbX = currentBb.Left + currentBbWidth / 2;
            double currentBbY = currentBb.Top + currentBbHeight / 2;

            // Records whether either axis test fired; if one did, the edge-overflow fallback below
            // is skipped.
            bool isSet = false;
            //center: must be first!
            if (Math.Abs(cropWidth / 2 - currentBbX) > centerZoomRatio * cropWidth ||
                currentBbWidth > boundingZoomRatio * cropWidth)
            {
                // When both the new crop and the preview sit at the left image edge (X == 0), only
                // the preview moves and the applied crop stays put. Otherwise the applied crop
                // jumps to newCrop.
                if (newCrop.X == 0 && PreviewCroppedRect_.X == 0)
                {
                    PreviewCroppedRect_ = newCrop;
                }
                else
                {
                    CroppedRect_ = newCrop;
                }
                isSet = true;
            }

            // Same test on the vertical axis, using Y and cropHeight. Both axes can fire on one
            // frame; the second assignment then repeats or overrides the first.
            if (Math.Abs(cropHeight / 2 - currentBbY) > centerZoomRatio * cropHeight ||
                currentBbHeight > boundingZoomRatio * cropHeight)
            {
                if (newCrop.Y == 0 && PreviewCroppedRect_.Y == 0)
                {
                    PreviewCroppedRect_ = newCrop;
                }
                else
                {
                    CroppedRect_ = newCrop;
                }
                isSet = true;
            }

            if (isSet == true)
            {
                return;
            }

            // Neither axis fired. If the box reaches past the crop's right side, or starts below
            // the crop height, the new crop is applied; otherwise it is kept only as the preview.
            if (currentBb.Right > cropWidth || currentBb.Top > cropHeight)
            {
                CroppedRect_ = newCrop;
                return;
            }
            PreviewCroppedRect_ = newCrop;

        }


        /// <summary>
        /// Same flow as CropImageByRectangle but for System.Drawing bitmaps. Here the preview is
        /// seeded only while its width is zero, so preview updates from CreateNewCropRect remain
        /// for the next frame's comparison.
        /// </summary>
        public Bitmap CropBitmapByRectangle(Bitmap image, List<Box> boxes, uint cropWidth, uint cropHeight)
        {
            if (boxes != null)
            {
                if (CroppedRect_.Width == 0)
                {
                    CroppedRect_ = MetadataHelperUtils.GetCroppedRectangle(image.Width, image.Height, boxes, cropWidth, cropHeight, VirtualPTZParameters_.OptimalZoomRatio);
                }

                if (PreviewCroppedRect_.Width > 0 && PreviewCroppedRect_.Height > 0)
                {
                    CreateNewCropRect(VirtualPTZParameters_, image.Width, image.Height, boxes, cropWidth, cropHeight);
                }

                if (PreviewCroppedRect_.Width == 0)
                {
                    PreviewCroppedRect_ = CroppedRect_;
                }

            }

            return MetadataHelperUtils.CropImage(image, CroppedRect_);
        }

        #endregion
    }
}
