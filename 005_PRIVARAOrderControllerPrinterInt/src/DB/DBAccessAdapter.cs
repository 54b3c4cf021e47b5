using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Windows.Threading;
using System.Linq;

using PRIVARA.OrderController.DB;
using Log = PRIVARA.OrderController.Logging.Log;
using PrinterInterface = PRIVARA.OrderController.PrinterInterface;
using Printer = PRIVARA.OrderController.PrinterInterface.Properties.Settings;
using LogLevel = PRIVARA.OrderController.Logging.LogLevel;

namespace PRIVARA.OrderController.PrinterInterface.DB
{
    /// <summary>
    /// DBConnection and DBQuery Component - Accessor for Data Base.
    /// </summary>
    class DBAccessAdapter
    {
        /// <summary>
        /// It points to file name of database file.
        /// </summary>
        public string DBFile { get { return this._DB.DBFile; } set { this._DB.DBFile = value; } }

        /// <summary>
        /// It points to file name of SQL definition file.
        /// </summary>
        public string SQLDefFile { get { return this._DB.SQLDefFile; } set { this._DB.SQLDefFile = value; } }

        /// <summary>
        /// It is event handler to notify that the data has updated.
        /// </summary>
        public OrderDBAccessor.OrderUpdateEventHandler OrderUpdate { set { this._DB.OrderUpdate += value; } }

        /// <summary>
        /// It is constructor.
        /// </summary>
        public DBAccessAdapter(string in_xmlFile = "")
        {
            // A null or empty name falls back to the XMLFile setting.
            if(string.IsNullOrEmpty(in_xmlFile))
            { in_xmlFile = Printer.Default.XMLFile; }
            // The _DB field initializer has already run, so this setter reaches a live accessor. A
            // missing SQLFolder key makes Path.Combine throw ArgumentNullException out of the
            // constructor.
            this.SQLDefFile = Path.Combine(ConfigurationManager.AppSettings["SQLFolder"], in_xmlFile);
        }

        /// <summary>
        /// Begin of database watching
        /// </summary>
        public int StartWatching()
        {
            Boolean result = false;
            // The lock object is static, so database calls made through any adapter in the process
            // run one at a time.
            lock(Common.DatabaseSyncObject)
            {
                try
                {
                    result = this._DB.StartWatchingUpdate(
                        OrderDBAccessor.WatchingType.PrintStartOrder,
                        3000,
                        null);/*dispatcher*/
                }
                catch(Exception exc)
                { Log.OutputLog(LogLevel.Error, exc); }
            }
            // 0 on success, -1 when watching did not start or threw. The exception has been
            // logged, not rethrown. The other methods follow the same 0/-1 convention.
            return (result == false) ? -1 : 0;
        }

        /// <summary>
        /// End of database watching
        /// </summary>
        public void StopWatching()
        {
            lock(Common.DatabaseSyncObject)
            {
                try
                { this._DB.EndWatchingUpdate(OrderDBAccessor.WatchingType.PrintStartOrder); }
                catch(Exception exc)
                { Log.OutputLog(LogLevel.Error, exc); }
            }
        }

        /// <summary>
        /// It starts transaction in the database.
        /// </summary>
        public void BeginTransaction()
        {
            lock(Common.DatabaseSyncObject)
            {
                try
                { this._DB.BeginTransaction(); }
                catch(Exception exc)
                { Log.OutputLog(LogLevel.Error, exc); }
            }
        }

        /// <summary>
        /// It finishes transaction in the database. In fasilure, it rollbacks.
        /// </summary>
        /// <param name="in_doCommit">It is true in case of revision without the error.</param>
        public void EndTransaction(Boolean in_doCommit = true)
        {
            // Commit and rollback failures are only logged, so the caller cannot learn from here
            // whether the change was kept.
            lock(Common.DatabaseSyncObject)
            {
                try
                {
                    if(in_doCommit)
                    { this._DB.Commit(); }
                    else
                    { this._DB.Rollback(); }
                }
                catch(Exception exc)
                { Log.OutputLog(LogLevel.Error, exc); }
            }
        }



        /// <summary>
        /// It executes named transaction.
        /// </summary>
        /// <param name="in_transName">It is the transaction name.</param>
        /// <param name="in_paramsList">It is the arguments for execution.</param>
        public int Transaction(string in_transName, List<Object[]> in_paramsList = null)
        {
            Boolean result = false;
            lock(Common.DatabaseSyncObject)
            {
                try
                {
                    result = this._DB.ExecuteTransaction(in_transName, in_paramsList);
                }
                catch(Exception exc)
                { Log.OutputLog(LogLevel.Error, exc); }
            }
            return (result) ? 0 : -1;
        }

