using System.Data.SqlClient;
using System.Data.SQLite;

namespace PRIVARA.OrderController.DB.Config
{
	#region ConfigTableAdapterSQL
	/// <summary>
	/// SQL文の定義
	/// </summary>
	enum ConfigTableAdapterSQL
	{
		/// <summary>
		/// Member order fixes each underlying number; inserting a member shifts every later value.
		/// </summary>
		Load,
		Save,
		PrinterList,
		Delete,
		BackPrintList,
		UpdateBackPrint,
		PaperLenList,
		PaperWidthList
	}
	#endregion ConfigTableAdapterSQL

	#region ImageSelectionType
	/// <summary>
	/// 画像選択ダイアログでの入力方法の定義
	/// </summary>
	public enum ImageSelectionType
	{
		FileName,// ファイル名
		Thumbnail// サムネイル
	}
	#endregion ImageSelectionType

	#region ImageSortMethodType
	/// <summary>
	/// ファイル一覧のソート順列の定義
	/// </summary>
	public enum ImageSortMethodType
	{
		PhotoDateAsc,// 写真上の日付（昇順）
		PhotoDateDesc,// 写真上の日付（降順）
		FileNameAsc,// ファイル名（昇順）
		FileNameDesc// ファイル名（降順）
	}
	#endregion ImageSortMethodType

	#region UnitType
	/// <summary>
	/// 用紙幅の単位の定義
	/// </summary>
	public enum UnitType
	{
		inch,// inch
		mm// ミリメートル
	}
	#endregion UnitType

	#region InputProfileType
	/// <summary>
	/// レタッチプロファイルの定義
	/// </summary>
	public enum InputProfileType
	{
		sRGB,
		AdobeRGB
	}
	#endregion InputProfileType

	#region ResolutionThresholdType
	/// <summary>
	/// 画像解像度のしきい値の定義
	/// </summary>
	public enum ResolutionThresholdType
	{
		/// <summary>
		/// Values are dots per inch, so code may cast them straight to a number; changing them
		/// changes the threshold itself.
		/// </summary>
		Low = 96,
		Middle = 180,
		High = 300,
		Highest = 360
	}
	#endregion ResolutionThresholdType

	#region CorrectionWindowType
	/// <summary>
	/// 補正値変更画面のモードの定義
	/// </summary>
	public enum CorrectionWindowType
	{
		/// <summary>
		/// Starts at 1, so a default zero value matches no member.
		/// </summary>
		Normal = 1,	// 通常
		Detail = 2	// 詳細
	}
	#endregion CorrectionWindowType

	#region CorrectionStepType
	/// <summary>
	/// 補正値変更の一回の変更量の定義
	/// </summary>
	public enum CorrectionStepType
	{
		/// <summary>
		/// Starts at 1 and rises with step size, so a stored zero is not a valid step.
		/// </summary>
		Tiny = 1,	// 極小
		Little = 2,	// 小
		Normal = 3,	// 通常
		Large = 4	// 大
	}
	#endregion CorrectionStepType

	#region JudgeShortcutKeyType
	/// <summary>
	/// Shortcutキー判定方法の定義
	/// </summary>
	public enum JudgeShortcutKeyType
	{
		FKey,	// FキーでShortcut判定
		NumPad	// テンキーでShortcut判定
	}
	#endregion JudgeShortcutKeyType

	#region SumPriodType
	/// <summary>
	/// 日計月計を何単位で区切るか
	/// </summary>
	public enum SumPeriodType
	{
		Daily,	// 日計単位
		ByMonth	// 月計単位
	}
	#endregion SumPriodType

	#region TaxMethodType
	/// <summary>
	/// 消費税算出の計算方法定義
	/// </summary>
	public enum TaxMethodType
	{
		Inclusion,// 内税
		Exclusion// 外税
	}
	#endregion TaxMethodType

	#region TaxFractionType
	/// <summary>
	/// 消費税算出時の計算後の丸め方の定義
	/// </summary>
	public enum TaxFractionType
	{
		/// <summary>
		/// Stored settings may hold the underlying number, so keep the existing order when adding
		/// members.
		/// </summary>
		Rounding,// 四捨五入
		Truncate,// 切捨て
		Revaluation// 切り上げ
	}
	#endregion TaxFractionType

	#region BackPrintElement
	/// <summary>
	/// 裏書き表示要素
	/// </summary>
	public enum BackPrintElement
	{
		/// <summary>
		/// None is zero, so a default or unset element reads as not selected.
		/// </summary>
		None,				//未選択
		OrderID,			//注文番号
		Filename,			//ファイル名
		IndexNo,			//通し番号
		ColorCollection,	//色補正
		CustomString,		//ユーザテキスト
		OrderComment,		//注文メモ
		PictureComment,		//画像メモ
		PrintCollection,	//デジタル補正
		DPOFSetting			//DPOF追注情報
	}
	#endregion BackPrintElement
}
