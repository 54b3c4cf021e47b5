/*
 * Checks Log's static settings: lines go to a file for the current day under LogFolderPath, Debug
 * lines are dropped until IsDebugLogEnabled is set, and setting the folder again closes the open
 * file so it can be read.
 */
using System;
using System.IO;
using PRIVARA.OrderController.Logging;
using Xunit;

namespace OrderController.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void WritesADailyFileInTheSetFolderAndDropsDebugUntilEnabled()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Log.LogFolderPath = folder;
            try
            {
                Log.OutputLog(LogLevel.Error, "first {0}", 1.5);
                Log.OutputLog(LogLevel.Debug, "hidden");
                Log.IsDebugLogEnabled = true;
                Log.OutputLog(LogLevel.DebugPoint, "shown");
                Log.IsDebugLogEnabled = false;

                var file = Log.LogFilePath;
                Assert.Equal(folder, Path.GetDirectoryName(file));
                Assert.EndsWith("_" + DateTime.Now.ToString("yyyyMMdd") + ".log", file);
                Log.LogFolderPath = folder; // closes the file
                var text = File.ReadAllText(file);
                Assert.Contains("ERR\t", text);
                Assert.Contains("first 1.5", text);
                Assert.DoesNotContain("hidden", text);
                Assert.Contains("DBG\t", text);
            }
            finally
            {
                // Log keeps this setting in static state, so it is set back to null before the
                // folder is removed.
                Log.LogFolderPath = null;
                Directory.Delete(folder, true);
            }
        }
    }
}
