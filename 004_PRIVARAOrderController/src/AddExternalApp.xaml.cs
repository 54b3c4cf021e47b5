namespace PRIVARA.OrderController {
	using System.Windows;
	using System.Windows.Forms;
	/// <summary>
	/// AddExternalApp.xaml の相互作用ロジック
	/// </summary>
	public partial class AddExternalApp : System.Windows.Window {
		/// <summary>
		/// コンストラクター
		/// </summary>
		public AddExternalApp() {
			InitializeComponent();
		}
		/// <summary>
		/// 選択ボタン押下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnSelect(object sender, RoutedEventArgs e) {
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			dlg.Multiselect = false;
			// Keeps a chosen shortcut file as the path instead of resolving it to its target.
			dlg.DereferenceLinks = false;

			// The path box is read-only, so this dialog is the only way to fill it; cancelling
			// leaves it unchanged.
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				this.textPath.Text = dlg.FileName;
				this.textPath.ToolTip = dlg.FileName;
			}
		}
		/// <summary>
		/// OKボタン押下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnOK(object sender, RoutedEventArgs e) {
			// Setting DialogResult closes the modal dialog, and ShowDialog then returns true.
			this.DialogResult = true;
		}
		/// <summary>
		/// キャンセルボタン押下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnCancel(object sender, RoutedEventArgs e) {
			this.DialogResult = false;
		}
	}
}
