/*
 * Registers two scalar SQL functions with SQLite: IsEnableTrigger returns a process-wide flag and
 * TimeStamp returns the local time as text.
 */
using System;
using System.Linq.Expressions;
using System.Data.SQLite;

namespace PRIVARA.OrderController.DB
{
	[SQLiteFunction( Name = "IsEnableTrigger", FuncType = FunctionType.Scalar, Arguments = 0 )]
	public class IsEnableTrigger:SQLiteFunction
	{
		/// <summary>
		/// Static, so one setting applies to every connection at once.
		/// </summary>
		static bool _Enabled = true;

		public static bool Enabled
		{
			get { return _Enabled; }
			set { _Enabled = value; }
		}

		public override object Invoke( object[] args )
		{
			return Enabled;
		}
	}

	[SQLiteFunction( Name = "TimeStamp", FuncType = FunctionType.Scalar, Arguments = 0 )]
	public class TimeStamp : SQLiteFunction
	{
		public override object Invoke( object[] args )
		{
			return DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss.fff" );
		}
	}
}
