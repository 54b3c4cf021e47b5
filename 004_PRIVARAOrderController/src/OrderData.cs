/*
 * Holds one order's editable fields and tells listeners through INotifyPropertyChanged when most
 * of them change. Each notifying setter stores its value, then raises PropertyChanged with the
 * name that GetPropSym yields for the property lambda. The constructor takes the default status
 * and preset from App.Current.AppConfig, so that object must exist before any OrderData is built.
 * Clone copies the scalar fields and the parent chain, and IsPropertyChanged compares a chosen
 * subset of fields with another instance. The nested PresetData carries paper and print settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PRIVARA.OrderController.DB.Config;

namespace PRIVARA.OrderController
{
    public class OrderData
        :INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when there is at least one subscriber, so a fresh instance
        /// with no bindings can be filled without errors.
        /// </summary>
        private void OnPropertyChanged(string in_name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(in_name));
        }

        public long OrderID
        {
            get
            {
                return _orderID;
            }
            set
            {
                _orderID = value;
                OnPropertyChanged(this.GetPropSym(o => o.OrderID));
            }
        }

        private string _orderName;
        public string OrderName
        {
            get
            {
                return _orderName;
            }
            set
            {
                _orderName = value;
                OnPropertyChanged(this.GetPropSym(o => o.OrderName));
            }
        }

        public long OrderStatusID
        {
            get
            {
                return _orderStatusID;
            }
            set
            {
                _orderStatusID = value;
                OnPropertyChanged(this.GetPropSym(o => o.OrderStatusID));
            }
        }

        /// <summary>
        /// An auto-property, so setting it raises no PropertyChanged.
        /// </summary>
        public long? OrderSubStatusID { get; set; }


        public long PresetID
        {
            get
            {
                return _presetID;
            }
            set
            {
                _presetID = value;
                OnPropertyChanged(this.GetPropSym(o => o.PresetID));
            }
        }

        public long? PrinterID
        {
            get
            {
                return _printerID;
            }
            set
            {
                _printerID = value;
                OnPropertyChanged(this.GetPropSym(o => o.PrinterID));
            }
        }

        public long? PrintCount
        {
            get
            {
                return _printCount;
            }
            set
            {
                _printCount = value;
                OnPropertyChanged(this.GetPropSym(o => o.PrintCount));
            }
        }

        public long IndexCount
        {
            get
            {
                return _indexCount;
            }
            set
            {
                _indexCount = value;
                OnPropertyChanged(this.GetPropSym(o => o.IndexCount));
            }
        }

        public long MediaCount
        {
            get
            {
                return _mediaCount;
            }
            set
            {
                _mediaCount = value;
                OnPropertyChanged(this.GetPropSym(o => o.MediaCount));
            }
        }

        public bool? FrontPrintState
        {
            get
            {
                return _frontPrintState;
            }
            set
            {
                _frontPrintState = value;
                OnPropertyChanged(this.GetPropSym(o => o.FrontPrintState));
            }
        }

        private bool _isIgroreBackPrint;
        public bool IsIgroreBackPrint
        {
            get
            {
                return _isIgroreBackPrint;
            }
            set
            {
                _isIgroreBackPrint = value;
                OnPropertyChanged(this.GetPropSym(o => o.IsIgroreBackPrint));
            }
        }

        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
                OnPropertyChanged(this.GetPropSym(o => o.Comment));
            }
        }

        private bool _isPriority;
        public bool IsPriority
        {
            // Setting this raises PropertyChanged twice, first under the PresetID name and then
            // under IsPriority.
            get { return _isPriority; }
            set
            {
                _isPriority = value;
                OnPropertyChanged(this.GetPropSym(o => o.PresetID));
                OnPropertyChanged(this.GetPropSym(o => o.IsPriority));
            }
        }

        public IList<Photo> Photos
        {
            get
            {
                return _photoList;
            }
            set
            {
                _photoList = value;
                OnPropertyChanged(this.GetPropSym(o => o.Photos));
            }
        }

        private SortType _contactSortType;
        public SortType ContactSortType
        {
            get { return _contactSortType; }
            // Changing the sort type raises PropertyChanged under the Photos name, not under
            // ContactSortType.
            set { _contactSortType = value;
                OnPropertyChanged(this.GetPropSym(o => o.Photos));
            }
        }

        public enum SortType
        {
            None,
            FileName,
            TimeStamp,
            DateTime,
        }

        /// <summary>
        /// Read-only; the instance is created in the constructor and nothing here replaces it.
        /// </summary>
        public PresetData Preset
        {
            get
            {
                return _preset;
            }
        }

        public DateTime ReceptionTime { get; set; }

        public OrderData ParentOrder { get; set; }

        #region Constructor
        /// <summary>
        /// Sets the backing fields directly, so no PropertyChanged fires during construction.
        /// OrderID and PrinterID start at -1, and the three counts start at 1.
        /// </summary>
        public OrderData()
        {
            _orderID = -1;
            // DefaultOrderStatus is cast to int and then widened to the long field.
            _orderStatusID = (int)App.Current.AppConfig.DefaultOrderStatus;
            _presetID = App.Current.AppConfig.DefaultPresetID;
            _printerID = -1;
            _printCount = 1;
            _indexCount = 1;
            _mediaCount = 1;
            _frontPrintState = false;
            _comment = String.Empty;
            _photoList = new List<Photo>();
            _preset = new PresetData();
        }
        #endregion

        private long _orderID;
        private long _orderStatusID;
        private long _presetID;
        private long? _printerID;
        private long? _printCount;
        private long _indexCount;
        private long _mediaCount;
        private bool? _frontPrintState;
        private string _comment;
        private IList<Photo> _photoList;
        private PresetData _preset;

        /// <summary>
        /// The object initializer runs after the constructor, so any field not listed keeps its
        /// constructor default. Photos is the new empty list, Preset is a default PresetData and
        /// OrderSubStatusID is null. Each listed setter still raises PropertyChanged, but the new
        /// object has no subscribers yet.
        /// </summary>
        public OrderData Clone()
        {
            return new OrderData()
            {
                OrderID = this.OrderID,
                OrderName = this.OrderName,
                OrderStatusID = this.OrderStatusID,
                PresetID = this.PresetID,
                PrinterID = this.PrinterID,
                PrintCount = this.PrintCount,
                IndexCount = this.IndexCount,
                MediaCount = this.MediaCount,
                FrontPrintState = this.FrontPrintState,
                IsIgroreBackPrint = this.IsIgroreBackPrint,
                Comment = this.Comment,
                IsPriority = this.IsPriority,
                ContactSortType = ContactSortType,
                ReceptionTime = ReceptionTime,
                ParentOrder = this.ParentOrder != null ? this.ParentOrder.Clone() : null,
            };
        }


        /// <summary>
        /// Returns true as soon as any listed field differs from in_src and false only when all of
        /// them match. OrderID, IsIgroreBackPrint, OrderSubStatusID, ContactSortType,
        /// ReceptionTime, ParentOrder, Photos and Preset are not compared. Passing null throws on
        /// the first property access.
        /// </summary>
        public bool IsPropertyChanged(OrderData in_src)
        {
            // The do/while(false) gives a single exit: any break jumps to return true, and falling
            // through every check reaches return false. For example, PrintCount 1 against 2 breaks
            // at that check, so the method returns true.
            do
            {
                if (OrderName != in_src.OrderName)
                    break;
                if (PresetID != in_src.PresetID)
                    break;
                // Nullable comparison: two nulls count as equal, while null against any value
                // counts as a difference.
                if (PrintCount != in_src.PrintCount)
                    break;
                if (MediaCount != in_src.MediaCount)
                    break;
                if (IndexCount != in_src.IndexCount)
                    break;
                if (PrinterID != in_src.PrinterID)
                    break;
                if (FrontPrintState != in_src.FrontPrintState)
                    break;
                if (OrderStatusID != in_src.OrderStatusID)
                    break;
                // String != compares text, so two separate strings with the same characters count
                // as unchanged.
                if (Comment != in_src.Comment)
                    break;
                if (IsPriority != in_src.IsPriority)
                    break;
                return false;
            } while (false);

            return true;
        }

        #region SubObject
        public class PresetData
        {
            #region EnumDefine
            /// <summary>
            /// Each member is a distinct power of two, so values can be combined with OR. For
            /// example, Print | Index gives 5.
            /// </summary>
            [FlagsAttribute]
            public enum emPrintType
            {
                Print = 1,
                Judge = 2,
                Index = 4,
                Media = 8,
            }
            #endregion

            public bool IsEnable { get; set; }

            public emPrintType PrintType { get; set; }

            public long PaperType { get; set; }
            public long PaperWidth { get; set; }
            public long PaperHeight { get; set; }

            public long PrintQuality { get; set; }
            public long Border { get; set; }

            /// <summary>
            /// A new preset starts disabled with only the Print flag set, and every numeric setting
            /// starts at -1.
            /// </summary>
            public PresetData()
            {
                IsEnable = false;
                PrintType = emPrintType.Print;
                PaperType = -1;
                PaperWidth = -1;
                PaperHeight = -1;
                PrintQuality = -1;
                Border = -1;
            }

        }
        #endregion SubObject
    }
}
