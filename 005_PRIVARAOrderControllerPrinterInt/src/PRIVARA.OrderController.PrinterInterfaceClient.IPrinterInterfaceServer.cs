namespace PRIVARA.OrderController.PrinterInterface
{
    using System.Collections.Generic;
    using System.ServiceModel;

    /// <summary>
    /// 動的EndPointを利用する前提としています。
    /// </summary>
    [ServiceContract]
    public interface IPrinterInterfaceServer
    {
        /// <summary>
        /// Gets the printer models.
        /// </summary>
        /// <param name="out_models">Printer Models.</param>
        /// <returns>If success, the return value is zero.</returns>
        [OperationContract]
        int GetPrinterModels(out IEnumerable<System.Tuple<string, long>> out_models);

        /// <summary>
        /// Updates the printers.
        /// </summary>
        /// <returns>If success, the return value is zero.</returns>
        [OperationContract]
        int UpdatePrinters();

        /// <summary>
        /// Startups the external application.
        /// </summary>
        /// <param name="in_printerID">The printer ID.</param>
        /// <param name="in_type">Packet type of this method.</param>
        /// <returns>If success, the return value is zero.</returns>
        [OperationContract]
        int StartUpExternalApp(long in_printerID, StartUpType in_type);

        /// <summary>
        /// Calls the printer driver dialog.
        /// </summary>
        /// <param name="in_owner">The owner's handle.</param>
        /// <param name="in_printerID">The printer ID.</param>
        /// <param name="in_printSetting">The print setting.</param>
        /// <param name="in_printSettingEx">The print setting ex.</param>
        /// <param name="out_preset">Printing presetdata.</param>
        /// <returns>If success, the return value is zero.</returns>
        [OperationContract]
        int CallPrinterDriverDialog(
            System.IntPtr in_owner,
            long in_printerID,
            string in_printSetting,
            string in_printSettingEx,
            out AppPresetData out_preset);

        /// <summary>
        /// Gets the preset data.
        /// </summary>
        /// <param name="in_printerID">The printer ID.</param>
        /// <param name="in_printSetting">The print setting.</param>
        /// <param name="in_printSettingEx">The print setting ex.</param>
        /// <param name="out_preset">The out preset.</param>
        /// <returns>If success, the return value is zero.</returns>
        [OperationContract]
        int GetAppPresetData(
            long in_printerID,
            string in_printSetting,
            string in_printSettingEx,
            out AppPresetData out_preset);

        /// <summary>
        /// Closes this instance.
        /// </summary>
        /// <returns>If success, the return value is true.</returns>
        [OperationContract]
        bool Close();
    }
}
