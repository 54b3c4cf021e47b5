using System;
using System.Windows;
using BaseLibrary.Common;

namespace PRIVARA.OrderController.ErrorLauncher
{
    /// <summary>
    /// The error list window, bound to ErrorLauncherViewModel. It has no system menu and ignores
    /// Alt+F4: it ends only with the application (Close over the pipe).
    /// </summary>
    public partial class ErrorLauncherWindow : Window
    {
        public ErrorLauncherWindow()
        {
            InitializeComponent();
        }

        private void OnSourceInitialized(object sender, EventArgs e)
        {
            WindowHelper.RemoveSystemMenu(this);
        }
    }
}
