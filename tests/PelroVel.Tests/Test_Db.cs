using System;
using System.IO;
using PelroVel_onSetupMaint;
using PelroVel_onSetupMaint.application_run_sequence;
using Xunit;

// Every test works in the same Documents folder (HOME under Mono), so none runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelroVel.Tests
{
    /// <summary>
    /// The data folder the programs use, made anew by the installer's own step.
    /// </summary>
    public static class Test_Db
    {
        public static string Personal
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }

        public static string PelroVelDir
        {
            get { return Path.Combine(Personal, "PelroVel"); }
        }

        /// <summary>
        /// Deletes Documents\PelroVel, lays the given old XML files into its data folder, and runs
        /// check_if_folders_exist, which creates the folders and the database from them.
        /// </summary>
        public static void Fresh(params string[] p_xmlFiles)
        {
            if (Directory.Exists(PelroVelDir)) Directory.Delete(PelroVelDir, true);
            Directory.CreateDirectory(Path.Combine(PelroVelDir, "data"));
            for (int i = 0; i + 1 < p_xmlFiles.Length; i += 2)
                File.WriteAllText(Path.Combine(PelroVelDir, "data", p_xmlFiles[i]), p_xmlFiles[i + 1]);
            check_if_folders_exist.Setup(new onSetupMaint());
        }
    }
}
