/*
 * Base for the series' error helpers: derived classes convert SDK events to error records and back
 * and start or stop the error module. The shared logic picks which third-party ink error level
 * applies in the current UI region.
 */
using System;
using static PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Enum;
using static PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Struct;
using static PRIVARA.OrderController.PrinterInterface.Printers.Printer;
using PRIVARA.OrderController.PrinterInterface.Utilities.Location;
using System.Threading;

namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
    internal abstract class KayakErrorHelper
    {
        abstract public Tuple<SEMLEventInfo, SEMLReplyInfo> CreateReactionInfo(ErrorReplyInfo in_info);
        abstract public ErrorInfo CreateErrorInfo(SEMLEventInfo in_stEventInfo);
        abstract public void StartupErrorModule(string in_path, string in_args = "");
        abstract public void ShutdownErrorModule(string in_path);

        /// <summary>
        /// Maps the subsidiary derived from the current thread's UI culture onto three levels;
        /// Japan, Default, the listed Asian regions and any region not listed all get the first
        /// level.
        /// </summary>
        public virtual ErrorLevel GetThirdPartyInkErrorLevel()
        {
            Locale.PRIVARACsicLocalSubsidiaryID region = Locale.GetLocalSubsidiary(Thread.CurrentThread.CurrentUICulture);
            switch (region)
            {
                case Locale.PRIVARACsicLocalSubsidiaryID.Japan:
                case Locale.PRIVARACsicLocalSubsidiaryID.Default:
                case Locale.PRIVARACsicLocalSubsidiaryID.EAL:
                case Locale.PRIVARACsicLocalSubsidiaryID.EHK:
                case Locale.PRIVARACsicLocalSubsidiaryID.EKL:
                    return ErrorLevel.ThirdPartyInkError1;
                case Locale.PRIVARACsicLocalSubsidiaryID.ECC:
                    return ErrorLevel.ThirdPartyInkError2;
                case Locale.PRIVARACsicLocalSubsidiaryID.Euro:
                case Locale.PRIVARACsicLocalSubsidiaryID.CISMEA:
                    return ErrorLevel.ThirdPartyInkError3;
            }

            return ErrorLevel.ThirdPartyInkError1;
        }

        protected enum DialogType
        {
            NoIcon = 0,
            Stop = 1,
            Question = 2,
            Exclamation = 3,
            Information = 4,
            /// <summary>
            /// Unknown sits at int.MaxValue, away from the numbered icon kinds, and marks a table
            /// entry that could not be parsed.
            /// </summary>
            Unknown = int.MaxValue,
        }
    }
}
