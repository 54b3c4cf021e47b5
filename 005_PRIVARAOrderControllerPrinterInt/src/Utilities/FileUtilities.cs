/*
 * Deletes a file if present; when deletion throws, it forces garbage collection and finalizers,
 * then retries on a background task until the retry count runs out.
 */
using System.IO;
using System.Threading.Tasks;
using System.Diagnostics;
using System;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    class FileUtilities
    {
        #region public method

        public static void Delete(string in_path, int in_retryCount = 3)
        {
            try
            {
                if (File.Exists(in_path))
                {
                    File.Delete(in_path);
                }
            }
            catch (Exception ex)
            {
                if (0 < in_retryCount)
                {

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                    // The retry is not awaited, so the caller returns before it runs. With the
                    // default of 3, at most four attempts are made before the error is traced.
                    Task.Factory.StartNew(() => Delete(in_path, --in_retryCount));
                }
                else
                {
                    Trace.WriteLine(ex);
                }
            }
        }

        #endregion
    }
}
