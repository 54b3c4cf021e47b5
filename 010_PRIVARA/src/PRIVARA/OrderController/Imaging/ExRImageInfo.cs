/*
 * Owns a native EXRESIZE_IMAGEINFO block holding width, height and pixel format, and maps its
 * format field to WPF pixel formats. The constructor allocates the block with Module1.@new and
 * starts it at 0 by 0 in BGR24. op_Implicit hands the raw pointer to native resize calls.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PRIVARA.OrderController.Imaging
{
    public class ExRImageInfo
    {
        private unsafe EXRESIZE_IMAGEINFO* _image_info;

        public unsafe ExRImageInfo()
        {
            _image_info = (EXRESIZE_IMAGEINFO*)((void*) CalleRix.Module1.@new(12));
            _image_info->width = 0;
            _image_info->height = 0;
            _image_info->format = EXRESIZEPIXELFORMAT.BGR24;
        }

        public unsafe int Width
        {
            get { 
                return _image_info->width; 
            }
            set { 
                _image_info->width = value; 
            }
        }

        public unsafe int Height
        {
            get { 
                return _image_info->height; 
            }
            set { 
                _image_info->height = value; 
            }
        }

        public unsafe System.Windows.Media.PixelFormat Format
        {
            get
            {
                // Any stored format other than BGR24 reads back as Rgb24.
                if (_image_info->format != EXRESIZEPIXELFORMAT.BGR24)
                {
                    return PixelFormats.Rgb24;
                }

                return PixelFormats.Bgr24;
            }
            set
            {
                // Only Rgb24 and Bgr24 are mapped. Any other format, such as Gray8, is ignored,
                // and the stored format stays as it was.
                if (value == PixelFormats.Rgb24)
                {
                    _image_info->format = EXRESIZEPIXELFORMAT.RGB24;
                }
                else if(value == PixelFormats.Bgr24)
                {
                    _image_info->format = EXRESIZEPIXELFORMAT.BGR24;
                }
            }
        }
        internal unsafe EXRESIZE_IMAGEINFO* op_Implicit()
        {
            return _image_info;
        }
    }
}
