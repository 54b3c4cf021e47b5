/*
 * IAppKicker that runs an application as a separate operating-system process. Startup kills every
 * running process with the given name, starts a new one with the parameters joined by spaces and
 * blocks until it is idle for input. Shutdown asks the main window to close, or kills the process
 * when forced, releases the handle and forgets it so that Startup can start again.
 */
using System.Linq;
using System.Diagnostics;

namespace PRIVARA.OrderController
{
    class ProcessKicker : IAppKicker
    {
        public bool IsAnotherProcess { get { return true; } }
        private readonly int TimeOutMsec = 30000;

        private Process _process;

        public void Startup(string in_appName, params string[] in_params)
        {
            if (_process == null)
            {
                // Every process with that name is killed, including ones this instance did not
                // start; GetProcessesByName expects the name without an extension.
                Process.GetProcessesByName(in_appName).ToList()
                       .ForEach(p => { p.Kill(); Trace.WriteLine(string.Format("ProcessKicker : Process killed. [{0}:{1}]", p.Id, p.ProcessName)); });
                var psi = new ProcessStartInfo(in_appName, string.Join(" ", in_params));
                _process = Process.Start(psi);
                // Blocks with no time limit until the new process's message loop is idle, and
                // throws if the process has no graphical interface.
                _process.WaitForInputIdle();
            }
        }

        public void Shutdown(bool in_isForce = false)
        {
            if (_process != null)
            {
                // Errors from Kill or CloseMainWindow, such as the process exiting in between, are
                // swallowed so Shutdown always finishes.
                if (_process.HasExited == false)
                {
                    try
                    {
                        if (in_isForce == true)
                        {
                            _process.Kill();
                        }
                        else
                        {
                            _process.CloseMainWindow();
                        }
                    }
                    catch
                    {
                    }
                }
                // Close frees only the Process object's handle; after CloseMainWindow the program
                // may still be running.
                _process.Close();
            }
            _process = null;
        }
    }
}
