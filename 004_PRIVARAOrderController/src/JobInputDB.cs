using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using PRIVARA.OrderController.DB;

namespace PRIVARA.OrderController
{
    /// <summary>
    /// 注文入力のデータベース処理: the lists of the order entry screen, reading an order and saving
    /// it with its images, which are copied into a folder of the order's own under OrderDataFolder.
    /// </summary>
    public class JobInputDB
    {
        public enum SQL
        {
            PaperSizes_INCH,
            PaperSizes_MM,
            PaperTypes,
            DefaultOrderStatuses,
            SearchPreset,
            SelectablePrinters,
            GetOrder,
            GetImages,
            GetPreset,
            RegistOrder,
            GetNewOrderID,
            UpdateOrder,
            RegistColorCorrection,
            RegistImage,
            RegistIndex,
            UpdateImage,
            DeleteImage,
            UpdateIndexCount,
            UpdateOrderName,
            DeleteIndex,
            RegistChildOrder,
            RegistChildImage,
        }

        private const string SQLFile = "OrderController.JobInput.xml";

        private readonly OrderDBAccessor _db = new OrderDBAccessor();

        /// <summary> The window the error messages belong to. </summary>
        public Window Owner { get; set; }

        public JobInputDB()
        {
            _db.SQLDefFile = Path.Combine(App.Current.SQLFolder, SQLFile);
        }

        /// <summary> Runs a statement; with in_extParams its text is formatted with them first. </summary>
        public object DoSql(SQL in_sql, object[] in_params = null, object[] in_extParams = null)
        {
            if (null == in_extParams)
            {
                return _db.Execute(in_sql.ToString(), in_params);
            }
            return _db.ExecFormattedSQL(in_sql.ToString(), in_params, in_extParams);
        }

        /// <summary> A new order (-1) with the configured defaults, or the stored order with its images. </summary>
        public OrderData CreateOrderData(long in_orderID)
        {
            var order = new OrderData();
            order.ReceptionTime = DateTime.Now;
            var view = (-1 == in_orderID) ? null : DoSql(SQL.GetOrder, new object[] { in_orderID }) as DataView;
            if (null == view || 0 == view.Count)
            {
                return order;
            }

            DataRowView row = view[0];
            long printerID = (long)row["PRINTER_ID"];
            order.OrderID = in_orderID;
            order.OrderName = row["ORDER_NAME"] as string;
            order.OrderStatusID = (long)row["ORDER_STATUS_ID"];
            order.OrderSubStatusID = row["SUB_STATUS_ID"] as long?;
            order.PresetID = (long)row["PRESET_ID"];
            // Printer 0 is the order without a printer ("*").
            order.PrinterID = ((long)DBValue.SpecialPrinterID.Indefiniteness == printerID) ? (long?)null : printerID;
            order.MediaCount = (long)row["MEDIA_NUM"];
            order.Comment = row["COMMENT"] as string ?? string.Empty;
            order.IsPriority = 0 != (long)row["PRIORITY"];
            order.ReceptionTime = (DateTime)row["RECEPTION_TIME"];

            var photos = new List<Photo>();
            foreach (DataRowView image in (DataView)DoSql(SQL.GetImages, new object[] { in_orderID }))
            {
                if ((long)DBValue.ImagePrintType.Index == (long)image["PRINT_TYPE"])
                {
                    order.IndexCount = (long)image["PRINT_NUM"];
                    continue;
                }
                photos.Add(new Photo(ToFullPath((string)image["PATH"]))
                {
                    Copies = (long)image["PRINT_NUM"],
                    FrontPrintEnable = 0 != (long)image["FRONT_PRINT_FLG"],
                    FrontPrint = image["FRONT_PRINT"] as string,
                    DpofComment = image["DPOF_COMMENT"] as string,
                });
            }
            order.Photos = photos;
            // One count for all images shows as the order's count; differing counts show "*".
            order.PrintCount = (1 == photos.Select(p => p.Copies).Distinct().Count()) ? photos[0].Copies : null;
            int frontPrints = photos.Count(p => p.FrontPrintEnable);
            order.FrontPrintState = (0 == frontPrints) ? false : (photos.Count == frontPrints) ? true : (bool?)null;
            return order;
        }

