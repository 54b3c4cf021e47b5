using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;
using static PRIVARA.OrderController.DB.DBValue;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 注文一覧のビューモデル: the open orders (V_ORDER_LIST) and the printers of the main window,
    /// reloaded when the database says their tables changed, and the changes the window makes.
    /// </summary>
    public class OrderListViewModel : INotifyPropertyChanged
    {
        private enum OrderListSQL
        {
            OrderList,
            PrinterList,
            ChangeOrderStatus,
            ChangeOrderSubStatus,
            CancelOrder,
            GetChildOrder,
            SetOrderPriority,
            UpdateMediaWritingStatus,
            GetOrderImagePaths,
            GetAppCommunication,
            RequestStartStop,
            RequestUpdatePrinterState,
            DBOptimization,
        }

        private const string SQLFile = "OrderController.OrderList.xml";

        private readonly OrderDBAccessor _db = new OrderDBAccessor();
        private DataView _orderListDataView;
        private DataView _printerListDataView;
        private long _totalPrintNum;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary> Raised before the order list is loaded again. </summary>
        public event Action OrderListChanging;

        /// <summary> Raised once the order list has been loaded again. </summary>
        public event Action OrderListChanged;

        /// <summary> Raised before the printer list is loaded again. </summary>
        public event Action PrinterListChanging;

        /// <summary> Raised once the printer list has been loaded again. </summary>
        public event Action PrinterListChanged;

        /// <summary> The settings the window works with. </summary>
        public ConfigTableAdapter config;

        public OrderListViewModel()
        {
            _db.SQLDefFile = Path.Combine(ConfigurationManager.AppSettings["SQLFolder"], SQLFile);
        }

        /// <summary> V_ORDER_LIST, with the DISPLAY_DELIVERY_TIME the window fills in. </summary>
        public DataView OrderListDataView
        {
            get { return _orderListDataView; }
            private set { _orderListDataView = value; OnPropertyChanged("OrderListDataView"); }
        }

        public DataView PrinterListDataView
        {
            get { return _printerListDataView; }
            private set { _printerListDataView = value; OnPropertyChanged("PrinterListDataView"); }
        }

        /// <summary> Prints made in the current summary period. </summary>
        public long TotalPrintNum
        {
            get { return _totalPrintNum; }
            private set { _totalPrintNum = value; OnPropertyChanged("TotalPrintNum"); }
        }

        /// <summary> Loads both lists and starts watching the database. </summary>
        public void Initialize()
        {
            _db.OrderUpdate += OnOrderUpdate;
            UpdateOrderList();
            UpdatePrinterList();
            EnableWatchingUpdate(true);
        }

        /// <summary> Pauses (false) or resumes (true) the reloading on database changes. </summary>
        public void EnableWatchingUpdate(bool in_enable)
        {
            if (in_enable)
            {
                _db.StartWatchingUpdate(OrderDBAccessor.WatchingType.All, OrderDBAccessor.DefaultUpdatePolingSpan, Dispatcher.CurrentDispatcher);
            }
            else
            {
                _db.EndWatchingUpdate();
            }
        }

        public void UpdateOrderList()
        {
            OrderListChanging?.Invoke();
            var view = _db.Execute(OrderListSQL.OrderList.ToString()) as DataView;
            if (null != view)
            {
                view.Table.Columns.Add("DISPLAY_DELIVERY_TIME", typeof(DateTime));
                OrderListDataView = view;
            }
            OrderListChanged?.Invoke();
        }

        public void UpdatePrinterList()
        {
            PrinterListChanging?.Invoke();
            var view = _db.Execute(OrderListSQL.PrinterList.ToString()) as DataView;
            if (null != view)
            {
                PrinterListDataView = view;
            }
            PrinterListChanged?.Invoke();
        }

        public void UpdateTotalNum()
        {
            TotalPrintNum = Sum.GetTotalPrintCount();
        }

        public void BeginTransaction()
        {
            _db.BeginTransaction();
        }

        /// <summary> Commits (true) or rolls back what was done since BeginTransaction. </summary>
        public void EndTransaction(bool in_commit)
        {
            if (in_commit)
            {
                _db.Commit();
            }
            else
            {
                _db.Rollback();
            }
        }

        public bool ChangeOrderStatus(object[] in_orderIDs, OrderStat in_status)
        {
            return (bool)_db.ExecFormattedSQL(OrderListSQL.ChangeOrderStatus.ToString(), new object[] { (long)in_status }, string.Join(",", in_orderIDs));
        }

        /// <summary> A null sub status clears it. </summary>
        public bool ChangeOrderSubStatus(object[] in_orderIDs, OrderSubStat? in_subStatus)
        {
            object subStatus = in_subStatus.HasValue ? (object)(long)in_subStatus.Value : null;
            return (bool)_db.ExecFormattedSQL(OrderListSQL.ChangeOrderSubStatus.ToString(), new object[] { subStatus }, string.Join(",", in_orderIDs));
        }

        /// <summary> Cancels the orders; the printed-order list keeps or deletes them as SaveOrder says. </summary>
        public bool CancelOrder(object[] in_orderIDs)
        {
            return (bool)_db.ExecFormattedSQL(OrderListSQL.CancelOrder.ToString(), null, string.Join(",", in_orderIDs));
        }

        /// <summary> The open child orders (ID, name) of an order; null when it has none. </summary>
        public IList<Tuple<long, string>> GetChildOrder(long in_orderID)
        {
            var view = _db.Execute(OrderListSQL.GetChildOrder.ToString(), in_orderID) as DataView;
            if (null == view || 0 == view.Count)
            {
                return null;
            }
            return view.Cast<DataRowView>().Select(r => Tuple.Create((long)r["ORDER_ID"], r["ORDER_NAME"] as string)).ToList();
        }

        public bool SetOrderPriority(object in_orderID, Priority in_priority)
        {
            return (bool)_db.Execute(OrderListSQL.SetOrderPriority.ToString(), (long)in_priority, in_orderID);
        }

        /// <summary> The media state of those images of the order that go to a medium. </summary>
        public bool UpdateMediaWritingStatus(MediaWritingStatus in_status, object in_orderID)
        {
            return (bool)_db.Execute(OrderListSQL.UpdateMediaWritingStatus.ToString(), (long)in_status, in_orderID);
        }

        /// <summary> The stored paths (".\folder\...") of the images that go to a medium. </summary>
        public string[] GetOrderImagePaths(object in_orderID)
        {
            var view = _db.Execute(OrderListSQL.GetOrderImagePaths.ToString(), in_orderID) as DataView;
            return (null == view) ? null : view.Cast<DataRowView>().Select(r => (string)r["PATH"]).ToArray();
        }

        /// <summary> Writes the order, as an order export, into in_folder\orderID. </summary>
        public bool ExportMediaWritingOrder(object in_orderID, string in_folder)
        {
            return _db.ExportOrder(in_folder, in_orderID, config.OrderDataFolder);
        }

        /// <summary> The order's images that exist, with their copies, as the printed-order list previews them. </summary>
        public void GetSelectOrderPhotoInfo(long in_orderID, out IList<Photo> out_photoList)
        {
            PrintedOrder.GetSelectOrderPhotoInfo(in_orderID, out out_photoList);
        }

        /// <summary> Asks the print engine to start or stop printing; App.StartStopEvent follows once it has. </summary>
        public bool RequestStartStop(AppCommunication in_request)
        {
            return (bool)_db.Execute(OrderListSQL.RequestStartStop.ToString(), (long)in_request);
        }

        public bool RequestUpdatePrinterState()
        {
            return (bool)_db.Execute(OrderListSQL.RequestUpdatePrinterState.ToString(), (long)AppTrigger.RequestUpdatePrinterState);
        }

        public bool DBOptimization()
        {
            return (bool)_db.Execute(OrderListSQL.DBOptimization.ToString());
        }

        private void OnOrderUpdate(OrderDBAccessor.TableID in_table, OrderDBAccessor.UpdateType in_type)
        {
            switch (in_table)
            {
                case OrderDBAccessor.TableID.T_ORDER:
                case OrderDBAccessor.TableID.T_IMAGE:
                    UpdateOrderList();
                    break;
                case OrderDBAccessor.TableID.T_PRINTER_INFO:
                    UpdatePrinterList();
                    break;
                case OrderDBAccessor.TableID.T_APP_UTILITY:
                    OnAppCommunication();
                    break;
            }
        }

        /// <summary> Once the print engine has accepted a start or stop request, the application learns the new state. </summary>
        private void OnAppCommunication()
        {
            var value = _db.Execute(OrderListSQL.GetAppCommunication.ToString());
            if (null == value)
            {
                return;
            }
            var flags = (AppCommunication)(long)value;
            if (AppCommunication.Accepted == (flags & AppCommunication.Accepted))
            {
                App.Current.SetStartStop(AppCommunication.RequestStop == (flags & AppCommunication.RequestStop));
            }
        }

        private void OnPropertyChanged(string in_name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(in_name));
        }
    }
}
