/*
 * Reads string values under HKEY_LOCAL_MACHINE, either one named value or every value of a subkey.
 * Both readers open the subkey through OpenKey, which tries the 32-bit registry view first and the
 * 64-bit view second. They close the key in a finally block and log failures instead of throwing.
 */
using System.Collections.Generic;

using PRIVARA.OrderController.Logging;

namespace PRIVARA.OrderController.PrinterInterface.Utilities
{
    internal class Registries
    {
        /// <summary>
        /// 値をレジストリから取得
        /// </summary>
        /// <param name="in_subKey">サブキー名</param>
        /// <param name="in_value">値名</param>
        /// <returns>取得した値</returns>
        public static string GetString(string in_subKey, string in_value)
        {
            // A null or empty name is rejected before the registry is touched, and an empty string
            // is returned.
            if(string.IsNullOrEmpty(in_subKey) || string.IsNullOrEmpty(in_value))
            {
                Log.OutputLog(LogLevel.ERROR, "Param is empty. subkey={0}, value={1}", in_subKey, in_value);
                return string.Empty;
            }

            string strVal = string.Empty;
            Microsoft.Win32.RegistryKey regKey = null;
            try
            {
                regKey = OpenKey(Microsoft.Win32.RegistryHive.LocalMachine, in_subKey);
                if(regKey != null)
                {
                    // A missing value gives null, which is logged and then returned as null. A
                    // non-string value such as a DWORD makes the cast throw InvalidCastException,
                    // which the catch turns into an empty string.
                    strVal = (string)regKey.GetValue(in_value);
                }

                if(regKey == null || string.IsNullOrEmpty(strVal))
                {
                    Log.OutputLog(LogLevel.ERROR, "Registry get failure. open=\"{0}\", subkey=\"{1}\", value=\"{2}\"", regKey, in_subKey, in_value);
                }
            }
            catch(System.Exception e)
            {
                strVal = string.Empty;
                Log.OutputLog(LogLevel.ERROR, e);
            }
            finally
            {
                if(regKey != null)
                {
                    regKey.Close();
                }
            }

            return strVal;
        }

        /// <summary>
        /// 複数の値をレジストリから取得
        /// </summary>
        /// <param name="in_subKey">サブキー名</param>
        /// <returns>取得した値</returns>
        public static List<KeyValuePair<string, string>> GetStrings(string in_subKey)
        {
            if(string.IsNullOrEmpty(in_subKey))
            {
                Log.OutputLog(LogLevel.ERROR, "Param is Empty. subkey={0}", new object[] { in_subKey });
                // Null, not an empty list, signals a bad argument here, as it does for a missing
                // key or an exception below.
                return null;
            }

            List<KeyValuePair<string, string>> retList = null;
            Microsoft.Win32.RegistryKey regKey = null;
            try
            {
                regKey = OpenKey(Microsoft.Win32.RegistryHive.LocalMachine, in_subKey);
                if(regKey != null)
                {
                    string[] valueNames = regKey.GetValueNames();
                    // A key with no values yields an empty list, which is neither logged nor
                    // treated as a failure.
                    retList = new List<KeyValuePair<string, string>>(valueNames.Length);

                    foreach(string valName in valueNames)
                    {
                        // A single value that is not a string makes the cast throw, and the catch
                        // then discards the whole list and returns null.
                        retList.Add(new KeyValuePair<string, string>(valName, (string)regKey.GetValue(valName)));
                    }
                }

                if(regKey == null || retList == null)
                {
                    Log.OutputLog(LogLevel.ERROR, "Registry get failure. open=\"{0}\", subkey=\"{1}\"", regKey, in_subKey);
                }
            }
            catch(System.Exception e)
            {
                retList = null;
                Log.OutputLog(LogLevel.ERROR, e);
            }
            finally
            {
                if(regKey != null)
                {
                    regKey.Close();
                }
            }

            return retList;
        }

        private static Microsoft.Win32.RegistryKey OpenKey(Microsoft.Win32.RegistryHive in_regHive, string in_subKey)
        {
            // The 32-bit view wins when the subkey exists in both views; the 64-bit view is tried
            // only when the first lookup returns null.
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.RegistryKey.OpenBaseKey(in_regHive, Microsoft.Win32.RegistryView.Registry32).OpenSubKey(in_subKey);
            if(regKey == null)
            {
                regKey = Microsoft.Win32.RegistryKey.OpenBaseKey(in_regHive, Microsoft.Win32.RegistryView.Registry64).OpenSubKey(in_subKey);
            }
            return regKey;
        }
    }
}
