namespace PRIVARA.OrderController.PrinterInterface.Properties
{
    using System;
    using System.Diagnostics;


    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PrinterInterface.xml")]
        public string XMLFile
        {
            get
            {
                return ((string)(this["XMLFile"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Judgement.xml")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string XMLFile_Judgement
        {
            get
            {
                return ((string)(this["XMLFile_Judgement"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OrderSheet.xml")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string XMLFile_OrderSheet
        {
            get
            {
                return ((string)(this["XMLFile_OrderSheet"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.001")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public decimal MM_UNIT
        {
            get
            {
                return ((decimal)(this["MM_UNIT"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00:00:01.5000000")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.TimeSpan TimerInterval
        {
            get
            {
                return ((global::System.TimeSpan)(this["TimerInterval"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public long NextOrderStartableCount
        {
            get
            {
                return ((long)(this["NextOrderStartableCount"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("360")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public long InputResolution
        {
            get
            {
                return ((long)(this["InputResolution"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public double FrontPrintFontSize
        {
            get
            {
                return ((double)(this["FrontPrintFontSize"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Arial")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string FrontPrintFont
        {
            get
            {
                return ((string)(this["FrontPrintFont"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FF,FF,A0,00")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string FrontPrintFontColor
        {
            get
            {
                return ((string)(this["FrontPrintFontColor"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("net.pipe://localhost/IPrinterInterfaceServer")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string EndpointAddress
        {
            get
            {
                return ((string)(this["EndpointAddress"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public long InvalidID
        {
            get
            {
                return ((long)(this["InvalidID"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10000")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public long MaxRenderingPixelSize
        {
            get
            {
                return ((long)(this["MaxRenderingPixelSize"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("{0:0000}.jpg")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string FileSaveFormat
        {
            get
            {
                return ((string)(this["FileSaveFormat"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PRIVARAOrderController.exe")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ExifSoftware
        {
            get
            {
                return ((string)(this["ExifSoftware"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("999")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public short MaxPicExItemID
        {
            get
            {
                return ((short)(this["MaxPicExItemID"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00:00:00.5000000")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.TimeSpan JobMonitorInterval
        {
            get
            {
                return ((global::System.TimeSpan)(this["JobMonitorInterval"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00:00:01")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.TimeSpan StatusMonitorInterval
        {
            get
            {
                return ((global::System.TimeSpan)(this["StatusMonitorInterval"]));
            }
        }

        /// <summary>
        /// SLD3000Prod.XML PrinterDriverVersion と同じもの。
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.0.0.4150")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SLD3000
        {
            get
            {
                return ((string)(this["SLD3000"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.0.*.*")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string SLD700
        {
            get
            {
                return ((string)(this["SLD700"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8000")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public long MaxOutputPixelSize
        {
            get
            {
                return ((long)(this["MaxOutputPixelSize"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int MaxRenderingCount
        {
            get
            {
                return ((int)(this["MaxRenderingCount"]));
            }
        }
    }
}
