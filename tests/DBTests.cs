/*
 * Exercises OrderDBAccessor against a TestDatabase opened in a using block for each test. The
 * areas covered are update notices through OrderUpdate and CheckUpdate, named transactions read
 * from an XML statement file, export and import of the config, and moving one order with its image
 * files into a second database. Rows are made with plain SQL through ExecNonQuery, with parameters
 * bound in order as @Param1, @Param2. Results are read back either through the accessor or through
 * TestDatabase.Scalar, so the check does not rest only on the accessor's own reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PRIVARA.OrderController.DB;
using Xunit;
using static PRIVARA.OrderController.DB.OrderDBAccessor;

namespace OrderController.Tests
{
    public class DBTests
    {
        /// <summary>
        /// The order insert takes its ORDER_ID from the first parameter; both the watching test and
        /// the transaction file reuse it.
        /// </summary>
        const string NewOrder = "insert into T_ORDER(ORDER_ID, ORDER_NAME, ORDER_STATUS_ID, PRESET_ID, RECEPTION_TIME) values(@Param1, 'Order', 1, 1, '2026-12-01 10:00:00')";

        [Fact]
        public void WatchingRaisesOrderUpdateForEachChangedTableUnlessTriggersAreOff()
        {
            using (new TestDatabase())
            {
                // The handler must be attached before watching starts. The test expects the two
                // inserts to come out at the following CheckUpdate as one Regist per table, with
                // T_IMAGE listed before T_ORDER.
                var db = new OrderDBAccessor();
                var seen = new List<(TableID, UpdateType)>();
                db.OrderUpdate += (table, type) => seen.Add((table, type));
                Assert.True(db.StartWatchingUpdate(WatchingType.None));

                Assert.True(db.ExecNonQuery(NewOrder, new object[] { 1L }));
                Assert.True(db.ExecNonQuery("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PATH) values(1, 1, 'a.jpg')"));
                db.CheckUpdate();
                Assert.Equal(new[] { (TableID.T_IMAGE, UpdateType.Regist), (TableID.T_ORDER, UpdateType.Regist) }, seen.ToArray());

                seen.Clear();
                // With triggers off, the update leaves nothing to report; turning them back on
                // before CheckUpdate shows the change is not picked up late.
                db.EnableTrigger(false);
                db.ExecNonQuery("update T_ORDER set ORDER_NAME = 'Quiet'");
                db.EnableTrigger(true);
                db.CheckUpdate();
                Assert.Empty(seen);

                Thread.Sleep(5);
                db.ExecNonQuery("delete from T_ORDER where ORDER_ID = 1");
                db.CheckUpdate();
                // The images go with their order.
                Assert.Equal(new[] { (TableID.T_IMAGE, UpdateType.Delete), (TableID.T_ORDER, UpdateType.Delete) }, seen.ToArray());
            }
        }

        [Fact]
        public void ATransactionRunsItsStatementsInOrderAndRollsBackOnAFailure()
        {
            using (var test = new TestDatabase())
            {
                var file = Path.Combine(test.Folder, "trans.xml");
                // The two Add rows are written with TransOrder 2 first, so file order and
                // TransOrder disagree; the count row has no TransName and is run on its own by its
                // ID.
                File.WriteAllText(file, @"<DocumentElement>
  <SQLDataTable><ID>b</ID><TransName>Add</TransName><TransOrder>2</TransOrder><Type>1</Type><SQL>insert into T_IMAGE(ORDER_ID, IMAGE_NO) values(@Param1, @Param2)</SQL></SQLDataTable>
  <SQLDataTable><ID>a</ID><TransName>Add</TransName><TransOrder>1</TransOrder><Type>1</Type><SQL>" + NewOrder + @"</SQL></SQLDataTable>
  <SQLDataTable><ID>count</ID><Type>2</Type><SQL>select count(*) from T_IMAGE where ORDER_ID = @Param1</SQL></SQLDataTable>
</DocumentElement>");
                var db = new OrderDBAccessor { SQLDefFile = file };

                // Each object[] feeds one statement in TransOrder: { 5 } binds @Param1 of the
                // order insert, and { 5, 1 } binds @Param1 and @Param2 of the image insert.
                Assert.True(db.ExecuteTransaction("Add", new List<object[]> { new object[] { 5L }, new object[] { 5L, 1L } }));
                Assert.Equal(1L, db.Execute("count", 5L));

                // The order is there already: its insert fails and nothing of the transaction stays.
                Assert.False(db.ExecuteTransaction("Add", new List<object[]> { new object[] { 5L }, new object[] { 5L, 2L } }));
                Assert.Equal(1L, db.Execute("count", 5L));
                // An unknown statement ID gives null rather than throwing.
                Assert.Null(db.Execute("no such statement"));
            }
        }

        [Fact]
        public void ConfigIsExportedAndImportedBack()
        {
            using (var test = new TestDatabase())
            {
                var db = new OrderDBAccessor();
                var file = Path.Combine(test.Folder, "config.sql");
                db.ExecNonQuery("insert into T_COLOR_CORRECTION(CORRECTION_ID, NAME, CYAN) values(107, 'Warm', 3)");
                Assert.True(db.ExportConfig(file));

                // Both changes come after the export, so the import has to restore the config
                // value and recreate row 107.
                db.ExecNonQuery("update T_APP_CONFIG set VALUE = 'Elsewhere' where CONFIG_ID = 'OrderDataFolder'");
                db.ExecNonQuery("delete from T_COLOR_CORRECTION where CORRECTION_ID = 107");
                Assert.True(db.ImportConfig(file));

                Assert.Equal(@"C:\OrderData", test.Scalar("select VALUE from T_APP_CONFIG where CONFIG_ID = 'OrderDataFolder'"));
                Assert.Equal(3L, test.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = 107"));

                // A file whose header names a different export is refused, and its delete
                // statement is not run, so the config row survives.
                File.WriteAllText(file, "-- Ver3.1.0.0\n-- 2026 : Another Export\ndelete from T_APP_CONFIG;\n");
                Assert.False(db.ImportConfig(file));
                Assert.NotNull(test.Scalar("select VALUE from T_APP_CONFIG where CONFIG_ID = 'OrderDataFolder'"));
            }
        }

        [Fact]
        public void AnOrderIsExportedWithItsImagesAndImportedElsewhere()
        {
            using (var test = new TestDatabase())
            {
                var data = Path.Combine(test.Folder, "data");
                // The stored PATH is relative, starting at '.', and is joined to the data folder
                // passed to ExportOrder and ImportOrder.
                var picture = Path.Combine(".", "0001", "Pictures", "100A", "a.jpg");
                Directory.CreateDirectory(Path.Combine(data, "0001", "Pictures", "100A"));
                File.WriteAllText(Path.Combine(data, picture), "jpeg");
                var db = new OrderDBAccessor();
                db.ExecNonQuery(NewOrder, new object[] { 1L });
                db.ExecNonQuery("insert into T_COLOR_CORRECTION(CORRECTION_ID, CYAN) values(109, 2)");
                db.ExecNonQuery("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PATH, CORRECTION_ID, MEDIA_WRITING_STATUS) values(1, 1, @Param1, 109, 2)", new object[] { picture });
                db.ExecNonQuery("insert into T_IMAGE(ORDER_ID, IMAGE_NO, PATH, PRINT_TYPE, CORRECTION_ID) values(1, 2, 'index1.png', 1, 109)");

                var export = Path.Combine(test.Folder, "export");
                Assert.True(db.ExportOrder(export, 1L, data));
                Assert.False(db.ExportOrder(export, 1L, data));   // already there

                using (var other = new TestDatabase())
                {
                    var imported = Path.Combine(other.Folder, "data");
                    var target = new OrderDBAccessor();
                    // The import reads the OTHERS folder under the exported order and copies the
                    // picture under the new data folder. The checks expect order status 4, writing
                    // status 3 on image 1, and no path on image 2, the one with PRINT_TYPE 1.
                    Assert.True(target.ImportOrder(Path.Combine(export, "1", "0001", "OTHERS"), imported));
                    Assert.Equal(4L, other.Scalar("select ORDER_STATUS_ID from T_ORDER where ORDER_ID = 1"));
                    Assert.Equal(3L, other.Scalar("select MEDIA_WRITING_STATUS from T_IMAGE where IMAGE_NO = 1"));
                    Assert.IsType<DBNull>(other.Scalar("select PATH from T_IMAGE where IMAGE_NO = 2"));
                    Assert.Equal(2L, other.Scalar("select CYAN from T_COLOR_CORRECTION where CORRECTION_ID = 109"));
                    Assert.Equal("jpeg", File.ReadAllText(Path.Combine(imported, "0001", "Pictures", "100A", "a.jpg")));
                }
            }
        }
    }
}
