/*
 * Extends PrintQueue to print one bitmap file as a GDI job and to cancel a job. AddJobGDI builds a
 * PrintDocument whose single page draws the file over the printable area. It applies the caller's
 * raw DEVMODE, prints, then refreshes the queue and looks the new job up by name.
 */
using System;
using System.Linq;
using System.Printing;
using System.Drawing;
using System.Drawing.Printing;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    internal static class PrintQueueExtensions
    {
        /// <summary>
        /// Returns null when no queued job carries in_jobName; if several jobs share that name, the
        /// first in the collection is returned.
        /// </summary>
        public static PrintSystemJobInfo AddJobGDI(this PrintQueue in_queue, String in_jobName, String in_bmpPath, Byte[] in_devMode)
        {
            PrintDocument doc = new PrintDocument();

            doc.PrintController = new StandardPrintController();
            doc.PrintPage += new PrintPageEventHandler(
                (object sender, PrintPageEventArgs e) =>
                {
                    // Page rendering runs under the shared Common.MemoryLogicSyncObject lock, so
                    // it waits while any other code holds that lock.
                    lock (Common.MemoryLogicSyncObject)
                    {
                        System.IO.FileStream fileStream = null;
                        System.Drawing.Image image = null;

                        try
                        {
                            // 読み込み共有が必要なため Image.FromFile を使用しない
                            fileStream = new System.IO.FileStream(in_bmpPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            image = System.Drawing.Image.FromStream(fileStream);

                            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            // The image is scaled to the whole visible clip rectangle, so its
                            // aspect ratio is not kept if the two shapes differ.
                            e.Graphics.DrawImage(image, e.Graphics.VisibleClipBounds);
                            image.Dispose();
                            image = null;
                            fileStream.Close();
                            fileStream = null;
                            e.HasMorePages = false;
                        }
                        catch (System.Exception ex)
                        {
                            // Any failure opening, decoding or drawing the file cancels the print
                            // and is traced, rather than propagating out of Print.
                            e.Cancel = true;
                            System.Diagnostics.Trace.WriteLine(ex);
                        }
                        finally
                        {
                            if (image != null)
                            {
                                image.Dispose();
                            }
                            if (fileStream != null)
                            {
                                fileStream.Close();
                            }
                        }
                    }
                }
                );

            doc.DocumentName = in_jobName;
            doc.PrinterSettings.SetDevMode(in_queue.FullName, in_devMode);
            doc.Print();

            in_queue.Refresh();
            return in_queue.GetPrintJobInfoCollection().FirstOrDefault(j => (j.Name == in_jobName));
        }

        /// <summary>
        /// ジョブをキャンセルする
        /// </summary>
        /// <param name="in_queue">キューです</param>
        /// <param name="in_jobID">ジョブID</param>
        /// <param name="in_jobName">ジョブ名</param>
        public static void Cancel(this PrintQueue in_queue, Int32 in_jobID, String in_jobName)
        {
            in_queue.Refresh();

            // Both the ID and the name must match; if either differs, or the job is gone, the call
            // does nothing.
            PrintSystemJobInfo job = in_queue.GetPrintJobInfoCollection().FirstOrDefault(j => (j.JobIdentifier == in_jobID) && (j.Name == in_jobName));

            if (job != null)
            {
                job.Cancel();
            }
        }
    }
}
