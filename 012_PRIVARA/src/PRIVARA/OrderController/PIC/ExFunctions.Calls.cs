using System;
using System.Runtime.InteropServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// The calls into the driver's extended functions. A function the driver does not have returns
    /// FunctionNotSupported without a call.
    /// </summary>
    public partial class ExFunctions
    {
        /// <summary>
        /// Wraps the driver's function table at in_pExFunctions; 0 means the driver has none.
        /// </summary>
        internal ExFunctions(nint in_pExFunctions)
        {
            _inst = new ExFunctionTable(in_pExFunctions);
        }

        /// <summary>
        /// Fills io_string, made here when null, with the driver's text for in_id and in_value.
        /// </summary>
        public unsafe Error GetString<T>(ref StringType io_string, StringID in_id, T in_value) where T : struct
        {
            if (!IsGetStringSupported)
                return Error.FunctionNotSupported;
            var function = Marshal.GetDelegateForFunctionPointer<PICEX_GETSTRINGW>((IntPtr)_inst.Ptr->pfGetString);
            PICEX_STRINGTYPEW text = new PICEX_STRINGTYPEW();
            Error error = (Error)function((int)in_id, (int)(object)in_value, &text);
            if (error == Error.None)
            {
                if (io_string == null)
                    io_string = new StringType(&text);
                else
                    io_string.Set(&text);
            }
            return error;
        }

        /// <summary>
        /// Asks the driver for the count first, then for the list. On failure out_list is null.
        /// </summary>
        public unsafe Error GetStringList<T>(out StringType[] out_list, StringListID in_id, T in_value) where T : struct
        {
            out_list = null;
            if (!IsGetStringListSupported)
                return Error.FunctionNotSupported;
            var function = Marshal.GetDelegateForFunctionPointer<PICEX_GETSTRINGLISTW>((IntPtr)_inst.Ptr->pfGetStringList);
            int count = 0;
            Error error = (Error)function((int)in_id, (int)(object)in_value, null, &count);
            if (error != Error.None)
                return error;
            PICEX_STRINGTYPEW* list = (PICEX_STRINGTYPEW*)Module1.@new((uint)(count * sizeof(PICEX_STRINGTYPEW)));
            try
            {
                error = (Error)function((int)in_id, (int)(object)in_value, list, &count);
                if (error == Error.None)
                {
                    out_list = new StringType[count];
                    for (int i = 0; i < count; i++)
                        out_list[i] = new StringType(list + i);
                }
            }
            finally
            {
                Module1.delete(list);
            }
            return error;
        }

        /// <summary>
        /// Reads the extended item in_id into io_data, made here when null.
        /// </summary>
        public unsafe Error GetDataOfExtendedItem<T>(ExItemID in_id, ref Data<T> io_data) where T : struct
        {
            if (!IsGetDataOfExtendedItemSupported)
                return Error.FunctionNotSupported;
            var function = Marshal.GetDelegateForFunctionPointer<PICEX_GETDATAOFEXTENDEDITEMW>((IntPtr)_inst.Ptr->pfGetDataOfExtendedItem);
            PIC_DATAW data = new PIC_DATAW();
            Error error = (Error)function((int)in_id, &data);
            if (error == Error.None)
            {
                if (io_data == null)
                    io_data = new Data<T>(&data);
                else
                    io_data.Set(&data);
            }
            return error;
        }

        public unsafe Error SetDataOfExtendedItem<T>(ExItemID in_id, Data<T> in_data) where T : struct
        {
            if (!IsSetDataOfExtendedItemSupported)
                return Error.FunctionNotSupported;
            var function = Marshal.GetDelegateForFunctionPointer<PICEX_SETDATAOFEXTENDEDITEMW>((IntPtr)_inst.Ptr->pfSetDataOfExtendedItem);
            PIC_DATAW data = new PIC_DATAW();
            return (Error)function((int)in_id, in_data.ToNative(&data));
        }
    }
}
