/*
 * Turns printer SDK events into the application's error records and back, reading message text,
 * icons, buttons and cartridge names from an INI error table through the Win32 profile API.
 * CreateErrorInfo fills each ErrorInfo field from the event and packs the whole event into the
 * Option string with Serialize. CreateReactionInfo later unpacks that string with Deserialize,
 * pairing the original event with the user's button reply. The constructor loads surface names
 * once so that %PAPERTYPE% macros in messages can be resolved. The startup and shutdown helpers
 * launch or kill an external error module process by its file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using static PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Enum;
using static PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.Header.Struct;
using static PRIVARA.OrderController.PrinterInterface.Printers.Printer;
using System.IO;
using System.Diagnostics;

namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.KayakB
{
    internal class KayakBErrorHelper : KayakErrorHelper
    {
        /// <summary>
        /// Raw Win32 INI lookup; the private string-returning overload below supplies the buffer
        /// and its size.
        /// </summary>
        [DllImport("KERNEL32.DLL", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern UInt32 GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, System.Text.StringBuilder lpReturnedString, uint nSize, string lpFileName);

        /// <summary>
        /// Maps surface numbers from the media XML to their display names; it is filled once in the
        /// constructor and read only by %PAPERTYPE% substitution.
        /// </summary>
        private readonly IDictionary<int, string> _surfaces = new Dictionary<int, string>();
        /// <summary>
        /// Separates an item's index from its value and also separates the elements of array
        /// fields, so Deserialize treats every part after the first as the value; ITEM_SEPARATOR
        /// separates whole items.
        /// </summary>
        private readonly char VALUE_SEPARATOR = ',';
        private readonly char ITEM_SEPARATOR = ';';

        /// <summary>
        /// The numeric position of each member is written as the item key, so reordering members
        /// would make earlier Option strings decode into the wrong fields.
        /// </summary>
        private enum SerializeIndex
        {
            eID,
            eType,
            nFatalErrorCode,
            stHappenDate,
            nMessageParam,
            nClientIP,
        }

        /// <summary>
        /// Replaces the initializer's empty dictionary with surface names keyed by the integer
        /// value of each surface key.
        /// </summary>
        public KayakBErrorHelper()
        {
            MediaXmlReader msgTable = new MediaXmlReader();
            msgTable.Load(KayakBDef.CommonStrings);
            _surfaces = msgTable.Surfaces.ToDictionary(
                k => (int)k.Key,
                v => v.Value.Name
                );
        }

        /// <summary>
        /// Expects in_info.Option to hold a string that Serialize produced in CreateErrorInfo; the
        /// reply carries the error ID, the pressed button and the event's original occurrence time.
        /// </summary>
        public override Tuple<SEMLEventInfo, SEMLReplyInfo> CreateReactionInfo(ErrorReplyInfo in_info)
        {
            SEMLEventInfo evInfo = Deserialize(in_info.Option);
            SEMLReplyInfo pInfo = new SEMLReplyInfo();
            pInfo.eEventID = (int)in_info.ErrorID;
            pInfo.eReplyButtonID = in_info.Button;
            pInfo.stHappenDate = evInfo.stHappenDate;
            return Tuple.Create(evInfo, pInfo);
        }

        public override Printer.ErrorInfo CreateErrorInfo(SEMLEventInfo in_info)
        {
            Printer.ErrorInfo info = new Printer.ErrorInfo();
            info.ErrorID = in_info.eID;
            info.ErrorSubID = 0;
            info.ErrorLevel = GetErrorLevel(in_info);
            info.ErrorCode = GetErrorCode(in_info.eID);
            info.ErrorSubCode = string.Empty;
            info.FatalErrorCode = GetFatalErrorCode(in_info.nFatalErrorCode);
            info.Message = GetErrorMessage(in_info.eID, in_info.nMessageParam);
            info.ThirdPartyCartridge = GetThirdPartyCartridge(in_info.eID, in_info.nMessageParam);
            info.Button = GetButton(in_info.eID);
            info.ButtonFocus = GetButtonFocus(in_info.eID);
            // stHappenDate counts seconds from the Unix epoch; ToLocalTime treats this
            // Unspecified-kind value as UTC before converting it to local time.
            info.Occurred = new DateTime(1970, 1, 1).AddSeconds(in_info.stHappenDate).ToLocalTime();
            // Option carries the full event so that CreateReactionInfo can rebuild it when the
            // user answers.
            info.Option = Serialize(in_info);
            return info;
        }

        private bool IsThirdPartyInkError(int in_eventID)
        {
            return in_eventID == (int)PRIVARAEventID.PRIVARAEventID_Ink_IrregularCartridge_Error;
        }
        private bool IsThirdPartyInkAttention(int in_eventID)
        {
            return in_eventID == (int)PRIVARAEventID.PRIVARAEventID_UrgeReplace_RegularCartridge;
        }
        // 優先順位
        // ①Iconが決まるもの
        // ②EventTypeが決まるもの
        private ErrorLevel GetErrorLevel(SEMLEventInfo in_info)
        {
            // The event type is a flag set; it is consulted only when the error table gives no
            // usable icon.
            var type = (PRIVARAEventType)in_info.eType;
            // Third-party ink events override both the icon and the event type; the level for the
            // error variant depends on the UI culture's region.
            if (IsThirdPartyInkError(in_info.eID))
            {
                return GetThirdPartyInkErrorLevel();
            }
            if (IsThirdPartyInkAttention(in_info.eID))
            {
                return ErrorLevel.ThirdPartyInkAttention;
            }
            switch (GetIconType(in_info.eID))
            {
                case DialogType.Stop: return ErrorLevel.FatalError;
                case DialogType.Exclamation: return ErrorLevel.Error;
                case DialogType.Information: return ErrorLevel.Information;
                // Question, NoIcon, Unknown and any other value fall through to the event-type
                // flags, where FatalError wins over AutoRecoveryError or Warning, and anything
                // else is a plain Error.
                case DialogType.NoIcon:
                case DialogType.Unknown:
                default:
                    if (type.HasFlag(PRIVARAEventType.PRIVARAEventType_FatalError))
                    {
                        return ErrorLevel.FatalError;
                    }
                    if (type.HasFlag(PRIVARAEventType.PRIVARAEventType_AutoRecoveryError) || type.HasFlag(PRIVARAEventType.PRIVARAEventType_Warning))
                    {
                        return ErrorLevel.Attention;
                    }
                    return ErrorLevel.Error;
            }
        }

        /// <summary>
        /// Reads '&lt;id&gt;.DialogType' from the ErrorMessage section; a missing key returns the
        /// empty default, which fails to parse and yields Unknown. Enum.TryParse accepts either a
        /// member name or a number.
        /// </summary>
        private DialogType GetIconType(int in_eventID)
        {
            string key = string.Format("{0}.DialogType", in_eventID);
            string value = GetPrivateProfileString("ErrorMessage", key, string.Empty, KayakBDef.ErrorTable);
            DialogType type = DialogType.NoIcon;
            if (Enum.TryParse<DialogType>(value, out type))
            {
                return type;
            }
            return DialogType.Unknown;
        }

        /// <summary>
        /// The error code is the decimal event ID, e.g. 1234 gives "1234", except for the two
        /// third-party ink events, which show no code.
        /// </summary>
        private string GetErrorCode(int in_eventID)
        {
            // サードパーティインク警告
            if (IsThirdPartyInkError(in_eventID) || IsThirdPartyInkAttention(in_eventID))
            {
                return string.Empty;
            }
            return in_eventID.ToString();
        }

        /// <summary>
        /// An all-zero or empty byte array means no fatal code and gives an empty list; otherwise
        /// every byte becomes its decimal string, e.g. {0, 12} gives "0" and "12".
        /// </summary>
        private IEnumerable<string> GetFatalErrorCode(byte[] in_fatalErrorCode)
        {
            if (in_fatalErrorCode.All(c => c == 0))
            {
                return (new string[] { });
            }
            return in_fatalErrorCode.Select(e => e.ToString());
        }

        /// <summary>
        /// Reads Message1 to Message3 for the event; third-party ink errors keep them as three
        /// separate entries, while every other event joins them into one string with a blank line
        /// between the parts, empty parts included.
        /// </summary>
        private IEnumerable<string> GetErrorMessage(int in_eventID, params int[] in_args)
        {
            var errMts = new List<string>();
            for (int i = 1; i <= 3; i++)
            {
                errMts.Add(GetErrorMessage(in_eventID, i, in_args));
            }
            if (IsThirdPartyInkError(in_eventID))
            {
                return errMts.ToArray();
            }
            else
            {
                return new string[] { string.Join(string.Format("{0}{0}", Environment.NewLine), errMts) };
            }
        }
        /// <summary>
        /// Looks up '&lt;id&gt;.Message&lt;n&gt;', turns literal \n sequences into real line
        /// breaks, then substitutes each argument into the next %...% macro from the left and trims
        /// the result.
        /// </summary>
        private string GetErrorMessage(int in_eventID, int in_messageNo, params int[] in_args)
        {
            string key = string.Format("{0}.Message{1}", in_eventID, in_messageNo);
            string value = GetPrivateProfileString("ErrorMessage", key, string.Empty, KayakBDef.ErrorTable);
            value = value.Replace(@"\n", Environment.NewLine);
            // Arguments are used in order, one macro each: with the text "Load %NUM% sheets of
            // %PAPERTYPE%" and args {3, 7}, %NUM% becomes 3 and %PAPERTYPE% becomes the surface
            // name stored under 7. Once no % remains, any further arguments change nothing.
            foreach (var argNum in in_args)
            {
                int idx = value.IndexOf('%');
                if (idx != -1)
                {
                    int end = value.IndexOf('%', idx + 1);
                    int len = end - idx + 1;
                    string macro = value.Substring(idx, len);
                    string replacement = string.Empty;
                    if (macro == "%NUM%")
                    {
                        replacement = argNum.ToString();
                    }
                    else if (macro == "%PAPERTYPE%")// XmlMsgTableに依存
                    {
                        replacement = _surfaces[argNum];
                    }
                    else
                    {
                        throw new System.NotSupportedException(string.Format("Unknown macro. [{0}]", macro));
                    }
                    value = value.Remove(idx, len);
                    value = value.Insert(idx, replacement.ToString());
                }
            }
            return value.Trim();
        }
        /// <summary>
        /// For a third-party ink error, in_args[0] is a bit set of irregular ink colors; each set
        /// flag adds the CARTRIDGE entry keyed by that color's position in the array below, not by
        /// its enum value. For example, Cyan and Magenta set gives the keys "1" and "4". Other
        /// events get an empty list.
        /// </summary>
        private IEnumerable<string> GetThirdPartyCartridge(int in_eventID, params int[] in_args)
        {
            if (IsThirdPartyInkError(in_eventID))
            {
                var irreglarInkArray = new PRIVARAIrregularInkColor[] {
                    PRIVARAIrregularInkColor.PRIVARAIrregularInkColor_Black,
                    PRIVARAIrregularInkColor.PRIVARAIrregularInkColor_Cyan,
                    PRIVARAIrregularInkColor.PRIVARAIrregularInkColor_LightMagenta,
                    PRIVARAIrregularInkColor.PRIVARAIrregularInkColor_LightCyan,
                    PRIVARAIrregularInkColor.PRIVARAIrregularInkColor_Magenta,
                    PRIVARAIrregularInkColor.PRIVARAIrregularInkColor_Yellow,
                };
                var stInks = new List<string>();
                var irregularInk = (PRIVARAIrregularInkColor)in_args[0];
                for (int i = 0; i < irreglarInkArray.Length; i++)
                {
                    if (irregularInk.HasFlag(irreglarInkArray[i]))
                    {
                        string key = i.ToString();
                        string value = GetPrivateProfileString("CARTRIDGE", key, string.Empty, KayakBDef.ErrorTable);
                        stInks.Add(value);
                    }
                }
                return stInks;
            }
            return new string[] { };
        }
        /// <summary>
        /// Reads '&lt;id&gt;.ButtonNum' (default one), then '&lt;id&gt;.Button1' onward; each value
        /// is a button number that keys its label in the BUTTON section. Number 90 gets the Normal
        /// reply action and every other number gets HoldMessage. A missing ButtonN key defaults to
        /// "1", and a non-numeric entry makes int.Parse throw.
        /// </summary>
        private IEnumerable<Tuple<string, ErrorReplyAction, int>> GetButton(int in_eventID)
        {
            string key = string.Format("{0}.ButtonNum", in_eventID);
            string value = GetPrivateProfileString("ErrorMessage", key, "1", KayakBDef.ErrorTable);
            int num = int.Parse(value);
            List<Tuple<string, ErrorReplyAction, int>> lstBtn = new List<Tuple<string, ErrorReplyAction, int>>(num);
            for (int i = 1; i <= num; ++i)
            {
                key = string.Format("{0}.Button{1}", in_eventID, i);
                value = GetPrivateProfileString("ErrorMessage", key, "1", KayakBDef.ErrorTable);
                string name = GetPrivateProfileString("BUTTON", value, string.Empty, KayakBDef.ErrorTable);

                int button = int.Parse(value);
                var action = button == 90 ? ErrorReplyAction.Normal : ErrorReplyAction.HoldMessage;
                lstBtn.Add(Tuple.Create(name, action, button));
            }
            return lstBtn;
        }

        /// <summary>
        /// '&lt;id&gt;.Default' is one-based in the table and is returned zero-based, so 2 gives 1
        /// and a missing key gives -1.
        /// </summary>
        private int GetButtonFocus(int in_eventID)
        {
            string key = string.Format("{0}.Default", in_eventID);
            string value = GetPrivateProfileString("ErrorMessage", key, "0", KayakBDef.ErrorTable);
            return int.Parse(value) - 1;
        }

        /// <summary>
        /// Writes each field as '&lt;index&gt;,&lt;value&gt;' and joins the items with ';'. Arrays
        /// are comma-joined inside their item, e.g. the fatal code {1, 2} becomes "2,1,2". The
        /// format must stay in step with Deserialize.
        /// </summary>
        private string Serialize(SEMLEventInfo in_info)
        {
            List<string> lst = new List<string>();
            lst.Add(string.Format("{1}{0}{2}", VALUE_SEPARATOR, (int)SerializeIndex.eID, in_info.eID));
            lst.Add(string.Format("{1}{0}{2}", VALUE_SEPARATOR, (int)SerializeIndex.eType, in_info.eType));
            lst.Add(string.Format("{1}{0}{2}", VALUE_SEPARATOR, (int)SerializeIndex.nFatalErrorCode, string.Join(VALUE_SEPARATOR.ToString(), in_info.nFatalErrorCode)));
            lst.Add(string.Format("{1}{0}{2}", VALUE_SEPARATOR, (int)SerializeIndex.stHappenDate, in_info.stHappenDate));
            lst.Add(string.Format("{1}{0}{2}", VALUE_SEPARATOR, (int)SerializeIndex.nMessageParam, string.Join(VALUE_SEPARATOR.ToString(), in_info.nMessageParam)));
            lst.Add(string.Format("{1}{0}{2}", VALUE_SEPARATOR, (int)SerializeIndex.nClientIP, in_info.nClientIP));
            var msg = string.Join(ITEM_SEPARATOR.ToString(), lst);

            return msg;
        }

        /// <summary>
        /// Splits on ';' into items and on ',' into parts. The first part is parsed as a
        /// SerializeIndex, and Enum.Parse accepts numeric strings; the rest is the value, so
        /// "2,1,2" restores the fatal code {1, 2}. Fields absent from the string keep their
        /// defaults.
        /// </summary>
        private SEMLEventInfo Deserialize(string in_serialized)
        {
            SEMLEventInfo evInfo = new SEMLEventInfo();
            string[] items = in_serialized.Split(ITEM_SEPARATOR);
            foreach (var item in items)
            {
                var values = item.Split(VALUE_SEPARATOR);
                switch ((SerializeIndex)Enum.Parse(typeof(SerializeIndex), values[0]))
                {
                    case SerializeIndex.eID:
                        evInfo.eID = int.Parse(values[1]);
                        break;
                    case SerializeIndex.eType:
                        evInfo.eType = uint.Parse(values[1]);
                        break;
                    case SerializeIndex.nFatalErrorCode:
                        evInfo.nFatalErrorCode = values.Skip(1).Select(v => byte.Parse(v)).ToArray();
                        break;
                    case SerializeIndex.stHappenDate:
                        evInfo.stHappenDate = long.Parse(values[1]);
                        break;
                    case SerializeIndex.nMessageParam:
                        evInfo.nMessageParam = values.Skip(1).Select(v => int.Parse(v)).ToArray();
                        break;
                    case SerializeIndex.nClientIP:
                        evInfo.nClientIP = uint.Parse(values[1]);
                        break;
                    default:
                        throw new System.NotSupportedException(string.Format("Unknown index. [{0}]", values[0]));
                }
            }
            return evInfo;
        }

        /// <summary>
        /// Calls to this method are compiled only when DEBUG is defined; the round trip throws if
        /// Deserialize cannot parse what Serialize wrote.
        /// </summary>
        [Conditional("DEBUG")]
        private void Verify(SEMLEventInfo in_info)
        {
            var deserialized = this.Deserialize(this.Serialize(in_info));
        }

        /// <summary>
        /// Supplies a 1024-character buffer to the Win32 call; the API returns lpDefault when the
        /// section or key is missing and cuts a longer value to fit the buffer.
        /// </summary>
        private string GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, string lpFileName)
        {
            var retBuf = new System.Text.StringBuilder(1024);
            GetPrivateProfileString(lpAppName, lpKeyName, lpDefault, retBuf, (uint)retBuf.Capacity, lpFileName);
            return retBuf.ToString();
        }

        /// <summary>
        /// Starts the module only if the file exists and no process with the same file name, minus
        /// its extension, is running, then waits until the new process is idle for input.
        /// </summary>
        public override void StartupErrorModule(string in_path, string in_args = "")
        {
            if (!string.IsNullOrEmpty(in_path) && File.Exists(in_path))
            {
                var procs = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(in_path));
                var exist = procs != null && procs.Length > 0;
                if (!exist)
                {
                    using (var proc = Process.Start(in_path, in_args))
                    {
                        proc.WaitForInputIdle();
                    }
                }
            }
        }

        /// <summary>
        /// Kills every running process whose name matches the module's file name, but only while
        /// that file exists on disk.
        /// </summary>
        public override void ShutdownErrorModule(string in_path)
        {
            if (!string.IsNullOrEmpty(in_path) && File.Exists(in_path))
            {
                Process.GetProcessesByName(Path.GetFileNameWithoutExtension(in_path)).ToList().ForEach(p => { p.Kill(); p.Close(); });
            }
        }
    }
}
