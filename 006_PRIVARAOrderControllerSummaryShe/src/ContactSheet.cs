namespace PRIVARA.OrderController.SummarySheet {
    using System;
    using System.ComponentModel;
    using System.Configuration;
    using System.Data;
    using System.Diagnostics;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using PRIVARA.OrderController.Imaging;

    /// <summary>
    /// ContactSheet.xaml の相互作用ロジック
    /// </summary>
    public partial class ContactSheet : Window, INotifyPropertyChanged {
        /// <summary>
        /// render dpi.
        /// </summary>
        private const double _render_dpi = 360.0;

        /// <summary>
        /// drawing dpi.
        /// </summary>
        private const double _drawing_dpi = 24.0;

        /// <summary>
        /// display dpi.
        /// </summary>
        private const double _display_dpi = 96.0;

        /// <summary>
        /// drawing rate.
        /// </summary>
        private const double _drawing_rate = _drawing_dpi / _display_dpi;

        /// <summary>
        /// mili meter unit.
        /// </summary>
        private const double _mm_unit = 1000.0;

        /// <summary>
        /// max rendering size.
        /// </summary>
        private const int _max_render_size = 10000; // pixels.

        /// <summary>
        /// maximum of logo height.
        /// </summary>
        private const int _max_logo_height = 200;

        /// <summary>
        /// list margin.
        /// </summary>
        private const double _list_margin = 0.5;

        /// <summary>
        /// height of header.
        /// </summary>
        private const double _header_height = 5.0;

        /// <summary>
        /// height of footer.
        /// </summary>
        private const double _footer_height = _header_height;

        /// <summary>
        /// height of header.
        /// </summary>
        private const double _header_size = 2.75;

        /// <summary>
        /// height of footer.
        /// </summary>
        private const double _footer_size = _header_size;

        /// <summary>
        /// height of text.
        /// </summary>
        private const double _text_height = 2.0;

        /// <summary>
        /// height of text.
        /// </summary>
        private const double _text_size = 1.5;

        /// <summary>
        /// item border width.
        /// </summary>
        private const double _item_border_width = 1.5;

        /// <summary>
        /// item border height.
        /// </summary>
        private const double _item_border_height = 1.75;

        /// <summary>
        /// border less margin size.
        /// </summary>
        private const double _borderess_margin = _mm_unit / 2.0;

        /// <summary>
        /// paper margin.
        /// </summary>
        private const double _paper_margin = 0.5; // inchi.

        /// <summary>
        /// database accessor.
        /// </summary>
        private static DB.OrderDBAccessor _db = new DB.OrderDBAccessor();

        // <summary>
        // config data.
        // </summary>
        internal static DB.Config.ConfigTableAdapter _config =
            new DB.Config.ConfigTableAdapter(null);

        /// <summary>
        /// data directory.
        /// </summary>
        private static string _dataDir = Directory.GetCurrentDirectory();

        /// <summary>
        /// main task.
        /// </summary>
        private static Task _mainTask = null;

        /// <summary>
        /// Canceling all orders.
        /// </summary>
        private static bool _canceled_all = false;

        /// <summary>
        /// stop watch.
        /// </summary>
        private Stopwatch _sw;

        /// <summary>
        /// event handle of completion event.
        /// </summary>
        public event EventHandler CompleteContactSheet;

        /// <summary>
        /// lock object for file name.
        /// </summary>
        private static object _filename_lock = new object();

        /// <summary>
        /// Create contactsheet.
        /// </summary>
        /// <param name="in_completeHandler">event handler of complete.</param>
        /// <param name="in_exceptionHandler">event handler of exception.</param>
        public static void Create(
            EventHandler in_completeHandler = null, EventHandler in_exceptionHandler = null) {
            // The table is created lazily on the first call and shared by every window thread.
            // Every access after this point takes a lock on it.
            if (null == ActiveOrders) {
                ActiveOrders = new Dictionary<long, ContactSheet>();
            }

            // The first task is created but not started here. It captures the handlers from this
            // first call. Later runs capture the handlers of the call that restarts them.
            if (null == _mainTask) {
                _mainTask = new Task(() => {
                    CreateContactSheet(in_completeHandler, in_exceptionHandler);
                });
            }

            // While any order window is still open, no new search run is started.
            lock (ActiveOrders) {
                if (0 < ActiveOrders.Count) {
                    return;
                }
            }

            // A task that is still running or waiting to run is left alone, so only one search
            // loop runs at a time.
            switch (_mainTask.Status) {
                case TaskStatus.Created:
                    _mainTask.Start();
                    break;
                // A finished task cannot be restarted, so a new one is started with the handlers
                // from this call.
                case TaskStatus.RanToCompletion:
                case TaskStatus.Canceled:
                case TaskStatus.Faulted:
                    // create new task.
                    _mainTask = Task.Factory.StartNew(() => {
                        CreateContactSheet(in_completeHandler, in_exceptionHandler);
                    });
                    break;
            }
        }

        /// <summary>
        /// create contact sheets.
        /// </summary>
        /// <param name="in_completeHandler">event handler of complete.</param>
        /// <param name="in_exceptionHandler">event handler of exception.</param>
        private static void CreateContactSheet(
            EventHandler in_completeHandler = null, EventHandler in_exceptionHandler = null) {
            // initialize status.
            _canceled_all = false;

            // load config file.
            _db.SQLDefFile = Path.Combine(
                ConfigurationManager.AppSettings["SQLFolder"], "OrderController.ContactSheet.xml");
            // The config is reloaded on every run, so changes to the logo, text, folders and
            // colour settings take effect on the next run.
            _config.Load();

            // LOGO file.
            try {
                // A missing or malformed logo setting makes LogoUri null, and the windows then
                // show no logo.
                LogoUri = new Uri(_config.IndexLogo);
            } catch (Exception) {
                LogoUri = null;
            }

            // description text.
            Description = _config.IndexText;

            // The order query is repeated until it returns no rows. Orders added while a run is in
            // progress are picked up in the same run.
            bool isAbort = false;
            while (!_canceled_all && !isAbort) {
                // search new order.
                DataView findOrder = null;
                lock (_db) {
                    findOrder = _db.Execute(
                        ContactSheetSQL.find_order.ToString(), null) as DataView;
                }

                // The completion handler is raised with a null sender only when no orders remain.
                // Each window also raises it with itself as sender.
                if (null == findOrder || 0 == findOrder.Count) {
                    if (null != in_completeHandler) {
                        in_completeHandler(null, new EventArgs());
                    }
                    break;
                }

                foreach (DataRowView t in findOrder) {
                    if (_canceled_all || isAbort) {
                        break;
                    }

                    // active check.
                    long orderID = (long)t["ORDER_ID"];
                    // Orders that already have a window are skipped.
                    lock (ActiveOrders) {
                        if (ActiveOrders.ContainsKey(orderID)) {
                            continue;
                        }
                    }

                    // start new contactsheet window.
                    Thread th = new Thread(
                        new ThreadStart(() => {
                            ContactSheet w = null;
                            try {
                                // create new contactsheet window.
                                w = new ContactSheet(orderID);

                                // registrate list of active.
                                lock (ActiveOrders) {
                                    // The order is registered before Show, so a Cancel call can
                                    // reach it while it renders.
                                    ActiveOrders[orderID] = w;
                                }

                                // show contactsheet window.
                                w.Show();

                                // register complete event handler.
                                if (null != in_completeHandler) {
                                    w.CompleteContactSheet += in_completeHandler;
                                }
                                // The Closed handler needs the ActiveOrders lock. Cancel and
                                // CancelAll must therefore never wait for this thread while
                                // holding that lock.
                                w.Closed += (sender, e) => {
                                    // unregistrate list of active.
                                    lock (ActiveOrders) {
                                        ActiveOrders.Remove(w.OrderID);
                                    }

                                    // Shutting down the dispatcher ends Dispatcher.Run below. That
                                    // lets the thread exit, and Join then returns.
                                    w.Dispatcher.InvokeShutdown();
                                };

                                // run message loop.
                                System.Windows.Threading.Dispatcher.Run();
                            } catch (Exception ex) {
                                // A failed render is rethrown out of Dispatcher.Run and lands
                                // here.
                                if (null != w) {
                                    // close contactsheet window.
                                    w.Close();
                                }

                                Trace.WriteLine(ex);
                                if (null != in_exceptionHandler) {
                                    in_exceptionHandler(null, new EventArgs());
                                    // The loop is aborted only when an exception handler is given.
                                    // Without one, the search goes on with the next order.
                                    isAbort = true;
                                }
                            }
                        }));
                    // start new thread.
                    th.SetApartmentState(ApartmentState.STA);
                    // WPF windows need an STA thread with their own dispatcher. Join blocks until
                    // that dispatcher shuts down when the window closes, so orders are rendered
                    // one after another.
                    th.Start();

                    // wait to start.
                    th.Join();
                }
            }
        }

        /// <summary>
        /// active orders.
        /// </summary>
        public static Dictionary<long, ContactSheet> ActiveOrders {
            get;
            private set;
        }

        /// <summary>
        /// canceling all orders.
        /// </summary>
        /// <param name="in_wait">wait.</param>
        public static void CancelAll(bool in_wait = false) {
            if (null == ActiveOrders) {
                return;
            }
            // This stops the search loop after the current order. The flag is reset at the start
            // of the next run.
            _canceled_all = true;

            // The windows are copied so that the threads are joined outside the lock. Each
            // window's Closed handler takes the same lock, so joining inside it would deadlock.
            Dictionary<long, ContactSheet> tmp = null;
            lock (ActiveOrders) {
                tmp = new Dictionary<long, ContactSheet>(ActiveOrders);
                foreach (KeyValuePair<long, ContactSheet> t in tmp) {
                    t.Value.Cancel();
                }
            }

            if (in_wait) {
                foreach (KeyValuePair<long, ContactSheet> t in tmp) {
                    // A window's own thread is never joined, because it would wait for itself.
                    if (!t.Value.Dispatcher.CheckAccess()) {
                        t.Value.Dispatcher.Thread.Join();
                    }
                }
            }
        }

        /// <summary>
        /// canceling specified order.
        /// </summary>
        /// <param name="in_orderID">order id.</param>
        /// <param name="in_wait">wait.</param>
        public static void Cancel(long in_orderID, bool in_wait = false) {
            if (null == ActiveOrders) {
                return;
            }

            ContactSheet w = null;
            lock (ActiveOrders) {
                if (ActiveOrders.ContainsKey(in_orderID)) {
                    w = ActiveOrders[in_orderID];
                    w.Cancel();
                }
            }

            // As in CancelAll, the join happens outside the lock that the Closed handler needs.
            if (null != w) {
                if (in_wait && !w.Dispatcher.CheckAccess()) {
                    w.Dispatcher.Thread.Join();
                }
            }
        }

        /// <summary>
        /// sql type.
        /// </summary>
        private enum ContactSheetSQL {
            /// <summary>
            /// find untreated order.
            /// </summary>
            find_order,

            /// <summary>
            /// count of target items.
            /// </summary>
            count_items,

            /// <summary>
            /// contactsheet info.
            /// </summary>
            contactsheet_info,

            /// <summary>
            /// get image directory.
            /// </summary>
            get_image_directory,

            /// <summary>
            /// select items.
            /// </summary>
            select_items,

            /// <summary>
            /// update image.
            /// </summary>
            update_image,

            /// <summary>
            /// cleanup image.
            /// </summary>
            cleanup,

            /// <summary>
            /// get order name.
            /// </summary>
            get_order_name,

            /// <summary>
            /// get current page.
            /// </summary>
            get_current_page,
        }

        /// <summary>
        /// list of style name.
        /// </summary>
        private string[] _templateNameList = new string[] {
            "PhotoItemStyleIndex1", "PhotoItemStyleIndex2", "PhotoItemStyleIndex3",
            "PhotoItemStyleIndex4", "PhotoItemStyleIndex5"
        };

        /// <summary>
        /// order canceled.
        /// </summary>
        private bool _order_canceled;

        /// <summary>
        /// initializes a new instance of the <see cref="ContactSheet"/> class.
        /// </summary>
        /// <param name="in_orderID">order id.</param>
        public ContactSheet(long in_orderID) {
            // layout initialize (Do not modify at here).
            this.InitializeComponent();

            // The XAML binds to this window's own properties.
            this.DataContext = this;

            // initialize properies.
            this.OrderID = in_orderID;
            this._order_canceled = false;
            this.HeaderHeight = _header_height;
            this.FooterHeight = _footer_height;
            this.HeaderSize = _header_size;
            this.FooterSize = _footer_size;
            this.TextHeight = _text_height;
            this.TextSize = _text_size;

            //
            // get order data from db.
            //

            object order = null;
            lock (_db) {
                order = _db.Execute(
                    ContactSheetSQL.get_order_name.ToString(), this.OrderID);
            }
            this.HeaderString = string.Format("{0}: {1}",
                Properties.Resources.Str_Com_Order_OrderID, order);

            // A logo that fails to load is ignored, and the sheet is drawn without it.
            if (null != LogoUri) {
                try {
                    BitmapImage bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.UriSource = LogoUri;
                    // The logo is decoded at no more than 200 pixels high. Freezing it makes it
                    // usable on this window's thread.
                    bmp.DecodePixelHeight = _max_logo_height;
                    bmp.EndInit();
                    bmp.Freeze();
                    this.Logo = bmp;
                } catch (Exception) {
                }
            }

            // description text.
            this.FooterString1 = Description;

            this.FooterString2 = "";

            //
            // get config.
            //
            int countHeight = 1;
            int countWidth = 1;
            DataView vcsinfo = null;
            lock (_db) {
                vcsinfo = _db.Execute(ContactSheetSQL.contactsheet_info.ToString(),
                    this.OrderID) as DataView;
            }
            // At least one info row is expected for the order.
            DataRowView vRow = vcsinfo[0];
            countWidth = int.Parse(vRow["INDEX_COLUMN"].ToString());
            countHeight = int.Parse(vRow["INDEX_ROW"].ToString());

            //
            // calculate sheet size from printer settings.
            //

            Size s = new Size((long)vRow["PRINT_WIDTH"], (long)vRow["PRINT_LENGTH"]);
            // A negative margin is an overhang past the paper edge for borderless printing.
            // printableNegative keeps only those overhangs, as positive amounts. printablePositive
            // keeps only the inward margins.
            Thickness m = new Thickness(
                (long)vRow["PRINT_MARGIN_LEFT"], (long)vRow["PRINT_MARGIN_TOP"],
                (long)vRow["PRINT_MARGIN_RIGHT"], (long)vRow["PRINT_MARGIN_BOTTOM"]);

            // not printable area.
            Thickness printableNegative = new Thickness(
                Math.Abs(Math.Min(0, m.Left)), Math.Abs(Math.Min(0, m.Top)),
                Math.Abs(Math.Min(0, m.Right)), Math.Abs(Math.Min(0, m.Bottom)));

            // printable area.
            Thickness printablePositive = new Thickness(
                Math.Max(0, m.Left), Math.Max(0, m.Top),
                Math.Max(0, m.Right), Math.Max(0, m.Bottom));

            // LOGICAL PAPER SIZE.
            Size ps = new Size(s.Width - (m.Left + m.Right), s.Height - (m.Top + m.Bottom));

            // LOGICAL iMAGE SIZE.
            long lm = 5000;
            // The image area is the full paper less an inset lm on every side and any inward
            // margins. Overhangs do not shrink it.
            Size imgs = new Size(
                s.Width - (2 * lm + printablePositive.Left + printablePositive.Right),
                s.Height - (2 * lm + printablePositive.Top + printablePositive.Bottom));

            // Calculate item size from page size.
            if (ps.Width < ps.Height) {
                // Portrait paper is laid out as landscape, so width and height are swapped. Sizes
                // are in drawing units at 24 per inch.
                this.Width = ps.Height.ToInch() * _drawing_dpi;
                this.Height = ps.Width.ToInch() * _drawing_dpi;

                // LOGICAL ITEM AREA.
                this.ItemWidth = (
                    imgs.Height.ToInch() * _drawing_dpi - _list_margin) / countWidth;
                // Example: an 8 inch image width gives 8 × 24 = 192. Subtracting the 0.5 list
                // margin and dividing by 4 columns gives 47.875 per item. The height also loses
                // the 5 header and 5 footer units.
                this.ItemHeight = (imgs.Width.ToInch() * _drawing_dpi -
                    (HeaderHeight + FooterHeight + _list_margin)) / countHeight;

                // The margins are rotated with the page: the paper's top becomes the sheet's left,
                // and so on.
                this.BorderlessMargin = new Thickness(
                    (printableNegative.Top + lm).ToInch() * _drawing_dpi,
                    (printableNegative.Right + lm).ToInch() * _drawing_dpi,
                    (printableNegative.Bottom + lm).ToInch() * _drawing_dpi,
                    (printableNegative.Left + lm).ToInch() * _drawing_dpi);
            } else {
                this.Width = ps.Width.ToInch() * _drawing_dpi;
                this.Height = ps.Height.ToInch() * _drawing_dpi;

                // LOGICAL ITEM AREA.
                this.ItemWidth = (
                    imgs.Width.ToInch() * _drawing_dpi - _list_margin) / countWidth;
                this.ItemHeight = (imgs.Height.ToInch() * _drawing_dpi -
                    (HeaderHeight + FooterHeight + _list_margin)) / countHeight;

                this.BorderlessMargin = new Thickness(
                    (printableNegative.Left + lm).ToInch() * _drawing_dpi,
                    (printableNegative.Top + lm).ToInch() * _drawing_dpi,
                    (printableNegative.Right + lm).ToInch() * _drawing_dpi,
                    (printableNegative.Bottom + lm).ToInch() * _drawing_dpi);
            }

            // count par page.
            this.CountParPage = countHeight * countWidth;

            // set template style.
            int indexFrameType = int.Parse(vRow["INDEX_FRAME_TYPE_ID"].ToString()) - 1;
            // INDEX_FRAME_TYPE_ID is 1-based. Ids above the number of styles fall back to the
            // first style.
            if (indexFrameType >= this._templateNameList.Count<string>()) {
                indexFrameType = 0;
            }
            this._listView.ItemTemplate = (DataTemplate)this._listView.FindResource(
                this._templateNameList[indexFrameType]);

            // scale from drawing size to display size.
            if (Math.Abs(_display_dpi - _drawing_dpi) > 0) {
                // The sheet is drawn at 24 dpi and scaled by 96 / 24 = 4 for display. The
                // transform is skipped when the two dpi values are equal.
                this._sheet.RenderTransform = new ScaleTransform(
                    _display_dpi / _drawing_dpi, _display_dpi / _drawing_dpi);
            }

            //
            // count pages.
            //

            int count = 0;
            lock (_db) {
                count = int.Parse(_db.Execute(
                    ContactSheetSQL.count_items.ToString(), this.OrderID).ToString());
            }
            // The page count is rounded up. For example, 25 items at 12 per page give 2 full pages
            // plus 1 more, so 3 pages. No items give 0 pages.
            this.PageCount = count / this.CountParPage;
            // The default colour context is static, so this setting applies to every image loaded
            // afterwards.
            if (0 != (count % this.CountParPage)) {
                ++this.PageCount;
            }

            // set default color context.
            ImageSourceController.DefaultColorContext =
                (DB.Config.InputProfileType.AdobeRGB == _config.InputProfile) ?
                    ImageSourceController.AdobeColorContext : new ColorContext(PixelFormats.Bgr24);

            // Rendering resumes at the page stored for the order, not necessarily page 0.
            lock (_db) {
                this.CurrentPage = int.Parse(_db.Execute(
                    ContactSheetSQL.get_current_page.ToString(), this.OrderID).ToString());
            }
            // The first page is queued so that it runs inside this thread's message loop once
            // Dispatcher.Run starts.
            this.Dispatcher.BeginInvoke(new Action(() => NextPage()));
        }

        /// <summary>
        /// create next page.
        /// </summary>
        private void NextPage() {
            // start stopwatch.
            this._sw = Stopwatch.StartNew();

            // get image.
            DataView vs = null;
            // This fetches one page of items: at most CountParPage rows, skipping those of earlier
            // pages. The item size passed excludes the item border.
            lock (_db) {
                vs = _db.Execute(ContactSheetSQL.select_items.ToString(),
                    this.ItemWidth - _item_border_width,
                    this.ItemHeight - _item_border_height,
                    this.TextHeight, this.TextSize,
                    this.OrderID, this.CountParPage,
                    this.CurrentPage * this.CountParPage) as DataView;
            }
            // The added SOURCE column holds the loaded bitmap that each item template binds to.
            vs.Table.Columns.Add("SOURCE", typeof(BitmapSource));

            // create image map (im - path)
            var outsideImage = vs.Table.Select().Select(t =>
                new KeyValuePair<long, string>((long)t["IMAGE_NO"], (string)t["PATH"])).ToArray();

            // create image source controllers.
            using (ContactSheetImages ics = new ContactSheetImages(_config, outsideImage)) {
                // maximum render resolution.
                ics.MaxLoadPixelSize = new Size(
                    this.ItemWidth * _render_dpi / _drawing_dpi,
                    this.ItemHeight * _render_dpi / _drawing_dpi);

                // create image with processing.
                foreach (DataRowView t in vs) {
                    //  canceled order.
                    if (this._order_canceled) {
                        // On cancel, the remaining rows keep a null SOURCE. Render then sees the
                        // flag and discards the page.
                        break;
                    }

                    // Images load no larger than the item size at render resolution. For example,
                    // 47.875 × 360 / 24 ≈ 718 pixels wide.
                    t["SOURCE"] = ics.GetImage(
                        (long)t["ORDER_ID"], (long)t["IMAGE_NO"]);
                }
            }

            // set binding list.
            this._listView.ItemsSource = vs;

            // page string.
            this.FooterString2 = string.Format("{0} / {1}", this.CurrentPage + 1, this.PageCount);

            // Render is queued rather than called directly, so each page ends on a fresh
            // dispatcher operation instead of nesting calls page after page.
            this.Dispatcher.BeginInvoke(new RenderDelegate(Render));
        }

        /// <summary>
        /// rendering delegate.
        /// </summary>
        private delegate void RenderDelegate();

        /// <summary>
        /// rendering.
        /// </summary>
        private void Render() {
            // A cancelled order deletes the files already recorded, still raises completion, and
            // closes the window.
            if (this._order_canceled) {
                this.Cleanup();
                if (null != CompleteContactSheet) {
                    CompleteContactSheet(this, new EventArgs());
                }
                this.Close();
                return;
            }

            // The properties raise no change events themselves. A null name refreshes every
            // binding, and UpdateLayout then applies it before rendering.
            this.OnPropertyChanged(null);
            this._listView.UpdateLayout();

            // get image directory.
            string dir = null;
            lock (_db) {
                dir = _db.Execute(ContactSheetSQL.get_image_directory.ToString(),
                    this.OrderID) as string;
            }
            // This keeps the text from index 2 up to the next backslash. For example,
            // "\\host\share" gives "host", while "C:\x" gives "" because its backslash is at index
            // 2.
            int drv = dir.IndexOf(@"\", 2);
            if (-1 != drv) {
                dir = dir.Substring(2, drv - 2);
            } else {
                dir = "";
            }

            // create sheet file path.
            string path = null;
            string fullPath = null;
            // The lock and the empty file reserve the first unused name, indexN.png, so concurrent
            // windows never pick the same file. The database stores the path relative to
            // OrderDataFolder.
            lock (_filename_lock) {
                int fileIndex = 0;
                string filename;
                do {
                    filename = string.Format("index{0}.png", fileIndex);
                    path = Path.Combine(dir, filename);
                    fullPath = Path.Combine(_config.OrderDataFolder, path);
                    ++fileIndex;
                } while (File.Exists(fullPath));
                using (File.Create(fullPath)) {
                }
            }

            // rendering parameter.
            int width = (int)(this.Width * (_render_dpi / _drawing_dpi)); // pixels.
            // Drawing units are converted to pixels at 360 dpi, a factor of 15. For example, a
            // width of 200 gives 3000 pixels.
            int height = (int)(this.Height * (_render_dpi / _drawing_dpi)); // pixels.

            // check target size for save image as png.
            double width_rate = (double)_max_render_size / width;
            double height_rate = (double)_max_render_size / height;
            // Both sides are scaled by the same factor to stay within 10000 pixels. The dpi is
            // lowered by the same factor so the printed size is unchanged. For example, 10500
            // pixels gives a rate of about 0.952, so 10000 pixels at about 342.9 dpi.
            double rate = Math.Min(1.0, Math.Min(width_rate, height_rate));
            width = (int)(width * rate);
            height = (int)(height * rate);
            double width_dpi = _render_dpi * rate;
            double height_dpi = _render_dpi * rate;

            long fileSize = 0;
            // The PNG is always tagged with the Adobe RGB context.
            ReadOnlyCollection<ColorContext> cc = new ReadOnlyCollection<ColorContext>(
                new List<ColorContext>() {
                    ImageSourceController.AdobeColorContext });

            // rendering attempts:2 times.
            // A render kept from an earlier attempt is saved again without re-rendering, because
            // its items are cleared by then.
            BitmapSource bs = null;
            for (int trying = 2; 0 < trying;) {
                // The loop counter drops only on failure. Success leaves the loop at the break, so
                // there are at most two attempts.
                try {
                    // free memory.
                    Utilities.MemoryCleanup();

                    if (null == bs) {
                        // rendering.
                        RenderTargetBitmap image = new RenderTargetBitmap(
                            width, height, width_dpi, height_dpi, PixelFormats.Pbgra32);
                        image.Render(this._sheet);

                        // reference color correction.
                        // When reference correction is on, the render is saved unconverted.
                        // Otherwise it is converted from the default context to Adobe RGB as
                        // Bgr24, which drops alpha.
                        if (true == _config.IndexRefCorrection) {
                            bs = image;
                        } else {
                            // convert color context.
                            ColorConvertedBitmap ccb = new ColorConvertedBitmap(
                                image, ImageSourceController.DefaultColorContext,
                                cc[0], PixelFormats.Bgr24);
                            bs = ccb;
                        }

                        // clear converted bitmap.
                        image = null;

                        // clear binding items.
                        this.ClearBindingItems();
                    }

                    // free memory.
                    Utilities.MemoryCleanup();

                    // save image as png.
                    using (FileStream sw = new FileStream(fullPath, FileMode.Open)) {
                        PngBitmapEncoder encoder = new PngBitmapEncoder();
                        // The render's pixels are still held by bs, so the list's bitmaps are
                        // cleared to free memory before encoding.
                        encoder.Frames.Add(BitmapFrame.Create(bs, null, null, cc));
                        encoder.Save(sw);
                        // This records the length of the written PNG for the database.
                        fileSize = sw.Length;
                    }

                    break;
                } catch (Exception ex) {
                    --trying;
                    if (0 >= trying) {
                        // clear binding items.
                        this.ClearBindingItems();
                        Trace.WriteLine(ex);
                        // The second failure is rethrown out of the dispatcher and reaches the
                        // thread's catch in CreateContactSheet.
                        throw;
                    }
                } finally {
                    // free memory.
                    Utilities.MemoryCleanup();
                }
            }

            // clear binding items.
            this.ClearBindingItems();

            // free memory.
            Utilities.MemoryCleanup();

            // update image status.
            lock (_db) {
                // The width and height recorded are after the 10000 pixel cap.
                _db.Execute(ContactSheetSQL.update_image.ToString(), path,
                    width, height, fileSize, this.OrderID, this.OrderID, this.CurrentPage);
            }

            // end stopwatch.
            this._sw.Stop();
            Trace.WriteLine(string.Format("Sheet: {0}/{1} Created. {2}[msec]",
                this.CurrentPage + 1, this.PageCount,
                this._sw.ElapsedMilliseconds));

            // next page.
            ++this.CurrentPage;
            // NextPage runs synchronously here but only queues the next Render, so the stack
            // unwinds on every page.
            if (this.CurrentPage < this.PageCount && false == this._order_canceled) {
                this.NextPage();
            } else {
                // A cancel seen here removes every page file already recorded for the order.
                if (this._order_canceled) {
                    this.Cleanup();
                }
                if (null != CompleteContactSheet) {
                    CompleteContactSheet(this, new EventArgs());
                }
                this.Close();
            }
        }

        /// <summary>
        /// clear binding items.
        /// </summary>
        private void ClearBindingItems() {
            DataView lvsouce = this._listView.ItemsSource as System.Data.DataView;
            if (null != lvsouce) {
                // Clearing the table releases the bitmaps the list view was bound to. It is called
                // repeatedly, and a second call only clears an empty table.
                lvsouce.Table.Clear();
                this._listView.UpdateLayout();
            }
        }

        /// <summary>
        /// Canceling order.
        /// </summary>
        /// <param name="in_wait">wait.</param>
        public void Cancel(bool in_wait = false) {
            // This only sets the flag. The window checks it during image loading, at Render and
            // between pages.
            this._order_canceled = true;
            // The window's own thread is never joined, because it would wait for itself.
            if (in_wait && !this.Dispatcher.CheckAccess()) {
                this.Dispatcher.Thread.Join();
            }
        }

        /// <summary>
        /// clean up relative files.
        /// </summary>
        private void Cleanup() {
            DataView img = null;
            lock (_db) {
                img = _db.Execute(
                    ContactSheetSQL.cleanup.ToString(), this.OrderID, this.OrderID) as DataView;
            }
            foreach (DataRowView t in img) {
                // The paths are relative to OrderDataFolder. File.Delete does not throw when a
                // file is already gone.
                File.Delete(Path.Combine(_config.OrderDataFolder, (string)t["PATH"]));
            }
        }

        /// <summary>
        /// gets logo image uri.
        /// </summary>
        public static Uri LogoUri {
            get;
            private set;
        }

        /// <summary>
        /// gets description text.
        /// </summary>
        public static string Description {
            get;
            private set;
        }

        /// <summary>
        /// gets order id.
        /// </summary>
        public long OrderID {
            get;
            private set;
        }

        /// <summary>
        /// gets border less margin.
        /// </summary>
        public Thickness BorderlessMargin {
            get;
            private set;
        }

        /// <summary>
        /// gets text height.
        /// </summary>
        public double TextHeight {
            get;
            private set;
        }

        /// <summary>
        /// gets text font size.
        /// </summary>
        public double TextSize {
            get;
            private set;
        }

        /// <summary>
        /// gets header string.
        /// </summary>
        public string HeaderString { get; private set; }

        /// <summary>
        /// gets logo.
        /// </summary>
        public ImageSource Logo { get; private set; }

        /// <summary>
        /// gets footer string1.
        /// </summary>
        public string FooterString1 { get; private set; }

        /// <summary>
        /// gets footer string2.
        /// </summary>
        public string FooterString2 { get; private set; }

        /// <summary>
        /// gets header height.
        /// </summary>
        public double HeaderHeight { get; private set; }

        /// <summary>
        /// gets footer height.
        /// </summary>
        public double FooterHeight { get; private set; }

        /// <summary>
        /// gets header size.
        /// </summary>
        public double HeaderSize { get; private set; }

        /// <summary>
        /// gets footer size.
        /// </summary>
        public double FooterSize { get; private set; }

        /// <summary>
        /// gets item height.
        /// </summary>
        public double ItemHeight { get; private set; }

        /// <summary>
        /// gets item width.
        /// </summary>
        public double ItemWidth { get; private set; }

        /// <summary>
        /// gets page count.
        /// </summary>
        public int PageCount { get; private set; }

        /// <summary>
        /// gets count par page.
        /// </summary>
        public int CountParPage { get; private set; }

        /// <summary>
        /// gets current printing page.
        /// </summary>
        public int CurrentPage { get; private set; }

        /// <summary>
        /// event handler of property change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// called when the property value has changed.
        /// </summary>
        /// <param name="in_propertyName">name of property.</param>
        public void OnPropertyChanged(string in_propertyName) {
            // A null name tells WPF that all properties changed.
            if (null != this.PropertyChanged) {
                this.PropertyChanged(this,
                    new PropertyChangedEventArgs(in_propertyName));
            }
        }
    }
}
