using System;
using System.Linq;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    /// <summary>
    /// Converts an object to separator-joined text and back through the delegate pairs in
    /// SerializeFunctions.
    /// </summary>
    internal class PicDataSerializer
    {
        /// <summary>
        /// The value separator
        /// </summary>
        public string Separator { get; set; }

        /// <summary>
        /// Item1 : Serialize delegate,
        /// Item2 : Deserialize delegate (DON'T USE LANDA-EXPRESSION!!!)
        /// </summary>
        public Tuple<Delegate, Delegate>[] SerializeFunctions { get; set; }

        /// <summary>
        /// シリアライズを行います。
        /// </summary>
        /// <typeparam name="T">シリアライズ対象</typeparam>
        /// <param name="in_data">増設対象</param>
        /// <returns>値</returns>
        public string Serialize<T>(T in_data) where T : class
        {
            if (in_data == null)
            {
                return string.Empty;
            }

            // Each serialize delegate must return a string. Null or empty results are left out and
            // take no position in the output.
            var vals = SerializeFunctions.Select(f => (string)f.Item1.DynamicInvoke(in_data))
                                         .Where(s => !string.IsNullOrEmpty(s));
            return string.Join(Separator, vals);
        }

        /// <summary>
        /// デシリアライズを行います。
        /// </summary>
        /// <typeparam name="T">デシリアライズ対象</typeparam>
        /// <param name="in_data">増設対象</param>
        /// <returns>値</returns>
        public T Deserialize<T>(string in_data) where T : class, new()
        {
            if (string.IsNullOrEmpty(in_data))
            {
                // Null or empty text gives null.
                return default(T);
            }

            var data = new T();
            // None keeps empty entries. Each deserialize delegate gets the new object and the
            // whole array, and reads its own entries.
            var values = in_data.Split(new string[] { Separator }, StringSplitOptions.None);
            SerializeFunctions.ToList().ForEach(f => f.Item2.DynamicInvoke(data, values));

            return data;
        }
    }
}
