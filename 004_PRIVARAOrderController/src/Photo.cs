using System;
using System.IO;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// One image of an order: its file, how many prints, what goes on its front and back, and its
    /// Exif data (read on first use).
    /// </summary>
    public class Photo
    {
        private ExifMetadata _metadata;

        public Photo(string in_path)
        {
            Path = in_path;
            Drive = string.Empty;
            // Only removable media and discs are ejected when the order is saved.
            try
            {
                string root = System.IO.Path.GetPathRoot(in_path);
                if (!string.IsNullOrEmpty(root) && 2 <= root.Length && ':' == root[1])
                {
                    DriveType type = new DriveInfo(root).DriveType;
                    Drive = (DriveType.Removable == type || DriveType.CDRom == type) ? root : string.Empty;
                }
            }
            catch (ArgumentException)
            {
            }
        }

        /// <summary> The image file. </summary>
        public string Path { get; private set; }

        public string LocalPath
        {
            get { return new Uri(Path).LocalPath; }
        }

        /// <summary> The root of the removable drive the image is on; empty on any other drive. </summary>
        public string Drive { get; private set; }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }

        public string Directory
        {
            get { return System.IO.Path.GetDirectoryName(Path); }
        }

        /// <summary> Prints of this image; null leaves it to the order's print count. </summary>
        public long? Copies { get; set; }

        public bool FrontPrintEnable { get; set; }

        public string FrontPrint { get; set; }

        public string DpofComment { get; set; }

        public PhotoSource Source { get; set; }

        public ExifMetadata Metadata
        {
            get
            {
                if (null == _metadata)
                {
                    _metadata = new ExifMetadata(Path);
                }
                return _metadata;
            }
        }

        public DateTime? DateImageTaken
        {
            get { return Metadata.DateImageTaken; }
        }

        /// <summary> When the picture was taken, or else when the file was written. </summary>
        public DateTime DateTime
        {
            get { return DateImageTaken ?? File.GetLastWriteTime(Path); }
        }

        public string Size
        {
            get { return string.Format("{0} x {1}", Metadata.Width, Metadata.Height); }
        }

        public string CameraModel
        {
            get { return Metadata.CameraModel; }
        }

        public decimal? FocalLength
        {
            get { return Metadata.FocalLength; }
        }

        public decimal? LensAperture
        {
            get { return Metadata.LensAperture; }
        }

        /// <summary> Drops the Exif data read so far; it is read again when next asked for. </summary>
        public void ClearImageData()
        {
            _metadata = null;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
