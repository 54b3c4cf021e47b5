/*
 * Wraps one SQLite connection and runs SQL statements looked up by ID in a definition file that
 * SQLDataTable loads. Each statement runs as a query, a non-query or a scalar, with positional
 * @Param1..n parameters. Each Exec method opens the connection, runs the statement and closes it
 * again. While a transaction is active, OpenDB and CloseDB do nothing, so the connection stays
 * open until Commit or Rollback. ExecuteTransaction runs every statement that shares a TransName,
 * in TransOrder. Failures go to Trace and come back as null or false, and the last SQLite result
 * code is kept in SQLiteErrCode.
 */
namespace PRIVARA.OrderController.DB {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics;
	using System.Configuration;
	using System.Data.SQLite;
	using System.Linq;

	public class DBAccessor {
		protected const string EnableForeignKeyCommandString = @"pragma foreign_keys = on";
		/// <summary> SQL実行方法を決めるタイプ列挙 </summary>
		public enum ExecType {
			Query,
			NonQuery,
			Scalar
		}
		protected static ExecType[] _ExecTypeList = null;
		/// <summary>
		/// Cached on first use; Enum.GetValues orders values numerically, giving Query, NonQuery,
		/// Scalar.
		/// </summary>
		public static ExecType[] ExecTypeList {
			get {
				if( _ExecTypeList == null ) {
					_ExecTypeList = (ExecType[] )Enum.GetValues( typeof( ExecType ) );
				}
				return _ExecTypeList;
			}
		}

		/// <summary>
		/// Enum.ToObject does not check the value; 1 gives NonQuery, but 5 gives an undefined
		/// ExecType that Execute's default branch turns into a null result.
		/// </summary>
		public static ExecType ToExecType( object value ) {
			return ( ExecType )Enum.ToObject( typeof( ExecType ), value );
		}


		/// <summary> DB接続情報ビルダ </summary>
		protected SQLiteConnectionStringBuilder ConnectionStrBuilder = new SQLiteConnectionStringBuilder() { Pooling = true };
		/// <summary>
		/// One connection is reused for every call; the DBFile setter gives it its connection
		/// string.
		/// </summary>
		protected SQLiteConnection Connection = new SQLiteConnection();
		protected string _SQLDefFile = null;
		protected SQLiteCommand SQLCommand = null;
		/// <summary>
		/// Bound to Connection in the constructor, so it runs on whatever connection is open.
		/// </summary>
		protected readonly SQLiteCommand EnableForeignKeyCommand = null;
		/// <summary> トランザクション実行時にTransaction.Connectionのセットが必要 </summary>
		protected SQLiteTransaction Transaction = null;
		/// <summary>
		/// Null means the definition file has not been loaded yet; SQLDictionary fills it on first
		/// access.
		/// </summary>
		protected Dictionary<string, SQLData> _SQLDictionary = null;

		#region Prop

		/// <summary> DB_PathとDB_File設定に連動する接続ファイルパス </summary>
		public string DBFile {
			get { return ConnectionStrBuilder.DataSource; }
			set {
				// Every change to the data source also rewrites the connection's connection
				// string, so the next open uses the new file.
				ConnectionStrBuilder.DataSource = value;
				Connection.ConnectionString = ConnectionStrBuilder.ConnectionString;
			}
		}

		/// <summary> app.configに設定されたDB接続ファイル </summary>
		protected string AppConfigDBPath {
			// AppSettings gives null when the DBFilePath key is missing.
			get { return ConfigurationManager.AppSettings["DBFilePath"]; }
		}

		/// <summary> SQLファイルパス </summary>
		public string SQLDefFile {
			get { return _SQLDefFile; }
			set {
				_SQLDefFile = value;
				// Clearing the cache makes the next SQLDictionary access reload from the new file.
				_SQLDictionary = null;
			}
		}

		/// <summary> SQLをIDをKeyに持つDictionary </summary>
		protected Dictionary<string, SQLData> SQLDictionary {
			get {
				// Loaded lazily, so a bad SQLDefFile surfaces on the first statement lookup, not
				// when the property is set.
				if( _SQLDictionary == null ) {
					var sqlTable = new SQLDataTable();
					sqlTable.LoadDefFile( SQLDefFile );
					_SQLDictionary = sqlTable.SQLDataDictionary();
				}
				return _SQLDictionary;
			}
		}

		/// <summary> 外部キー </summary>
		public bool ForeignKeyConstraint { get; set; }

		/// <summary> 最後に実行されたQueryのエラーコード </summary>
		public SQLiteErrorCode SQLiteErrCode { get; protected set; }

