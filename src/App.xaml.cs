/*
 * Sets up app-wide behaviour. The constructor sends unhandled UI-thread exceptions to a handler.
 * That handler silently swallows one clipboard COM error; for any other error it shows a bug
 * report dialog and then shuts down. Startup exits at once if another process with the same name
 * is already running.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Torvitor.Dialogs;
using System.Windows.Threading;

namespace Torvitor
{
    /// <summary> 
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            this.Dispatcher.UnhandledException += OnDispatcherUnhandledException;
        }

        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Ignore failures to open the clipboard (CLIPBRD_E_CANT_OPEN)
            var comException = e.Exception as COMException;
            if (comException != null && comException.ErrorCode == -2147221040)
            {
                e.Handled = true;
                return;
            }
            BugReportWindow bugReportWindow = new BugReportWindow(e.Exception);
            bugReportWindow.ShowDialog();
            // Marking the exception handled stops WPF from ending the process itself, so the exit
            // goes through Shutdown.
            e.Handled = true;
            App.Current.Shutdown();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            var current = System.Diagnostics.Process.GetCurrentProcess();
            // The list includes this process, so a count above one means another instance is
            // running, and base startup is skipped.
            if (System.Diagnostics.Process.GetProcessesByName(current.ProcessName).Length > 1)
            {
                Current.Shutdown();
            }
            else
            {
                base.OnStartup(e);
            }
        }
    }
}
