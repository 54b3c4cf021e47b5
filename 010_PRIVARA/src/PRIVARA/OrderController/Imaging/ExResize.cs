/*
 * Holds the settings for a resize operation: source and destination image info, the method, the
 * Deinterless option and a native resize handle. BeginInit must run before the properties are
 * read, because the constructor leaves the image infos null. BeginInit sets Bicubic, NotUse and a
 * null handle. Dispose and the finalizer both end and release the handle through
 * DisposeResizeHandle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Diagnostics.Contracts;
using System.ComponentModel;

using CalleRix;

namespace PRIVARA.OrderController.Imaging
{
    public partial class ExResize : IDisposable, ISupportInitialize
    {
        private ExRImageInfo _srcImageInfo;
        private ExRImageInfo _dstImageInfo;
        private ExRMethod _method;
        private ExRDeinterless _deinterless;
        private unsafe void* _handle;
        
        public ExResize()
        {

        }

        ~ExResize()
        {
            DisposeResizeHandle();
        }

        public virtual unsafe void BeginInit()
        {
            _srcImageInfo = new ExRImageInfo();
            _dstImageInfo = new ExRImageInfo();
            _method = ExRMethod.Bicubic;
            _deinterless = ExRDeinterless.NotUse;
            _handle = null;
        }

        public ExRImageInfo SrcImageInfo
        {
            get { return _srcImageInfo; }
            set { _srcImageInfo = value; }
        }

        public ExRImageInfo DstImageInfo
        {
            get { return _dstImageInfo; }
            set { _dstImageInfo = value; }
        }

        public ExRMethod Method
        {
            get { return _method; }
            set { _method = value; }
        }

        public ExRDeinterless Deinterless
        {
            get { return _deinterless; }
            set { _deinterless = value; }
        }

        private unsafe void DisposeResizeHandle()
        {
            // Ends the resize before disposing the handle, then clears the field so that a second
            // call, from Dispose and then the finalizer, does nothing.
            if (_handle != null)
            {
                Module1.ExEndResize(_handle);
                Module1.ExDisposeResizeHandle(_handle);
                _handle = null;
            }
        }

        /// <summary>
        /// Both branches release the handle, since a native handle must be freed whether the call
        /// comes from Dispose or from the finalizer.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                DisposeResizeHandle();
            }
            else
            {
                DisposeResizeHandle();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Skips the finalizer because the handle has already been released.
            GC.SuppressFinalize(this);
        }
    }
}
