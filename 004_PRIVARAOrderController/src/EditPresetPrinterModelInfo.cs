/*
 * Loads the printer model, paper size, paper length, paper type, print quality and back print
 * tables once through the database accessor, then serves the choices a preset editor offers for
 * the selected printer model. Paper data for a model is built on first request and kept in a
 * PrinterModelInfo keyed by model name. Print quality and back print lists are cached beneath each
 * model entry by paper type ID. Selection properties store their value and invoke their callback,
 * while the list properties are recomputed on each read from the current selections. Set the model
 * name before the width, length and auto-fit values, because their setters check editability
 * against the model selected at that moment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;
using static PRIVARA.OrderController.DB.DBValue;

namespace PRIVARA.OrderController
{
    /// <summary>プレプリセットの機種依存情報</summary>
    public class EditPresetPrinterModelInfo
    {
        #region private const

        /// <summary>初期化用</summary>
        private enum EditPresetSQL
        {
            /// <summary>プリンタ機種一覧</summary>
            PrinterModelList,
            /// <summary>印画幅一覧</summary>
            PaperSizeList,
            /// <summary>印画長一覧</summary>
            PaperLengthList,
            /// <summary>印画紙一覧</summary>
            PaperTypeList,
            /// <summary>プリント品質(PAPER_TYPEに含まれないもの)</summary>
            PrintQualityList,
            /// <summary>裏面印刷(PAPER_TYPEに含まれないもの)</summary>
            BackPrintList,
        }

        private string _printerModelName = string.Empty;
        private long _virtualPaperWidth;
        private long _virtualPaperLength;
        private long _autoFitMinPaperLength;
        private long _paperSurfaceID;
        private bool _isIndexOnly;

        /// <summary>
        /// Created lazily on the first ExecuteSQL call, which happens in the constructor, and
        /// reused when RefreshBackPrintList reloads the back print table.
        /// </summary>
        private OrderDBAccessor _DB;
        private string _dispPaperWidth = string.Empty;
        private string _dispPaperLength = string.Empty;
        private string _dispPaperSurface = string.Empty;
        private string _dispPrintQuality = string.Empty;

        #endregion
        #region public const

        /// <summary>余白情報.無効</summary>
        public readonly Thickness ThicknessEmpty = new Thickness(double.NaN);

        #endregion
        #region readonly

        /// <summary>
        /// Holds the model list and the per-model PaperInfo cache filled by GetCachedPaperInfo.
        /// Entries stay for the life of this object, except surface entries that
        /// RefreshBackPrintList removes.
        /// </summary>
        private readonly PrinterModelInfo _cachedInfo = new PrinterModelInfo();

        /// <summary>
        /// Master tables loaded once in the constructor. The lookups below match their ID columns
        /// against comma-separated ID lists taken from model rows and paper type rows.
        /// </summary>
        private readonly IEnumerable<DataRowView> T_PRINTER_MODEL_INFO;
        private readonly IEnumerable<DataRowView> T_PAPER_SIZE;
        private readonly IEnumerable<DataRowView> T_PAPER_LENGTH;
        private readonly IEnumerable<DataRowView> T_PAPER_TYPE;
        private readonly IEnumerable<DataRowView> T_PRINT_QUALITY;

        #endregion

        /// <summary>
        /// Not readonly because RefreshBackPrintList reloads it. Surface info that is already
        /// cached keeps the rows from the earlier load until its entry is removed.
        /// </summary>
        private IEnumerable<DataRowView> T_BACK_PRINT;

        #region 機種情報

        /// <summary>プリンターモデル名リスト</summary>
        public IEnumerable<DataRowView> PrinterModelList => _cachedInfo.PrinterModels;

        #endregion
        #region プロパティ

        /// <summary>プリンター型機変更コールバック</summary>
        public Action PropertyChangedPrinterModel { get; set; }
        /// <summary>仮想印画幅変更コールバック</summary>
        public Action PropertyChangedVirtualPaperWidth { get; set; }
        /// <summary>仮想印画長変更コールバック</summary>
        public Action PropertyChangedVirtualPaperLength { get; set; }
        /// <summary>自動フィット最小用紙長変更コールバック</summary>
        public Action PropertyChangedAutoFitMinPaperLength { get; set; }
        /// <summary>印画紙情報変更コールバック</summary>
        public Action PropertyChangedPaperSurface { get; set; }
        /// <summary>インデックスプリント文面変更コールバック</summary>
        public Action PropertyChangedIndexPrint { get; set; }
        /// <summary>表示パラメータ変更コールバック</summary>
        public Action PropertyDispParameter { get; set; }
        /// <summary>
        /// Chooses the inch column or the mm column used when the width and length lists compare
        /// sizes, so the selected values must be in the same unit.
        /// </summary>
        public UnitType DisplayUnit { get; set; }

        /// <summary>選択中のプリンタ機種</summary>
        public string SelectedPrinterModelName
        {
            get { return _printerModelName; }
            set
            {
                // Only stores the name and notifies. The virtual width, length and auto-fit values
                // keep their earlier values and are not checked again against the new model.
                _printerModelName = value;

                PropertyChangedPrinterModel?.Invoke();
            }
        }
        /// <summary>選択中のプリンタ機種タイプ</summary>
        public PrinterType SelectedPrinterType { get; set; }

        // 選択されているプリンタ機種は編集可能か
        public bool IsEditableModel
        {
            get
            {
                // An empty name yields a fresh PaperInfo with every member null, so the model
                // counts as not editable.
                var printInfo = GetCachedPaperInfo(SelectedPrinterModelName);
                // Editable only when all four range rows were found. A MIN_ or MAX_ ID that is
                // missing from the size or length table leaves its row null.
                return !string.IsNullOrEmpty(SelectedPrinterModelName) &&
                    printInfo.MinWidth != null &&
                    printInfo.MaxWidth != null &&
                    printInfo.MinLength != null &&
                    printInfo.MaxLength != null;
            }
        }
        // 選択されているプリンタ機種は編集不可(nullを返さない)
        public bool IsUneditableModel => !IsEditableModel;

        /// <summary>印画幅最小値</summary>
        public DataRowView MinPaperWidth => GetCachedPaperInfo(SelectedPrinterModelName).MinWidth;
        /// <summary>印画幅最大値</summary>
        public DataRowView MaxPaperWidth => GetCachedPaperInfo(SelectedPrinterModelName).MaxWidth;
        /// <summary>印画長最小値</summary>
        public DataRowView MinPaperLength => GetCachedPaperInfo(SelectedPrinterModelName).MinLength;
        /// <summary>印画長最大値</summary>
        public DataRowView MaxPaperLength => GetCachedPaperInfo(SelectedPrinterModelName).MaxLength;

        /// <summary>仮想印画幅一覧</summary>
        public IEnumerable<DataRowView> VirtualPaperWidthList => GetCachedPaperInfo(SelectedPrinterModelName).Width;
        /// <summary>仮想印画長一覧</summary>
        public IEnumerable<DataRowView> VirtualPaperLengthList => GetCachedPaperInfo(SelectedPrinterModelName).Length;

        /// <summary>仮想印画幅</summary>
        public long SelectedVirtualPaperWidth
        {
            get { return _virtualPaperWidth; }
            set
            {
                // When the model is not editable the value is forced to 0. The callback fires even
                // when the stored value did not change.
                _virtualPaperWidth = (IsEditableModel) ? value : 0;
                PropertyChangedVirtualPaperWidth?.Invoke();
            }
        }
        /// <summary>仮想印画長</summary>
        public long SelectedVirtualPaperLength
        {
            get { return _virtualPaperLength; }
            set
            {
                // Same rule as the width: the value is stored only for an editable model,
                // otherwise 0.
                _virtualPaperLength = (IsEditableModel) ? value : 0;
                PropertyChangedVirtualPaperLength?.Invoke();
            }
        }

        //-------------
        // 印画幅
        //-------------

        /// <summary>印画幅一覧</summary>
        public IEnumerable<DataRowView> PaperWidthList
        {
            get
            {
                // Null only when no model is selected, because GetWidthSizeList otherwise returns
                // an array.
                if (VirtualPaperWidthList == null)
                {
                    return VirtualPaperWidthList;
                }
                var column = (DisplayUnit == UnitType.inch) ? "PAPER_SIZE_INCH" : "PAPER_SIZE_MM";
                // Keeps the widths at least as large as the selected one. For example, a selection
                // of 150 with mm widths 102, 127 and 152 leaves only 152.
                var list = VirtualPaperWidthList.Where(i => SelectedVirtualPaperWidth <= (long)i[column]);
                // If the selection exceeds every width (200 in the example above), only the
                // maximum width row is offered, or the whole list when the model has no maximum
                // row.
                if (list.Count() == 0)
                {
                    // リストの最大要素が条件を満たさない場合は、最大要素を返す
                    return MaxPaperWidth != null ? new[] { MaxPaperWidth } : VirtualPaperWidthList;
                }
                return list.ToArray();
            }
        }

        //-------------
        // 印画長
        //-------------
        // 選択値以上

        /// <summary>印画長一覧</summary>
        public IEnumerable<DataRowView> PaperLengthList
        {
            get
            {
                // Unlike the width list there is no fallback here: a selected length above every
                // entry yields an empty array.
                var column = (DisplayUnit == UnitType.inch) ? "LEN_INCH" : "LEN_MM";
                var list = Filter(VirtualPaperLengthList, column, SelectedVirtualPaperLength);
                return list;
            }
        }

        //-------------
        // 自動フィット最小値（自動フィット分類が「用紙長」の場合有効）
        //-------------
        /// <summary>自動フィット最小用紙長一覧</summary>
        public IEnumerable<DataRowView> AutoFitMinPaperLengthList => GetCachedPaperInfo(SelectedPrinterModelName).Length;

        //-------------
        // 自動フィット最大値（自動フィット分類が「用紙長」の場合有効）
        //-------------
        /// <summary>自動フィット最大用紙長一覧</summary>
        public IEnumerable<DataRowView> AutoFitMaxPaperLengthList
        {
            get
            {
                var column = (DisplayUnit == UnitType.inch) ? "LEN_INCH" : "LEN_MM";
                // Offers only the lengths not below the chosen auto-fit minimum, so a maximum
                // picked from this list is not smaller than the minimum.
                var list = Filter(AutoFitMinPaperLengthList, column, SelectedAutoFitMinPaperLength);
                return list;
            }
        }
        /// <summary>自動フィット用紙長最小値</summary>
        public long SelectedAutoFitMinPaperLength
        {
            get { return _autoFitMinPaperLength; }
            set
            {
                // Same rule as the virtual sizes: the value is forced to 0 for a model that is not
                // editable.
                _autoFitMinPaperLength = (IsEditableModel) ? value : 0;
                PropertyChangedAutoFitMinPaperLength?.Invoke();
            }
        }

        //-------------
        // 印画紙
        //-------------

        /// <summary>印画紙一覧</summary>
        public IEnumerable<DataRowView> PaperSurfaceList => GetCachedPaperInfo(SelectedPrinterModelName).Surface;

        /// <summary>選択中の印画紙</summary>
        public long SelectedPaperSurfaceID
        {
            get { return _paperSurfaceID; }
            set
            {
                // Has no editability check, unlike the size setters. A new ID reads its quality
                // and back print lists through the per-surface cache.
                _paperSurfaceID = value;
                PropertyChangedPaperSurface?.Invoke();
            }
        }

        /// <summary>プリント品質一覧</summary>
        public IEnumerable<DataRowView> PrintQualityList => GetCachedSurfaceInfoInfo(SelectedPrinterModelName, SelectedPaperSurfaceID).PrintQuality;

        /// <summary>指部プリント文面で絞り込む</summary>
        public bool IsIndexPrintOnly
        {
            get { return _isIndexOnly; }
            set
            {
                _isIndexOnly = value;
                PropertyChangedIndexPrint?.Invoke();
            }
        }

        /// <summary>裏面印刷リスト</summary>
        public IEnumerable<DataRowView> BackPrintList
        {
            get
            {
                var backPrint = GetCachedSurfaceInfoInfo(SelectedPrinterModelName, SelectedPaperSurfaceID).BackPrint;
                // TakeWhile stops at the first row whose BACK_PRINT_ID exceeds 2, so the result
                // depends on table order. IDs 1, 2, 3 give 1 and 2, but 1, 3, 2 give only 1. The
                // sequence is lazy and is evaluated again on each enumeration.
                if (backPrint != null && IsIndexPrintOnly)
                {
                    backPrint = backPrint.TakeWhile(l => (long)l["BACK_PRINT_ID"] <= 2);
                }
                return backPrint;
            }
        }
        /// <summary>裏面印刷リストを更新する</summary>
        /// <param name="in_propertyChanged">裏面印刷更新時のコールバック</param>
        public void RefreshBackPrintList(Action in_propertyChanged = null)
        {
            // Reloads the back print table and drops the cached entry for the selected model and
            // paper type, so the next BackPrintList read rebuilds it from the new rows. Entries
            // for other paper types or models still hold the earlier rows.
            T_BACK_PRINT = ExecuteSQL(EditPresetSQL.BackPrintList);
            // The ?. skips removal when nothing is cached for this model yet. With no model
            // selected, a throwaway PaperInfo is returned and nothing is removed.
            GetCachedPaperInfo(SelectedPrinterModelName).SurfaceInfos?.Remove(SelectedPaperSurfaceID);
            in_propertyChanged?.Invoke();
        }

        /// <summary>表示パラメータ印画幅単位指定文字列</summary>
        public string DispPaperWidth
        {
            get { return _dispPaperWidth; }
            set
            {
                _dispPaperWidth = value;
                // All four display strings share the single PropertyDispParameter callback.
                PropertyDispParameter?.Invoke();
            }
        }
        /// <summary>表示パラメータ印画長単位指定文字列</summary>
        public string DispPaperLength
        {
            get { return _dispPaperLength; }
            set
            {
                _dispPaperLength = value;
                PropertyDispParameter?.Invoke();
            }
        }
        /// <summary>表示パラメータ印画紙名指定文字列</summary>
        public string DispPaperSurface
        {
            get { return _dispPaperSurface; }
            set
            {
                _dispPaperSurface = value;
                PropertyDispParameter?.Invoke();
            }
        }
        /// <summary>表示パラメータプリント品質指定文字列</summary>
        public string DispPrintQuality
        {
            get { return _dispPrintQuality; }
            set
            {
                _dispPrintQuality = value;
                PropertyDispParameter?.Invoke();
            }
        }

        /// <summary>
        /// PaperMargin defaults to a zero Thickness, so this stays false until the NaN value is
        /// assigned.
        /// </summary>
        public bool IsInvalidPaperMargin => PaperMargin == ThicknessEmpty;
        /// <summary>印画紙余白情報</summary>
        public Thickness PaperMargin { get; set; }
        /// <summary>印刷データ情報 upc,media</summary>
        public Tuple<string, string> PrintDataInf { get; set; }

        #endregion
        public EditPresetPrinterModelInfo()
        {
            // The model list goes into the cache object and also into T_PRINTER_MODEL_INFO, so
            // both refer to the same rows. Each ExecuteSQL call passes the enum member name as the
            // query name.
            _cachedInfo.PrinterModels = ExecuteSQL(EditPresetSQL.PrinterModelList);

            T_PRINTER_MODEL_INFO = _cachedInfo.PrinterModels;
            T_PAPER_SIZE = ExecuteSQL(EditPresetSQL.PaperSizeList);
            T_PAPER_LENGTH = ExecuteSQL(EditPresetSQL.PaperLengthList);
            T_PAPER_TYPE = ExecuteSQL(EditPresetSQL.PaperTypeList);
            T_PRINT_QUALITY = ExecuteSQL(EditPresetSQL.PrintQualityList);
            T_BACK_PRINT = ExecuteSQL(EditPresetSQL.BackPrintList);
        }

        #region キャッシュ

        private PrinterModelInfo.PaperInfo GetCachedPaperInfo(string in_printerModelName)
        {
            // With no model, an uncached empty PaperInfo is returned instead of storing an entry
            // under an empty key.
            if (string.IsNullOrEmpty(in_printerModelName))
            {
                return new PrinterModelInfo.PaperInfo();
            }
            if (_cachedInfo.PaperInfos == null)
            {
                _cachedInfo.PaperInfos = new Dictionary<string, PrinterModelInfo.PaperInfo>();
            }
            if (!_cachedInfo.PaperInfos.ContainsKey(in_printerModelName))
            {
                // The first request for a model builds all of its range rows and lists at once.
                _cachedInfo.PaperInfos.Add(in_printerModelName, GetPaperInfo(in_printerModelName));
            }
            return _cachedInfo.PaperInfos[in_printerModelName];
        }

        private PrinterModelInfo.PaperInfo.SurfaceInfo GetCachedSurfaceInfoInfo(string in_printerModelName, long in_surfaceID)
        {
            if (string.IsNullOrEmpty(in_printerModelName))
            {
                return new PrinterModelInfo.PaperInfo.SurfaceInfo();
            }
            // The surface dictionary is created on demand inside the model's cached PaperInfo. The
            // same object comes back on each call because the model entry is cached.
            if (GetCachedPaperInfo(in_printerModelName).SurfaceInfos == null)
            {
                GetCachedPaperInfo(in_printerModelName).SurfaceInfos = new Dictionary<long, PrinterModelInfo.PaperInfo.SurfaceInfo>();
            }
            var caches = GetCachedPaperInfo(in_printerModelName).SurfaceInfos;
            // Cached per surface ID, including IDs missing from the model's list, which get the
            // single-row default lists.
            if (!caches.ContainsKey(in_surfaceID))
            {
                caches.Add(in_surfaceID, GetSurfaceInfo(in_printerModelName, in_surfaceID));
            }
            return caches[in_surfaceID];
        }

        #endregion
        #region DB

        private IEnumerable<DataRowView> ExecuteSQL(EditPresetSQL in_sql)
        {
            // The accessor reads its query definitions from the named XML file, and the enum
            // member name selects the query.
            if (_DB == null) _DB = new OrderDBAccessor
            {
                SQLDefFile = "OrderController.EditPreset.xml"
            };
            var rows = _DB.Execute(in_sql.ToString(), null) as DataView;
            // A null result, or a result that is not a DataView, becomes an empty array, so
            // callers can enumerate without null checks.
            return rows?.Cast<DataRowView>() ?? new DataRowView[0];
        }

        #endregion

        #region 機種情報

        private PrinterModelInfo.PaperInfo GetPaperInfo(string in_printerModelName)
        {
            // Requires the model name to match a row of the model table. FirstOrDefault gives null
            // for an unknown name, and the helpers index that row directly, which then throws.
            var size = GetWidthRangeSize(in_printerModelName);
            var length = GetLengthRangeSize(in_printerModelName);

            return new PrinterModelInfo.PaperInfo
            {
                MinWidth = size.Item1,
                MaxWidth = size.Item2,
                MinLength = length.Item1,
                MaxLength = length.Item2,
                Width = GetWidthSizeList(in_printerModelName),
                Length = GetLengthSizeList(in_printerModelName),
                Surface = GetSurfaceList(in_printerModelName),
            };
        }

        private PrinterModelInfo.PaperInfo.SurfaceInfo GetSurfaceInfo(string in_printerModelName, long in_surfaceID)
        {
            // A model with a null PAPER_TYPES value skips the surface lookup and gets the
            // defaults, even though GetSurfaceList would offer one paper type for it.
            var existSurface = T_PRINTER_MODEL_INFO.Any(
                    i => (string)i["PRINTER_MODEL_NAME"] == in_printerModelName
                      && !(i["PAPER_TYPES"] is DBNull));
            var surface = (existSurface)
                ? GetSurfaceList(in_printerModelName).FirstOrDefault(s => (long)s["PAPER_TYPE_ID"] == in_surfaceID)
                : null;
            if (surface == null)
            {
                // An unknown surface gets only the first print quality row and the first back
                // print row.
                return new PrinterModelInfo.PaperInfo.SurfaceInfo
                {
                    PrintQuality = T_PRINT_QUALITY.Take(1).ToArray(),
                    BackPrint = T_BACK_PRINT.Take(1).ToArray()
                };
            }
            return new PrinterModelInfo.PaperInfo.SurfaceInfo
            {
                PrintQuality = GetPrintQualityList(surface),
                BackPrint = GetBackPrintList(surface)
            };
        }

        private IEnumerable<DataRowView> GetWidthSizeList(string in_printerModelName)
        {
            var row = T_PRINTER_MODEL_INFO.FirstOrDefault(i => (string)i["PRINTER_MODEL_NAME"] == in_printerModelName);
            var list = row["SELECTABLE_WIDTH"];
            // SELECTABLE_WIDTHが未設定の場合、T_PAPER_SIZEの0番目のみを印画幅とする
            if (list is DBNull)
            {
                return T_PAPER_SIZE.Take(1).ToArray();
            }
            // SELECTABLE_WIDTH holds comma-separated PAPER_SIZE_ID values, and long.Parse throws
            // on an empty or non-numeric item, as in "1,,2". The result follows T_PAPER_SIZE
            // order, not list order, so "3,1" yields row 1 and then row 3.
            var cs = ((string)list).Split(',');
            var sizeList = cs.Select(i => long.Parse(i));
            return T_PAPER_SIZE.Where(r => sizeList.Contains((long)r["PAPER_SIZE_ID"])).ToArray();
        }

        private IEnumerable<DataRowView> GetLengthSizeList(string in_printerModelName)
        {
            var row = T_PRINTER_MODEL_INFO.FirstOrDefault(i => (string)i["PRINTER_MODEL_NAME"] == in_printerModelName);
            var list = row["SELECTABLE_LENGTH"];
            // SELECTABLE_LENGTHが未設定の場合、T_PAPER_LENGTHの0番目のみを印画長とする
            if (list is DBNull)
            {
                return T_PAPER_LENGTH.Take(1).ToArray();
            }
            // Same format as the width list, matched against PAPER_LEN_ID.
            var cs = ((string)list).Split(',');
            var sizeList = cs.Select(i => long.Parse(i));
            return T_PAPER_LENGTH.Where(r => sizeList.Contains((long)r["PAPER_LEN_ID"])).ToArray();
        }

        private Tuple<DataRowView, DataRowView> GetWidthRangeSize(string in_printerModelName)
        {
            var modelInfo = T_PRINTER_MODEL_INFO.FirstOrDefault(i => (string)i["PRINTER_MODEL_NAME"] == in_printerModelName);
            // MIN_WIDTH and MAX_WIDTH are unboxed to long, so these columns must hold numbers. An
            // ID absent from the size table leaves that side null and the model uneditable.
            var min = T_PAPER_SIZE.FirstOrDefault(r => (long)modelInfo["MIN_WIDTH"] == (long)r["PAPER_SIZE_ID"]);
            var max = T_PAPER_SIZE.FirstOrDefault(r => (long)modelInfo["MAX_WIDTH"] == (long)r["PAPER_SIZE_ID"]);
            return Tuple.Create(min, max);
        }

        private Tuple<DataRowView, DataRowView> GetLengthRangeSize(string in_printerModelName)
        {
            var modelInfo = T_PRINTER_MODEL_INFO.FirstOrDefault(i => (string)i["PRINTER_MODEL_NAME"] == in_printerModelName);
            // Same rule for MIN_LENGTH and MAX_LENGTH against PAPER_LEN_ID.
            var min = T_PAPER_LENGTH.FirstOrDefault(r => (long)modelInfo["MIN_LENGTH"] == (long)r["PAPER_LEN_ID"]);
            var max = T_PAPER_LENGTH.FirstOrDefault(r => (long)modelInfo["MAX_LENGTH"] == (long)r["PAPER_LEN_ID"]);
            return Tuple.Create(min, max);
        }

        private IEnumerable<DataRowView> GetSurfaceList(string in_printerModelName)
        {
            var modelInfo = T_PRINTER_MODEL_INFO.FirstOrDefault(i => (string)i["PRINTER_MODEL_NAME"] == in_printerModelName);
            var list = modelInfo["PAPER_TYPES"];
            // PAPER_TYPESが未設定の場合、T_PAPER_TYPEの0番目のみを印画紙一覧とする
            if (list is DBNull)
            {
                return T_PAPER_TYPE.Take(1).ToArray();
            }
            // PAPER_TYPES lists PAPER_TYPE_ID values, and the result keeps table order.
            var cs = ((string)list).Split(',');
            var surfaces = cs.Select(i => long.Parse(i));
            return T_PAPER_TYPE.Where(p => surfaces.Contains((long)p["PAPER_TYPE_ID"])).ToArray();
        }

        private IEnumerable<DataRowView> GetPrintQualityList(DataRowView in_surface)
        {
            var propertyName = "PRINT_QUALITY_ID";
            var id = (long)in_surface["PAPER_TYPE_ID"];
            var list = in_surface[propertyName];
            // An empty string falls back to the first row here as well as DBNull, whereas the size
            // and paper type lists fall back on DBNull only.
            if (list is DBNull || string.IsNullOrEmpty(list.ToString()))
            {
                return T_PRINT_QUALITY.Take(1).ToArray();
            }
            var cs = ((string)list).Split(',');
            var IDs = cs.Select(i => long.Parse(i));
            // Rows are ordered by their position in the ID list, so "3,1" yields quality 3 before
            // quality 1.
            return T_PRINT_QUALITY
                .Where(i => IDs.Contains((long)i[propertyName]))
                .OrderBy(i => Array.IndexOf(IDs.ToArray(), (long)i[propertyName]))
                .ToArray();
        }

        private IEnumerable<DataRowView> GetBackPrintList(DataRowView in_surface)
        {
            var propertyName = "BACK_PRINT_ID";
            var id = (long)in_surface["PAPER_TYPE_ID"];
            var list = in_surface[propertyName];
            if (list is DBNull || string.IsNullOrEmpty(list.ToString()))
            {
                return T_BACK_PRINT.Take(1).ToArray();
            }
            var cs = ((string)list).Split(',');
            var IDs = cs.Select(i => long.Parse(i));
            // Back print rows keep table order, unlike print quality rows.
            return T_BACK_PRINT.Where(i => IDs.Contains((long)i[propertyName])).ToArray();
        }
        #endregion

        // 絞り込む
        private IEnumerable<DataRowView> Filter(IEnumerable<DataRowView> in_rows, string in_column, long in_minValue)
        {
            // Null passes through, which happens when no model is selected. Otherwise the rows
            // whose column is at least in_minValue are kept and copied into an array.
            if (in_rows == null) return in_rows;
            var filterRows = in_rows.Where(i => in_minValue <= (long)i[in_column]);
            return filterRows.ToArray();
        }
    }
}
