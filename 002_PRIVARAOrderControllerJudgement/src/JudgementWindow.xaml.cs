/*
 * Shows the controller's current page as a grid of JudgementView tiles, one per image, where the
 * user moves between tiles with the arrow keys and applies the judgement with Enter or the commit
 * button. Controller events drive the window: a RowCount or ColumnCount change reshapes the grid,
 * NeedsAttachImages fills the tiles from GetImageAtCurrentPage, and Working toggles a wait cursor.
 * Committing hands a page-advance callback to each tile's ImageSourceController and moves to the
 * next page only if none of them is still correcting. Selecting one tile clears the others and
 * makes its image the controller's SelectedImage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Resources;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;

namespace PRIVARA.OrderController.Judgement
{
	/// <summary>
	/// Maps true to an opaque #666666 brush and false to null, so an unselected border draws no
	/// background.
	/// </summary>
	[ValueConversion(typeof(bool), typeof(Brush))]
	public class BorderBackgroundConverter : IValueConverter
	{
		public object Convert(object in_value,
				Type in_targetType, object in_parameter,
				System.Globalization.CultureInfo in_culture)
		{
			if( !(bool)in_value) return null;
			return new SolidColorBrush(Color.FromArgb(255, 0x66, 0x66, 0x66));
		}
		/// <summary>
		/// One-way only: UnsetValue tells the binding that no source value is produced.
		/// </summary>
		public object ConvertBack(object in_value,
				Type in_targetType, object in_parameter,
				System.Globalization.CultureInfo in_culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}

	[ValueConversion(typeof(bool), typeof(Brush))]
	public class BorderForegroundConverter : IValueConverter
	{
		public object Convert(object in_value,
				Type in_targetType, object in_parameter,
				System.Globalization.CultureInfo in_culture)
		{
			// False gives light gray text, true gives white.
			if( !(bool)in_value) return Brushes.LightGray;

			return Brushes.White;
		}
		public object ConvertBack(object in_value,
				Type in_targetType, object in_parameter,
				System.Globalization.CultureInfo in_culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}

	public partial class JudgementWindow : SaveWindowPlacement
	{
		/// <summary>
		/// Set only after OnInitialized finishes loading; until then an empty page hides the window
		/// without closing it, even in stand-alone mode.
		/// </summary>
		bool _initialized = false;
		/// <summary>
		/// Signatures used to re-run the controller event handlers on the UI thread through
		/// Dispatcher.Invoke.
		/// </summary>
		private delegate void AttachDelegate(object in_sender, EventArgs in_e);
		private delegate void Workingelegate(object in_sender, JudgementController.WorkingEventArgs in_e);

		public JudgementWindow()
		{
			InitializeComponent();
			// XAML bindings read the app-wide controller, which this window shares with the rest
			// of the application.
			DataContext = Controller;
			// App shutdown goes through OnAppClose, which can cancel it when ComfirmClosing
			// returns false.
			JudgementServerImpl.killHandler += OnAppClose;
			// キーバインド作成
			List<KeyBindingElement> keyElems = new List<KeyBindingElement>(){
				new KeyBindingElement(){ Gesture = new KeyGesture(Key.Left), Parameter = Key.Left, Handler = OnMoveImage},
				new KeyBindingElement(){ Gesture = new KeyGesture(Key.Right), Parameter = Key.Right, Handler = OnMoveImage},
				new KeyBindingElement(){ Gesture = new KeyGesture(Key.Up), Parameter = Key.Up, Handler = OnMoveImage},
				new KeyBindingElement(){ Gesture = new KeyGesture(Key.Down), Parameter = Key.Down, Handler = OnMoveImage},
				new KeyBindingElement(){ Gesture = new KeyGesture(Key.Enter), Handler = OnCommitClicked}
			};
			// Each gesture gets its own RoutedCommand, so one binding only ever fires its own
			// handler; the arrow keys pass their Key as the parameter that OnMoveImage reads,
			// while Enter passes none.
			foreach (var keyElem in keyElems)
			{
				RoutedCommand command = new RoutedCommand("JudgementWindowCommand", typeof(JudgementWindow));
				CommandBindings.Add(new CommandBinding(command, keyElem.Handler));
				KeyBinding binding = new KeyBinding(command, keyElem.Gesture);
				binding.CommandParameter = keyElem.Parameter;
				InputBindings.Add(binding);
			}
		}

		private JudgementController Controller { get { return App.Current.Controller; } }

		private void OnInitialized(object in_sender, EventArgs in_e)
		{
			try
			{
				// Handlers are attached before LoadDB so that events raised while loading already
				// reach this window; any failure shows the message and closes the window.
				this.Controller.BeginInit();
				this.Controller.PropertyChanged += OnControllerChanged;
				this.Controller.NeedsAttachImages += OnNeedsAttachImages;
				this.Controller.Working += OnWorking;
				this.Controller.EndInit();
				this.Controller.LoadDB();
				_initialized = true;
			}
			catch( Exception ex) {
				MessageBox.Show(ex.Message);
				Close();
			}
		}

		/// <summary>
		/// Trims or appends column, row and child definitions to match the controller, then places
		/// children in row-major order; with 2 rows and 3 columns, child 4 goes to row 4/3=1,
		/// column 4%3=1. MoveImage relies on this ordering.
		/// </summary>
		private void UpdateGridCount()
		{
			int rowCount = this.Controller.RowCount;
			int columnCount = this.Controller.ColumnCount;
			int count = rowCount * columnCount;

			// The minimum size changes only when the table has an entry for this tile count;
			// otherwise the previous minimums remain.
			if( Controller.WindowSizes.ContainsKey(count)) {
				MinWidth = Controller.WindowSizes[count].Width;
				MinHeight = Controller.WindowSizes[count].Height;
			}

			// カラム数調整
			int colCount = _grid.ColumnDefinitions.Count;
			for( ; colCount > columnCount; colCount--) {
				_grid.ColumnDefinitions.RemoveAt(colCount - 1);
			}
			for( ; colCount < columnCount; colCount++) {
				_grid.ColumnDefinitions.Add(new ColumnDefinition());
			}

			// 行数調整
			int rowCou = _grid.RowDefinitions.Count;
			for( ; rowCou > rowCount; rowCou--) {
				_grid.RowDefinitions.RemoveAt(rowCou - 1);
			}
			for( ; rowCou < rowCount; rowCou++) {
				_grid.RowDefinitions.Add(new RowDefinition());
			}

			// コントロール数調整
			int controlCount = _grid.Children.Count;
			// Extra views are removed from the end, so the remaining ones keep their handlers and
			// bindings.
			for( ; controlCount > rowCount * columnCount; controlCount--) {
				_grid.Children.RemoveAt(controlCount - 1);
			}
			for( ; controlCount < rowCount * columnCount; controlCount++) {
				JudgementView view = new JudgementView();
				// New tiles copy their look from the template view and follow the blackout
				// checkbox through a binding.
				view.Background = _judgeView.Background;
				view.Margin = _judgeView.Margin;
				view.PropertyChanged += OnViewChanged;
				view.NextImage += OnNextImage;
				Binding binding = new Binding("IsChecked");
				binding.Source = _chkBlackoutEffect;
				view.SetBinding(JudgementView.EnableBlackoutEffectProperty, binding);
				_grid.Children.Add(view);
			}

			int index = 0;
			for( int row = 0; row < rowCount; row++) {
				for( int col = 0; col < columnCount; col++) {
					JudgementView view = _grid.Children[index] as JudgementView;
					Grid.SetRow(view, row);
					Grid.SetColumn(view, col);
					index++;
				}
			}
		}

		private void OnNeedsAttachImages(object in_sender, EventArgs in_e)
		{
			// The controller may raise this off the UI thread, so the call is re-entered
			// synchronously on the dispatcher.
			if( !this.Dispatcher.CheckAccess()) {
				Dispatcher.Invoke(new AttachDelegate(OnNeedsAttachImages), new object[] { in_sender, in_e });
				return;
			}
			_chkBlackoutEffect.IsChecked = Controller.JudgeUseDarkArea;

			int rowCount = this.Controller.RowCount;
			int columnCount = this.Controller.ColumnCount;
			// Stays Hidden unless at least one tile receives an image, so a page with no images
			// hides the whole window.
			Visibility visible = Visibility.Hidden;
			for( int i = 0; i < rowCount * columnCount; i++) {
				JudgementView view = _grid.Children[i] as JudgementView;
				try {
					ImageSourceInfo prms = this.Controller.GetImageAtCurrentPage(i);
					if( prms != null) {
						view.ImageSourceController = prms.ImageSourceController;
						view.ImageName = prms.Name;
						view.ShowCount = prms.Print;
						view.ImageNo = prms.ImageNo;
						view.OrderID = prms.OrderID;
						view.ParentID = Controller.CurrentPageInfo.OrderInfo.ParentID;
						visible = Visibility.Visible;
					} else {
						// Tiles with no image are emptied rather than removed, so the grid keeps
						// its shape.
						view.ImageSourceController = null;
						view.ImageName = null;
					}
				}
				catch( Exception ) {
					// On an exception, filling stops and the remaining tiles keep what they showed
					// before.
					break;
				}
			}
			this.Visibility = visible;
			if( visible == Visibility.Visible) {
				Activate();
				if( _grid.Children.Count > 0)
					_grid.Children[0].Focus();
			} else {
				// After initialization a stand-alone instance closes on an empty page; otherwise
				// the window only hides, and GC.Collect runs to release the previous page's
				// images.
				if (App.Current.StandAlone && _initialized) {
					this.Close();
				}
				GC.Collect();
			}
		}

		private void OnWorking(object in_sender, JudgementController.WorkingEventArgs in_e)
		{
			if( !this.Dispatcher.CheckAccess()) {
				Dispatcher.Invoke(new Workingelegate(OnWorking), new object[] { in_sender, in_e });
				return;
			}
			// Setting the override to null gives control back to each element's own cursor.
			Mouse.OverrideCursor = in_e.Working ? Cursors.Wait : null;
		}

		// 判定適用ボタンクリック
		private void OnCommitClicked(object in_sender, RoutedEventArgs in_e)
		{
			// Confirmation is asked only when the controller reports that the commit covers all
			// images.
			if( Controller.IsCommitAllImages) {
				MessageBoxResult result = MessageBox.Show(
					SummarySheet.Properties.Resources.Str_Msg_Judge_AllApply,
					SummarySheet.Properties.Resources.Str_Msg_Confirm,
					MessageBoxButton.OKCancel,
					MessageBoxImage.Question
				);
				if( result == MessageBoxResult.Cancel ) {
					return;
				}
			}

			// The scheduler is captured on the UI thread so the continuation re-enables the button
			// there, whether or not the task faulted; the commit itself is posted back at
			// ApplicationIdle, so pending input and rendering run first.
			TaskScheduler ui = TaskScheduler.FromCurrentSynchronizationContext();
			_commit.IsEnabled = false;
			Task.Factory.StartNew(() => {
				Dispatcher.Invoke(new Action(() => {
					this.CommitJudgement();
				}), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
			}).ContinueWith((Task task) => {
				return _commit.IsEnabled = true;
			}, ui);
		}

		private void CommitJudgement()
		{
			int rowCount = this.Controller.RowCount;
			int columnCount = this.Controller.ColumnCount;
			// Passed to every tile as the page-advance callback; it re-runs OnCommitClicked,
			// including the all-images confirmation.
			Action goNextPage = () => OnCommitClicked(null, null);
			for( int i = 0; i < rowCount * columnCount; i++) {
				JudgementView view = _grid.Children[i] as JudgementView;
				if( view.ImageSourceController != null) {
					// Once one tile reports it is still correcting, goNextPage becomes null, so
					// later tiles get a null callback and this call does not change page.
					if( !view.ImageSourceController.WaitForCorrecting(true, goNextPage)) {
						goNextPage = null;	// 補正中なのでページングの必要なし
					}
				}
			}
			if (goNextPage == null) return;

			// 次のページを出して
			try {
				// Focus returns to the first tile only when NextPage gives a non-negative result.
				if( Controller.NextPage() >= 0) {
					if( _grid.Children.Count > 0)
						_grid.Children[0].Focus();
				}
			}
			catch( Exception ex ) {
				MessageBox.Show(ex.Message);
			}
		}

		private void OnClosing(object in_sender, System.ComponentModel.CancelEventArgs in_e)
		{
			in_e.Cancel = !ComfirmClosing();
			// Outside stand-alone mode, a confirmed close clears the controller and then cancels,
			// so the window object stays alive for reuse.
			if (!in_e.Cancel && !App.Current.StandAlone)
			{
				Controller.Clear();
				in_e.Cancel = true;
			}
		}

		private void OnCloseClicked(object in_sender, RoutedEventArgs in_e)
		{
			Close();
		}

		private void OnAppClose(object in_sender, CancelEventArgs in_e)
		{
			in_e.Cancel = !ComfirmClosing();
		}

		private bool ComfirmClosing()
		{
			// Always true, so neither closing path is ever cancelled for confirmation.
			return true;
		}

		private void OnControllerChanged(object in_sender, PropertyChangedEventArgs in_e)
		{
			if( this.Controller.IsPropertyChanged(o => o.RowCount, in_e.PropertyName) ||
					this.Controller.IsPropertyChanged(o => o.ColumnCount, in_e.PropertyName)) {
				this.UpdateGridCount();
			}
		}

		private void OnViewChanged(object in_sender, PropertyChangedEventArgs in_e)
		{
			var senderObj = in_sender as JudgementView;
			// Setting other views' Selected to false raises this handler again, but since they are
			// then not selected, it does not recurse further.
			if( senderObj.IsPropertyChanged(o => o.Selected, in_e.PropertyName)) {
				// 選択された時に他の画像の選択を解除する
				if (senderObj.Selected && (senderObj.ImageSourceController != null))
				{
					int count = this.Controller.RowCount * this.Controller.ColumnCount;
					for (int i = 0; i < count; i++)
					{
						JudgementView view = _grid.Children[i] as JudgementView;
						if (view == senderObj) {
							Controller.SelectedImage = senderObj.ImageSourceController;
						}
						else {
							view.Selected = false;
						}
					}
				}
			}
		}

		private void MoveImage(object in_sender, Key in_key)
		{
			JudgementView view = null;
			// lastIndex ends on the last visible tile searching from the end, and it sets the
			// upper bound for wrapping.
			int lastIndex = _grid.Children.Count;
			do {
				lastIndex--;
				view = _grid.Children[lastIndex] as JudgementView;
			} while( view.Visibility != Visibility.Visible);
			var index = _grid.Children.IndexOf(in_sender as UIElement);
			var row = index / Controller.ColumnCount;
			var col = index % Controller.ColumnCount;

			switch( in_key) {
			case Key.Left:
				index--;
				if( index < 0) {
					index = lastIndex;
				}
				break;

			case Key.Right:
				index++;
				if( index > lastIndex) {
					index = 0;
				}
				break;

			// With 2x3 tiles and lastIndex 4, Down from index 2 gives row 1, index 5 > 4, so the
			// row wraps to 0 and the focus stays on index 2; Up from index 0 wraps to row 1, index
			// 3.
			case Key.Up:
				do {
					row--;
					if( row < 0) {
						row = Controller.RowCount - 1;
					}
					index = row * Controller.ColumnCount + col;
				} while( index > lastIndex);
				break;

			case Key.Down:
				do {
					row++;
					if( row >= Controller.RowCount) {
						row = 0;
					}
					index = row * Controller.ColumnCount + col;
				} while( index > lastIndex);
				break;

			default:
				return;
			}

			view = _grid.Children[index] as JudgementView;
			// Focus moves only when the target tile is visible.
			if( view.Visibility == Visibility.Visible) {
				view.Focus();
			}
		}

		private void OnMoveImage(object in_sender, ExecutedRoutedEventArgs in_e)
		{
			// 現在アクティブになっているJudgementViewを取得
			foreach( JudgementView view in _grid.Children) {
				if( view.Selected) {
					this.MoveImage(view, (Key)in_e.Parameter);
					return;
				}
			}
		}

		private void OnNextImage(object in_sender, EventArgs in_e)
		{
			// A tile asking for the next image moves as Right does, wrapping from the last visible
			// tile to the first.
			MoveImage(in_sender, Key.Right);
		}

		private void OnCopyParams(object sender, RoutedEventArgs e)
		{
			JudgementView view = null;
			foreach( JudgementView each in _grid.Children)
			{
				if( each.Selected)
				{
					view = each;
					break;
				}
			}

			int index = _grid.Children.IndexOf(view);

			// The controller receives the position of the first selected tile in the grid's
			// row-major order.
			Controller.HoldImages(index);
		}

		/// <summary>
		/// Hides Window.Activate, so only calls made through this type get the retry; the retry is
		/// posted once and its result is ignored.
		/// </summary>
		public new bool Activate()
		{
			bool res = base.Activate();
			if (!res) {
				// アクティブ化に失敗したときはリトライ
				Dispatcher.BeginInvoke(new ActivateDelegate(RetryActivate));
			}
			return res;
		}

		private delegate void ActivateDelegate();
		private void RetryActivate()
		{
			base.Activate();
		}

		private void OnHelp(object sender, RoutedEventArgs e)
		{
			// Opens a topic in the compiled help file named by the resource string, through the
			// Windows Forms help API.
			System.Windows.Forms.Help.ShowHelp(null, SummarySheet.Properties.Resources.Str_Com_HelpPath, System.Windows.Forms.HelpNavigator.Topic, "/html/doc_4_9.htm");
		}

	}
}
