/*
 * Writes one bitmap frame to a stream as raw 24-bit RGB rows with no header, after optional
 * rotation, color conversion and resizing. Save wraps the frame in a chain of WPF bitmap sources,
 * then reads one row at a time with CopyPixels and writes 3 bytes per pixel. Rows go through
 * ExResize when the target size differs from the source. Each row's copy and write runs under
 * Try2Times, which forces a garbage collection and retries once if it fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;

namespace PRIVARA.OrderController.Imaging {
    public sealed class RgbBitmapEncoder {
        public RgbBitmapEncoder() {
            Frames = new List<BitmapFrame>();
            RotationAngle = 0.0;
        }

        public IList<BitmapFrame> Frames { get; private set; }
        public ColorContext PrintColorContext { get; set; } // null：補正なし
        public int DstWidth { get; set; }
        public int DstHeight { get; set; }
        public double RotationAngle { get; set; }
        public void Save(Stream in_stream) {
            // case: not supported
            if (Frames.Count != 1) {
                // An empty frame list or one with more than one frame throws here, before any
                // bytes are written.
                throw new NotSupportedException();
            }
            // BitmapSource
            BitmapSource bitmap = new FormatConvertedBitmap(Frames.First(), PixelFormats.Rgb24, null, 0.0);
            // Rotation
            if (this.RotationAngle != 0.0) {
                // Rotation comes before color conversion and resizing, so at 90 degrees the
                // PixelWidth and PixelHeight read below are the rotated, swapped dimensions.
                bitmap = new TransformedBitmap(bitmap, new RotateTransform(this.RotationAngle, 0.5, 0.5));
            }
            // Color
            if (null != this.PrintColorContext) {
                // The pixels are taken to be in ImageSourceController.AdobeColorContext and
                // converted into the print profile. The output stays Rgb24, so the
                // 3-bytes-per-pixel row math below still holds.
                bitmap = new ColorConvertedBitmap(bitmap, ImageSourceController.AdobeColorContext
                                                        , this.PrintColorContext, PixelFormats.Rgb24);
            }
            // resize
            int dstWidth = this.DstWidth;
            int dstHeight = DstHeight;
            if (this.DstWidth != bitmap.PixelWidth || dstHeight != bitmap.PixelHeight) {
                using (var resize = new ExResize()) {
                    resize.BeginInit();
                    resize.SrcImageInfo = new ExRImageInfo {
                        Width = bitmap.PixelWidth,
                        Height = bitmap.PixelHeight,
                        Format = bitmap.Format,
                    };
                    resize.DstImageInfo = new ExRImageInfo {
                        Width = dstWidth,
                        Height = dstHeight,
                        Format = bitmap.Format,
                    };
                    resize.EndInit();

                    // This rectangle is one pixel high, and its Y moves on each pass. For example,
                    // a 1000-pixel-wide image gets a 3000-byte source row buffer.
                    Int32Rect rc = new Int32Rect(0, 0, bitmap.PixelWidth, 1);
                    var src_buf = new byte[bitmap.PixelWidth * 3];
                    var dst_buf = new byte[dstWidth * 3];

                    for (int y = 0; y < bitmap.PixelHeight; ++y) {
                        rc.Y = y;
                        Try2Times(() => {
                            bitmap.CopyPixels(rc, src_buf, bitmap.PixelWidth * 3, 0);
                            // The value SetLine returns is used as the number of output rows to
                            // pull with GetLine, so one input row can produce zero or more written
                            // rows.
                            for (int i = resize.SetLine(src_buf); i > 0; --i) {
                                resize.GetLine(dst_buf);
                                in_stream.Write(dst_buf, 0, dstWidth * 3);
                            }
                        });
                    }
                 }
            }
            else {
                Int32Rect rc = new Int32Rect(0, 0, bitmap.PixelWidth, 1);
                var dst_buf = new byte[bitmap.PixelWidth * 3];
                for (int y = 0; y < bitmap.PixelHeight; ++y) {
                    rc.Y = y;
                    Try2Times(() => {
                        // On this branch dstWidth equals PixelWidth, so writing dstWidth*3 bytes
                        // sends the whole row buffer.
                        bitmap.CopyPixels(rc, dst_buf, bitmap.PixelWidth * 3, 0);
                        in_stream.Write(dst_buf, 0, dstWidth * 3);
                    });
                }
            }
        }

        /// <summary>
        /// Runs the delegate. On its first exception it runs a full collection and the pending
        /// finalizers, then runs the delegate again. A second exception is rethrown to the caller.
        /// </summary>
        private void Try2Times(TryMethod method) {
            int count = 2;
            while (count > 0) {
                try {
                    method();
                }
                catch (Exception) {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    if (--count <= 0) {
                        throw;
                    }
                    continue;
                }
                break;
            }
        }
        private delegate void TryMethod();
    }
}
