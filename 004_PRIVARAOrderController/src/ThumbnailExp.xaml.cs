/*
 * A photo-picking dialog built on WPF. The user browses a folder, optionally including its
 * subfolders, and sees its thumbnails in a source list. The user then copies selected photos into
 * a registered list or removes them from it, and the caller reads that list through SelectedPhotos
 * after OK. The constructor only stores its inputs; Window_Loaded applies them, so the folder, the
 * pre-registered photos and Config all take effect on load. Favourite folders, up to 10, live in
 * Config; the button rules are recomputed after each change, and Config is saved when the window
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using PRIVARA.OrderController;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController
{
	/// <summary>
	/// サムネイルエクスプローラー
	/// </summary>
	public sealed partial class ThumbnailExp : OwnerWindowPlacement, INotifyPropertyChanged
	{
		/// <summary>
		/// Paths are stored lower-cased, and ShowAllDirBottonController compares them by substring
		/// against a lower-cased folder path, so subfolders such as a temp folder under Windows
		/// also match.
		/// </summary>
		static string[] specialdirs = new string[] {
			Environment.GetFolderPath(Environment.SpecialFolder.Windows).ToLower(),
			Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).ToLower(),
			Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86).ToLower(),
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).ToLower(),
			Environment.GetFolderPath(Environment.SpecialFolder.System).ToLower()
		};
		/// <summary>
		/// Once Config.VirtualFolderList holds this many entries, the add-favourite button stays
		/// disabled.
		/// </summary>
		private const int MaxVirtualFolderSize = 10;

		// リストビュー
		/// <summary>
		///  登録元写真リスト
		/// </summary>
		private PhotoCollection _srcPhotos;

		/// <summary>
		///  登録写真リスト
		/// </summary>
		private RegistPhotoCollection _dstPhotos;

		/// <summary>
		///  登録済み写真リスト
		/// </summary>
		private IList<Photo> _registerPhoto;

		/// <summary>
		/// エクスプローラのROOT　※入力専用 
		/// </summary>
		private string _root;

		/// <summary>
		/// エクスプローラの初期パス　※入力専用 
		/// </summary>
		private string _initPath;

		/// <summary>
		/// 	フォルダブラウザ
		/// </summary>
		private bool _folderBrowser;

		#region プロパティ

		/// <summary>
		///     フォルダサブツリーも使用するか。
		/// </summary>
		public bool AllDirectories { get; set; }

		/// <summary>
		///     選択された写真の一覧を返す。
		/// </summary>
		public IList<Photo> SelectedPhotos
		{
			// Reads the list view's items rather than _dstPhotos, so the result follows the view's
			// current sort order.
			get { return (from f in DstPhotosListView.Items.Cast<Photo>() select f).ToList(); }
		}

		/// <summary> 設定 </summary>
		public PRIVARA.OrderController.DB.Config.ConfigTableAdapter Config { get; set; }

		#endregion


		#region コンストラクタ

		/// <summary>
		///     ThumbnailExp コンストラクタ
		/// </summary>
		public ThumbnailExp(IList<Photo> in_selectedPhotos, string in_root = "", string in_initPath = "", bool in_folderBrowser = true)
		{
			// Must come first, because InitializeComponent creates the named controls used just
			// below.
			Initialize();

			_registerPhoto = in_selectedPhotos;
			_root = in_root;
			_initPath = in_initPath;
			_folderBrowser = in_folderBrowser;

			AllDirectories = false;
			tbkFolderPath.Visibility = in_folderBrowser ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			lblFilePath.Visibility = in_folderBrowser ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

			// WPF bindings format with en-US unless Language is set; this makes dates and numbers
			// follow the thread culture.
			this.Language = XmlLanguage.GetLanguage(Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		private void Initialize()
		{
			InitializeComponent();

			// The XAML list views bind to these same provider objects, so changing these
			// collections updates the lists.
			_srcPhotos = (PhotoCollection)((ObjectDataProvider)this.Resources["SrcPhotos"]).Data;
			_dstPhotos = (RegistPhotoCollection)((ObjectDataProvider)this.Resources["DstPhotos"]).Data;

			Utility.SetImageSortMethod(System.Windows.Data.CollectionViewSource.GetDefaultView(SrcPhotosListView.ItemsSource));
			Utility.SetImageSortMethod(System.Windows.Data.CollectionViewSource.GetDefaultView(DstPhotosListView.ItemsSource));
			// 全選択ボタン制御
			string allSelectButtonControll = System.Configuration.ConfigurationManager.AppSettings["ALLSELECT"];
			// Only the exact string "false" disables the button; a missing or other value keeps it
			// enabled. The mask alpha of 68/255 dims it.
			if (!string.IsNullOrEmpty(allSelectButtonControll) && allSelectButtonControll.Equals("false"))
			{
				btnAllSelect.IsEnabled = false;
				btnAllSelect.OpacityMask = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)68, (byte)0, (byte)0, (byte)0));
			}
		}
		#endregion


		#region イベントハンドラ

		#region リストビューイベント

		/// <summary>
		///     登録元写真リストのダブルクリック時
		///     ビュー表示を行う。
		/// </summary>
		private void OnSrcPhotoClick(object sender, RoutedEventArgs e)
		{
			if (SrcPhotosListView.SelectedItem == null)
			{
				return;
			}
			
			var pvWindow = new PhotoView();
			pvWindow.AllPhotos = (from f in SrcPhotosListView.Items.Cast<Photo>() select f).ToList();
			pvWindow.SelectedPhoto = (Photo)SrcPhotosListView.SelectedItem;
			pvWindow.Owner = this;
			pvWindow.ShowDialog();
			// pvWindow.SelectedIndex indexes AllPhotos, which was built from Items in view order,
			// so it maps back to the same row. The restore is queued on the dispatcher rather than
			// done inline.
			SrcPhotosListView.Dispatcher.BeginInvoke(
				new Action(
					() =>
					{
						SrcPhotosListView.SelectedIndex = pvWindow.SelectedIndex;
						SrcPhotosListView.ScrollIntoView(SrcPhotosListView.SelectedItem);
					}));
		}

		/// <summary>
		///     登録写真リストのダブルクリック時
		///     ビュー表示を行う。
		/// </summary>
		private void OnDstPhotoClick(object sender, RoutedEventArgs e)
		{
			if (DstPhotosListView.SelectedItem == null)
			{
				return;
			}
			
			var pvWindow = new PhotoView();
			pvWindow.AllPhotos = (from f in DstPhotosListView.Items.Cast<Photo>() select f).ToList();
			pvWindow.SelectedPhoto = (Photo)DstPhotosListView.SelectedItem;
			pvWindow.Owner = this;
			pvWindow.ShowDialog();
			// Same index mapping as the source list, applied to the registered list.
			DstPhotosListView.Dispatcher.BeginInvoke(
				new Action(
					() =>
					{
						DstPhotosListView.SelectedIndex = pvWindow.SelectedIndex;
						DstPhotosListView.ScrollIntoView(DstPhotosListView.SelectedItem);
					}));
		}

		#endregion

		#region フォルダブラウザ

		/// <summary>
		///     フォルダブラウザのパス変更イベント
		/// </summary>
		private void folderBrowser_SelectedPathChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
		{
			var path = e.NewValue;

			if (_folderBrowser)
			{
				// フォルダサブツリーは含めない
				AllDirectories = false;
				
				// The checkbox is reset only for a real, non-empty path change. If it was checked,
				// unchecking runs chkShowAllDir_Unchecked, which also assigns Path before the
				// assignment below.
				if (!string.IsNullOrEmpty(path) && path != _srcPhotos.Path)
				{
					chkShowAllDir.IsChecked = false;
					ShowAllDirBottonController(path);
				}
			}
			else
			{
				// Without the folder browser, the chosen folder is always read with its
				// subfolders.
				AllDirectories = true;
			}

			_srcPhotos.Path = path;
			_srcPhotos.AllDirectories = AllDirectories;
            // Remembers the last folder in user settings and saves it at once.
            Properties.Settings.Default.RegistImagePath = path;
            Properties.Settings.Default.Save();
			VirtualFolderBottonController();		}

		#endregion

		#region ウインドウ

		/// <summary>
		///     ウィンドウロード時イベントハンドラ。
		///     リストビューに画像読込要求を発生させる。
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Config must be set before SelectedPath is assigned below, because the path-change
			// handler calls VirtualFolderBottonController, which reads Config.
			Config = App.Current.AppConfig;
            
			// The window handle exists only once the window is loaded, so the folder browser's
			// message hook is attached here.
			var source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
			source.AddHook(folderBrowser.WndProc);

			_srcPhotos.AllDirectories = AllDirectories;
			if (_folderBrowser)
			{
				folderBrowser.Root = _root;
				folderBrowser.SelectedPath = _initPath;
			}
			else
			{
				DisableFolderBrowser();

				if( !string.IsNullOrEmpty(_initPath))
				{
					// An empty initial path leaves the source collection's Path untouched.
					_srcPhotos.Path = _initPath;
				}
			}

			// Only a non-empty list of pre-registered photos is handed over.
			if (_registerPhoto != null && 0 < _registerPhoto.Count)
			{
				_dstPhotos.RegisteredPhotos = _registerPhoto;
			}

			// Set last, so bindings such as the favourites list see Config already assigned.
			DataContext = this;
		}

		/// <summary>
		///     フォルダブラウザを無効にする
		/// </summary>
		private void DisableFolderBrowser()
		{
			bdrFolderTree.Visibility = Visibility.Hidden;

			// Clearing the grid first detaches bdrThumbnailView, since a WPF element can have only
			// one parent; it is then re-added at row 0, spanning all three columns.
			grdFolderThumbnail.Children.Clear();
			Grid.SetRow(bdrThumbnailView, 0);
			Grid.SetColumn(bdrThumbnailView, 0);
			Grid.SetColumnSpan(bdrThumbnailView, 3);
			grdFolderThumbnail.Children.Add(bdrThumbnailView);
		}

		#endregion

		#region ボタンイベント

		/// <summary>
		///     全件選択ボタンのクリックイベント
		///     登録元写真リストの全写真を選択する
		/// </summary>
		private void btnAllSelect_Click(object sender, RoutedEventArgs e)
		{
			SrcPhotosListView.SelectAll();
			SrcPhotosListView.Focus();
		}

		/// <summary>
		///     登録ボタンのクリックイベント
		///     登録元写真リストの選択中の写真を登録写真リストに登録する
		/// </summary>
		private void btnRegist_Click(object sender, RoutedEventArgs e)
		{
			// Passes the current selection in selection order; what RegisteredPhotos does with it
			// is up to RegistPhotoCollection.
			_dstPhotos.RegisteredPhotos = (from f in SrcPhotosListView.SelectedItems.Cast<Photo>() select f).ToList();
		}

		/// <summary>
		///     登録解除ボタンのクリックイベント
		///     登録写真リストの選択中の写真を登録写真リストから除外する
		/// </summary>
		private void btnUnRegist_Click(object sender, RoutedEventArgs e)
		{
			Mouse.OverrideCursor = Cursors.Wait;
			// Copied to a list first, because removing items changes SelectedItems while it would
			// be enumerated.
			IList<Photo> selectedPhotos = (from f in DstPhotosListView.SelectedItems.Cast<Photo>() select f).ToList();
			foreach (Photo photo in selectedPhotos)
			{
				_dstPhotos.RemoveAt(_dstPhotos.IndexOf(photo));
			}
			Mouse.OverrideCursor = null;
		}

		/// <summary>
		/// OKボタンクリック
		/// </summary>
		private void btnOk_Click(object sender, RoutedEventArgs e)
		{
			// Closes a modal ShowDialog call with a true result, after which the caller reads
			// SelectedPhotos.
			DialogResult = true;
		}
		#endregion

		#endregion

		#region リストビューイベント

		/// <summary>
		/// 登録元写真リストに対し、フォーカスが当たったときに
		/// Exif情報を表示する
		/// </summary>
		private void SrcPhotosListView_GotFocus(object sender, RoutedEventArgs e)
		{
			// The Exif panel shows data for whichever list last got focus; the check skips
			// resetting an unchanged DataContext.
			if (gridExifInfo.DataContext != _srcPhotos)
			{
				gridExifInfo.DataContext = _srcPhotos;
			}
		}

		/// <summary>
		/// 登録写真リストに対し、フォーカスが当たったときに
		/// Exif情報を表示する
		/// </summary>
		private void DstPhotosListView_GotFocus(object sender, RoutedEventArgs e)
		{
			if (gridExifInfo.DataContext != DstPhotosListView.Items)
			{
				gridExifInfo.DataContext = DstPhotosListView.Items;
			}
		}

		/// <summary>
		/// 登録元写真リストに対し、PreviewKeyDownイベントが発生したときに
		/// EXIF情報表示処理中の場合は、Ctrl + A キーの操作を無効にする
		/// </summary>
		private void SrcPhotosListView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// A bitwise test, so Ctrl+A with Shift or Alt held is also blocked while the worker
			// runs.
			if((((int)Keyboard.Modifiers & (int)ModifierKeys.Control) > 0) && e.Key == Key.A)
			{
				if(_srcPhotos.IsRunWorker)
				{
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// 登録写真リストに対し、PreviewKeyDownイベントが発生したときに
		/// EXIF情報表示処理中の場合は、Ctrl + A キーの操作を無効にする
		/// </summary>
		private void DstPhotosListView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if ((((int)Keyboard.Modifiers & (int)ModifierKeys.Control) > 0) && e.Key == Key.A)
			{
				if (_dstPhotos.IsRunWorker)
				{
					e.Handled = true;
				}
			}
		}
		#endregion



		#region ボタンイベント

		/// <summary>
		/// ウインドウが閉じられたときの動作
		///
		/// 保持中のサムネイルイメージを破棄し、
		/// メモリ解放を促す。
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			// Thumbnail data is dropped for both lists, and favourite-folder changes are written
			// out only here.
			_srcPhotos.ClearImageData();
			_dstPhotos.ClearImageData();
			Config.Save();
		}

		#endregion


		/// <summary>
		///   ヘルプボタンのClickイベント処理 
		/// </summary>
		private void HelpButton_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(null, App.Current.HelpFile, System.Windows.Forms.HelpNavigator.Topic, @"/html/doc_4_7.htm");
		}

		/// <summary>
		/// F5リフレッシュ
		/// </summary>
		private void OwnerWindowPlacement_KeyDown(object sender, KeyEventArgs e)
		{
			// Refresh is skipped without the folder browser or while the source list is still
			// running its worker.
			if (e.Key == Key.F5 && _folderBrowser && !_srcPhotos.IsRunWorker)
			{
				folderBrowser.Refresh(true);
			}
		}

		private void btnAddFolder_Click(object sender, RoutedEventArgs e)
		{
			// Adds the folder browser's path. Raising PropertyChanged for Config makes bindings to
			// Config, such as the favourites list, read it again.
			Config.AddVirtualFolder(folderBrowser.SelectedPath);
			OnPropertyChanged(this.GetPropSym(o => o.Config));
			VirtualFolderBottonController();
		}

		private void btnDelFolder_Click(object sender, RoutedEventArgs e)
		{
			// Delete is enabled only while a favourite is selected, so SelectedItem is expected to
			// be non-null here.
			var item = (PRIVARA.OrderController.DB.Config.ConfigTableAdapter.VirtualFolder)listFavorite.SelectedItem;
			Config.DeleteVirtualFolder(item.Path);
			OnPropertyChanged(this.GetPropSym(o => o.Config));
			VirtualFolderBottonController();
		}

		private void listFavorite_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// An index of -1 occurs when folderBrowser_GotFocus clears the selection; nothing is
			// navigated then.
			if (listFavorite.SelectedIndex < 0)
			{
				return;
			}

			var item = (PRIVARA.OrderController.DB.Config.ConfigTableAdapter.VirtualFolder)listFavorite.SelectedItem;
			// Root is reset to the dialog's root before jumping to the favourite's path.
			folderBrowser.Root = _root;
			folderBrowser.SelectedPath = item.Path;
			folderBrowser.Refresh(false);
		}

		private void listFavorite_GotFocus(object sender, RoutedEventArgs e)
		{
		}

		private void folderBrowser_GotFocus(object sender, RoutedEventArgs e)
		{
			// Leaving the favourites clears their selection, which re-enables Add and disables
			// Delete.
			listFavorite.SelectedIndex = -1;
			VirtualFolderBottonController();
		}

		/// <summary>
		/// Example: path C:\photos, no favourite selected, 3 favourites gives Add on and Delete
		/// off. With 10 favourites Add is off too, and with a favourite selected Delete is on and
		/// Add is off.
		/// </summary>
		private void VirtualFolderBottonController()
		{
			btnAddFolder.IsEnabled = true;
			btnDelFolder.IsEnabled = true;

			if (string.IsNullOrEmpty(_srcPhotos.Path))
			{
				btnAddFolder.IsEnabled = false;
			}

			if (listFavorite.SelectedIndex != -1)
			{
				btnAddFolder.IsEnabled = false;
			}
			else
			{
				btnDelFolder.IsEnabled = false;
			}

			if (Config.VirtualFolderList.Count() >= MaxVirtualFolderSize)
			{
				btnAddFolder.IsEnabled = false;
			}
		}

		#region INotifyPropertyChanged メンバ

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the event only when a handler is attached.
		/// </summary>
		private void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		#endregion

        private void chkShowAllDir_Checked(object sender, RoutedEventArgs e)
        {
			// Path is assigned after the flag, so the collection already has the new subtree
			// setting when it receives the folder.
			_srcPhotos.AllDirectories = true;
			_srcPhotos.Path = folderBrowser.SelectedPath;
        }

        private void chkShowAllDir_Unchecked(object sender, RoutedEventArgs e)
        {
			_srcPhotos.AllDirectories = false;
			_srcPhotos.Path = folderBrowser.SelectedPath;
        }

        /// <summary>
        /// Example: "C:\" equals its drive root and is disabled at half opacity. A ready removable
        /// or CD drive root stays enabled. "c:\windows\temp" on a fixed drive contains a special
        /// folder, so it is disabled.
        /// </summary>
        private void ShowAllDirBottonController(string dirName)
        {
            bool isEnabled = true;
            double op = 1.0;
            System.IO.DriveInfo DI = new System.IO.DriveInfo(dirName);

        	if (dirName == DI.RootDirectory.Name)
        	{
        		isEnabled = false;
        		op = 0.5;
				// CDドライブ対応 
				if (DI.IsReady && (DI.DriveType == DriveType.Removable || DI.DriveType == DriveType.CDRom))
        		{
        		    isEnabled = true;
        		    op = 1.00;
        		}
        	}
        	else if(DI.DriveType == DriveType.Fixed )
            {
                // HDDのシステムフォルダの場合は無効
                foreach(string specialdir in specialdirs)
                {
                    if (dirName.ToLower().Contains(specialdir))
                    {
                        isEnabled = false;
                        op = 0.5;
                    }
                }
            }

            chkShowAllDir.Opacity = op;
            chkShowAllDir.IsEnabled = isEnabled;
        }
	}
}