        /// <summary>
        /// It executes Query by SQL definition from XML file corresponding to named SQL
        /// </summary>
        /// <param name="in_sqlID">It is ID of SQL to define SQL (ID in XML file).</param>
        /// <param name="in_params">It is parameter list used for parameterized query.</param>
        /// <returns>It returns array of DataRow. But empty array in not exist.</returns>
        public DataRow[] Query(string in_sqlID, params Object[] in_params)
        {
            DataView dv = null;
            lock(Common.DatabaseSyncObject)
            {
                try
                { dv = (this._DB.Execute(in_sqlID, in_params) as DataView); }
                catch(Exception exc)
                { Log.OutputLog(LogLevel.Error, exc); }
            }

            // A null view means an exception or a result that was not a DataView, and it is
            // logged. Zero rows just give an empty array. Rows come from dv.Table; the view only
            // decides whether any exist.
            if((dv != null) && (0 < dv.Count))
            { return dv.Table.Rows.Cast<DataRow>().ToArray(); }
            else if (dv == null)
            {
                Log.OutputLog(LogLevel.Error,
                    "Query failure. SQL[{0}] params{1}", in_sqlID, this.ParamsToString(in_params));
            }
            return new DataRow[0];
        }

        /// <summary>
        ///  It executes non-query(Insert, Update, Delete) by SQL definition from XML file 
        ///  corresponding to named SQL.
        /// </summary>
        /// <param name="in_sqlID">It is ID of SQL to define SQL (ID in XML file).</param>
        /// <param name="in_params">It is parameters to replace SQL format.</param>
        public int NonQuery(string in_sqlID, Object[] in_params = null, params Object[] in_args)
        {
            Boolean result = false;
            lock(Common.DatabaseSyncObject)
            {
                try
                {
                    // in_args is an empty array when no extra arguments are passed. An explicit
                    // null throws here, is caught and counts as failure. The Boolean cast also
                    // throws if the result is null or not a Boolean, which ends as -1 too.
                    if(in_args.Length == 0)
                    { result = (Boolean)this._DB.Execute(in_sqlID, in_params); }
                    else
                    { result = (Boolean)this._DB.ExecFormattedSQL(in_sqlID, in_params, in_args); }
                }
                catch(Exception exc)
                { Log.OutputLog(LogLevel.Error, exc); }
            }

            if (result == true)
            { return 0; }
            // Reached for false results and exceptions alike, so a thrown error is logged twice.
            Log.OutputLog(LogLevel.Error,
                "NonQuery failure. SQL[{0}] params{1}", in_sqlID, this.ParamsToString(in_params));
            return -1;
        }

        /// <summary>
        ///  It executes sentative query by SQL definition from XML file 
        ///  corresponding to named SQL.
        /// </summary>
        /// <param name="in_sqlID">It is ID of SQL to define SQL (ID in XML file).</param>
        /// <param name="in_params">It is parameter list used for parameterized query.</param>
        /// <param name="in_default">It is an initial value to be returned when it is not exited the data.</param>
        /// <returns>Returns value of sentative column in singe row query.</returns>
        public T Scalar<T>(string in_sqlID, Object[] in_params = null, T in_default = default(T), 
            params Object[] in_args)
        {
            Object result = null;
            lock (Common.DatabaseSyncObject)
            {
                try
                {
                    if (in_args.Length == 0)
                    { result = this._DB.Execute(in_sqlID, in_params); }
                    else
                    { result = this._DB.ExecFormattedSQL(in_sqlID, in_params, in_args); }
                }
                catch (Exception exc)
                { Log.OutputLog(LogLevel.Error, exc); }
            }

            // DBNull returns in_default without logging; only null, meaning failure, is logged.
            // The unboxing cast sits outside the try and needs the exact type, so a boxed Int64
            // read as Scalar<int> throws InvalidCastException to the caller.
            if (result != null && Convert.IsDBNull(result) == false)
            { return (T)result; }
            else if (result == null)
            {
                Log.OutputLog(LogLevel.Error,
                    "Scalar failure. SQL[{0}] params{1}", in_sqlID, this.ParamsToString(in_params));
            }
            return in_default;
        }

        /// <summary>
        /// It returns list of parameters as string.
        /// </summary>
        /// <param name="in_params">It is the parameter list.</param>
        /// <returns></returns>
        private string ParamsToString(Object[] in_params)
        {
            // Example: { 5, "A", null } gives "[5][A][]". A null array gives "[null]", and an
            // empty array gives an empty string.
            String result = String.Empty;
            if (in_params != null)
            {
                foreach (var p in in_params)
                { result += String.Format("[{0}]", p); }
            }
            else
            { result = "[null]"; }
            return result;
        }

        /// <summary>
        /// Real object of accessor for database.
        /// </summary>
        private OrderDBAccessor _DB = new OrderDBAccessor();
    }
}
