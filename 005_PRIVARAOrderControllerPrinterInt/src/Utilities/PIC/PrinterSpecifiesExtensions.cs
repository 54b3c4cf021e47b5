/*
 * Reads strings from the printer's extension functions and uses them to find 24-bit ICC profile
 * names for a medium and to open the printer's own window. SDK lookup failures come back as an
 * empty string, as a sequence holding one empty string, or as a null Process, not as an Error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PRIVARA.OrderController.PIC;

namespace PRIVARA.OrderController.PrinterInterface.Utilities.PIC
{
    using Error = PRIVARA.OrderController.PIC.Error;
    static class PrinterSpecifiesExtensions
    {
        /// <summary>
        /// Any non-Success error gives string.Empty instead of the buffer.
        /// </summary>
        public static string GetString<T>(this ExFunctions in_ext, StringID in_id, T in_value) where T : struct
        {
            StringType stype = new StringType();
            Error error = in_ext.GetString<T>(ref stype, in_id, in_value);
            if (error != Error.Success)
                return string.Empty;
            else
                return stype.pBuffer;
        }

        /// <summary>
        /// Every path that finds nothing returns a one-element sequence holding string.Empty, so
        /// the result is never empty. That happens when the profile source is not the DLL, the mode
        /// is not CM_24BIT, the list lookup fails, or no entry is marked SupportICCProfileEx_24Bit.
        /// </summary>
        public static IEnumerable<string> GetICCProfilePath(this PrinterSpecifies in_ps, Media in_media, ColorManagementEx in_cms)
        {
            if (in_ps.lPrinterTypeICCProfile != IccProfile.Dll)
                return new string[] { string.Empty, };
            if (in_cms != ColorManagementEx.CM_24BIT)
                return new string[] { string.Empty, };
            StringType[] outArray;
            Error error = in_ps.pExFunctions.GetStringList<Media>(out outArray, StringListID.MediaICCProfileNameEx, in_media);
            if (error == Error.Success)
            {
                var query = outArray.Where(s => s.lValue1 == (int)MediaICCProfileID.SupportICCProfileEx_24Bit);
                if (query.Count() == 0)
                    return new string[] { string.Empty, };
                // Returned lazily, so the filter over outArray runs again each time the sequence
                // is enumerated.
                return query.Select(p => p.pBuffer);
            }
            return new string[] { string.Empty,  };
        }

        public static Process PrinterWindow(this PrinterSpecifies in_ps)
        {
            // The command string comes from GetPath.Printer; an empty result, including one from a
            // failed lookup, opens nothing and gives null.
            string result = GetString<GetPath>(in_ps.pExFunctions, StringID.GetPath, GetPath.Printer);
            if (!string.IsNullOrEmpty(result))
            {
                // The text before the first '/' is taken as the program, minus the one character
                // before the slash. The rest, starting at the slash, is passed as arguments. Input
                // with no '/' is run whole with no arguments; one starting with '/' names no
                // program and gives null.
                var slash = result.IndexOf('/');
                if (slash == 0) return null;
                var left = slash < 0 ? result : result.Substring(0, slash - 1);
                var right = slash < 0 ? string.Empty : result.Substring(slash);
                var process = Process.Start(left, right);
                // Waits only until the started program is ready for input, then hands back the
                // Process.
                process.WaitForInputIdle();
                return process;
            }
            return null;
        }

    }
}
