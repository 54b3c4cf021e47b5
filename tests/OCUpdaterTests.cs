/*
 * Runs the updater executable as a separate process on a scratch copy of the application folder,
 * then checks its exit code, the database it leaves and its log. RunUpdater builds that folder
 * inside the test database's folder from the test output. It appends two extra SQL transactions to
 * the shipped definitions and edits the config so the named one runs. Query then reads the
 * database copy the updater changed, so each test calls RunUpdater once before any Query.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace OrderController.Tests
{
    /// <summary> OCUpdater.exe started as a program (under Mono here), as the README starts it. </summary>
    public class OCUpdaterTests
    {
        /// <summary>
        /// This text replaces the closing tag of the shipped definitions, so it carries that tag
        /// itself. UpdateFrom1 inserts a marker row and then sets user_version to 2. Broken inserts
        /// the same marker and then writes to a table that does not exist, so its second step fails
        /// after the first has run.
        /// </summary>
        const string Transactions = @"
  <SQLDataTable><ID>UpdateFrom1.1</ID><TransName>UpdateFrom1</TransName><TransOrder>1</TransOrder><Type>1</Type><SQL>insert into T_APP_CONFIG(CONFIG_ID, VALUE) values('Updated', '1')</SQL></SQLDataTable>
  <SQLDataTable><ID>UpdateFrom1.2</ID><TransName>UpdateFrom1</TransName><TransOrder>2</TransOrder><Type>1</Type><SQL>pragma user_version = 2</SQL></SQLDataTable>
  <SQLDataTable><ID>Broken.1</ID><TransName>Broken</TransName><TransOrder>1</TransOrder><Type>1</Type><SQL>insert into T_APP_CONFIG(CONFIG_ID, VALUE) values('Updated', '1')</SQL></SQLDataTable>
  <SQLDataTable><ID>Broken.2</ID><TransName>Broken</TransName><TransOrder>2</TransOrder><Type>1</Type><SQL>insert into NO_SUCH_TABLE values(1)</SQL></SQLDataTable>
</DocumentElement>";

        /// <summary>
        /// Returns the updater's exit code. File.Copy without overwrite throws once the app folder
        /// is filled, so one TestDatabase takes only one call.
        /// </summary>
        static int RunUpdater(TestDatabase db, string transaction, bool withDatabase)
        {
            var bin = Path.GetDirectoryName(typeof(OCUpdaterTests).Assembly.Location);
            var app = Path.Combine(db.Folder, "app");
            Directory.CreateDirectory(Path.Combine(app, "sql"));
            Directory.CreateDirectory(Path.Combine(app, "DB"));
            foreach (var file in new[] { "OCUpdater.exe", "PRIVARA.OrderController.DB.dll", "PRIVARA.OrderController.Logging.dll",
                                         "Interop.Scripting.dll", "System.Data.SQLite.dll", "System.Data.SQLite.dll.config" })
            {
                File.Copy(Path.Combine(bin, file), Path.Combine(app, file));
            }
            File.WriteAllText(Path.Combine(app, "sql", "OCUpdater.xml"),
                File.ReadAllText(Path.Combine(TestDatabase.SQLFolder, "OCUpdater.xml")).Replace("</DocumentElement>", Transactions));
            // Every value element holding 1 is rewritten to 2, and the chosen transaction name is
            // added under key 1.
            File.WriteAllText(Path.Combine(app, "OCUpdater.exe.config"),
                File.ReadAllText(Path.Combine(bin, "OCUpdater.exe.config"))
                    .Replace("<value>1</value>", "<value>2</value>")
                    .Replace("<appSettings>", "<appSettings><add key=\"1\" value=\"" + transaction + "\" />"));
            // Without this copy the DB folder stays empty, which is the case
            // AMissingDatabaseSkipsTheUpdate checks.
            if (withDatabase)
            {
                File.Copy(db.DBFile, Path.Combine(app, "DB", "OrderController.db"));
            }

            // Mono.Runtime resolves only under Mono, where the exe is started through the mono
            // command with its path as the argument.
            var mono = Type.GetType("Mono.Runtime") != null;
            // The working directory is the temp folder, not the app folder, so the tests pass only
            // if the updater finds its sql, DB and Log folders beside the executable.
            var start = new ProcessStartInfo(mono ? "mono" : Path.Combine(app, "OCUpdater.exe"), mono ? Path.Combine(app, "OCUpdater.exe") : "")
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetTempPath(),
            };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Copies the updated file over a fresh TestDatabase and queries that copy. A query that
        /// finds no row gives null, as the rollback test expects.
        /// </summary>
        static object Query(TestDatabase db, string sql)
        {
            using (var updated = new TestDatabase())
            {
                File.Copy(Path.Combine(db.Folder, "app", "DB", "OrderController.db"), updated.DBFile, true);
                return updated.Scalar(sql);
            }
        }

        [Fact]
        public void UpdatesADatabaseAtAnOlderVersionToTheTargetVersion()
        {
            using (var db = new TestDatabase())
            {
                Assert.Equal(0, RunUpdater(db, "UpdateFrom1", true));
                Assert.Equal(2L, Query(db, "pragma user_version"));
                Assert.Equal("1", Query(db, "select VALUE from T_APP_CONFIG where CONFIG_ID = 'Updated'"));
            }
        }

        [Fact]
        public void AFailingTransactionIsRolledBackAndExitsWithOne()
        {
            using (var db = new TestDatabase())
            {
                Assert.Equal(1, RunUpdater(db, "Broken", true));
                // The version stays at its starting 1 and the marker row is absent, so the first
                // step was undone along with the failing second.
                Assert.Equal(1L, Query(db, "pragma user_version"));
                Assert.Null(Query(db, "select VALUE from T_APP_CONFIG where CONFIG_ID = 'Updated'"));
            }
        }

        [Fact]
        public void AMissingDatabaseSkipsTheUpdate()
        {
            using (var db = new TestDatabase())
            {
                Assert.Equal(0, RunUpdater(db, "UpdateFrom1", false));
                // GetFiles throws if no Log folder was made beside the executable, and
                // Assert.Single needs exactly one log file.
                var log = Directory.GetFiles(Path.Combine(db.Folder, "app", "Log"));
                Assert.Contains("DB not found. Skip Update.", File.ReadAllText(Assert.Single(log)));
            }
        }
    }
}
