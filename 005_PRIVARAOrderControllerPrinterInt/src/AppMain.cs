/*
 * Runs the application only when no other process holds the named global mutex; a second instance
 * finds it taken and exits without starting, and the mutex is closed either way.
 */
using System;
using System.Diagnostics.Contracts;
using System.Threading;

namespace PRIVARA.OrderController.PrinterInterface
{
	class AppMain
	{
		[STAThread]
		private static void Main( string[] args )
		{
			Mutex mutex = null;
			try
			{
				mutex = new Mutex( false, "Global\\PRIVARA.OrderController.PrinterInterface" );
				if( mutex.WaitOne( 0, false ) )
				{
					var app = new App( args );
					app.InitializeComponent();
					app.Run();
					mutex.ReleaseMutex();
				}
			}
			finally
			{
				if( mutex != null )
				{
					mutex.Close();
				}
			}

		}
	}
}
