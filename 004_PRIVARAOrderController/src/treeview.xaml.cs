/*
 * Runs a photo-picking dialog. A source list shows the photos of a folder, chosen either in a
 * folder tree or from a fixed start path. The user copies selected photos into a destination list,
 * and after the dialog closes with OK the caller reads that list back through SelectedPhotos.
 * Initialize pulls both photo collections out of the window's XAML resources, so it must run
 * before any other member touches them. Window_Loaded then hooks the tree into the window's
 * messages, applies the root and start path, preloads the caller's photos and seeds the sort state
 * of each list. Clicking a column header sorts its list by the property bound in that column, and
 * a favourites list of virtual folders kept in the shared Config can be added to or removed from,
 * up to a fixed limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using PRIVARA.OrderController.DB;
using System.Configuration;
using System.Management;
using System.Linq.Expressions;
using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// treeview.xaml の相互作用ロジック
    /// </summary>
    public sealed partial class TreeView : OwnerWindowPlacement, INotifyPropertyChanged
    {
		#region プロパティ

        /// <summary>
        /// Remembers, for one list view, the header clicked last and its direction, so a second
        /// click on the same header reverses the order while a click on another header starts
        /// ascending again.
        /// </summary>
        private class HeaderSortInfo
        {
            public GridViewColumnHeader lastHeaderClicked;
            public ListSortDirection lastDirection;

            public HeaderSortInfo(GridViewColumnHeader in_lastHeaderClicked, ListSortDirection in_lastDirection)
            {
                this.lastHeaderClicked = in_lastHeaderClicked;
                this.lastDirection = in_lastDirection;
            }
        }
        /// <summary>
        /// Keyed by ListView. Window_Loaded adds one entry for each of the two lists, and the
        /// header click handler casts the looked-up value back to HeaderSortInfo.
        /// </summary>
        private Hashtable _headerSortInfo = new Hashtable();

        /// <summary>
        /// _srcPhotos backs the source list and is refilled from a folder path; _dstPhotos holds
        /// the photos registered for return.
        /// </summary>
        private PhotoCollection _srcPhotos;
        private RegistPhotoCollection _dstPhotos;
        /// <summary>
        /// Photos handed in by the caller; they become the destination's starting content once the
        /// window loads.
        /// </summary>
        private IList<Photo> _registerPhoto;
        private string _root;
        private string _initPath;
        /// <summary>
        /// True shows the folder tree; false hides it and shows only the photos under _initPath.
        /// </summary>
        private bool _folderBrowser;

        public DB.Config.ConfigTableAdapter Config { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The window is its own DataContext, so raising this for Config makes bindings on the
        /// favourites re-read them after an add or delete.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Lower-cased system folders. ShowAllDirBottonController disables the all-subfolders
        /// checkbox for any fixed-drive path that contains one of them, as in any path below the
        /// Windows folder.
        /// </summary>
        private static string[] specialdirs = { 
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.Windows).ToLower(),
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles).ToLower(),
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86).ToLower(),
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData).ToLower(),
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.System).ToLower() };

        #endregion

		#region コンストラクタ
        public TreeView()
        {
            Initialize();
        }

        /// <summary>
        /// The defaults give an empty root and start path with the tree shown; a null or empty
        /// in_selectedPhotos leaves the destination list empty at load.
        /// </summary>
        public TreeView(IList<Photo> in_selectedPhotos, string in_root = "", string in_initPath = "", bool in_folderBrowser = true)
        {
            Initialize();

            this._registerPhoto = in_selectedPhotos;
            this._root = in_root;
            this._initPath = in_initPath;
            this._folderBrowser = in_folderBrowser;


            //組み込み画面の時は全ディレクトリ表示を一時無効化
            this.AllDirectories = false;

            //エクスプローラ側作りこみ
            //組み込み画面の時はEXPLORERの部分は内容を変える
            //ラベル：ファイル名を隠す。
            this.lblFilePath.Visibility = in_folderBrowser == true ? Visibility.Visible : Visibility.Collapsed;
            this.tbkFolderPath.Visibility = in_folderBrowser == true ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shared by both constructors. InitializeComponent has to come first because the
        /// collections and list views used below exist only after it runs.
        /// </summary>
        private void Initialize()
        {
            InitializeComponent();

            // Both collections are the Data of ObjectDataProvider resources, so the lists bound to
            // those resources show these same instances.
            this._srcPhotos = (PhotoCollection)(this.Resources["SrcPhotos"] as ObjectDataProvider).Data;
            this._dstPhotos = (RegistPhotoCollection)(this.Resources["DstPhotos"] as ObjectDataProvider).Data;

            Utility.SetImageSortMethod(CollectionViewSource.GetDefaultView(ltvSrcImage.ItemsSource));
            Utility.SetImageSortMethod(CollectionViewSource.GetDefaultView(ltvDstImage.ItemsSource));

            // Makes culture-dependent formatting in bindings follow the current thread culture.
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.IetfLanguageTag);
            // The all-select button is disabled and dimmed only when the ALLSELECT setting is
            // exactly "false"; a missing value, an empty one or "False" leaves it enabled.
            string isAllSelect = System.Configuration.ConfigurationManager.AppSettings["ALLSELECT"];
            if(!string.IsNullOrEmpty(isAllSelect) && isAllSelect.Equals("false"))
            {
                btnAllSelect.IsEnabled = false;
                btnAllSelect.OpacityMask = new SolidColorBrush(System.Windows.Media.Color.FromArgb(68, 0, 0, 0));
            }
        }
        #endregion

		#region フォームイベント
        /// <summary>
        /// Read from the destination list's items, so the result follows that list's current sort
        /// order; each call builds a new list.
        /// </summary>
        public IList<Photo> SelectedPhotos
        {
            get
            {
                return ((from f in ltvDstImage.Items.Cast<Photo>()
                         select f).ToList());
            }
        }

        /// <summary>
        /// Copied into _srcPhotos.AllDirectories at load and on each path change. The constructor
        /// that takes photos sets it to false.
        /// </summary>
        public bool AllDirectories { get; set; }

        /// <summary>
        /// In tree mode a path change clears the all-subfolders flag. When the new path is
        /// non-empty and differs from the current one, it also unchecks the checkbox and works out
        /// again whether the checkbox may be used. In fixed-path mode subfolders are always
        /// included.
        /// </summary>
        private void folderBrowser_SelectedPathChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
        {
            var str = e.NewValue;
            if (_folderBrowser == true)
            {
                //ブラウザ状態は親フォルダ表示中止
                this.AllDirectories = false;

                if (!string.IsNullOrEmpty(str) && str != this._srcPhotos.Path)
                {
                    this.chkShowAllDir.IsChecked = false;

                    //ドライブの時だけ親ディレクトリボタン表示切替
                    ShowAllDirBottonController(str);
                }
            }
            else
            {
                this.AllDirectories = true;
            }

            // The path is passed on even when it is null or empty, and it is saved in the user
            // settings as RegistImagePath.
            this._srcPhotos.Path = str;
            this._srcPhotos.AllDirectories = this.AllDirectories;

            Properties.Settings.Default.RegistImagePath = str;
            Properties.Settings.Default.Save();

            VirtualFolderBottonController();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Assigned first, because VirtualFolderBottonController and the close handler read
            // Config.
            this.Config = App.Current.AppConfig;
            // Hooks the tree's WndProc into this window's message processing. This needs the
            // native window handle, which is why it is done at load time.
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source.AddHook(new HwndSourceHook(this.folderBrowser.WndProc));

            this._srcPhotos.AllDirectories = this.AllDirectories;
            if (this._folderBrowser == true)
            {
                this.folderBrowser.Root = this._root;
                this.folderBrowser.SelectedPath = this._initPath;
            }
            else
            {
                // Fixed-path mode: the tree is hidden and the thumbnails take the whole grid. An
                // empty start path leaves the source collection's path unset by this window.
                DisableFolderBrowser();
                if (!string.IsNullOrEmpty(this._initPath))
                {
                    this._srcPhotos.Path = this._initPath;
                }
            }
            // ltvDstImage_Loaded makes the same assignment; both act only when the caller passed
            // at least one photo.
            if (this._registerPhoto != null && 0 < this._registerPhoto.Count)
            {
                this._dstPhotos.RegisteredPhotos = this._registerPhoto;
            }
            // Each list starts with no last header and ascending, so the first click on any header
            // sorts ascending.
            this._headerSortInfo.Add(this.ltvSrcImage, new HeaderSortInfo(null, ListSortDirection.Ascending));
            this._headerSortInfo.Add(this.ltvDstImage, new HeaderSortInfo(null, ListSortDirection.Ascending));

            // Set last, after Config has been assigned, so bindings to Config find a value.
            this.DataContext = this;
        }

        /// <summary>
        /// Frees the image data of both collections and saves Config. It relies on Window_Loaded
        /// having assigned Config.
        /// </summary>
        private void OwnerWindowPlacement_Closed(object sender, EventArgs e)
        {
            this._srcPhotos.ClearImageData();
            this._dstPhotos.ClearImageData();
            Config.Save();
        }

        private void ltvDstImage_Loaded(object sender, RoutedEventArgs e)
        {
            if (this._registerPhoto != null && 0 < this._registerPhoto.Count)
            {
                this._dstPhotos.RegisteredPhotos = this._registerPhoto;
            }
        }

        /// <summary>
        /// Moves the thumbnail border out of the tree's place. Clearing the grid detaches every
        /// child; the border is then put at row 0, column 0, spanning three columns, and added back
        /// so it fills the whole area.
        /// </summary>
        private void DisableFolderBrowser()
        {
            bdrFolderTree.Visibility = Visibility.Collapsed;
            grdFolderThumbnail.Children.Clear();
            Grid.SetRow(bdrThumbnailView, 0);
            Grid.SetColumn(bdrThumbnailView, 0);
            Grid.SetColumnSpan(bdrThumbnailView, 3);
            grdFolderThumbnail.Children.Add(bdrThumbnailView);
        }

        /// <summary>
        /// Focus moves to the source list so keyboard input goes to the list that now holds the
        /// selection.
        /// </summary>
        private void btnAllSelect_Click(object sender, RoutedEventArgs e)
        {
            this.ltvSrcImage.SelectAll();
            this.ltvSrcImage.Focus();
        }

        /// <summary>
        /// Hands the current source selection to the destination collection; RegistPhotoCollection
        /// decides how these merge with photos already registered.
        /// </summary>
        private void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            this._dstPhotos.RegisteredPhotos = ((from f in this.ltvSrcImage.SelectedItems.Cast<Photo>()
                                                 select f).ToList());
        }

        private void btnUnRegist_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied to a list first, because removing items changes
            // SelectedItems. The wait cursor covers the removal loop.
            Mouse.OverrideCursor = Cursors.Wait;
            IList<Photo> photos = ((from f in this.ltvDstImage.SelectedItems.Cast<Photo>()
                                    select f).ToList());
            foreach (var photo in photos)
            {
                this._dstPhotos.RemoveAt(this._dstPhotos.IndexOf(photo));
            }
            Mouse.OverrideCursor = null;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal dialog with true; the caller then reads
            // SelectedPhotos.
            this.DialogResult = true;
        }

        private void SrcPhotosListView_GotFocus(object sender, RoutedEventArgs e)
        {
            // The EXIF panel shows details from whichever collection last had focus; the check
            // avoids setting a DataContext that is already in place.
            if (this.gridExifInfo.DataContext != this._srcPhotos)
            {
                this.gridExifInfo.DataContext = this._srcPhotos;
            }
        }

        private void DstPhotosListView_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.gridExifInfo.DataContext != this._dstPhotos)
            {
                this.gridExifInfo.DataContext = this._dstPhotos;
            }
        }

        /// <summary>
        /// Opens the viewer on just the double-clicked photo; an item whose DataContext is not a
        /// Photo is ignored.
        /// </summary>
        private void ListViewItem_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            ListViewItem lvi = (ListViewItem)sender;
            Photo photo = lvi.DataContext as Photo;
            if (photo == null)
            {
                return;
            }

            PhotoView pvWindow = new PhotoView();
            pvWindow.SelectedPhoto = photo;
            pvWindow.Owner = this;
            pvWindow.ShowDialog();

        }

        private void OnSrcPhotoClick(object sender, RoutedEventArgs e)
        {
            if (this.ltvSrcImage.SelectedItem == null)
            {
                return;
            }
            PhotoView pvWindow = new PhotoView();
            // The viewer gets every photo in the list's current order and starts at the selection.
            pvWindow.AllPhotos = this.ltvSrcImage.Items.Cast<Photo>().ToList();
            pvWindow.SelectedPhoto = (Photo)this.ltvSrcImage.SelectedItem;
            pvWindow.Owner = this;
            pvWindow.ShowDialog();

            // After the viewer closes, the selection moves to the photo it showed last. The change
            // is queued on the dispatcher, so it runs after this handler returns.
            this.ltvSrcImage.Dispatcher.BeginInvoke(new Action(() => {
                this.ltvSrcImage.SelectedIndex = pvWindow.SelectedIndex;
                this.ltvSrcImage.ScrollIntoView(this.ltvSrcImage.SelectedItem);
            }));
        }

        private void OnDstPhotoClick(object sender, RoutedEventArgs e)
        {
            if (this.ltvDstImage.SelectedItem == null)
            {
                return;
            }
            PhotoView pvWindow = new PhotoView();
            // Same flow as OnSrcPhotoClick, but over the destination list.
            pvWindow.AllPhotos = this.ltvDstImage.Items.Cast<Photo>().ToList();
            pvWindow.SelectedPhoto = (Photo)this.ltvDstImage.SelectedItem;
            pvWindow.Owner = this;
            pvWindow.ShowDialog();

            this.ltvDstImage.Dispatcher.BeginInvoke(new Action(() => {
                this.ltvDstImage.SelectedIndex = pvWindow.SelectedIndex;
                this.ltvDstImage.ScrollIntoView(this.ltvDstImage.SelectedItem);
            }));
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            // One handler serves both lists: the sender ListView is the key into _headerSortInfo.
            // Clicks that do not come from a header, and clicks on the padding header, do nothing.
            ListView lsv = sender as ListView;
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;
            ListSortDirection direction;

            var HeaderSortInfo = (HeaderSortInfo)this._headerSortInfo[lsv];

            if (headerClicked != null)
            {
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    // Example: clicking the same header twice gives ascending, then descending;
                    // clicking a different header after that starts ascending again.
                    if (headerClicked != HeaderSortInfo.lastHeaderClicked)
                    {
                        direction = ListSortDirection.Ascending;
                    }
                    else
                    {
                        if (HeaderSortInfo.lastDirection == ListSortDirection.Ascending)
                        {
                            direction = ListSortDirection.Descending;
                        }
                        else
                        {
                            direction = ListSortDirection.Ascending;
                        }
                    }

                    string header = string.Empty;

                    // [プロパティ名]
                    // 列のセル表示部分がTextBlockになっている場合に使用できる方法です。
                    DependencyObject dataTemp = headerClicked.Column.CellTemplate.LoadContent();
                    TextBlock tb = FindVisualChild<TextBlock>(dataTemp);
                    if (tb != null)
                    {
                        // LoadContent()はDataTemplateで定義されたVisualTreeのコピーを生成しているため、
                        // 生成されたコピーからBindingを取得する
                        Binding bind = BindingOperations.GetBinding(tb, TextBlock.TextProperty);
                        // The binding path, such as "Name", is used directly as the sort property.
                        header = bind.Path.Path.ToString();
                        Sort(lsv, header, direction);

                        //２度目のソート時にも昇・降のアイコンが変化するよう、
                        //矢印を２つ用意しておき切り替える
                        // ASの画像
                        if(direction == ListSortDirection.Ascending)
                        {
                            // One arrow template per direction, so the arrow changes on every
                            // click, including repeat clicks on the same header.
                            headerClicked.Column.HeaderTemplate =  this.Resources["HeaderTemplateArrowUp"] as DataTemplate;
                        }
                        // DSの画像
                        else
                        {
                            headerClicked.Column.HeaderTemplate =  this.Resources["HeaderTemplateArrowDown"] as DataTemplate;
                        }




                        //前回クリックしたヘッダーがあるなら、表示を戻す作業が必要
                        if ((HeaderSortInfo.lastHeaderClicked != null)
                        && (HeaderSortInfo.lastHeaderClicked != headerClicked))
                        {
                            // Taking the arrow off the previous column leaves only the current
                            // sort column marked.
                            HeaderSortInfo.lastHeaderClicked.Column.HeaderTemplate = null;
                        }

                        // Saved only after a sort has run, so clicking a column that cannot be
                        // sorted leaves the toggle state unchanged.
                        HeaderSortInfo.lastHeaderClicked = headerClicked;
                        HeaderSortInfo.lastDirection = direction;
                    }
                }
            }
        }

        #endregion

        #region ユーティリティ
        // 子要素コントロールを検索(一致するコントロールが複数ある場合、最初に見つけたコントロールを採用します。)
        private childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // Depth-first search: each child is tested before its own descendants, and a later
            // sibling is visited only after the earlier child's whole subtree. It returns null
            // when nothing matches or when the object has no children.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return null;
        }
        #endregion


        #region ListViewソート処理
        /// <summary>
        /// Replaces any earlier sort with the chosen property. Name is then added in the same
        /// direction to break ties, so photos with equal values in the chosen column end up in name
        /// order.
        /// </summary>
        private void Sort(ListView in_ltv, string in_sortBy, ListSortDirection in_direction)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(in_ltv.ItemsSource);

            dataView.SortDescriptions.Clear();

            dataView.SortDescriptions.Add(new SortDescription(in_sortBy, in_direction));

            // The comparison is case-sensitive, so the extra Name key is skipped only when the
            // property is exactly "Name".
            if (string.Compare(in_sortBy, "Name", false) != 0)
            {
                dataView.SortDescriptions.Add(new SortDescription("Name", in_direction));
            }

            // Refresh re-applies the new sort descriptions to the view.
            dataView.Refresh();
        }
        #endregion

        private void ltvSrcImage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A is swallowed while IsRunWorker is true on the source collection, so
            // select-all is blocked during that time.
            if ((Keyboard.Modifiers & ModifierKeys.Control) > 0 &&
                e.Key == Key.A &&
                this._srcPhotos.IsRunWorker == true)
            {
                e.Handled = true;
            }
        }

        private void ltvDstImage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) > 0 &&
                e.Key == Key.A &&
                this._dstPhotos.IsRunWorker == true)
            {
                e.Handled = true;
            }
        }

        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens a fixed topic in the application's help file, with no owner control.
            System.Windows.Forms.Help.ShowHelp(null, App.Current.HelpFile, System.Windows.Forms.HelpNavigator.Topic, @"/html/doc_4_8.htm");
        }

        private void OwnerWindowPlacement_KeyDown(object sender, KeyEventArgs e)
        {
            // F5 refreshes the tree only in tree mode and only while the source collection's
            // IsRunWorker is not true.
            if ((e.Key == Key.F5) && (this._folderBrowser == true) && (this._srcPhotos.IsRunWorker != true))
            {
                folderBrowser.Refresh(true);
            }
        }

        private void listFavorite_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void folderBrowser_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the tree clears the favourite selection, which switches the buttons to add
            // mode. SelectionChanged returns early for this negative index.
            listFavorite.SelectedIndex = -1;
            VirtualFolderBottonController();
        }

        //バーチャルコレクションボタンコントローラー
        private static int MaxVirtualFolderSize = 10;
        /// <summary>
        /// Both buttons start enabled and are then switched off. Add needs a source path, no
        /// favourite selected and fewer than MaxVirtualFolderSize stored. Delete needs a favourite
        /// selected. Example: with 10 stored folders and a tree folder picked, both buttons are
        /// off.
        /// </summary>
        private void VirtualFolderBottonController()
        {
            btnAddFolder.IsEnabled = true;
            btnDelFolder.IsEnabled = true;
            //srcPhotosにディレクトリが渡っていなければコレクションに入れられるディレクトリがないので追加不可
            if (string.IsNullOrEmpty(_srcPhotos.Path))
            {
                btnAddFolder.IsEnabled = false;
            }
            //お気に入り選択時は追加できない
            if (listFavorite.SelectedIndex != -1)
            {
                btnAddFolder.IsEnabled = false;
            }
            //フォルダー選択時は削除できない
            else
            {
                btnDelFolder.IsEnabled = false;
            }
            //お気に入りが上限なら追加できない
            if (this.Config.VirtualFolderList.Count() >= MaxVirtualFolderSize)
            {
                btnAddFolder.IsEnabled = false;
            }
        }

        /// <summary>
        /// Picking a favourite resets the tree to the original root and jumps to the stored path.
        /// </summary>
        private void listFavorite_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(listFavorite.SelectedIndex < 0)
            {
                return;
            }
            var targetFolder = (DB.Config.ConfigTableAdapter.VirtualFolder)listFavorite.SelectedItem;
            folderBrowser.Root = _root;
            folderBrowser.SelectedPath = targetFolder.Path;
            folderBrowser.Refresh(false);
        }

        private void btnAddFolder_Click(object sender, RoutedEventArgs e)
        {
            // Adds the tree's current path, tells bindings that Config changed, and recomputes the
            // buttons because the count has changed.
            this.Config.AddVirtualFolder(folderBrowser.SelectedPath);
            this.OnPropertyChanged(this.GetPropSym(o => o.Config));
            VirtualFolderBottonController();
        }

        private void btnDelFolder_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the selected favourite by its path; VirtualFolderBottonController enables
            // this button only while a favourite is selected.
            DB.Config.ConfigTableAdapter.VirtualFolder targetFolder = (DB.Config.ConfigTableAdapter.VirtualFolder)listFavorite.SelectedItem;
            this.Config.DeleteVirtualFolder(targetFolder.Path);
            this.OnPropertyChanged(this.GetPropSym(o => o.Config));
            VirtualFolderBottonController();
        }

        //全ディレクトリ見るチェックボックス
        private void chkShowAllDir_Checked(object sender, RoutedEventArgs e)
        {
            // In both checkbox handlers the flag is set before the path is reassigned to the
            // tree's current selection.
            this._srcPhotos.AllDirectories = true;
            this._srcPhotos.Path = folderBrowser.SelectedPath;
        }

        private void chkShowAllDir_Unchecked(object sender, RoutedEventArgs e)
        {
            this._srcPhotos.AllDirectories = false;
            this._srcPhotos.Path = folderBrowser.SelectedPath;
        }

        /// <summary>
        /// For a drive root, the checkbox stays enabled only when the drive is ready and is
        /// removable or optical; any other root is disabled and drawn at half opacity. For a path
        /// below the root of a fixed drive, a match with any entry of specialdirs disables it;
        /// every other path keeps it enabled.
        /// </summary>
        private void ShowAllDirBottonController(string dirName)
        {
            bool isEnabled = true;
            double opac = 1.0;
            DriveInfo di = new System.IO.DriveInfo(dirName);
            //ルートディレクトリならドライブのタイプで見られるかチェック
            if (dirName == di.RootDirectory.Name)
            {
                isEnabled = false;
                opac = 0.5;
                if (di.IsReady && (di.DriveType == DriveType.Removable || di.DriveType == DriveType.CDRom))
                {
                    isEnabled = true;
                    opac = 1.0;
                }
            }
            else if (di.DriveType == DriveType.Fixed)
            {
                foreach (string specialdir in specialdirs)
                {
                    if (dirName.ToLower().Contains(specialdir))
                    {
                        isEnabled = false;
                        opac = 0.5;
                    }
                }
            }
            // Opacity and enabled state are applied together, so a disabled checkbox is always
            // dimmed.
            this.chkShowAllDir.Opacity = opac;
            this.chkShowAllDir.IsEnabled = isEnabled;

        }

    }
}
