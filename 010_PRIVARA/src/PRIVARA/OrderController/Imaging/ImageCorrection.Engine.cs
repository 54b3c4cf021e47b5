using System;

using CalleRix;

namespace PRIVARA.OrderController.Imaging
{
    public partial class ImageCorrection
    {
        public unsafe ImageCorrection()
        {
            _native = (ImageCorrectionNative*)Module1.@new((uint)sizeof(ImageCorrectionNative));
        }

        ~ImageCorrection()
        {
            Dispose(false);
        }

        /// <summary>
        /// Releases the native engine; a second call finds nothing left to release.
        /// </summary>
        private unsafe void DeleteNative()
        {
            Module1.delete(_native);
            _native = null;
        }

        /// <summary>
        /// ICC profile to profile transform for TranslateColorGeneral; null when either profile
        /// cannot be used.
        /// </summary>
        public unsafe IcmTransform CreateTransform(string in_sourceProfile, string in_destinationProfile)
        {
            fixed (char* source = in_sourceProfile)
            fixed (char* destination = in_destinationProfile)
            {
                void* transform = Module1.CreateTransform(_native, source, destination);
                return transform == null ? null : new IcmTransform(transform);
            }
        }

        /// <summary>
        /// Finds red eyes in a 24bpp BGR image; out_eyePoints gets one point per eye found, at
        /// most PRIVARA_MAX_REDEYE.
        /// </summary>
        public unsafe ImageCorrectionError DoRedEyeDetection(
            IntPtr in_pInput,
            int in_width,
            int in_height,
            int in_stride,
            ref SpecifiedEyePoint[] out_eyePoints)
        {
            sSpecifiedEyePoint* eyes = stackalloc sSpecifiedEyePoint[PRIVARA_MAX_REDEYE];
            int count = 0;
            var result = (ImageCorrectionError)Module1.DoRedEyeDetection(_native, in_pInput.ToPointer(), in_width, in_height, in_stride, eyes, &count);

            out_eyePoints = new SpecifiedEyePoint[count];
            for (int i = 0; i < count; ++i)
            {
                out_eyePoints[i] = new SpecifiedEyePoint() { PosX = eyes[i].X, PosY = eyes[i].Y };
            }
            return result;
        }
    }
}
