/*
 * Builds the two back-print text lines for one image. `Create` loads the config and the image's
 * back-print info from the database. A non-empty DPOF comment supplies both lines directly.
 * Otherwise the config entry chosen by the constructor's ID lists the elements of each line.
 * `CreateString` turns each element into a length-limited field and joins the fields with commas.
 * The file-name field gets the space the other fields on its line leave free, and is shortened
 * with `~` markers to fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PRIVARA.OrderController.PrinterInterface.Marshalling;
using PRIVARA.OrderController.PrinterInterface.Printers;
using PRIVARA.OrderController.PrinterInterface.Utilities;
using PRIVARA.OrderController.PrinterInterface.DB;
using static PRIVARA.OrderController.PrinterInterface.Utilities.Converters;

using DBAccessAdapter = PRIVARA.OrderController.PrinterInterface.DB.DBAccessAdapter;
using ConfigTableAdapter = PRIVARA.OrderController.DB.Config.ConfigTableAdapter;
using BackPrintElement = PRIVARA.OrderController.DB.Config.BackPrintElement;

using Log = PRIVARA.OrderController.Logging.Log;
using LogLevel = PRIVARA.OrderController.Logging.LogLevel;

namespace PRIVARA.OrderController.PrinterInterface.Orders {
    internal class BackPrintCreator {
        /// <summary>
        /// One-based position in `config.BackPrintList`; `Create` subtracts 1 before indexing.
        /// </summary>
        private readonly Int64 _dbBackPrintID;
        private DBAccessAdapter _DB = new DBAccessAdapter("");

        /// <summary>
        /// Result of the last `Create` call. It is null after an exception, and left unchanged when
        /// the config fails to load.
        /// </summary>
        public List<string> BackPrint { get; private set; }

        public BackPrintCreator(Int64 in_dbBackPrintID) {
            _dbBackPrintID = in_dbBackPrintID;
        }

        public List<string> Create(DB.ImageInfo in_dbImage) {
            try {
                var config = new ConfigTableAdapter(null);
                var ret = config.Load();
                var bpInfo = _DB.GetBackPrintInfo(in_dbImage.OrderID, in_dbImage.ImageNo);
                if (ret) {
                    BackPrint = new List<string>();
                    if (!string.IsNullOrEmpty(bpInfo.DpofComment)) {
                        if (bpInfo.DpofComment.Contains("\n")) {
                            var strs = bpInfo.DpofComment.Split('\n');
                            BackPrint.Add(strs[0]);
                            BackPrint.Add(strs[1]);
                        }
                        else {
                            BackPrint.Add(bpInfo.DpofComment);
                            BackPrint.Add("");
                        }
                        // A DPOF comment takes precedence, and the configured element format is
                        // not used at all.
                        return BackPrint;
                    }
                    // ID 1 selects the first configured format.
                    var bp = config.BackPrintList[_dbBackPrintID - 1];
                    BackPrint.Add(CreateString(bp.Line1, config, in_dbImage, bpInfo));
                    BackPrint.Add(CreateString(bp.Line2, config, in_dbImage, bpInfo));
                }
            }
            catch (Exception ex) {
                BackPrint = null;
                Log.OutputLog(LogLevel.Error, ex);
            }
            return BackPrint;
        }

        private string CreateString(ConfigTableAdapter.BackPrintFormat line, ConfigTableAdapter in_config, DB.ImageInfo in_dbImage, DB.BackPrintInfo in_bpInfo) {
            var ret = new List<string>();
            // The order name is preferred, with the numeric OrderID text as the fallback. The
            // Filename budget below also uses this value's length.
            var orderID = in_dbImage.OrderName ?? in_dbImage.OrderID.ToString();
            foreach (var element in line) {
                // For the Index print type every element except OrderID is skipped, so such a line
                // carries only the order ID.
                if (BackPrintElement.OrderID != element && (long)PRIVARA.OrderController.DB.DBValue.ImagePrintType.Index == in_dbImage.PrintType) { continue; }
                switch (element) {
                    // `continue` here moves to the next element, so None adds no field and leaves
                    // no empty comma slot.
                    case BackPrintElement.None: { continue; }
                    case BackPrintElement.OrderID: {
                        ret.Add(GetSubString(orderID, (int)BackPrintLength.OrderID));
                    }
                    break;
                    case BackPrintElement.Filename: {
                        // The file-name budget starts at 40 and subtracts each other field on the
                        // line plus its comma. Example: order "ABC", image 5 of 24, and a
                        // ColorCollection field give 40-(3+1)-(1+2+2)-(12+1)=18.
                        var space = Math.Min(orderID.Length, (int)BackPrintLength.OrderID);
                        var fileName = (int)BackPrintLength.FileName;
                        var printCollectionLength = (int)BackPrintLength.PrintCollection;
                        foreach (var e in line) {
                            switch (e) {
                                case BackPrintElement.OrderID: { printCollectionLength -= space + 1; }
                                break;
                                case BackPrintElement.IndexNo: { printCollectionLength -= in_dbImage.ContactNo.ToString().Length + in_dbImage.TotalOrderImageNum.ToString().Length + 2; }
                                break;
                                case BackPrintElement.ColorCollection: { printCollectionLength -= fileName + 1; }
                                break;
                                default: break;
                            }
                        }
                        var fullPath = Utilities.Converters.Units.RelativeToAbsolutePath(in_dbImage.ImagePath, in_config.OrderDataFolder);
                        // The budget becomes the maximum name length, with at most 5 extension
                        // characters. GetExtension includes the dot, so 5 covers ".jpeg".
                        var fileShortPath = GetOptionalShortPathName(fullPath, printCollectionLength, 5);
                        ret.Add(GetSubString(fileShortPath, printCollectionLength));
                    }
                    break;
                    case BackPrintElement.IndexNo: {
                        // Example: contact number 5 of 24 images gives "5/24".
                        var tmp = string.Format("{0}/{1}", in_dbImage.ContactNo.ToString(), in_dbImage.TotalOrderImageNum.ToString());
                        ret.Add(tmp);
                    }
                    break;
                    case BackPrintElement.ColorCollection: {
                        // Four signed values are concatenated, e.g. 3, -2, 0, 1 gives "+3-2+0+1",
                        // then cut to 12 characters.
                        var tmp = string.Format("{0}{1}{2}{3}",
                            GetHexNum(in_bpInfo.CorrectInfo.Yellow),
                            GetHexNum(in_bpInfo.CorrectInfo.Magenta),
                            GetHexNum(in_bpInfo.CorrectInfo.Cyan),
                            GetHexNum(in_bpInfo.CorrectInfo.Density));
                        ret.Add(GetSubString(tmp, (int)BackPrintLength.CorrectionInfo));
                    }
                    break;
                    case BackPrintElement.CustomString: {
                        ret.Add(GetSubString(in_config.BackPrintCustomString, (int)BackPrintLength.CustomString));
                    }
                    break;
                    case BackPrintElement.OrderComment: {
                        ret.Add(GetSubString(in_bpInfo.OrderComment, (int)BackPrintLength.OrderComment));
                    }
                    break;
                    case BackPrintElement.PictureComment: {
                        // Added without truncation.
                        ret.Add(in_bpInfo.PictureComment);
                    }
                    break;
                    case BackPrintElement.PrintCollection: {
                        // Rotate is zero-padded to three digits (90 gives "A090"). The "+0;-0"
                        // sections force a sign, and zero takes the first section, giving "+0".
                        // ApfMode is written as uppercase hex. The whole string is cut to 40
                        // characters.
                        var tmp = string.Format("A{0:D3}S{1:+0;-0}B{2:+0;-0}C{3:+0;-0}T{4:+0;-0}P{5}N{6}A{7:X}L{8:+0;-0}"
                            , in_bpInfo.ExCorrectInfo.Rotate
                            , in_bpInfo.ExCorrectInfo.Sharpness
                            , in_bpInfo.ExCorrectInfo.Brightness
                            , in_bpInfo.ExCorrectInfo.Contrast
                            , in_bpInfo.ExCorrectInfo.Saturation
                            , in_bpInfo.ExCorrectInfo.ColorMode
                            , in_bpInfo.ExCorrectInfo.Noise
                            , in_bpInfo.ExCorrectInfo.ApfMode
                            , in_bpInfo.ExCorrectInfo.ApfLevel);
                        ret.Add(GetSubString(tmp, (int)BackPrintLength.PrintCollection));
                    }
                    break;
                    default: break;
                }
            }
            // Example: OrderID and IndexNo elements give "ABC,5/24".
            return string.Join(",", ret.ToArray());
        }

        /// <summary>
        /// Maximum character counts for each field, used by `CreateString`.
        /// </summary>
        private enum BackPrintLength {
            OrderID = 12,
            FileName = 12,
            ContactNo = 9,
            CorrectionInfo = 12,
            CustomString = 40,
            OrderComment = 40,
            PictureComment = 40,
            PrintCollection = 40,
            DPOFSetting = 40,
        }

        private string GetZeroPaddingNum(Int64 in_num, int in_totalWidth) {
            return in_num.ToString().PadLeft(in_totalWidth, '0');
        }
        /// <summary>
        /// Returns signed decimal text: 5 gives "+5", -3 gives "-3", 0 gives "+0".
        /// </summary>
        private string GetHexNum(Int64 in_num) {
            bool isPlus = (0 <= in_num);
            if (isPlus) {
                return string.Format("+{0}", in_num);
            }
            else {
                return string.Format("-{0}", Math.Abs(in_num));
            }
        }

        #region ShortPath
        // Windows API をそのままインポートさせる
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetShortPathName", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern UInt32 GetShortPathName(
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)] string lpszLongPath,
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)] System.Text.StringBuilder lpszShortPath,
        UInt32 cchBuffer);

        /// <summary>
        /// Uses a 260-character buffer and returns an empty string when the API reports failure by
        /// returning 0.
        /// </summary>
        private string GetShortPathName(string in_path) {
            var sb = new System.Text.StringBuilder(260); //パスを格納する変数
            //ショートファイル名の取得
            uint result = GetShortPathName(in_path, sb, (uint)sb.Capacity);
            if(result == 0) {
                return string.Empty;
            }
            return sb.ToString();
        }
        /// <summary>
        /// Example: "PHOTOGRAPH_0001.jpeg" with limits 18 and 5 keeps ".jpeg". The name's 15
        /// characters exceed 18-5=13, so it is cut to 12 characters plus "~", giving
        /// "PHOTOGRAPH_0~.jpeg", 18 characters. If the name limit is not larger than the extension
        /// limit, the result is empty.
        /// </summary>
        private string GetOptionalShortPathName(string in_path, int in_maxNameLength, int in_maxExtentionLength) {
            var normalName = System.IO.Path.GetFileName(in_path);
            var extention = System.IO.Path.GetExtension(normalName);
            var fileName = System.IO.Path.GetFileNameWithoutExtension(normalName);
            if (in_maxNameLength <= in_maxExtentionLength) {
                return string.Empty;
            }
            if (in_maxExtentionLength < extention.Length) {
                // An over-long extension keeps its first 4 characters, dot included, plus "~",
                // giving exactly 5 characters.
                extention = extention.Substring(0, in_maxExtentionLength-1) + "~";
            }
            if (in_maxNameLength-in_maxExtentionLength < fileName.Length) {
                fileName = fileName.Substring(0, in_maxNameLength - extention.Length-1) + "~";
            }
            return fileName + extention;
        }
        #endregion
        /// <summary>
        /// Cuts the string to at most `in_maxLength` characters. A negative limit returns the whole
        /// string.
        /// </summary>
        private string GetSubString(string in_string, int in_maxLength) {
            if (in_maxLength < 0) { return in_string.Substring(0, in_string.Length); }
            return in_string.Substring(0, Math.Min(in_string.Length, in_maxLength));
        }
    }
}
