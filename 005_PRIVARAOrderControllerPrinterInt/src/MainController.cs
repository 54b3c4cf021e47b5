/*
 * Turns database change notifications into queued work and runs that work one item per timer tick.
 * Changes to the order, image and app-utility tables are mapped to a processing kind and placed on
 * `_Queue`. `MonitoringQueueTimer_Tick` then hands each kind to order processing, to image
 * processing (skipped while printing is stopped), or to a refresh of the stop flag and printer
 * supply state. `Initialize` must run first: it sets up the printer SDK with the processor
 * callbacks, hooks and starts database watching, starts the timer, and reads the initial stop
 * state. `Finalize` undoes these steps. The supply-state delegate is built in the constructor and
 * subscribed to a static `OrderProcessor` event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Maintenance;
using PRIVARA.OrderController.PrinterInterface.Orders;
using PRIVARA.OrderController.PrinterInterface.Printers;
using PRIVARA.OrderController.PrinterInterface.Properties;
using PRIVARA.OrderController.PrinterInterface.Utilities;

using Log = PRIVARA.OrderController.Logging.Log;
using LogLevel = PRIVARA.OrderController.Logging.LogLevel;
using DBValue = PRIVARA.OrderController.DB.DBValue;
using OrderDBAccessor = PRIVARA.OrderController.DB.OrderDBAccessor;
using Printer = PRIVARA.OrderController.PrinterInterface.Printers.Printer;


namespace PRIVARA.OrderController.PrinterInterface {
    internal class MainController {
        /// <summary>
        /// Single adapter used for every database read and write here, including the change
        /// notifications that feed `_Queue`.
        /// </summary>
        private DBAccessAdapter _DB = new DBAccessAdapter("");
        private OrderProcessor _Processor = new OrderProcessor();
        private MaintenanceProcessor _Maintenance = new MaintenanceProcessor();

        /// <summary>
        /// Pending work kinds. `OnOrderUpdate`, `StopOrStartPrinting` and the retry and continue
        /// paths in the tick fill it, and each tick takes out at most one entry.
        /// </summary>
        private NonDuplicationQueue<ProcessingType> _Queue = new NonDuplicationQueue<ProcessingType>();
        /// <summary>
        /// A DispatcherTimer raises Tick on its dispatcher thread, so queue processing runs one
        /// tick at a time and never overlaps itself.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _MonitoringQueueTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.Normal);
        /// <summary>
        /// Cached result of `_DB.IsPrintStopped()`. Only `StopOrStartPrinting` changes it, and the
        /// tick reads it to decide whether Image entries are processed.
        /// </summary>
        private bool _IsPrintStopped = false;

        /// <summary>
        /// Kept in a field so the same delegate instance is both subscribed to `OrderProcessor` and
        /// called by `UpdatePrinterState`.
        /// </summary>
        private readonly Action<long> UpdatePrinterStateProc;

        public MainController() {
            // Reads supply info for one printer and writes ink and paper state to the database. A
            // non-zero SDK result, or a struct still equal to its default, skips the write.
            UpdatePrinterStateProc = (in_printerID) => {
                Printer.SupplyInfo info = new Printer.SupplyInfo();
                int ret = PrinterAccessor.GetSupplyInfo(in_printerID, out info);
                if (ret == 0 && !info.Equals(default(Printer.SupplyInfo))) {
                    var inks = info.Ink.Select(i => Tuple.Create((Int64)i.Color, (Int64)i.State));
                    var remainingInk = info.Ink.Select(i => Tuple.Create((Int64)i.Color, i.Remaining));
                    // Only trays with a positive loaded width are kept. `areas` and
                    // `remainingPapers` both come from this filtered sequence, so their entries
                    // stay in the same tray order.
                    var papers = info.Paper.Where(i => 0 < i.Loaded.Width);
                    var areas = papers.Select(i => Tuple.Create(i.AppSurface, i.Loaded));
                    var remainingPapers = papers.Select(i => Tuple.Create(i.AppSurface, i.Remaining));
                    ret = _DB.UpdatePrinterState(in_printerID, inks, remainingInk, areas, remainingPapers);
                    if (ret != 0) {
                        Log.OutputLog(LogLevel.Error, "Update printer state failure.[{0}] Ink[{1}] Paper[{2}]", in_printerID, remainingInk, remainingPapers);
                    }
                }
            };

            OrderProcessor.UpdatePrinterStateProc += UpdatePrinterStateProc;
        }

        /// <summary>
        /// Only Regist and Update changes produce work. Other update types and other tables leave
        /// the kind Unknown, and nothing is queued. Example: `T_ORDER` with Update queues `Order`;
        /// `T_IMAGE` with any other update type queues nothing.
        /// </summary>
        private void OnOrderUpdate(OrderDBAccessor.TableID table, OrderDBAccessor.UpdateType type) {
            var processing = ProcessingType.Unknown;
            switch (table) {
                case OrderDBAccessor.TableID.T_IMAGE: {
                    if (type == OrderDBAccessor.UpdateType.Regist || type == OrderDBAccessor.UpdateType.Update) {
                        processing = ProcessingType.Image;
                    }
                }
                break;
                case OrderDBAccessor.TableID.T_APP_UTILITY: {
                    if (type == OrderDBAccessor.UpdateType.Regist || type == OrderDBAccessor.UpdateType.Update) {
                        processing = ProcessingType.AppUtility;
                    }
                }
                break;
                case OrderDBAccessor.TableID.T_ORDER: {
                    if (type == OrderDBAccessor.UpdateType.Regist || type == OrderDBAccessor.UpdateType.Update) {
                        processing = ProcessingType.Order;
                    }
                }
                break;
                default: {
                    processing = ProcessingType.Unknown;
                }
                break;
            }

            if (processing != ProcessingType.Unknown) {
                _Queue.Enqueue(processing);
            }
        }

        /// <summary>
        /// An entry that throws is queued again, so it is retried on a later tick. Whether it
        /// succeeded or failed, `Image` is queued once more while the processor reports more image
        /// work, which spreads image processing across ticks.
        /// </summary>
        private void MonitoringQueueTimer_Tick(Object sender, EventArgs e) {
            if (0 != _Queue.Count) {
                var processing = _Queue.Dequeue();
                try {
                    switch (processing) {
                        case ProcessingType.Order: {
                            _Processor.ProcessOrder();
                        }
                        break;
                        case ProcessingType.Image: {
                            // While printing is stopped, Image entries are dequeued and dropped.
                            // `StopOrStartPrinting` queues `Image` again when printing resumes.
                            if (!_IsPrintStopped) {
                                _Processor.ProcessImage();
                            }
                        }
                        break;
                        case ProcessingType.AppUtility: {
                            // The stop flag is refreshed before the printer state update, so the
                            // same app-utility change both applies a stop or start and answers any
                            // state request.
                            StopOrStartPrinting();
                            UpdatePrinterState();
                        }
                        break;
                    }
                }
                catch (Exception ex) {
                    _Queue.Enqueue(processing);
                    Log.OutputLog(LogLevel.Error, ex);
                }

                if (_Processor.IsContinueImageProcessing) {
                    _Queue.Enqueue(ProcessingType.Image);
                }
            }
        }

        /// <summary>
        /// Reads the stop flag and reports to the database that the app command was received. On
        /// resume it queues `Image`, so waiting images restart without needing a new image-table
        /// change.
        /// </summary>
        private void StopOrStartPrinting() {
            _IsPrintStopped = _DB.IsPrintStopped();
            _DB.NotifyAppComReceived();
            if (_IsPrintStopped) {
                Log.OutputLog(LogLevel.Normal, "Stop printing.");
            }
            else {
                _Queue.Enqueue(ProcessingType.Image);
                Log.OutputLog(LogLevel.Normal, "Start printing.");
            }
        }

        /// <summary>
        /// Does nothing unless the database has the RequestUpdatePrinterState trigger set. When it
        /// is set, each printer returned for `in_isOrdinaryOnly: true` is refreshed in turn.
        /// </summary>
        private void UpdatePrinterState() {
            if (null != UpdatePrinterStateProc) {
                if (_DB.IsAppUtilTriggered(DBValue.AppTrigger.RequestUpdatePrinterState)) {
                    var printerIds = _DB.GetPrinterIDs(in_isOrdinaryOnly: true);
                    foreach (var id in printerIds) {
                        UpdatePrinterStateProc(id);
                    }
                }
            }
        }

        #region API
        /// <summary>
        /// Returns 0 on success, the SDK or watch result code when that step fails, and -100 on any
        /// exception. An early failure returns before the timer is started, so no queue processing
        /// runs.
        /// </summary>
        public int Initialize() {
            try {
                Log.DeleteLogFiles(30);

                int ret = 0;

                // LINQ Select is deferred, so this projection runs only when
                // `PrinterAccessor.Initialize` enumerates `infos`.
                var infos = _DB.GetPrinterInfos().Select(i=>new Printer.ConnectionInfo { 
                    ID = i.PrinterID,
                    Name = i.PrinterName,
                    Type = (Printer.Type)i.PrinterType
                });
                ret = PrinterAccessor.Initialize(OrderProcessor.Progress, OrderProcessor.StateChange, MaintenanceProcessor.ErrorNotify, infos);
                if (0 != ret) {
                    Log.OutputLog(LogLevel.Error, "SDK Initialize Failure. result={0}", new object[] { ret });
                    return ret;
                }

                // The handler is assigned before `StartWatching`, so notifications raised once
                // watching begins reach `OnOrderUpdate`.
                _DB.OrderUpdate = OnOrderUpdate;
                ret = _DB.StartWatching();
                if (0 != ret) {
                    Log.OutputLog(LogLevel.Error, "DB StartWatching Failure. result={0}", new object[] { ret });
                    return ret;
                }

                _MonitoringQueueTimer.Interval = Settings.Default.TimerInterval;
                _MonitoringQueueTimer.Tick += new EventHandler(MonitoringQueueTimer_Tick);
                _MonitoringQueueTimer.Start();

                _Maintenance.InitPrinterInfo();
                _Maintenance.SetSurfaceInfos();
                // Initial read of the stop state. If printing is not stopped, `Image` is queued so
                // pending images are handled on the first ticks.
                StopOrStartPrinting();
                return 0;
            }
            catch (Exception ex) {
                Log.OutputLog(LogLevel.Error, ex);
                return -100;
            }
        }

        /// <summary>
        /// Stops the timer and detaches the handler only when the timer is running. An SDK finalize
        /// failure is logged, but the method still returns 0; only an exception returns -100.
        /// </summary>
        public int Finalize() {
            try {
                if(_MonitoringQueueTimer.IsEnabled) {
                    _MonitoringQueueTimer.Stop();
                    // A new delegate built from the same instance method compares equal to the one
                    // added, so this `-=` removes the earlier subscription.
                    _MonitoringQueueTimer.Tick -= new EventHandler(MonitoringQueueTimer_Tick);
                }
                _DB.StopWatching();
                int ret = PrinterAccessor.Finalize();
                if (0 != ret) {
                    Log.OutputLog(LogLevel.Error, "SDK Finalize Failure. result={0}", new object[] { ret });
                }

                return 0;
            }
            catch (Exception ex) {
                Log.OutputLog(LogLevel.Error, ex);
                return -100;
            }
        }

        /// <summary>
        /// Passes the SDK result code through and converts each model's type to Int64 for the
        /// caller.
        /// </summary>
        public int GetPrinterModels(out IEnumerable<Tuple<string, Int64>> out_models) {
            IEnumerable<Printer.ConnectionInfo> models = null;
            int ret = PrinterAccessor.GetConnectedPrinterModels(out models);
            out_models = models.Select(m => Tuple.Create(m.Name, (Int64)m.Type));
            return ret;
        }

        /// <summary>
        /// Printer surface infos are reapplied only when the reset returns 0. An exception sets the
        /// result to -100.
        /// </summary>
        public int UpdatePrinters() {
            int ret = default(int);
            try {
                ret = _Maintenance.ResetPrinters();
                if (ret == 0) {
                    _Maintenance.SetSurfaceInfos();
                }
            }
            catch (Exception ex) {
                ret = -100;
                Log.OutputLog(LogLevel.Error, ex);
            }
            return ret;
        }
        /// <summary>
        /// Direct pass-through to the SDK; exceptions are not caught here.
        /// </summary>
        public int Operate(Int64 in_printerID, OperationType in_operation
            , IEnumerable<object> in_args, out IEnumerable<object> out_retValues) {
            return PrinterAccessor.Operate(in_printerID, in_operation, in_args, out out_retValues);
        }
        #endregion

        /// <summary>
        /// Unknown marks a table change that needs no work; `OnOrderUpdate` never queues it.
        /// </summary>
        private enum ProcessingType {
            Unknown = 0,
            Order = 1,
            Image = 2,
            AppUtility = 3,
        }
    }
}
