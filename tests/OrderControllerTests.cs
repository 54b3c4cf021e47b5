/*
 * Checks the order controller's database behaviour by running the named SQL definitions its
 * screens use, through Accessor, on a TestDatabase built from the shipped schema. It also drives
 * OrderListViewModel directly, and results are read back with plain SQL through Scalar. Seeding
 * goes through Run, whose statements take positional @p1, @p2 parameters in argument order. Order
 * ids come from max(ORDER_ID), which is the row just inserted as long as new rows get the highest
 * id. The DPOF test instead writes a card folder holding a MRK file and reads it with Reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DpofLibrary;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.PrinterInterface.DB;
using Xunit;
using static OrderController.Tests.TestDatabase;

namespace OrderController.Tests
{
    /// <summary>
    /// 004 OrderController. Its screens are WPF windows, which do not load under Mono: the order jobs
    /// are followed through the SQL definitions the screens run, on a database made from the shipped
    /// schema, and DPOF through the calls JobInput makes.
    /// </summary>
    public class OrderControllerTests
    {
        /// <summary>
        /// Inserts one order with the given status, preset and reception time and returns its id.
        /// The preset defaults to 1 and the time to the day the summary test's range covers.
        /// </summary>
        static long NewOrder(TestDatabase in_test, long in_status, long in_preset = 1, string in_received = "2026-12-01 10:00:00")
        {
            in_test.Run("insert into T_ORDER(ORDER_NAME, ORDER_STATUS_ID, PRESET_ID, RECEPTION_TIME) values('Order', @p1, @p2, @p3)", in_status, in_preset, in_received);
            return (long)in_test.Scalar("select max(ORDER_ID) from T_ORDER");
        }

        [Fact]
        public void ADpofOrderIsReadAsJobInputTakesIt()
        {
            using (var test = new TestDatabase())
            {
                // The MRK file sits in MISC with images under a sibling DCIM folder, as the
                // ../DCIM paths inside it expect.
                var misc = Path.Combine(test.Folder, "card", "MISC");
                Directory.CreateDirectory(misc);
                File.WriteAllText(Path.Combine(misc, "AUTPRINT.MRK"), string.Join("\r\n",
                    "[HDR]", "GEN REV = 01.10", "GEN CRT = \"Camera\" -01.00", "USR NAM = \"Suzuki\"", "USR CMT = \"Glossy please\"",
                    "[JOB]", "PRT PID = 001", "PRT TYP = STD", "PRT QTY = 002", "PRT PCH = 012", "IMG FMT = EXIF2 -J",
                    "<IMG SRC = \"../DCIM/100CAMERA/IMG_0001.JPG\">", "CFG DSC = \"26/12/01\" -ATR DTM", "CFG CVP1 = \"Happy\"", "CFG CVP2 = \"Birthday\"",
                    "[JOB]", "PRT PID = 002", "PRT TYP = IDX", "<IMG SRC = \"../DCIM/100CAMERA/IMG_0001.JPG\">",
                    "[JOB]", "PRT PID = 003", "PRT TYP = STD", "<IMG SRC = \"../DCIM/100CAMERA/IMG_0002.JPG\">"));

                var reader = new Reader();
                // Open reports failure with a negative result, as the checks on the non-DPOF and
                // missing files show.
                Assert.True(0 <= reader.Open(Path.Combine(misc, "AUTPRINT.MRK")));
                Assert.Equal("Suzuki", reader.GetOrderID());
                Assert.Equal("Glossy please", reader.GetComment());
                // PRT PCH = 012 is read as the number 12.
                Assert.Equal(12L, reader.GetPrintCh());
                // The index print is no print of its own.
                Assert.Equal(2, reader.GetJobCount());

                // The image path is resolved against the MRK folder: MISC/../DCIM/100CAMERA gives
                // card/DCIM/100CAMERA, split into folder and file name. The print count of 2 comes
                // from PRT QTY = 002.
                var first = reader.GetJobData(0);
                Assert.Equal(Path.Combine(test.Folder, "card", "DCIM", "100CAMERA", "IMG_0001.JPG"), Path.Combine(first.strInFilePath, first.strImageFileName));
                Assert.Equal(2L, first.nPrintCount);
                Assert.Equal("26/12/01", first.strDscDate);
                Assert.Equal("Happy", first.strCVP1);
                Assert.Equal("Birthday", first.strCVP2);
                // Job index 1 is the third [JOB], a standard print with no quantity or date. Its
                // count therefore defaults to 1 and its date is blank, and Trim lets any padding
                // pass.
                var second = reader.GetJobData(1);
                Assert.Equal(1L, second.nPrintCount);
                Assert.Equal(string.Empty, second.strDscDate.Trim());
                // Closed before the same reader opens other files.
                reader.Close();

                File.WriteAllText(Path.Combine(misc, "NOTDPOF.MRK"), "hello");
                Assert.True(0 > reader.Open(Path.Combine(misc, "NOTDPOF.MRK")));
                Assert.True(0 > reader.Open(Path.Combine(misc, "MISSING.MRK")));
            }
        }

        [Fact]
        public void ASavedOrderGetsItsImagesEachWithACopyOfTheDefaultCorrectionAndItsIndexSheets()
        {
            using (var test = new TestDatabase())
            {
                // Correction 1 is the one RegistColorCorrection copies below, so a cyan of 4 marks
                // rows copied from it.
                test.Run("update T_COLOR_CORRECTION set CYAN = 4 where CORRECTION_ID = 1");
                var db = Accessor("OrderController.JobInput.xml");
                db.BeginTransaction();
                Assert.True((bool)db.Execute("RegistOrder", null, 3L, null, 1L, -1L, 0L, "comment", new DateTime(2026, 12, 1, 10, 0, 0), 1L));
                // Read inside the same transaction, so the id is that of the order just
                // registered.
                long orderID = (long)db.Execute("GetNewOrderID");
                for (long no = 1; no <= 2; no++)
                {
                    // Each image is preceded by its own correction copy. This is why the two
                    // images end up with two distinct correction ids, both unnamed and with cyan
                    // 4.
                    Assert.True((bool)db.Execute("RegistColorCorrection", 1L));
                    Assert.True((bool)db.Execute("RegistImage", orderID, no, "a.jpg", ".\\x\\Pictures\\100MIVOLIX\\a" + no + ".jpg", 0L, 2L, 1L, 0L, null, null, null, 0L, 0L));
                }
                Assert.True((bool)db.Execute("RegistIndex", orderID, 3L, "Index1", 1L, 1L));
                db.Commit();

                // PRINT_TYPE 0 rows are the photos and PRINT_TYPE 1 the index sheet from
                // RegistIndex.
                Assert.Equal(2L, test.Scalar("select count(distinct CORRECTION_ID) from T_IMAGE where ORDER_ID = @p1 and PRINT_TYPE = 0", orderID));
                Assert.Equal(2L, test.Scalar("select count(*) from T_IMAGE i join T_COLOR_CORRECTION c on c.CORRECTION_ID = i.CORRECTION_ID where i.ORDER_ID = @p1 and c.NAME is null and c.CYAN = 4", orderID));
                Assert.Equal(1L, test.Scalar("select count(*) from T_IMAGE where ORDER_ID = @p1 and PRINT_TYPE = 1", orderID));
                // The order list shows it processing, with both images waiting for their media.
                Assert.Equal(3L, test.Scalar("select ORDER_STATUS from V_ORDER_LIST where ORDER_ID = @p1", orderID));
                Assert.Equal(1L, test.Scalar("select MEDIA_WRITING_STATUS from V_ORDER_LIST where ORDER_ID = @p1", orderID));
            }
        }

        [Fact]
        public void IndexSheetsFollowTheOrdersPhotosAfterAllItsRowsAndTheServiceRendersThemInTurn()
        {
            using (var test = new TestDatabase())
            {
                long order = NewOrder(test, 3);
                test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PATH) values(@p1, 1, 'a'), (@p1, 2, 'b'), (@p1, 3, 'c')", order);
                // JobInputDB.RegistIndex for three photos, two to a sheet; the service renders the first.
                var db = Accessor("OrderController.JobInput.xml");
                // The image number, copies and sheet number arguments show up in the rows below,
                // so sheet 1 becomes image 4 with 2 copies and sheet 2 image 5.
                Assert.True((bool)db.Execute("RegistIndex", order, 4L, "Index1", 2L, 1L));
                Assert.True((bool)db.Execute("RegistIndex", order, 5L, "Index2", 2L, 2L));
                var sheets = Accessor("OrderController.ContactSheet.xml");
                // The last argument picks the sheet counted from 0, so 0 sets the file of sheet 1
                // and, later, 1 sets that of sheet 2.
                Assert.True((bool)sheets.Execute("update_image", "index0.png", 10, 10, 1L, order, order, 0));

                // An edit that adds a photo (UpdateOrder): the sheet not rendered goes, the photo
                // comes after all rows and the sheet the order lacks after it.
                Assert.True((bool)db.Execute("DeleteIndex", order));
                // DeleteIndex removed sheet 2, which had no file yet, and kept the rendered sheet
                // 1 as image 4. Photo 5 then follows all rows, and sheet 2 returns as image 6.
                test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PATH) values(@p1, 5, 'd')", order);
                Assert.True((bool)db.Execute("RegistIndex", order, 6L, "Index2", 2L, 2L));
                Assert.True((bool)sheets.Execute("update_image", "index1.png", 10, 10, 1L, order, order, 1));
                // Number, sheet number, copies and file of each row.
                Assert.Equal("1:0:1:a|2:0:1:b|3:0:1:c|4:1:2:index0.png|5:0:1:d|6:2:2:index1.png", test.Scalar("select group_concat(IMAGE_NO || ':' || CONTACT_NO || ':' || PRINT_NUM || ':' || PATH, '|') from (select * from T_IMAGE where ORDER_ID = @p1 order by IMAGE_NO)", order));
            }
        }

        [Fact]
        public void AnOrderOfADividingPresetGetsAChildOrderForItsIndexSheetsWithItsImagesPrintedNoMore()
        {
            using (var test = new TestDatabase())
            {
                // Preset 2 is the one the child takes, and its print method shows up below as the
                // child's PRINT_METHOD_FLG.
                test.Run("update T_PRESET_INFO set PRINT_METHOD = 1, INDEX_PRINT = 1 where PRESET_ID = 2");
                long order = NewOrder(test, 2);
                // The child's row below carries this priority of 1 and media count of 2 from the
                // parent.
                test.Run("update T_ORDER set PRIORITY = 1, MEDIA_NUM = 2 where ORDER_ID = @p1", order);
                // Image 1 uses correction 500 (cyan 5) and image 2 uses correction 501 (cyan 6).
                test.Run("insert into T_COLOR_CORRECTION(CORRECTION_ID, CYAN) values(500, 5), (501, 6)");
                test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, CONTACT_NO, PATH, CORRECTION_ID) values(@p1, 1, 1, 'a', 500), (@p1, 2, 2, 'b', 501)", order);

                // JobInputDB.RegistChildOrder for a preset that divides to preset 2, in SaveOrder's transaction.
                var db = Accessor("OrderController.JobInput.xml");
                db.BeginTransaction();
                Assert.True((bool)db.Execute("RegistChildOrder", order, 2L));
                long child = (long)db.Execute("GetNewOrderID");
                for (long no = 1; no <= 2; no++)
                {
                    // 499 + no gives 500 and then 501, copying each image's own correction just
                    // before its child image row.
                    Assert.True((bool)db.Execute("RegistColorCorrection", 499L + no));
                    Assert.True((bool)db.Execute("RegistChildImage", child, order, no));
                }
                // The index sheet takes image number 3, after both copied images.
                Assert.True((bool)db.Execute("RegistIndex", child, 3L, "Index1", 1L, 1L));
                db.Commit();

                // Status, preset and its judgement of the child; printer to the choice.
                Assert.Equal("2|2|1|-1|1|2", test.Scalar("select ORDER_STATUS_ID || '|' || PRESET_ID || '|' || PRINT_METHOD_FLG || '|' || PRINTER_ID || '|' || PRIORITY || '|' || MEDIA_NUM from T_ORDER where ORDER_ID = @p1", child));
                // GetChildOrder lists the parent's children as tuples whose Item1 is the order id.
                Assert.Equal(child, new PRIVARA.OrderController.OrderListViewModel().GetChildOrder(order)[0].Item1);
                // Number, print type, file and cyan of the child's rows, each image with a correction of its own.
                Assert.Equal("1:-1:a:5|2:-1:b:6|3:1:-:0", test.Scalar("select group_concat(i.IMAGE_NO || ':' || i.PRINT_TYPE || ':' || coalesce(i.PATH, '-') || ':' || coalesce(c.CYAN, 0), '|') from (select * from T_IMAGE where ORDER_ID = @p1 order by IMAGE_NO) i left join T_COLOR_CORRECTION c on c.CORRECTION_ID = i.CORRECTION_ID and c.CORRECTION_ID not in (0, 500, 501)", child));
            }
        }

        [Fact]
        public void AReprintCopiesTheImagesWithCorrectionsOfTheirOwnAndTellsTheWatchers()
        {
            using (var test = new TestDatabase())
            {
                long source = NewOrder(test, 4);
                test.Run("insert into T_COLOR_CORRECTION(CORRECTION_ID, CYAN) values(500, 5), (501, 6)");
                test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PATH, CORRECTION_ID, PRINT_NUM) values(@p1, 1, '.\\x\\a.jpg', 501, 2), (@p1, 2, '.\\x\\b.jpg', 500, 3), (@p1, 3, null, 0, 1), (@p1, 4, '.\\x\\c.jpg', 500, 1)", source);
                // Image 3 becomes the source's index sheet, with no path.
                test.Run("update T_IMAGE set PRINT_TYPE = 1 where IMAGE_NO = 3");

                var db = Accessor("OrderController.PrintedOrder.xml");
                // Triggers are off for the copy and back on after the commit. The
                // T_LAST_UPDATE_INFO check below reads what is recorded for T_ORDER afterwards.
                db.EnableTrigger(false);
                db.BeginTransaction();
                Assert.True((bool)db.Execute("RegistReorder", (long)DBValue.OrderStat.Processing, null, source, null, null));
                // Here GetNewOrderID returns a DataView, unlike JobInput's, which returns the id
                // itself, so the id is cell [0][0].
                long reprint = (long)((DataView)db.Execute("GetNewOrderID"))[0][0];
                Assert.True((bool)db.Execute("RegistReorderColorCorrection", source));
                Assert.True((bool)db.Execute("RegistReorderImage", source, source));
                // Its index sheet comes after all its images, also one added after the source's sheet.
                Assert.True((bool)db.Execute("RegistReorderIndex", "Index1", 1L, source, source, 1L));
                Assert.True((bool)db.ExecFormattedSQL("ReorderUpdatePrintTime", null));
                db.Commit();
                db.EnableTrigger(true);

                // Photos 1, 2 and 4 keep their numbers and type 0. The source's sheet 3 is not
                // copied, and the new sheet becomes 5, one past the highest image.
                Assert.Equal("1:0|2:0|4:0|5:1", test.Scalar("select group_concat(IMAGE_NO || ':' || PRINT_TYPE, '|') from (select * from T_IMAGE where ORDER_ID = @p1 order by IMAGE_NO)", reprint));
                // Each copy keeps its image's correction values in a row of its own.
                Assert.Equal(6L, test.Scalar("select c.CYAN from T_IMAGE i join T_COLOR_CORRECTION c on c.CORRECTION_ID = i.CORRECTION_ID where i.ORDER_ID = @p1 and i.IMAGE_NO = 1", reprint));
                Assert.Equal(5L, test.Scalar("select c.CYAN from T_IMAGE i join T_COLOR_CORRECTION c on c.CORRECTION_ID = i.CORRECTION_ID where i.ORDER_ID = @p1 and i.IMAGE_NO = 2", reprint));
                // No copy shares the source's correction rows 500 or 501.
                Assert.Equal(0L, test.Scalar("select count(*) from T_IMAGE where ORDER_ID = @p1 and CORRECTION_ID in (500, 501)", reprint));
                Assert.Equal(1L, test.Scalar("select UPDATE_TYPE from T_LAST_UPDATE_INFO where TABLE_NAME = 'T_ORDER'"));
                Assert.Equal(3L, test.Scalar("select ORDER_STATUS from V_ORDER_LIST where ORDER_ID = @p1", reprint));
            }
        }

        [Fact]
        public void PrintedOrdersPastTheCutOffAreDeletedWithTheirImagesAndCorrections()
        {
            using (var test = new TestDatabase())
            {
                // Old is in status 4 and received before the cut-off. Recent is in status 5 and
                // received after it. Open is in status 3 and received before it.
                long old = NewOrder(test, 4, 1, "2026-01-01 10:00:00");
                long recent = NewOrder(test, 5, 1, "2026-12-10 10:00:00");
                long open = NewOrder(test, 3, 1, "2026-01-01 10:00:00");
                test.Run("insert into T_COLOR_CORRECTION(CORRECTION_ID) values(600)");
                test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PATH, CORRECTION_ID) values(@p1, 1, '.\\x\\a.jpg', 600)", old);

                var db = Accessor("OrderController.PrintedOrder.xml");
                // Only old is listed: recent was received after the cut-off, and open is not in a
                // printed status.
                var list = (DataView)db.Execute("AutoDeleteOrderList", new DateTime(2026, 12, 1));
                Assert.Single(list);
                Assert.Equal(old, list[0][0]);
                // With every filter null, the search lists the two orders in statuses 4 and 5 and
                // leaves open out.
                Assert.Equal(2, ((DataView)db.Execute("SearchPrintedOrder", null, null, null, null, null)).Count);

                // The ids are passed as text formatted into the SQL. Deleting the order also
                // removes its image and correction 600.
                Assert.True((bool)db.ExecFormattedSQL("_DeleteMultiOrder", null, old.ToString()));
                Assert.Equal(0L, test.Scalar("select count(*) from T_IMAGE"));
                Assert.Equal(0L, test.Scalar("select count(*) from T_COLOR_CORRECTION where CORRECTION_ID = 600"));
                // A LIKE pattern over the deleted image's folder; null means no image path
                // matches.
                Assert.Null(db.Execute("ImagePathExists", ".\\x\\%"));
                Assert.Equal(2L, test.Scalar("select count(*) from T_ORDER where ORDER_ID in (@p1, @p2)", recent, open));
            }
        }

        [Fact]
        public void TheSummaryTotalsPrintsIndexSheetsAndMediaOfPrintedOrdersWithTax()
        {
            using (var test = new TestDatabase())
            {
                // Prices per print, per index sheet and per medium are 30, 100 and 500.
                test.Run("update T_PRESET_INFO set PRICE = 30, INDEX_PRICE = 100, MEDIA_PRICE = 500, MEDIA_SAVE_TYPE_ID = 1 where PRESET_ID = 1");
                long printed = NewOrder(test, 4);
                long cancelled = NewOrder(test, 5);
                // Both orders, printed and status 5, get one medium each.
                test.Run("update T_ORDER set MEDIA_NUM = 1");
                foreach (long order in new[] { printed, cancelled })
                {
                    // Each order gets photos of 2 and 3 copies and one index sheet.
                    test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PRINT_NUM, PRINTED_NUM, PRINT_TYPE) values(@p1, 1, 2, 2, 0), (@p1, 2, 3, 3, 0), (@p1, 3, 1, 1, 1)", order);
                }

                var db = Accessor("OrderController.sum.xml");
                var price = (DataView)db.Execute("OrderPrice", printed);
                // Only the printed order is priced here: print 150 is (2 + 3) × 30, index 100 is 1
                // × 100 and media 500 is 1 × 500.
                Assert.Equal(150.0, (double)price[0]["PRINT_PRICE"]);
                Assert.Equal(100.0, (double)price[0]["INDEX_PRICE"]);
                Assert.Equal(500.0, (double)price[0]["MEDIA_PRICE"]);

                DateTime from = new DateTime(2026, 12, 1), to = new DateTime(2026, 12, 1, 23, 59, 59);
                // 12 is each order's 2 + 3 + 1, twice, so this count includes the status 5 order
                // and the index sheets.
                Assert.Equal(12L, (long)((DataView)db.Execute("TotalPrintCount", from, to))[0]["TOTAL_NUM"]);

                // The rate pair and range are passed three times over. Only the printed order
                // gives rows, one per print type.
                var sales = (DataView)db.Execute("TaxExclusiveAll", "1.1000", "1.1000", from, to, "1.1000", "1.1000", from, to, "1.1000", "1.1000", from, to);
                Assert.Equal(3, sales.Count);
                foreach (DataRowView row in sales)
                {
                    // Expected per PRINT_TYPE: photos 5 sheets at 150 × 1.1 = 165, index 1 at 100
                    // × 1.1 = 110, media 1 at 500 × 1.1 = 550.
                    var expected = new Dictionary<long, (double Num, double Total)> { { 0, (5, 165) }, { 1, (1, 110) }, { 2, (1, 550) } }[(long)row["PRINT_TYPE"]];
                    Assert.Equal(printed, (long)row["ORDER_ID"]);
                    Assert.Equal(expected.Num, (double)row["TOTAL_NUM"]);
                    // Compared to 6 decimals, as the taxed total is a double product.
                    Assert.Equal(expected.Total, (double)row["TOTAL_PRICE"], 6);
                }
                // A range one day later holds no order.
                Assert.Empty((DataView)db.Execute("TaxExclusivePrint", "1.0", "1.0", from.AddDays(1), to.AddDays(1)));
                // The export writes each row's paper size as 002's PaperSizeConverter reads it.
                var sizes = new[] { "TaxExclusivePrint", "TaxExclusiveIndex", "TaxExclusiveMedia" }.Select(sql => (DataView)db.Execute(sql, "1.0", "1.0", from, to))
                            .Append(sales).SelectMany(view => view.Cast<DataRowView>()).Select(row => row["PAPER_SIZE_MM"] + " " + row["PAPER_SIZE_INCH"]);
                // Three rows from the separate print, index and media queries plus the three
                // totals rows make six, all with the same size pair.
                Assert.Equal(Enumerable.Repeat("88900 3500", 6), sizes);
            }
        }

        [Fact]
        public void OrdersLeftPrintingGoToErrorAndTheCleanupReportsThem()
        {
            using (var test = new TestDatabase())
            {
                long printing = NewOrder(test, 3);
                long waiting = NewOrder(test, 3);
                // Only this order is marked as printing; waiting keeps status 3 with no sub
                // status.
                test.Run("update T_ORDER set SUB_STATUS_ID = @p1 where ORDER_ID = @p2", (long)DBValue.OrderSubStat.Printing, printing);
                test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, IMAGE_STATUS_ID) values(@p1, 1, 2), (@p1, 2, 3)", printing);

                var db = Accessor("OrderController.Utility.xml");
                Assert.True(db.ExecuteTransaction("CleanupOrder"));
                Assert.Equal(1, int.Parse(db.Execute("Changes").ToString()));

                // Status 7 in the list view is the error state the printing order moves to. The
                // order that was not printing keeps 3.
                Assert.Equal(7L, test.Scalar("select ORDER_STATUS from V_ORDER_LIST where ORDER_ID = @p1", printing));
                Assert.Equal(3L, test.Scalar("select ORDER_STATUS from V_ORDER_LIST where ORDER_ID = @p1", waiting));
                // The cleanup moves the image in status 2 to 4 and leaves the image in status 3 as
                // it is.
                Assert.Equal(4L, test.Scalar("select IMAGE_STATUS_ID from T_IMAGE where IMAGE_NO = 1"));
                Assert.Equal(3L, test.Scalar("select IMAGE_STATUS_ID from T_IMAGE where IMAGE_NO = 2"));
            }
        }
    }

    /// <summary>
    /// OrderListViewModel's changes on the database, through the view model the main window uses.
    /// The paths tested touch no WPF type.
    /// </summary>
    public class OrderListViewModelTests
    {
        /// <summary>
        /// Inserts an order in status 2, optionally as a child. A null parent boxes to null and is
        /// bound as DBNull.
        /// </summary>
        static long NewOrder(TestDatabase in_test, long? in_parent = null)
        {
            in_test.Run("insert into T_ORDER(ORDER_NAME, ORDER_STATUS_ID, PARENT_ORDER, PRESET_ID, RECEPTION_TIME) values('Order', 2, @p1, 1, '2026-12-01 10:00:00')", (object)in_parent ?? DBNull.Value);
            return (long)in_test.Scalar("select max(ORDER_ID) from T_ORDER");
        }

        [Fact]
        public void StatusChangesOfATransactionReachTheOrderListOnlyWhenCommitted()
        {
            using (var test = new TestDatabase())
            {
                long order = NewOrder(test);
                var vm = new PRIVARA.OrderController.OrderListViewModel();

                vm.BeginTransaction();
                Assert.True(vm.ChangeOrderStatus(new object[] { order }, DBValue.OrderStat.Processing));
                Assert.True(vm.ChangeOrderSubStatus(new object[] { order }, DBValue.OrderSubStat.Suspend));
                // EndTransaction(false) drops both changes, so the list still shows status 2.
                vm.EndTransaction(false);
                vm.UpdateOrderList();
                Assert.Equal(2L, vm.OrderListDataView[0]["ORDER_STATUS"]);

                vm.BeginTransaction();
                vm.ChangeOrderStatus(new object[] { order }, DBValue.OrderStat.Processing);
                vm.ChangeOrderSubStatus(new object[] { order }, DBValue.OrderSubStat.Suspend);
                vm.EndTransaction(true);
                vm.UpdateOrderList();
                // Processing with sub status Suspend is the window's Suspend.
                Assert.Equal(8L, vm.OrderListDataView[0]["ORDER_STATUS"]);
                // Clearing the sub status with null returns the list to plain processing, status
                // 3.
                vm.ChangeOrderSubStatus(new object[] { order }, null);
                vm.UpdateOrderList();
                Assert.Equal(3L, vm.OrderListDataView[0]["ORDER_STATUS"]);
            }
        }

        [Fact]
        public void AnOrderIsCancelledWithItsChildOrders()
        {
            using (var test = new TestDatabase())
            {
                long parent = NewOrder(test);
                long child = NewOrder(test, parent);
                long other = NewOrder(test);
                var vm = new PRIVARA.OrderController.OrderListViewModel();
                // An order without children gives null rather than an empty list.
                Assert.Null(vm.GetChildOrder(other));

                var cancel = new List<object> { parent };
                // The children are cancelled along with the parent only because their ids are
                // added to the list here.
                cancel.AddRange(System.Linq.Enumerable.Select(vm.GetChildOrder(parent), c => (object)c.Item1));
                Assert.True(vm.CancelOrder(cancel.ToArray()));

                vm.UpdateOrderList();
                // Cancelled orders leave the list, so only the unrelated order remains, while the
                // child's stored status is 5.
                Assert.Single((System.Collections.IEnumerable)vm.OrderListDataView);
                Assert.Equal(other, vm.OrderListDataView[0]["ORDER_ID"]);
                Assert.Equal(5L, test.Scalar("select ORDER_STATUS_ID from T_ORDER where ORDER_ID = @p1", child));
            }
        }

        [Fact]
        public void StartAndStopAreRequestedOfThePrintEngine()
        {
            using (var test = new TestDatabase())
            {
                var vm = new PRIVARA.OrderController.OrderListViewModel();
                // The request is written as a number into T_APP_UTILITY row 1, and the
                // printer-state trigger into row 2.
                Assert.True(vm.RequestStartStop(DBValue.AppCommunication.RequestStop));
                Assert.Equal((long)DBValue.AppCommunication.RequestStop, test.Scalar("select VALUE from T_APP_UTILITY where UTILITY_ID = 1"));
                Assert.True(vm.RequestUpdatePrinterState());
                Assert.Equal((long)DBValue.AppTrigger.RequestUpdatePrinterState, test.Scalar("select VALUE from T_APP_UTILITY where UTILITY_ID = 2"));
            }
        }

        [Fact]
        public void ThePrintersInkAndPaperThePrintEngineWritesShowInTheSupplyView()
        {
            using (var test = new TestDatabase())
            {
                // As the print engine writes them when asked: cyan and black ink, luster paper 152 wide.
                new DBAccessAdapter("").UpdatePrinterState(1, new[] { Tuple.Create(3L, 1L) }, new[] { Tuple.Create(3L, 80L), Tuple.Create(4L, 5L) },
                                                           new[] { Tuple.Create(2L, new System.Windows.Size(152, double.MaxValue)) }, new[] { Tuple.Create(2L, 40L) });
                // The supply view reads the printer row written above. Its ink entries 3 and 4
                // with levels 80 and 5, and paper entry 2 of width 152, are turned into text.
                var vm = new PRIVARA.OrderController.OrderListViewModel();
                vm.UpdatePrinterList();
                // PaperType comes from JobInput's PaperTypes, so the paper entry can be named.
                var supply = new PRIVARA.OrderController.SupplyViewModel
                {
                    PaperType = (DataView)Accessor("OrderController.JobInput.xml").Execute("PaperTypes"),
                    SupplyData = vm.PrinterListDataView[0],
                };
                // Ink entries are joined with two spaces.
                Assert.Equal("Cyan 80  Black 5", supply.Ink);
                Assert.Equal("Luster 152", supply.Paper);
            }
        }
    }
}
