/*
 * Runs the judgement module's database work on a test database built from the shipped schema.
 * Helpers insert orders and images, each image with its own correction row. CommitParam builds the
 * argument array that a page commit passes. Controller makes a JudgementController by reflection
 * with only its accessor and page sizes set. The tests call the named statements of Judgement.xml,
 * Judgement.OrderDivision.xml and OrderController.JobInput.xml directly, in transactions where the
 * code uses them, and then check the rows with plain queries. The last test also checks the change
 * events that CheckUpdate reports after another accessor registers an order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using PRIVARA.OrderController.DB;
using Xunit;
using static OrderController.Tests.TestDatabase;

namespace OrderController.Tests
{
    /// <summary>
    /// 002 Judgement, on a database made from the shipped schema. The copy to child orders runs on
    /// the controller itself; the page commit, the skip and the division build their arguments
    /// from image controllers and windows (WPF types Mono cannot load), so they are followed
    /// through the SQL definitions they run (sql/Judgement.xml, sql/Judgement.OrderDivision.xml)
    /// with the arguments in the order the code passes them.
    /// </summary>
    public class JudgementTests
    {
        /// <summary>
        /// Inserts an order of preset 1 and returns its ID by taking the highest ORDER_ID, so
        /// orders must be inserted one at a time. in_judge sets PRINT_METHOD_FLG to 1 or 0, and
        /// get_image offers images only from orders where it is set. A null parent goes in as
        /// DBNull, which leaves PARENT_ORDER empty.
        /// </summary>
        static long NewOrder(TestDatabase in_test, long in_status, bool in_judge, long? in_parent = null)
        {
            in_test.Run("insert into T_ORDER(ORDER_NAME, ORDER_STATUS_ID, PARENT_ORDER, PRESET_ID, PRINT_METHOD_FLG, RECEPTION_TIME) values('Order', @p1, @p2, 1, @p3, '2026-12-01 10:00:00')",
                in_status, (object)in_parent ?? DBNull.Value, in_judge ? 1L : 0L);
            return (long)in_test.Scalar("select max(ORDER_ID) from T_ORDER");
        }

        /// <summary>
        /// Each image gets its own correction row with CYAN 0, so a non-zero CYAN later shows that
        /// a commit or a copy wrote to that row. The path contains the image number, so image 2
        /// gets .\x\a2.jpg. PRINT_NUM starts at 2.
        /// </summary>
        static void AddImage(TestDatabase in_test, long in_order, long in_imageNo, long in_correctionID, long in_printType = 0)
        {
            in_test.Run("insert into T_COLOR_CORRECTION(CORRECTION_ID, CYAN) values(@p1, 0)", in_correctionID);
            in_test.Run("insert into T_IMAGE(ORDER_ID, IMAGE_NO, NAME, PATH, PRINT_TYPE, PRINT_NUM, CORRECTION_ID) values(@p1, @p2, 'a.jpg', '.\\x\\a' || @p2 || '.jpg', @p3, 2, @p4)",
                in_order, in_imageNo, in_printType, in_correctionID);
        }

        /// <summary> The 17 correction values in the order the controller lists them (C, M, Y, D, APF...). </summary>
        static readonly object[] Correction = { 3, -2, 1, 4, 1, 2, 5, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

        /// <summary> CreateCommitParam's array for one image. </summary>
        static object[] CommitParam(long in_imageNo, long in_order, long in_correctionID, int in_count)
        {
            // Puts the red-eye positions, the correction ID, the copy count and further image
            // values after the 17 correction values. The image number and the order ID come last
            // and pick out the row to update. The checks below show ROTATE 90, OFFSET_Y -0.2 and
            // SCALE 1.5 being read from this tail.
            return Correction.Concat(new object[] { "120,45 300,48", in_correctionID, in_count, 1, 90, 0.1, -0.2, 1.5, 3.0, in_imageNo, in_order }).ToArray();
        }

        [Fact]
        public void APageOfWaitingImagesIsCommittedAndTheImagesLeaveTheJudgement()
        {
            using (var test = new TestDatabase())
            {
                // Creates five images: two plain images and one index image of the judged order,
                // one image of an order without the judgement flag, and one of a cancelled order.
                long judged = NewOrder(test, (long)DBValue.OrderStat.Processing, true);
                long printOnly = NewOrder(test, (long)DBValue.OrderStat.Processing, false);
                long cancelled = NewOrder(test, (long)DBValue.OrderStat.Canceled, true);
                AddImage(test, judged, 1, 500);
                AddImage(test, judged, 2, 501);
                AddImage(test, judged, 3, 502, (long)DBValue.ImagePrintType.Index);
                AddImage(test, printOnly, 1, 503);
                AddImage(test, cancelled, 1, 504);

                var db = Accessor("Judgement.xml");
                var images = (DataView)db.Execute("get_image", null);
                // Only the judged order's two plain images are offered, in image-number order. The
                // index image, the unflagged order and the cancelled order are all left out.
                Assert.Equal(new[] { 1L, 2L }, images.Cast<DataRowView>().Select(r => (long)r["IMAGE_NO"]));
                Assert.All(images.Cast<DataRowView>(), r => Assert.Equal(judged, (long)r["ORDER_ID"]));
                Assert.Equal(".\\x\\a2.jpg", (string)images[1]["PATH"]);
                Assert.Equal("a.jpg", (string)images[1]["NAME"]);
                Assert.Equal(501L, (long)images[1]["CORRECTION_ID"]);
                Assert.Equal(1L, (long)images[1]["PRINT"]);

                // The header's order info, with the types ToOrderInfo casts to.
                var info = ((DataView)db.Execute("get_orderInfo", judged))[0];
                Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), (DateTime)info["RECEPTION_TIME"]);
                Assert.Equal("Glossy", (string)info["PAPER_TYPE_NAME"]);
                Assert.Equal(88900L, (long)info["PRINT_WIDTH"]);
                Assert.Equal(3500L, (long)info["PAPER_SIZE_INCH"]);
                Assert.Equal(127000L, (long)info["PRINT_LENGTH"]);
                // PAPER_LENGTH is null for this preset, so whatever reads the order info must
                // accept DBNull in that column.
                Assert.Equal(DBNull.Value, info["PAPER_LENGTH"]);
                Assert.Equal(1L, (long)info["PRINT_QUALITY_ID"]);

                // Both commits run in one transaction, as a page commit does, and each one returns
                // true.
                db.BeginTransaction();
                Assert.True((bool)db.Execute("commit_judgement", CommitParam(1, judged, 500, 3)));
                // Image 2 is committed with zero copies. Its PRINT_NUM becomes 0, yet it still
                // leaves the judgement.
                Assert.True((bool)db.Execute("commit_judgement", CommitParam(2, judged, 501, 0)));
                db.Commit();

                // The commit writes the values into the image's own correction row: CYAN takes the
                // first value, 3, and SLIM the last, 10. Row 502, which belongs to the index
                // image, stays 0.
                Assert.Equal(3L, test.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = 501"));
                Assert.Equal(10L, test.Scalar("select SLIM from T_COLOR_CORRECTION where CORRECTION_ID = 501"));
                Assert.Equal(0L, test.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = 502"));
                Assert.Equal(3L, test.Scalar("select PRINT_NUM from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = 1", judged));
                Assert.Equal(0L, test.Scalar("select PRINT_NUM from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = 2", judged));
                Assert.Equal("120,45 300,48", test.Scalar("select REDEYE_POS from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = 2", judged));
                Assert.Equal(90L, test.Scalar("select ROTATE from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = 2", judged));
                Assert.Equal(-0.2, test.Scalar("select OFFSET_Y from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = 2", judged));
                // Both committed images move to status 1. V_ORDER_LIST counts them as ready, and
                // get_image no longer returns them.
                Assert.Equal(2L, test.Scalar("select count(*) from T_IMAGE where ORDER_ID = @p1 and IMAGE_STATUS_ID = 1", judged));
                // The order list counts them ready; the judgement has nothing left.
                Assert.Equal(2L, test.Scalar("select READY from V_ORDER_LIST where ORDER_ID = @p1", judged));
                Assert.Empty((DataView)db.Execute("get_image", null));
                // valid_orderstatus gives 1 for the processing order and 0 for the cancelled one.
                Assert.Equal(1L, db.Execute("valid_orderstatus", judged));
                Assert.Equal(0L, db.Execute("valid_orderstatus", cancelled));
            }
        }

        [Fact]
        public void ImagesSkippedWithoutReviewTakeWhatTheHeldOptionCopies()
        {
            using (var test = new TestDatabase())
            {
                long order = NewOrder(test, (long)DBValue.OrderStat.Processing, true);
                for (long no = 1; no <= 4; no++)
                {
                    AddImage(test, order, no, 500 + no);
                }

                // SkipJudgement's arrays: every option, APF (correction only), YMCD (copies only), no held image.
                var db = Accessor("Judgement.xml");
                db.BeginTransaction();
                // skip_judgement takes the correction values, the correction ID 501, the copy
                // count 5, image 1 and the order, so image 1 gets both its correction and its
                // copies.
                Assert.True((bool)db.Execute("skip_judgement", Correction.Concat(new object[] { 501L, 5, 1L, order }).ToArray()));
                // skip_judgement_correct takes only the values, the correction ID and image 2, so
                // image 2 keeps its 2 copies.
                Assert.True((bool)db.Execute("skip_judgement_correct", Correction.Concat(new object[] { 502L, 2L, order }).ToArray()));
                // skip_judgement_count takes only a copy count, so image 3 gets 6 copies and keeps
                // CYAN 0.
                Assert.True((bool)db.Execute("skip_judgement_count", 6, 3L, order));
                // skip_judgement_without_copy writes neither copies nor correction, so image 4
                // keeps 2 copies and CYAN 0.
                Assert.True((bool)db.Execute("skip_judgement_without_copy", 4L, order));
                db.Commit();

                Assert.Equal(new object[] { 3L, 3L, 0L, 0L }, Enumerable.Range(1, 4).Select(n => test.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = @p1", 500 + n)));
                // These queries filter on the image number alone, which is enough because this
                // test has only one order.
                Assert.Equal(new object[] { 5L, 2L, 6L, 2L }, Enumerable.Range(1, 4).Select(n => test.Scalar("select PRINT_NUM from T_IMAGE where IMAGE_NO = @p1", n)));
                Assert.Empty((DataView)db.Execute("get_image", null));
            }
        }

        /// <summary>
        /// The judgement's controller over a database accessor, as App builds it but without its
        /// settings (ConfigTableAdapter holds a WPF colour, which Mono cannot load), holding a
        /// session of the given image counts per page.
        /// </summary>
        static object Controller(params int[] in_countParPage)
        {
            // Type.GetType with throwOnError set fails at once if the judgement assembly cannot be
            // loaded. GetUninitializedObject runs no constructor, so only the two fields set below
            // hold values; every other field keeps its default.
            var type = Type.GetType("PRIVARA.OrderController.Judgement.JudgementController, PRIVARAJudgement", true);
            var controller = FormatterServices.GetUninitializedObject(type);
            type.GetField("_db", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, Accessor("Judgement.xml"));
            // The list holds the image count of each page, so Controller(3) makes a session of one
            // three-image page.
            type.GetField("_countParPage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(controller, in_countParPage.ToList());
            return controller;
        }

        static void ApplyToChildOrder(object in_controller, long in_orderID)
        {
            try
            {
                // Invoke wraps any exception in TargetInvocationException. Rethrowing the inner
                // exception makes the test fail with the controller's own exception.
                in_controller.GetType().GetMethod("ApplyToChildOrder").Invoke(in_controller, new object[] { in_orderID });
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
        }

        [Fact]
        public void AJudgedParentPassesItsSettingsToTheIndexImagesOfItsChildOrders()
        {
            using (var test = new TestDatabase())
            {
                // The parent and its index child both have the judgement flag. divided is a child
                // without the flag, and next is an unrelated order whose image shares the page.
                long parent = NewOrder(test, (long)DBValue.OrderStat.Processing, true);
                long indexChild = NewOrder(test, (long)DBValue.OrderStat.Processing, true, parent);
                long divided = NewOrder(test, (long)DBValue.OrderStat.Processing, false, parent);
                long next = NewOrder(test, (long)DBValue.OrderStat.Processing, true);
                AddImage(test, parent, 1, 500);
                AddImage(test, parent, 2, 501);
                AddImage(test, indexChild, 1, 510, (long)DBValue.ImagePrintType.Disabled);
                AddImage(test, indexChild, 2, 511, (long)DBValue.ImagePrintType.Disabled);
                AddImage(test, divided, 1, 520);
                AddImage(test, next, 1, 530);
                // One page holds the parent's two images and the next order's one.
                var controller = Controller(3);
                var db = Accessor("Judgement.xml");

                // Nothing is passed on while the parent still has images to judge.
                Assert.True((bool)db.Execute("commit_judgement", CommitParam(1, parent, 500, 1)));
                ApplyToChildOrder(controller, parent);
                Assert.Equal(0L, test.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = 510"));

                Assert.True((bool)db.Execute("commit_judgement", CommitParam(2, parent, 501, 1)));
                // Once both parent images are committed, the copy reaches the child's images. Both
                // child correction rows get CYAN 3, child image 2 gets SCALE 1.5, child image 1
                // gets the red-eye positions, and both child images move to status 1.
                ApplyToChildOrder(controller, parent);
                Assert.Equal(new object[] { 3L, 3L }, new[] { 510, 511 }.Select(c => test.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = @p1", c)));
                Assert.Equal(1.5, test.Scalar("select SCALE from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = 2", indexChild));
                Assert.Equal("120,45 300,48", test.Scalar("select REDEYE_POS from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = 1", indexChild));
                Assert.Equal(2L, test.Scalar("select count(*) from T_IMAGE where ORDER_ID = @p1 and IMAGE_STATUS_ID = 1", indexChild));
                // A divided order's own print keeps its settings, and nothing is passed on twice.
                Assert.Equal(0L, test.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = 520"));
                Assert.Equal(0L, test.Scalar("select IMAGE_STATUS_ID from T_IMAGE where ORDER_ID = @p1", divided));
                // needs_to_apply_child returns null here, which shows that nothing is left to pass
                // on. The parent ID is passed for both parameters.
                Assert.Null(db.Execute("needs_to_apply_child", parent, parent));

                // A page that holds only the first of an order's images still passes on all of them.
                long partial = NewOrder(test, (long)DBValue.OrderStat.Processing, true);
                long partialChild = NewOrder(test, (long)DBValue.OrderStat.Processing, true, partial);
                AddImage(test, partial, 1, 600);
                AddImage(test, partial, 2, 601);
                AddImage(test, partialChild, 1, 610, (long)DBValue.ImagePrintType.Disabled);
                AddImage(test, partialChild, 2, 611, (long)DBValue.ImagePrintType.Disabled);
                Assert.True((bool)db.Execute("commit_judgement", CommitParam(1, partial, 600, 1)));
                Assert.True((bool)db.Execute("commit_judgement", CommitParam(2, partial, 601, 1)));
                // The session's single page holds one image, yet after both commits the child's
                // second correction row, 611, still gets CYAN 3.
                ApplyToChildOrder(Controller(1), partial);
                Assert.Equal(3L, test.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = 611"));
            }
        }

        [Fact]
        public void DividingAnImageMakesAChildOrderWithItsOwnCorrectionCopiesTrimmingAndIndexSheet()
        {
            using (var test = new TestDatabase())
            {
                test.Run("update T_PRESET_INFO set INDEX_PRINT = 1 where PRESET_ID = 1");
                long parent = NewOrder(test, (long)DBValue.OrderStat.Processing, true);
                AddImage(test, parent, 1, 500);
                AddImage(test, parent, 2, 501);
                // Reads the T_ORDER update time before the division, so that the end of the test
                // can show the triggers stayed off.
                object watched = test.Scalar("select LAST_UPDATE_TIME from T_LAST_UPDATE_INFO where TABLE_NAME = 'T_ORDER'");

                // DivideOrder's statements for image 2 into preset 1, with triggers off, in one transaction.
                var db = Accessor("Judgement.OrderDivision.xml");
                var preset = ((DataView)db.Execute("SearchPreset")).Cast<DataRowView>().First(r => (long)r["PRESET_ID"] == 1);
                // Triggers are turned off before the transaction and back on after the commit,
                // which leaves T_LAST_UPDATE_INFO untouched by the inserts below.
                db.EnableTrigger(false);
                db.BeginTransaction();
                Assert.True((bool)db.Execute("RegistDivideOrder", parent, (long)preset["PRESET_ID"]));
                // GetNewOrderID returns the child order that RegistDivideOrder just made. The next
                // two registrations take only the parent's image number 2.
                long child = (long)((DataView)db.Execute("GetNewOrderID"))[0][0];
                Assert.True((bool)db.Execute("RegistDivideOrderColorCorrection", 2L));
                Assert.True((bool)db.Execute("RegistDivideOrderImage", 2L));
                var divided = ((DataView)db.Execute("GetDivideOrderInfo", child))[0];
                // The divided image gets a new correction row copied from 501, not row 501 itself,
                // so the later UpdateCorrection changes only the child's row.
                long correctionID = (divided["CORRECTION_ID"] as long?).Value;
                long imageNo = (divided["IMAGE_NO"] as long?).Value;
                Assert.Equal(1L, db.Execute("GetCurrentPresetID") as long?);
                // The 17 values are passed as longs, followed by the correction ID, so CYAN
                // becomes 3 in the child's row.
                Assert.True((bool)db.Execute("UpdateCorrection", Correction.Select(v => (object)Convert.ToInt64(v)).Concat(new object[] { correctionID }).ToArray()));
                Assert.True((bool)db.Execute("UpdatePrintNum", 4, imageNo, child));
                // ROTATE takes the first value, 180. The other four values are not read back in
                // this test.
                Assert.True((bool)db.Execute("UpdateTrimming", 180, 0.5, 0.25, 2.0, 1.0, imageNo));
                // The child holds exactly one image before its index sheet is added.
                Assert.Equal(1L, (long)db.Execute("DivideOrderImageCount", child));
                // Registers the child's index sheet, which is read back below as the child's
                // PRINT_TYPE 1 image named Index1.
                Assert.True((bool)db.Execute("RegistDivideOrderIndex", "Index1", 1));
                db.Commit();
                db.EnableTrigger(true);

                Assert.Equal(parent, test.Scalar("select PARENT_ORDER from T_ORDER where ORDER_ID = @p1", child));
                Assert.Equal(".\\x\\a2.jpg", test.Scalar("select PATH from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = @p2", child, imageNo));
                Assert.NotEqual(501L, correctionID);
                Assert.Equal(3L, test.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = @p1", correctionID));
                Assert.Equal(0L, test.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = 501"));
                Assert.Equal(4L, test.Scalar("select PRINT_NUM from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = @p2", child, imageNo));
                Assert.Equal(180L, test.Scalar("select ROTATE from T_IMAGE where ORDER_ID = @p1 and IMAGE_NO = @p2", child, imageNo));
                Assert.Equal("Index1", test.Scalar("select NAME from T_IMAGE where ORDER_ID = @p1 and PRINT_TYPE = 1", child));
                // The parent keeps its images, and the watchers were not told.
                Assert.Equal(2L, test.Scalar("select count(*) from T_IMAGE where ORDER_ID = @p1", parent));
                Assert.Equal(watched, test.Scalar("select LAST_UPDATE_TIME from T_LAST_UPDATE_INFO where TABLE_NAME = 'T_ORDER'"));
            }
        }

        [Fact]
        public void ARegisteredOrderReachesTheJudgementThroughItsCorrectionsWhenItsImagesChangeAfter()
        {
            using (var test = new TestDatabase())
            {
                // Sets preset 1 to PRINT_METHOD 1 before the order below is registered. get_image
                // later offers that order.
                test.Run("update T_PRESET_INFO set PRINT_METHOD = 1 where PRESET_ID = 1");
                // This order has no judgement flag. Its image is changed later, which is where the
                // Update on T_IMAGE comes from.
                long printing = NewOrder(test, (long)DBValue.OrderStat.Processing, false);
                AddImage(test, printing, 1, 500);
                var watcher = Accessor("Judgement.xml");
                var events = new List<(OrderDBAccessor.TableID, OrderDBAccessor.UpdateType)>();
                watcher.OrderUpdate += (table, type) => events.Add((table, type));
                watcher.CheckUpdate();

                // OrderController registers an order; the print engine then updates another image.
                var entry = Accessor("OrderController.JobInput.xml");
                // The order, its color correction and its image are registered in one transaction.
                // The other order's image is then set to status 2 outside that transaction.
                entry.BeginTransaction();
                Assert.True((bool)entry.Execute("RegistOrder", null, 3L, null, 1L, -1L, 0L, "comment", new DateTime(2026, 12, 1, 10, 0, 0), 1L));
                long order = (long)entry.Execute("GetNewOrderID");
                Assert.True((bool)entry.Execute("RegistColorCorrection", 1L));
                Assert.True((bool)entry.Execute("RegistImage", order, 1L, "a.jpg", ".\\x\\a.jpg", 0L, 2L, 0L, 0L, null, null, null, 0L, 0L));
                entry.Commit();
                test.Run("update T_IMAGE set IMAGE_STATUS_ID = 2 where ORDER_ID = @p1", printing);
                watcher.CheckUpdate();

                // The judgement reloads on a registered image or correction (JudgementController.OnDBChanged).
                Assert.Contains((OrderDBAccessor.TableID.T_IMAGE, OrderDBAccessor.UpdateType.Update), events);
                // The registration is seen as a Regist on T_COLOR_CORRECTION, and the later image
                // change as an Update on T_IMAGE. The new order's image is the first that
                // get_image offers.
                Assert.Contains((OrderDBAccessor.TableID.T_COLOR_CORRECTION, OrderDBAccessor.UpdateType.Regist), events);
                Assert.Equal(order, ((DataView)watcher.Execute("get_image", null))[0]["ORDER_ID"]);
            }
        }
    }
}
