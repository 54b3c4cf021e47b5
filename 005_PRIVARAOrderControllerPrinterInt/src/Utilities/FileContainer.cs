using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    /// <summary>
    /// Tracks the rendered file of each page sent to a printer, keyed by (printer, task, page),
    /// with its copy count and the copies printed so far. A file is deleted when its page is
    /// removed, by FileDelete, or when the container is disposed.
    /// </summary>
    internal class FileContainer : IDisposable
    {
        private class Entry
        {
            public string Path;
            public long Copies;
            public long Printed;
        }

        private readonly ConcurrentDictionary<Tuple<long, long, long>, Entry> _files = new ConcurrentDictionary<Tuple<long, long, long>, Entry>();

        public void Add(long in_printerID, long in_taskID, long in_pageID, long in_copies, string in_path)
        {
            _files[Tuple.Create(in_printerID, in_taskID, in_pageID)] = new Entry { Path = in_path, Copies = in_copies };
        }

        public void Remove(long in_printerID, long in_taskID, long in_pageID)
        {
            Entry entry;
            if (_files.TryRemove(Tuple.Create(in_printerID, in_taskID, in_pageID), out entry))
            {
                Delete(entry.Path);
            }
        }

        public void IncrementCopy(long in_printerID, long in_taskID, long in_pageID)
        {
            Entry entry;
            if (_files.TryGetValue(Tuple.Create(in_printerID, in_taskID, in_pageID), out entry))
            {
                lock (entry)
                {
                    entry.Printed++;
                }
            }
        }

        /// <summary>
        /// True once every copy of the page is printed; an unknown page counts as completed.
        /// </summary>
        public bool IsCompleted(long in_printerID, long in_taskID, long in_pageID)
        {
            Entry entry;
            if (_files.TryGetValue(Tuple.Create(in_printerID, in_taskID, in_pageID), out entry))
            {
                lock (entry)
                {
                    return entry.Copies <= entry.Printed;
                }
            }
            return true;
        }

        public int GetFileCount(long in_printerID, long in_taskID)
        {
            return _files.Keys.Count(k => k.Item1 == in_printerID && k.Item2 == in_taskID);
        }

        /// <summary>
        /// Deletes the page's file and keeps counting its copies.
        /// </summary>
        public void FileDelete(long in_printerID, long in_taskID, long in_pageID)
        {
            Entry entry;
            if (_files.TryGetValue(Tuple.Create(in_printerID, in_taskID, in_pageID), out entry))
            {
                Delete(entry.Path);
            }
        }

        public void Dispose()
        {
            foreach (var key in _files.Keys)
            {
                Entry entry;
                if (_files.TryRemove(key, out entry))
                {
                    Delete(entry.Path);
                }
            }
        }

        private static void Delete(string in_path)
        {
            try
            {
                if (!string.IsNullOrEmpty(in_path) && File.Exists(in_path))
                {
                    File.Delete(in_path);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }
}