		#endregion

		public DBAccessor() {
			// DBFile must be set first so the connection has a connection string before the
			// commands are bound to it.
			DBFile = AppConfigDBPath;
			SQLCommand = Connection.CreateCommand();
			ForeignKeyConstraint = true;
			EnableForeignKeyCommand = new SQLiteCommand( EnableForeignKeyCommandString, Connection );
		}

		#region Method

		#region DB

		/// <summary> 接続とコネクションにトランザクション設定 </summary>
		public void BeginTransaction() {
			// OpenDB runs while Transaction is still null, so it really opens the connection. Once
			// Transaction is set, OpenDB and CloseDB become no-ops until EndTransaction clears it.
			OpenDB();
			Transaction = Connection.BeginTransaction();
		}

		/// <summary> DBにデータを反映かつ切断 </summary>
		public void Commit() {
			EndTransaction( true );
		}

		/// <summary> DBの変更をキャンセルかつ切断 </summary>
		public void Rollback() {
			EndTransaction( false );
		}
		#endregion

		/// <summary> DBのテーブルリスト取得 </summary>
		/// <returns> 抽出テーブルリスト </returns>
		public string[] GetTableList() {
			try {
				OpenDB();
				DataTable dt = Connection.GetSchema( "Tables" );
				// Table names and then view names, concatenated in that order. On any exception
				// the error is traced and null is returned; CloseDB in finally runs either way.
				var tables = dt.Rows.Cast<DataRow>().Select( row => row["TABLE_NAME"].ToString() ).ToArray();
				dt = Connection.GetSchema( "Views" );
				var views = dt.Rows.Cast<DataRow>().Select( row => row["TABLE_NAME"].ToString() ).ToArray();
				return tables.Concat( views ).ToArray();
			}
			catch( Exception exp ) {
				Trace.WriteLine( exp );
			}
			finally {
				CloseDB();
			}
			return null;
		}

		/// <summary> DBの列リスト取得 </summary>
		/// <param name="tableName"> テーブル名 </param>
		/// <returns> 抽出列リスト </returns>
		public string[] GetColumnList( string tableName ) {
			try {
				OpenDB();
				// The third restriction value filters the Columns schema to the named table.
				DataTable dt = Connection.GetSchema( "Columns", new string[4] { null, null, tableName, null } );
				var columns = dt.Rows.Cast<DataRow>().Select( row => row["COLUMN_NAME"].ToString() ).ToArray();
				return columns;
			}
			catch( Exception exp ) {
				Trace.WriteLine( exp );
			}
			finally {
				CloseDB();
			}
			return null;
		}


		/// <summary> Defフアイルで定義された一連のSQLのトランザクションを実行 </summary>
		/// <param name="transName"> SQLトランザクション定義名 </param>
		/// <param name="paramList"> 各SQLの実行パラメータ </param>
		/// <returns> 成否 </returns>
		public bool ExecuteTransaction( string transName, List<object[]> paramList = null ) {

			if( string.IsNullOrEmpty( transName ) ) {
				Trace.WriteLine( "Transaction name is empty." );
				return false;
			}

			Stopwatch sw = Stopwatch.StartNew();

			// Deferred query: each Count() and ElementAt(i) below re-filters and re-sorts the
			// whole dictionary.
			var transaction = SQLDictionary.Cast<KeyValuePair<string, SQLData>>()
				.Where( pair => { return pair.Value.TransName == transName; } )
				.OrderBy( pair => { return pair.Value.TransOrder; } )
				.Select( pair => pair.Value );

			if( transaction.Count() == 0 ) {
				sw.Stop();
				Trace.WriteLine( string.Format( "Transaction [{0}] is not exist. [{1}ms]", transName, sw.ElapsedMilliseconds ) );
				return false;
			}

			bool ret = true;
			// If the caller already began a transaction, the statements join it and the caller
			// decides whether to commit. Otherwise this method begins its own transaction and ends
			// it.
			bool isExtTrans = ( null != Transaction );
			if( !isExtTrans )
				BeginTransaction();

			for( int i = 0; i < transaction.Count(); i++ ) {
				var data = transaction.ElementAt( i );
				// paramList[i] belongs to the i-th statement in TransOrder; a short or null list
				// gives null for the remaining statements.
				var param = ( paramList != null && paramList.Count > i ) ? paramList[i] : null;
				var execRet = Execute( data.Type, data.SQL, param );
				// A non-query's bool is used as it stands; other results count as success when
				// non-null. For example, a scalar that finds no rows returns null and stops the
				// run, but a DBNull value still counts as success.
				ret = ( execRet is bool ) ? (bool)execRet : ( null != execRet );
				// On the first failure the loop stops. With its own transaction,
				// EndTransaction(false) then rolls back the statements that already ran.
				if( !ret ) {
					break;
				}
			}

			if( !isExtTrans )
				EndTransaction( ret );

			sw.Stop();
			Trace.WriteLine( string.Format( "# <Transaction> {0}[{1}ms]", transName, sw.ElapsedMilliseconds ) );
			return ret;
		}