        /// <summary> The folder of an order's images. </summary>
        public string GetImageFolder(long in_orderID)
        {
            var images = DoSql(SQL.GetImages, new object[] { in_orderID }) as DataView;
            var path = (null == images) ? null : images.Cast<DataRowView>().Where(r => (long)DBValue.ImagePrintType.Index != (long)r["PRINT_TYPE"])
                                                       .Select(r => r["PATH"] as string).FirstOrDefault(p => !string.IsNullOrEmpty(p));
            return PathConverter.GetImageFolder(path ?? string.Empty);
        }

        /// <summary>
        /// Copies the new images into the order's folder, then stores the order, its images (each
        /// with its own copy of the default correction) and its index sheets in one transaction.
        /// False, with a message, when any of it fails; a new order then leaves nothing behind.
        /// </summary>
        public bool SaveOrder(OrderData in_order)
        {
            bool isNew = (-1 == in_order.OrderID);
            var presets = DoSql(SQL.GetPreset, new object[] { in_order.PresetID }) as DataView;
            if (null == presets || 0 == presets.Count)
            {
                ShowSaveError();
                return false;
            }
            DataRowView preset = presets[0];
            string imageFolder = isNew ? PathConverter.GetImageFolder() : GetImageFolder(in_order.OrderID);

            var paths = new List<string>();
            try
            {
                var converter = new PathConverter(imageFolder);
                foreach (Photo photo in in_order.Photos)
                {
                    string local = photo.Path.StartsWith(imageFolder, StringComparison.OrdinalIgnoreCase) ? photo.Path : converter.GetLocalImagePath(photo.Path);
                    if (string.IsNullOrEmpty(local))
                    {
                        throw new IOException(string.Format("No folder left for [{0}]", photo.Path));
                    }
                    if (local != photo.Path)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(local));
                        File.Copy(photo.Path, local, true);
                    }
                    paths.Add(ToDBPath(local));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                return Failed(isNew, imageFolder);
            }

            bool result;
            _db.BeginTransaction();
            try
            {
                result = isNew ? RegistOrder(in_order, preset, paths) : UpdateOrder(in_order, preset, paths);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                result = false;
            }
            if (result)
            {
                _db.Commit();
                return true;
            }
            _db.Rollback();
            return Failed(isNew, imageFolder);
        }

        private bool RegistOrder(OrderData in_order, DataRowView in_preset, IList<string> in_paths)
        {
            if (!(bool)DoSql(SQL.RegistOrder, new object[] { in_order.OrderName, in_order.OrderStatusID, in_order.OrderSubStatusID, in_order.PresetID,
                                                             in_order.PrinterID ?? (long)DBValue.SpecialPrinterID.Indefiniteness,
                                                             in_order.IsPriority ? (long)DBValue.Priority.Priority : (long)DBValue.Priority.None,
                                                             in_order.Comment, in_order.ReceptionTime, in_order.MediaCount }))
            {
                return false;
            }
            long orderID = (long)DoSql(SQL.GetNewOrderID);
            // Without a name the order is named after its ID, as a reprint is.
            if (string.IsNullOrEmpty(in_order.OrderName)
                && !(bool)DoSql(SQL.UpdateOrderName, new object[] { string.Format("{0:D6}", orderID % 1000000), orderID }))
            {
                return false;
            }

            for (int i = 0; i < in_order.Photos.Count; i++)
            {
                if (!RegistImage(orderID, i + 1, in_order, in_order.Photos[i], in_paths[i], in_preset))
                {
                    return false;
                }
            }

            return RegistIndex(orderID, in_order.IndexCount, in_preset) && RegistChildOrder(orderID, in_order.IndexCount, in_preset);
        }

