/*
 * Cancels and suspends orders against the printers and the database. OrderHandleOperations first
 * calls Refresh to take a database snapshot of the task each printer is requesting for the order
 * and of all tasks already printing. It then ends the requesting tasks, sends cancel or suspend to
 * each printing task, and records the result in the order's sub-status. Print settings per order
 * sit in a static dictionary shared by every instance and thread.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using PRIVARA.OrderController.Logging;
using PRIVARA.OrderController.PrinterInterface.DB;
using PRIVARA.OrderController.PrinterInterface.Printers;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace PRIVARA.OrderController.PrinterInterface.Orders
{
	class OrderOperations
	{
		protected readonly DBAccessAdapter	_DB = new DBAccessAdapter();
		protected static readonly ConcurrentDictionary<long, PRIVARA.OrderController.PrinterInterface.DB.OrderPrintSetting> _memoryPrintSettings
											= new ConcurrentDictionary<long, PRIVARA.OrderController.PrinterInterface.DB.OrderPrintSetting>();

		#region Public APIs - GetMemoryPrintSetting Method
		/// <summary>
		/// Returns an empty nullable when the order has no entry; otherwise it returns a copy of
		/// the stored struct.
		/// </summary>
		public static DB.OrderPrintSetting? GetMemoryPrintSetting( long in_orderID )
		{
			return ( ! _memoryPrintSettings.ContainsKey( in_orderID ) ) ?
						new DB.OrderPrintSetting?() : _memoryPrintSettings[in_orderID];
		}
		#endregion

		protected void EndOrder( long in_orderID, long in_printerID, long in_taskID )
		{
			// Only a zero result from EndTask counts as success. Success clears the printer's
			// processing order and task and drops the order's held setting; any other result sets
			// the sub-status to Error and keeps the setting.
			int result = PrinterAccessor.EndTask( in_printerID, in_taskID );
			if( result == 0 )
			{
				_DB.SetProcessingOrderInfo( in_printerID, (long?)null, (long?)null );
				if( _memoryPrintSettings != null )
				{
					DB.OrderPrintSetting prtSetting;
					_memoryPrintSettings.TryRemove( in_orderID, out prtSetting );
				}
			}
			else
			{
				// When the problem occurs during the notification of the completion of printing. (associated with an error)
				_DB.UpdateOrderSubStatus( in_orderID, PRIVARA.OrderController.DB.DBValue.OrderSubStat.Error );
			}
			Log.OutputLog
			(	LogLevel.DEBUG
			,	"** EndOrder[{0}-{1}-{2}] <{3}-{4}> result={5}"
			,	in_printerID
			,	in_taskID
			,	0
			,	in_orderID
			,	0, result
			);
		}
	} // class

	class OrderHandleOperations : OrderOperations
	{
		private readonly long		_orderID = Properties.Settings.Default.InvalidID;

		/// <summary>
		/// Maps printer ID to the task it is requesting for this order; both dictionaries stay null
		/// until Refresh fills them.
		/// </summary>
		private IDictionary<long,long>	_activeTask;
		private IDictionary<long,long[]>	_printingTasks;

		public OrderHandleOperations( long in_orderID )
		{
			_orderID = in_orderID;
		}

		public void CancelOrder()
		{
			// Refresh has to run before the helpers below because they read the dictionaries it
			// fills.
			Refresh();

			EndPrintRequestingTask();
			PrintingTasksOperation(
				( long in_printerID, long in_taskID ) =>
				{
					int result = PrinterAccessor.PrintCancel( in_printerID, in_taskID );
					Log.OutputLog
					(	LogLevel.DEBUG
					,	"** PrintCancel[{0}-{1}] <{2}-{3}> result={4}"
					,	in_printerID
					,	in_taskID
					,	_orderID
					,	0, result
					);
				} );

			_DB.UpdateOrderSubStatus( _orderID, null );
			_DB.CompleteImages( _orderID );
		}

		public void SuspendOrder()
		{
			Refresh();

			EndPrintRequestingTask();
			PrintingTasksOperation(
				( long in_printerID, long in_taskID ) =>
				{
					int result = PrinterAccessor.PrintSuspend( in_printerID, in_taskID );
					Log.OutputLog
					(	LogLevel.DEBUG
					,	"** PrintSuspend[{0}-{1}] <{2}-{3}> result={4}"
					,	in_printerID
					,	in_taskID
					,	_orderID
					,	0, result
					);
				} );

			// Suspended if printing had already started for the order, otherwise Suspending.
			PRIVARA.OrderController.DB.DBValue.OrderSubStat orderSubStatus = PrintRequestStarted ?
							PRIVARA.OrderController.DB.DBValue.OrderSubStat.Suspended : PRIVARA.OrderController.DB.DBValue.OrderSubStat.Suspending;
			_DB.UpdateOrderSubStatus( _orderID, orderSubStatus );
		}

		void Refresh()
		{
			_activeTask = _DB.GetPrinterInfos().Where( i => i.OrderID.Equals( _orderID ) && i.TaskID.HasValue )
						.ToDictionary( k => k.PrinterID, v => v.TaskID.Value );
			_printingTasks = _DB.GetPrintingTasks( _orderID );
		}

		void EndPrintRequestingTask()
		{
			foreach( var pair in _activeTask )
			{
				EndOrder( _orderID, pair.Key, pair.Value );
			}
		}

		void PrintingTasksOperation( Action< long, long > in_action )
		{
			foreach( var pair in _printingTasks )
			{
				long printerID = pair.Key;
				foreach( long taskID in pair.Value )
				{
					in_action( printerID, taskID );
				}
			}
		}

		bool PrintRequestStarted
		{
			get
			{
				// Uses the Refresh snapshot, so ending tasks earlier in SuspendOrder does not
				// change it. It is true when no printer is requesting a task, or when any
				// requested task is also printing; for example, printer 1 requesting task 7 while
				// task 7 is printing gives true.
				bool onRequesting	= ( _activeTask.Count  == 0 );
				bool noTaskID		= ( _activeTask
										.Where( t => _printingTasks.ContainsKey( t.Key ) && _printingTasks[t.Key].Contains( t.Value ) )
										.Count() != 0 );

				return ( onRequesting || noTaskID );
			}
		}
	} // class
} // namespace
