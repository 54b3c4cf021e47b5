using System;

namespace PRIVARA.OrderController.IndexSheetService
{
    /// <summary>
    /// The entry point: the arguments go to App as given, so "/oc" reaches it also when the order
    /// controller runs it with ExecuteAssembly in an application domain of its own process, where
    /// StartupEventArgs.Args would hold the order controller's command line.
    /// </summary>
    class AppMain
    {
        [STAThread]
        private static void Main(string[] args)
        {
            var app = new App(args);
            app.InitializeComponent();
            app.Run();
        }
    }
}
