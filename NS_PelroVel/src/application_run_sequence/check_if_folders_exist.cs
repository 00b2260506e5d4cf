/*
 * Prepares the per-user working folders under the Documents folder at start-up and checks that the
 * data file is in place. Setup is static and does all the work; the constructor does nothing. The
 * folders are created first, because the default picture is copied into imgs and the data file is
 * expected in data. If the data file is absent after these steps, the user is told and the
 * application is asked to shut down.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using System.Windows;


using System.IO;

using PelroVel_DAL;



namespace NS_PelroVel.application_run_sequence
{
    public class check_if_folders_exist
    {
        public check_if_folders_exist()
        {

        }

        /// <summary>
        /// Creates Documents\PelroVel and its data, imgs and slides subfolders. Copies the default
        /// picture in from the install folder if it is absent, then stops the program if the data
        /// file is missing. Any exception is logged under "SetupWorkingFolder()" and not rethrown,
        /// and the remaining steps are skipped.
        /// </summary>
        public static void Setup()
        {
            #region Setup folders----------------------------------------------------------

                // SpecialFolder.Personal is the user's Documents folder, the same base that
                // AnalyticsCategory_Control uses to find pictures.
                String _DocumentsPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

                try
                {
                    #region Create files and directories-------------------------------------
                        // The parent folder is created before its three subfolders, and each
                        // folder is created only when absent, so repeated start-ups leave existing
                        // content alone.
                        DirectoryInfo o_WorkingFolder = new DirectoryInfo(_DocumentsPath + "\\PelroVel");
                        if (!o_WorkingFolder.Exists)
                            o_WorkingFolder.Create();


                        DirectoryInfo o_dataFolder = new DirectoryInfo(_DocumentsPath + "\\PelroVel\\data");
                        if (!o_dataFolder.Exists)
                            o_dataFolder.Create();


                        DirectoryInfo o_imgFolder = new DirectoryInfo(_DocumentsPath + "\\PelroVel\\imgs");
                        if (!o_imgFolder.Exists)
                            o_imgFolder.Create();


                        DirectoryInfo o_slidesFolder = new DirectoryInfo(_DocumentsPath + "\\PelroVel\\slides");
                        if (!o_slidesFolder.Exists)
                            o_slidesFolder.Create();
                    #endregion-------------------------------------

            
                    #region Check for templates and create them-------------------------------------
                        
                    //Check for Default Image 
                    FileInfo defaultImage = new FileInfo(_DocumentsPath + "\\PelroVel\\imgs\\Fav-LinksDefault.png");

                    //Check if default image exist
                    if (!defaultImage.Exists)
                    {
                        //Source images from installation folders
                        String _currentDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        // The source is the imgs folder next to the running assembly. If it is
                        // missing too, nothing is copied and no error is raised.
                        FileInfo sourceImage = new FileInfo(_currentDir + "\\imgs\\Fav-LinksDefault.png");
                        // Overwrite is set, although this line is reached only when the target
                        // does not exist.
                        if (sourceImage.Exists)
                            sourceImage.CopyTo(_DocumentsPath + "\\PelroVel\\imgs\\Fav-LinksDefault.png",true);
                    }
                    #endregion------------------------------------

            
                #region Check for file
                    //Start Opperation 
                    String _FileNameDataFile = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\data\\pelrovel.sdf";
            
                    // This runs after the folders exist, so a missing data file still leaves the
                    // folder tree in place for a reinstall.
                    if (!System.IO.File.Exists(_FileNameDataFile))
                    {
                        System.Windows.MessageBox.Show("Application is missing configuration files. Please reinstall PelroVel");
                        // Shutdown does not end this method at once; Setup returns normally
                        // afterwards.
                        Model_Global.o_Application.Shutdown(); 
                    }
                #endregion
                }
                catch (Exception _Ex)
                {
                    // Only the exception message is logged, so a failed folder step also skips the
                    // picture copy and the data file check.
                    ErrorWriter.WriteError("SetupWorkingFolder()", _Ex.Message, "");
                }
            #endregion----------------------------------------------------------
        }
    }
}
