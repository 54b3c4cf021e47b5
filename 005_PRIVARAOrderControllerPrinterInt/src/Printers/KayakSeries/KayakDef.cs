/*
 * Declares what each printer model in the series must report, such as type, features, resolution,
 * SDK and error-module paths, paper definitions and startup info, plus a print parameter carrying
 * two back-print texts.
 */
using static PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Enum;
using static PRIVARA.OrderController.PrinterInterface.Printers.Printer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;

namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries
{
    internal abstract class KayakDef
    {
        public abstract Printer.Type PrinterType { get; }
        public abstract Features PrinterFeatures { get; }
        public abstract long PrinterID { get; set; }
        public abstract long Resolution { get; }
        public abstract long ReceivedCountLimit { get; }
        public abstract Thickness Spillover { get; }
        public abstract string SdkPath { get; }
        public abstract bool IsSdkVersionMatched { get; }
        public abstract string ErrorModulePath { get; }
        public abstract PaperDef[] Papers { get; }
        public abstract Dictionary<StartUpType, ProcessStartInfo> AppStartInfo { get; }

        public class PaperDef : ICloneable
        {
            public long AppSurface { get; set; }
            public long SysSurface { get; set; }
            public string SurfaceName { get; set; }
            public string ColorProfile { get; set; }
            /// <summary>
            /// Clone is a shallow MemberwiseClone; because every property is a number or an
            /// immutable string, the copy can be changed without affecting the original.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }
        }
    }

    /// <summary>
    /// Extends the base print parameter with first and second back-print strings for this series.
    /// </summary>
    internal class KayakPrintParameter : PrintParameter
    {
        public string BackPrint1st { get; set; }
        public string BackPrint2nd { get; set; }
    }
}
