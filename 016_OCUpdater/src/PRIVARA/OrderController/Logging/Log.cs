/*
 * Writes timestamped log lines, tagged with the entry assembly's file name, to
 * System.Diagnostics.Trace; the object and format overloads both pass through the string overload.
 */
using System;
using System.IO;
using System.Reflection;

namespace PRIVARA.OrderController.Logging
{
    public static class Log
    {
        private static readonly String APP_NAME = String.Empty;

        static Log()
        {
            // Computed once, e.g. OCUpdater for OCUpdater.exe.
            APP_NAME = System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetEntryAssembly().Location);
        }

        public static void OutputLog(string in_message)
        {
            string outputMessage = DateTime.Now.ToString() + " <" + APP_NAME + "> " + in_message;

            System.Diagnostics.Trace.WriteLine(outputMessage);
        }

        public static void OutputLog(object in_value)
        {
            // A null value throws here from ToString.
            Log.OutputLog(in_value.ToString());
        }

        public static void OutputLog(string in_format, params object[] in_args)
        {
            Log.OutputLog(string.Format(in_format, in_args));
        }
    }
}