        /// <summary>
        /// A preset that divides puts the index sheets in a child order of its division preset, as
        /// the reprint registers it: a copy of the order with its images, each with a correction of
        /// its own, which print no more there.
        /// </summary>
        private bool RegistChildOrder(long in_orderID, long in_copies, DataRowView in_preset)
        {
            if (0 == (long)in_preset["DIVISION"])
            {
                return true;
            }
            var presets = DoSql(SQL.GetPreset, new object[] { in_preset["INDEX_DIVISION_PRESET_ID"] }) as DataView;
            if (null == presets || 0 == presets.Count || !(bool)DoSql(SQL.RegistChildOrder, new object[] { in_orderID, presets[0]["PRESET_ID"] }))
            {
                return false;
            }
            long childID = (long)DoSql(SQL.GetNewOrderID);
            foreach (DataRowView image in (DataView)DoSql(SQL.GetImages, new object[] { in_orderID }))
            {
                if ((long)DBValue.ImagePrintType.Index != (long)image["PRINT_TYPE"]
                    && !((bool)DoSql(SQL.RegistColorCorrection, new object[] { image["CORRECTION_ID"] })
                         && (bool)DoSql(SQL.RegistChildImage, new object[] { childID, in_orderID, image["IMAGE_NO"] })))
                {
                    return false;
                }
            }
            return RegistIndex(childID, in_copies, presets[0]);
        }

        private bool UpdateOrder(OrderData in_order, DataRowView in_preset, IList<string> in_paths)
        {
            if (!(bool)DoSql(SQL.UpdateOrder, new object[] { in_order.OrderName, in_order.OrderStatusID, in_order.OrderSubStatusID, in_order.PresetID,
                                                             in_order.PrinterID ?? (long)DBValue.SpecialPrinterID.Indefiniteness,
                                                             in_order.IsPriority ? (long)DBValue.Priority.Priority : (long)DBValue.Priority.None,
                                                             in_order.Comment, in_order.MediaCount, in_order.OrderID }))
            {
                return false;
            }

            // The index sheets not rendered yet are made anew after the images (RegistIndex).
            if (!(bool)DoSql(SQL.DeleteIndex, new object[] { in_order.OrderID }))
            {
                return false;
            }
            var rows = ((DataView)DoSql(SQL.GetImages, new object[] { in_order.OrderID })).Cast<DataRowView>().ToList();
            var stored = rows.Where(r => (long)DBValue.ImagePrintType.Index != (long)r["PRINT_TYPE"]).ToList();
            foreach (var removed in stored.Select(r => r["PATH"] as string).Where(p => !in_paths.Contains(p)))
            {
                if (!(bool)DoSql(SQL.DeleteImage, new object[] { in_order.OrderID, removed }))
                {
                    return false;
                }
            }

            // A new image comes after all rows of the order, the index sheets' too.
            long imageNo = rows.Select(r => (long)r["IMAGE_NO"]).DefaultIfEmpty(0).Max();
            for (int i = 0; i < in_order.Photos.Count; i++)
            {
                Photo photo = in_order.Photos[i];
                bool result = stored.Any(r => in_paths[i] == r["PATH"] as string)
                            ? (bool)DoSql(SQL.UpdateImage, new object[] { Copies(in_order, photo), FrontPrint(in_order, photo), photo.FrontPrint, in_order.OrderID, in_paths[i] })
                            : RegistImage(in_order.OrderID, ++imageNo, in_order, photo, in_paths[i], in_preset);
                if (!result)
                {
                    return false;
                }
            }
            return RegistIndex(in_order.OrderID, in_order.IndexCount, in_preset)
                && (bool)DoSql(SQL.UpdateIndexCount, new object[] { in_order.IndexCount, in_order.OrderID });
        }

