/*
 * Carries out printer operations that the application requests by code. Most of them start an
 * external helper program picked by start-up type. One returns preset print margins, worked out
 * from the definition's spillover and resolution.
 */
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
    /// <summary>
    /// Classed to control a printer of Kayak.
    /// </summary>
    internal partial class Kayak : Printer
    {
        /// <summary>
        /// For operation of printer.
        /// </summary>
        public override int Operate(long in_printerID, OperationType in_operation, IEnumerable<object> in_args, out IEnumerable<object> out_retValues)
        {
            // Only GetAppPreset fills the out values. For every other operation they stay null.
            out_retValues = null;
            switch (in_operation)
            {
                case OperationType.CallAppPreOperation:
                    return CallApplication(in_printerID, StartUpType.PreOperation);
                case OperationType.CallAppPostOperation:
                    return CallApplication(in_printerID, StartUpType.PostOperation);
                case OperationType.CallAppInformation:
                    return CallApplication(in_printerID, StartUpType.Information);
                case OperationType.CallAppSetting:
                    return CallApplication(in_printerID, StartUpType.Setting);
                case OperationType.GetAppPreset:
                    out_retValues = new object[]
                    {
                        new AppPresetData {
                            // Each spillover side is converted to millimetres at the definition's
                            // resolution and then negated. A positive spillover therefore becomes
                            // a negative margin on that side.
                            mmPrintMargin =
                                new Thickness(
                                    -_def.Spillover.Left.ToMM((int)_def.Resolution),
                                    -_def.Spillover.Top.ToMM((int)_def.Resolution),
                                    -_def.Spillover.Right.ToMM((int)_def.Resolution),
                                    -_def.Spillover.Bottom.ToMM((int)_def.Resolution))
                        }
                    };
                    return (int)Error.NoError;
                default:
                    // An unknown operation returns -1000 and leaves the out values null.
                    return -1000;
            }
        }

        private int CallApplication(long in_printerID, StartUpType in_type)
        {
            Process application = null;
            try
            {
                // The printer ID is stored on the shared definition before the start info for this
                // type is used to launch the process.
                _def.PrinterID = in_printerID;
                application = Process.Start(_def.AppStartInfo[in_type]);
                // Blocks until the new process is idle for input. An exception here, or from a
                // missing start-info key, is logged and turned into -100.
                application.WaitForInputIdle();
                return (int)Error.NoError;
            }
            catch (Exception ex)
            {
                Log.OutputLog(LogLevel.Warn, ex);
                return -100;
            }
            finally
            {
                if (application != null)
                {
                    // Close frees this component's handle on the process. It does not end the
                    // started application.
                    application.Close();
                }
            }
        }
    }
}
