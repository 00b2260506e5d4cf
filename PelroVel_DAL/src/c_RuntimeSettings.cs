namespace PelroVel_DAL
{
    /// <summary>
    /// Settings that live only while the program runs and are never stored.
    /// </summary>
    public class c_RuntimeSettings
    {
        public bool isNewVersionAvailable;
        public c_RuntimeSettings()
        {

        }
    }
}
