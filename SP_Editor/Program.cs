/*
 * Entry point that sends unhandled exceptions from the UI thread and from other threads to one
 * error message box, then runs the main form with the command-line arguments.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace SP_Editor
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // This must run before any form is created; CatchException routes UI-thread exceptions
            // to ThreadException instead of ending the process.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain(args));
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            GetExceptionMsg(e.Exception, e.ToString());
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject need not be an Exception, so the cast can give null, and
            // GetExceptionMsg then falls back to the args text.
            GetExceptionMsg(e.ExceptionObject as Exception, e.ToString());
        }

        private static void GetExceptionMsg(Exception ex, string backStr)
        {
            string msg = ex != null ? ex.ToString() : backStr;
            MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
