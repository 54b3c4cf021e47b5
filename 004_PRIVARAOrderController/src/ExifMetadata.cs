/*
 * Reads an image file once through GDI+, copies selected EXIF tags into nullable fields exposed as
 * read-only properties, and formats them as display text. The constructor opens the file, reads
 * pixel size and DPI, then runs one Parse method per tag. Each Parse method finds the tag ID in
 * the image's PropertyIdList, reads PropertyItems at the same index, and keeps the value only when
 * the EXIF type code matches. Any exception is logged and swallowed, so fields not yet parsed keep
 * their defaults: empty strings, null, or Uncalibrated. GetMedaDataText joins the present values
 * into one line, and the converter classes turn values into strings for WPF bindings.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Data;

using PRIVARA.OrderController;

namespace PRIVARA.OrderController
{
   //======================================================================
    /// <summary>
    /// Exif Metadata 情報読み込みクラス
    /// </summary>
    public class ExifMetadata 
    {
        #region オーダーコントローラ用追加
        //----- ユーザー定義フィールド -----
        /// <summary>
        /// モデル名
        /// </summary>
        private string _cameraModel = "";

        /// <summary>
        /// レンズ名
        /// </summary>
        private string _lensModel = "";

        /// <summary>
        /// 作成ソフトウェア名
        /// </summary>
        private string _software = "";

        /// <summary>
        /// レンズ絞り
        /// </summary>
        private decimal? _lensAperture = null;

        /// <summary>
        /// 焦点距離
        /// </summary>
        private decimal? _focalLength = null;

        /// <summary>
        /// 35mm フィルム換算の焦点距離
        /// </summary>
        private decimal? _focalLengthIn35mm = null;

        /// <summary>
        /// ISO 感度
        /// </summary>
        private ushort? _isoSpeed = null;

        /// <summary>
        /// 画像の向き
        /// </summary>
        private ushort? _orientaion = null;

        /// <summary>
        /// 露出時間 (銀塩換算時の管理値)
        /// </summary>
        private decimal? _exposureTime = null;

        /// <summary>
        /// 撮影日時
        /// </summary>
        private DateTime? _dateTimeOriginal = null;

        /// <summary>
        /// 色空間
        /// </summary>
        private ColorRepresentation _colorRepresentation = ColorRepresentation.Uncalibrated;
        #endregion

        #region オーダーコントローラ用追加
        /// <summary>
        /// The parse calls share one image and its ID list and run in sequence. An exception in one
        /// of them skips every later call, while fields already set keep their values. A zero
        /// rational denominator or a malformed date string are examples of such an exception.
        /// Failure never reaches the caller: it is only written to Trace.
        /// </summary>
        public ExifMetadata(string in_path)
        {
            try
            {
                // The stream stays open for the whole lifetime of the Image, which GDI+ requires
                // for an image created from a stream, so every read happens inside both using
                // blocks.
                using (FileStream stream = File.OpenRead(in_path))
                {
                    // 画像読み込み
                    using (Image orgImage = System.Drawing.Image.FromStream(stream, false, false))
                    {
                        // A using variable is read-only and cannot be passed by ref, so the image
                        // is copied into a local that the Parse methods can take by ref.
                        Image orgFile = orgImage;

                        // プロパティリストの取得
                        int[] propList = orgFile.PropertyIdList;

                        // 解像度の取得
                        _width = (uint)orgFile.Width;
                        _height = (uint)orgFile.Height;
                        // Resolution is rounded to the nearest integer by adding 0.5 before the
                        // cast truncates: 71.9 becomes 72.4 and then 72.
                        _dpiX = (uint)(orgFile.HorizontalResolution + 0.5);
                        _dpiY = (uint)(orgFile.VerticalResolution + 0.5);

                        // 画像情報読み込み
                        ParseCameraModel(ref orgFile, ref propList);
                        ParseLensModel(ref orgFile, ref propList);
                        ParseSoftware(ref orgFile, ref propList);
                        ParseLensAperture(ref orgFile, ref propList);
                        ParseFocalLength(ref orgFile, ref propList);
                        ParseFocalLengthIn35mmFilm(ref orgFile, ref propList);
                        ParseIsoSpeed(ref orgFile, ref propList);
                        ParseOrientaion(ref orgFile, ref propList);
                        ParseExposureTime(ref orgFile, ref propList);
                        ParseColorRepresentation(ref orgFile, ref propList);
                        // DateTimeOriginal is parsed last, so if its string parsing throws, all
                        // the other tags have already been stored.
                        ParseDateTimeOriginal(ref orgFile, ref propList);
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, goes to the trace listeners.
                // The object is still created and keeps default values for the fields not reached.
                string logmsg = string.Format("ExifMetadata create failed: {0}", ex.ToString());
                Trace.WriteLine(logmsg);
            }
        }
        #endregion

        #region プロパティ (画像情報)
        /// <summary>
        /// 幅 (Exif Width)
        /// </summary>
        private uint _width;
        /// <summary>
        /// The constructor fills this from the decoded image's pixel width, not from an EXIF tag.
        /// </summary>
        public uint Width { get { return _width; } }

        /// <summary>
        /// 高さ (Exif Height)
        /// </summary>
        private uint _height;
        public uint Height { get { return _height; } }

        /// <summary>
        /// 水平解像度
        /// </summary>
        private uint _dpiX;

        /// <summary>
        /// 垂直解像度
        /// </summary>
        private uint _dpiY;
        #endregion

        #region オーダーコントローラ用追加
        /// <summary>
        /// モデル名
        /// </summary>
        public string CameraModel { get { return _cameraModel; } }

        /// <summary>
        /// レンズ名
        /// </summary>
        public string LensModel { get { return _lensModel; } }

        /// <summary>
        /// 作成ソフトウェア名
        /// </summary>
        public string Software { get { return _software; } }

        /// <summary>
        /// レンズ絞り
        /// </summary>
        public decimal? LensAperture { get { return _lensAperture; } }

        /// <summary>
        /// 焦点距離
        /// </summary>
        public decimal? FocalLength { get { return _focalLength; } }

        /// <summary>
        /// 35mm フィルム換算の焦点距離
        /// </summary>
        public decimal? FocalLengthIn35mm { get { return _focalLengthIn35mm; } }

        /// <summary>
        /// ISO 感度
        /// </summary>
        public ushort? IsoSpeed { get { return _isoSpeed; } }

        /// <summary>
        /// 露出時間 (銀塩換算時の管理値)
        /// </summary>
        public decimal? ExposureTime { get { return _exposureTime; } }

        /// <summary>
        /// 撮影日時
        /// </summary>
        public DateTime? DateImageTaken { get { return _dateTimeOriginal; } }

        /// <summary>
        /// 色空間
        /// </summary>
        public ColorRepresentation ColorRepresentation { get { return _colorRepresentation; } }

        /// <summary>
        /// 水平解像度
        /// </summary>
        public uint HorizontalResolution { get { return _dpiX; } }

        /// <summary>
        /// 垂直解像度
        /// </summary>
        public uint VerticalResolution { get { return _dpiY; } }

        /// <summary>
        /// 画像の向き
        /// </summary>
        public ushort? Orientaion { get { return _orientaion; } }
        #endregion


        #region プロパティ読み込み メソッド
        /// <summary>
        /// 符号なし有理数の解析
        /// </summary>
        /// <param name="exifValue">解析対象の EXIF Value</param>
        private decimal ParseUnsignedRational(ulong exifValue)
        {
            // An EXIF RATIONAL is two 32-bit unsigned values, numerator first. Read as a
            // little-endian UInt64, the numerator is in the low half and the denominator in the
            // high half. For example, numerator 1 and denominator 250 give 1/250 = 0.004. A zero
            // denominator throws DivideByZeroException, which the constructor catches.
            ulong lowInt = exifValue & 0xFFFFFFFF;
            ulong hiInt = (exifValue & 0xFFFFFFFF00000000) >> 32;

            return (decimal)lowInt / (decimal)hiInt;
        }

        //-- 符号の取得処理なしの暫定処理  --

        private decimal ParseSignedRational(long exifValue)
        {
            long lowInt = exifValue & 0xFFFFFFFF;
            long hiInt = (exifValue & 0x7FFFFFFF00000000) >> 32;

            return (decimal)lowInt / (decimal)hiInt;
        }

        /// <summary>
        /// 画像サイズ取得処理 (幅は、タグ 0xA002 - 高さは、タグ 0xA003)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseImageSize(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // 画像 幅
            pos = Array.IndexOf(in_pils, 40962);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                if (pItem.Type == 0x04)
                {
                    _width = BitConverter.ToUInt32(pItem.Value, 0);
                }
                else if (pItem.Type == 0x03)
                {
                    _width = BitConverter.ToUInt16(pItem.Value, 0);
                }
            }

            // 画像 高さ
            pos = Array.IndexOf(in_pils, 40963);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                if (pItem.Type == 0x04)
                {
                    _height = BitConverter.ToUInt32(pItem.Value, 0);
                }
                else if (pItem.Type == 0x03)
                {
                    _height = BitConverter.ToUInt16(pItem.Value, 0);
                }
            }
        }

        /// <summary>
        /// 画像の向き取得処理 (Orientation - ExifTag 274 - 0x0112)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseOrientaion(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // Orintaion
            pos = Array.IndexOf(in_pils, 274);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                if (pItem.Type == 0x03)
                {
                    // Orientation is accepted only as type 3 (SHORT); the first two bytes give the
                    // code, which PhotoView turns into a rotation angle.
                    _orientaion = BitConverter.ToUInt16(pItem.Value, 0);
                }
            }
        }
        #endregion


        #region オーダーコントローラ用追加
        /// <summary>
        /// モデル名(Model - ExifTag 272 - 0x0110) 
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseCameraModel(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // モデル名
            pos = Array.IndexOf(in_pils, 272);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                // Type 2 is ASCII. The value bytes include the terminating NUL, which Trim removes
                // together with any NUL padding at either end. Any other type leaves the field as
                // an empty string.
                if (pItem.Type == 0x02)
                {
                    _cameraModel = Encoding.ASCII.GetString(pItem.Value);
                    _cameraModel = _cameraModel.Trim(new char[] { '\0' });
                }
            }
        }

        /// <summary>
        /// レンズモデル名 (LensModel - ExifTag 42036 - 0xA434)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseLensModel(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // レンズ名  
            pos = Array.IndexOf(in_pils, 42036);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                // Same ASCII handling as the camera model; with no matching tag, LensModel stays
                // empty.
                if (pItem.Type == 0x02)
                {
                    _lensModel = Encoding.ASCII.GetString(pItem.Value);
                    _lensModel = _lensModel.Trim(new char[] { '\0' });
                }
            }
        }

        /// <summary>
        /// 作成ソフトウェア名 (Software - ExifTag 305 - 0x0131)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseSoftware(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // 作成ソフトウェア
            pos = Array.IndexOf(in_pils, 305);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                // Same ASCII handling; Software stays empty without a matching tag.
                if (pItem.Type == 0x02)
                {
                    _software = Encoding.ASCII.GetString(pItem.Value);
                    _software = _software.Trim(new char[] { '\0' });
                }
            }
        }

        /// <summary>
        /// レンズ絞り値 (FNumber  - ExifTag 33437 - 0x829D)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseLensAperture(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // レンズ絞り値  
            pos = Array.IndexOf(in_pils, 33437);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                // Type 5 is RATIONAL. Only the first 8 bytes are read, so an item with several
                // values yields its first element. For example, 28/10 gives 2.8.
                if (pItem.Type == 0x05)
                {
                    _lensAperture = ParseUnsignedRational(BitConverter.ToUInt64(pItem.Value, 0));
                }
            }
        }

        /// <summary>
        /// 焦点距離の解析 (FocalLength - ExifTag 37386 - 0x920A)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseFocalLength(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // 焦点距離  
            pos = Array.IndexOf(in_pils, 37386);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                // A RATIONAL in millimetres; for example, 500/10 becomes 50.
                if (pItem.Type == 0x05)
                {
                    _focalLength = ParseUnsignedRational(BitConverter.ToUInt64(pItem.Value, 0));
                }
            }
        }

        /// <summary>
        /// 35mm フィルム換算の焦点 (FocalLengthIn35mmFilm - ExifTag 41989 - 0xA405)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseFocalLengthIn35mmFilm(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // 35mm フィルム換算の焦点距離  
            pos = Array.IndexOf(in_pils, 41989);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                // This tag is a SHORT rather than a rational, so the integer is widened to decimal
                // directly. A tag of any other type leaves the value null.
                if (pItem.Type == 0x03)
                {
                    _focalLengthIn35mm = (decimal)BitConverter.ToUInt16(pItem.Value, 0);
                }
            }
        }

        /// <summary>
        /// 感光度 (ISO Speed Rating - ExifTag 34855 - 0x8827)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseIsoSpeed(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // 感光度  
            pos = Array.IndexOf(in_pils, 34855);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                // Only the first SHORT is read. A value of another type leaves IsoSpeed null, and
                // GetMedaDataText then omits it.
                if (pItem.Type == 0x03)
                {
                    _isoSpeed = BitConverter.ToUInt16(pItem.Value, 0);
                }
            }
        }

        /// <summary>
        /// 露出時間解析 (ExposureTime - ExifTag 33434 - 0x829A)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseExposureTime(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // 露出時間
            pos = Array.IndexOf(in_pils, 33434);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                // Seconds as a RATIONAL: 1/125 gives 0.008, which ExposureTimeConverter later
                // shows as "1/125" again.
                if (pItem.Type == 0x05)
                {
                    _exposureTime = ParseUnsignedRational(BitConverter.ToUInt64(pItem.Value, 0));
                }
            }
        }

        /// <summary>
        /// 色空間解析 (ColorRepresentation - ExifTag 40961 - 0xA001)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseColorRepresentation(ref Image in_org, ref int[] in_pils)
        {
            int pos;

            // 色空間
            pos = Array.IndexOf(in_pils, 40961);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                // Only a SHORT equal to 1 selects sRGB; any other value or type, or a missing tag,
                // leaves Uncalibrated.
                if (pItem.Type == 0x03 && BitConverter.ToUInt16(pItem.Value, 0) == 0x0001)
                {
                    _colorRepresentation = ColorRepresentation.sRGB;
                }
            }
        }

        /// <summary>
        /// Exif 撮影日時 (EXIFの::Exif::DateTimeOriginal - ExifTag 36867 - 0x9003)
        /// </summary>
        /// <param name="in_org">解析対象のイメージ</param>
        /// <param name="in_pils">解析対象のイメージの PropertyIdList</param>
        private void ParseDateTimeOriginal(ref Image in_org, ref int[] in_pils)
        {
            int pos;


            // 撮影日時
            pos = Array.IndexOf(in_pils, 36867);
            if (pos != -1)
            {
                PropertyItem pItem = in_org.PropertyItems[pos];

                if (pItem.Type == 0x02)
                {
                    // The ASCII value is read at fixed positions: year at 0, then month, day,
                    // hour, minute and second at offsets 5, 8, 11, 14 and 17. The single
                    // characters between fields are not checked. A string shorter than 19
                    // characters or a non-numeric field throws; the constructor catches this and
                    // the date stays null.
                    string dStr = Encoding.ASCII.GetString(pItem.Value);
                    _dateTimeOriginal = new DateTime(int.Parse(dStr.Substring(0, 4)), int.Parse(dStr.Substring(5, 2)), int.Parse(dStr.Substring(8, 2)),
                                                     int.Parse(dStr.Substring(11, 2)), int.Parse(dStr.Substring(14, 2)), int.Parse(dStr.Substring(17, 2)));
                }
            }
        }
        #endregion

        #region オーダーコントローラ用追加
        /// <summary>
        /// Builds one line in this order: camera model, aperture, exposure, ISO, focal length. Each
        /// part is prefixed with a space and the result trimmed, so absent parts leave no stray
        /// spaces. For example, with no model and only ISO 200 the result is "ISO200". Lens model,
        /// software, date and 35mm focal length are not included.
        /// </summary>
        public string GetMedaDataText()
        {
            string str = "";

            if (!string.IsNullOrEmpty(CameraModel))
            {
                str = CameraModel;
                
                str = str.Trim();
            }

            if (LensAperture != null)
            {
                LensApertureConverter lensApertureConverter = new LensApertureConverter();

                // The converter is called directly rather than through a binding, with the current
                // thread's culture. Concatenation calls ToString on the object it returns.
                str = str + " " + lensApertureConverter.Convert(LensAperture, typeof(string), null, System.Threading.Thread.CurrentThread.CurrentCulture);
                str = str.Trim();
            }

            if (ExposureTime != null)
            {
                ExposureTimeConverter exposureTimeConverter = new ExposureTimeConverter();

                str = str + " " + exposureTimeConverter.Convert(ExposureTime, typeof(string), null, System.Threading.Thread.CurrentThread.CurrentCulture);
                str = str.Trim();
            }

             if (IsoSpeed != null)
            {
                // ToString on the nullable gives the plain number with no space after the label,
                // e.g. "ISO400".
                str = str + " ISO" + IsoSpeed.ToString();

                str = str.Trim();
            }

            if (FocalLength != null)
            {
                FocalLengthConverter focalLengthConverter = new FocalLengthConverter();

                str = str + " " + focalLengthConverter.Convert(FocalLength, typeof(string), null, System.Threading.Thread.CurrentThread.CurrentCulture);
                str = str.Trim();
            }

            return str;
        }
        #endregion
    }

    //----------------------------------------------------------------------
    /// <summary>
    /// 露出時間値を文字列へ変換するクラス
    /// </summary>
    public class ExposureTimeConverter : IValueConverter
    {
        #region IValueConverter member(s)
        /// <summary>
        /// Values below one second are shown as a reciprocal rounded with Decimal.Round, which
        /// rounds halves to even. So 0.004 gives "1/250", 0.3 gives "1/3", and 0.4 gives "1/2"
        /// because 2.5 rounds to 2. One second or longer prints the decimal itself, so 2.5 stays
        /// "2.5". Null and zero return an empty string.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string str = string.Empty;

            if (value != null)
            {
                // The value must be a boxed decimal; a decimal? that has a value boxes as one,
                // which is how GetMedaDataText passes it.
                decimal val = (decimal)value;

                if (val != 0)
                {
                    if (val < 1)
                    {
                        val = Decimal.Round(1 / val);

                        str = string.Format("1/{0}", val.ToString());
                    }
                    else
                    {
                        str = string.Format("{0}", val.ToString());
                    }
                }
            }

            return str;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way; UnsetValue tells the binding engine that no value is
            // produced.
            return DependencyProperty.UnsetValue;
        }
        #endregion
    }

    /// <summary>
    /// 印刷サイズ変換クラス
    /// </summary>
    public class PhotoSizeConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects width and height as the first two values. Anything other than two boxed uint
        /// values, or a zero in either, gives an empty string; otherwise 640 and 480 give "640 x
        /// 480".
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Type type0 = values[0] != null ? values[0].GetType() : null;
            Type type1 = values[1] != null ? values[1].GetType() : null;

            if (type0 != typeof(uint) || type1 != typeof(uint) || values[0] == null || values[1] == null)
            {
                return (string.Empty);
            }
            else
            {
                uint width = (uint)values[0];
                uint height = (uint)values[1];

                if (width != 0 && height != 0)
                {
                    return (string.Format("{0} x {1}", width, height));
                }
                else
                {
                    return (string.Empty);
                }
            }
        }

        /// <summary>
        /// Reverses Convert: "640 x 480" splits on 'x' into "640 " and " 480", and uint.Parse
        /// accepts the surrounding spaces. An empty string gives two null entries. Text without an
        /// 'x', or with non-numeric parts, throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((string)value == string.Empty)
                return new object[2];

            string[] parts = new string[] { };
            parts = ((string)value).Split('x');

            return new object[] { uint.Parse(parts[0]), uint.Parse(parts[1]) };
        }
    }

    /// <summary>
    /// コピー数・印刷サイズ 変換クラス
    /// </summary>
    public class PhotoInfoConverter : IMultiValueConverter
    {
        /// <summary>
        /// Takes three values: a copy count, then width and height. A non-null copy count takes
        /// priority and is shown after the localized copies label from the resources. Only when the
        /// count is null does the "width x height" text appear, under the same rules as
        /// PhotoSizeConverter.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Type type1 = values[1] != null ? values[1].GetType() : null;
            Type type2 = values[2] != null ? values[2].GetType() : null;

            if (values[0] != null)
            {
                return (string.Format(SummarySheet.Properties.Resources.Str_Preview_Copies + " {0}", values[0]));
            }

            if (type1 != typeof(uint) || type2 != typeof(uint) || values[1] == null || values[2] == null)
            {
                return (string.Empty);
            }
            else
            {
                uint width = (uint)values[1];
                uint height = (uint)values[2];

                if (width != 0 && height != 0)
                {
                    return (string.Format("{0} x {1}", width, height));
                }
                else
                {
                    return (string.Empty);
                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported; ConvertBack always throws.
            throw new NotSupportedException();
        }
    }
}
