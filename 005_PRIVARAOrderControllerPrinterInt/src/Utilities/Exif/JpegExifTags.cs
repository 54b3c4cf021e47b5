/*
 * Defines named metadata query paths for EXIF tags in JPEG and TIFF images. Each is built by
 * MetadataPath.Create from an inherited directory base path (IFD_0th, ExifIFD or IFD_1st) and the
 * inherited TagSectionFormat, filled in with the tag's decimal number. Every entry holds both a
 * JPEG and a TIFF path, so callers such as CopyTo can pick the right one for each image at run
 * time.
 */
namespace PRIVARA.OrderController.PrinterInterface.Utilities.Exif
{
    class JpegExifTags : ExifTags
    {
        #region ctor
        public JpegExifTags()  { }
        #endregion

        #region uint16 Tags

        // IFD 0th
        public readonly static MetadataPath Orientation = MetadataPath.Create(IFD_0th, TagSectionFormat, "274");
        /// <summary>
        /// Tag numbers are decimal EXIF tag ids. The same id under a different directory base gives
        /// a different path, as the Thumb entries below show.
        /// </summary>
        public readonly static MetadataPath XResolution = MetadataPath.Create(IFD_0th, TagSectionFormat, "282");
        public readonly static MetadataPath YResolution = MetadataPath.Create(IFD_0th, TagSectionFormat, "283");
        public readonly static MetadataPath ResolutionUnit = MetadataPath.Create(IFD_0th, TagSectionFormat, "296");
        public readonly static MetadataPath Software = MetadataPath.Create(IFD_0th, TagSectionFormat, "305");
        public readonly static MetadataPath DateTime = MetadataPath.Create(IFD_0th, TagSectionFormat, "306");
        public readonly static MetadataPath YCbCrPositioning = MetadataPath.Create(IFD_0th, TagSectionFormat, "531");

        // IFD Exif
        public readonly static MetadataPath UserComment = MetadataPath.Create(ExifIFD, TagSectionFormat, "37510");
        /// <summary>
        /// These entries share the ExifIFD base, so they address the Exif sub-directory rather than
        /// the main image directory.
        /// </summary>
        public readonly static MetadataPath ColorSpace = MetadataPath.Create(ExifIFD, TagSectionFormat, "40961");
        public readonly static MetadataPath PixelXDimension = MetadataPath.Create(ExifIFD, TagSectionFormat, "40962");
        public readonly static MetadataPath PixelYDimension = MetadataPath.Create(ExifIFD, TagSectionFormat, "40963");
        public readonly static MetadataPath CustomRendered = MetadataPath.Create(ExifIFD, TagSectionFormat, "41985");

        // IFD 1st
        public readonly static MetadataPath OrientationThumb = MetadataPath.Create(IFD_1st, TagSectionFormat, "274");
        /// <summary>
        /// These use the same tag ids as the 0th-directory fields above, but sit under IFD_1st, the
        /// directory that holds the thumbnail's tags.
        /// </summary>
        public readonly static MetadataPath SoftwareThumb = MetadataPath.Create(IFD_1st, TagSectionFormat, "305");
        public readonly static MetadataPath DateTimeThumb = MetadataPath.Create(IFD_1st, TagSectionFormat, "306");
        public readonly static MetadataPath YCbCrPositioningThumb = MetadataPath.Create(IFD_1st, TagSectionFormat, "531");
        #endregion

        #region other Tags

        // IFD 1st
        public readonly static MetadataPath IFDThumb = IFD_1st;
        #endregion
    }
}
