using System;


namespace PRIVARA.OrderController.SLD700
{
    public partial class PrintSettingEx
    {
        #region IUnManagedAccessable メンバ

        /// <summary>
        /// Writes the info type and, per setting, the address of its buffer (or null when the
        /// setting has no value) into the settings block, then returns the block.
        /// </summary>
        public unsafe virtual void* Ptr
        {
            get
            {
                PSM_PRINTSETTING_EX* __pData = _inst.Ptr;
                __pData->nInfoType = __nInfoType;
                __pData->pnMedia = __GetIntPointer(ref __pnMedia, _pnMedia);
                __pData->pnColorManagementEx = __GetIntPointer(ref __pnColorManagementEx, _pnColorManagementEx);
                __pData->pnQualityType = __GetIntPointer(ref __pnQualityType, _pnQualityType);
                __pData->pnMargins = __GetIntPointer(ref __pnMargins, _pnMargins);
                __pData->pstPaperSize = (__pstPaperSize == null) ? null : __pstPaperSize.op_Implicit(_pstPaperSize.Ptr);
                __pData->pIsGrayAdjust = __GetBooleanPointer(ref __pIsGrayAdjust, _pIsGrayAdjust);

                return (void*)__pData;
            }
        }

        #endregion
    }
}
