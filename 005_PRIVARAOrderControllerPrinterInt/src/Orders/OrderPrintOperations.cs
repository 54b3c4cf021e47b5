/*
 * Drives one order through one printer. SelectPrinter sets the order's sub-status from the
 * selector result. BeginOrder opens a printer task and records it in the database, and PrintOrder
 * renders and sends each image under that task. EndOrder closes the task, optionally after an
 * order sheet, once the database shows no Ready images for the order on this printer. PrintOrder,
 * EndOrder and the order sheet all use the TaskID that BeginOrder stores on the order. Rendering
 * goes through the Image extension, which writes a per-image file and points the print parameter
 * at it before it is printed.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using static PRIVARA.OrderController.DB.DBValue;
using PRIVARA.OrderController.ErrorHandling;
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Printers;
using static PRIVARA.OrderController.PrinterInterface.Printers.Printer;
using PRIVARA.OrderController.PrinterInterface.Utilities;

namespace PRIVARA.OrderController.PrinterInterface.Orders
{
  /// <summary>
  /// Runs one order on one printer: picks a printer, starts a printer task, prints each image and
  /// ends the task once no image is still in Ready state.
  /// </summary>
  internal class OrderPrintOperations : OrderOperations
  {
    private readonly Order _order;
    /// <summary>
    /// Starts as the configured invalid ID, but the constructor always replaces it, and every
    /// printer call in the class targets this ID.
    /// </summary>
    private readonly long _printerID = Properties.Settings.Default.InvalidID;

    public OrderPrintOperations(long in_printerID, Order in_order)
    {
      _printerID = in_printerID;
      _order = in_order;
    }

    public void SelectPrinter()
    {
      // Only the two listed results change the order's status; any other selector result leaves it
      // untouched.
      var selectResult = PrinterSelector.Select(_printerID, _order);
      switch (selectResult)
      {
        case -100: // 有効なプリンタが見つからない
          _DB.UpdateOrderSubStatus(_order.OrderID, OrderSubStat.Error);
          break;
        case -1: // プリンタは見つかったが、現在利用できない
          // The status goes back to WaitingPrinter only when no task has been started yet, so an
          // order already running keeps its sub-status.
          if (_order.TaskID == Properties.Settings.Default.InvalidID )
            _DB.UpdateOrderSubStatus(_order.OrderID, OrderSubStat.WaitingPrinter);        
          break;
      }
    }

    /// <summary>
    /// Nothing is written when IsOrderStartable refuses; otherwise a successful BeginTask stores
    /// the new task ID on the order and in the database before the status update.
    /// </summary>
    public void BeginOrder()
    {
      if (!IsOrderStartable())
        return;
      
      long taskID;
      // The order is marked Processing even when BeginTask fails; only the sub-status (Spooling
      // or Error) reflects the result.
      var result = PrinterAccessor.BeginTask(_printerID, out taskID);
      if (result == (int) Error.NoError)
      {
        _order.TaskID = taskID;
        _DB.SetProcessingOrderInfo(_printerID, _order.OrderID, taskID);
        if (_memoryPrintSettings != null) // DUMMY実験用のハック
        {
          _memoryPrintSettings.TryAdd(_order.OrderID, _order.OrderPrintSetting);
          Log.OutputLog(LogLevel.Error, "** Memorize OrderPrintSetting({0})", _order.OrderID);
        }
      }
      var subStatus = (result == (int) Error.NoError) ? OrderSubStat.Spooling : OrderSubStat.Error; 
      _DB.UpdateOrderStatus(_order.OrderID, OrderStat.Processing, subStatus);
      // taskID is logged even when BeginTask fails, holding whatever BeginTask put in its out
      // parameter.
      Log.OutputLog(LogLevel.Error, "** BeginOrder[{0}-{1}-{2}] <{3}-{4}> result={5}", _printerID,taskID,0, _order.OrderID,0, result);
    }

    /// <summary>
    /// The checks run in this order, and the first one that fails stops the start. A full printer
    /// queue only waits and leaves the status alone. An unavailable printer or a missing folder
    /// resets the order to WaitingPrinter. An empty setting marks it Error.
    /// </summary>
    private bool IsOrderStartable()
    {
      PrintInfo printInfo;
      PrinterAccessor.GetPrintInfo(_printerID, out printInfo);
      // Example: with NextOrderStartableCount 3, a printer reporting ReceivedCount 3 makes the
      // order wait, while a count of 2 lets the later checks run.
      if (Properties.Settings.Default.NextOrderStartableCount <= printInfo.ReceivedCount)
      {
        Log.OutputLog(LogLevel.Information, "* Order({0})[{1}] Wait... ReceivedCount={2}", _order.OrderID, _printerID, printInfo.ReceivedCount);
        return false;
      }
      if (PrinterAccessor.IsUnavailable(_printerID))
      {
        _DB.UpdateOrderSubStatus(_order.OrderID, OrderSubStat.WaitingPrinter);
        Log.OutputLog(LogLevel.Information, "* Order({0})[{1}] Printer is unavailable.", _order.OrderID, _printerID);
        return false;
      }
      // The folder check applies only to the file-save printer ID, and the configuration is loaded
      // afresh on each call, so a folder that has been created since is found at once.
      if (_printerID == Printers.DummyPrinter.PrintServerDef.FILE_SAVE_PRINTER_ID) // DUMMYプリンタでDB書き込みチェック
      {
        var config = new PRIVARA.OrderController.DB.Config.ConfigTableAdapter() {};
        config.Load();
        if (!Directory.Exists(config.FileSaveFolder))
        {
          _DB.UpdateOrderSubStatus(_order.OrderID, OrderSubStat.WaitingPrinter);
          Log.OutputLog(LogLevel.Information, "* Order({0})[{1}] Folder not found. \"{2}\"", _order.OrderID, _printerID, config.FileSaveFolder);
          return false;
        }
      }
      var orderSetting = _order.OrderPrintSetting;
      // A setting equal to its type's default value counts as missing.
      if (orderSetting.Equals(default(OrderPrintSetting)))
      {
        _DB.UpdateOrderSubStatus(_order.OrderID, OrderSubStat.Error);
        Log.OutputLog(LogLevel.Information, "* Order({0})[{1}] Invalid setting.", _order.OrderID, _printerID);
        return false;
      }
      return true;
    }

    public void EndOrder()
    {
      // The order ends only after every image has left the Ready state; until then each call
      // returns without doing anything.
      if (_DB.GetImageCount4Processing(_order.OrderID, _printerID, ImageStat.Ready) != 0)
        return;
      // The order sheet is sent under the same task before the task is ended, rotated when the
      // paper must be turned to match the loaded paper.
      if (OrderSheetEnabled)
      {
        Size mmPaper = new Size(_order.OrderPrintSetting.PaperWidth, _order.OrderPrintSetting.PaperLength);
        var angle = GetRotation(_printerID, mmPaper);
        var doRotate = (angle != PrintParameter.RotateAngle.None);
        var creator = new OrderSheetCreator(_order.OrderID, _printerID);
        creator.Create(_order.OrderPrintSetting, doRotate);
        creator.Print(_order.TaskID);
      }
      // Passes the order, printer and task IDs to the inherited EndOrder, which closes the task.
      EndOrder(_order.OrderID, _printerID, _order.TaskID);
    }

    /// <summary>
    /// The sheet is printed only when the setting asks for it, the printer info can be read, the
    /// printer is not PIC, and the order is Processing with Spooling or Printing.
    /// </summary>
    private bool OrderSheetEnabled
    {
      get
      {
        Printer.PrinterInfo printerInfo = new Printer.PrinterInfo();
        var getPrinterInfoResult = PrinterAccessor.GetPrinterInfo(_printerID, out printerInfo);
        // Item2 may be null; a null sub-status fails both comparisons and so disables the sheet.
        Tuple<OrderStat, OrderSubStat?> orderStatus = _DB.GetOrderStatus(_order.OrderID);
        bool enabled = true;
        enabled &= _order.OrderPrintSetting.OrderSheetEnabled;
        enabled &= (getPrinterInfoResult == (int) Error.NoError);
        enabled &= (printerInfo.Type != Printers.Printer.Type.PIC);
        enabled &= (orderStatus.Item1 == OrderStat.Processing)
                && (orderStatus.Item2 == OrderSubStat.Spooling || orderStatus.Item2 == OrderSubStat.Printing);
        return enabled;
      }
    }

    /// <summary>
    /// Images are handled in list order; the first one that is not printable ends the call, so the
    /// images after it are not tried in this call.
    /// </summary>
    public void PrintOrder()
    { 
      foreach (var image in _order.Images)
      {
        if (!IsImagePrintable(image))
        {
          return;
        }
        if (_order.OrderPrintSetting.AutoRotationEnabled)
        {
          // Rotation is recomputed from each image's own printer and paper size only when auto
          // rotation is on; otherwise the parameter keeps its rotation.
          image.PrintParam.Rotation = GetRotation(image.PrinterID, image.PrintParam.mmPaper);
        }

        // Render must come before Print because it swaps PrintParam.Path to the rendered file that
        // the printer reads.
        image.Render(_order.OrderID,_order.OrderPrintSetting);
        long printID;
        var result = PrinterAccessor.Print(image.PrinterID, _order.TaskID, image.PrintParam, out printID);
        if (result == (int) Error.NoError)
        {
          // Records the image as printing under this task, together with the print ID the printer
          // returned.
          _DB.UpdateToPrinting(_order.OrderID, image.ImageNo, _order.TaskID, printID);
        }
        else
        {
          // A failed print marks the whole order Error and drops the remaining images.
          _DB.UpdateOrderSubStatus(_order.OrderID, OrderSubStat.Error);
          return;
        }
        Log.OutputLog(LogLevel.Error, "*** PrintOrder[{0}-{1}-{2}] <{3}-{4}> result={5}", image.PrinterID, _order.TaskID, printID, _order.OrderID, image.ImageNo, result);
        Log.OutputLog(LogLevel.Error, "*** PrintParam - " + image.PrintParam.ToParameterString());
      }
    }

    private bool IsImagePrintable(Image in_image)
    {
     // An image assigned to another printer, an unavailable printer or a busy printer each stop
     // printing without changing any status.
     if (in_image.PrinterID != _printerID)
      {
        Log.OutputLog(LogLevel.Information, "*** PrinterID is not equal. Image={0}, DB={1}", in_image.PrinterID, _printerID);
        return false;
      }
      if (PrinterAccessor.IsUnavailable(in_image.PrinterID))
      {
        Log.OutputLog(LogLevel.Information, "*** Image({0})[{1}] Unavailable. Wait...", in_image.ImageNo, in_image.PrinterID);
        return false;
      }
      if (PrinterAccessor.IsBusy(in_image.PrinterID))
      {
        Log.OutputLog(LogLevel.Information, "*** Image({0})[{1}] Busy. Wait...", in_image.ImageNo, in_image.PrinterID);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Matches against the widths of the loaded paper. A paper width match needs no turn, and a
    /// paper height match turns the image Left for portrait or Right for landscape. Example: paper
    /// 152x102 with loaded width 102 gives Right. A failed paper query or no match gives None.
    /// </summary>
    private static PrintParameter.RotateAngle GetRotation(long in_printerID, Size in_mmPaper)
    {
      PaperInfo[] paperInfo;
      var result = PrinterAccessor.GetPaperInfo(in_printerID, out paperInfo);
      if (result != (int) Error.NoError)
      {
        return PrintParameter.RotateAngle.None;
      }
      if (paperInfo.Any(i => in_mmPaper.Width.Equal(i.Loaded.Width)))
      {
        return PrintParameter.RotateAngle.None;
      }
      if (paperInfo.Any(i => in_mmPaper.Height.Equal(i.Loaded.Width)))
      {
        return (in_mmPaper.Width < in_mmPaper.Height) ? PrintParameter.RotateAngle.Left : PrintParameter.RotateAngle.Right;
      }
      return PrintParameter.RotateAngle.None;
    }
  }

  internal static class ImageExtensions
  {
    public static void Render(this Image in_image, long in_orderID, OrderPrintSetting in_orderSetting)
    {
      // The front print is built first because the renderer receives it as a separate input.
      var frontPrint = new FrontPrintCreator();
      frontPrint.Create(in_image.FrontPrint);

      var imageProfilePath = string.Empty;
      // An order-level ICC profile overrides the printer's own profile; if the chosen path does
      // not exist, the Uri stays null and null is passed to FileOut.
      if (in_orderSetting.IccProfileEnabled)
      {
        imageProfilePath = in_orderSetting.IccProfilePath;
      }
      else
      {
        PrinterAccessor.GetProfilePath(in_image.PrinterID, in_image.PrintParam, out imageProfilePath);
      }
      var imageProfileUri = File.Exists(imageProfilePath) ? new Uri(imageProfilePath) : null;

      // Imageのメンバを参照の中へ入れるとcopyのタイミングが変わり伝搬しない.
      var path = Path.Combine(Path.GetDirectoryName(in_image.PrintParam.Path),
        string.Format("{0}_{1}.rdr", in_orderID, in_image.ImageNo));
      var encodeType = GetEncodeType(in_image.PrinterID);

      var sw1 = Stopwatch.StartNew();
      // The shared semaphore keeps renders from overlapping. The double collection with finalizers
      // in between runs before the lock is released, so memory held by the finished renderer can
      // be reclaimed before the next render starts.
      using (Common.RenderingSemaphore.Lock())
      {
        var sw2 = Stopwatch.StartNew();
        var renderer = new ImageRenderer();
        renderer.Render(in_orderID, in_image.ImageNo, in_image.PrintParam, frontPrint.FrontPrint, in_orderSetting,
          encodeType);
        renderer.FileOut(path, imageProfileUri, in_image.PrintParam.pixImage.Size, encodeType);
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();
        Trace.WriteLine(@"★★Render&FileOut: " + sw2.ElapsedMilliseconds);
      }
      sw1.Stop();

      in_image.PrintParam.Path = path; // バックグラウンドでみるファイルを差し替える
      // For the file-save printer the chosen profile Uri is also stored on the parameter for later
      // output.
      if (in_image.PrintParam is Printers.DummyPrinter.FileSaveParameter)
      {
        (in_image.PrintParam as Printers.DummyPrinter.FileSaveParameter).EmbeddedProfile = imageProfileUri;
        // RDR出力時さらにICC出力するときのICCパスを設定
      }
      Log.OutputLog(LogLevel.Error,
        "*** Rendered[{0}(msec)]:<{1}-{2}> ({3}) front=\"{4}\" profile=\"{5}\" file=\"{6}\"", sw1.ElapsedMilliseconds,
        in_orderID,
        in_image.ImageNo, in_image.PrintParam.pixImage.Width,
        frontPrint.FrontPrint == null ? string.Empty : frontPrint.FrontPrint.Text, imageProfileUri,
        in_image.PrintParam.Path);
    }

    /// <summary>
    /// Flags are checked in this order, so a printer reporting several features gets the first
    /// match; with no matching flag, plain RGB is used.
    /// </summary>
    private static ImageRenderer.EncodeType GetEncodeType(long in_printerID)
    {
      Printer.PrinterInfo info;
      PrinterAccessor.GetPrinterInfo(in_printerID, out info);
      if (info.Features.HasFlag(Features.BitmapPrintAutoExpand))
        return ImageRenderer.EncodeType.BitmapAutoExpand;
      if (info.Features.HasFlag(Features.BitmapPrint))
        return ImageRenderer.EncodeType.Bitmap;
      if (info.Features.HasFlag(Features.PrintLeftToRight))
        return ImageRenderer.EncodeType.RGBNonrotation;
      return ImageRenderer.EncodeType.RGB;
    }
  }
}
