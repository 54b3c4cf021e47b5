/*
 * Turns a DataInf into a single string and back through one static PicDataSerializer set up with a
 * semicolon separator and a table of per-field delegate pairs. For nineteen DataInf fields, the
 * table holds a function that writes the field through DataSerializer tagged with a DataID number.
 * It also holds an action that reads the field back from a string array using the same number. The
 * two public extension methods only forward to that shared instance, so the table, the separator
 * and the DataID numbering define the format in both directions.
 */
using System;

using PRIVARA.OrderController.PIC;

namespace PRIVARA.OrderController.PrinterInterface.Printers.PIC
{
    /// <summary>
    /// Holds no per-call state; the only state is the readonly serializer, built once when the type
    /// initializes and shared by every call.
    /// </summary>
    internal static class DataInfSerializer
    {
        /// <summary>
        /// Each tuple pairs a Func&lt;DataInf,string&gt; with an Action&lt;DataInf,string[]&gt;,
        /// both naming the same field and the same DataID. The tuple is typed as Delegate, so the
        /// compiler does not check these signatures, and a mismatch would only show at run time.
        /// Pairs appear in DataID order, one per member, from ColorManagementEx (1) to PIMPrintable
        /// (19). To add a field, add a DataID member and a matching pair; a pair whose delegates
        /// used different IDs would write under one number and look under another.
        /// </summary>
        private static readonly PicDataSerializer _serializer = new PicDataSerializer()
        {
            Separator = ";",

            SerializeFunctions = new Tuple<Delegate, Delegate>[]
            {
                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stColorManagementEx, (int)DataID.ColorManagementEx);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stColorManagementEx = DataSerializer.Deserialize<ColorManagementEx>(in_data, (int)DataID.ColorManagementEx);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stSource, (int)DataID.Source);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stSource = DataSerializer.Deserialize<Source>(in_data, (int)DataID.Source);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stMargins, (int)DataID.Margins);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stMargins = DataSerializer.Deserialize<Margins>(in_data, (int)DataID.Margins);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stSourceOption, (int)DataID.SourceOption);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stSourceOption = DataSerializer.Deserialize<SourceOption>(in_data, (int)DataID.SourceOption);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stPage, (int)DataID.Page);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stPage = DataSerializer.Deserialize<Page>(in_data, (int)DataID.Page);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stInk, (int)DataID.Ink);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stInk = DataSerializer.Deserialize<Ink>(in_data, (int)DataID.Ink);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stMedia, (int)DataID.Media);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stMedia = DataSerializer.Deserialize<Media>(in_data, (int)DataID.Media);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stQuality, (int)DataID.Quality);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stQuality = DataSerializer.Deserialize<Quality>(in_data, (int)DataID.Quality);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stColorManagement, (int)DataID.ColorManagement);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stColorManagement = DataSerializer.Deserialize<ColorManagement>(in_data, (int)DataID.ColorManagement);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stRollAutocut, (int)DataID.RollAutocut);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stRollAutocut = DataSerializer.Deserialize<RollAutocut>(in_data, (int)DataID.RollAutocut);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stAdjustNoMargins, (int)DataID.AdjustNoMargins);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stAdjustNoMargins = DataSerializer.Deserialize<AdjustNoMargins>(in_data, (int)DataID.AdjustNoMargins);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stMultipage, (int)DataID.Multipage);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stMultipage = DataSerializer.Deserialize<Multipage>(in_data, (int)DataID.Multipage);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stMultipageOption, (int)DataID.MultipageOption);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stMultipageOption = DataSerializer.Deserialize<MultipageOption>(in_data, (int)DataID.MultipageOption);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stTrimMode, (int)DataID.TrimMode);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stTrimMode = DataSerializer.Deserialize<TrimMode>(in_data, (int)DataID.TrimMode);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stCopies, (int)DataID.Copies);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stCopies = DataSerializer.Deserialize<int>(in_data, (int)DataID.Copies);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stOrientation, (int)DataID.Orientation);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stOrientation = DataSerializer.Deserialize<Orientation>(in_data, (int)DataID.Orientation);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stRollLength, (int)DataID.RollLength);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stRollLength = DataSerializer.Deserialize<int>(in_data, (int)DataID.RollLength);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stBiDirectional, (int)DataID.BiDirectional);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stBiDirectional = DataSerializer.Deserialize<BiDirectional>(in_data, (int)DataID.BiDirectional);})
                    ),

                Tuple.Create<Delegate, Delegate>(
                    new Func<DataInf,string>( (in_inf) => {return DataSerializer.Serialize(in_inf.stPIMPrintable, (int)DataID.PIMPrintable);}),
                    new Action<DataInf, string[]>( (io_inf, in_data) => {io_inf.stPIMPrintable = DataSerializer.Deserialize<PIMPrintable>(in_data, (int)DataID.PIMPrintable);})
                    ),

                },
        };

        /// <summary>
        /// Forwards to the shared serializer with DataInf as the type argument, so the format comes
        /// from the pair table and separator above together with PicDataSerializer.
        /// </summary>
        public static String Serialize(this DataInf in_inf)
        {
            return _serializer.Serialize<DataInf>(in_inf);
        }

        /// <summary>
        /// This method is named Deserialize, while the dictionary variant in DataInfExSerializer is
        /// named DeserializeEx. Both extend String in the same namespace, so identical names and
        /// signatures would make a call such as text.Deserialize() ambiguous.
        /// </summary>
        public static DataInf Deserialize(this String in_inf)
        {
            // What a null or empty string produces is decided by PicDataSerializer; this method
            // adds no checks of its own.
            return _serializer.Deserialize<DataInf>(in_inf);
        }

        /// <summary>
        /// The numeric values are what DataSerializer receives as field tags in both directions,
        /// and they follow from declaration order because only UndefinedData has an explicit value.
        /// Inserting or reordering members renumbers everything after the change. For example, a
        /// member placed after Source would move Margins from 3 to 4, so strings written earlier
        /// would carry tags that no longer match their fields.
        /// </summary>
        private enum DataID
        {
            /// <summary>
            /// Zero is not used by the pair table, so real fields start at 1 and the default value
            /// of a DataID never names a field.
            /// </summary>
            UndefinedData = 0,
            /// <summary>
            /// Value 1; each following member is one higher, up to PIMPrintable at 19.
            /// </summary>
            ColorManagementEx,
            Source,
            Margins,
            SourceOption,
            Page,
            Ink,
            Media,
            Quality,
            ColorManagement,
            RollAutocut,
            AdjustNoMargins,
            Multipage,
            MultipageOption,
            TrimMode,
            /// <summary>
            /// Value 15; its field is read back with Deserialize&lt;int&gt;, as is RollLength at
            /// 17.
            /// </summary>
            Copies,
            Orientation,
            RollLength,
            BiDirectional,
            /// <summary>
            /// Value 19, the highest; a new field appended after it gets 20 without changing any
            /// existing number.
            /// </summary>
            PIMPrintable,
        }
    }
}
