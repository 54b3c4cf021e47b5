/*
 * Builds and prints the order sheet, one extra index page for the order, on the order's printer.
 * Create lengthens the paper along the feed direction and builds an Image from order data read
 * through an XML-defined query. OrderSheet then writes the sheet image to that image's print
 * parameter path. Print sends the stored parameter under a given task, so Create must run first on
 * the same instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Printers;
using static PRIVARA.OrderController.PrinterInterface.Printers.Printer;
using PRIVARA.OrderController.PrinterInterface.Utilities;
using PRIVARA.OrderController.SummarySheet;

namespace PRIVARA.OrderController.PrinterInterface.Orders
{
  /// <summary>
  /// 片面印刷専用
  /// </summary>
  internal class OrderSheetCreator
  {
    private PrintParameter _param;
    private long _orderID = Properties.Settings.Default.InvalidID;
    private long _printerID = Properties.Settings.Default.InvalidID;
    /// <summary>
    /// Each border side starts at this size and then has the printer's paper margin on that side
    /// subtracted in Create.
    /// </summary>
    private readonly int SheetBorderSize = 3000; // マイクロン

    public OrderSheetCreator(long in_orderID, long in_printerID)
    {
      _orderID = in_orderID;
      _printerID = in_printerID;
    }

    public void Create(OrderPrintSetting in_setting, bool in_doRotate)
    {
      in_setting.BackPrintID = 0;
      // With rotation the extra length goes to the width, since the rotated sheet feeds along that
      // side.
      if (in_doRotate)
      {
        AddExtraLength(ref in_setting.PaperWidth);
      }
      else
      {
        AddExtraLength(ref in_setting.PaperLength);
      }
      var orderSheetInfo = GetOrderSheetInfo();
      var inputInfo = new ImageInfo()
      {
        ImageNo = 0,
        OrderID = _orderID,
        OrderName = orderSheetInfo.OrderName,
        ReceptionTime = orderSheetInfo.ReceptionTime,
        PrinterID = _printerID, 
        ImagePath = Path.Combine(orderSheetInfo.OutputDir, string.Format("{0}.{1}", _orderID, "ord")),
        ImageDateTime = DateTime.Now, 
        ImageWidth = in_setting.PaperWidth, 
        ImageHeight = in_setting.PaperLength, 
        ImageStatus = (long) PRIVARA.OrderController.DB.DBValue.ImageStat.Ready,
        PrintNum = 1, 
        FrontPrintEnabled = false, 
        FrontPrintFormat = string.Empty, 
        ContactNo = 0,
        OrderImageNum = 0, 
        PrintType = (long) PRIVARA.OrderController.DB.DBValue.ImagePrintType.Index
      };
      var image = new Image(in_setting, inputInfo);
      _param = image.PrintParam;
      _param.Rotation = in_doRotate ? PrintParameter.RotateAngle.Right : PrintParameter.RotateAngle.None;
      // Converts the parameter's pixel size back with its DPI, and that DPI is passed for both
      // axes when the sheet is drawn.
      var mmImage = new Size(_param.pixImage.Width.ToMM(_param.DPI), _param.pixImage.Height.ToMM(_param.DPI));
      var mmBorder = new Thickness(); // 枠を書くときはこれとマージンを指定する
      // Example: a left margin of 1000 leaves a left border of 2000, so the margin plus the drawn
      // border still totals 3000.
      mmBorder.Left = SheetBorderSize;
      mmBorder.Left -= _param.mmPaperMargin.Left; //枠なしにするためにマージンを差し引く
      mmBorder.Top = SheetBorderSize;
      mmBorder.Top -= _param.mmPaperMargin.Top;
      mmBorder.Right = SheetBorderSize;
      mmBorder.Right -= _param.mmPaperMargin.Right;
      mmBorder.Bottom = SheetBorderSize;
      mmBorder.Bottom -= _param.mmPaperMargin.Bottom;
      OrderSheet.Create(_orderID, mmImage, mmBorder, new Point(_param.DPI, _param.DPI), _param.Path, IsBitmapPrint);   

    }

    private enum OrderSheetSQL { GetOrderInfo }
    private struct OrderSheetInfo
    {
      public string OrderName;
      public DateTime ReceptionTime;
      public string OutputDir;
    }
    private OrderSheetInfo GetOrderSheetInfo()
    {
      var db = new DBAccessAdapter(Properties.Settings.Default.XMLFile_OrderSheet);
      // Only the first row for the order is used; when there is no row, the sheet falls back to an
      // empty name, the current time and the temporary folder.
      var data = db.Query(OrderSheetSQL.GetOrderInfo.ToString(), _orderID)
                   .FirstOrDefault();
      if (data != null)
      {
        return new OrderSheetInfo()
        {
          OrderName = (string)data["ORDER_NAME"],
          ReceptionTime = (DateTime)data["RECEPTION_TIME"],
          OutputDir = ((string)data["PATH"]).Split(Path.DirectorySeparatorChar)[1]
          //パスは最初は「\」なので0番目は空文字。なので1番が最初のフォルダ名で、この数だけつかえばおｋ
        };
      }
      else
      {
        return new OrderSheetInfo()
        {
          OrderName =  string.Empty,
          ReceptionTime = DateTime.Now,
          OutputDir = Path.GetTempPath() // dbからとれなかったらせめて他と同じフォルダにしよう
        };
      }
    }
    /// <summary>
    /// Adds 10000 but never goes past the printer's maximum length; for example, 150000 with a
    /// maximum of 152400 becomes 152400. If the printer info cannot be read, the length stays as it
    /// is.
    /// </summary>
    private void AddExtraLength(ref long io_length)
    {
      Printer.PrinterInfo printerInfo= new Printer.PrinterInfo();
      var result = PrinterAccessor.GetPrinterInfo(_printerID, out printerInfo);
      if (result == (int) Error.NoError)
      {
        io_length = Math.Min(printerInfo.LengthRange.Item2, io_length + 10000);
      }
    }

    private bool IsBitmapPrint
    {
      get
      {
        Printer.PrinterInfo printerInfo = new Printer.PrinterInfo();
        var result = PrinterAccessor.GetPrinterInfo(_printerID, out printerInfo);
        // A failed printer info query also counts as bitmap printing.
        return (result != (int) Error.NoError) || printerInfo.Features.HasFlag(Features.BitmapPrint);
      } 
    }

    /// <summary>
    /// オーダーシートを印刷する
    /// </summary>
    public int Print(long in_taskID)
    {
      // Returns the printer's result code unchanged; the order status is not updated here.
      long printID = 0;
      var result = PrinterAccessor.Print(_printerID, in_taskID, _param, out printID);
      Log.OutputLog(LogLevel.Error, "*** Print OrderSheet[{0}-{1}-{2}] <{3}> result={4}", _printerID, in_taskID, printID, _orderID, result);
      Log.OutputLog(LogLevel.Error, "*** PrintParam - " + _param.ToParameterString());
      return result;
    }
  }
}
