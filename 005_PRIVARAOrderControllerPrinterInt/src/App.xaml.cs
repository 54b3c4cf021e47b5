using PRIVARA.OrderController.Logging;
using System;
using System.Threading;
using System.Windows;

namespace PRIVARA.OrderController.PrinterInterface
{
    /// <summary>
    /// Application class.
    /// </summary>
    public partial class App : Application
    {
        private MainController _Controller;
        private PrinterInterfaceService _Service;
        private readonly string[] _args;

        /// <summary>
        /// It gets instance of App.
        /// </summary>
        internal static new App Current => Application.Current as App;

        /// <summary>
        /// It gets whether Standalone mode operates. It is default false.
        /// </summary>
        internal bool StandAlone { get; private set; }

        /// <summary>
        /// The arguments are kept for OnStartup. A null array would make its Length check throw,
        /// and that path ends in Shutdown.
        /// </summary>
        internal App(string[] args)
        {
            _args = args;
        }

        /// <summary>
        /// Gets MainController class.
        /// </summary>
        internal MainController MainController
        {
            get
            { 
                // Created on first use, so Initialize and Finalize in OnStartup act on the same
                // instance.
                if (_Controller == null)
                { _Controller = new MainController(); }
                return _Controller; }
        }

        /// <summary>
        ///It is processing of the application boot.
        /// </summary>
        /// <param name="sender">The object which is firing the event.</param>
        /// <param name="e">StartupEventArgs.</param>
        private void OnStartup(Object sender, StartupEventArgs e)
        {
            // Any exception during startup only shuts the application down, and nothing is logged
            // here.
            try
            {
                // Exactly one argument is required, and none or several shut down. Only "/sa" sets
                // StandAlone; any other single argument starts in normal mode.
                if (_args.Length == 1) //Has 1 argument, standalone mode
                {
                    StandAlone = (_args[0] == "/sa");
                    //
                    // Service for application
                    //
                    _Service = new PrinterInterfaceService();

                    //Start driver initialize
                    if (MainController.Initialize() != 0)    //Failure
                    {
                        // Any nonzero result from Initialize counts as failure.
                        MainController.Finalize();
                        this.Shutdown();
                    }
                }
                else
                { this.Shutdown(); }
            }
            catch
            { this.Shutdown(); }
        }

    }

    //
    // Parameter for this program.
    //
    internal class Common
    {
        /// <summary>
        /// For the memory controll synchronous object
        /// </summary>
        static public readonly Object MemoryLogicSyncObject = new Object();

        /// <summary>
        /// For the database synchronous object
        /// </summary>
        static public readonly Object DatabaseSyncObject = new Object();

        /// <summary>
        /// For the semaphore rendering object
        /// </summary>
        static public readonly SemaphoreSlim RenderingSemaphore =
            new SemaphoreSlim(PrinterInterface.Properties.Settings.Default.MaxRenderingCount);
    }
}