		/// <summary> DefフアイルからSQLDataクラスを取得 </summary>
		/// <param name="sqlID"> Defファイルに定義されたDB_ID </param>
		/// <returns> SQL文字列 </returns>
		public string GetSQLStatement( string sqlID ) {
			// An unknown ID throws KeyNotFoundException to the caller.
			return SQLDictionary[sqlID].SQL;
		}

		/// <summary> DefフアイルからSQL文を取得しString.Formatにセット </summary>
		/// <param name="sqlID"> Defファイルに定義されたDB_ID </param>
		/// <param name="args"> String.Formatの{nt}文字列に渡すパラメタ </param>
		/// <returns> 実行結果 </returns>
		public object ExecFormattedSQL( string sqlID, object[] sqlParam = null, params object[] args ) {
			Stopwatch sw = Stopwatch.StartNew();
			try {
				var sqlData = SQLDictionary[sqlID];
				// args fill {0}, {1} ... in the statement text, while sqlParam is bound as @Param
				// values. An unknown ID throws here, and the timing is still traced in finally.
				string sql = string.Format( sqlData.SQL, args );
				return Execute( sqlData.Type, sql, sqlParam );
			}
			finally {
				sw.Stop();
				Trace.WriteLine( string.Format( "# <SQL> {0}[{1}ms]", sqlID, sw.ElapsedMilliseconds ) );
			}
		}

		/// <summary> DefフアイルのタイプにあったSQLを実行 </summary>
		/// <param name="sqlID"> Defファイルに定義されたDB_ID </param>
		/// <param name="param"> SQLに渡すパラメタ配列 </param>
		/// <returns> 実行結果 </returns>
		public object Execute( string sqlID, params object[] param ) {
			// Called with only an ID, param is an empty array, not null, so SetCommand clears the
			// parameters and adds none.
			Stopwatch sw = Stopwatch.StartNew();
			try {
				try {
					var sqlData = SQLDictionary[sqlID];
					return Execute( sqlData.Type, sqlData.SQL, param );
				}
				catch( KeyNotFoundException ) {
					Trace.WriteLine( string.Format( "SQL[{0}] is not found.", sqlID ) );
				}
			}
			finally {
				sw.Stop();
				Trace.WriteLine( string.Format( "# <SQL> {0}[{1}ms]", sqlID, sw.ElapsedMilliseconds ) );
			}
			return null;
		}

		/// <summary> SQLPropから設定されたSQLStatementを実行する </summary>
		/// <param name="type"> 実行種類 </param>
		/// <param name="sql"> SQL文 </param>
		/// <param name="param"> SQLに渡すパラメタ </param>
		/// <returns> 実行結果 </returns>
		public object Execute( ExecType type, string sql, object[] param = null ) {
			// Stays null for an ExecType value outside the three defined members.
			object ret = null;
			switch( type ) {
				case ExecType.Query:
					ret = ExecQuery( sql, param );
					break;
				case ExecType.NonQuery:
					ret = ExecNonQuery( sql, param );
					break;
				case ExecType.Scalar:
					ret = ExecScalar( sql, param );
					break;
				default:
					break;
			}
			return ret;
		}

		/// <summary> Queryを実行してDataViewに変換 </summary>
		/// <param name="sql"> 実行SQL文 </param>
		/// <param name="param"> パラメタ配列 </param>
		/// <returns> 抽出結果 </returns>
		public DataView ExecQuery( string sql, object[] param = null ) {

			// Reset so the code reflects only this call; non-SQLite exceptions leave it Ok.
			SQLiteErrCode = SQLiteErrorCode.Ok;
			SQLiteDataReader reader = null;
			try {
				OpenDB();
				SetCommand( sql, param );
				reader = SQLCommand.ExecuteReader();
				DataSet ds = new DataSet();
				DataTable table = new DataTable();
				ds.Tables.Add( table );
				// Turns off constraint checks so that Load fills the rows without enforcing keys
				// it derives from the reader's schema.
				table.DataSet.EnforceConstraints = false;
				table.Load( reader );

				// The table is fully loaded, so the view stays usable after the reader is disposed
				// and the connection is closed.
				return new DataView( table );
			}
			catch( Exception exp ) {
				if( exp is SQLiteException ) {
					SQLiteErrCode = ( exp as SQLiteException ).ResultCode;
					Trace.WriteLine( SQLiteErrCode );
				}
				Trace.WriteLine( exp );
			}
			finally {
				// The reader is disposed before CloseDB closes the connection under it.
				if( reader != null ) { reader.Dispose(); }
				CloseDB();
			}

			return null;
		}

