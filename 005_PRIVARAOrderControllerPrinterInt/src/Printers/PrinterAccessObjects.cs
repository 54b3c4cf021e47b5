/*
 * Keeps two maps, printer ID to printer type and printer type to one shared Printer object, so all
 * printers of a type are served by the same object. The constructor creates the objects for four
 * types and pins ID 1 to FileSave. Initialize adds the connected printers' IDs and initializes
 * each object; GetPrinter resolves an ID to its object; Finalize closes each registered printer,
 * empties the ID map except for ID 1 and finalizes the objects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.Properties;
using PRIVARA.OrderController.PrinterInterface.Printers.DummyPrinter;
using PRIVARA.OrderController.PrinterInterface.Printers.Clipper;
using PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries;
using PRIVARA.OrderController.PrinterInterface.Printers.KayakSeries.KayakB;
using PRIVARA.OrderController.PrinterInterface.Printers.PIC;
using PRIVARA.OrderController.PrinterInterface.Utilities;

namespace PRIVARA.OrderController.PrinterInterface.Printers
{
    //<summary>
    // Printer機種クラスのIDの登録
    //
    // Initialize();
    // Finalize();
    // Register();
    // Unregister();
    // GetPrinter();
    // PrinterIDs();
    // PrinterModels();
    //</summary>
    internal class PrinterAccessObjects
    {
        // プリンターIDに対するプリンター機種を保持
        private readonly IDictionary<long, Printer.Type> _PrinterTypes =
            new ConcurrentDictionary<long, Printer.Type>();

        // 機種タイプに対するプリンターオブジェクトを保持
        private readonly IDictionary<Printer.Type, Printer> _PrinterObjects =
            new ConcurrentDictionary<Printer.Type, Printer>();

        // プリンターIDのコレクション

        public IEnumerable<long> PrinterIDs => _PrinterTypes.Keys;

        // プリンター機種のコレクション

        public IEnumerable<Printer> PrinterModels => _PrinterObjects.Values;

        public PrinterAccessObjects()
        {
            // ID 1 is registered before any caller can register it, and Unregister never removes
            // it, so it always resolves to FileSave.
            Register(1, Printer.Type.FileSave);

            _PrinterObjects.Add(Printer.Type.FileSave, new PrintServer());
            _PrinterObjects.Add(Printer.Type.ClipperB, new Clipper.ClipperB());
            _PrinterObjects.Add(Printer.Type.KayakB, new Kayak(new KayakBDef(), new KayakBErrorHelper()));
            _PrinterObjects.Add(Printer.Type.PIC, new PicPrinter());
        }

        // PrinterAccessObjectsクラスのイニシャライザ

        public int Initialize(Printer.ProgressDelegate in_Progress,
            Printer.StateChangeDelegate in_StateChange,
            Printer.ErrorNotifyDelegate in_ErrorNotify,
            IEnumerable<Printer.ConnectionInfo> in_connectPrinters)
        {
            if (null != in_connectPrinters)
            {
                // ToDictionary throws ArgumentException if two connections share an ID; IDs that
                // are already registered keep their existing type.
                var pair = in_connectPrinters.ToDictionary(k => k.ID, v => v.Type);
                _PrinterTypes.Add(pair);
            }

            var results = new HashSet<int>();
            foreach (var po in _PrinterObjects)
            {
                var result = po.Value.Initialize(in_Progress, in_StateChange, in_ErrorNotify, in_connectPrinters);
                results.Add(result);
            }

            // Returns 0 if the set is empty or any object returned 0; otherwise one of the nonzero
            // codes, e.g. {0, -5} gives 0 and {-5} gives -5.
            return results.GetValueOrFirst(0);
        }

        // PrinterAccessObjectsクラスのファイナライザ

        public int Finalize()
        {
            // Entries can be removed during this enumeration because the map is a
            // ConcurrentDictionary.
            foreach (var pair in _PrinterTypes)
            {
                var id = pair.Key;
                var type = pair.Value;
                Printer printer;
                if (_PrinterObjects.TryGetValue(type, out printer))
                {
                    // A registered ID whose type has no object is unregistered without being
                    // closed.
                    printer.ClosePrinter(id);
                }
                Unregister(pair.Key);
            }

            foreach (var po in _PrinterObjects)
            {
                po.Value.Finalize();
            }

            return 0;
        }

        // 指定したプリンターIDのPrinterオブジェクトを取得する
        // 該当するPrinterオブジェクトが存在しない場合はnullを返却する

        public Printer GetPrinter(long in_printerID, Printer.Type in_printerType = Printer.Type.Undefined)
        {
            // A supplied type registers the ID only if it is new; an existing mapping wins over
            // the argument.
            if (in_printerType != Printer.Type.Undefined)
            {
                Register(in_printerID, in_printerType);
            }

            var printerType = _PrinterTypes.ContainsKey(in_printerID)
                ? _PrinterTypes[in_printerID]
                : Printer.Type.Undefined;

            // An unknown ID falls back to Undefined, which has no object, so null is returned.
            if (!_PrinterObjects.ContainsKey(printerType))
            {
                return null;
            }

            return _PrinterObjects[printerType];
        }

        // 指定したプリンターIDのPrinterオブジェクトを登録する

        public void Register(long in_printerID, Printer.Type in_printerType)
        {
            // The first registration wins; a later call with another type for the same ID is
            // ignored.
            if (!_PrinterTypes.ContainsKey(in_printerID))
            {
                _PrinterTypes.Add(in_printerID, in_printerType);
            }
        }

        public void Unregister(long in_printerID)
        {
            if (_PrinterTypes.ContainsKey(in_printerID) && in_printerID != 1)
            {
                _PrinterTypes.Remove(in_printerID);
            }
        }
    }
}
