using System.Diagnostics;

namespace NS_PelroVel
{
    public class ErrorWriter
    {
        public ErrorWriter()
        {
        }

        /// <summary>
        /// Writes "method | message | params" to the Application event log under the source
        /// PelroVel. Creating the source needs administrator rights, and every failure is
        /// swallowed, so logging never throws to its caller.
        /// </summary>
        public static void WriteError(string p_metod, string p_exception, string p_params = "")
        {
            try
            {
                string _erMessage = p_metod + " | " + p_exception + " | " + p_params;
                if (!EventLog.SourceExists("PelroVel"))
                    EventLog.CreateEventSource("PelroVel", "Application");

                EventLog eventLog = new EventLog();
                eventLog.Source = "PelroVel";
                eventLog.WriteEntry(_erMessage);
                eventLog.Dispose();
            }
            catch
            {
            }
        }
    }
}
