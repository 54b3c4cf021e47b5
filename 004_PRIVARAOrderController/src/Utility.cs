/*
 * Static helpers for the order controller windows. They delete the index files recorded for an
 * order, pick sort keys for photo lists from the configured sort method, show the shell folder
 * browser, and run a cleanup step on the order database. Database work goes through one
 * OrderDBAccessor, created on first use with the SQL definition file in App.Current.SQLFolder, and
 * queries are named by enum members. The folder browser gives SHBrowseForFolder a callback that
 * preselects a folder and enables OK only for file-system paths that are not a local drive root.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.ComponentModel;

using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;
using System.Data;

namespace PRIVARA.OrderController
{
    internal class Utility
    {

        #region ---------- 定数定義 ----------
        /// <summary>
        /// 本クラスで使用するSQLファイル名を指定します。
        /// </summary>
        private const string _sqlFile = "OrderController.Utility.xml";
        #endregion

        #region ---------- フォルダ参照処理 ----------

        /// <summary>
        /// SHBrowseForFolder returns an item ID list pointer for the chosen folder, or zero on
        /// cancel. SHGetPathFromIDList turns such a pointer into a path and returns 0 when it has
        /// none.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SHBrowseForFolder(ref BROWSEINFO lpbi);

        [DllImport("shell32.dll")]
        private static extern Int32 SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);
        
        /// <summary>
        /// ダイアログのタイプ
        /// </summary>
        public const UInt32 BIF_RETURNONLYFSDIRS = 0x0001;
        public const UInt32 BIF_DONTGOBELOWDOMAIN = 0x0002;
        public const UInt32 BIF_RETURNFSANCESTORS = 0x0008;
        public const UInt32 BIF_EDITBOX = 0x0010;
        public const UInt32 BIF_VALIDATE = 0x0020;
        public const UInt32 BIF_NEWDIALOGSTYLE = 0x0040;
        public const UInt32 BIF_BROWSEFORCOMPUTER = 0x1000;
        public const UInt32 BIF_NONEWFOLDERBUTTON = 0x0200;
        public const UInt32 BIF_USENEWUI = BIF_EDITBOX | BIF_NEWDIALOGSTYLE;
        public const UInt32 BIF_SHAREABLE = 0x00008000;

        /// <summary>
        /// フィルタのメッセージ定義
        /// </summary>
        public const UInt32 BFFM_INITIALIZED = 1;
        public const UInt32 BFFM_SELCHANGED = 2;
        public const UInt32 BFFM_VALIDATEFAILED = 3;

        /// <summary>
        /// With WM_USER at 0x0400, BFFM_SETSELECTION is 1127 and BFFM_ENABLEOK is 1125; the
        /// callback sends both to the dialog.
        /// </summary>
        public const UInt32 BFFM_SETSELECTION = WM_USER + 103;
        public const UInt32 BFFM_ENABLEOK = WM_USER + 101;

        /// <summary>
        /// フォルダ参照ダイアログの情報を保持する。
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 8)]
        private struct BROWSEINFO
        {
            public IntPtr hwndOwner;
            public Int32 pidlRoot;
            public System.String pszDisplayName;
            [MarshalAs(UnmanagedType.LPTStr)]
            public System.String lpszTitle;
            public UInt32 ulFlags;
            /// <summary>
            /// The delegate is marshalled as a native function pointer that the shell calls back
            /// while SHBrowseForFolder runs.
            /// </summary>
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public BrowseCallbackProc lpfn;
            public Int32 lParam;
            public Int32 iImage;
        }

        /// <summary>
        /// Win32ファンクションポインタ
        /// </summary>
        private delegate int BrowseCallbackProc(IntPtr hwnd, UInt32 msg, IntPtr lp, IntPtr wp);


        /// <summary>
        /// 値設定に使用するユーザー定義メッセージの定義
        /// </summary>
        private const UInt32 WM_USER = 0x0400;
        #endregion

        #region ---------- DLLImport 宣言 ----------

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hwnd, uint msg, int wparam, string lparam);
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hwnd, uint msg, int wparam, int lparam);

        #endregion

        /// <summary>
        /// オーダー連携で使用されるデータベースへのアクセス子。
        /// </summary>
        private static OrderDBAccessor _db;
        /// <summary>
        /// The accessor is created lazily on first access, so App.Current.SQLFolder must be set
        /// before any method here touches the database; later calls reuse the same accessor.
        /// </summary>
        private static OrderDBAccessor db
        {
            get
            {
                if (null == _db)
                {
                    _db = new OrderDBAccessor()
                    {
                        SQLDefFile = Path.Combine(App.Current.SQLFolder, _sqlFile)
                    };
                }

                return _db;
            }
        }

        public static void DeleteIndexFile(Int64 in_orderID)
        {
            // 検索対象となる一覧表ファイルを取得する。
            DataView dv = db.Execute(Utility.UtilitySQL.FindIndexPathList.ToString(), in_orderID)  as DataView;

            // A result that is not a DataView arrives as null, and it or an empty view returns
            // without deleting anything.
            if (null == dv || 0 == dv.Count) return;

            // 検索結果の存在するファイルを削除する。
            String indexFile;
            foreach (DataRowView drv in dv) 
            {
                // Each row's PATH is deleted only if the file still exists, so files already gone
                // are skipped.
                indexFile = (String)drv["PATH"];

                if (File.Exists(indexFile)) File.Delete(indexFile);
            }
        }

        /// <summary>
        /// 写真の並び順指定に基づいた検索オプションを指定する。
        /// </summary>
        /// <param name="io_collectionView"></param>
        public static void SetImageSortMethod(ICollectionView io_collectionView)
        {
            // Appends to the view's existing SortDescriptions without clearing them first.
            // Directory is always the first key, so photos stay grouped by folder and the chosen
            // order applies within each folder.
            switch (App.Current.AppConfig.ImageSortMethod)
            {
                case ImageSortMethodType.FileNameAsc:
                    io_collectionView.SortDescriptions.Add(new SortDescription("Directory", ListSortDirection.Ascending));
                    io_collectionView.SortDescriptions.Add(new SortDescription("Path", ListSortDirection.Ascending));    //　最終的にファイル名でも昇順でソート

                    break;
                case ImageSortMethodType.FileNameDesc:
                    io_collectionView.SortDescriptions.Add(new SortDescription("Directory", ListSortDirection.Ascending));
                    io_collectionView.SortDescriptions.Add(new SortDescription("Path", ListSortDirection.Descending));    //　最終的にファイル名でも降順でソート

                    break;
                case ImageSortMethodType.PhotoDateAsc:
                // PhotoDateAsc and any other unlisted value share this branch: date taken
                // ascending, with ties broken by path ascending.
                default:
                    io_collectionView.SortDescriptions.Add(new SortDescription("Directory", ListSortDirection.Ascending));
                    io_collectionView.SortDescriptions.Add(new SortDescription("DateImageTaken", ListSortDirection.Ascending));
                    io_collectionView.SortDescriptions.Add(new SortDescription("Path", ListSortDirection.Ascending));      //　最終的にファイル名でも昇順でソート

                    break;
                case ImageSortMethodType.PhotoDateDesc:
                    io_collectionView.SortDescriptions.Add(new SortDescription("Directory", ListSortDirection.Ascending));
                    io_collectionView.SortDescriptions.Add(new SortDescription("DateImageTaken", ListSortDirection.Descending));
                    io_collectionView.SortDescriptions.Add(new SortDescription("Path", ListSortDirection.Descending));     //　最終的にファイル名でも降順でソート

                    break;
            }
        }

        /// <summary>
        /// フォルダ選択ダイアログ(WinXP以降の新スタイル)
        /// </summary>
        /// <param name="in_title">タイトル</param>
        /// <returns></returns>
        public static string BrowseForFolder(Window in_owner, String in_title = "", string in_selected = null, UInt32 in_flag = Utility.BIF_RETURNONLYFSDIRS | Utility.BIF_DONTGOBELOWDOMAIN | Utility.BIF_VALIDATE | Utility.BIF_NEWDIALOGSTYLE | Utility.BIF_NONEWFOLDERBUTTON)
        {
            // dialogの設定項目
            var bi = new BROWSEINFO
            {
                hwndOwner = new WindowInteropHelper(in_owner).Handle,
                lpszTitle = in_title.ToString(),
                ulFlags = in_flag,
                lpfn = (IntPtr in_hwnd, UInt32 in_msg, IntPtr in_lparam, IntPtr in_wparam) =>
                {
                    // 戻り値の初期値
                    int ret = 0;

                    switch (in_msg)
                    {
                        case BFFM_INITIALIZED:
                            // wParam 1 tells the dialog that the last argument is a path string;
                            // in_selected is sent as given.
                            SendMessage(in_hwnd, BFFM_SETSELECTION, 1, in_selected);

                            break;

                        case BFFM_VALIDATEFAILED:
                            MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_InvalidValue);

                            // 0以外を返却するとダイアログを閉じずに継続します
                            ret = 1;

                            break;

                        case BFFM_SELCHANGED:
                            StringBuilder path = new StringBuilder(512);
                            // The third callback argument carries the selected item's ID list
                            // here. A selection with no file-system path disables OK.
                            if (0 == SHGetPathFromIDList(in_lparam, path))
                            {
                                SendMessage(in_hwnd, BFFM_ENABLEOK, 0, 0);
                            }
                            else
                            {
                                string paths = path.ToString();
                                // Example: "C:\" equals its own root and is not UNC, so OK is
                                // disabled. "\\server\share" equals its root but is UNC, so OK is
                                // enabled, and "D:\Photos" is not a root, so OK is enabled.
                                if (paths == Path.GetPathRoot(paths))
                                {
                                    // 本体ドライブ等のルートの場合
                                    Uri uri = new Uri(paths);
                                    if (uri.IsUnc)
                                    {
                                        // UNCパスのルートの場合
                                        SendMessage(in_hwnd, BFFM_ENABLEOK, 0, 1);
                                    }
                                    else
                                    {
                                        SendMessage(in_hwnd, BFFM_ENABLEOK, 0, 0);
                                    }
                                }
                                else
                                {
                                    // ルート以外はUNCパスに関わらず有効
                                    SendMessage(in_hwnd, BFFM_ENABLEOK, 0, 1);
                                }
                            }
                            break;
                    };

                    return ret;
                }
            };

            // Shellフォルダ参照ダイアログを開く
            var pidl = SHBrowseForFolder(ref bi);

            // Zero means the user cancelled. null is returned then, and also when the chosen item
            // has no file-system path.
            if (!pidl.Equals(IntPtr.Zero))
            {
                // フォルダの絶対パスを作成する
                var path = new StringBuilder(512);

                if (SHGetPathFromIDList(pidl, path) != 0)
                {
                    return path.ToString();
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the CleanupOrder transaction and then the Changes query. The query's result is
        /// turned into text and parsed as an Int32, so a non-numeric result makes Int32.Parse
        /// throw. Returns true when that number is above zero.
        /// </summary>
        public static bool PrintingOrderToError()
        {
            db.ExecuteTransaction(Utility.UtilityTrans.CleanupOrder.ToString(), null);
            return (Int32.Parse(db.Execute(Utility.UtilitySQL.Changes.ToString(), null).ToString()) > 0);
        }

        /// <summary>
        /// 本クラスで使用するSQLの識別子。
        /// </summary>
        private enum UtilitySQL
        {
            /// <summary>
            /// Member names, not their numbers, are passed as keys through ToString, so renaming a
            /// member changes which SQL definition is looked up.
            /// </summary>
            FindIndexPathList = 0,
            CleanupPrintingImage = 1,
            CleanupPrintingOrder = 2,
            Changes = 3,
        }

        /// <summary>
        /// 本クラスで使用するトランザクションの識別子。
        /// </summary>
        private enum UtilityTrans
        {
            /// <summary>
            /// As with UtilitySQL, the name CleanupOrder is the key given to ExecuteTransaction.
            /// </summary>
            CleanupOrder = 0,
        }
    }
}
