namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// Exif orientation tag values (ImageSourceController.Orientation) of images shown turned;
    /// the same numbers as the print engine's ExifMaker orientation.
    /// </summary>
    internal static class OrientationTag
    {
        public const ushort Rotate180 = 3;
        public const ushort Rotate90 = 6;
        public const ushort Rotate270 = 8;
    }
}
