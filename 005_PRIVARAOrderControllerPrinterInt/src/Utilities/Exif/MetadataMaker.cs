using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace PRIVARA.OrderController.PrinterInterface.Utilities.Exif
{
    /// <summary>
    /// Builds new metadata of one container format ("jpg", "tiff", ...) holding the given tags
    /// copied from the source metadata; derived makers add their own values after Make.
    /// </summary>
    abstract class MetadataMaker
    {
        protected readonly BitmapMetadata _srcMetadata;
        protected readonly BitmapMetadata _dstMetadata;
        private readonly IEnumerable<MetadataPath> _copyTags;

        protected MetadataMaker(string in_containerFormat, BitmapMetadata in_srcMetadata, IEnumerable<MetadataPath> in_copyTags)
        {
            _srcMetadata = in_srcMetadata;
            _dstMetadata = new BitmapMetadata(in_containerFormat);
            _copyTags = in_copyTags;
        }

        public virtual BitmapMetadata Make()
        {
            if (_srcMetadata != null)
            {
                foreach (var tag in _copyTags)
                {
                    _dstMetadata.CopyTo(_srcMetadata, tag);
                }
            }
            return _dstMetadata;
        }
    }
}
