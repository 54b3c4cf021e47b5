using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.SummarySheet.Properties;
using Xunit;
using static OrderController.Tests.TestDatabase;

namespace OrderController.Tests
{
    /// <summary>
    /// 006 SummarySheet. OrderSheetCore, its converters (price, tax, rounding) and ContactSheet
    /// are WPF classes (and read 009's ConfigTableAdapter), which do not load under Mono: their jobs
    /// are followed through the statements they run, with the arguments they pass, on a database
    /// made from the shipped schema. The string table (Properties.Resources) holds no WPF type.
    /// </summary>
    public class SummarySheetTests
    {
        /// <summary>An order of preset 1 (12 images a sheet, 4 x 3), its images and index sheets as 004 registers them.</summary>
        static long NewOrder(TestDatabase in_test, int in_images, int in_sheets, long in_status = 3)
        {
            in_test.Run("update T_PRESET_INFO set INDEX_PRINT = 1, INDEX_COLUMN = 4, INDEX_ROW = 3, INDEX_FRAME_TYPE_ID = 2, PRICE = 0.3, INDEX_PRICE = 1, MEDIA_PRICE = 5, MEDIA_SAVE_TYPE_ID = 1 where PRESET_ID = 1");
            in_test.Run("insert into T_ORDER(ORDER_NAME, ORDER_STATUS_ID, PRESET_ID, RECEPTION_TIME, COMMENT, MEDIA_NUM) values('000042', @p1, 1, '2026-12-01 10:00:00', 'note', 1)", in_status);
            long orderID = (long)in_test.Scalar("select max(ORDER_ID) from T_ORDER");
            for (int no = 1; no <= in_images; no++)
            {
                in_test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, CONTACT_NO, NAME, PATH, PRINT_NUM) values(@p1, @p2, @p2, @p3, @p4, @p2)", orderID, no, "p" + no + ".jpg", ".\\005\\p" + no + ".jpg");
            }
            for (int n = 1; n <= in_sheets; n++)
            {
                in_test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, CONTACT_NO, NAME, PRINT_TYPE, PRINT_NUM, CORRECTION_ID) values(@p1, @p2, @p3, 'Index' || @p3, 1, 2, 0)", orderID, in_images + n, n);
            }
            return orderID;
        }

        [Fact]
        public void TheOrderSheetListsCopiesAndPricesOfPrintsIndexSheetsAndMediaAndTakesItsTotalRows()
        {
            using (var test = new TestDatabase())
            {
                long orderID = NewOrder(test, 3, 1);
                // A photo the preset does not print is no print of the order.
                test.Run("update T_IMAGE set PRINT_TYPE = -1 where ORDER_ID = @p1 and IMAGE_NO = 3", orderID);
                var db = Accessor("OrderSheet.xml");

                // OrderSheetCore.SetInfo: order, ItemType_Media (one past ImagePrintType's last value), order.
                long media = Enum.GetValues(typeof(DBValue.ImagePrintType)).Cast<int>().Max() + 1;
                var detail = (DataView)db.Execute("Accumulate", orderID, media, orderID);
                var rows = detail.Table.Rows.Cast<DataRow>().ToList();
                Assert.Equal(new long[] { 0, 1, media }, rows.Select(r => Convert.ToInt64(r["Type"])));
                // Copies 1 + 2 at 0.30, two index copies at 1.00, one medium at 5.00: hundredths,
                // as the text PriceConverter parses.
                Assert.Equal(new long[] { 3, 2, 1 }, rows.Select(r => (long)r["TotalNum"]));
                Assert.Equal(new[] { "90", "200", "500" }, rows.Select(r => (string)r["TotalPrice"]));

                // AddTotalRow: a blank row, then the total row with the media type's successor.
                var dt = detail.Table;
                dt.Rows.Add(dt.NewRow());
                var total = dt.NewRow();
                total["Type"] = media + 1;
                total["TotalNum"] = 6L;
                total["TotalPrice"] = "$7.90";
                dt.Rows.Add(total);
                Assert.Equal(5, detail.Count);

                // Without media saving the order sells none.
                test.Run("update T_PRESET_INFO set MEDIA_SAVE_TYPE_ID = 0");
                Assert.Equal(2, ((DataView)db.Execute("Accumulate", orderID, media, orderID)).Count);
            }
        }

        [Fact]
        public void TheOrderSheetHeaderHasTheReceptionTimeAndSizesTheSizeListsName()
        {
            using (var test = new TestDatabase())
            {
                long orderID = NewOrder(test, 1, 0);
                var db = Accessor("OrderSheet.xml");
                var info = ((DataView)db.Execute("GetInfo", orderID))[0];
                Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), (DateTime)info["RECEPTION_TIME"]);
                Assert.Equal("note", info["COMMENT"]);
                // The paper is not fixed: its size is the print size, shown once.
                Assert.Equal(info["PRINT_WIDTH"], info["PAPER_WIDTH"]);
                Assert.Equal(info["PRINT_LENGTH"], info["PAPER_LENGTH"]);

                // SizeConverter finds a standard size by (long)InnerSize == (long)size.
                var widths = ((DataView)db.Execute("GetWidthList", null)).Table.Rows.Cast<DataRow>();
                var width = widths.Single(r => (long)r["InnerSize"] == (long)info["PRINT_WIDTH"]);
                Assert.Equal(3500L, (long)width["DispInch"]);
                Assert.Equal(88900L, (long)width["DispMM"]);
                var lengths = ((DataView)db.Execute("GetLengthList", null)).Table.Rows.Cast<DataRow>();
                Assert.Equal(5000L, (long)lengths.Single(r => (long)r["InnerSize"] == (long)info["PRINT_LENGTH"])["DispInch"]);
                // The shortest and longest length limits are no standard lengths.
                Assert.Equal(8, lengths.Count());
            }
        }

        [Fact]
        public void AnIndexSheetRunRendersEachPageOfTheOrderIntoItsIndexRowUntilNoneIsLeft()
        {
            using (var test = new TestDatabase())
            {
                long orderID = NewOrder(test, 25, 3);
                var db = Accessor("OrderController.ContactSheet.xml");

                var found = (DataView)db.Execute("find_order", null);
                Assert.Equal(new[] { orderID }, found.Cast<DataRowView>().Select(r => (long)r["ORDER_ID"]));
                Assert.Equal("000042", db.Execute("get_order_name", orderID));

                // The ContactSheet constructor: layout, then items and pages (25 at 12 a page: 3).
                var info = ((DataView)db.Execute("contactsheet_info", orderID))[0];
                Assert.Equal(4, int.Parse(info["INDEX_COLUMN"].ToString()));
                Assert.Equal(3, int.Parse(info["INDEX_ROW"].ToString()));
                Assert.Equal(2, int.Parse(info["INDEX_FRAME_TYPE_ID"].ToString()));
                Assert.Equal(new long[] { 88900, 127000, 0, 0, 0, 0 }, new[] { "PRINT_WIDTH", "PRINT_LENGTH", "PRINT_MARGIN_LEFT", "PRINT_MARGIN_TOP", "PRINT_MARGIN_RIGHT", "PRINT_MARGIN_BOTTOM" }.Select(c => (long)info[c]));
                Assert.Equal(25, int.Parse(db.Execute("count_items", orderID).ToString()));

                for (int page = 0; page < 3; page++)
                {
                    Assert.Equal(page, int.Parse(db.Execute("get_current_page", orderID).ToString()));
                    // NextPage: item size, text height and size, order, a page's items, items before it.
                    var items = (DataView)db.Execute("select_items", 46.375, 49.75, 2.0, 1.5, orderID, 12, page * 12);
                    Assert.Equal(page < 2 ? 12 : 1, items.Count);
                    Assert.Equal(page * 12 + 1, (long)items[0]["IMAGE_NO"]);
                    Assert.Equal(".\\005\\p" + (page * 12 + 1) + ".jpg", (string)items[0]["PATH"]);
                    Assert.Equal(orderID, (long)items[0]["ORDER_ID"]);
                    Assert.Equal(46.375, (double)items[0]["ITEM_WIDTH"]);
                    Assert.Equal(1.5, (double)items[0]["TEXT_SIZE"]);
                    // The bitmaps go into a column the code adds.
                    items.Table.Columns.Add("SOURCE", typeof(object));

                    // Render: the folder of the order's images, then the page's row.
                    string dir = db.Execute("get_image_directory", orderID) as string;
                    Assert.Equal("005", dir.Substring(2, dir.IndexOf(@"\", 2) - 2));
                    string path = "005\\index" + page + ".png";
                    Assert.True((bool)db.Execute("update_image", path, 3000, 4000, 1234L, orderID, orderID, page));
                    Assert.Equal(path, test.Scalar("select PATH from T_IMAGE where ORDER_ID = @p1 and CONTACT_NO = @p2 and PRINT_TYPE = 1", orderID, page + 1));
                    Assert.Equal(1L, test.Scalar("select IMAGE_STATUS_ID from T_IMAGE where ORDER_ID = @p1 and CONTACT_NO = @p2 and PRINT_TYPE = 1", orderID, page + 1));
                }
                Assert.Equal(1234L, test.Scalar("select FILE_SIZE from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = 28", orderID));
                Assert.Empty((DataView)db.Execute("find_order", null));
            }
        }

        [Fact]
        public void ACancelledRunGivesBackItsFilesAndLeavesTheOrderToRenderAgain()
        {
            using (var test = new TestDatabase())
            {
                long orderID = NewOrder(test, 13, 2);
                long other = NewOrder(test, 1, 1);
                var db = Accessor("OrderController.ContactSheet.xml");
                Assert.True((bool)db.Execute("update_image", "005\\index0.png", 3000, 4000, 10L, orderID, orderID, 0));
                Assert.True((bool)db.Execute("update_image", "005\\index1.png", 3000, 4000, 10L, other, other, 0));

                var files = (DataView)db.Execute("cleanup", orderID, orderID);
                Assert.Equal(new[] { "005\\index0.png" }, files.Cast<DataRowView>().Select(r => (string)r["PATH"]));
                Assert.Equal(0, int.Parse(db.Execute("get_current_page", orderID).ToString()));
                Assert.Equal(0L, test.Scalar("select count(*) from T_IMAGE where ORDER_ID = @p1 and IMAGE_STATUS_ID != 0", orderID));
                Assert.Equal(1, int.Parse(db.Execute("get_current_page", other).ToString()));
                Assert.Contains(orderID, ((DataView)db.Execute("find_order", null)).Cast<DataRowView>().Select(r => (long)r["ORDER_ID"]));

                // A cancelled order's sheets are rendered no more.
                test.Run("update T_ORDER set ORDER_STATUS_ID = 5 where ORDER_ID = @p1", orderID);
                Assert.DoesNotContain(orderID, ((DataView)db.Execute("find_order", null)).Cast<DataRowView>().Select(r => (long)r["ORDER_ID"]));
            }
        }

        [Fact]
        public void EachNameOfTheStringTableHasItsText()
        {
            var names = typeof(Resources).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)).ToList();
            Assert.Equal(507, names.Count);
            Assert.All(names, p => Assert.False(string.IsNullOrWhiteSpace((string)p.GetValue(null)), p.Name));
            Assert.Equal("Order ID", Resources.Str_Com_Order_OrderID);
        }
    }
}
