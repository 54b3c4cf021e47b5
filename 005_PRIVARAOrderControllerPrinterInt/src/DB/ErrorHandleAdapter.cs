/*
 * Wraps one ErrorHandler so that each error query or update runs while holding
 * Common.DatabaseSyncObject, which serializes these calls with other code that locks the same
 * object. Event subscription and the notify-type property pass straight through without taking the
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using PRIVARA.OrderController.ErrorHandling;

namespace PRIVARA.OrderController.PrinterInterface.DB
{
	class ErrorHandleAdapter
	{
		/// <summary>
		/// Each adapter instance owns its own handler, built with an empty string argument.
		/// </summary>
		readonly ErrorHandler _errorHandler = new ErrorHandler( "" );

		public event ErrorHandler.UpdateNotifyEventHandler UpdateNotify
		{
			add { _errorHandler.UpdateNotify += value; }
			remove { _errorHandler.UpdateNotify -= value; }
		}

		public ErrorHandler.EventType UpdateNotifyType
		{
			get { return _errorHandler.UpdateNotifyType; }
			set { _errorHandler.UpdateNotifyType = value; }
		}

		public void Cleanup()
		{
			lock( Common.DatabaseSyncObject )
			{
				_errorHandler.Cleanup();
			}
		}

		public IEnumerable<ErrorInfo> Get( params ErrorState[] in_status )
		{
			lock( Common.DatabaseSyncObject )
			{
				// The lock covers only this call; any enumeration the caller does afterwards runs
				// without it.
				return _errorHandler.Get( in_status );
			}
		}

		public ErrorHandler.Error Occur( ErrorInfo in_error )
		{
			lock( Common.DatabaseSyncObject )
			{
				return _errorHandler.Occur( in_error );
			}
		}

		/// <summary>
		/// The defaults are sub-ID 0 and default(DateTime), which is DateTime.MinValue; both are
		/// passed on unchanged.
		/// </summary>
		public ErrorHandler.Error Release( long in_printerID, long in_errorID, long in_errorSubID = 0, DateTime in_occurred = new DateTime() )
		{
			lock( Common.DatabaseSyncObject )
			{
				return _errorHandler.Release( in_printerID, in_errorID, in_errorSubID, in_occurred );
			}
		}

		public ErrorHandler.Error AcceptRequest( long in_printerID, long in_errorID, long in_errorSubID = 0, DateTime in_occurred = new DateTime() )
		{
			lock( Common.DatabaseSyncObject )
			{
				return _errorHandler.AcceptRequest( in_printerID, in_errorID, in_errorSubID, in_occurred );
			}
		}
	} // class
} // namespace
