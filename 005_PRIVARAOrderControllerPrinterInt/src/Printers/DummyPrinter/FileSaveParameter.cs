/*
 * Extends the shared print parameters with the output folder and file naming used when pages are
 * saved to disk. Origin and EmbeddedProfile are handed to the image converter.
 */
using System;

namespace PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter
{
    internal class FileSaveParameter : PrintParameter
    {
        public string SaveDir               {get; set;}
        public string FilePrefix            {get; set;}
        /// <summary>
        /// OrderName and ReceptionTime together name the per-order subfolder under SaveDir.
        /// </summary>
        public string OrderName             {get; set;}
        public DateTime ReceptionTime       {get; set;}

        public string Origin                {get; set;}
        public Uri    EmbeddedProfile       {get; set;}
    }
}
