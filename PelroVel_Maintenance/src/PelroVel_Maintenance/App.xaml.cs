/*
 * Sends any exception left unhandled on the UI dispatcher to ErrorWriter.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using NS_PelroVel;

namespace PelroVel_Maintenance
{
    public partial class App : Application
    {
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ErrorWriter.WriteError("FLM:PelroVel-Maintenance App Unhandled Error", e.Exception.Message);

            // Marking it handled keeps the application running after the error.
            e.Handled = true;
        }
    }
}
