/*
 * Runs a paged judgement session over order images. Database notifications load the image rows,
 * which are split into pages of RowCount × ColumnCount, and each image's ImageSourceController is
 * built only when the view asks for it. NextPage commits the current page's parameters in a
 * transaction, copies them to child orders, then moves to the next page or reloads the next batch.
 * Held parameters can be copied to later images, or to every remaining image when all are
 * skip-judged at once. BeginInit must run before EndInit so the SQL file, event subscription and
 * config exist before watching starts. NeedsAttachImages tells the view to fetch the current page
 * again through GetImageAtCurrentPage.
 */
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.DB.Config;
using PRIVARA.OrderController.Imaging;
using PRIVARA.OrderController.Judgement;
using PRIVARA.OrderController.Judgement.ConverterExtensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace PRIVARA.OrderController.Judgement
{
    /// <summary>
    /// Raises PropertyChanged for bindings, and uses the ISupportInitialize pair to order setup:
    /// BeginInit configures, EndInit starts database watching.
    /// </summary>
    class JudgementController : INotifyPropertyChanged, ISupportInitialize
    {
        /// <summary>
        /// One accessor serves every query and transaction, so only one transaction can be open at
        /// a time; NextPage commits its own before ApplyToChildOrder begins another.
        /// </summary>
        private OrderDBAccessor _db = new OrderDBAccessor();
        private string _dataDir = Directory.GetCurrentDirectory();
        /// <summary>
        /// Loaded in BeginInit and again on every accepted image or correction registration, so
        /// config edits take effect with the next batch.
        /// </summary>
        private ConfigTableAdapter _config = new ConfigTableAdapter();

        public ConfigTableAdapter Config { get { return _config; } }

        public JudgementController()
        {
            // Only keys 6, 8 and 9 are filled; reading any other key through the IDictionary
            // indexer throws KeyNotFoundException.
            WindowSizes = new Dictionary<int, Size>();
            WindowSizes[6] = new Size(1000, 780);
            WindowSizes[8] = new Size(1240, 780);
            WindowSizes[9] = new Size(1000, 960);
            // The hold choices offered to the view; the selected value lives in HoldOption, which
            // starts at Correct.
            HoldOptions = new []
            {
                ImageSourceController.CopyParameterOptions.Count,
                ImageSourceController.CopyParameterOptions.Correct,
                ImageSourceController.CopyParameterOptions.Hold
            };
            // The copy ranges offered to the view; CopyRange starts at CurrentPage, the enum's
            // zero value.
            CopyRangeTypes = new[]
            {
                CopyRangeType.CurrentPage,
                CopyRangeType.CurrentToLastPage
            };
        }

        #region ISupportInitialize member
        /// <summary>
        /// The SQL definition file must be set before any Execute runs, and the handler is attached
        /// here but receives nothing until EndInit starts watching.
        /// </summary>
        public void BeginInit()
        {
            // set sql file
            _db.SQLDefFile = Path.Combine(App.Current.SQLFolder, "Judgement.xml");
            // Update notifications can arrive on a worker thread; OnDBChanged marshals them to the
            // UI dispatcher itself.
            _db.OrderUpdate += OnDBChanged;
            _config.Load();
            // Reads the frame size from the config just loaded, before bindings first see RowCount
            // and ColumnCount.
            UpdateFrame();
        }

        public void EndInit()
        {
            // The RowCount setter notifies only on change, so this forces bindings to read the
            // initial value even when the config matched the default 2.
            OnPropertyChanged(this.GetPropSym(o => o.RowCount));

            // Started last so no load can run before initialization has finished.
            _db.StartWatchingUpdate(OrderDBAccessor.WatchingType.READ_COMMITED);
        }
        #endregion

        #region public method

        /// <summary>
        /// update color correction frame row and column count by config value
        /// </summary>
        private void UpdateFrame()
        {
            // The config's x is the column count and y the row count; the new frame takes effect
            // only at the next CalcPageCount.
            ColumnCount = _config.JudgeFrameNum.x;
            RowCount = _config.JudgeFrameNum.y;
            JudgeUseDarkArea = _config.JudgeUseDarkArea;
        }

        /// <summary>
        /// Simulates an image registration so OnDBChanged loads pending images now. Because
        /// OnDBChanged ignores calls while images are loaded, the result then reflects the existing
        /// pages.
        /// </summary>
        public bool LoadDB()
        {
            OnDBChanged(OrderDBAccessor.TableID.T_IMAGE,
                        OrderDBAccessor.UpdateType.Regist);
            // True exactly when the load produced at least one page.
            return _pageCount > 0 ? true : false;
        }

        /// <summary>
        /// clear member values and notify property changed
        /// </summary>
        public void Clear()
        {
            // Dropping the held image as well keeps held parameters from carrying into the next
            // order.
            _imageInfos.Clear();
            _currentPage = 0;
            _currentOrderInfo = null;
            _holding_image = null;
            _selectedImage = null;
            CopyRange = CopyRangeType.CurrentPage;
            IsCommitAllImages = false;
            // With the list empty this sets the page count to 0 and notifies CurrentPageInfo and
            // Commitable.
            CalcPageCount();
            OnPropertyChanged(this.GetPropSym(o => o.SelectedImage));
            OnPropertyChanged(this.GetPropSym(o => o.CopyRange));
            if (NeedsAttachImages != null)
            {
                // Tells the view to reattach, which now finds an empty page.
                NeedsAttachImages(this, new EventArgs());
            }
        }

        /// <summary>
        /// Copies the parent order's per-image parameters to its child order and marks the child
        /// complete, all in one transaction. Any failure is traced, rolled back and rethrown.
        /// </summary>
        public void ApplyToChildOrder(long orderID)
        {
            // The order ID is bound to two placeholders. Only a result of exactly 1 proceeds; null
            // or any other value returns without opening a transaction.
            var needsToApply = (long?)_db.Execute(JudgementSQL.needs_to_apply_child.ToString(),
                                                  orderID, orderID);
            if (!needsToApply.HasValue || needsToApply.Value != 1) { return; }
            _db.BeginTransaction();
            try
            {
                // Image numbers run from 1 until the parent has no image of that number; the
                // parent and child share that numbering.
                for (var imgNo = 1; ; imgNo++)
                {
                    // Looks up the parent's parameters for one image number. The first number with
                    // no row ends the loop, so numbering must be contiguous from 1.
                    var parentImg = _db.Execute(JudgementSQL.get_parent_params.ToString(),
                                                imgNo, orderID) as DataView;
                    if (parentImg == null || parentImg.Count == 0)
                    {
                        break;
                    }
                    var img = parentImg[0];
                    // The argument order must match the SQL placeholders. imgNo and orderID appear
                    // twice, at the positions the statement expects them.
                    var result = (bool)_db.Execute(JudgementSQL.apply_to_child.ToString(),
                        img["CYAN"], img["MAGENTA"], img["YELLOW"], img["BLACK"],
                        img["APF_FLG"], img["APF_MODE"], img["APF_LEVEL"], img["COLOR_MODE"],
                        img["NOIZE_LEVEL"], img["FLESH_LEVEL"], img["SHARPNESS"], img["BRIGHTNESS"],
                        img["CONTRAST"], img["SATURATION"], img["SMALL_FACE"], img["WHITENING"],
                        img["SLIM"], img["REDEYE_POS"], imgNo, orderID,
                        img["FRONT_PRINT_FLG"], img["ROTATE"], img["OFFSET_X"],
                        img["OFFSET_Y"], img["SCALE"], img["ANGLE"], imgNo, orderID);
                    // A false result aborts the loop through the catch, which rolls back every
                    // image already copied.
                    if (result == false)
                    {
                        throw new ApplicationException(SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB);
                    }
                }
                // Runs only after every image was copied, inside the same transaction.
                _db.Execute(JudgementSQL.complete_child.ToString(), orderID);
            }
            catch (Exception Exx)
            {
                Trace.WriteLine("Failed to apply params to child order: ");
                Trace.WriteLine(Exx.Message);
                _db.Rollback();
                throw;
            }
            // Reached only when every copy and complete_child succeeded.
            _db.Commit();
        }

        /// <summary>
        /// Handles database update notifications. It loads the pending images into an empty
        /// session, then splits them into pages and tells the view to attach them.
        /// </summary>
        private void OnDBChanged(OrderDBAccessor.TableID in_table, OrderDBAccessor.UpdateType in_type)
        {
            // Invoke blocks until the UI thread has run the same handler with the same arguments,
            // so the load below always runs on the UI thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(new OrderDBAccessor.OrderUpdateEventHandler(OnDBChanged), in_table, in_type);
                return;
            }

            // An order is in progress while the list has entries, so every notification is ignored
            // until NextPage or Clear empties it.
            if (_imageInfos.Count > 0) { return; }
            var table = OrderDBAccessor.TableID.T_IMAGE;

            // Only an image or a correction registered starts a reload (a new order registers
            // both, a reprint marks both); every other table and update type is dropped.
            if (table != in_table || OrderDBAccessor.UpdateType.Regist != in_type)
            {
                if (OrderDBAccessor.TableID.T_COLOR_CORRECTION != in_table ||
                    OrderDBAccessor.UpdateType.Regist != in_type)
                {
                    return;
                }
            }

            // Reloaded so frame size, data folder and input profile changes apply to the batch
            // about to load.
            _config.Load();
            UpdateFrame();
            // Only the AdobeRGB input profile sets a default colour context; every other profile
            // leaves it null.
            ImageSourceController.DefaultColorContext = _config.InputProfile == InputProfileType.AdobeRGB ? ImageSourceController.AdobeColorContext : null;

            // The finally below sends Working=false even on the early return for a null result or
            // on an exception.
            if (Working != null) { Working(this, new WorkingEventArgs { Working = true }); }
            try
            {
                // Each row becomes an entry with a null controller; GetImageAtIndex builds the
                // controller the first time the image is shown.
                var dat = _db.Execute(JudgementSQL.get_image.ToString(), null) as DataView;
                if (dat == null) { return; }
                foreach (DataRowView row in dat)
                {
                    _imageInfos.Add(new ImageSourceInfo()
                    {
                        Path = new Uri(Path.Combine(_config.OrderDataFolder, (string)row["PATH"])),
                        Name = (string)row["NAME"],
                        ImageNo = (long)row["IMAGE_NO"],
                        OrderID = (long)row["ORDER_ID"],
                        CorrectionID = (long)row["CORRECTION_ID"],
                        Print = (long)row["PRINT"] == 0 ? false : true,
                        ImageSourceController = null
                    });
                }
                // The order info comes from the first image, and is set only when none is held
                // yet.
                if (_imageInfos.Count > 0 && _currentOrderInfo == null)
                {
                    UpdateOrderInfo(_imageInfos[0].OrderID);
                }
                // Splits the new list into pages only after it is fully filled.
                CalcPageCount();

                if (NeedsAttachImages != null) { NeedsAttachImages(this, new EventArgs()); }
            }
            finally
            {
                if (Working != null) { Working(this, new WorkingEventArgs { Working = false }); }
            }
        }
        #endregion

        #region member
        /// <summary>
        /// Raised after a load, a page change and Clear, telling the view to fetch the current
        /// page's images again.
        /// </summary>
        public event EventHandler NeedsAttachImages;
        public event WorkingEventHandler Working;
        public delegate void WorkingEventHandler(object sender, WorkingEventArgs e);
        /// <summary>
        /// Image count per page. Every page is full except the last; for example 8 images in a 2×3
        /// frame give [6, 2].
        /// </summary>
        private List<int> _countParPage = new List<int>();
        /// <summary>
        /// Zero-based index into _countParPage.
        /// </summary>
        private int _currentPage = 0;
        private int _pageCount = 0;
        private OrderInfo _currentOrderInfo = null;
        /// <summary>
        /// Kept in load order; a page's images are the contiguous run starting at
        /// GetFirstImageIndex.
        /// </summary>
        private List<ImageSourceInfo> _imageInfos = new List<ImageSourceInfo>();

        /// <summary>
        /// Working is true while a load runs and false once it ends.
        /// </summary>
        public class WorkingEventArgs : EventArgs
        {
            public bool Working { get; internal set; }
        }
        #endregion

        #region property
        /// <summary>
        /// A 2×3 frame, 6 images per page, until UpdateFrame applies the config.
        /// </summary>
        private int _rowCount = 2;
        private int _colCount = 3;
        public int RowCount
        {
            get
            {
                return _rowCount;
            }
            set
            {
                if (_rowCount != value)
                {
                    _rowCount = value;
                    OnPropertyChanged(this.GetPropSym(o => o.RowCount));
                }
            }
        }

        public int ColumnCount
        {
            get
            {
                return _colCount;
            }
            set
            {
                if (_colCount != value)
                {
                    _colCount = value;
                    OnPropertyChanged(this.GetPropSym(o => o.ColumnCount));
                }
            }
        }

        /// <summary>
        /// Read straight from the config and raises no change notification, so bindings see a new
        /// value only when they read it again.
        /// </summary>
        public JudgeShortcutKeyType JudgeShortcutKey
        {
            get
            {
                return _config.JudgeShortcutKey;
            }
        }

        public CorrectionWindowType CorrectionType
        {
            get
            {
                return _config.CorrectionType;
            }
        }

        private bool _judgeUseDarkArea = true;
        public bool JudgeUseDarkArea
        {
            get
            {
                return _judgeUseDarkArea;
            }
            set
            {
                if (_judgeUseDarkArea != value)
                {
                    _judgeUseDarkArea = value;
                    OnPropertyChanged(this.GetPropSym(o => o.JudgeUseDarkArea));
                }
            }
        }

        public IDictionary<int, Size> WindowSizes { get; private set; }

        public ImageSourceController.CopyParameterOptions[] HoldOptions { get; private set; }

        /// <summary>
        /// Used as flags elsewhere, combined with | and tested with &amp;.
        /// </summary>
        private ImageSourceController.CopyParameterOptions _holdOption = ImageSourceController.CopyParameterOptions.Correct;
        public ImageSourceController.CopyParameterOptions HoldOption
        {
            get
            {
                return _holdOption;
            }
            set
            {
                if (_holdOption != value)
                {
                    _holdOption = value;
                    OnPropertyChanged(this.GetPropSym(o => o.HoldOption));
                }
            }
        }

        public CopyRangeType[] CopyRangeTypes { get; private set; }
        private CopyRangeType copyRange;
        public CopyRangeType CopyRange
        {
            get
            {
                return copyRange;
            }
            set
            {
                if (copyRange != value)
                {
                    copyRange = value;
                    OnPropertyChanged(this.GetPropSym(o => o.CopyRange));
                }
            }
        }

        /// <summary>
        /// When true, NextPage commits the current page, skip-judges every remaining image, and
        /// then ends the session.
        /// </summary>
        private bool isCommitAllImages;
        public bool IsCommitAllImages
        {
            get
            {
                return isCommitAllImages;
            }
            set
            {
                if (isCommitAllImages != value)
                {
                    isCommitAllImages = value;
                    OnPropertyChanged(this.GetPropSym(o => o.IsCommitAllImages));
                }
            }
        }
        #endregion
        #region public enum
        /// <summary>
        /// CurrentPage copies the selected image's parameters only to later images on the same
        /// page. CurrentToLastPage also keeps a held copy, which is applied as later pages are
        /// built and by SkipAllJudgement.
        /// </summary>
        public enum CopyRangeType
        {
            CurrentPage,
            CurrentToLastPage
        }

        /// <summary>
        /// What a held setting applies to: nothing, the next page, or every image left unjudged
        /// (SkipOptionsConverter's labels).
        /// </summary>
        public enum SkipJudgeOption
        {
            None,
            ApplyNextPage,
            SkipAllJudge
        }
        #endregion

        /// <summary>
        /// Each member's ToString is the key passed to _db.Execute, so renaming a member changes
        /// the statement looked up.
        /// </summary>
        private enum JudgementSQL
        {
            get_image,
            get_orderInfo,
            commit_judgement,
            valid_orderstatus,
            skip_judgement,
            skip_judgement_correct,
            skip_judgement_count,
            skip_judgement_without_copy,
            get_parent_params,
            apply_to_child,
            complete_child,
            needs_to_apply_child
        }

        /// <summary>
        /// Fills pages of _rowCount × _colCount images in order. For example, 8 images with 2 rows
        /// and 3 columns give [6, 2] and a page count of 2. A frame of 0 cells leaves the first
        /// page empty and puts one image on each following page.
        /// </summary>
        private void CalcPageCount()
        {
            if (_imageInfos.Count == 0)
            {
                _countParPage.Clear();
                _pageCount = 0;
            }
            else
            {
                _countParPage.Clear();
                _countParPage.Add(0);
                var pageIndex = 0;
                foreach (var item in _imageInfos)
                {
                    if (_countParPage[pageIndex] >= _rowCount * _colCount)
                    {
                        pageIndex++;
                        _countParPage.Add(0);
                    }
                    ++_countParPage[pageIndex];
                }
                _pageCount = pageIndex + 1;
            }
            OnPropertyChanged(this.GetPropSym(o => o.CurrentPageInfo));
            OnPropertyChanged(this.GetPropSym(o => o.Commitable));
        }

        /// <summary>
        /// With no matching row, the previous order info is kept.
        /// </summary>
        private void UpdateOrderInfo(long in_orderId)
        {
            var dat = _db.Execute(JudgementSQL.get_orderInfo.ToString(), in_orderId) as DataView;
            if (dat == null || dat.Count == 0) { return; }
            _currentOrderInfo = dat[0].ToOrderInfo(in_orderId, _config);
        }

        /// <summary>
        /// Builds a new snapshot on every read, so it changes for bindings only when
        /// PropertyChanged names it.
        /// </summary>
        public CurrentPageInfo CurrentPageInfo
        {
            get
            {
                return new CurrentPageInfo
                {
                    CurrentPage = _currentPage,
                    PageCount = _pageCount,
                    OrderInfo = _currentOrderInfo
                };
            }
        }

        /// <summary>
        /// Adds up the image counts of the pages before in_page. For example, [6, 6, 2] with page 2
        /// gives 12. A page past the end gives the total image count.
        /// </summary>
        private int GetFirstImageIndex(int in_page, List<int> in_countParPage)
        {
            var firstImageIndex = 0;
            for (var pageIndex = 0 ; pageIndex < in_countParPage.Count() ; ++pageIndex)
            {
                if (pageIndex == in_page)
                {
                    break;
                }
                firstImageIndex += in_countParPage[pageIndex];
            }
            return firstImageIndex;
        }

        /// <summary>
        /// Commits the current page and moves on. Returns the new page index, or -1 when there are
        /// no pages, no further images, an invalid order status, or after a commit-all. Any
        /// exception is rolled back and rethrown.
        /// </summary>
        public int NextPage()
        {
            try
            {
                if (_pageCount == 0)
                {
                    return -1;
                }

                // Commit judgement
                var firstImageIndex = GetFirstImageIndex(_currentPage, _countParPage);
                var pageLength = _countParPage[_currentPage];
                // This transaction covers only the current page's commit rows.
                _db.BeginTransaction();
                for (var row = 0 ; row < pageLength ; ++row)
                {
                    var rslt = (bool)_db.Execute(JudgementSQL.commit_judgement.ToString(), CreateCommitParam(_imageInfos[firstImageIndex]));
                    if (rslt == false)
                    {
                        throw new ApplicationException(SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB);
                    }
                    // Releasing the path and controller frees the image memory. The entry itself
                    // stays, so the list indexes of later pages stay valid.
                    _imageInfos[firstImageIndex].Path = null;
                    _imageInfos[firstImageIndex].ImageSourceController = null;
                    firstImageIndex++;
                }
                // Committed before ApplyToChildOrder, which opens its own transaction on the same
                // accessor.
                _db.Commit();
                // Needs _currentOrderInfo set by a load or by UpdateOrderInfo; the child check
                // uses the order of the page just committed.
                ApplyToChildOrder(_currentOrderInfo.OrderID);

                _currentPage++;
                if (_currentPage >= _pageCount)
                {
                    // The list must be empty, or LoadDB's call into OnDBChanged would return
                    // without loading anything.
                    _imageInfos.Clear();
                    _currentPage = 0;
                    _currentOrderInfo = null;
                    CopyRange = CopyRangeType.CurrentPage;
                    if (LoadDB())
                    {
                        // The reloaded list starts the new first page at index 0.
                        firstImageIndex = 0;
                    }
                    else
                    {
                        Clear();
                        return -1;
                    }
                }
                // Checks the order of the first image on the new page; a result of 0 or less ends
                // the session.
                var isODValid = (long)_db.Execute(JudgementSQL.valid_orderstatus.ToString(), _imageInfos[firstImageIndex].OrderID);
                if (isODValid <= 0)
                {
                    Clear();
                    return -1;
                }

                if (IsCommitAllImages)
                {
                    // Starts at the first image of the page just reached, so images already
                    // committed are not skip-judged again.
                    SkipAllJudgement(_imageInfos, firstImageIndex);
                    ApplyToChildOrder(_currentOrderInfo.OrderID);
                    Clear();
                    return -1;
                }

                // Pages can cross orders, so the order info is refreshed from the page's first
                // image.
                UpdateOrderInfo(_imageInfos[firstImageIndex].OrderID);
                OnPropertyChanged(this.GetPropSym(o => o.CurrentPageInfo));
                if (NeedsAttachImages != null) { NeedsAttachImages(this, new EventArgs()); }
            }
            catch (Exception)
            {
                _db.Rollback();
                throw;
            }
            return _currentPage;
        }

        /// <summary>
        /// The parameter hides the field of the same name. A failure is written to Trace and rolled
        /// back but not rethrown, so NextPage still clears and returns -1.
        /// </summary>
        private void SkipAllJudgement(List<ImageSourceInfo> _imageInfos, int index)
        {
            // The sum of the page counts equals the list length, so the loop runs to the last
            // image.
            var countTotalImage = _countParPage.Sum();
            var holdImageControler = default(ImageSourceController);
            if (null != _holding_image)
            {
                // One controller holding the HoldOption parameters plus trimming is shared by
                // every remaining image; without a held image it stays null.
                holdImageControler = new ImageSourceController();
                holdImageControler.CopyParameters(_holding_image,
                                    HoldOption|
                                    ImageSourceController.CopyParameterOptions.Trimming);
            }

            try
            {
                _db.BeginTransaction();
                for (var row = index ; row < countTotalImage ; ++row)
                {
                    // Updated for each image because the remaining images can belong to several
                    // orders.
                    UpdateOrderInfo(_imageInfos[index].OrderID);
                    // Attached only long enough for SkipJudgement to read it, then reset to null
                    // so entries don't keep the shared instance.
                    _imageInfos[index].ImageSourceController = holdImageControler;
                    var rslt = SkipJudgement(_imageInfos[index]);
                    if (rslt == false)
                    {
                        throw new ApplicationException(SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB);
                    }
                    _imageInfos[index].ImageSourceController = null;
                    index++;
                }
                _db.Commit();
            }
            catch (Exception Exx)
            {
                Trace.WriteLine(Exx);
                _db.Rollback();
            }
        }

        /// <summary>
        /// Without a held controller, nothing is copied. Count writes only src.Count. Correct writes the
        /// colour and APF values plus CorrectionID but no count. Any other option writes all of
        /// these plus the count. Each array's order must match the placeholders of its SQL.
        /// </summary>
        private bool SkipJudgement(ImageSourceInfo in_imageSourceInfo)
        {
            var src = in_imageSourceInfo.ImageSourceController;
            if (null == src)
            {
                return (bool) _db.Execute(JudgementSQL.skip_judgement_without_copy.ToString(),
                                    in_imageSourceInfo.ImageNo,
                                    in_imageSourceInfo.OrderID);
            }
            var ymcd = src.Parameter.Ymcd;
            var apf = src.Parameter.Apf;

            object[] param = null;
            // The switch tests HoldOption for exact equality, so a combined flag value such as
            // Count|Correct takes the default branch and writes every value.
            switch (HoldOption)
            {
                case ImageSourceController.CopyParameterOptions.Count:
                    param = new object[]
                    {
                        src.Count,
                        in_imageSourceInfo.ImageNo,
                        in_imageSourceInfo.OrderID
                    };
                    return (bool) _db.Execute(JudgementSQL.skip_judgement_count.ToString(), param);

                case ImageSourceController.CopyParameterOptions.Correct:
                    param = new object[]
                    {
                        ymcd.Cyan,
                        ymcd.Magenta,
                        ymcd.Yellow,
                        ymcd.Density,
                        apf.Correct ? 1 : 0,
                        (int)apf.Scene,
                        apf.SceneLevel,
                        (int)apf.Color,
                        apf.NoiseLevel,
                        apf.FleshLevel,
                        apf.Sharpness,
                        apf.Brightness,
                        apf.Contrast,
                        apf.Saturation,
                        apf.Smallface,
                        apf.Whitening,
                        apf.Slim,
                        in_imageSourceInfo.CorrectionID,
                        in_imageSourceInfo.ImageNo,
                        in_imageSourceInfo.OrderID,
                    };
                    return (bool) _db.Execute(JudgementSQL.skip_judgement_correct.ToString(), param);
                default:
                    param = new object[]
                    {
                        ymcd.Cyan,
                        ymcd.Magenta,
                        ymcd.Yellow,
                        ymcd.Density,
                        apf.Correct ? 1 : 0,
                        (int)apf.Scene,
                        apf.SceneLevel,
                        (int)apf.Color,
                        apf.NoiseLevel,
                        apf.FleshLevel,
                        apf.Sharpness,
                        apf.Brightness,
                        apf.Contrast,
                        apf.Saturation,
                        apf.Smallface,
                        apf.Whitening,
                        apf.Slim,
                        in_imageSourceInfo.CorrectionID,
                        src.Count,
                        in_imageSourceInfo.ImageNo,
                        in_imageSourceInfo.OrderID,
                    };
                    return (bool) _db.Execute(JudgementSQL.skip_judgement.ToString(), param);
            }
        }

        /// <summary>
        /// Builds the commit row for one image. It returns null when the image's controller was
        /// never built.
        /// </summary>
        private object[] CreateCommitParam(ImageSourceInfo in_imageSourceInfo)
        {
            var src = in_imageSourceInfo.ImageSourceController;
            if (src == null) { return null; }

            var ymcd = src.Parameter.Ymcd;
            var apf = src.Parameter.Apf;
            // Each red-eye point becomes "x,y" truncated to integers, and the points are joined
            // with spaces; for example (10.7, 20.2) and (30, 40) give "10,20 30,40".
            var redeyes = from o in src.RedEyeList
                          select string.Format("{0},{1}", ((int)o.X).ToString(), ((int)o.Y).ToString());
            var containdRedeyePosition = string.Join(" ", redeyes);
            // The first four values of the transform fill the four slots after Rotate.
            var tmat = src.Transform.ToDBValues();
            // The order must match the placeholders of commit_judgement, ending with ImageNo and
            // OrderID.
            return new object[]
            {
                ymcd.Cyan,
                ymcd.Magenta,
                ymcd.Yellow,
                ymcd.Density,
                apf.Correct ? 1 : 0,
                (int)apf.Scene,
                apf.SceneLevel,
                (int)apf.Color,
                apf.NoiseLevel,
                apf.FleshLevel,
                apf.Sharpness,
                apf.Brightness,
                apf.Contrast,
                apf.Saturation,
                apf.Smallface,
                apf.Whitening,
                apf.Slim,
                containdRedeyePosition,
                in_imageSourceInfo.CorrectionID,
                src.Count,
                src.IsFrontPrint ? 1 : 0,
                src.Rotate,
                tmat[0],
                tmat[1],
                tmat[2],
                tmat[3],
                in_imageSourceInfo.ImageNo,
                in_imageSourceInfo.OrderID,
            };
        }

        /// <summary>
        /// Maps a position on the current page to a list index, building the controller on first
        /// use. Returns null when there are no pages, the position is past the page's end, or the
        /// build ran out of memory.
        /// </summary>
        public ImageSourceInfo GetImageAtCurrentPage(int in_indexAtCurrentPage)
        {
            if (_countParPage.Count > 0 && in_indexAtCurrentPage < _countParPage[_currentPage])
            {
                var index = GetFirstImageIndex(_currentPage, _countParPage);
                index += in_indexAtCurrentPage;
                var wk = GetImageAtIndex(index);
                return wk;
            }
            return null;
        }

        /// <summary>
        /// Builds and caches an image's controller. It reads the stored correction parameters,
        /// overlays held parameters, applies the config and loads the picture.
        /// </summary>
        private ImageSourceInfo GetImageAtIndex(int index)
        {
            var imageInfo = _imageInfos[index];
            if (null == imageInfo.ImageSourceController)
            {
                // クラスを作る
                var src = new ImageSourceController();
                var dat = ImageSourceControllerUtilities.GetParam(imageInfo.OrderID, imageInfo.ImageNo);
                // An image with no parameter row aborts before any state is changed.
                if (dat == null || dat.Count == 0) { throw new ApplicationException(string.Format("No mutch data.\nOrder:{0} Image:{1}", imageInfo.OrderID, imageInfo.ImageNo)); }
                try
                {
                    var info = dat[0];
                    // Front printing is set only when the flag is on and neither the paper side
                    // nor the pick mode is FRONT.
                    src.IsFrontPrint = ((long)info["FRONT_PRINT_FLG"]) != 0 &&
                                       ((long)info["PAPER_SIDE"]) != (long)PrintSettingPaperSide.FRONT &&
                                       ((long)info["PICK_MODE"]) != (long)PrintSettingPickMode.FRONT;
                    src.Rotate = (int)(long)info["ROTATE"];

                    // Fill params from DB
                    ImageSourceControllerUtilities.CreateCorrectionParam(src, info);

                    // Applied after the stored correction parameters, so held values override
                    // them; trimming is always copied along with HoldOption.
                    var isHold = _holding_image != null;
                    if (isHold)
                    {
                        src.CopyParameters(_holding_image,
                            HoldOption | ImageSourceController.CopyParameterOptions.Trimming);
                    }
                    // True only when an image is held and HoldOption includes Correct.
                    var isHoldApf = isHold && (HoldOption & ImageSourceController.CopyParameterOptions.Correct) != 0;
                    ImageSourceControllerUtilities.CreatePresetParam(src, info, isHoldApf);

                    // Setup parameters
                    src.Parameter.Step = (ImageCorrectionStep)_config.CorrectionStep;
                    src.ThresholdDpi = (double)_config.LowResolutionThreshold;
                    src.UseFixedInputDpi = _config.FixInputDpi;
                    src.InputDpi = (double)_config.InputDpi;
                    // With colour management on, Rgba128Float is used only on OS major version 6
                    // or later; in every other case the format is Bgr24.
                    src.ViewFormat = _config.JudgeColorManagement ?
                        Environment.OSVersion.Version.Major >= 6 ? PixelFormats.Rgba128Float : PixelFormats.Bgr24
                        : PixelFormats.Bgr24;
                    // Fixed values, not read from the config.
                    src.MaxPixelSize = 480;
                    src.SkipRedeyeRemove = true;

                    // Load image.
                    src.Path = imageInfo.Path;
                    src.UseThumbnail = _config.JudgeOnThumbnail;
                    src.UseIntermediateImage = true;
                    src.LoadImage(false);
                    if (_config.JudgeWithRedeyeAlert)
                    {
                        src.DetectRedEyePoint();
                    }
                }
                catch (InsufficientMemoryException)
                {
                    // Out of memory ends the whole session through Clear; callers receive null and
                    // must handle it.
                    MessageBox.Show(SummarySheet.Properties.Resources.Str_Msg_RetryJudge);
                    Clear();
                    return null;
                }
                catch (Exception)
                {
                    // Any other failure still caches the controller, with its count set to 0.
                    src.Count = 0;
                }

                _imageInfos[index].ImageSourceController = src;
            }
            return _imageInfos[index];
        }

        /// <summary>
        /// Notified by CalcPageCount whenever the pages are recomputed.
        /// </summary>
        public bool Commitable
        {
            get
            {
                return _pageCount > 0 ? true : false;
            }
        }

        private ImageSourceController _selectedImage = null;
        public ImageSourceController SelectedImage
        {
            get
            {
                return _selectedImage;
            }

            // Moves the OnParamChanged subscription from the old controller to the new one, so
            // edits to the selected image surface as SelectedImage changes.
            set
            {
                if (value != _selectedImage)
                {
                    if (_selectedImage != null)
                    {
                        _selectedImage.PropertyChanged -= OnParamChanged;
                    }
                    _selectedImage = value;
                    _selectedImage.PropertyChanged += OnParamChanged;

                    OnPropertyChanged(this.GetPropSym(o => o.SelectedImage));
                }
            }
        }

        /// <summary>
        /// Set only by HoldImages when the range is CurrentToLastPage, and cleared by Clear.
        /// </summary>
        private ImageSourceController _holding_image = null;
        /// <summary>
        /// Copies the selected image's HoldOption parameters to every image from selectedIndex to
        /// the end of the current page, skipping the selected image itself. Each of those images
        /// must already have its controller built.
        /// </summary>
        public void HoldImages(int selectedIndex)
        {
            if (_selectedImage == null) { return; }

            if (CopyRange == CopyRangeType.CurrentToLastPage)
            {
                // Copies every parameter here; GetImageAtIndex and SkipAllJudgement later apply
                // only HoldOption plus trimming from it.
                _holding_image = new ImageSourceController();
                _holding_image.CopyParameters(_selectedImage,
                    ImageSourceController.CopyParameterOptions.All);
            }

            // selectedIndex is relative to the current page; this offset turns it into a list
            // index.
            var firstImageIndex = GetFirstImageIndex(_currentPage, _countParPage);

            // Apply params to selected and after index.
            var limit = _countParPage[_currentPage];
            for (var index = selectedIndex ; index < limit ; ++index)
            {
                var ictrl = _imageInfos[firstImageIndex + index].ImageSourceController;
                if (ictrl != _selectedImage)
                {
                    ictrl.CopyParameters(_selectedImage, HoldOption);
                }
            }
        }

        private void OnParamChanged(object in_sender, PropertyChangedEventArgs in_e)
        {
            // Any property change on the selected controller is reported as SelectedImage, so
            // bindings on it read it again.
            OnPropertyChanged(this.GetPropSym(o => o.SelectedImage));
        }

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string in_propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(in_propertyName));
            }
        }
        #endregion
    }
}
