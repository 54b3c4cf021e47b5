/*
 * Extension methods that turn a paper width or length, held in millimetres, into display text.
 * Each first asks the application's config for a display string. Only when that comes back null or
 * empty does it fall back to the shared MmInchConverter, called with parameter "0" and the current
 * thread culture.
 */
using System;
using System.Text;
using System.Threading;
using PRIVARA.OrderController.DB.Config;
using PRIVARA.OrderController.Judgement;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// long型(Int64)への拡張メソッドです。
    /// </summary>
    static class LongExtensions
    {
        /// <summary>
        /// 用紙幅(ミリ換算)から指定した言語に応じて、表示用にフォーマットした文字列へ変換します。
        /// </summary>
        /// <param name="in_width">保持している用紙幅(ミリ換算)</param>
        /// <returns>表示フォーマット化した用紙幅を返却します。</returns>
        static public string ToDispWidth(this long in_width)
        {
            // App.Current must already hold a loaded AppConfig, because it is read on every call
            // before the converter is considered.
            string dispWidth = App.Current.AppConfig.PaperWidthDispValue(in_width);

            // null または、 String.Empty の場合
            if (String.IsNullOrEmpty(dispWidth))
            {
                // それ以外に変換が失敗した場合は選択言語に関係なくミリで表示する。
                dispWidth = _converter.Convert(
                    in_width,
                    typeof(string),
                    "0",
                    Thread.CurrentThread.CurrentCulture) as string;
            }

            return dispWidth;
        }

        /// <summary>
        /// 用紙長(ミリ換算)から指定した言語に応じて、表示用にフォーマットした文字列へ変換します。
        /// </summary>
        /// <param name="in_length">保持している用紙長(ミリ換算)</param>
        /// <returns>表示フォーマット化した用紙長を返却します。</returns>
        static public string ToDispLength(this long in_length)
        {
            // This is the same two-step lookup as ToDispWidth, but through PaperLenDispValue; keep
            // the two methods in step when changing either.
            string dispLength = App.Current.AppConfig.PaperLenDispValue(in_length);

            // null または、 String.Empty の場合
            if (String.IsNullOrEmpty(dispLength))
            {
                // それ以外に変換が失敗した場合は選択言語に関係なくミリで表示する。
                dispLength = _converter.Convert(
                    in_length,
                    typeof(string),
                    "0",
                    Thread.CurrentThread.CurrentCulture) as string;
            }

            return dispLength;
        }

        /// <summary>
        /// ミリインチ変換コンバータ
        /// </summary>
        private static readonly MmInchConverter _converter = new MmInchConverter();
    }
}
