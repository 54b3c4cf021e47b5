/*
 * Builds an in-memory table with a name column, four yes/no columns and a comment column, shows it
 * in dataGrid2 and fills it with three default rows; the close button only closes the window.
 */
namespace PRIVARA.OrderController {
	using System.Data;
	using System.Windows;

	/// <summary>
	/// BackPrint.xaml の相互作用ロジック
	/// </summary>
	public partial class BackPrint : Window {
		/// <summary>
		/// データテーブル
		/// </summary>
		private DataTable _shareTable = null;
		/// <summary>
		/// コンストラクター
		/// </summary>
		public BackPrint() {
			InitializeComponent();

			_shareTable = new DataTable();
			_shareTable.Columns.Add("Name", typeof(string));
			_shareTable.Columns.Add("FileName", typeof(bool));
			_shareTable.Columns.Add("OrderID", typeof(bool));
			_shareTable.Columns.Add("ContactNo", typeof(bool));
			_shareTable.Columns.Add("ColorCorrect", typeof(bool));
			_shareTable.Columns.Add("Comment", typeof(string));

			// Rows added after this binding still appear in the grid, because the default view
			// follows later changes to the table.
			this.dataGrid2.ItemsSource = _shareTable.DefaultView;

			// テーブルデフォルト値 
			_shareTable.Rows.Add(new object[] { "Shop Information", false, true, true, false, "sample photo shop 000-000-0000" });
			_shareTable.Rows.Add(new object[] { "Shop Information(short)", true, true, true, false, "sample photo" });
			_shareTable.Rows.Add(new object[] { "Image Information", true, true, true, true, "" });
		}

		/// <summary>
		/// 閉じるボタン押下
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button1_Click(object sender, RoutedEventArgs e) {
			this.Close();
		}
	}

}
