/*
 * Reads, edits, saves, copies and compares a set of settings stored as ID/value rows, plus
 * back-print formats read through their own query. Load runs one query, keeps its rows, and fills
 * each property from the row whose ID GetPropSym yields for it; a missing or unreadable row falls
 * back to zero, an empty string or a fixed default. List settings are stored as rows whose IDs are
 * a list prefix followed by 1, 2, 3 and so on, and the Add/Delete methods keep that numbering
 * contiguous in memory. Save writes everything back in one transaction, deleting each list prefix
 * before rewriting its entries. Clone builds a detached copy that checkDirty can later compare
 * against, and the paper helpers convert between stored sizes and display strings through two
 * cached lookup tables, according to DisplayUnit.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Media;
using System.Diagnostics;
using System.Data;
using System.Dynamic;
using System.IO;
using PRIVARA.OrderController.DB.Win32;

namespace PRIVARA.OrderController.DB.Config
{   
    /// <summary>
    /// システム共通設定DBアクセス
    /// </summary>
    public class ConfigTableAdapter : ICloneable
    {
        #region 列挙型
        /// <summary>
        /// 補正間隔
        /// </summary>
        public struct SJudgeFrameNum : ICloneable
        {
            /// <summary>
            /// 横
            /// </summary>
            public int x;
            /// <summary>
            /// 縦
            /// </summary>
            public int y;

            /// <summary>
            /// Produces "x,y", for example x=3, y=2 gives "3,2", which is the layout Load splits on
            /// a comma to rebuild the struct.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0},{1}", x, y);
            }

            /// <summary>
            /// MemberwiseClone on a struct returns a boxed copy of both fields, so the result must
            /// be unboxed back to SJudgeFrameNum by the caller.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }
        }

        /// <summary>
        /// フロントプリントフォーマット
        /// </summary>
        public class FrontPrint : ICloneable
        {
            /// <summary>
            /// 設定ID
            /// </summary>
            public string ConfigID { get; set; }
            /// <summary>
            /// 文字列名
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 文字列フォーマット
            /// </summary>
            public string Format { get; set; }
            /// <summary>
            /// "Name,Format" is the same comma layout Load splits, so a name containing a comma
            /// would shift the fields on the next load.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0},{1}", Name, Format);
            }

            /// <summary>
            /// A shallow copy is enough here because every member is a string reference.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        /// <summary>
        /// 外部アプリケーション
        /// </summary>
        public class ExternalApp : ICloneable
        {
            /// <summary>
            /// 設定ID
            /// </summary>
            public string ConfigID { get; set; }
            /// <summary>
            /// 表示文字列
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// パス
            /// </summary>
            public string Path { get; set; }
            /// <summary>
            /// "Name,Path" matches the two fields Load takes from each external-application row.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0},{1}", Name, Path);
            }

            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        /// <summary>
        /// 仮想フォルダ
        /// </summary>
        public class VirtualFolder
        {
            /// <summary>
            /// 表示文字列
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// パス
            /// </summary>
            public string Path { get; set; }
        }

        /// <summary>
        /// 画像選択制限
        /// </summary>
        public class BoolArray : ICloneable
        {
            /// <summary>
            /// Backing flags; the length is fixed at construction and never changes afterwards.
            /// </summary>
            private bool[] array;

            /// <summary>
            /// Every flag starts false, because a new bool array is zero-filled.
            /// </summary>
            public BoolArray(int count)
            {
                array = new bool[count];
            }

            public int Length { get { return array.Length; } }

            /// <summary>
            /// Valid indexes are 0 to Length-1; anything else throws IndexOutOfRangeException from
            /// the array.
            /// </summary>
            public bool this[int i]
            {
                set { array[i] = value; }
                get { return array[i]; }
            }

            public override string ToString()
            {
                // Each flag becomes 1 or 0 joined by commas, for example {true,false,false,true}
                // gives "1,0,0,1"; Load parses this back and checkDirty compares these strings.
                string s = string.Join(",", Array.ConvertAll(array, b => b ? (int)1 : 0));
                return s;
            }

            public object Clone()
            {
                // The array is cloned as well, so changing a flag in the copy leaves the
                // original's flags unchanged.
                var cp = (BoolArray)this.MemberwiseClone();
                cp.array = (bool[])this.array.Clone();
                return cp;
            }
        }

        /// <summary>
        /// 裏面印刷要素
        /// </summary>
        public class BackPrintFormat : List<BackPrintElement>
        {
            public BackPrintFormat() { }

            /// <summary>
            /// Parses at once; a null string leaves the new list empty.
            /// </summary>
            public BackPrintFormat(string dbString, bool isSort = true)
            {
                FromDBString(dbString, isSort);
            }

            /// <summary>
            /// Writes each element's integer value joined by commas, for example elements with
            /// values 3, 1 and 5 give "3,1,5", which FromDBString reads back in the same order.
            /// </summary>
            public string ToDBString()
            {
                string res = "";

                var list = this.Select((e, i) => ((int)e).ToString());
                res = string.Join(",", list);

                return res;
            }

            public void FromDBString(string dbString, bool isSort = true)
            {
                // Null returns before Clear, so any existing elements stay in the list.
                if (dbString == null)
                    return;

                Clear();

                // Commas and spaces both separate values and empty pieces are dropped, so "3,
                // 1,,5" yields the three values 3, 1 and 5.
                string[] ss = dbString.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in ss)
                {
                    int i = 0;
                    // A piece that does not parse leaves i at 0, so it still adds the element
                    // whose value is 0 instead of being skipped.
                    int.TryParse(s, out i);
                    Add((BackPrintElement)i);
                }
            }
        }

        /// <summary>
        /// 裏面印刷
        /// </summary>
        public class BackPrint
        {
            /// <summary>
            /// 裏面印刷DBID
            /// </summary>
            public long BackPrintID { get; set; }
            /// <summary>
            /// 名称
            /// </summary>
            public string FormatName { get; set; }
            /// <summary>
            /// 第一行フォーマット
            /// </summary>
            public BackPrintFormat Line1 { get; set; }
            /// <summary>
            /// 第二行フォーマット
            /// </summary>
            public BackPrintFormat Line2 { get; set; }
            /// <summary>
            /// 書き込み際状態保存
            /// </summary>
            public bool IsFrozen { get; set; }
        }

        /// <summary>
        /// メディアサイズ情報
        /// </summary>
        public class MediaSizeInfo
        {
            /// <summary>
            /// 設定ID
            /// </summary>
            public string ConfigID { get; set; }
            /// <summary>
            /// 名称
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 縦サイズ
            /// </summary>
            public long Size { get; set; }
            /// <summary>
            /// "Name,Size" matches the two fields Load reads for each media-size row, where the
            /// second must parse as a long.
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0},{1}", Name, Size);
            }
        }
        #endregion 列挙型

        /// <summary>
        /// The constructor combines this file name with the SQLFolder application setting to locate
        /// the SQL definitions.
        /// </summary>
        const string _SQLFile = "DBAccessor.ConfigTableAdapter.xml";

        #region プロパティ
        /// <summary>
        /// デフォルトプリセットID
        /// </summary>
        public long DefaultPresetID { get; set; }
        /// <summary>
        /// 初期表示色コレクションID
        /// </summary>
        public long DefaultColorCollectionID { get; set; }
        /// <summary>
        /// メインウインドウ並び順
        /// </summary>
        public long SortOrder { get; set; }
        /// <summary>
        /// デフォルトオーダ状態
        /// </summary>
        public DBValue.OrderStat DefaultOrderStatus { get; set; }
        /// <summary>
        /// リプリント際のオーダ状態
        /// </summary>
        public DBValue.OrderStat DefaultOrderStatus2 { get; set; }

        #region リプリント

        /// <summary>
        /// オーダ保存
        /// </summary>
        public bool SaveOrder { get; set; }
        /// <summary>
        /// 最優先で保存する日数
        /// </summary>
        public long SaveOrderDays { get; set; }

        /// <summary>
        /// メディアイジェクト
        /// </summary>
        public bool EjectMedia { get; set; }

        /// <summary>
        /// リプリントはエラー印字
        /// </summary>
        public bool HoldReprintPrinter { get; set; }
        #endregion リプリント

        #region カラーマネージメント
        /// <summary>
        /// InputProfile
        /// </summary>
        public InputProfileType InputProfile { get; set; }
        /// <summary>
        /// OutputProfile
        /// </summary>
        public InputProfileType OutputProfile { get; set; }
        #endregion カラーマネージメント

        #region ファイル保存
        /// <summary>
        /// ファイル保存フォルダ
        /// </summary>
        public string FileSaveFolder { get; set; }
        /// <summary>
        /// ファイル名の接頭語
        /// </summary>
        public string FilePrefix { get; set; }
        #endregion ファイル保存

        #region 裏面印刷
        /// <summary>
        /// 裏面印刷カスタム文字列
        /// </summary>
        public string BackPrintCustomString { get; set; }
        #endregion 裏面印刷

        #region 写真の補正
        /// <summary>
        /// 補正ステップ
        /// </summary>
        public CorrectionStepType CorrectionStep { get; set; }
        /// <summary>
        /// フレームあたりの補正数
        /// </summary>
        public SJudgeFrameNum JudgeFrameNum { get; set; }
        /// <summary>
        /// 補正時に色調整無効
        /// </summary>
        public bool JudgeColorManagement { get; set; }
        /// <summary>
        /// サムネール上で補正
        /// </summary>
        public bool JudgeOnThumbnail { get; set; }
        /// <summary>
        /// 赤目判定使用有無
        /// </summary>
        public bool JudgeWithRedeyeAlert { get; set; }
        /// <summary>
        /// 暗部推奨使用有無
        /// </summary>
        public bool JudgeUseDarkArea { get; set; }
        /// <summary>
        /// 写真の補正の次/前写真ショートカットキー
        /// </summary>
        public JudgeShortcutKeyType JudgeShortcutKey { get; set; }
        #endregion 写真の補正

        #region 印刷開始
        /// <summary>
        /// 低解暗示する印画紙解像度しきい値
        /// </summary>
        public long LowResolutionThreshold { get; set; }
        #endregion 印刷開始

        #region 共通設定
        /// <summary>
        /// DPI設定強制
        /// </summary>
        public bool FixInputDpi { get; set; }
        /// <summary>
        /// 入力解像度
        /// </summary>
        public long InputDpi { get; set; }
        /// <summary>
        /// 補正場所
        /// </summary>
        public CorrectionWindowType CorrectionType { get; set; }
        #endregion 共通設定

        /// <summary>
        /// FronPrint表示書式群
        /// </summary>
        public FrontPrint[] FrontPrintList { get { return _FrontPrintList.ToArray(); } }
        /// <summary>
        /// FronPrint表示書式
        /// </summary>
        public string FrontPrintFormat { get; set; }
        /// <summary>
        /// FronPrint表示色
        /// </summary>
        public System.Windows.Media.Color FrontPrintColor { get; set; }
        /// <summary>
        /// FronPrint表示サイズ
        /// </summary>
        public long FrontPrintSize { get; set; }
        /// <summary>
        /// FronPrint表示色カスタム群
        /// </summary>
        public Int32[] FrontPrintCustomColors { get; set; }

        /// <summary>
        /// インデックスロゴ
        /// </summary>
        public string IndexLogo { get; set; }
        /// <summary>
        /// インデックステキスト
        /// </summary>
        public string IndexText { get; set; }
        /// <summary>
        /// インデックスプリントにサムネールを使用するか
        /// </summary>
        public bool IndexUseThumb { get; set; }
        /// <summary>
        /// インデックスプリント時に補正情報を参照するか
        /// </summary>
        public bool IndexRefCorrection { get; set; }
        /// <summary>
        /// インデックスプリントの画像を回転するか
        /// </summary>
        public bool IndexMatchOrientation { get; set; }
        /// <summary>
        /// オーダーデータ保存先
        /// </summary>
        public string OrderDataFolder { get; set; }
        /// <summary>
        /// プリンタ名群
        /// </summary>
        public string[] PrinterList { get { return _PrinterList.ToArray(); } }
        /// <summary>
        /// メディア保存フォルダ
        /// </summary>
        public string MediaWriteFolder { get; set; }
        /// <summary>
        /// 印刷ジョブ開始時にメディアに入力を促す(秒)
        /// </summary>
        public long MediaWriteTime { get; set; }

        /// <summary>
        /// 仮想フォルダ群
        /// </summary>
        public string[] HotFolderList { get { return _HotFolderList.ToArray(); } }

        /// <summary>
        /// 外部アプリケーション群
        /// </summary>
        public ExternalApp[] ExternalAppList { get { return _ExternalAppList.ToArray(); } }

        /// <summary>
        /// 売上合計の税率
        /// </summary>
        public long TaxRate { get; set; }

        /// <summary>
        /// 税計算方法
        /// </summary>
        public TaxMethodType TaxMethod { get; set; }

        /// <summary>
        /// 税端数処理
        /// </summary>
        public TaxFractionType TaxFraction { get; set; }

        /// <summary>
        /// 集計期間
        /// </summary>
        public SumPeriodType SumPeriod { get; set; }

        /// <summary>
        /// 集計期間(月)
        /// </summary>
        public long SumPeriodMonth { get; set; }

        /// <summary>
        /// 集計期間(日)
        /// </summary>
        public long SumPeriodDay { get; set; }

        /// <summary>
        /// 画像選択制限
        /// </summary>
        public ImageSelectionType ImageSelection { get; set; }

        /// <summary>
        /// 画像ソート手段
        /// </summary>
        public ImageSortMethodType ImageSortMethod { get; set; }

        /// <summary>
        /// 表示単位
        /// </summary>
        public UnitType DisplayUnit { get; set; }

        /// <summary>
        /// 裏面印刷群
        /// </summary>
        public BackPrint[] BackPrintList { get { return _BackPrintList.ToArray(); } }

        /// <summary>
        /// メディアサイズ群
        /// </summary>
        public MediaSizeInfo[] MediaSizeList { get { return _MediaSizeList.ToArray(); } }

        /// <summary>
        /// 画像選択制限
        /// </summary>
        private BoolArray ImageInputMethod { get { return _ImageInputMethod; } set { _ImageInputMethod = value; } }
        /// <summary>
        /// オーダー一覧からドラッグアンドドロップを有効にする
        /// </summary>
        public bool InputMethodList { get { return ImageInputMethod[0]; } set { ImageInputMethod[0] = value; } }
        /// <summary>
        /// サムネール上でドラッグアンドドロップを有効にする
        /// </summary>
        public bool InputMethodThumb { get { return ImageInputMethod[1]; } set { ImageInputMethod[1] = value; } }
        /// <summary>
        /// オーダー一覧からTWAINでのスキャンを有効にする
        /// </summary>
        public bool InputMethodTwain { get { return ImageInputMethod[2]; } set { ImageInputMethod[2] = value; } }
        /// <summary>
        /// DPOFでのスキャンを有効にする
        /// </summary>
        public bool InputMethodDpof { get { return ImageInputMethod[3]; } set { ImageInputMethod[3] = value; } }

        #endregion プロパティ

        /// <summary>
        /// Entries carry IDs of the form prefix+1, prefix+2, and so on, with the prefix taken from
        /// GetPropSym for FrontPrintList; Save writes each entry under its ID.
        /// </summary>
        private List<FrontPrint> _FrontPrintList = new List<FrontPrint>();
        /// <summary>
        /// フロントプリントフォーマットの追加
        /// </summary>
        public void AddFrontPrint(string name, string format)
        {
            // The new ID is the list prefix plus Count+1, so with two entries already present the
            // new one gets the prefix followed by 3.
            _FrontPrintList.Add(new FrontPrint { ConfigID = this.GetPropSym(o => o.FrontPrintList) + (_FrontPrintList.Count + 1), Name = name, Format = format });
        }

        /// <summary>
        /// フロントプリントフォーマットの削除
        /// </summary>
        public void DeleteFrontPrint(string configID)
        {
            // The ID must be present: FindIndex returns -1 for an unknown ID, and RemoveAt(-1)
            // throws ArgumentOutOfRangeException.
            _FrontPrintList.RemoveAt(_FrontPrintList.FindIndex(o => o.ConfigID == configID));
            // Renumbers the survivors from 1 so the IDs stay contiguous; deleting the second of
            // three entries renames the third to the prefix followed by 2.
            for (int i = 0; i < _FrontPrintList.Count; i++)
            {
                var fp = _FrontPrintList[i];
                fp.ConfigID = this.GetPropSym(o => o.FrontPrintList) + (i + 1);
                _FrontPrintList[i] = fp;
            }
        }

        /// <summary>
        /// Filled only from the database by UpdatePrinterList; Save never writes it, and Clone does
        /// not copy it.
        /// </summary>
        private List<string> _PrinterList = new List<string>();
        /// <summary>
        /// プリンタリストの更新
        /// </summary>
        public void UpdatePrinterList()
        {
            // The result is used only if the accessor returns a DataView; any other result leaves
            // the current printer list unchanged.
            DataView dv = _DB.Execute(ConfigTableAdapterSQL.PrinterList.ToString(), null) as DataView;
            if (dv != null)
            {
                _PrinterList.Clear();
                // The list is rebuilt from the PRINTER_NAME column of each returned row, in row
                // order.
                _PrinterList = (from dr in dv.Table.Rows.Cast<DataRow>()
                                select dr["PRINTER_NAME"].ToString()).ToList();
            }
        }

        /// <summary>
        /// Unlike the other lists, entries here are plain strings; Save gives them numbered IDs
        /// only at write time.
        /// </summary>
        private List<string> _HotFolderList = new List<string>();
        /// <summary>
        /// ホットフォルダの追加
        /// </summary>
        public void AddHotFolder(string folder)
        {
            // Duplicates are rejected ignoring case under the current culture, so adding
            // "C:\Photos" after "c:\photos" changes nothing.
            if (!_HotFolderList.Exists(o => o.Equals(folder, StringComparison.CurrentCultureIgnoreCase)))
            {
                _HotFolderList.Add(folder);
            }
        }

        /// <summary>
        /// ホットフォルダの削除
        /// </summary>
        public void DeleteHotFolder(string path)
        {
            // Matching also ignores case, and an unknown path is silently ignored rather than
            // throwing.
            int idx = _HotFolderList.FindIndex(o => o.Equals(path, StringComparison.CurrentCultureIgnoreCase));
            if (idx != -1)
            {
                _HotFolderList.RemoveAt(idx);
            }
        }

        /// <summary>
        /// Entries get numbered IDs under the prefix that GetPropSym yields for ExternalAppList,
        /// the same scheme used for the front-print list.
        /// </summary>
        private List<ExternalApp> _ExternalAppList = new List<ExternalApp>();
        /// <summary>
        /// 外部アプリケーションの追加
        /// </summary>
        public void AddExternalApp(string name, string path)
        {
            // With no entries yet, the first application gets the prefix followed by 1.
            _ExternalAppList.Add(new ExternalApp { ConfigID = this.GetPropSym(o => o.ExternalAppList) + (_ExternalAppList.Count + 1), Name = name, Path = path });
        }

        /// <summary>
        /// 外部アプリケーションの削除
        /// </summary>
        public void DeleteExternalApp(string configID)
        {
            // The ID must exist or RemoveAt(-1) throws; afterwards the remaining entries are
            // renumbered from 1 in list order.
            _ExternalAppList.RemoveAt(_ExternalAppList.FindIndex(o => o.ConfigID == configID));
            for (int i = 0; i < _ExternalAppList.Count; i++)
            {
                var ea = _ExternalAppList[i];
                ea.ConfigID = this.GetPropSym(o => o.ExternalAppList) + (i + 1);
                _ExternalAppList[i] = ea;
            }
        }

        /// <summary>
        /// Only each Path is saved; Name is recomputed through the shell each time Load re-adds a
        /// folder.
        /// </summary>
        private List<VirtualFolder> _VirtualFolderList = new List<VirtualFolder>();
        /// <summary>
        /// 仮想フォルダ群
        /// </summary>
        public VirtualFolder[] VirtualFolderList { get { return _VirtualFolderList.ToArray(); } }

        /// <summary>
        /// 仮想フォルダの追加
        /// </summary>
        public void AddVirtualFolder(string path)
        {
            // Duplicate paths are skipped, and the comparison here is exact and case-sensitive,
            // unlike the hot-folder list.
            if (_VirtualFolderList.FindIndex(o => o.Path == path) < 0)
            {
                // The display name comes from SHGetFileInfo with SHGFI_DISPLAYNAME, so it is
                // looked up from the file system when the folder is added.
                _VirtualFolderList.Add
                    (
                        new VirtualFolder
                        {
                            Name = Win32API.SHGetFileInfo(path, Win32API.SHGFI.SHGFI_DISPLAYNAME).szDisplayName,
                            Path = path
                        }
                    );
            }
        }

        /// <summary>
        /// 仮想フォルダの削除
        /// </summary>
        public void DeleteVirtualFolder(string path)
        {
            // The path must match exactly; a missing path gives index -1 and RemoveAt throws.
            _VirtualFolderList.RemoveAt(_VirtualFolderList.FindIndex(o => o.Path == path));
        }

        /// <summary>
        /// Four flags, read and written through InputMethodList, InputMethodThumb, InputMethodTwain
        /// and InputMethodDpof at indexes 0 to 3.
        /// </summary>
        private BoolArray _ImageInputMethod = new BoolArray(4);
        /// <summary>
        /// Filled only by LoadBackPrint; Save does not write it, since changes go through
        /// UpdateBackPrint.
        /// </summary>
        private List<BackPrint> _BackPrintList = new List<BackPrint>();

        /// <summary>
        /// 裏面印刷の更新
        /// </summary>
        public bool UpdateBackPrint(object[] targetIDs, BackPrint item)
        {
            // The name and both line strings are the SQL arguments and targetIDs selects the rows
            // to change; a false result returns at once without reloading.
            if (!(bool)_DB.ExecFormattedSQL(ConfigTableAdapterSQL.UpdateBackPrint.ToString(), new object[] { item.FormatName, item.Line1.ToDBString(), item.Line2.ToDBString() }, targetIDs))
            {
                return false;
            }
            // Reloading from the database keeps BackPrintList matching what was stored, and its
            // result becomes this method's result.
            return LoadBackPrint();
        }

        /// <summary>
        /// Same numbering scheme as the other lists, with the prefix from GetPropSym for
        /// MediaSizeList; no delete method renumbers it.
        /// </summary>
        private List<MediaSizeInfo> _MediaSizeList = new List<MediaSizeInfo>();

        /// <summary>
        /// メディアサイズ情報の追加
        /// </summary>
        public void AddMediaSizeInfo(string name, long size)
        {
            // The ID is the prefix plus Count+1, so entries loaded in order get 1, 2, 3 and so on.
            _MediaSizeList.Add(new MediaSizeInfo { ConfigID = this.GetPropSym(o => o.MediaSizeList) + (_MediaSizeList.Count + 1), Name = name, Size = size });
        }

        /// <summary>
        /// Every query, save, transaction, import and export in this class goes through this one
        /// accessor.
        /// </summary>
        private OrderDBAccessor _DB = new OrderDBAccessor();
        /// <summary>
        /// A null dbFile leaves the accessor's own database file setting untouched.
        /// </summary>
        public ConfigTableAdapter(string dbFile = null)
        {
            //  Set database access for this class
            if (dbFile != null)
                _DB.DBFile = dbFile;
            // Path.Combine throws ArgumentNullException if the SQLFolder application setting is
            // absent, so construction fails without it.
            _DB.SQLDefFile = Path.Combine(ConfigurationManager.AppSettings["SQLFolder"], _SQLFile);
            // Both IDs start at 1 until Load or the two Set methods replace them.
            DefaultPresetID = 1;
            DefaultColorCollectionID = 1;
        }

        /// <summary>
        /// Cached rows from the paper-length query; once loaded they are never refreshed for the
        /// life of this instance.
        /// </summary>
        private DataRowCollection _PaperLenCollection = null;
        private DataRowCollection PaperLenCollection
        {
            get
            {
                // A query that returns no DataView leaves the cache null, so the next access tries
                // the query again.
                if (_PaperLenCollection == null)
                {
                    var o = _DB.Execute(ConfigTableAdapterSQL.PaperLenList.ToString(), null) as DataView;
                    if (o != null)
                        _PaperLenCollection = o.Table.Rows;
                }
                return _PaperLenCollection;
            }
        }

        /// <summary>
        /// Cached rows from the paper-width query, loaded on first use in the same way as the
        /// length table.
        /// </summary>
        private DataRowCollection _PaperWidthCollection = null;
        private DataRowCollection PaperWidthCollection
        {
            get
            {
                if (_PaperWidthCollection == null)
                {
                    var o = _DB.Execute(ConfigTableAdapterSQL.PaperWidthList.ToString(), null) as DataView;
                    if (o != null)
                        _PaperWidthCollection = o.Table.Rows;
                }
                return _PaperWidthCollection;
            }
        }

        /// <summary>
        /// メディア長さの最小と最大
        /// </summary>
        public void PaperLenMinMax(out double min, out double max)
        {
            // Both outputs start at 0 and stay 0 if the lookup fails before assignment.
            min = max = 0;
            // Single needs exactly one row with PAPER_LEN_ID 0 for the minimum and one with -1 for
            // the maximum; zero or several matches throw, which the catch below only traces.
            try
            {
                // 印画紙長さ最小値
                DataRow min_row = PaperLenCollection.Cast<DataRow>().Single(o => (long)o["PAPER_LEN_ID"] == 0);
                // 印画紙長さ最大値
                DataRow max_row = PaperLenCollection.Cast<DataRow>().Single(o => (long)o["PAPER_LEN_ID"] == -1);

                // Stored values are divided by 1000, so a LEN_MM of 127000 gives 127; inch reads
                // LEN_INCH, and mm or any other unit reads LEN_MM.
                switch (DisplayUnit)
                {
                    case UnitType.inch:
                        min = double.Parse(min_row["LEN_INCH"].ToString()) / 1000;
                        max = double.Parse(max_row["LEN_INCH"].ToString()) / 1000;
                        break;
                    case UnitType.mm:
                    default:
                        min = double.Parse(min_row["LEN_MM"].ToString()) / 1000;
                        max = double.Parse(max_row["LEN_MM"].ToString()) / 1000;
                        break;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
        }

        /// <summary>
        /// 紙長さリスト
        /// </summary>
        public string[] PaperLenList
        {
            // Only rows with PAPER_LEN_ID above 0 are listed, which leaves out the minimum (0) and
            // maximum (-1) rows used by PaperLenMinMax.
            get
            {
                try
                {
                    // Inch reads LEN_INCH and every other unit reads LEN_MM; ToDisplayPaperSize
                    // then formats each value for the current unit.
                    switch (DisplayUnit)
                    {
                        case UnitType.inch:
                            return PaperLenCollection.Cast<DataRow>().Where(row => (long)row["PAPER_LEN_ID"] > 0).Select(row => ToDisplayPaperSize(row["LEN_INCH"])).ToArray();
                        case UnitType.mm:
                        default:
                            return PaperLenCollection.Cast<DataRow>().Where(row => (long)row["PAPER_LEN_ID"] > 0).Select(row => ToDisplayPaperSize(row["LEN_MM"])).ToArray();
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e);
                }
                // Null, not an empty array, is returned when the table is unavailable or a row
                // cannot be read.
                return null;
            }
        }

        /// <summary>
        /// 画面上の表示値から実際の値に変換
        /// </summary>
        public long PaperLenValue(string dispVal)
        {
            DataRow r = null;
            try
            {
                // Display values are scaled back by 1000 to match the stored column, for example
                // "5.50" becomes 5500, which equals a column value of "5500" because decimal
                // equality ignores trailing zeros.
                decimal val = decimal.Parse(dispVal) * 1000;
                switch (DisplayUnit)
                {
                    case UnitType.inch:
                        r = PaperLenCollection.Cast<DataRow>().FirstOrDefault(o => decimal.Parse(o["LEN_INCH"].ToString()) == val);
                        break;
                    case UnitType.mm:
                    default:
                        r = PaperLenCollection.Cast<DataRow>().FirstOrDefault(o => decimal.Parse(o["LEN_MM"].ToString()) == val);
                        break;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            // An unparsable input or no matching row gives 0 rather than an exception.
            if (r == null)
                return 0;
            // The result is the row's LENGTH column, not the unit column that was matched.
            return (long)r["LENGTH"];
        }

        /// <summary>
        /// 紙長さから表示値の取得
        /// </summary>
        public string PaperLenDispValue(long lenVal)
        {
            // An empty string is returned when no row has this LENGTH or the lookup fails.
            string dispVal = string.Empty;
            try
            {
                // The first row whose LENGTH equals lenVal is used, so this is the inverse of
                // PaperLenValue for the same unit.
                DataRow r = (from DataRow row in PaperLenCollection
                             where (long)row["LENGTH"] == lenVal
                             select row).FirstOrDefault();
                if (r != null)
                {
                    switch (DisplayUnit)
                    {
                        case UnitType.inch:
                            dispVal = ToDisplayPaperSize(r["LEN_INCH"]);
                            break;
                        case UnitType.mm:
                        default:
                            dispVal = ToDisplayPaperSize(r["LEN_MM"]);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            return dispVal;
        }

        /// <summary>
        /// 画面上の表示値から実際の値に変換(印画紙)
        /// </summary>
        public long PaperWidthValue(string dispVal)
        {
            DataRow r = null;
            try
            {
                // Works like PaperLenValue but matches PAPER_SIZE_INCH or PAPER_SIZE_MM in the
                // width table and returns its SIZE column.
                decimal val = decimal.Parse(dispVal) * 1000;
                switch (DisplayUnit)
                {
                    case UnitType.inch:
                        r = PaperWidthCollection.Cast<DataRow>().FirstOrDefault(o => decimal.Parse(o["PAPER_SIZE_INCH"].ToString()) == val);
                        break;
                    case UnitType.mm:
                    default:
                        r = PaperWidthCollection.Cast<DataRow>().FirstOrDefault(o => decimal.Parse(o["PAPER_SIZE_MM"].ToString()) == val);
                        break;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            // 0 means no width row matched the display value or the input did not parse.
            if (r == null)
                return 0;
            return (long)r["SIZE"];
        }

        /// <summary>
        /// 紙長さから表示値の取得(印画紙)
        /// </summary>
        public string PaperWidthDispValue(long lenVal)
        {
            string dispVal = string.Empty;
            try
            {
                // The first width row whose SIZE equals lenVal supplies the display value.
                DataRow r = (from DataRow row in PaperWidthCollection
                             where (long)row["SIZE"] == lenVal
                             select row).FirstOrDefault();
                if (r != null)
                {
                    switch (DisplayUnit)
                    {
                        case UnitType.inch:
                            dispVal = ToDisplayPaperSize(r["PAPER_SIZE_INCH"]);
                            break;
                        case UnitType.mm:
                        default:
                            dispVal = ToDisplayPaperSize(r["PAPER_SIZE_MM"]);
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            return dispVal;
        }

        /// <summary>
        /// 紙サイズを画面表示用に
        /// </summary>
        public string ToDisplayPaperSize(object colmVal)
        {
            // The raw column text is the fallback, so a value that is not numeric is returned
            // unchanged.
            string str = colmVal.ToString();
            try
            {
                decimal od;
                // decimal.TryParse uses the current culture, so parsing and the later formatting
                // follow the same regional settings.
                if (decimal.TryParse(str, out od))
                {
                    // Dividing by 1000 turns the stored value into display units, for example
                    // 127000 becomes 127.
                    od = od / 1000;
                    // mm shows one decimal, so 127000 gives "127.0"; inch and any other unit show
                    // two, so 5500 gives "5.50".
                    switch (DisplayUnit)
                    {
                        case UnitType.mm:
                            str = od.ToString("F1");
                            break;
                        case UnitType.inch:
                        default:
                            str = od.ToString("F2");
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            return str;
        }

        #region ロードメソッド

        /// <summary>
        /// 設定のロード
        /// </summary>
        /// <returns></returns>
        public bool Load()
        {
            // One query returns every ID/value row; a null result fails the load before any
            // property changes.
            DataView dv = _DB.Execute(ConfigTableAdapterSQL.Load.ToString(), null) as DataView;
            if (dv == null)
                return false;

            // All later lookups use these rows, so the same snapshot feeds every property in this
            // load.
            var rows = dv.Table.Rows;
            // A missing or unreadable row yields 0 through GetIntValue, and that 0 replaces the
            // constructor's default of 1.
            DefaultPresetID = GetIntValue(rows, this.GetPropSym(o => o.DefaultPresetID));
            DefaultColorCollectionID = GetIntValue(rows, this.GetPropSym(o => o.DefaultColorCollectionID));
            SortOrder = GetIntValue(rows, this.GetPropSym(o => o.SortOrder));
            DefaultOrderStatus = (DBValue.OrderStat)GetEnumValue(rows, typeof(DBValue.OrderStat), this.GetPropSym(o => o.DefaultOrderStatus));
            // Only Hold and Processing are kept; any other stored value, including the 0 of a
            // missing row when that is neither, becomes Processing.
            if (DefaultOrderStatus != DBValue.OrderStat.Hold && DefaultOrderStatus != DBValue.OrderStat.Processing)
            {
                DefaultOrderStatus = DBValue.OrderStat.Processing;
            }
            DefaultOrderStatus2 = (DBValue.OrderStat)GetEnumValue(rows, typeof(DBValue.OrderStat), this.GetPropSym(o => o.DefaultOrderStatus2));
            // The same two values are allowed here, but anything else falls back to Hold rather
            // than Processing.
            if (DefaultOrderStatus2 != DBValue.OrderStat.Hold && DefaultOrderStatus2 != DBValue.OrderStat.Processing)
            {
                DefaultOrderStatus2 = DBValue.OrderStat.Hold;
            }

            #region リプリント
            // Any non-zero stored number reads as true and 0, missing or unparsable rows as false;
            // Save writes 1 or 0 back.
            SaveOrder = (GetIntValue(rows, this.GetPropSym(o => o.SaveOrder)) == 0 ? false : true);
            SaveOrderDays = GetIntValue(rows, this.GetPropSym(o => o.SaveOrderDays));
            EjectMedia = (GetIntValue(rows, this.GetPropSym(o => o.EjectMedia)) == 0 ? false : true);
            HoldReprintPrinter = (GetIntValue(rows, this.GetPropSym(o => o.HoldReprintPrinter)) == 0 ? false : true);
            #endregion リプリント

            #region カラーマネージメント
            InputProfile = (InputProfileType)GetEnumValue(rows, typeof(InputProfileType), this.GetPropSym(o => o.InputProfile));
            OutputProfile = (InputProfileType)GetEnumValue(rows, typeof(InputProfileType), this.GetPropSym(o => o.OutputProfile));
            #endregion カラーマネージメント

            #region ファイル保存
            string tmpFileSaveFolder = GetStringValue(rows, this.GetPropSym(o => o.FileSaveFolder));
            // An empty or missing folder falls back to the current user's desktop directory.
            FileSaveFolder = (string.IsNullOrEmpty(tmpFileSaveFolder)) ? Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) : tmpFileSaveFolder;
            FilePrefix = GetStringValue(rows, this.GetPropSym(o => o.FilePrefix));
            #endregion ファイル保存

            #region 裏面印刷
            BackPrintCustomString = GetStringValue(rows, this.GetPropSym(o => o.BackPrintCustomString));
            #endregion 裏面印刷

            #region 写真の補正
            CorrectionStep = (CorrectionStepType)GetEnumValue(rows, typeof(CorrectionStepType), this.GetPropSym(o => o.CorrectionStep));
            char[] delims = new char[] { ',' };
            SJudgeFrameNum judgeFn = new SJudgeFrameNum();
            // A missing row gives an empty string, which splits into one empty piece.
            string[] vals = GetStringValue(rows, this.GetPropSym(o => o.JudgeFrameNum)).Split(delims);
            try
            {
                // Any parse failure is swallowed: "" leaves both at 0, and "3" sets x to 3 then
                // fails on vals[1], leaving y at 0.
                judgeFn.x = int.Parse(vals[0]);
                judgeFn.y = int.Parse(vals[1]);
            }
            catch (Exception) { }
            JudgeFrameNum = judgeFn;
            JudgeColorManagement = (GetIntValue(rows, this.GetPropSym(o => o.JudgeColorManagement)) == 0 ? false : true);
            JudgeOnThumbnail = (GetIntValue(rows, this.GetPropSym(o => o.JudgeOnThumbnail)) == 0 ? false : true);
            JudgeWithRedeyeAlert = (GetIntValue(rows, this.GetPropSym(o => o.JudgeWithRedeyeAlert)) == 0 ? false : true);
            JudgeUseDarkArea = (GetIntValue(rows, this.GetPropSym(o => o.JudgeUseDarkArea)) == 0 ? false : true);
            JudgeShortcutKey = (JudgeShortcutKeyType)GetEnumValue(rows, typeof(JudgeShortcutKeyType), this.GetPropSym(o => o.JudgeShortcutKey));
            #endregion 写真の補正

            #region 印刷開始
            LowResolutionThreshold = GetIntValue(rows, this.GetPropSym(o => o.LowResolutionThreshold));
            // A missing, zero or negative value becomes 180.
            if (LowResolutionThreshold <= 0)
                LowResolutionThreshold = 180;
            #endregion 印刷開始

            #region 共通設定
            FixInputDpi = (GetIntValue(rows, this.GetPropSym(o => o.FixInputDpi)) == 0 ? false : true);
            InputDpi = GetIntValue(rows, this.GetPropSym(o => o.InputDpi));
            // A missing, zero or negative value becomes 360.
            if (InputDpi <= 0)
                InputDpi = 360;
            CorrectionType = (CorrectionWindowType)GetEnumValue(rows, typeof(CorrectionWindowType), this.GetPropSym(o => o.CorrectionType));
            #endregion 共通設定

            //フロントプリントフォーマット
            char[] delim = new char[] { ',' };
            // Rebuilt from the rows each time, as the other lists. Each stored value is split into
            // name and format.
            _FrontPrintList.Clear();
            // Rows are ordered by their ID string before adding; AddFrontPrint then renumbers them
            // from 1 in that order.
            foreach (string pf in (from dr in rows.Cast<DataRow>()
                                   where dr[0].ToString().StartsWith(this.GetPropSym(o => o.FrontPrintList))
                                   orderby dr[0]
                                   select dr[1].ToString()).ToArray())
            {
                string[] items = pf.Split(delim);
                // Only the first two comma fields are used, and rows with fewer than two fields
                // are skipped.
                if (items.Length >= 2)
                    AddFrontPrint(items[0], items[1]);
            }

            #region FrontPrint表示設定
            FrontPrintFormat = GetStringValue(rows, this.GetPropSym(o => o.FrontPrintFormat));
            string colstr = GetStringValue(rows, this.GetPropSym(o => o.FrontPrintColor));
            if (string.IsNullOrEmpty(colstr))
            {
                // With no stored color, the fallback is opaque ARGB FF, FF, 80, 00.
                FrontPrintColor = System.Windows.Media.Color.FromArgb(0xff, 0xff, 0x80, 0x00);
            }
            else
            {
                // A string ColorConverter cannot parse throws, and that exception leaves Load
                // unhandled.
                FrontPrintColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(colstr);
            }
            FrontPrintSize = GetIntValue(rows, this.GetPropSym(o => o.FrontPrintSize));
            // A missing, zero or negative size becomes 8.
            if (FrontPrintSize <= 0)
                FrontPrintSize = 8;
            //カスタムカラー
            string customColors = GetStringValue(rows, this.GetPropSym(o => o.FrontPrintCustomColors));
            // Each comma-separated value is parsed as hex, so "FFFFFFFF" gives -1, matching Save's
            // ToString("X"); an empty string leaves the array null, and a bad hex digit throws out
            // of Load.
            FrontPrintCustomColors = (!string.IsNullOrEmpty(customColors)) ? (from c in customColors.Split(delim) select int.Parse(c, System.Globalization.NumberStyles.HexNumber)).ToArray() : null;
            #endregion FrontPrint表示設定

            #region インデックスプリント設定
            IndexLogo = GetStringValue(rows, this.GetPropSym(o => o.IndexLogo));
            IndexText = GetStringValue(rows, this.GetPropSym(o => o.IndexText));
            IndexUseThumb = (GetIntValue(rows, this.GetPropSym(o => o.IndexUseThumb)) == 0 ? false : true);
            IndexRefCorrection = (GetIntValue(rows, this.GetPropSym(o => o.IndexRefCorrection)) == 0 ? false : true);
            IndexMatchOrientation = (GetIntValue(rows, this.GetPropSym(o => o.IndexMatchOrientation)) == 0 ? false : true);
            #endregion インデックスプリント設定

            #region メディア保存設定
            MediaWriteFolder = GetStringValue(rows, this.GetPropSym(o => o.MediaWriteFolder));
            MediaWriteTime = GetIntValue(rows, this.GetPropSym(o => o.MediaWriteTime));
            #endregion メディア保存設定

            #region オーダーデータ管理設定
            OrderDataFolder = GetStringValue(rows, this.GetPropSym(o => o.OrderDataFolder));
            #endregion オーダーデータ管理設定

            #region プリンタ表示設定
            // Printer names come from their own query and are not part of the ID/value rows.
            UpdatePrinterList();
            #endregion プリンタ表示設定

            #region 仮想フォルダ設定
            _HotFolderList.Clear();
            // Paths keep the order of their sorted IDs; unlike AddHotFolder, no duplicate check is
            // applied here.
            _HotFolderList = (from dr in dv.Table.Rows.Cast<DataRow>()
                              where dr[0].ToString().StartsWith(this.GetPropSym(o => o.HotFolderList))
                              orderby dr[0]
                              select dr[1].ToString()).ToList();
            #endregion 仮想フォルダ設定

            #region 外部アプリケーション設定
            _ExternalAppList.Clear();
            // Each value is split on commas, and rows without both a name and a path are skipped.
            foreach (string bp in (from dr in dv.Table.Rows.Cast<DataRow>()
                                   where dr[0].ToString().StartsWith(this.GetPropSym(o => o.ExternalAppList))
                                   orderby dr[0]
                                   select dr[1].ToString()).ToArray())
            {
                string[] items = bp.Split(delim);
                if (items.Length >= 2)
                    AddExternalApp(items[0], items[1]);
            }
            #endregion 外部アプリケーション設定

            _VirtualFolderList.Clear();
            // Each path goes through AddVirtualFolder, so duplicates are dropped and each display
            // name is fetched from the shell.
            foreach (string path in (from dr in dv.Table.Rows.Cast<DataRow>()
                                     where dr[0].ToString().StartsWith(this.GetPropSym(o => o.VirtualFolderList))
                                     orderby dr[0]
                                     select dr[1].ToString()).ToArray())
            {
                AddVirtualFolder(path);
            }

            #region レジ設定
            TaxRate = GetIntValue(rows, this.GetPropSym(o => o.TaxRate));
            TaxMethod = (TaxMethodType)GetEnumValue(rows, typeof(TaxMethodType), this.GetPropSym(o => o.TaxMethod));
            TaxFraction = (TaxFractionType)GetEnumValue(rows, typeof(TaxFractionType), this.GetPropSym(o => o.TaxFraction));
            SumPeriod = (SumPeriodType)GetEnumValue(rows, typeof(SumPeriodType), this.GetPropSym(o => o.SumPeriod));
            SumPeriodMonth = GetIntValue(rows, this.GetPropSym(o => o.SumPeriodMonth));
            SumPeriodDay = GetIntValue(rows, this.GetPropSym(o => o.SumPeriodDay));
            #endregion レジ設定

            ImageSelection = (ImageSelectionType)GetEnumValue(rows, typeof(ImageSelectionType), this.GetPropSym(o => o.ImageSelection));
            ImageSortMethod = (ImageSortMethodType)GetEnumValue(rows, typeof(ImageSortMethodType), this.GetPropSym(o => o.ImageSortMethod));
            // DisplayUnit is set late in the load, and every paper conversion method reads it at
            // call time.
            DisplayUnit = (UnitType)GetEnumValue(rows, typeof(UnitType), this.GetPropSym(o => o.DisplayUnit));

            // A failed back-print query ends the load with false after most properties are already
            // replaced, so media sizes and input-method flags keep their earlier values.
            if (!LoadBackPrint())
                return false;

            #region メディアサイズ群
            {
                _MediaSizeList.Clear();
                foreach (string bp in (from dr in dv.Table.Rows.Cast<DataRow>()
                                       where dr[0].ToString().StartsWith(this.GetPropSym(o => o.MediaSizeList))
                                       orderby dr[0]
                                       select dr[1].ToString()).ToArray())
                {
                    string[] items = bp.Split(delim);
                    // The second field must parse as a long; a non-numeric size throws and ends
                    // Load with an exception.
                    if (items.Length >= 2)
                        AddMediaSizeInfo(items[0], long.Parse(items[1]));
                }
            }
            #endregion メディアサイズ群

            #region 画像選択制限

            try
            {
                var ss = GetStringValue(rows, this.GetPropSym(o => o.ImageInputMethod));
                // With no stored value, only the order-list method is enabled and the other three
                // are turned off.
                if (string.IsNullOrEmpty(ss))
                {
                    InputMethodList = true;
                    InputMethodThumb = InputMethodTwain = InputMethodDpof = false;
                }
                else
                {
                    // The whole string is parsed before any flag is set, so one bad number throws
                    // into the catch and leaves every flag as it was; any number other than 1
                    // reads as false.
                    var inputMethod = ss.Split(new char[] { ',' })
                                    .Select(n => int.Parse(n) == 1)
                                    .ToList();
                    // Copies only as many flags as both sides have: with four flags and "1,0" only
                    // indexes 0 and 1 change, and extra stored values beyond four are ignored.
                    for (int i = 0, n = ImageInputMethod.Length < inputMethod.Count() ? ImageInputMethod.Length : inputMethod.Count(); i < n; ++i)
                    {
                        ImageInputMethod[i] = inputMethod[i];
                    }
                }
            }
            catch (Exception) { }

            #endregion 画像選択制限

            return true;
        }

        /// <summary>
        /// パラメータを初期値に(テストコード用)
        /// </summary>
        public bool Clear()
        {
            // Nothing is reset in memory first; the values simply come back from the database
            // through Load.
            return Load();
        }

        /// <summary>
        /// 裏面印刷群のロード
        /// </summary>
        private bool LoadBackPrint()
        {
            // Uses its own query, separate from the ID/value rows that Load reads.
            DataView dv = _DB.Execute(ConfigTableAdapterSQL.BackPrintList.ToString(), null) as DataView;
            if (dv == null) return false;

            // The list is cleared only after the query succeeds, so a null result keeps the
            // previous entries.
            _BackPrintList.Clear();
            foreach (DataRow dr in dv.Table.Rows)
            {
                BackPrint backPrint = new BackPrint();
                // Parsing problems in these columns are not caught and propagate to Load or
                // UpdateBackPrint.
                backPrint.BackPrintID = long.Parse(dr["BACK_PRINT_ID"].ToString());
                backPrint.FormatName = dr["Name"].ToString();

                string str = dr["VALUE"].ToString();
                string str2 = dr["VALUE2"].ToString();
                // Line1 is parsed with isSort true and Line2 with false.
                backPrint.Line1 = new BackPrintFormat(str, true);
                backPrint.Line2 = new BackPrintFormat(str2, false);

                // Only the exact text "1" counts as frozen; anything else, including an empty
                // value, is false.
                backPrint.IsFrozen = (dr["FROZEN_FLG"].ToString() == "1");
                _BackPrintList.Add(backPrint);
            }

            return true;
        }

        /// <summary>
        /// 文字列値の取得
        /// </summary>
        private string GetStringValue(DataRowCollection rows, string configID)
        {
            try
            {
                // DataRowCollection.Find searches the table's primary key and throws if none is
                // defined; any exception here is swallowed.
                DataRow dr = rows.Find(configID);
                if (dr != null)
                {
                    // Column 1 holds the value, in the same column layout the list loops read
                    // through dr[0] and dr[1].
                    return dr[1].ToString();
                }
            }
            catch (Exception)
            {
                //ここでcatchされた例外はDBが未設定にで例外がポップアップが続くので対応
            }
            // An empty string is the result both for a missing row and for any failure.
            return string.Empty;
        }

        /// <summary>
        /// 数値値の取得
        /// </summary>
        private long GetIntValue(DataRowCollection rows, string configID)
        {
            try
            {
                DataRow dr = rows.Find(configID);
                if (dr != null)
                {
                    // A value that is not a whole number or overflows a long makes long.Parse
                    // throw, which yields 0.
                    return long.Parse(dr[1].ToString());
                }
            }
            catch (Exception)
            {
                //ここでcatchされた例外はDBが未設定にで例外がポップアップが続くので対応
            }
            return 0;
        }

        /// <summary>
        /// Enum値の取得
        /// </summary>
        private object GetEnumValue(DataRowCollection rows, Type enumType, string configID)
        {
            try
            {
                // A missing row becomes 0 here, and Enum.Parse accepts a numeric string even when
                // no member has that value, so such numbers pass through unchanged.
                var idx = GetIntValue(rows, configID);
                return Enum.Parse(enumType, idx.ToString());
            }
            catch (Exception)
            {
                //ここでcatchされた例外はDBが未設定にで例外がポップアップが続くので対応
            }
            // Only when Enum.Parse throws does the result become the first value returned by
            // Enum.GetValues.
            return Enum.GetValues(enumType).GetValue(0);
        }

        #endregion ロードメソッド

        #region 保存メソッド

        /// <summary>
        /// 設定の保存
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // Every write below shares this transaction, so a single failure rolls back the whole
            // save.
            _DB.BeginTransaction();
            try
            {
                // DefaultPresetID and DefaultColorCollectionID are not written here; their Set
                // methods save them separately.
                SaveItem(this.GetPropSym(o => o.SortOrder), SortOrder);
                SaveItem(this.GetPropSym(o => o.DefaultOrderStatus), DefaultOrderStatus);
                SaveItem(this.GetPropSym(o => o.DefaultOrderStatus2), DefaultOrderStatus2);

                #region リプリント

                // Booleans are stored as 1 or 0, which Load reads back with its non-zero test.
                SaveItem(this.GetPropSym(o => o.SaveOrder), SaveOrder ? 1 : 0);
                SaveItem(this.GetPropSym(o => o.SaveOrderDays), SaveOrderDays);
                SaveItem(this.GetPropSym(o => o.EjectMedia), EjectMedia ? 1 : 0);
                SaveItem(this.GetPropSym(o => o.HoldReprintPrinter), HoldReprintPrinter ? 1 : 0);
                #endregion リプリント

                #region カラーマネージメント
                SaveItem(this.GetPropSym(o => o.InputProfile), InputProfile);
                SaveItem(this.GetPropSym(o => o.OutputProfile), OutputProfile);
                #endregion カラーマネージメント

                #region ファイル保存
                SaveItem(this.GetPropSym(o => o.FileSaveFolder), FileSaveFolder);
                SaveItem(this.GetPropSym(o => o.FilePrefix), FilePrefix);
                #endregion ファイル保存

                #region 裏面印刷
                SaveItem(this.GetPropSym(o => o.BackPrintCustomString), BackPrintCustomString);
                #endregion 裏面印刷

                #region 写真の補正
                SaveItem(this.GetPropSym(o => o.CorrectionStep), CorrectionStep);
                // The struct is passed as it is; its ToString layout "x,y" matches what Load
                // splits.
                SaveItem(this.GetPropSym(o => o.JudgeFrameNum), JudgeFrameNum);
                SaveItem(this.GetPropSym(o => o.JudgeColorManagement), JudgeColorManagement ? 1 : 0);
                SaveItem(this.GetPropSym(o => o.JudgeOnThumbnail), JudgeOnThumbnail ? 1 : 0);
                SaveItem(this.GetPropSym(o => o.JudgeWithRedeyeAlert), JudgeWithRedeyeAlert ? 1 : 0);
                SaveItem(this.GetPropSym(o => o.JudgeUseDarkArea), JudgeUseDarkArea ? 1 : 0);
                SaveItem(this.GetPropSym(o => o.JudgeShortcutKey), JudgeShortcutKey);
                #endregion 写真の補正

                #region 印刷開始
                SaveItem(this.GetPropSym(o => o.LowResolutionThreshold), LowResolutionThreshold);
                #endregion 印刷開始

                #region 共通設定
                SaveItem(this.GetPropSym(o => o.FixInputDpi), FixInputDpi ? 1 : 0);
                SaveItem(this.GetPropSym(o => o.InputDpi), InputDpi);
                SaveItem(this.GetPropSym(o => o.CorrectionType), CorrectionType);
                #endregion

                #region FrontPrint表示設定
                SaveItem(this.GetPropSym(o => o.FrontPrintFormat), FrontPrintFormat);
                // Old entries under the prefix are removed first, so entries deleted in memory do
                // not remain in the table.
                DeleteItem(this.GetPropSym(o => o.FrontPrintList));
                for (int i = 0; i < FrontPrintList.Count(); i++)
                {
                    // Each entry is written under its in-memory ID, which the Add and Delete
                    // methods keep numbered from 1.
                    SaveItem(FrontPrintList[i].ConfigID, FrontPrintList[i]);
                }
                SaveItem(this.GetPropSym(o => o.FrontPrintColor), FrontPrintColor);
                SaveItem(this.GetPropSym(o => o.FrontPrintSize), FrontPrintSize);
                //カスタムカラー
                string delim = ",";
                // Colors are written as uppercase hex without padding, so -1 becomes "FFFFFFFF"; a
                // null array is stored as an empty string, which Load turns back into null.
                string customColors = (FrontPrintCustomColors != null) ? string.Join(delim, (from c in FrontPrintCustomColors select c.ToString("X")).ToArray()) : string.Empty;
                SaveItem(this.GetPropSym(o => o.FrontPrintCustomColors), customColors);
                #endregion

                #region インデックスプリント
                SaveItem(this.GetPropSym(o => o.IndexLogo), IndexLogo);
                SaveItem(this.GetPropSym(o => o.IndexText), IndexText);
                SaveItem(this.GetPropSym(o => o.IndexUseThumb), IndexUseThumb ? 1 : 0);
                SaveItem(this.GetPropSym(o => o.IndexRefCorrection), IndexRefCorrection ? 1 : 0);
                SaveItem(this.GetPropSym(o => o.IndexMatchOrientation), IndexMatchOrientation ? 1 : 0);
                #endregion

                #region メディア保存
                SaveItem(this.GetPropSym(o => o.MediaWriteFolder), MediaWriteFolder);
                SaveItem(this.GetPropSym(o => o.MediaWriteTime), MediaWriteTime);
                #endregion

                #region オーダーデータ管理設定
                SaveItem(this.GetPropSym(o => o.OrderDataFolder), OrderDataFolder);
                #endregion オーダーデータ管理設定

                #region 仮想フォルダ設定
                DeleteItem(this.GetPropSym(o => o.HotFolderList));
                for (int i = 0; i < HotFolderList.Count(); i++)
                {
                    // Hot folders get IDs only here: the prefix plus 1, 2, 3 in list order.
                    SaveItem(this.GetPropSym(o => o.HotFolderList) + (i + 1), HotFolderList[i]);
                }
                #endregion 仮想フォルダ設定

                #region 外部アプリケーション設定
                DeleteItem(this.GetPropSym(o => o.ExternalAppList));
                for (int i = 0; i < ExternalAppList.Count(); i++)
                {
                    SaveItem(ExternalAppList[i].ConfigID, ExternalAppList[i]);
                }
                #endregion 外部アプリケーション設定

                #region 仮想フォルダ集合
                DeleteItem(this.GetPropSym(o => o.VirtualFolderList));
                for (int i = 0; i < VirtualFolderList.Count(); i++)
                {
                    // Only the path is stored, under the prefix plus its position; the display
                    // name is rebuilt on load.
                    SaveItem(this.GetPropSym(o => o.VirtualFolderList) + (i + 1), VirtualFolderList[i].Path);
                }
                #endregion 仮想フォルダ集合

                #region レジ設定
                SaveItem(this.GetPropSym(o => o.TaxRate), TaxRate);
                SaveItem(this.GetPropSym(o => o.TaxMethod), TaxMethod);
                SaveItem(this.GetPropSym(o => o.TaxFraction), TaxFraction);
                SaveItem(this.GetPropSym(o => o.SumPeriod), SumPeriod);
                SaveItem(this.GetPropSym(o => o.SumPeriodMonth), SumPeriodMonth);
                SaveItem(this.GetPropSym(o => o.SumPeriodDay), SumPeriodDay);
                #endregion レジ設定

                SaveItem(this.GetPropSym(o => o.ImageSelection), ImageSelection);
                SaveItem(this.GetPropSym(o => o.ImageSortMethod), ImageSortMethod);
                SaveItem(this.GetPropSym(o => o.DisplayUnit), DisplayUnit);

                #region メディアサイズ群
                {
                    // Media sizes follow the same delete-then-rewrite pattern as the other lists.
                    DeleteItem(this.GetPropSym(o => o.MediaSizeList));
                    for (int i = 0; i < MediaSizeList.Count(); i++)
                    {
                        SaveItem(MediaSizeList[i].ConfigID, MediaSizeList[i]);
                    }
                }
                #endregion メディアサイズ群


                // The four flags are stored as a string such as "1,0,0,0", which Load splits back.
                SaveItem(this.GetPropSym(o => o.ImageInputMethod), ImageInputMethod.ToString());
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                // The error is traced and the transaction rolled back, so the method reports false
                // instead of throwing.
                _DB.Rollback();
                return false;
            }
            // Reached only when every SaveItem and DeleteItem succeeded.
            _DB.Commit();
            return true;
        }

        #endregion 保存メソッド

        #region コピーメソッド

        /// <summary>
        /// クローンを作成
        /// </summary>
        public object Clone()
        {
            // The copy gets a new accessor built with a null dbFile, so it uses the accessor's own
            // default rather than this instance's file; the paper caches and the printer list are
            // not copied.
            return new ConfigTableAdapter(null)
            {
                SortOrder = this.SortOrder,
                DefaultOrderStatus = this.DefaultOrderStatus,
                DefaultOrderStatus2 = this.DefaultOrderStatus2,
                DefaultPresetID = this.DefaultPresetID,
                DefaultColorCollectionID = this.DefaultColorCollectionID,

                #region リプリント

                SaveOrder = this.SaveOrder,
                SaveOrderDays = this.SaveOrderDays,
                EjectMedia = this.EjectMedia,
                HoldReprintPrinter = this.HoldReprintPrinter,
                #endregion リプリント

                #region カラーマネージメント
                InputProfile = this.InputProfile,
                OutputProfile = this.OutputProfile,
                #endregion カラーマネージメント

                #region ファイル保存
                FileSaveFolder = this.FileSaveFolder,
                FilePrefix = this.FilePrefix,
                #endregion ファイル保存

                #region 裏面印刷
                BackPrintCustomString = this.BackPrintCustomString,
                #endregion 裏面印刷

                #region 写真の補正
                CorrectionStep = this.CorrectionStep,
                JudgeFrameNum = (ConfigTableAdapter.SJudgeFrameNum)this.JudgeFrameNum.Clone(),
                JudgeColorManagement = this.JudgeColorManagement,
                JudgeOnThumbnail = this.JudgeOnThumbnail,
                JudgeWithRedeyeAlert = this.JudgeWithRedeyeAlert,
                JudgeUseDarkArea = this.JudgeUseDarkArea,
                JudgeShortcutKey = this.JudgeShortcutKey,
                #endregion 写真の補正

                #region 印刷開始
                LowResolutionThreshold = this.LowResolutionThreshold,
                #endregion 印刷開始

                #region 共通設定
                FixInputDpi = this.FixInputDpi,
                InputDpi = this.InputDpi,
                CorrectionType = this.CorrectionType,
                #endregion

                #region FrontPrint表示設定
                FrontPrintFormat = this.FrontPrintFormat,
                FrontPrintColor = this.FrontPrintColor,
                FrontPrintSize = this.FrontPrintSize,
                FrontPrintCustomColors = this.FrontPrintCustomColors,
                // Copies of the entries: removing one in the copy renumbers the others.
                _FrontPrintList = this._FrontPrintList.ConvertAll(o => (FrontPrint)o.Clone()),
                _BackPrintList = new List<BackPrint>(this._BackPrintList),
                #endregion

                #region インデックスプリント
                IndexLogo = this.IndexLogo,
                IndexText = this.IndexText,
                IndexUseThumb = this.IndexUseThumb,
                IndexRefCorrection = this.IndexRefCorrection,
                IndexMatchOrientation = this.IndexMatchOrientation,
                #endregion

                #region メディア保存
                MediaWriteFolder = this.MediaWriteFolder,
                MediaWriteTime = this.MediaWriteTime,
                #endregion

                #region オーダーデータ管理設定
                OrderDataFolder = this.OrderDataFolder,
                #endregion オーダーデータ管理設定

                #region 仮想フォルダ設定
                _HotFolderList = new List<string>(this._HotFolderList),
                #endregion 仮想フォルダ設定

                #region 外部アプリケーション設定
                _ExternalAppList = new List<ExternalApp>(this._ExternalAppList),
                #endregion 外部アプリケーション設定

                #region 仮想フォルダ集合
                _VirtualFolderList = new List<VirtualFolder>(this._VirtualFolderList),
                #endregion 仮想フォルダ集合

                #region レジ設定
                TaxRate = this.TaxRate,
                TaxMethod = this.TaxMethod,
                TaxFraction = this.TaxFraction,
                SumPeriod = this.SumPeriod,
                SumPeriodMonth = this.SumPeriodMonth,
                SumPeriodDay = this.SumPeriodDay,
                #endregion レジ設定

                ImageSelection = this.ImageSelection,
                ImageSortMethod = this.ImageSortMethod,
                DisplayUnit = this.DisplayUnit,

                #region メディアサイズ群
                _MediaSizeList = new List<MediaSizeInfo>(this._MediaSizeList),
                #endregion メディアサイズ群

                ImageInputMethod = (BoolArray)this.ImageInputMethod.Clone()
            };
        }

        /// <summary>
        /// ダーティ判定
        /// </summary>
        public bool checkDirty(ConfigTableAdapter dst)
        {
            // Returns true only when every compared value matches and false at the first
            // difference; the two default IDs, the front-print list and the back-print list are
            // not compared.
            if (dst.SortOrder != this.SortOrder) return false;
            if (dst.DefaultOrderStatus != this.DefaultOrderStatus) return false;
            if (dst.DefaultOrderStatus2 != this.DefaultOrderStatus2) return false;
            #region リプリント
            if (dst.SaveOrder != this.SaveOrder) return false;
            if (dst.SaveOrderDays != this.SaveOrderDays) return false;
            if (dst.EjectMedia != this.EjectMedia) return false;
            if (dst.HoldReprintPrinter != this.HoldReprintPrinter) return false;
            #endregion リプリント

            #region カラーマネージメント
            if (dst.InputProfile != this.InputProfile) return false;
            if (dst.OutputProfile != this.OutputProfile) return false;
            #endregion カラーマネージメント

            #region ファイル保存
            if (dst.FileSaveFolder != this.FileSaveFolder) return false;
            if (dst.FilePrefix != this.FilePrefix) return false;
            #endregion ファイル保存

            #region 裏面印刷
            if (dst.BackPrintCustomString != this.BackPrintCustomString) return false;
            #endregion 裏面印刷

            #region 写真の補正
            if (dst.CorrectionStep != this.CorrectionStep) return false;
            // object.Equals on the boxed structs compares x and y field by field.
            if (!object.Equals(dst.JudgeFrameNum, this.JudgeFrameNum)) return false;
            if (dst.JudgeColorManagement != this.JudgeColorManagement) return false;
            if (dst.JudgeOnThumbnail != this.JudgeOnThumbnail) return false;
            if (dst.JudgeWithRedeyeAlert != this.JudgeWithRedeyeAlert) return false;
            if (dst.JudgeUseDarkArea != this.JudgeUseDarkArea) return false;
            if (dst.JudgeShortcutKey != this.JudgeShortcutKey) return false;
            #endregion 写真の補正

            #region 印刷開始
            if (dst.LowResolutionThreshold != this.LowResolutionThreshold) return false;
            #endregion 印刷開始

            #region 共通設定
            if (dst.FixInputDpi != this.FixInputDpi) return false;
            if (dst.InputDpi != this.InputDpi) return false;
            if (dst.CorrectionType != this.CorrectionType) return false;
            #endregion

            #region FrontPrint表示設定
            if (dst.FrontPrintFormat != this.FrontPrintFormat) return false;
            if (dst.FrontPrintColor != this.FrontPrintColor) return false;
            if (dst.FrontPrintSize != this.FrontPrintSize) return false;
            // Arrays compare by reference here, so a clone that shares the same array matches,
            // while an equal array read by a fresh Load does not.
            if (!object.Equals(dst.FrontPrintCustomColors, this.FrontPrintCustomColors)) return false;
            #endregion
            #region インデックスプリント
            if (dst.IndexLogo != this.IndexLogo) return false;
            if (dst.IndexText != this.IndexText) return false;
            if (dst.IndexUseThumb != this.IndexUseThumb) return false;
            if (dst.IndexRefCorrection != this.IndexRefCorrection) return false;
            if (dst.IndexMatchOrientation != this.IndexMatchOrientation) return false;
            #endregion
            #region メディア保存
            if (dst.MediaWriteFolder != this.MediaWriteFolder) return false;
            if (dst.MediaWriteTime != this.MediaWriteTime) return false;
            #endregion

            #region オーダーデータ管理設定
            if (dst.OrderDataFolder != this.OrderDataFolder) return false;
            #endregion オーダーデータ管理設定

            #region 仮想フォルダ設定
            // Hot folders must match in order and with the same case, since SequenceEqual uses
            // ordinal string equality.
            if (!this._HotFolderList.SequenceEqual(dst._HotFolderList)) return false;
            #endregion 仮想フォルダ設定

            #region 外部アプリケーション設定
            // These classes do not override Equals, so entries match only when both lists hold the
            // same objects, as they do after Clone.
            if (!this._ExternalAppList.SequenceEqual(dst._ExternalAppList)) return false;
            #endregion 外部アプリケーション設定

            #region 仮想フォルダ集合
            if (!this._VirtualFolderList.SequenceEqual(dst._VirtualFolderList)) return false;
            #endregion 仮想フォルダ集合

            #region レジ設定
            if (dst.TaxRate != this.TaxRate) return false;
            if (dst.TaxMethod != this.TaxMethod) return false;
            if (dst.TaxFraction != this.TaxFraction) return false;
            if (dst.SumPeriod != this.SumPeriod) return false;
            if (dst.SumPeriodMonth != this.SumPeriodMonth) return false;
            if (dst.SumPeriodDay != this.SumPeriodDay) return false;
            #endregion レジ設定

            if (dst.ImageSelection != this.ImageSelection) return false;
            if (dst.ImageSortMethod != this.ImageSortMethod) return false;
            if (dst.DisplayUnit != this.DisplayUnit) return false;

            #region メディアサイズ群
            if (!this._MediaSizeList.SequenceEqual(dst._MediaSizeList)) return false;
            #endregion メディアサイズ群

            // The flags are compared through their "1,0,..." strings, which covers both length and
            // each value.
            if (dst.ImageInputMethod.ToString() != this.ImageInputMethod.ToString()) return false;

            return true;
        }

        #endregion コピーメソッド
        /// <summary>
        /// デフォルトプリセットの設定保存
        /// </summary>
        public void SetDefaultPresetID(long id)
        {
            DefaultPresetID = id;
            // Writes only this one row, outside any transaction, and throws if the write fails.
            SaveItem(this.GetPropSym(o => o.DefaultPresetID), DefaultPresetID);
        }

        /// <summary>
        /// 初期表示用カラーコレクションの設定保存
        /// </summary>
        public void SetDefaultColorCollectionID(long id)
        {
            DefaultColorCollectionID = id;
            // Same as SetDefaultPresetID: the property is set first, and it stays set even if the
            // save throws.
            SaveItem(this.GetPropSym(o => o.DefaultColorCollectionID), DefaultColorCollectionID);
        }

        /// <summary>
        /// 更新モード
        /// </summary>
        private void SaveItem(string configID, object value)
        {
            // Both Save and the Set methods rely on this throw to detect a failed write.
            if (!(bool)_DB.Execute(ConfigTableAdapterSQL.Save.ToString(), configID, value))
            {
                throw new Exception(string.Format("{0} failed to save.", configID));
            }
        }

        /// <summary>
        /// 削除モード
        /// </summary>
        private void DeleteItem(string configID)
        {
            // The ID is passed with "%" appended, so the delete statement receives the whole
            // prefix rather than one exact ID.
            if (!(bool)_DB.Execute(ConfigTableAdapterSQL.Delete.ToString(), configID + "%"))
            {
                throw new Exception(string.Format("{0} failed to delete.", configID));
            }
        }

        /// <summary>
        /// 設定のエクスポート
        /// </summary>
        public bool Export(string fileName)
        {
            // The current in-memory values are saved first, so the export reflects them; a failed
            // save returns false without exporting.
            if (Save() == false)
            {
                return false;
            }
            return _DB.ExportConfig(fileName);
        }

        /// <summary>
        /// 設定のインポート
        /// </summary>
        /// <param name="bLoadFull">true:他の情報も含めて読み込む</param>
        public bool Import(string fileName, bool bLoadFull = true)
        {
            string topTable = null;
            if (bLoadFull == false)
                topTable = "T_APP_CONFIG";
            if (_DB.ImportConfig(fileName, topTable) == false)
            {
                return false;
            }
            // After a partial import the in-memory properties are not reloaded and still hold
            // their earlier values.
            if (bLoadFull == false)
            {
                return true;
            }
            // A full import reloads every property, so the result also depends on Load succeeding.
            return Load();
        }
    }
}