        /// <summary>
        /// Index sheets: as many as the images fill, columns x rows to a sheet. Those the order
        /// lacks are registered after all its rows; those already rendered count.
        /// </summary>
        private bool RegistIndex(long in_orderID, long in_copies, DataRowView in_preset)
        {
            var rows = ((DataView)DoSql(SQL.GetImages, new object[] { in_orderID })).Cast<DataRowView>().ToList();
            long imageNo = rows.Select(r => (long)r["IMAGE_NO"]).DefaultIfEmpty(0).Max();
            long indexes = rows.Count(r => (long)DBValue.ImagePrintType.Index == (long)r["PRINT_TYPE"]);
            long perSheet = (long)in_preset["INDEX_COLUMN"] * (long)in_preset["INDEX_ROW"];
            long sheets = ((long)DBValue.PresetOrderType.Current == (long)in_preset["INDEX_PRINT"] && 0 < perSheet) ? (rows.Count - indexes + perSheet - 1) / perSheet : 0;
            for (long n = indexes + 1; n <= sheets; n++)
            {
                if (!(bool)DoSql(SQL.RegistIndex, new object[] { in_orderID, ++imageNo, string.Format("Index{0}", n), in_copies, n }))
                {
                    return false;
                }
            }
            return true;
        }

        private bool RegistImage(long in_orderID, long in_imageNo, OrderData in_order, Photo in_photo, string in_path, DataRowView in_preset)
        {
            long printType = (0 != (long)in_preset["PHOTO_PRINT"]) ? (long)DBValue.ImagePrintType.Image : (long)DBValue.ImagePrintType.Disabled;
            long mediaStatus = (0 != (long)in_preset["MEDIA_SAVE_TYPE_ID"]) ? (long)DBValue.MediaWritingStatus.Before : (long)DBValue.MediaWritingStatus.Disabled;
            return (bool)DoSql(SQL.RegistColorCorrection, new object[] { App.Current.AppConfig.DefaultColorCollectionID })
                && (bool)DoSql(SQL.RegistImage, new object[] { in_orderID, in_imageNo, in_photo.Name, in_path, printType, Copies(in_order, in_photo), mediaStatus,
                                                               FrontPrint(in_order, in_photo), in_photo.FrontPrint, in_photo.DpofComment,
                                                               in_photo.DateImageTaken, (long)in_photo.Metadata.Width, (long)in_photo.Metadata.Height });
        }

        /// <summary> The order's print count; with none ("*"), the image's own, else 1. </summary>
        private static long Copies(OrderData in_order, Photo in_photo)
        {
            return in_order.PrintCount ?? in_photo.Copies ?? 1;
        }

        /// <summary> The order's front print setting; where it is mixed, the image's own. </summary>
        private static long FrontPrint(OrderData in_order, Photo in_photo)
        {
            return (in_order.FrontPrintState ?? in_photo.FrontPrintEnable) ? 1 : 0;
        }

        /// <summary> A stored image path (".\folder\...", relative to OrderDataFolder) as a file path. </summary>
        private static string ToFullPath(string in_path)
        {
            return Path.Combine(App.Current.AppConfig.OrderDataFolder, in_path.TrimStart('.', Path.DirectorySeparatorChar));
        }

        /// <summary> A file path under OrderDataFolder as it is stored (".\folder\..."). </summary>
        private static string ToDBPath(string in_path)
        {
            string relative = in_path.Substring(App.Current.AppConfig.OrderDataFolder.Length).TrimStart(Path.DirectorySeparatorChar);
            return "." + Path.DirectorySeparatorChar + relative;
        }

        private bool Failed(bool in_isNew, string in_imageFolder)
        {
            if (in_isNew && Directory.Exists(in_imageFolder))
            {
                PathConverter.DeleteUniqueOrderFolder(in_imageFolder);
            }
            ShowSaveError();
            return false;
        }

        private void ShowSaveError()
        {
            MessageBox.Show(Owner, SummarySheet.Properties.Resources.Str_Msg_FailedUpdateDB, SummarySheet.Properties.Resources.Str_Msg_Confirm, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
