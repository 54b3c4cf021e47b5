/*
 * Upgrades a database file by running version-keyed transactions on a temporary copy and replacing
 * the original only once the copy reports the target version. SetTasks fills the task map, then
 * Update runs CreateWorkingCopy, Convert, ConfirmUpdate and Deploy in that order, with CleanUp
 * always last. The working copy and the shared accessor carry state between these steps. An
 * exception in any step before Deploy leaves the original file as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PRIVARA.OrderController.DB;
using PRIVARA.OrderController.Logging;

namespace OCUpdater
{
    class DBUpdater
    {
        public string DBFile { get; private set; }
        public string WorkingCopyFile { get; private set; }
        public string SQLDefFile { get; private set; }
        public int TargetVersion { get; private set; }

        protected const string DEFAULT_DB_PATH = "DB\\OrderController.db";
        protected const string DEFAULT_SQL_FOLDER = "sql";

        /// <summary>
        /// Maps a source version to the name of the transaction that upgrades from it;
        /// Dictionary.Add in SetTasks throws on a duplicate version.
        /// </summary>
        private Dictionary<int, string> Tasks = new Dictionary<int, string>();

        private enum OCUpdaterSQL
        {
            GetDBVersion,
            Vacuum,
        }

        /// <summary>
        /// If the DB path does not exist after expanding environment variables, it falls back to
        /// the relative default, which resolves against the current directory.
        /// </summary>
        public DBUpdater(string targetDB, string SQLPath, int version)
        {
            if (targetDB != null)
            {
                var tmp = Environment.ExpandEnvironmentVariables(targetDB);

                DBFile = File.Exists(tmp) ? tmp : DEFAULT_DB_PATH;
            }
            else
            {
                DBFile = DEFAULT_DB_PATH;
            }

            if (SQLPath != null)
            {
                var tmp = Environment.ExpandEnvironmentVariables(SQLPath);
                // A missing SQL file is looked for by its file name inside the default sql folder,
                // e.g. a missing C:\x\OCUpdater.xml becomes sql\OCUpdater.xml.
                SQLDefFile = File.Exists(tmp) ? tmp : Path.Combine(DEFAULT_SQL_FOLDER, Path.GetFileName(tmp));
            }
            else
            {
                SQLDefFile = DEFAULT_SQL_FOLDER;
            }

            TargetVersion = version;

            WorkingCopyFile = Path.Combine(Path.GetTempPath(), (Guid.NewGuid()).ToString() + ".db");
        }


        private OrderDBAccessor _db = new OrderDBAccessor();

        public void SetTasks(int version, string transaction)
        {
            Tasks.Add(version, transaction);
        }

        public bool ExistsDBFile()
        {
            return File.Exists(DBFile);
        }

        public bool Update()
        {
            var result = true;

            try
            {
                // ファイルコピー
                CreateWorkingCopy();
                // Version Up SQL実行
                Convert();

                // バージョン確認
                ConfirmUpdate();

                // ファイルを所定の場所にデプロイ
                Deploy();
            }
            catch (Exception e)
            {
                Log.OutputLog("[Roll Back]");
                Log.OutputLog(e.Message);
                result = false;
            }
            finally
            {
                // Clean up
                CleanUp();

            }

            Log.OutputLog("Update Result: " + result.ToString());

            return result;
        }

        private void CreateWorkingCopy()
        {
            File.Copy(DBFile, WorkingCopyFile, true);
        }

        /// <summary>
        /// The version is read again before each task, so a transaction runs only when its key
        /// equals the copy's version at that moment. Whether a later task then matches depends on
        /// the version the earlier one left and on the order in which the dictionary yields its
        /// entries.
        /// </summary>
        private void Convert()
        {
            _db.DBFile = WorkingCopyFile;
            _db.SQLDefFile = SQLDefFile;

            foreach (var task in Tasks)
            {

                // Versionの取得
                var WorkingCopyVer = (long)_db.Execute(OCUpdaterSQL.GetDBVersion.ToString(), null);

                Log.OutputLog("[Update]");
                Log.OutputLog("WorkingCopyVer: " + WorkingCopyVer + "\tKey: " + task.Key + "\tTrans: " + task.Value);

                if (task.Key == WorkingCopyVer)
                {
                    // Foreign key checks are off only while the transaction runs and are switched
                    // back on before a failure is thrown.
                    _db.ForeignKeyConstraint = false;
                    var result = _db.ExecuteTransaction(task.Value);
                    Log.OutputLog("Transaction Result: " + result.ToString());

                    _db.ForeignKeyConstraint = true;
                    if (!result)
                    {
                        throw new Exception(string.Format("Transaction Failed: {0}", task.Value));
                    }
                }
            }

            _db.Execute(OCUpdaterSQL.Vacuum.ToString(), null);

        }

        private void ConfirmUpdate()
        {
            // Versionの取得
            var WorkingCopyVer = (long)_db.Execute(OCUpdaterSQL.GetDBVersion.ToString(), null);

            Log.OutputLog("[ConfirmUpdate]");
            Log.OutputLog("* TargetVersion: " + TargetVersion);
            Log.OutputLog("* WorkingCopyVer: " + WorkingCopyVer);
            // For example, TargetVersion 3 with the copy still at 2 throws here, so Deploy never
            // runs.
            if (TargetVersion != WorkingCopyVer)
            {
                throw new Exception("DB version is not updated.");
            }

        }

        private void Deploy()
        {
            File.Copy(WorkingCopyFile, DBFile, true);
        }

        private void CleanUp()
        {
            // Dropping the accessor and running collection and pending finalizers gives objects
            // still holding the working copy a chance to release it before it is deleted. It also
            // means a later Update on this instance fails inside Convert.
            _db = null;

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();

            File.Delete(WorkingCopyFile);
        }
    }
}
