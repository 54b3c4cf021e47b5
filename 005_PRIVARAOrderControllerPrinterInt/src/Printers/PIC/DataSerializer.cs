/*
 * Converts extension data records to and from a comma-separated line whose fields follow the
 * ValueIndex order: data ID, value, attribute, two options, paper width and paper height.
 * Serialize writes default-valued fields as empty text and drops trailing empty fields. The string
 * Deserialize reads missing or empty fields back as zero, so such values survive a round trip. The
 * array overload picks, from several such lines, the one whose first field equals a requested ID
 * and deserializes it.
 */
using System;
using System.Linq;
using System.Reflection.Emit;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    internal static class DataSerializer
    {
        /// <summary>
        /// Field positions in the serialized line; they must match the order of the array built in
        /// Serialize, because Deserialize reads each field by this index.
        /// </summary>
        private enum ValueIndex
        {
            DataID,
            Value,
            Attribute,
            Option1,
            Option2,
            PaperWidth,
            PaperHeight,
        }

        private const string VALUE_SEPARATOR = ",";

        /// <summary>
        /// PIC増設データをシリアライズを行います。
        /// </summary>
        /// <typeparam name="T">PIC増設データの値の型</typeparam>
        /// <param name="in_data">増設対象</param>
        /// <returns>値</returns>
        public static string Serialize<T>(this PRIVARA.OrderController.PIC.Data<T> in_data, int in_dataID = 0) where T : struct
        {
            // A null record yields an empty string, which the string Deserialize turns back into
            // ID 0 and a null record.
            if (in_data == null)
            {
                return string.Empty;
            }

            // The ID is written with ToString rather than GetValue, so it is never empty, and a
            // non-null record always gives at least one field, e.g. "0".
            string[] values = new string[]
            {
                in_dataID.ToString(),
                GetValue(in_data.nValue),
                GetValue(in_data.lAttribute),
                GetValue(in_data.nOption1),
                GetValue(in_data.nOption2),
                GetValue(in_data.stPaperSize.width),
                GetValue(in_data.stPaperSize.height),
            };

            // 後ろから見て初めて値を持っている部分から値を取得するIEnumerableを生成
            var backwardValues = values.Reverse().SkipWhile(v => string.IsNullOrEmpty(v)).Reverse();

            // Trailing empty fields are removed but inner ones stay as empty fields: ID 3, value
            // 0, attribute 7 and everything else zero gives "3,,7", while ID 3 with only value 5
            // gives "3,5".
            return string.Join(VALUE_SEPARATOR, backwardValues);
        }

        /// <summary>
        /// PIC増設データをデシリアライズを行います。
        /// </summary>
        /// <typeparam name="T">PIC増設データの値の型</typeparam>
        /// <param name="in_data">デシリアライズしたい文字列</param>
        /// <returns>デシリアライズしたPIC増設データ</returns>
        public static Tuple<int, PRIVARA.OrderController.PIC.Data<T>> Deserialize<T>(this string in_data) where T : struct
        {
            // Null and empty input both give ID 0 with a null record.
            if (string.IsNullOrEmpty(in_data))
            {
                return Tuple.Create(0, (PRIVARA.OrderController.PIC.Data<T>)null);
            }

            // StringSplitOptions.None keeps empty fields so that each position still lines up with
            // ValueIndex.
            var values = in_data.Split(new string[] { VALUE_SEPARATOR }, StringSplitOptions.None);

            // プロパティ生成
            int dataID = GetValue<int>(values, (int)ValueIndex.DataID);
            // Each field is parsed with long.Parse and then narrowed. A non-numeric field throws
            // FormatException, and a number out of range for int or short throws OverflowException
            // from Convert.ChangeType.
            var instance = new PRIVARA.OrderController.PIC.Data<T>
            {
                nValue = GetValue<int>(values, (int)ValueIndex.Value),
                lAttribute = GetValue<int>(values, (int)ValueIndex.Attribute),
                nOption1 = GetValue<short>(values, (int)ValueIndex.Option1),
                nOption2 = GetValue<short>(values, (int)ValueIndex.Option2),
                stPaperSize = new PRIVARA.OrderController.PIC.LongSize
                {
                    width = GetValue<int>(values, (int)ValueIndex.PaperWidth),
                    height = GetValue<int>(values, (int)ValueIndex.PaperHeight)
                },
            };

            return Tuple.Create(dataID, instance);
        }

        /// <summary>
        /// PIC増設データをデシリアライズを行います。
        /// </summary>
        /// <typeparam name="T">PIC増設データの値の型</typeparam>
        /// <param name="in_data">デシリアライズしたい文字列の配列</param>
        /// <param name="in_dataID">PIC増設データのID</param>
        /// <returns>指定したPIC増設データ</returns>
        public static PRIVARA.OrderController.PIC.Data<T> Deserialize<T>(this string[] in_data, int in_dataID) where T : struct
        {
            // Only the first field of each line is split off and parsed with int.Parse, so every
            // line checked must start with an integer or FormatException is thrown. If no line
            // matches, FirstOrDefault gives null, the string Deserialize returns a null record for
            // it, and this method returns null.
            return in_data.FirstOrDefault(d => in_dataID == int.Parse(d.Split(new string[] { VALUE_SEPARATOR }, 2, StringSplitOptions.None).FirstOrDefault()))
                          .Deserialize<T>().Item2;
        }

        /// <summary>
        /// PIC増設データの値を文字列に変換します。
        /// </summary>
        /// <typeparam name="T">PIC増設データの値の型</typeparam>
        /// <param name="in_value">PIC増設データの値</param>
        /// <returns>PIC増設データの値の文字列</returns>
        private static string GetValue<T>(this T in_value) where T : struct
        {
            // A default value such as 0 becomes an empty field, which Serialize can then trim from
            // the end.
            if (!in_value.Equals(default(T)))
            {
                return in_value.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// PIC増設データの値の文字列から値を取得します。
        /// </summary>
        /// <typeparam name="T">PIC増設データの値の型</typeparam>
        /// <param name="in_values">PIC増設データの値の文字列一覧</param>
        /// <param name="in_index">値の文字列を取得したいインデックス</param>
        /// <returns>指定したインデックスの値</returns>
        private static T GetValue<T>(this string[] in_values, int in_index) where T : struct
        {
            // ElementAtOrDefault returns null for an index past the end, so a line shortened by
            // trailing trimming yields defaults for the missing fields.
            var value = in_values.ElementAtOrDefault(in_index);
            if (!string.IsNullOrEmpty(value))
            {
                return (T)Convert.ChangeType(long.Parse(value), typeof(T));
            }

            return default(T);
        }
    }
}
