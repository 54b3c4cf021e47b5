/*
 * Dialog that scans photos through an Imaging.Twain object into a working folder and lists them
 * next to photos handed in by the caller. The caller's photos are loaded into the XAML resource
 * collection when the list view loads. Each successful transfer merges the new files in as
 * Temporary photos, then nudges the window with a resize and a synthetic click so the list
 * repaints. The Twain object is created on Loaded and disposed on Closing; while a transfer runs,
 * the window is disabled and cannot be closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;     // Marshal

using System.Windows;
using System.Windows.Interop;       // WindowInteropHelper
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Controls;
using System.Threading;


namespace PRIVARA.OrderController
{
    /// <summary>
    /// TwainView.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class TwainView : OwnerWindowPlacement, IDisposable
    {
        #region ---------- Private Fields ----------

        /// <summary>
        /// This is the collection behind DstPhotosListView, taken from the XAML resource DstPhotos;
        /// an explicit Dispose clears it and drops it.
        /// </summary>
        private RegistPhotoCollection _dstPhotos;

        /// <summary>
        /// These are the caller's photos; they are copied into _dstPhotos only when the list view
        /// finishes loading.
        /// </summary>
        private IList<Photo> _registerPhoto;

        private string _workdir;

        /// <summary>
        /// Created in Window_Loaded, so every handler that uses it assumes the window has loaded;
        /// it is disposed in OnClosing.
        /// </summary>
        private PRIVARA.OrderController.Imaging.Twain _twain;

        private bool disposed = false;

        #endregion

        #region ---------- Constructor ----------

        public TwainView(IList<Photo> in_selectedPhotos, string in_workdir)
        {
            Initialize();
            _registerPhoto = in_selectedPhotos;
            _workdir = in_workdir;

            SizeChanged += (s, e) =>
            {
                System.Diagnostics.Trace.WriteLine("TwainView SizeChanged");
            };
        }

        #endregion

        #region ---------- Destructor ----------

        /// <summary>
        /// The finalizer passes false, so it never touches _dstPhotos, which may already have been
        /// finalized.
        /// </summary>
        ~TwainView()
        {
            Dispose(false); 
        }

        #endregion


        #region ---------- Public method ----------

        #region ---------- IDisposable Support ----------
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls no-ops; only an explicit Dispose clears the image
        /// data.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    _dstPhotos.ClearImageData();
                    _dstPhotos.Clear();
                    _dstPhotos = null;
                }

                disposed = true;
            }
        }
        #endregion

        private delegate void XferDelegate();

        #endregion

        /// <summary>
        /// 取り込まれた写真の一覧を返します。
        /// </summary>
        public IList<Photo> SelectedPhotos
        {
            // Reads the list view's current items, so the result follows their order and content
            // at call time, not _registerPhoto.
            get 
            {
                return (
                    from Photo f in DstPhotosListView.Items
                    select f
                    ).ToList();
            }
        }

        #region ---------- Private Method ----------

        private void Initialize()
        {
            InitializeComponent();  // Controlsの初期化

            _dstPhotos = (RegistPhotoCollection)(this.Resources["DstPhotos"] as System.Windows.Data.ObjectDataProvider).Data;
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Built on Loaded from this window and the working folder; textIdentity then shows
            // what GetIdentity returns.
            _twain = new Imaging.Twain(this, _workdir);

            textIdentity.Text = _twain.GetIdentity();
        }
        
        private void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            // The previous override cursor is saved so the finally block restores it even if the
            // transfer throws.
            var cursor = Mouse.OverrideCursor;

            try
            {
                // Disabling the window also blocks closing, because OnClosing cancels while
                // IsEnabled is false.
                this.IsEnabled = false;
                Mouse.OverrideCursor = Cursors.Wait;

                if (!Directory.Exists(_workdir))
                {
                    Directory.CreateDirectory(_workdir);
                }

                // Union keeps the existing entries first and drops any new Photo equal to one
                // already present under Photo's equality. For example, two listed plus three
                // scanned give five unless some compare equal.
                if(_twain.Xfer())
                {
                    // 登録済み写真と、取り込まれた写真をマージします。
                    _dstPhotos.RegisteredPhotos = _dstPhotos.ToArray().Union(
                        from p in _twain.Xfered
                        select new Photo(p) { Source = PhotoSource.Temporary }
                    ).ToList();

                    RefreshWindow();
                }
                else
                {
                    MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_TwainError, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            finally
            {
                this.IsEnabled = true;
                Mouse.OverrideCursor = cursor;
            }
        }

        private void btnDeviceSelect_Click(object sender, RoutedEventArgs e)
        {
            _twain.DeviceSelect();

            textIdentity.Text = _twain.GetIdentity();
        }

        private void OnClosing(object in_sender, CancelEventArgs in_e)
        {
            // 取り込み中は閉じることができない
            if (!IsEnabled)
            {
                in_e.Cancel = true;

                return;
            }

            // This is reached only when no transfer is running; _twain is released here, not in
            // Dispose.
            _twain.Dispose();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ListViewItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            ListViewItem lvi = (ListViewItem)sender;

            PhotoView pv = new PhotoView() 
            { 
                SelectedPhoto = (Photo)lvi.DataContext 
                ,Owner = this
            };
            
            pv.ShowDialog();
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, "JalviFen.chm", System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_19.htm");
        }

        /// <summary>
        /// A null or empty caller list still assigns a fresh empty list, so RegisteredPhotos is
        /// always set once the view has loaded.
        /// </summary>
        private void DstPhotosListView_Loaded(object sender, RoutedEventArgs e)
        {
            if (null != _registerPhoto && 0 < _registerPhoto.Count)
            {
                _dstPhotos.RegisteredPhotos = _registerPhoto;
            }
            else
            {
                _dstPhotos.RegisteredPhotos = new List<Photo>();
            }
        }
        #endregion

        /// <summary>
        /// マウスカーソルを一瞬動かすことでコントロールの表示を更新する。
        /// </summary>
        private void RefreshWindow()
        {
            IntPtr hWnd = new WindowInteropHelper(this).Handle; // マウスカーソルを動かすWindowハンドル
            MouseAPI.RECT target;                 // ウィンドウの範囲
            MouseAPI.GetWindowRect(hWnd, out target);

            // ウィンドウの幅と高さ
            int WindowsWidth = target.right - target.left;
            // Example: a window at left 100, top 50, right 900, bottom 650 is 800 by 600, and it
            // is moved to (99, 49) with a size of 801 by 601.
            int WindowsHeight = target.bottom - target.top;

            // ウィンドウのサイズを1ピクセル変更する。
            MouseAPI.SetWindowPos(
                hWnd
                , 0
                , target.left - 1
                , target.top - 1
                , WindowsWidth + 1
                , WindowsHeight + 1
                , MouseAPI.SWP_NOZORDER | MouseAPI.SWP_SHOWWINDOW);

            // 現在のカーソル位置を記録する
            MouseAPI.POINT currentPos;
            // The pointer position is saved before the synthetic moves so SetCursorPos can put it
            // back afterwards.
            MouseAPI.GetCursorPos(out currentPos);

            // ターゲットの位置
            Point currentTarget = new Point(target.left + 2, target.top + 2);

            // Four events are sent: move, press, move one pixel, release. They go in one SendInput
            // call that takes element 0 and the size of a single INPUT. The target comes from the
            // rectangle read before the resize.
            MouseAPI.INPUT[] inp = new MouseAPI.INPUT[4];

            // カーソルをウィンドウの左上へ移動する
            inp[0].type = MouseAPI.INPUT_MOUSE;
            inp[0].mi.dwFlags = MouseAPI.MOUSEEVENTF_ABSOLUTE | MouseAPI.MOUSEEVENTF_MOVE;
            // Absolute moves are scaled to 0–65535 by the primary screen's size. With target x 102
            // on a 1920-pixel-wide screen, 102 × 65535 / 1920 gives 3481.
            inp[0].mi.dx = (int)(currentTarget.X * 65535 / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width);
            inp[0].mi.dy = (int)(currentTarget.Y * 65535 / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
            inp[0].mi.mouseData = 0;
            inp[0].mi.dwExtraInfo = 0;
            inp[0].mi.time = 0;

            // ウィンドウの左上で左ボタンを押す
            inp[1].type = MouseAPI.INPUT_MOUSE;
            inp[1].mi.dwFlags = MouseAPI.MOUSEEVENTF_LEFTDOWN;
            inp[1].mi.dx = 0;
            inp[1].mi.dy = 0;
            inp[1].mi.mouseData = 0;
            inp[1].mi.dwExtraInfo = 0;
            inp[1].mi.time = 0;

            // カーソルをウィンドウの左上から右下へ移動する
            inp[2].type = MouseAPI.INPUT_MOUSE;
            inp[2].mi.dwFlags = MouseAPI.MOUSEEVENTF_ABSOLUTE | MouseAPI.MOUSEEVENTF_MOVE;
            // The second point is one pixel right of and below the first, so the press and the
            // release happen one pixel apart.
            inp[2].mi.dx = (int)((currentTarget.X + (double)1) * 65535 / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width);
            inp[2].mi.dy = (int)((currentTarget.Y + (double)1) * 65535 / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
            inp[2].mi.mouseData = 0;
            inp[2].mi.dwExtraInfo = 0;
            inp[2].mi.time = 0;

            // 左ボタンを離す
            inp[3].type = MouseAPI.INPUT_MOUSE;
            inp[3].mi.dwFlags = MouseAPI.MOUSEEVENTF_LEFTUP;
            inp[3].mi.dx = 0;
            inp[3].mi.dy = 0;
            inp[3].mi.mouseData = 0;
            inp[3].mi.dwExtraInfo = 0;
            inp[3].mi.time = 0;

            // イベントを発生させる
            MouseAPI.SendInput(4, ref inp[0], Marshal.SizeOf(inp[0]));

            // カーソルを戻す
            MouseAPI.SetCursorPos(currentPos.X, currentPos.Y);
        }
    }
}
