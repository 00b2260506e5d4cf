/*
 * Runs during setup and acts only when the IMPORTBOOKMARKS parameter is "1". It prepares an Import
 * folder in the user's Documents PelroVel folder and seeds it with a default image shipped next to
 * the installer assembly. It then starts the maintenance program from the install path. Any
 * failure is swallowed, so a failed step skips the steps after it but never stops the install.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;

namespace PelroVel_onSetupMaint.application_run_sequence
{
    public class Import_Bookmarks
    {
        public static void Setup(Installer p_installer)
        {
            try
            {
                string importBookmarks = p_installer.Context.Parameters["IMPORTBOOKMARKS"];
                if (importBookmarks == "1")
                {
                    // The folders and the image are created only when Import is missing; an
                    // existing folder is left as it is, and the program is still launched.
                    string importPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import";

                    DirectoryInfo importDir = new DirectoryInfo(importPath);
                    if (!importDir.Exists)
                    {
                        importDir.Create();
                        DirectoryInfo importDataDir = new DirectoryInfo(importPath + "\\data");
                        importDataDir.Create();
                        DirectoryInfo importImgsDir = new DirectoryInfo(importPath + "\\imgs");
                        importImgsDir.Create();

                        // AssemblyDirectory has no trailing separator, hence the added backslash.
                        string assemblyPath = AssemblyDirectory + @"\";

                        FileInfo defaultImage = new FileInfo(assemblyPath + @"imgs\Fav-LinksDefault.png");
                        // A missing source image throws here, and the catch then also skips the
                        // launch below.
                        defaultImage.CopyTo(importPath + @"\imgs\Fav-LinksDefault.png");
                    }


                    // Doubled backslashes in PATH are collapsed and the exe name is appended
                    // directly, so PATH has to end in a separator; the quotes keep a path with
                    // spaces together.
                    string MaintPath = "\"" + p_installer.Context.Parameters["PATH"].Replace("\\\\", "\\") + "PelroVel-Maintenance.exe" + "\"";
                    System.Diagnostics.Process.Start(MaintPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// Turns the assembly's CodeBase URI into a directory path, unescaping sequences such as
        /// %20 back to spaces and dropping the file name.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);

                return Path.GetDirectoryName(path);
            }
        }
    }
}
