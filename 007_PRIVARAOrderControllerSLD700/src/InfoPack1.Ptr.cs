using System;

// ReSharper disable InconsistentNaming
// ReSharper disable CheckNamespace
namespace PRIVARA.OrderController.SLD700
// ReSharper restore CheckNamespace
{
    public partial class InfoPack1 {
        /// <summary>
        /// The packed block itself: the SDK fills it, and Synchronize then splits it into the
        /// three child wrappers.
        /// </summary>
        public virtual unsafe void* Ptr {
            get { return _inst.Ptr; }
        }
    }
}
