namespace PRIVARA.OrderController.PrinterInterface.DB
{
    using System;
    using System.Windows.Media;

    /// <summary>
    /// 補正情報データ構造体。
    /// </summary>
    [Serializable]
    internal struct CorrectionInfo
    {
        public long Yellow;

        public long Magenta;

        public long Cyan;

        public long Density;
    }

    /// <summary>
    /// 拡張補正情報データ構造体。
    /// </summary>
    [Serializable]
    internal struct ExtendedCorrectionInfo
    {
        public long Rotate;

        public long Magnify;

        public long Sharpness;

        public long Brightness;

        public long Contrast;

        public long Saturation;

        public long ColorMode;

        public long Noise;

        public long FleshLevel;

        public long ApfMode;

        public long ApfLevel;

        public long SmallFace;

        public long Whitening;

        public long Slim;
    }

    /// <summary>
    /// バックプリント情報データ構造体。
    /// </summary>
    [Serializable]
    internal struct BackPrintInfo
    {
        /// <summary>
        /// Both correction structs are embedded by value, so copying a BackPrintInfo copies every
        /// correction setting.
        /// </summary>
        public CorrectionInfo CorrectInfo;

        public ExtendedCorrectionInfo ExCorrectInfo;

        /// <summary>
        /// 注文コメント
        /// </summary>
        public string OrderComment;

        public string PictureComment;

        public string DpofComment;
    }

    /// <summary>
    /// 印刷者に関する情報を保持する構造体。
    /// </summary>
    [Serializable]
    internal struct PrinterInfo 
    {
        public Int64 PrinterID;

        public string PrinterName;

        public string PrinterModelName;

        public Int64 PrinterStatus;

        /// <summary>
        /// Nullable, so "no order" is distinct from an order ID of zero.
        /// </summary>
        public Int64? OrderID;

        /// <summary>
        /// Nullable for the same reason as OrderID.
        /// </summary>
        public Int64? TaskID;

        public Int64 PrinterType;
    }

    /// <summary>
    /// 印刷順序に関する情報を保持する構造体。
    /// </summary>
    [Serializable]
    internal struct HandledOrderInfo
    {
        public Int64 OrderID;

        public Int64 OrderStatus;

        public Int64 OrderSubStatus;
    }

    /// <summary>
    /// 注文に関する印刷設定を保持する構造体。
    /// </summary>
    [Serializable]
    internal struct OrderPrintSetting
    {
        // 出力成果物に関わる項目
        /// <summary>
        /// 可否判定を適用するかどうか。
        /// </summary>
        public bool JudgementEnabled;

        public Int64 PrinterType;

        public string PrinterModelName;

        public Int64 PrintQuality;

        public Int64 PaperSurface;

        public Int64 BackPrintID;

        public Int64 PaperWidth;

        public Int64 PaperLength;

        public Int64 PaperMarginLeft;

        public Int64 PaperMarginTop;

        public Int64 PaperMarginRight;

        public Int64 PaperMarginBottom;

        public string DataInf;

        public string DataInfEx;

        public bool OrderSheetEnabled;

        public bool AutoFitPrintEnabled;

        public Int64 AutoFitPrintWidth;

        public Int64 AutoFitPrintBaseLength;

        public Int64 AutoFitPrintMinLength;

        public Int64 AutoFitPrintMaxLength;

        public Int64 PrintMarginLeft;

        public Int64 PrintMarginTop;

        public Int64 PrintMarginRight;

        public Int64 PrintMarginBottom;

        /// <summary>
        /// A WPF Color, which ties this struct to System.Windows.Media.
        /// </summary>
        public Color PrintMarginColor;

        public bool AutoRotationEnabled;

        public bool IccProfileEnabled;

        public string IccProfilePath;
    }

    /// <summary>
    /// 一枚、一ページの印刷に関する情報を保持する構造体。
    /// </summary>
    [Serializable]
    internal struct ImageInfo
    {
        // 注文単位に属する項目。
        /// <summary>
        /// 注文内画像固有ID。
        /// </summary>
        public Int64 ImageNo;

        /// <summary>
        /// 注文ID。
        /// </summary>
        public Int64 OrderID;

        /// <summary>
        /// Only OrderID identifies the order; this name is display data.
        /// </summary>
        public string OrderName;

        /// <summary>
        /// 注文受付日時。
        /// </summary>
        public System.DateTime ReceptionTime;

        /// <summary>
        /// プリンターの固有ID。
        /// </summary>
        public Int64 PrinterID;

        // 画像単位に属する項目
        /// <summary>
        /// 画像ファイルパス。
        /// </summary>
        public string ImagePath;

        /// <summary>
        /// 印刷画像の日付時刻。
        /// </summary>
        public System.DateTime ImageDateTime;

        /// <summary>
        /// 印刷画像の横幅。
        /// </summary>
        public Int64 ImageWidth;

        /// <summary>
        /// 印刷画像の高さ。
        /// </summary>
        public Int64 ImageHeight;

        /// <summary>
        /// 印刷画像の回転角度。
        /// </summary>
        public Int64 ImageRotateAngle;

        /// <summary>
        /// 印刷画像の状態。
        /// </summary>
        public Int64 ImageStatus;

        /// <summary>
        /// 印刷枚数。
        /// </summary>
        public Int64 PrintNum;

        /// <summary>
        /// 表面印刷の要否。
        /// </summary>
        public bool FrontPrintEnabled;

        /// <summary>
        /// 表面印字書式。
        /// </summary>
        public string FrontPrintFormat;

        /// <summary>
        /// 専用紙入替え次処理の要否。
        /// </summary>
        public Int64 ContactNo;

        /// <summary>
        /// 現在印刷枚数。
        /// </summary>
        public Int64 OrderImageNum;

        /// <summary>
        /// 総印刷枚数。
        /// </summary>
        public Int64 TotalOrderImageNum;

        /// <summary>
        /// 印刷タイプ。
        /// </summary>
        public Int64 PrintType;

        /// <summary>
        /// ユーザ編集画像の横方向ズレ量を保持する。
        /// 単位はpxのため、パレットで編集した場合は変換が必要になる。
        /// </summary>
        public double OffsetX;

        /// <summary>
        /// ユーザ編集画像の縦方向ズレ量を保持する。
        /// 単位はpxのため、パレットで編集した場合は変換が必要になる。
        /// </summary>
        public double OffsetY;

        /// <summary>
        /// ユーザ編集画像の拡大縮小率
        /// </summary>
        public double Scale;

        /// <summary>
        /// ユーザ編集画像の回転角度。
        /// </summary>
        public double Angle;
    }

    /// <summary>
    /// プリンタが対応している用紙種と増感方式の情報。
    /// </summary>
    [Serializable]
    internal struct SupportedSurfaceInfo
    {
        /// <summary>
        /// Gets or sets 用紙種ID。
        /// </summary>
        public Int64 SurfaceID;

        /// <summary>
        /// Gets or sets 用紙種名（和文）。
        /// </summary>
        public string SurfaceName;

        /// <summary>
        /// Gets or sets 増感方式ID。
        /// </summary>
        public Int64 MediaID;

        /// <summary>
        /// Gets or sets サポートしている画質ID群。
        /// </summary>
        public string PrintQualityIDs;

        /// <summary>
        /// Gets or sets サポートしているバックプリントID群。
        /// </summary>
        public string BackPrintIDs;
    }
}
