/*
 * Handles exceptions that the WPF dispatcher reports as unhandled by logging the message through
 * ErrorWriter and marking each one handled, so the application keeps running.
 */
using PelroVel_DAL;
using NS_PelroVel.application_run_sequence;
using System;
using System.Windows;
using System.Windows.Threading;

namespace NS_PelroVel
{
    public partial class App : System.Windows.Application
    {
        void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ErrorWriter.WriteError("App Unhandled Error", e.Exception.Message, "");
            e.Handled = true;
        }

    }
}
