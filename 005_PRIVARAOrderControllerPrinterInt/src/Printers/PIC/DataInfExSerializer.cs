/*
 * Converts int-keyed Data<int> dictionaries to one semicolon-joined string and back, passing each
 * entry and its key through DataSerializer.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using PRIVARA.OrderController.PIC;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    internal static class DataInfExSerializer
    {
        public static String Serialize(this IDictionary<int,Data<int>> in_inf)
        {
            if(in_inf == null)
            {
                return string.Empty;
            }

            // Sorting by key keeps the output stable; an empty dictionary gives an empty string,
            // which DeserializeEx returns as null.
            return string.Join(DATA_SEPARATOR, in_inf.OrderBy(i=>i.Key).Select(i=>DataSerializer.Serialize<int>(i.Value, i.Key)));
        }

        public static IDictionary<int,Data<int>> DeserializeEx(this String in_inf)
        {
            if (string.IsNullOrEmpty(in_inf))
            {
                return null;
            }

            var values = in_inf.Split(new string[] { DATA_SEPARATOR }, StringSplitOptions.None);

            // Each piece is parsed twice, once for the key and once for the value; a repeated key
            // makes ToDictionary throw.
            return values.ToDictionary(k => DataSerializer.Deserialize<int>(k).Item1, v => DataSerializer.Deserialize<int>(v).Item2);
        }

        private const String DATA_SEPARATOR = ";";
    }
}
