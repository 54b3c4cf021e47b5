/*
 * Provides the common base for Exif metadata makers and the list of Exif tag queries they hand to
 * MetadataMaker. The static constructor builds one product-and-version string per process, which
 * derived makers write as the Software value. Every ExifMaker passes its container format and
 * source BitmapMetadata to the base along with ExifTags.CopyTags, so all Exif makers share one tag
 * list. The nested enums hold the Exif code values that derived makers write.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Media.Imaging;

namespace PRIVARA.OrderController.PrinterInterface.Utilities.Exif
{
    /// <summary>
    /// Abstract and without a Make of its own; it adds the Software string, the date layout and the
    /// code enums for derived makers such as the JPEG one.
    /// </summary>
    abstract class ExifMaker : MetadataMaker
    {
        /// <summary>
        /// Exif date-time layout: colons separate the date parts as well as the time, giving 19
        /// characters.
        /// </summary>
        protected const string DateTimeFormat = @"yyyy:MM:dd HH:mm:ss";
        /// <summary>
        /// Starts empty and is replaced once in the static constructor; derived classes only read
        /// it.
        /// </summary>
        protected static readonly string Software = string.Empty;

        #region Constructor
        /// <summary>
        /// Runs once before the type is first used. It looks for the file named by the ExifSoftware
        /// setting in the current working directory, not the executable's folder, and falls back to
        /// the running assembly's own file when that path does not exist. If GetVersionInfo throws,
        /// the exception surfaces as a TypeInitializationException and the type stays unusable for
        /// the rest of the process.
        /// </summary>
        static ExifMaker()
        {
            string file = System.IO.Path.Combine(Environment.CurrentDirectory, Properties.Settings.Default.ExifSoftware);
            if (!System.IO.File.Exists(file))
            {
                file = Assembly.GetExecutingAssembly().Location;
            }
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(file);
            // Example: ProductName "Foo" and ProductVersion "2.1.0" give "Foo version 2.1.0"; a
            // field missing from the version resource comes out empty.
            Software = string.Format("{0} version {1}", info.ProductName, info.ProductVersion);
        }
        /// <summary>
        /// The container format and source metadata pass straight through; the only Exif-specific
        /// input given to the base is CopyTags.
        /// </summary>
        public ExifMaker(string in_containerFormat, BitmapMetadata in_srcMetadata)
            : base(in_containerFormat, in_srcMetadata, ExifTags.CopyTags)
        {
        }
        #endregion

        #region enum
        /// <summary>
        /// Values are the Exif Orientation codes, not a sequence: 1 is upright, 3 is a half turn, 6
        /// and 8 are the quarter turns, and 2, 4, 5 and 7 add a horizontal mirror. Renumbering
        /// changes what ends up in files.
        /// </summary>
        protected enum Orientation { Rot0 = 1, Rot90 = 6, Rot180 = 3, Rot270 = 8, FlipH_Rot0 = 2, FlipH_Rot90 = 7, FlipH_Rot180 = 4, FlipH_Rot270 = 5 }
        /// <summary>
        /// Exif ResolutionUnit codes; code 1, no unit, has no member.
        /// </summary>
        protected enum ResolutionUnit { Inch = 2, Centimeter = 3 }
        protected enum YCbCrPositioning { Centered = 1, CoSited = 2 }
        /// <summary>
        /// 0xFFFF is 65535, the Exif code for a color space other than sRGB.
        /// </summary>
        protected enum ColorSpace { sRGB = 0x1, Uncalibrated = 0xFFFF }
        /// <summary>
        /// Special (1) marks the image as having had custom processing.
        /// </summary>
        protected enum CustomRendered { Normal = 0, Special = 1 }
        #endregion
    }

    class ExifTags
    {
        /// <summary>
        /// Each root is given as two WIC query strings: the first sits under a JPEG APP1 segment,
        /// the second lacks that prefix, as in TIFF-style containers. Single-tag paths in CopyTags
        /// are built from these roots.
        /// </summary>
        protected static readonly MetadataPath IFD_0th = MetadataPath.Create("/app1/ifd", "/ifd");
        protected static readonly MetadataPath ExifIFD = MetadataPath.Create("/app1/ifd/exif", "/ifd/exif");
        protected static readonly MetadataPath GPSIFD = MetadataPath.Create("/app1/ifd/gps", "/ifd/gps");
        protected static readonly MetadataPath InteropIFD = MetadataPath.Create("/app1/ifd/exif/interop", "/ifd/exif/interop");
        /// <summary>
        /// Unlike the other roots, the two forms differ by more than the /app1 prefix: /app1/thumb
        /// against /ifd/thumb.
        /// </summary>
        protected static readonly MetadataPath IFD_1st = MetadataPath.Create("/app1/thumb", "/ifd/thumb");
        /// <summary>
        /// In composite-format syntax the doubled braces are literal, so tag 270 formats as
        /// /{ushort=270}, the WIC query for a tag by numeric ID.
        /// </summary>
        protected static readonly string TagSectionFormat = "/{{ushort={0}}}";

        /// <summary>
        /// Most entries address one tag by ID under a root; GPSIFD and InteropIFD are whole IFD
        /// roots, so those subtrees are addressed as a unit. The 0th and 1st IFD entries share IDs
        /// 270 to 33432 and differ only by root.
        /// </summary>
        public static readonly List<MetadataPath> CopyTags = new List<MetadataPath>()
        {
            MetadataPath.Create(IFD_0th, TagSectionFormat, "270"), // { "ImageDescription" },
            MetadataPath.Create(IFD_0th, TagSectionFormat, "271"), // { "Make" },
            MetadataPath.Create(IFD_0th, TagSectionFormat, "272"), // { "Model" },
            MetadataPath.Create(IFD_0th, TagSectionFormat, "315"), // { "Artist" },
            MetadataPath.Create(IFD_0th, TagSectionFormat, "33432"), // { "Copyright" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "33434"), // { "ExposureTime" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "33437"), // { "FNumber" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "34850"), // { "ExposureProgram" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "34852"), // { "SpectralSensitivity" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "34855"), // { "PhotographicSensitivity" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "34856"), // { "OECF" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "34864"), // { "SensitivityType" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "34865"), // { "StandardOutputSensitivity" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "34866"), // { "RecommendedExposureIndex" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "34867"), // { "ISOSpeed" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "34868"), // { "ISOSpeedLatitudeyyy" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "34869"), // { "ISOSpeedLatitudezzz" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "36864"), // { "ExifVersion" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "36867"), // { "DateTimeOriginal" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "36868"), // { "DateTimeDigitized" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37121"), // { "ComponentsConfiguration" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37377"), // { "ShutterSpeedValue" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37378"), // { "ApertureValue" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37379"), // { "BrightnessValue" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37380"), // { "ExposureBiasValue" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37381"), // { "MaxApertureValue" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37382"), // { "SubjectDistance" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37383"), // { "MeteringMode" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37384"), // { "LightSource" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37385"), // { "Flash" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37386"), // { "FocalLength" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37521"), //{ "SubsecTimeOriginal" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "37522"), //{ "SubsecTimeDigitized" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "40960"), // { "FlashpixVersion" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41483"), // { "FlashEnergy" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41484"), // { "SpatialFrequencyResponse" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41486"), // { "FocalPlaneXResolution" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41487"), // { "FocalPlaneYResolution" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41488"), // { "FocalPlaneResolutionUnit" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41493"), //  { "ExposureIndex" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41495"), // { "SensingMethod" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41728"), // { "FileSource" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41729"), // { "SceneType" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41730"), // { "CFAPattern" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41986"), // { "ExposureMode" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41987"), // { "WhiteBalance" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41988"), // { "DigitalZoomRatio" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41989"), // { "FocalLengthIn35mmFilm" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41990"), // { "SceneCaptureType" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41991"), // { "GainControl" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41992"), // { "Contrast" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41993"), // { "Saturation" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41994"), // { "Sharpness" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41995"), // { "DeviceSettingDescription" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "41996"), // { "SubjectDistanceRange" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "42016"), // { "ImageUniqueID" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "42032"), // { "CameraOwnerName" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "42033"), // { "BodySerialNumber" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "42034"), // { "LensSpecification" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "42035"), // { "LensMake" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "42036"), // { "LensModel" },
            MetadataPath.Create(ExifIFD, TagSectionFormat, "42037"), // { "LensSerialNumber" },

            //For detail of Tag ID, see http://www.exif.org/

            GPSIFD,
            InteropIFD,
            MetadataPath.Create(IFD_1st, TagSectionFormat, "270"), // { "ImageDescription" },
            MetadataPath.Create(IFD_1st, TagSectionFormat, "271"), // { "Make" },
            MetadataPath.Create(IFD_1st, TagSectionFormat, "272"), // { "Model" },
            MetadataPath.Create(IFD_1st, TagSectionFormat, "315"), // { "Artist" },
            MetadataPath.Create(IFD_1st, TagSectionFormat, "33432"), // { "Copyright" }
        };
    }
}
