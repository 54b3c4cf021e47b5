/*
 * Supplies the fixed and registry-derived settings for the KayakB printer type: resolution,
 * limits, SDK and error-module paths, the paper list and the command lines that start its
 * maintenance application. Paths and tables come from one registry subkey, and most values are
 * built on first read and then cached in fields. The paper list merges surface definitions loaded
 * from the CommonStrings file with color profiles listed in a second registry key, resolved
 * against the system color directory. The start-up commands depend on PrinterID, so changing the
 * ID drops their cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using PRIVARA.OrderController.PrinterInterface.Properties;
using PRIVARA.OrderController.PrinterInterface.Utilities;

namespace PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.KayakB
{
    // KayakBの機種依存型

    internal class KayakBDef : KayakDef
    {
        #region SDKバージョン対応関連

        private const string REG_SUBKEY = @"Software\EPSON\EPSON SL-D3000";

        private const int MAX_PATH = 260;

        private string _sdkPath = string.Empty;

        /// <summary>
        /// These static fields are read from the registry once, when the type is first used, and
        /// are shared by every instance.
        /// </summary>
        public static readonly string ErrorTable = Registries.GetString(REG_SUBKEY, "ErrorTable");

        public static readonly string CommonStrings = Registries.GetString(REG_SUBKEY, "CommonStrings");

        #endregion

        #region エラーモジュール構築用

        /// <summary>
        /// Null means not checked yet; after the first comparison the result is kept.
        /// </summary>
        private bool? _isVerMatched;

        #endregion

        #region プリント設定エディタ構築用

        private string _errorModulePath = string.Empty;

        #endregion

        #region KayakBの機種依存型

        public KayakBDef()
        {
        }

        public override Printer.Type PrinterType
        {
            get { return Printer.Type.KayakB; }
        }

        public override Printer.Features PrinterFeatures
        {
            get { return Printer.Features.Standard; }
        }

        //!< プリンターID
        private long _printerID;

        //!< 用紙の配列
        private List<PaperDef> _papers;

        public override long PrinterID
        {
            get { return _printerID; }
            set
            {
                _printerID = value;
                // The cached start-up commands embed the printer ID, so they are rebuilt on the
                // next AppStartInfo read.
                _appStartInfo = null;
            }
        }

        public override long Resolution
        {
            get { return 360; }
        }

        public override long ReceivedCountLimit
        {
            get { return 30; }
        }

        public override Thickness Spillover
        {
            get { return new Thickness(28); }
        }

        public override string SdkPath
        {
            get
            {
                // An empty result is not cached, so the registry is read again on each call until
                // it yields a value.
                if (string.IsNullOrEmpty(_sdkPath))
                {
                    _sdkPath = Registries.GetString(REG_SUBKEY, "Library");
                }

                return _sdkPath;
            }
        }

        public override bool IsSdkVersionMatched
        {
            get
            {
                if (_isVerMatched == null)
                {
                    // GetVersionInfo throws FileNotFoundException if the SDK file does not exist.
                    var info = FileVersionInfo.GetVersionInfo(SdkPath);
                    _isVerMatched = Settings.Default.SLD3000.Split(';')
                        .Any(v => info.EqualsVersion(v));
                }

                return _isVerMatched.Value;
            }
        }

        public override string ErrorModulePath
        {
            get
            {
                if (string.IsNullOrEmpty(_errorModulePath))
                {
                    _errorModulePath = Registries.GetString(REG_SUBKEY, "ErrorLauncher");
                }

                return _errorModulePath;
            }
        }

        public override PaperDef[] Papers
        {
            get
            {
                if (null == _papers)
                {
                    _papers = new List<PaperDef>();
                    var srfs = GetSurfaces();
                    var clps = GetColorProfiles();
                    // The union keeps IDs found in only one source: a surface with no profile gets
                    // an empty ColorProfile, and a profile with no surface gets InvalidID and an
                    // empty name.
                    var srfIDs = srfs.Keys.Union(clps.Keys);
                    foreach (var id in srfIDs)
                    {
                        //App管理用、システム設定用、ユーザー表示用、カラープロファイル
                        var appSurface = (srfs.ContainsKey(id)) ? srfs[id].ID : Settings.Default.InvalidID;
                        var surfaceName = (srfs.ContainsKey(id)) ? srfs[id].Name : string.Empty;
                        var profileName = (clps.ContainsKey(id)) ? clps[id] : string.Empty;
                        _papers.Add(new PaperDef
                        {
                            AppSurface = appSurface,
                            SysSurface = id,
                            SurfaceName = surfaceName,
                            ColorProfile = profileName
                        });
                    }

                    // Entries are ordered by application surface ID, with ties ordered by name.
                    _papers = _papers.OrderBy(p1 => p1.AppSurface).ThenBy(p2 => p2.SurfaceName).ToList();
                }

                // A new array is returned on each read, so callers cannot change the cached list.
                return _papers.ToArray();
            }
        }

        //!< MediaXmlReaderクラスを使用して用紙情報を取得

        private Dictionary<long, MediaXmlReader.SurfaceInfo> GetSurfaces()
        {
            var reader = new MediaXmlReader();
            reader.Load(KayakBDef.CommonStrings);

            return reader.Surfaces;
        }

        private Dictionary<long, string> GetColorProfiles()
        {
            var profiles = new Dictionary<long, string>();
            GetColorDirectory();
            // Each value name is a surface ID and each value a profile file name; entries with
            // empty values are skipped.
            var regPairs = Registries.GetStrings(@"Software\EPSON\EPSON SL-D3000 PD_OC\COLOR");
            if (regPairs != null)
            {
                for (var cnt = 0; cnt < regPairs.Count; cnt++)
                {
                    // A value name that is not a number makes long.Parse throw FormatException out
                    // of the Papers getter.
                    var id = long.Parse(regPairs[cnt].Key);
                    var pair = regPairs[cnt].Value;
                    if (!string.IsNullOrEmpty(pair))
                    {
                        // If the color directory cannot be found, Path.Combine with an empty
                        // directory leaves just the file name.
                        profiles[id] = Path.Combine(GetColorDirectory(), pair);
                    }
                }
            }

            return profiles;
        }

        //!< カラープロファイルが格納されているディレクトリを取得

        [DllImport("mscms.dll", CharSet = CharSet.Auto)]
        private static extern bool GetColorDirectory(
            [MarshalAs(UnmanagedType.LPTStr)] string pMachineName,
            [MarshalAs(UnmanagedType.LPTStr)] System.Text.StringBuilder pBuffer,
            ref uint pdwSize
            );

        private string GetColorDirectory()
        {
            // The buffer is created with MAX_PATH capacity, and that capacity is passed through
            // pdwSize.
            var name = new System.Text.StringBuilder(MAX_PATH);
            var nameCapacity = (uint)name.Capacity;
            var isFound = GetColorDirectory(null, name, ref nameCapacity);
            if (!isFound)
            {
                // A failed API call yields an empty string rather than an exception.
                return string.Empty;
            }

            return name.ToString();
        }

        //!< アプリケーション手動立ち上げ情報の定義リスト
        private Dictionary<StartUpType, ProcessStartInfo> _appStartInfo;

        public override Dictionary<StartUpType, ProcessStartInfo> AppStartInfo
        {
            get
            {
                if (null == _appStartInfo)
                {
                    _appStartInfo = new Dictionary<StartUpType, ProcessStartInfo>();
                    var app = Registries.GetString(REG_SUBKEY, "Maintenance");
                    // Each integer from 0 up to the number of StartUpType members is parsed as a
                    // member, and every type gets the same maintenance executable with its own
                    // arguments.
                    for (var cnt = 0; cnt < Enum.GetValues(typeof(StartUpType)).Length; cnt++)
                    {
                        var key = (StartUpType)Enum.Parse(typeof(StartUpType), cnt.ToString());
                        _appStartInfo[key] = new ProcessStartInfo(app, GetStartUpArgs(key));
                    }
                }

                // Fresh ProcessStartInfo objects holding only FileName and Arguments are handed
                // out, so callers can change them without touching the cache.
                return _appStartInfo.ToDictionary(i => i.Key, i => new ProcessStartInfo(i.Value.FileName, i.Value.Arguments));
            }
        }

        //!< 起動する処理の種類によって、アプリケーションを起動するためのパラメーターを返します

        private string GetStartUpArgs(StartUpType in_type)
        {
            var args = new List<string>();
            switch (in_type)
            {
                case StartUpType.PreOperation:
                    args.Add("/f:pre");
                    break;

                case StartUpType.PostOperation:
                    args.Add("/f:post");
                    break;

                case StartUpType.Information:
                    args.Add("/f:information");
                    break;

                case StartUpType.Setting:
                    args.Add("/f:setting");
                    break;

                default:
                    args.Add("/f:main");
                    break;
            }

            args.Add("/u:operator");
            // The ID is zero-padded to ten digits: PreOperation for printer 42 gives "/f:pre
            // /u:operator /p:0000000042".
            args.Add($"/p:{PrinterID:D10}");

            return string.Join(" ", args);
        }
        #endregion
    }
}
