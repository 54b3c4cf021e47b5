/*
 * Adds change notification and SQL-text export and import to the order database accessor. Watching
 * reads a last-update table through its own connection, on a dispatcher timer, on writes to the
 * database file, or both, and compares each snapshot with the previous one to raise OrderUpdate
 * for each changed table, optionally through a dispatcher. Export writes two header lines (version
 * and kind), then one insert statement per line, and order export also copies image files into a
 * per-order folder tree. Import checks that header and version, replays the file line by line in
 * one transaction with foreign keys and triggers off, then copies the pictures back.
 */
namespace PRIVARA.OrderController.DB
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Threading;
    using System.Text.RegularExpressions;
    using System.Data.SQLite;


    /// <summary>
    /// 注文情報ＤＢアクセスクラス
    /// </summary>
    public class OrderDBAccessor : DBAccessor
    {
        /// <summary>
        /// DBテーブルＩＤ
        /// </summary>
        public enum TableID
        {
            /// <summary> アプリケーション設定 </summary>
            T_APP_CONFIG = 0,
            /// <summary> アプリケーションユーティリティ</summary>
            T_APP_UTILITY,
            /// <summary> 串打ちフラグ </summary>
            T_BACK_PRINT,
            /// <summary> ベタ・フチ有り </summary>
            T_BORDER,
            /// <summary> カラー補正 </summary>
            T_COLOR_CORRECTION,
            /// <summary> エラー情報 </summary>
            T_ERROR_INFO,
            /// <summary> イメージ情報 </summary>
            T_IMAGE,
            /// <summary> 印刷状態 </summary>
            T_IMAGE_STATUS,
            /// <summary> 縁取り </summary>
            T_INDEX_FRAME_TYPE,
            /// <summary> 最終更新情報 </summary>
            T_LAST_UPDATE_INFO,
            /// <summary> メディア保存形式 </summary>
            T_MEDIA_SAVE_TYPE,
            /// <summary> 注文情報 </summary>
            T_ORDER,
            /// <summary> 注文状態 </summary>
            T_ORDER_STATUS,
            /// <summary> ペーパー長 </summary>
            T_PAPER_LENGTH,
            /// <summary> ペーパーサイズ </summary>
            T_PAPER_SIZE,
            /// <summary> ペーパータイプ </summary>
            T_PAPER_TYPE,
            /// <summary> プリセット情報 </summary>
            T_PRESET_INFO,
            /// <summary> 印刷品質 ※全カットのみ使用</summary>
            T_PRINT_QUALITY,
            /// <summary> 印刷サイズ </summary>
            T_PRINT_SIZE,
            /// <summary> プリンター情報 </summary>
            T_PRINTER_INFO,
            /// <summary> カラー補正ビュー(カラー補正＋シーン調整) </summary>
            V_ORDER_CORRECTION,
            /// <summary> 注文リストビュー </summary>
            V_ORDER_LIST,
            /// <summary> 印刷済み注文リストビュー </summary>
            V_PRINTED_ORDER_LIST,  
        }
        /// <summary>
        /// 更新情報カラム
        /// </summary>
        protected enum UpdateInfoColm
        {
            /// <summary> テーブル名 </summary>
            TABLE_NAME,
            /// <summary> 更新タイプ </summary>
            UPDATE_TYPE,
            /// <summary> 最終更新時間 </summary>
            LAST_UPDATE_TIME,
        }
        /// <summary>
        /// 更新タイプ
        /// </summary>
        public enum UpdateType
        {
            /// <summary> 未定義 </summary>
            Undefine = 0,
            /// <summary> 登録 </summary>
            Regist,
            /// <summary> 更新 </summary>
            Update,
            /// <summary> 削除 </summary>
            Delete
        }
        /// <summary>
        /// 注文情報更新イベントハンドラ
        /// </summary>
        public delegate void OrderUpdateEventHandler(TableID table, UpdateType type);
        /// <summary> 注文情報更新イベント </summary>
        public event OrderUpdateEventHandler OrderUpdate;

        /// <summary>
        /// Relative path, so it is resolved against the process working directory. When this file
        /// exists there, the DBFile setter uses it in place of any value it is given.
        /// </summary>
        protected const string DEFAULT_DB_PATH = "DB\\OrderController.db";
        /// <summary>
        /// Folder, relative to the working directory, that the SQLDefFile setter checks first for a
        /// definition file with the same file name.
        /// </summary>
        protected const string DEFAULT_SQL_FOLDER = "sql";

        /// <summary>
        /// Builds the accessor on the configured database path.
        /// </summary>
        public OrderDBAccessor()
        {
            // Goes through the DBFile setter below, so environment variables in the configured
            // path are expanded, and a DB\OrderController.db next to the working directory takes
            // precedence.
            this.DBFile = AppConfigDBPath;
        }

        /// <summary>
        /// [内部プロパティ]
        /// データベースファイル
        /// </summary>
        public new string DBFile
        {
            // Reads straight from the base class, so the value returned is the resolved path, not
            // the value that was last assigned.
            get { return base.DBFile; }
            // Resolution rule: a null value always maps to DEFAULT_DB_PATH. A non-null value is
            // used, after environment expansion, only when DEFAULT_DB_PATH does not exist.
            set
            {
                if( value != null)
                {
                    // Expands environment variables before the path is stored. For example,
                    // "%TEMP%\x.db" becomes the real temp folder path followed by \x.db.
                    string exVal = Environment.ExpandEnvironmentVariables(value);
                    // An existing default file wins over the value that was passed in, so
                    // assigning another path has no effect while DB\OrderController.db exists.
                    base.DBFile = File.Exists(DEFAULT_DB_PATH) ? DEFAULT_DB_PATH : exVal;
                }
                else
                {
                    // Null falls back to the default path even when that file does not exist.
                    base.DBFile = DEFAULT_DB_PATH;
                }
            }
        }
        /// <summary>
        /// [内部プロパティ]
        /// DB定義ファイル
        /// </summary>
        public new string SQLDefFile
        {
            get { return base.SQLDefFile; }
            // Prefers a copy of the definition file inside the local sql folder. Example:
            // "C:\defs\create.sql" is checked as "sql\create.sql", which is used if present;
            // otherwise the expanded original path is stored.
            set
            {
                if (value != null)
                {
                    string exVal = Environment.ExpandEnvironmentVariables(value);
                    // Only the file name of the given value is kept here, so any folder part of
                    // the assigned path is ignored for this first check.
                    string cur = Path.Combine(DEFAULT_SQL_FOLDER, Path.GetFileName(exVal));
                    base.SQLDefFile = File.Exists(cur) ? cur : exVal;
                }
                else
                {
                    // Unlike DBFile, null is passed through, with no default.
                    base.SQLDefFile = null;
                }
            }
        }

        /// <summary>
        /// 更新情報を監視するクエリを取得します。
        /// </summary>
        protected readonly string UpdateInfoQuary =
            string.Format("select {0}, {1}, {2} from T_LAST_UPDATE_INFO",
            Enum.GetNames(typeof(UpdateInfoColm)));

        /// <summary>
        /// Connection used only by ExecWatchingQuery. It is created once, reused, and opened and
        /// closed on every check.
        /// </summary>
        protected System.Data.SQLite.SQLiteConnection WatchingConnection = null;
        /// <summary>
        /// Command for the last-update query, created once on WatchingConnection.
        /// </summary>
        protected System.Data.SQLite.SQLiteCommand WatchingCmd = null;
        /// <summary>
        /// Rows from the previous last-update snapshot. Null means there is no baseline yet, so the
        /// next CheckUpdate only records rows and raises no events.
        /// </summary>
        protected DataRowCollection LastUpdateInfo = null;
        /// <summary>
        /// Drives polling through OnTick. It is created on first use and kept, so later starts
        /// reuse it.
        /// </summary>
        protected DispatcherTimer PolingTimer = null;
        /// <summary>
        /// Watches last writes to the database file and calls CheckUpdate. Its folder and filter
        /// are fixed from DBFile when it is first created.
        /// </summary>
        protected FileSystemWatcher FileChangeWatcher = null;
        /// <summary>
        /// When set, OrderUpdate handlers are run through this dispatcher; when null, on whichever
        /// thread performed the check.
        /// </summary>
        protected Dispatcher EventDispatcher = null;
        /// <summary>
        /// Serializes the watching query and the swap of LastUpdateInfo between timer ticks and
        /// file-watcher callbacks, which can run on different threads.
        /// </summary>
        protected object SyncObject = new object();
   
        /// <summary> ポーリング間隔のデフォルト設定値。3000を取得します。 </summary>
        public const int DefaultUpdatePolingSpan = 3000;

        /// <summary>
        /// 監視種別
        /// </summary>
        [Flags]
        public enum WatchingType
        {
            /// <summary>
            /// Flag values that can be combined; StartWatchingUpdate and EndWatchingUpdate test
            /// each bit on its own.
            /// </summary>
            None        = 0x00,
            FileChanged = 0x01,
            /// <summary>
            /// ERROR, READ_COMMITED and PrintStartOrder below are aliases of this same value, 2, so
            /// each of them starts only polling.
            /// </summary>
            Poling      = 0x02,
            /// <summary>
            /// Value 3, both mechanisms; EndWatchingUpdate uses it by default.
            /// </summary>
            All         = FileChanged | Poling,
            /// <summary> エラー情報の監視(ポーリング) </summary>
            ERROR       = Poling,
            /// <summary> 判定待ち画像の監視(ポーリング) </summary>
            READ_COMMITED = Poling,
            /// <summary> 印刷開始注文の監視(ポーリング) </summary>
            PrintStartOrder = Poling,
        }


        /// <summary>
        /// ［関数］更新監視を開始
        /// </summary>
        /// <param name="type">監視種別</param>
        /// <param name="dispatcher">イベント発生時に使用するディスパッチャ</param>
        /// <param name="polingSpan">ポーリング間隔[ms]</param>
        public bool StartWatchingUpdate(WatchingType type, int polingSpan = DefaultUpdatePolingSpan, Dispatcher dispatcher = null)
        {
            // Fails early when the database file is missing, because the file watcher needs its
            // folder and name, and the query needs the file.
            if (File.Exists(DBFile) == false)
            {
                Trace.WriteLine("Database file not exists.");
                return false;
            }
            
            // Replaced on every start, so a call with a null dispatcher makes later events run on
            // the checking thread.
            EventDispatcher = dispatcher;
            
            // Clears the baseline and takes a fresh snapshot, so changes made before this call are
            // not reported. CheckUpdate returns before querying when OrderUpdate has no handler,
            // so subscribe first or no baseline is taken here.
            LastUpdateInfo = null;
            CheckUpdate();
            
            // Example: WatchingType.All (3) & Poling (2) equals 2, so polling starts, and the
            // FileChanged test below also passes.
            if ((type & WatchingType.Poling) == WatchingType.Poling)
            {
                // The Tick handler is attached only when the timer is created, so repeated starts
                // do not attach it twice.
                if (PolingTimer == null)
                {
                    PolingTimer = new DispatcherTimer();
                    PolingTimer.Tick += OnTick;
                }
        
                // The interval is applied only to a stopped timer; calling again with another
                // polingSpan while it runs keeps the old interval.
                if (PolingTimer.IsEnabled == false)
                {
                    // polingSpan is in milliseconds. The default 3000 gives a three-second
                    // interval.
                    PolingTimer.Interval = new TimeSpan(0, 0, 0, 0, polingSpan);
                    PolingTimer.Start();
                }
            }

            if ((type & WatchingType.FileChanged) == WatchingType.FileChanged)
            {
                // Folder and filter come from DBFile at first creation only; a later change of
                // DBFile does not move an existing watcher.
                if (FileChangeWatcher == null)
                {
                    FileChangeWatcher = new FileSystemWatcher();
                    FileChangeWatcher.Path = Path.GetDirectoryName(DBFile);
                    FileChangeWatcher.Filter = Path.GetFileName(DBFile);
                    // Only last-write changes to the single file named by the filter trigger a
                    // check.
                    FileChangeWatcher.NotifyFilter = NotifyFilters.LastWrite;
                    FileChangeWatcher.Changed += OnDBFileChanged;
                }

                // Re-enables a watcher that EndWatchingUpdate had paused.
                FileChangeWatcher.EnableRaisingEvents = true;
            }

            return true;
        }

        /// <summary>
        /// ［関数］更新監視を停止
        /// </summary>
        public void EndWatchingUpdate(WatchingType type = WatchingType.All)
        {
            // Both mechanisms are paused, not disposed, so StartWatchingUpdate can resume them;
            // LastUpdateInfo is kept.
            if ((type & WatchingType.Poling) == WatchingType.Poling
            && PolingTimer != null)
            {
                PolingTimer.Stop();
            }

            if ((type & WatchingType.FileChanged) == WatchingType.FileChanged
            &&  FileChangeWatcher != null)
            {
                // Stops events from the file watcher, which remains allocated.
                FileChangeWatcher.EnableRaisingEvents = false;
            }
        }

        /// <summary>
        /// Compares the current last-update rows with the previous snapshot and raises OrderUpdate
        /// once for each table whose time differs or that is new. Called from StartWatchingUpdate,
        /// the timer and the file watcher. Tables that disappear from the result raise nothing.
        /// </summary>
        public void CheckUpdate()
        {
            // The handler is copied once so that a concurrent unsubscribe cannot leave it null
            // between the check and the calls below.
            OrderUpdateEventHandler handler = OrderUpdate;
            if (handler == null)
                return;

            DataView dv = null;
            DataRowCollection lastUpdateInfo = null;

            // Only the query and the snapshot swap are locked; handlers run outside the lock, so a
            // slow handler does not block other checks from reading.
            lock (this.SyncObject)
            {
                // 現在値の取得
                dv = ExecWatchingQuery();
                // On a failed query the old snapshot is kept, so the next successful check
                // compares against it.
                if (dv == null)
                    return;
                lastUpdateInfo = this.LastUpdateInfo;
                this.LastUpdateInfo = dv.Table.Rows;
            }

            // 変更をチェック
            if (lastUpdateInfo != null)
            {
                // Each row holds a table name, an update type and a time, read by the
                // UpdateInfoColm indexes 0, 1 and 2, which follow the column order of the select.
                foreach (DataRow row in dv.Table.Rows)
                {
                    bool update = true;
                    // Looks up the previous row by its table-name key. A table with no earlier row
                    // keeps update = true and is reported.
                    DataRow lastRow = lastUpdateInfo.Find(row[(int)UpdateInfoColm.TABLE_NAME]);
                    if (lastRow != null)
                    {
                        DateTime curTime = (DateTime)row[(int)UpdateInfoColm.LAST_UPDATE_TIME];
                        DateTime prevTime = (DateTime)lastRow[(int)UpdateInfoColm.LAST_UPDATE_TIME];
                        // Any difference in time, earlier or later, counts as a change; the update
                        // type is not compared.
                        update = (curTime.CompareTo(prevTime) != 0);
                    }

                    if (update)
                    {
                        try
                        {
                            // The table name must match a TableID member exactly. A name that does
                            // not throws, is traced in the catch, and the loop moves on to the
                            // next row.
                            TableID tableID = (TableID)Enum.Parse(typeof(TableID), row[(int)UpdateInfoColm.TABLE_NAME].ToString());
                            // The stored number is turned into UpdateType as it is, so an unknown
                            // number gives an unnamed enum value and no error.
                            UpdateType updateType = (UpdateType)Enum.ToObject(typeof(UpdateType), row[(int)UpdateInfoColm.UPDATE_TYPE]);
                            
                            Trace.WriteLine(string.Format("{0:yyyy/MM/dd hh:mm:ss.fff} - {1} [{2}]", DateTime.Now, updateType, tableID));
                            if (EventDispatcher != null)
                            {
                                // Invoke is synchronous: the check waits until the handler has run
                                // on the dispatcher thread before reporting the next table.
                                EventDispatcher.Invoke(handler, tableID, updateType);
                            }
                            else
                            {
                                handler(tableID, updateType);
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the flag reached through DB.IsEnableTrigger; Import turns it off for the whole load
        /// and back on when it ends.
        /// </summary>
        public void EnableTrigger(bool enable = true)
        {
            DB.IsEnableTrigger.Enabled = enable;
        }

        #region Event Handler
        /// <summary>
        /// Called on a thread-pool thread by FileSystemWatcher, which is why CheckUpdate locks and
        /// can use EventDispatcher.
        /// </summary>
        private void OnDBFileChanged(object sender, FileSystemEventArgs e)
        {
            CheckUpdate();
        }

        /// <summary>
        /// DispatcherTimer ticks on the dispatcher thread that created the timer.
        /// </summary>
        private void OnTick(object sender, EventArgs e)
        {
            CheckUpdate();
        }
        #endregion

        /// <summary>
        /// Runs the last-update query on the watching connection and returns its rows as a detached
        /// DataView, or null on any error, which is traced. The connection is closed again before
        /// returning, so the database file is not held open between checks.
        /// </summary>
        private DataView ExecWatchingQuery()
        {
            SQLiteDataReader reader = null;

            try
            {
                if (WatchingConnection == null)
                {
                    // Built from the same connection string as the base accessor, but kept
                    // separate from its connection and transactions.
                    WatchingConnection = new SQLiteConnection(this.ConnectionStrBuilder.ConnectionString);
                }
                if (WatchingCmd == null)
                {
                    WatchingCmd = WatchingConnection.CreateCommand();
                    // UpdateInfoQuary selects TABLE_NAME, UPDATE_TYPE and LAST_UPDATE_TIME from
                    // T_LAST_UPDATE_INFO, in the column order that the UpdateInfoColm indexes rely
                    // on.
                    WatchingCmd.CommandText = UpdateInfoQuary;
                }

                WatchingConnection.Open();
                reader = WatchingCmd.ExecuteReader();
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // The table is put into a DataSet so that constraint checking can be switched off;
                // Load can then fill rows that would break key or null constraints taken from the
                // reader schema.
                ds.Tables.Add(dt);
                dt.DataSet.EnforceConstraints = false;
                dt.Load(reader);

                return new DataView(dt);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
                // Runs on success and on failure alike, so each check leaves the connection
                // closed.
                if (WatchingConnection.State != ConnectionState.Closed)
                {
                    WatchingConnection.Close();
                }
            }

            return null;
        }

        #region ImportExport
        private const string _VersionFormat = "-- Ver{0}";
        private const string _ExportHeaderFormat = "-- {0} : Mivolix SureLab OrderController Export";
        private const string _ExportHeaderFormatLE = "-- {0} : Mivolix SureLab OrderController LE Export";
        private const string _ExportHeaderDateFormat = " ({0:yyyy/MM/dd})";
        private const string _ConfigExportHeader = "Config";
        private const string _OrderExportHeader = "Order";
        private const string _ImageExportHeader = "Image";
        /// <summary>
        /// Subfolder of each exported order folder that holds its SQL and directory files.
        /// </summary>
        private const string _OthersFolder = "OTHERS";
        /// <summary>
        /// Picture subfolder that ImportOrderImage copies from and into.
        /// </summary>
        private const string _PicturesFolder = "Pictures";
        /// <summary>
        /// Holds insert statements, one per line, which Import replays.
        /// </summary>
        private const string _OrderExportFile = "OrderExport.sql";
        /// <summary>
        /// Lists, one per line, folders relative to the file's location whose Pictures subfolders
        /// ImportOrderImage copies.
        /// </summary>
        private const string _ImageExportFile = "ImageExport.dir";

        /// <summary>
        /// コンフィグのＳＱＬを生成
        /// </summary>
        /// <param name="fileName"></param>
        public bool ExportConfig(string fileName)
        {
            // Writes a config SQL file: header, delete statements for four tables, then insert
            // statements with their current rows. Any failure is traced and gives false; a file
            // already written in part is left where it is.
            bool result = true;

            try
            {
                using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.Default))
                {
                    WriteExportHeader(writer, _ConfigExportHeader);
                    writer.WriteLine();

                    TableID[] targets =
                    {
                        TableID.T_APP_CONFIG,
                        TableID.T_PRESET_INFO,
                        TableID.T_COLOR_CORRECTION,
                        TableID.T_BACK_PRINT,
                    };

                    // Deletes run in list order, and the inserts below run in reverse order, so
                    // the table cleared first is refilled last.
                    foreach (TableID table in targets)
                    {
                        if (TableID.T_COLOR_CORRECTION == table)
                        {
                            // Only named corrections are config. Unnamed ones belong to images,
                            // and ExportOrder exports those.
                            writer.WriteLine("delete from {0} where NAME is not null;", table);
                        }
                        else if (TableID.T_BACK_PRINT == table)
                        {
                            // Rows with FROZEN_FLG 1 are neither deleted on import nor exported
                            // here, so the importing database keeps its own.
                            writer.WriteLine("delete from {0} where FROZEN_FLG != 1;", table);
                        }
                        else
                        {
                            writer.WriteLine("delete from {0};", table);
                        }
                    }

                    writer.WriteLine();

                    // Order after reversing: T_BACK_PRINT, T_COLOR_CORRECTION, T_PRESET_INFO,
                    // T_APP_CONFIG.
                    targets = targets.Reverse().ToArray();
                    foreach (TableID table in targets)
                    {
                        DataView dataView = null;
                        if (TableID.T_COLOR_CORRECTION == table)
                        {
                            // Each select uses the same filter as its delete above, so an import
                            // replaces exactly the rows it removed.
                            dataView = ExecQuery(string.Format("select * from {0} where NAME is not null", table));
                        }
                        else if (TableID.T_BACK_PRINT == table)
                        {
                            dataView = ExecQuery(string.Format("select * from {0} where FROZEN_FLG != 1", table));
                        }
                        else
                        {
                            dataView = ExecQuery(string.Format("select * from {0}", table));
                        }

                        if (dataView == null)
                        {
                            throw new Exception("Export data selection failed.");
                        }

                        WriteInsertStatement(writer, table, dataView);
                        writer.WriteLine();
                    }
                }
            }
            catch(Exception ex)
            {
                result = false;
                Trace.WriteLine(ex);
            }

            return result;
        }

        /// <summary>
        /// 注文をエクスポートする
        /// </summary>
        /// <param name="exportFolder">エクスポート先ディレクトリ</param>
        /// <param name="orderIDs">エクスポートする注文ＩＤリスト</param>
        /// <param name="imageFolder">画像情報ディレクトリ</param>
        /// <returns>成功なら真。それ以外は偽。</returns>
        public bool ExportOrder(string exportFolder, object[] orderIDs, string imageFolder)
        {
            // Exports several orders into one folder. Each order first gets its own folder from
            // the single-order overload, then its folder path is added to a combined
            // ImageExport.dir and its SQL lines are appended to a combined OrderExport.sql, each
            // with one header.
            string imageExportFile = Path.Combine(exportFolder, _ImageExportFile);
            string orderExportFile = Path.Combine(exportFolder, _OrderExportFile);
            // Only the directory file is checked; an existing OrderExport.sql is overwritten.
            if (File.Exists(imageExportFile))
            {
                Trace.WriteLine(string.Format("{0} already exists.", _ImageExportFile));
                return false;
            }

            try
            {
                using (StreamWriter imgWriter = new StreamWriter(imageExportFile, false, Encoding.Default))
                using (StreamWriter orderWriter = new StreamWriter(orderExportFile, false, Encoding.Default))
                {
                    WriteExportHeader(imgWriter, _ImageExportHeader);
                    WriteExportHeader(orderWriter, _OrderExportHeader);

                    foreach (object orderID in orderIDs)
                    {
                        // The last argument is true, so images of every print type are included
                        // for these orders.
                        if (ExportOrder(exportFolder, orderID, imageFolder, true) == false)
                        {
                            throw new Exception(string.Format("Order export failed. [{0}]", orderID));
                        }

                        // 一時ディレクトリから
                        string folder = Path.Combine(exportFolder, orderID.ToString());
                        // The single-order export makes exactly one folder under
                        // exportFolder\orderID, named after the images' top folder; anything else
                        // means the layout is not as expected, so the whole export fails.
                        string[] directories = Directory.GetDirectories(folder);
                        if (directories.Length != 1)
                        {
                            throw new Exception(string.Format("Order export failed. [{0}]", orderID));
                        }

                        // Written relative to exportFolder. Example: order 123 with folder Fold
                        // gives "123\Fold", which ImportOrderImage resolves to
                        // exportFolder\123\Fold\Pictures.
                        string path = Path.Combine(orderID.ToString(), Path.GetFileName(directories[0]));
                        imgWriter.WriteLine(path);

                        using (StreamReader reader = new StreamReader(Path.Combine(directories[0], _OthersFolder, _OrderExportFile), Encoding.Default))
                        {
                            while (reader.EndOfStream == false)
                            {
                                string sql = reader.ReadLine();
                                // Drops each order's own header and comment lines and blank lines,
                                // so the combined file has one header and Import sees only
                                // statements.
                                if (sql.StartsWith("--") == false && sql.Equals(string.Empty) == false)
                                {
                                    orderWriter.WriteLine(sql);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                // Only the two combined files are removed; per-order folders made before the
                // failure stay on disk.
                if (File.Exists(orderExportFile))
                {
                    File.Delete(orderExportFile);
                }
                if (File.Exists(imageExportFile))
                {
                    File.Delete(imageExportFile);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 注文をエクスポートする
        /// </summary>
        /// <param name="orderID">対象注文ＩＤ</param>
        /// <param name="exportFolder">対象画像フォルダ</param>
        /// <param name="imageFolder">画像情報フォルダ</param>
        /// <returns>成功なら真。それ以外は偽。</returns>
        public bool ExportOrder(string exportFolder, object orderID, string imageFolder, bool exportNotPrintImage = true)
        {
            // Exports one order to exportFolder\orderID\<top image folder>. OTHERS holds the SQL
            // for its T_ORDER row, its T_IMAGE rows and their unnamed T_COLOR_CORRECTION rows,
            // plus a directory file, and the image files are copied beside it. Some row values are
            // changed only in the exported copy. On failure the order folder is deleted and false
            // is returned.
            Scripting.FileSystemObject fso = new Scripting.FileSystemObject();
            // Stays null until the folder name is known, so the catch block deletes only a folder
            // that this call created.
            string orderFolder = null;
            try
            {
                // T_Order
                string sql = string.Format("select * from T_ORDER where ORDER_ID = {0};", orderID);
                // orderID is formatted straight into the SQL text, so it must already be a valid
                // literal, such as a number.
                DataView order = ExecQuery(sql);
                if (order == null)
                {
                    throw new Exception(string.Format("Export data selection failed. ({0})", TableID.T_ORDER));
                }

                // T_Imageのみの状態の場合、T_Order.ORDER_STATUS = 4, T_Order.SUB_STATUS = NULLとして出力
                if (long.Parse(order[0]["ORDER_STATUS_ID"].ToString()) < (int)DBValue.OrderStat.Printed)
                {
                    order[0]["ORDER_STATUS_ID"] = (int)DBValue.OrderStat.Printed;
                    order[0]["SUB_STATUS_ID"] = System.DBNull.Value;
                }

                // 親注文の情報は使用しない
                order[0]["PARENT_ORDER"] = System.DBNull.Value;

                // T_Image
                sql = string.Format("select * from T_IMAGE where ORDER_ID = {0} order by IMAGE_NO;", orderID);
                DataView images = ExecQuery(sql);
                // An order with no images counts as a failure.
                if (images == null || images.Count == 0)
                {
                    throw new Exception(string.Format("Export data selection failed. ({0})", TableID.T_IMAGE));
                }

                if (!exportNotPrintImage)
                {
                    // Drops images whose print type is Disabled. The view now covers only the
                    // remaining rows, and these rows are renumbered below.
                    images = images.Table.AsEnumerable().Where(o => long.Parse(o["PRINT_TYPE"].ToString()) != (int)DBValue.ImagePrintType.Disabled).AsDataView();
                }

                for (int i = 0; i < images.Count; i++)
                {
                    DataRowView img = images[i];

                    long mediaWritingStatus = long.Parse(img["MEDIA_WRITING_STATUS"].ToString());
                    // Before and Writing are exported as After, so the imported image does not
                    // wait for a media write.
                    if (mediaWritingStatus == (int)DBValue.MediaWritingStatus.Before || mediaWritingStatus == (int)DBValue.MediaWritingStatus.Writing)
                    {
                        img["MEDIA_WRITING_STATUS"] = (int)DBValue.MediaWritingStatus.After;
                    }

                    // Index prints lose their path, so the copy loop below skips them.
                    if (long.Parse(img["PRINT_TYPE"].ToString()) == (int)DBValue.ImagePrintType.Index)
                    {
                        img["PATH"] = DBNull.Value;
                    }

                    // Renumbered 1..n after filtering, so the exported numbers have no gaps.
                    // Example: images 1, 2, 3 with 2 Disabled become 1 and 2.
                    if (!exportNotPrintImage)
                    {
                        img["IMAGE_NO"] = i+1;
                        img["CONTACT_NO"] = i+1;
                    }
                }

                // T_ColorCorrection
                string ids = string.Join(", ", images.Cast<DataRowView>().Select(row => row["CORRECTION_ID"].ToString()).ToArray());
                sql = string.Format("select * from T_COLOR_CORRECTION where CORRECTION_ID in({0}) and NAME is null;", ids);
                DataView correction = ExecQuery(sql);
                if (correction == null)
                {
                    throw new Exception(string.Format("Export data selection failed. ({0})", TableID.T_COLOR_CORRECTION));
                }


                // 一時フォルダの作成
                string imageFolderName = (images.Cast<DataRowView>().Select(o => o["PATH"].ToString()).FirstOrDefault(o => o.Length > 0) ?? string.Empty).TrimStart('.', Path.DirectorySeparatorChar);
                int lastSepartorIndex = imageFolderName.IndexOf(Path.DirectorySeparatorChar);
                imageFolderName = imageFolderName.Substring(0, lastSepartorIndex);
                orderFolder = Path.Combine(exportFolder, orderID.ToString());
                string othersFolder = Path.Combine(orderFolder, imageFolderName, _OthersFolder);
                if (!Directory.Exists(othersFolder))
                {
                    Directory.CreateDirectory(othersFolder);
                }

                string imageExportFile = Path.Combine(othersFolder, _ImageExportFile);
                if (File.Exists(imageExportFile))
                {
                    // Cleared before throwing so the catch does not delete an existing export that
                    // this call did not make.
                    orderFolder = null;
                    throw new Exception(string.Format("{0} already exists.", _ImageExportFile));
                }

                using (StreamWriter imgWriter = new StreamWriter(imageExportFile, false, Encoding.Default))
                using (StreamWriter orderWriter = new StreamWriter(Path.Combine(othersFolder, _OrderExportFile), false, Encoding.Default))
                {
                    // SQL出力
                    WriteExportHeader(imgWriter, _ImageExportHeader);
                    Uri imageExportUri = new Uri(imageExportFile);
                    Uri orderExportUri = new Uri(Path.Combine(orderFolder,imageFolderName));
                    // Relative path from the directory file to the order's image folder. Example:
                    // from exp\123\Fold\OTHERS\ImageExport.dir to exp\123\Fold it is "..\..\Fold",
                    // which ImportOrderImage turns back into exp\123\Fold\Pictures.
                    imgWriter.WriteLine(imageExportUri.MakeRelativeUri(orderExportUri).ToString().Replace('/', Path.DirectorySeparatorChar));

                    WriteExportHeader(orderWriter, _OrderExportHeader);
                    orderWriter.WriteLine();
                    // Tables are written order, images, then corrections; Import runs them with
                    // foreign-key checks off, so this order is not needed for keys.
                    WriteInsertStatement(orderWriter, TableID.T_ORDER, order);
                    orderWriter.WriteLine();
                    WriteInsertStatement(orderWriter, TableID.T_IMAGE, images);
                    orderWriter.WriteLine();
                    WriteInsertStatement(orderWriter, TableID.T_COLOR_CORRECTION, correction);
                    orderWriter.WriteLine();
                }

                // イメージ出力
                foreach (DataRowView img in images)
                {
                    // Null paths, including those cleared for index prints, are not copied.
                    if (img["PATH"] != System.DBNull.Value)
                    {
                        // The same relative path is used under both roots, so the copy keeps the
                        // source's folder layout, e.g. imageFolder\Fold\Pictures\a.jpg goes to
                        // orderFolder\Fold\Pictures\a.jpg.
                        string imageFilePath = img["PATH"].ToString().TrimStart('.', Path.DirectorySeparatorChar);
                        string srcFilePath = Path.Combine(imageFolder, imageFilePath);
                        string dstFilePath = Path.Combine(orderFolder, imageFilePath);
                        string folder = Path.GetDirectoryName(dstFilePath);
                        if (!Directory.Exists(folder))
                        {
                            Directory.CreateDirectory(folder);
                        }
                        // ファイルのコピー
                        fso.CopyFile(srcFilePath, dstFilePath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                if (orderFolder != null && Directory.Exists(orderFolder))
                {
                    // Removes the whole order folder, SQL and copied images, so a failed order
                    // leaves nothing behind.
                    fso.DeleteFolder(orderFolder, true);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// コンフィグをインポートする
        /// </summary>
        /// <param name="fileName"></param>
        public bool ImportConfig(string fileName, string excludeTable = null)
        {
            // ヘッダ情報チェック
            if (CheckExportHeader(fileName, _ConfigExportHeader) == false)
            {
                // A missing file, an unexpected kind or a newer version all fail here before any
                // SQL runs.
                Trace.WriteLine(string.Format("Header({0}) mismatched.", _ConfigExportHeader));
                return false;
            }
            // errorConstraint is true, so any constraint violation rolls back the whole config
            // import.
            return Import(fileName, true, excludeTable);
        }

        /// <summary>
        /// 注文をインポートする
        /// </summary>
        /// <param name="importFolder">インポート元フォルダパス</param>
        /// <param name="imageFolder">対象フォルダパス</param>
        /// <returns>成功なら真。それ以外は偽。</returns>
        public bool ImportOrder(string importFolder, string imageFolder)
        {
            // ファイルの存在チェック
            string orderFile = Path.Combine(importFolder, _OrderExportFile);
            // Imports an order export: header and version check, SQL replay, then picture copy. It
            // accepts the folder of one order's OTHERS directory or a combined export folder.
            if (File.Exists(orderFile) == false)
            {
                Trace.WriteLine(string.Format("File({0}) not found.", _OrderExportFile));
                // No database changes are made when the SQL file is missing.
                return false;
            }

            // ヘッダ情報チェック
            if (CheckExportHeader(orderFile, _OrderExportHeader) == false)
            {
                Trace.WriteLine(string.Format("Header({0}) mismatched.", _OrderExportHeader));
                return false;
            }

            // DBにインポート
            if (Import(orderFile, false) == false)
            {
                // errorConstraint is false, so rows that break a constraint, such as rows already
                // present, are skipped while the rest of the file is applied.
                return false;
            }

            // イメージのインポート
            return ImportOrderImage(importFolder, imageFolder);
        }

        /// <summary>
        /// Copies every file under each listed Pictures folder into targetFolder\&lt;folder
        /// name&gt;\Pictures and keeps subfolders. Files already present at the destination are
        /// left as they are. Runs after the SQL import has committed, so a failure here leaves the
        /// database rows in place.
        /// </summary>
        private bool ImportOrderImage(string importFolder, string targetFolder)
        {
            // ファイルの存在チェック
            string imageFile = Path.Combine(importFolder, _ImageExportFile);
            if (File.Exists(imageFile) == false)
            {
                Trace.WriteLine(string.Format("File({0}) not found.", _ImageExportFile));
                return false;
            }

            // ヘッダ情報チェック
            if (CheckExportHeader(imageFile, _ImageExportHeader) == false)
            {
                Trace.WriteLine(string.Format("Header({0}) mismatched.", _ImageExportHeader));
                return false;
            }

            // イメージインポート
            try
            {
                using(StreamReader reader = new StreamReader(imageFile, Encoding.Default))
                {
                    Scripting.FileSystemObject fso = new Scripting.FileSystemObject();

                    string line;
                    while(reader.EndOfStream == false)
                    {
                        line = reader.ReadLine();
                        if (!line.StartsWith("--") && !line.Equals(string.Empty))
                        {
                            // GetFullPath collapses relative parts such as "..\..\Fold", which
                            // gives a clean prefix for the substring below.
                            string srcFolder = Path.GetFullPath(Path.Combine(importFolder, line, _PicturesFolder));
                            if (!Directory.Exists(srcFolder))
                            {
                                throw new Exception(string.Format("Folder not found.[{0}]", srcFolder));
                            }

                            // Only the last segment of the listed path is kept. Example:
                            // "123\Fold" and "..\..\Fold" both give targetFolder\Fold\Pictures.
                            string dstFolder = Path.Combine(targetFolder, Path.GetFileName(line), _PicturesFolder);
                            string[] files = Directory.GetFiles(srcFolder, "*", SearchOption.AllDirectories);
                            foreach (string file in files)
                            {
                                // Path relative to the Pictures folder. Example:
                                // C:\x\Pictures\sub\a.jpg with srcFolder C:\x\Pictures gives
                                // "sub\a.jpg"; the +1 skips the separator.
                                string path = Path.Combine(dstFolder, file.Substring(srcFolder.Length + 1));

                                // Existing files are kept, so importing the same order again does
                                // not overwrite images.
                                if (!File.Exists(path))
                                {
                                    string folder = Path.GetDirectoryName(path);
                                    if (!Directory.Exists(folder))
                                    {
                                        Directory.CreateDirectory(folder);
                                    }
                                    fso.CopyFile(file, path, true);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// ＳＱＬをインポートする
        /// </summary>
        /// <param name="fileName">インポートファイル名</param>
        /// <param name="errorConstraint">偽の場合は制約エラー無視して継続処理</param>
        /// <param name="excludeTable">指定テーブルおよび指定テーブルの外部キーを取得する条件文がある場合のそのレコードをスキップ</param>
        /// <returns>成功なら真。それ以外は偽。</returns>
        public bool Import(string fileName, bool errorConstraint = true, string excludeTable = null)
        {
            // Replays an SQL file, one statement per line, in a single transaction. Foreign keys
            // and triggers are off while it runs and are switched back on afterwards whether it
            // succeeds or fails. Any exception rolls everything back and gives false.
            bool result = true;
            this.ForeignKeyConstraint = false;

            // Triggers are off so replayed rows do not run trigger actions during the load.
            EnableTrigger(false);
            try
            {
                BeginTransaction();

                using (StreamReader reader = new StreamReader(fileName, Encoding.Default))
                {
                    while (!reader.EndOfStream)
                    {
                        string sql = reader.ReadLine();

                        // Header, comment and blank lines are skipped; each remaining line must be
                        // one complete statement.
                        if (sql.StartsWith("--") || sql.Equals(string.Empty))
                        {
                            continue;
                        }

                        // スキップ処理なし: each line that does not name the excluded table runs.
                        if (excludeTable == null || !sql.Contains(excludeTable))
                        {
                            // Skipped lines are chosen by plain substring match, so any statement
                            // that contains the excluded table's name anywhere is left out.
                            if (!ExecNonQuery(sql))
                            {
                                // 制約エラー以外
                                if (SQLiteErrCode != SQLiteErrorCode.Constraint || errorConstraint)
                                {
                                    throw new Exception(string.Format("Error[{0}] : {1}", SQLiteErrCode, sql));
                                }
                            }
                        }
                    }
                }

                // Commits only after every line has run or been skipped.
                Commit();
            }
            catch (Exception ex)
            {
                Rollback();
                result = false;
                Trace.WriteLine(ex);
            }

            // Restored on both paths; the catch above does not return early.
            this.ForeignKeyConstraint = true;
            EnableTrigger(true);

            return result;
        }

        /// <summary>
        /// エクスポートのヘッダを書き込みます。
        /// </summary>
        /// <param name="writer">対象書き込みストリーム</param>
        /// <param name="header">ヘッダ名</param>
        private void WriteExportHeader(StreamWriter writer, string header)
        {
            writer.WriteLine(_VersionFormat, GetVersionString());
            // Write, not WriteLine, so the date below ends the same second line.
            writer.Write(_ExportHeaderFormat, header);
            writer.WriteLine(_ExportHeaderDateFormat, DateTime.Today);
        }
        /// <summary>
        /// エクスポートヘッダを読み込みます。
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="header">ヘッダ名</param>
        /// <returns></returns>
        private bool CheckExportHeader(string fileName, string header)
        {
            bool result = false;

            try
            {
                using (StreamReader reader = new StreamReader(fileName, Encoding.Default))
                {
                    string line = reader.ReadLine();
                    if (line != null)
                    {
                        string current = GetVersionString();
                        Regex regex = new Regex(@"-- Ver(.*)");
                        // Captures all text after "-- Ver". A line without it gives an empty
                        // string, which CompareVersion cannot parse, so the check fails.
                        string file = regex.Match(line).Groups[1].Value;

                        result = CompareVersion(current, file);
                    }

                    if (result)
                    {
                        line = reader.ReadLine();
                        if (line != null)
                        {
                            // Tries the LE form first, then the plain form that WriteExportHeader
                            // writes, so files with either header are accepted.
                            result = line.StartsWith(string.Format(_ExportHeaderFormatLE, header));
                            // バージョンLE対応前のヘッダーにも対応
                            if (!result)
                            {
                                result = line.StartsWith(string.Format(_ExportHeaderFormat, header));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                result = false;
            }

            return result;
        }

        private bool CompareVersion(string current, string file)
        {
            // Starts true so that four equal parts, which never break the loop, count as
            // compatible.
            bool result = true;

            try
            {
                int[] currentVersion = (from i in current.Split('.') select int.Parse(i)).ToArray();
                int[] fileVersion = (from i in file.Split('.') select int.Parse(i)).ToArray();
                for (int i = 0; i < 4; i++)
                {
                    if (currentVersion[i] > fileVersion[i])
                    {
                        result = true;
                        break;
                    }
                    else if (currentVersion[i] < fileVersion[i])
                    {
                        result = false;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 現在のバージョンを取得します。
        /// </summary>
        /// <returns></returns>
        private string GetVersionString()
        {
            // Version written into export headers and compared with them on import.
            return "3.1.0.0";
        }

        /// <summary>
        /// Writes one insert statement per row of the view, each on its own line because Import
        /// runs one line per statement. Columns are listed by name, so a view filtered with
        /// AsDataView keeps the full column list of its table.
        /// </summary>
        private void WriteInsertStatement(StreamWriter writer, TableID table, DataView dataView)
        {
            // Nothing is written for an empty view, not even a blank statement.
            if (dataView.Count == 0)
                return;

            // Double braces leave a literal {0} for the per-row values. Example: insert into
            // "T_ORDER"(ORDER_ID, NAME) values({0});
            string format = string.Format("insert into \"{0}\"({1}) values({{0}});", table,
                                            string.Join(", ", dataView.Table.Columns.Cast<DataColumn>().Select(o => o.ColumnName).ToArray()));
            // One buffer is reused for every row; each loop pass overwrites every slot.
            string[] values = new string[dataView.Table.Columns.Count];

            foreach (DataRowView row in dataView)
            {
                for (int i = 0; i < dataView.Table.Columns.Count; i++)
                {
                    if (DBNull.Value == row[i])
                    {
                        values[i] = "null";
                    }
                    else if (dataView.Table.Columns[i].DataType == typeof(DateTime))
                    {
                        // Dates are written without fractions of a second, so times below one
                        // second are lost in the export.
                        values[i] = string.Format("'{0:yyyy-MM-dd HH:mm:ss}'", row[i]);
                    }
                    else if (dataView.Table.Columns[i].DataType == typeof(string))
                    {
                        // Quotes are doubled for SQL, e.g. O'Neil becomes 'O''Neil'.
                        values[i] = string.Format("'{0}'", ((string)row[i]).Replace("'", "''"));
                    }
                    else if (dataView.Table.Columns[i].DataType == typeof(float))
                    {
                        // Invariant culture keeps '.' as the decimal mark, so 1.5 is not written
                        // as 1,5 under a culture that uses commas.
                        values[i] = ((float)row[i]).ToString(CultureInfo.InvariantCulture);
                    }
                    else if (dataView.Table.Columns[i].DataType == typeof(double))
                    {
                        values[i] = ((double)row[i]).ToString(CultureInfo.InvariantCulture);
                    }
                    else if (dataView.Table.Columns[i].DataType == typeof(decimal))
                    {
                        values[i] = ((decimal)row[i]).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Integers and other types use their default text form, without quotes.
                        values[i] = row[i].ToString();
                    }
                }
                writer.WriteLine(format, string.Join(", ", values));
            }
        }

        #endregion
    }
}
