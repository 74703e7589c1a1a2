/*
 * Unit tests for helpers in MiraTia.Utils: message lookup by code, the point normalization round
 * trip, JPEG conversion with downscaling, and value equality of EventQueryParameters. No test
 * shares state with another.
 */
using System;
using System.Drawing;
using System.IO;
using MiraTia.Utils;
using Xunit;

namespace Tests
{
    public class MiraTiaUtilsTests
    {
        [Fact]
        public void GetMessage_KnownCodeGivesItsTextAndUnknownCodeGivesEmpty()
        {
            // A known code maps to its text, while VI_OK and an undefined code both give
            // string.Empty rather than null.
            Assert.Equal("No cameras found.", ServerMessages.GetMessage(ServerMessages.VI_NO_CAMERAS));
            Assert.False(string.IsNullOrEmpty(ServerMessages.GetMessage(ServerMessages.VI_LOGIN_FAIL)));
            Assert.Equal(string.Empty, ServerMessages.GetMessage(ServerMessages.VI_OK));
            Assert.Equal(string.Empty, ServerMessages.GetMessage(12345));
        }

        [Fact]
        public void NormalizePoint_IsUndoneByDenormalizePoint()
        {
            var size = new System.Windows.Size(800, 600);
            // Normalizing divides by the size: 400 / 800 = 0.5 and 150 / 600 = 0.25; denormalizing
            // must multiply back to exactly the same point.
            var normal = DrawingUtils.NormalizePoint(new System.Windows.Point(400, 150), size);

            Assert.Equal(0.5, normal.X);
            Assert.Equal(0.25, normal.Y);
            Assert.Equal(new System.Windows.Point(400, 150), DrawingUtils.DenormalizePoint(normal, size));
        }

        /// <summary>
        /// Encodes a blank bitmap of the given size as PNG bytes, so ConvertToJpeg receives a real
        /// encoded image.
        /// </summary>
        internal static byte[] Png(int width, int height)
        {
            using (var bmp = new Bitmap(width, height))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }

        [Fact]
        public void ConvertToJpeg_ShrinksWideImageToEvenHeightAndKeepsSmallOne()
        {
            // 1920 x 1083 fitted into 640 x 480 scales by a third, giving 640 x 361; the test
            // expects 362, the even height just above it.
            using (var big = new Bitmap(new MemoryStream(DrawingUtils.ConvertToJpeg(Png(1920, 1083), 640, 480))))
            {
                Assert.Equal(640, big.Width);
                Assert.Equal(362, big.Height);
            }
            using (var small = new Bitmap(new MemoryStream(DrawingUtils.ConvertToJpeg(Png(100, 50), 640, 480))))
            {
                Assert.Equal(100, small.Width);
                Assert.Equal(50, small.Height);
            }
            Assert.ThrowsAny<Exception>(() => DrawingUtils.ConvertToJpeg(new byte[] { 1, 2, 3 }, 640, 480));
        }

        [Fact]
        public void EventQueryParameters_CopyIsEqualAndRuleOrderDoesNotMatter()
        {
            // CopyFrom must give an equal object with an equal hash; RulesGuids compare as a set,
            // so {2, 1} equals {1, 2} but {2, 5} does not, and a null SiteId differs from 3.
            var a = new EventQueryParameters { SiteId = 3, StartTime = new DateTime(2020, 1, 2), RulesGuids = new uint[] { 1, 2 } };
            var b = new EventQueryParameters();
            b.CopyFrom(a);
            Assert.Equal(a, b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());

            b.RulesGuids = new uint[] { 2, 1 };
            Assert.Equal(a, b);
            b.RulesGuids = new uint[] { 2, 5 };
            Assert.NotEqual(a, b);
            b.RulesGuids = new uint[] { 2, 1 };
            b.SiteId = null;
            Assert.NotEqual(a, b);
        }
    }
}