		/// <summary> QueryではないSQLを実行する </summary>
		/// <param name="sql"> 実行SQL文 </param>
		/// <param name="param"> パラメタ配列 </param>
		/// <returns> 実行成否 </returns>
		public bool ExecNonQuery( string sql, object[] param = null ) {

			SQLiteErrCode = SQLiteErrorCode.Ok;
			try {
				OpenDB();
				SetCommand( sql, param );
				// The affected-row count is discarded: an UPDATE that matches no rows still
				// returns true.
				SQLCommand.ExecuteNonQuery();
				return true;
			}
			catch( Exception exp ) {
				if( exp is SQLiteException ) {
					SQLiteErrCode = ( exp as SQLiteException ).ResultCode;
					Trace.WriteLine( SQLiteErrCode );
				}
				Trace.WriteLine( exp );
			}
			finally {
				CloseDB();
			}

			return false;
		}

		/// <summary> Queryを実行した最初の結果を返す </summary>
		/// <param name="sql"> 実行SQL文 </param>
		/// <param name="param"> パラメタ配列 </param>
		/// <returns> 抽出結果 </returns>
		public object ExecScalar( string sql, object[] param = null ) {

			SQLiteErrCode = SQLiteErrorCode.Ok;
			try {
				OpenDB();
				SetCommand( sql, param );
				// Returns the first column of the first row, or null when there are no rows.
				return SQLCommand.ExecuteScalar();
			}
			catch( Exception exp ) {
				if( exp is SQLiteException ) {
					SQLiteErrCode = ( exp as SQLiteException ).ResultCode;
					Trace.WriteLine( SQLiteErrCode );
				}
				Trace.WriteLine( exp );
			}
			finally {
				CloseDB();
			}
			return null;
		}

		#region Connection Method
		/// <summary> DBへ接続 </summary>
		protected void OpenDB() {
			// During a transaction, the connection opened by BeginTransaction is left as it is.
			if( Transaction == null ) {
				if( Connection.State != ConnectionState.Open ) {
					Connection.Open();
					if( ForeignKeyConstraint ) {
						EnableForeignKeyCommand.ExecuteNonQuery();
					}
				}
			}
		}

		/// <summary> DBを切断 </summary>
		protected void CloseDB() {
			// While a transaction exists, the connection stays open so later statements share it.
			if( Transaction == null ) {
				if( Connection.State != ConnectionState.Closed ) {
					Connection.Close();
				}
			}
		}

		/// <summary> トランザクションを設定したコネクションを切断 </summary>
		/// <param name="commit"> DB操作を確定させるならtrue </param>
		protected void EndTransaction( bool commit ) {
			if( null != Transaction ) {
				if( commit ) {
					Transaction.Commit();
				}
				else {
					Transaction.Rollback();
				}
				// Transaction must be nulled before CloseDB, otherwise CloseDB would skip the
				// close. Without a transaction, this method only closes the connection.
				Transaction.Dispose();
				Transaction = null;
			}
			CloseDB();
		}
		#endregion

		#region Utility Method
		/// <summary> DBへ実行するためのSQLパラメタを設定 </summary>
		/// <param name="sql"> 設定するSQL文 </param>
		/// <param name="param"> パラメタ配列 </param>
		protected void SetCommand( string sql, object[] param = null ) {
			SQLCommand.CommandText = sql;
			// Set on every call, and null outside a transaction, so commands always follow the
			// current transaction state.
			SQLCommand.Transaction = Transaction;
			if( param != null ) {
				SQLCommand.Parameters.Clear();
				for( int index = 0; index < param.Length; index++ ) {
					// Names are 1-based: param[0] binds to @Param1, param[1] to @Param2.
					SQLCommand.Parameters.Add( new SQLiteParameter( "@Param" + ( index + 1 ), param[index] ) );
				}
			}
		}
		#endregion
		#endregion
	}
}
