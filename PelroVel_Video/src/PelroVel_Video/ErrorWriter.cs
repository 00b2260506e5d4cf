/*
 * Writes an error message built from a method name, exception text and optional parameters to the
 * Windows Application event log under the "PelroVel" source, and registers that source first if it
 * is missing.
 */
namespace PelroVel_Video
{
    public class ErrorWriter
    {
        public ErrorWriter()
        {
                    
        }

        public static void WriteError(string p_metod, string p_exception, string p_params = "")
        {
            try
            {
                // With the default empty parameters, the message still ends in a separator:
                // ("Load", "timeout") gives "Load | timeout | ".
                var err = p_metod + " | " + p_exception + " | " + p_params;

                // Any exception from this check, from registering the source or from writing is
                // caught and dropped, so callers never see it.
                if (!System.Diagnostics.EventLog.SourceExists("PelroVel"))
                {
                    System.Diagnostics.EventLog.CreateEventSource("PelroVel", "Application");
                }
                System.Diagnostics.EventLog log = new System.Diagnostics.EventLog();
                log.Source = "PelroVel";
                log.WriteEntry(err);
                log.Dispose();
            }
            catch
            {

            }
        }

    }
}
