/*
 * Builds Exif metadata for a JPEG output image from a source BitmapMetadata and a description of
 * the processed image. Make first runs the base step, then writes values derived from
 * ImageProcessingInfo plus fixed Exif codes into the destination metadata, and returns a clone of
 * it.
 */
using System;
using System.Windows.Media.Imaging;

namespace PRIVARA.OrderController.PrinterInterface.Utilities.Exif
{
    class JpegExifMaker : ExifMaker
    {
        #region Public
        public JpegExifMaker(BitmapMetadata in_srcMetadata, ImageProcessingInfo in_ipInfo) : base("jpg", in_srcMetadata)
        {
            _ipInfo = in_ipInfo;
        }
        public override BitmapMetadata Make()
        {
            // Must come first: every update below writes into _dstMetadata, which this class never
            // creates itself; the returned value is not used.
            base.Make();
            ulong dpi = _ipInfo.Dpi.ToRational();
            // Captured once so the 0th IFD and thumbnail DateTime values match.
            string now = DateTime.Now.ToString(DateTimeFormat);

            // IFD: 0th
            _dstMetadata.Update(JpegExifTags.Orientation.Jpeg, Orientation.Rot0);
            _dstMetadata.Update(JpegExifTags.XResolution.Jpeg, dpi);
            _dstMetadata.Update(JpegExifTags.YResolution.Jpeg, dpi);
            _dstMetadata.Update(JpegExifTags.ResolutionUnit.Jpeg, ResolutionUnit.Inch);
            _dstMetadata.Update(JpegExifTags.Software.Jpeg, Software);
            _dstMetadata.Update(JpegExifTags.DateTime.Jpeg, now);
            _dstMetadata.Update(JpegExifTags.YCbCrPositioning.Jpeg, YCbCrPositioning.CoSited);
            // IFD: Exif, IFD: Exif/Interop
            _dstMetadata.Update(JpegExifTags.UserComment.Jpeg, _ipInfo.Origin.ToUTF16BEBOM());
            // Written as the Exif ColorSpace code: 1 when the info says sRGB, otherwise 65535.
            _dstMetadata.Update(JpegExifTags.ColorSpace.Jpeg, _ipInfo.IsSRGBColorSpace ? ExifMaker.ColorSpace.sRGB : ExifMaker.ColorSpace.Uncalibrated);
            _dstMetadata.Update(JpegExifTags.PixelXDimension.Jpeg, _ipInfo.Width);
            _dstMetadata.Update(JpegExifTags.PixelYDimension.Jpeg, _ipInfo.Height);
            _dstMetadata.Update(JpegExifTags.CustomRendered.Jpeg, CustomRendered.Special);
            // IFD: 1st
            if (_ipInfo.ThumbExists)
            {
                // The thumbnail IFD gets the same orientation, software, time and positioning
                // values as the 0th IFD.
                _dstMetadata.Update(JpegExifTags.OrientationThumb.Jpeg, Orientation.Rot0);
                _dstMetadata.Update(JpegExifTags.SoftwareThumb.Jpeg, Software);
                _dstMetadata.Update(JpegExifTags.DateTimeThumb.Jpeg, now);
                _dstMetadata.Update(JpegExifTags.YCbCrPositioningThumb.Jpeg, YCbCrPositioning.CoSited);
            }
            else
            {
                // ThumbがなければIFD: 1stを削除
                _dstMetadata.RemoveQuery(JpegExifTags.IFDThumb.Jpeg);
            }
            // The clone gives the caller a separate copy, so later changes to _dstMetadata do not
            // reach metadata already returned.
            return _dstMetadata.Clone();
        }
        #endregion

        #region Private
        private readonly ImageProcessingInfo _ipInfo;
        #endregion

        #region Struct
        /// <summary>
        /// A value type: the constructor stores a copy, so changing the caller's variable
        /// afterwards does not affect this maker.
        /// </summary>
        public struct ImageProcessingInfo
        {
            public string Origin { get; set; }
            public uint Width { get; set; }
            public uint Height { get; set; }
            public double Dpi { get; set; }
            public bool IsSRGBColorSpace { get; set; }
            public bool ThumbExists { get; set; }
        }
        #endregion
    }
}
