using System;

using CalleRix;

namespace PRIVARA.OrderController.Imaging
{
    public partial class ExResize
    {
        /// <summary>
        /// Starts a resize from SrcImageInfo to DstImageInfo; rows then go in through SetLine and
        /// come out through GetLine.
        /// </summary>
        public virtual unsafe void EndInit()
        {
            DisposeResizeHandle();
            _handle = Module1.ExCreateResizeHandle();
            if (Module1.ExBeginResize(_handle, _srcImageInfo.op_Implicit(), _dstImageInfo.op_Implicit(), (int)_method, (int)_deinterless) != 0)
            {
                throw new ArgumentException("Invalid resize image info.");
            }
        }

        /// <summary>
        /// Takes one source row and returns how many output rows GetLine can now give.
        /// </summary>
        public unsafe int SetLine(byte[] in_line)
        {
            fixed (byte* line = in_line)
            {
                return Module1.ExSetLine(_handle, line);
            }
        }

        /// <summary>
        /// Writes the next output row into out_line.
        /// </summary>
        public unsafe void GetLine(byte[] out_line)
        {
            fixed (byte* line = out_line)
            {
                Module1.ExGetLine(_handle, line);
            }
        }
    }
}
