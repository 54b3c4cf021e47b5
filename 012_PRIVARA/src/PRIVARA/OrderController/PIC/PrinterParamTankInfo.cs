/*
 * Holds one ink tank's remaining amount and state, copied from a native
 * PICEX_PRINTERPARAM_TANKINFOW.
 */
using System.Runtime.ExceptionServices;

namespace PRIVARA.OrderController.PIC
{
    /// <summary>
    /// プリンタパラメータのタンク情報構造体
    /// </summary>
    public class PrinterParamTankInfo
    {
        private int __lRemain;
        private TankCondition __lCondition;

        #pragma warning disable 0067

        /// <summary>
        /// インクタンクの残量[パーセント]
        /// </summary>
        public int lRemain
        {
            get { return __lRemain; }
            private set { __lRemain = value; }
        }

        /// <summary>
        /// インクタンクの状態
        /// </summary>
        public TankCondition lCondition
        {
            get { return __lCondition; }
            private set { __lCondition = value; }
        }

        #pragma warning restore 0067

        /// <summary>
        /// The constructor copies the fields itself instead of calling Set, so a field added to one
        /// must be added to the other as well.
        /// </summary>
        internal unsafe PrinterParamTankInfo(PICEX_PRINTERPARAM_TANKINFOW* in_obj)
        {
            __lRemain = in_obj->lRemain;
            // The state is cast to TankCondition without checking that it is a defined value.
            __lCondition = (TankCondition)in_obj->lCondition;
        }

        internal unsafe void Set(PICEX_PRINTERPARAM_TANKINFOW* in_obj)
        {
            __lRemain = in_obj->lRemain;
            __lCondition = (TankCondition)in_obj->lCondition;
        }
    }
}
