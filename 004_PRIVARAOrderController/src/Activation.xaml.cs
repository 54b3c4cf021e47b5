namespace PRIVARA.OrderController {
	using System.Windows;

	/// <summary>
	/// Activation.xaml の相互作用ロジック
	/// </summary>
	public partial class Activation : Window {
		/// <summary>
		///	コンストラクター
		/// </summary>
		public Activation() {
			InitializeComponent();
		}
		/// <summary>
		/// Closes without setting DialogResult, so a caller using ShowDialog gets false.
		/// </summary>
		private void OnBtnCancel(object sender, RoutedEventArgs e) {
			Close();
		}
		/// <summary>
		///	OKボタン押下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnBtnOK(object sender, RoutedEventArgs e) {
		}
	}
}
