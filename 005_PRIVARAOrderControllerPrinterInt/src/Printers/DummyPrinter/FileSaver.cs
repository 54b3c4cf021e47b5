/*
 * Holds pending file writes keyed by (job ID, image ID) until the page is reported printed.
 * Register records a converter and target path. Save takes the entry out and writes it. Remove
 * discards it without writing. The dictionary is concurrent, so these calls may come from
 * different threads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PRIVARA.OrderController.PrinterInterface.Utilities;

namespace PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter
{
    internal class FileSaver : IDisposable
    {
        private class SaveDataInfo
        {
            public IRgbConvertable Converter { get; set; }
            public string DstFilePath { get; set; }
        }
        /// <summary>
        /// The key pairs job ID with image ID, so image numbers may repeat across jobs.
        /// </summary>
        private readonly ConcurrentDictionary<KeyValuePair<long, long>, SaveDataInfo>
            _infos = new ConcurrentDictionary<KeyValuePair<long, long>, SaveDataInfo>();

        ~FileSaver ()
        {
            Dispose();
        }

        public void Dispose ()
        {
            _infos.Clear();
        }

        /// <summary>
        /// TryAdd ignores a duplicate key, so the first registration for a job/image pair wins.
        /// </summary>
        public void Register (long in_jobID, long in_imageID, IRgbConvertable in_converter, string in_dstFilePath)
        {
            var jobImage = new KeyValuePair<long, long>(in_jobID, in_imageID);
            var info     = new SaveDataInfo { Converter = in_converter, DstFilePath = in_dstFilePath };
            _infos.TryAdd(jobImage, info);
        }

        public void Remove (long in_jobID, long in_imageID)
        {
            var jobImage = new KeyValuePair<long, long>(in_jobID, in_imageID);
            SaveDataInfo info;
            _infos.TryRemove(jobImage, out info);
        }

        /// <summary>
        /// The entry is removed before writing. A second Save for the same pair, or a pair never
        /// registered, does nothing. FileMode.Create overwrites an existing file. Exceptions from
        /// directory creation or the converter reach the caller.
        /// </summary>
        public void Save (long in_jobID, long in_imageID)
        {
            var jobImage = new KeyValuePair<long, long>(in_jobID, in_imageID);
            SaveDataInfo info;
            if (_infos.TryRemove(jobImage, out info))
            {
                var directory = Path.GetDirectoryName(info.DstFilePath);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                var sw = Stopwatch.StartNew();
                using (var fs = new FileStream(info.DstFilePath, FileMode.Create, FileAccess.Write))
                    info.Converter.Save(fs);
                sw.Stop();

                Trace.WriteLine(string.Format("Save:{0}[msec] \"{1}\"", sw.ElapsedMilliseconds, info.DstFilePath));
            }
        }
    }
}
