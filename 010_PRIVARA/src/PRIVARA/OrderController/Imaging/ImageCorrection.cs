/*
 * Defines option and result codes for image correction, plus a class that forwards its operations
 * to a native correction object held by pointer. Each property and method passes _native and any
 * raw buffer pointers to a Module1 function. Each method casts the integer result to
 * ImageCorrectionError, so callers check the returned code. TranslateColor first maps a WPF pixel
 * format to a native format code. The flag and face properties read and write through the same
 * native object. Dispose and ReleaseUnmanaged both end in DeleteNative.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows.Media;

using CalleRix;

namespace PRIVARA.OrderController.Imaging
{
    public enum ApfScene
    {	// Scene of APF
        None = 0,	// no use
        Standard,	// For all
        Portrait,	// People
        Scenery,	// Landscape
        Sunset,		// Sunset
        Night,		// Night scene but flashing	
        Flower,		// Mainly for blossom
        Macro,		// macro factor is weak
        Sport,		// emphasis on macro factor
        Backlight,	// Compensation of dark picture
        Redleaves,	// Emphasis on leaves and brown hair
        Souvenirpicture,	// for POST CARD
        Filmphoto,	// for filmed photo correction
        /// <summary>
        /// Kept apart from the sequential values, which run from Standard = 1 through Filmphoto =
        /// 12; Custom is 255.
        /// </summary>
        Custom = 0xff,
    }

    public enum ApfColor
    {	// Color of APF
        Color = 0,
        Mono = 1,
        Sepia1 = 2,
        Sepia2 = 3,
        Coolmono = 4,
        Warmmono = 5,
    }

    public enum ImageCorrectionError
    {
        NoError,
        /// <summary>
        /// Alias of NoError, so both names equal 0, while every failure code is negative.
        /// </summary>
        Success = NoError,
        IrregalParam = -101,
        Canceled = -102,
        NoMemory = -103,
        Unknown = -199,
    }

    public enum ImageCorrectionStep
    {
        /// <summary>
        /// Values start at 1, so default(ImageCorrectionStep) is 0 and matches no named step.
        /// </summary>
        Tiny = 1,
        Little = 2,
        Normal = 3,
        Large = 4,
    }

    public enum ExRMethod
    {
        Nearest = 0,
        Bilinear = 1,
        Bicubic_Weak = 2,
        Bicubic_Normal = 3,
        Bicubic_Strong = 4,
        Bicubic = 5,				// High Speed Linear Bicubic
        Hypict = 6,				// High Speed Linear Bicubic that base is Hypict
        Hypict2 = 7,				// High Speed Linear Bicubic by Hypict
    }

    public enum ExRDeinterless
    {
        NotUse = 0,						// Not to use Deinterless
        Auto = 1,						// Auto select
        Odd = 2,// For use of odd lines
        Even = 3,						// For use of even lines
    }

    public partial class ImageCorrection : IDisposable
    {
        public const int PRIVARA_MIN_SAMPLING = 240;
        public const int PRIVARA_MAX_REDEYE = 15;

        /// <summary>
        /// Pointer to the native object that every member below passes to Module1 or releases
        /// through DeleteNative.
        /// </summary>
        unsafe ImageCorrectionNative* _native; 

        private void ReleaseUnmanaged()
        {
            // Releases the native object through the same DeleteNative call that Dispose uses.
            DeleteNative();
        }

        public unsafe bool Cancel
        {
            // U1 marshals the bool as a single byte in each direction.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return Module1.GetCancel(_native);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Module1.SetCancel(_native, value);
            }
        }

        public unsafe bool Sampled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return Module1.IsSampled(_native);
            }
        }

        public unsafe bool SkipRedeyeRemove
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return Module1.GetSkipRedeyeRemove(_native);
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                Module1.SetSkipRedeyeRemove(_native, value);
            }
        }

        public unsafe FaceDetectResult FaceInfo
        {
            get
            {
                // Each read wraps the native result in a new FaceDetectResult, so two reads give
                // two separate wrapper objects.
                return new FaceDetectResult(Module1.GetFaceDetectResult(_native));
            }
        }

        public unsafe ImageCorrectionError DoCorrection(
            IntPtr in_pInput,
            int in_width,
            int in_height,
            int in_stride,
            IntPtr out_pOutput,
            CorrectionParam in_param)
        {
            // The IntPtr buffers become raw pointers, and the settings go over as in_param._param.
            // The integer result is cast without a range check, so an unlisted native code such as
            // -150 becomes an unnamed ImageCorrectionError value.
            return (ImageCorrectionError)Module1.DoCorrection(
                _native, in_pInput.ToPointer(), in_width, in_height, in_stride,
                out_pOutput.ToPointer(), in_param._param);
        }

        public unsafe ImageCorrectionError DoSampling(
            IntPtr in_pInput,
            int in_width,
            int in_height,
            int in_stride
            )
        {
            // Takes no output buffer, so the returned code is the only value this call gives back.
            return (ImageCorrectionError)Module1.DoSampling(_native, in_pInput.ToPointer(), in_width, in_height, in_stride);
        }

        public unsafe ImageCorrectionError TranslateColor(
            IntPtr in_pInput,
            int in_width,
            int in_height,
            int in_inputStride,
            IntPtr out_pOutput,
            int in_outputStride,
            PixelFormat in_outputFormat)
        {
            int colorFormat;
            // Only Bgr24 and Rgba128Float are accepted. Any other format, Bgra32 for example,
            // returns IrregalParam before native code is reached.
            if (PixelFormats.Bgr24 == in_outputFormat)
                colorFormat = 2;
            else if (PixelFormats.Rgba128Float == in_outputFormat)
                colorFormat = 1538;
            else
                return ImageCorrectionError.IrregalParam;
            // Input and output strides are passed separately because the two buffers can be laid
            // out differently.
            return (ImageCorrectionError)Module1.TranslateColor(_native, in_pInput.ToPointer(), in_width, in_height, in_inputStride, out_pOutput.ToPointer(), in_outputStride, colorFormat);
        }

        public unsafe ImageCorrectionError TranslateColorGeneral(
            IcmTransform transform,
            IntPtr in_pInput,
            int in_size,
            IntPtr out_pOutput,
            PixelFormat in_outputFormat
            )
        {
            // The format slot uses the same native colour codes as TranslateColor; other formats
            // pass 0.
            int colorFormat = 0;
            if (PixelFormats.Bgr24 == in_outputFormat)
                colorFormat = 2;
            else if (PixelFormats.Rgba128Float == in_outputFormat)
                colorFormat = 1538;
            // Unlike TranslateColor, the buffer is described by one size instead of width, height
            // and strides, and the ICM transform is passed as transform.GetPointer().
            return (ImageCorrectionError)Module1.TranslateColorGeneral(_native, transform.GetPointer(), in_pInput.ToPointer(), in_size, out_pOutput.ToPointer(), colorFormat);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches call DeleteNative, so the native object is released whether disposing
            // is true or false.
            if (disposing)
            {
                DeleteNative();
            }
            else
            {
                DeleteNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to call a finalizer for this object, since the native object
            // has already been deleted.
            GC.SuppressFinalize(this);
        }
    }
}
