/*
 * Keeps a table of SQL statement definitions keyed by ID, each with a display name, execution
 * order, exec type, comment and SQL text, stored in and read from XML files. SQLData carries one
 * definition by value, and SQLDataTable wraps a DataTable whose primary key is the ID column, so
 * Add refuses a duplicate ID while Update and Remove find rows by ID or index. Merge folds a
 * second XML file into the current rows, SQLDataDictionary turns rows back into SQLData values,
 * and HasErrors reports whether any row is unusable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Data;

namespace PRIVARA.OrderController.DB
{
	public struct SQLData {
		public string		ID			{ get; set; }	// SQL状態を判定するためのキー
		public string		TransName	{ get; set; }	// SQL文表示名
		public int?			TransOrder	{ get; set; }	// SQL文実行順
		public DBAccessor.ExecType	Type	{ get; set; }	// SQL文の種類 SELECT, NONSELECT, SCALAR
		public string		Comment		{ get; set; }	// SQL文のコメント
		public string		SQL			{ get; set; }	// SQL文
		
		public override string ToString()
		{
			// A null TransOrder prints as an empty value.
			return string.Format( "<SQLData>\nID = {0}\nTransName = {1}\nTransOrder = {2}\nType = {3}\nComment = {4}\nSQL = {5}",
				ID, TransName, TransOrder, Type, Comment, SQL );
		}
	}

	public class SQLDataTable
	{
		/// <summary>
		/// The table name is also the one built in Merge, and WriteXml uses it as the element name
		/// for each row.
		/// </summary>
		DataTable _DataTable = new DataTable( "SQLDataTable" );
		// Held as object so that the class loads where WPF is absent (the updater and tests under
		// Mono); only CollectionView needs the WPF type.
		object _CollectionView;
		
		public static string ID {
			get { return "ID"; }
		}
		
		public static string TRANS_NAME {
			get { return "TransName"; }
		}
		
		public static string TRANS_ORDER {
			get { return "TransOrder"; }
		}
		
		public static string TYPE {
			get { return "Type"; }
		}
		
		public static string COMMENT {
			get { return "Comment"; }
		}
		
		public static string SQL {
			get { return "SQL"; }
		}

		public DataTable Table {
			get { return _DataTable; }
		}

		/// <summary>
		/// Created on first access over the table's default view and reused afterwards, so sorting
		/// or filtering set on it carries over between calls.
		/// </summary>
		public BindingListCollectionView CollectionView {
			get {
				if (_CollectionView == null)
					_CollectionView = new BindingListCollectionView( Table.DefaultView );
				return (BindingListCollectionView)_CollectionView;
			}
		}

		/// <summary>
		/// Only Type gets an explicit type; the other columns hold strings, so TransOrder is kept
		/// as text. ID as primary key is what Rows.Contains and Rows.Find rely on.
		/// </summary>
		public SQLDataTable()
		{
			Table.Columns.Add( ID );
			Table.Columns.Add( TRANS_NAME );
			Table.Columns.Add( TRANS_ORDER );
			Table.Columns.Add( TYPE, typeof( DBAccessor.ExecType ) );
			Table.Columns.Add( COMMENT );
			Table.Columns.Add( SQL );
			Table.PrimaryKey = new DataColumn[] { Table.Columns[ID] };
		}

		public void LoadDefFile( string fileName )
		{
			// Clearing first makes loading replace the rows instead of appending; the schema from
			// the constructor is kept.
			Table.Rows.Clear();
			Table.ReadXml( fileName );
		}

		public void SaveDefFile( string fileName )
		{
			Table.WriteXml( fileName );
		}

		public bool IsExist( string sqlID )
		{
			return Table.Rows.Contains( sqlID );
		}

		public bool Add( SQLData data )
		{
			return Add( data.ID, data.TransName, data.TransOrder, data.Type, data.Comment, data.SQL );
		}

		public bool Add( string id, string transName, int? transOrder, DBAccessor.ExecType type, string comment, string sql )
		{
			// A duplicate ID is reported as false rather than reaching the primary key constraint.
			if (IsExist( id ))
				return false;

			Table.Rows.Add( new object[] { id, transName, transOrder, type, comment, sql } );
			return true;
		}

		public bool Update( SQLData data )
		{
			return Update( data.ID, data.TransName, data.TransOrder, data.Type, data.Comment, data.SQL );
		}

		public bool Update( int index, string transName, int? transOrder, DBAccessor.ExecType type, string comment, string sql )
		{
			// An out-of-range index throws here; it is traced and reported as false.
			try {
				return Update( Table.Rows[index], transName, transOrder, type, comment, sql );
			} catch (Exception e) {
				Trace.WriteLine( e );
			}
			return false;
		}

		public bool Update( string targetID, string transName, int? transOrder, DBAccessor.ExecType type, string comment, string sql )
		{
			return Update( Table.Rows.Find( targetID ), transName, transOrder, type, comment, sql );
		}
		
		public bool Update( DataRow row, string transName, int? transOrder, DBAccessor.ExecType type, string comment, string sql )
		{
			if (row == null)
				return false;

			row[TRANS_NAME] = transName;
			row[TRANS_ORDER] = transOrder;
			row[TYPE] = type;
			row[COMMENT] = comment;
			row[SQL] = sql;
			return true;
		}

		public void Remove( int index )
		{
			Table.Rows.RemoveAt( index );
		}

		public void Remove( string targetID )
		{
			Table.Rows.Remove( Table.Rows.Find( targetID ) );
		}

		public void Clear()
		{
			Table.Clear();
		}

		public void Merge( string fileName )
		{
			// Same schema as the constructor's, so columns line up; with ID as key, Merge updates
			// rows whose ID already exists and appends the rest.
			DataTable table = new DataTable( "SQLDataTable" );
			table.Columns.Add( ID );
			table.Columns.Add( TRANS_NAME );
			table.Columns.Add( TRANS_ORDER );
			table.Columns.Add( TYPE, typeof( DBAccessor.ExecType ) );
			table.Columns.Add( COMMENT );
			table.Columns.Add( SQL );
			table.PrimaryKey = new DataColumn[] { table.Columns[ID] };
			table.ReadXml( fileName );
			
			Table.Merge( table );
		}

		public Dictionary<string, SQLData> SQLDataDictionary()
		{
			try {
				// Any failure while converting is traced and the method returns null, not a
				// partial dictionary.
				return Table.Rows.Cast<DataRow>().Select( dr => dr ).ToDictionary<DataRow, string, SQLData>(
					dr => dr[ID].ToString(),
					dr => {
						SQLData data = new SQLData();
						data.ID = dr[ID].ToString();
						data.Type = DBAccessor.ToExecType( dr[TYPE] );
						data.TransName = dr[TRANS_NAME].ToString();
						int order;
						// "3" becomes 3, while an empty or non-numeric value becomes null.
						data.TransOrder = int.TryParse( dr[TRANS_ORDER].ToString(), out order ) ? new int?( order ) : new int?();
						data.Comment = dr[COMMENT].ToString();
						data.SQL = dr[SQL].ToString();
						return data;
					} );
			} catch (Exception e) {
				Trace.WriteLine( e );
			}

			return null;
		}

		public bool HasErrors()
		{
			// TransName, TransOrder and Comment may be blank without counting as an error.
			return Array.Exists( Table.Rows.Cast<DataRow>().ToArray(), row => {
				return
					row[ID] == DBNull.Value ||
					row[TYPE] == DBNull.Value ||
					row[SQL] == DBNull.Value ||
					string.Empty.Equals( row[ID] ) ||
					string.Empty.Equals( row[SQL] );
			} );
		}
	}
}
