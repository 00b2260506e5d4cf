/*
 * Drives a step-by-step import window. Step one picks a bookmarks file. Step two clears old
 * thumbnails, parses the file into the data layer and fetches default thumbnails on a background
 * thread. Step three lists the imported categories and links, shows details for the selected link
 * and, on Finish, copies the fetched images into the main PelroVel\imgs folder. A one-second timer
 * polls the background thread and fills the result list once it ends, and CURR_INDEX carries the
 * selected row across list refreshes. Window_Loaded publishes the window through Model_Global and
 * creates the Import folders that the other steps read and write; Exit deletes that folder again.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using System.Threading;
using NS_PelroVel;
using PelroVel_DAL;
using NS_PelroVel.Controls;

namespace PelroVel_Maintenance
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>

    public partial class MainWindow : Window
    {
        #region Global Vars
        /// <summary>
        /// Background thread running Download_Default_Image; set in step two and polled by
        /// _thread_Timer_Tick.
        /// </summary>
        public Thread sync_thread;
        /// <summary>
        /// A Windows Forms timer created on the UI thread, so its Tick handler can update WPF
        /// controls directly.
        /// </summary>
        public System.Windows.Forms.Timer _thread_Timer;
        /// <summary>
        /// Read by both screenshot handlers to put the window back; its starting value is (0, 0).
        /// </summary>
        public Point o_currPosition = new Point(0, 0);
        /// <summary>
        /// Row last selected in the result list; RefreshLinksList reapplies it. It starts at 1, the
        /// row after the first category header.
        /// </summary>
        private int CURR_INDEX = 1;
        #endregion




        public MainWindow()
        {
            InitializeComponent();
        }



        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            #region Set Global Vars
            // Published for handlers that reach this window through Model_Global, such as the
            // screenshot handlers below.
            Model_Global.o_Application = Application.Current;
            Model_Global.o_MainWindow = this;
            #endregion


            #region Set window location (to middle of page)
            // Centers the window inside the size that Model_Global reports. Example: a reported
            // height of 1080 and a window height of 650 give Top = 215.
            Top = (Model_Global.GetSettingsWindowHeight() - this.Height) / 2;
            Left = (Model_Global.GetSettingsWindowWidth() - this.Width) / 2;
            #endregion


            #region Setup Import Directory
            // DirectoryInfo.Create does nothing when the folder already exists, so reopening the
            // window keeps earlier files. Downloaded thumbnails go into imgs, while
            // printscreen.png goes into Import itself.
            DirectoryInfo o_directoryInfo_Import = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import");
            o_directoryInfo_Import.Create();

            DirectoryInfo o_directoryInfo_Imgs = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import\imgs");
            o_directoryInfo_Imgs.Create();

            DirectoryInfo o_directoryInfo_Data = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import\data");
            o_directoryInfo_Data.Create();
            #endregion
        }


        /// <summary>
        /// Resets the wizard to step one: every step control is hidden and re-enabled, and the side
        /// grids and the step-one button are shown. StartOver_btn is left as it is.
        /// </summary>
        public void Start_Over()
        {
            #region Setup Input Vars
            Step1_ChooseFileToImport.Visibility = Visibility.Hidden;
            tb_FilePath.Visibility = Visibility.Hidden;
            Step2_StartImportBookmarks.Visibility = Visibility.Hidden;
            Step3_ImportResult.Visibility = Visibility.Hidden;
            Step3_FinishImport.Visibility = Visibility.Hidden;
            o_LinkDetails.Visibility = Visibility.Hidden;
            o_TakeSnapshot_Grid.Visibility = Visibility.Hidden;
            MessageBox1.Visibility = Visibility.Hidden;
            Step2_ImportNotification.Visibility = Visibility.Hidden;
            Step2_ImportNotification2.Visibility = Visibility.Hidden;
            o_LeftSideGrid.Visibility = Visibility.Visible;
            o_RightSideGrid.Visibility = Visibility.Visible;
            Step1_ChooseFileToImport.IsEnabled = true;
            tb_FilePath.IsEnabled = true;
            Step2_StartImportBookmarks.IsEnabled = true;
            Step3_ImportResult.IsEnabled = true;
            Step3_FinishImport.IsEnabled = true;
            o_LinkDetails.IsEnabled = true;
            o_TakeSnapshot_Grid.IsEnabled = true;

            // Shown again after the hide pass above, so it is the only step control left visible.
            Step1_ChooseFileToImport.Visibility = Visibility.Visible;
            #endregion
        }




        #region Form Buttons
        private void StartOver_btn_Click(object sender, RoutedEventArgs e)
        {
            this.Start_Over();
        }


        /// <summary>
        /// Deletes the whole Import folder, including downloaded thumbnails and printscreen.png,
        /// before shutdown; images that Finish did not copy are lost.
        /// </summary>
        private void Exit_btn_Click(object sender, RoutedEventArgs e)
        {
            DirectoryInfo o_directoryInfo_Import = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import");
            o_directoryInfo_Import.Delete(true);

            Model_Global.o_Application.Shutdown();
        }



        /// <summary>
        /// Minimizes the window and opens the import help page; if opening fails, nothing is shown
        /// and the window stays minimized.
        /// </summary>
        private void HelpImportBookmarks_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Minimize window state
            this.WindowState = System.Windows.WindowState.Minimized;
            try
            {
                System.Diagnostics.Process.Start(@"http://bookmarks.example/Bookmark_Manager/How_To_Import_Bookmarks");
            }
            catch
            {

            }
        }
        #endregion





        #region Form 1
        private void Step1_ChooseFileToImport_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog o_dlg = new Microsoft.Win32.OpenFileDialog();
            // Only true, the OK result, reveals the path and step two; cancelling leaves the
            // window as it was.
            bool? result = o_dlg.ShowDialog();

            if (result == true)
            {
                tb_FilePath.Text = o_dlg.FileName;
                tb_FilePath.Visibility = Visibility.Visible;
                Step2_StartImportBookmarks.Visibility = Visibility.Visible;
            }
        }
        #endregion




        #region Form 2
        private void Step2_StartImportBookmarks_Click(object sender, RoutedEventArgs e)
        {
            #region Update Visibilities
            // Step-one controls and StartOver_btn are hidden so the wizard cannot be restarted
            // while the import and download run; the tick handler shows StartOver_btn again.
            Step2_ImportNotification.Visibility = Visibility.Visible;
            Step2_ImportNotification2.Visibility = Visibility.Visible;
            Step1_ChooseFileToImport.Visibility = Visibility.Hidden;
            tb_FilePath.Visibility = Visibility.Hidden;
            Step2_StartImportBookmarks.Visibility = Visibility.Hidden;
            StartOver_btn.Visibility = Visibility.Hidden;
            #endregion


            #region Clean up old thumbs
            BookmarkImport_Helper o_BookmarkImport_Helper = new BookmarkImport_Helper();
            // Runs before the import so thumbnails from an earlier run are gone before new ones
            // are downloaded into the same folder.
            o_BookmarkImport_Helper.Clean_Img_Thumbs();
            #endregion


            #region Import bookmarks
            BookmarkImportManagement o_bookmarkImportManagement = new BookmarkImportManagement();
            // Parsing and inserting run synchronously on the UI thread; only the thumbnail
            // download below moves to a thread.
            bool b_Result = o_bookmarkImportManagement.Import_Bookmarks(tb_FilePath.Text);
            #endregion


            #region Handle Post-Import Issues
            if (b_Result == true)
            {
                #region Download Default-Thumbs
                // Download_Default_Image fits ParameterizedThreadStart, so Start must be given an
                // object argument.
                object o_Param = new object[] {
                    ""
                };

                BookmarkImport_Helper o_BookmarkImport_Helper2 = new BookmarkImport_Helper();
                sync_thread = new Thread(new ParameterizedThreadStart(o_BookmarkImport_Helper2.Download_Default_Image));
                sync_thread.Start(o_Param);
                // Polling once a second (1000 ms) leaves the UI thread free while the download
                // runs.
                _thread_Timer = new System.Windows.Forms.Timer();
                _thread_Timer.Interval = 1000;
                _thread_Timer.Enabled = true;
                _thread_Timer.Tick += _thread_Timer_Tick;
                #endregion
            }
            else
            {
                // On failure the user is told and the wizard returns to step one; no download
                // thread is started.
                MessageBox.Show("Unable to parse file.");
                this.Start_Over();
            }
            #endregion
        }


        /// <summary>
        /// Each tick checks whether the download thread has ended. Once it has, or if no thread was
        /// ever set, the timer is stopped and disposed, the result list is filled, and the
        /// notifications give way to the result list, Finish and Start Over. Both branches do the
        /// same work.
        /// </summary>
        void _thread_Timer_Tick(object sender, EventArgs e)
        {
            if (sync_thread != null)
            {
                if (sync_thread.IsAlive == false)
                {
                    _thread_Timer.Stop();
                    _thread_Timer.Enabled = false;
                    _thread_Timer.Dispose();


                    this.RefreshLinksList();

                    Step2_ImportNotification.Visibility = Visibility.Hidden;
                    Step2_ImportNotification2.Visibility = Visibility.Hidden;
                    Step3_ImportResult.Visibility = Visibility.Visible;
                    Step3_FinishImport.Visibility = Visibility.Visible;
                    StartOver_btn.Visibility = Visibility.Visible;
                }
            }
            else
            {
                _thread_Timer.Stop();
                _thread_Timer.Enabled = false;
                _thread_Timer.Dispose();


                this.RefreshLinksList();

                Step2_ImportNotification.Visibility = Visibility.Hidden;
                Step2_ImportNotification2.Visibility = Visibility.Hidden;
                Step3_ImportResult.Visibility = Visibility.Visible;
                Step3_FinishImport.Visibility = Visibility.Visible;
                StartOver_btn.Visibility = Visibility.Visible;
            }
        }

        #endregion




        #region Form 3
        /// <summary>
        /// Rebuilds the result list: a light-gray header row per category, tagged with its id,
        /// followed by that category's links indented by three spaces, then the links of category 0
        /// without indent. Each link row's Tag holds the link id that the selection handler loads.
        /// </summary>
        public void RefreshLinksList()
        {
            #region Setup Input Vars
            Step3_ImportResult.Items.Clear();
            #endregion


            #region Get Categories and Links List
            Category_Manager o_catsManager = new Category_Manager();
            List<c_Category> o_catsList = o_catsManager.Get_AllCategoriesList("NewToOld");
            // The data layer heads the list with "All Links" (id 0); its links are listed last.
            o_catsList.RemoveAt(0);
            Link_Manager o_linkManager = new Link_Manager();
            SolidColorBrush o_solidColorBrush = new SolidColorBrush();
            o_solidColorBrush.Color = Color.FromArgb(255, 63, 78, 84);
            #endregion


            #region Load Categories & Links
            foreach (c_Category o_category in o_catsList)
            {
                ListBoxItem o_LB_Item = new ListBoxItem();
                o_LB_Item.Height = 23;
                o_LB_Item.FontSize = 14;
                // The LightGray background marks header rows; the selection handler compares
                // against this same brush to tell headers from links.
                o_LB_Item.Background = Brushes.LightGray;
                o_LB_Item.Foreground = o_solidColorBrush;
                o_LB_Item.Tag = o_category.o_id;
                o_LB_Item.Content = o_category.o_name;
                Step3_ImportResult.Items.Add(o_LB_Item);

                List<c_Link> o_linksList = o_linkManager.GetLinksListByCategory(o_category.o_id, "NewToOld");
                foreach (c_Link o_link in o_linksList)
                {
                    ListBoxItem o_LB_Item_2 = new ListBoxItem();
                    o_LB_Item_2.Height = 23;
                    o_LB_Item_2.FontSize = 13;
                    o_LB_Item_2.Tag = o_link.o_id;
                    o_LB_Item_2.Content = "   " + o_link.o_text;
                    Step3_ImportResult.Items.Add(o_LB_Item_2);
                }
            }


            #region Load Uncategorized Links
            List<c_Link> o_uncategorized_linksList = o_linkManager.GetLinksListByCategory(0, "NewToOld");
            foreach (c_Link o_link in o_uncategorized_linksList)
            {
                ListBoxItem o_LB_Item_2 = new ListBoxItem();
                o_LB_Item_2.Height = 23;
                o_LB_Item_2.FontSize = 13;
                o_LB_Item_2.Tag = o_link.o_id;
                o_LB_Item_2.Content = o_link.o_text;
                Step3_ImportResult.Items.Add(o_LB_Item_2);
            }


            // Set Current Index
            if (CURR_INDEX < Step3_ImportResult.Items.Count)
            {
                // Restores the previous selection while that row still exists; otherwise row 1 is
                // chosen. Example: a CURR_INDEX of 7 with 5 rows falls back to row 1.
                Step3_ImportResult.SelectedIndex = CURR_INDEX;
            }
            else
            {
                Step3_ImportResult.SelectedIndex = 1;
            }
            #endregion
            #endregion
        }




        /// <summary>
        /// Header rows hide the details panel; link rows load the link by the id in Tag and show it
        /// in o_LinkDetails. The chosen index is kept so the next refresh can select the same row.
        /// </summary>
        private void Step3_ImportResult_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Step3_ImportResult.SelectedItem != null)
            {
                ListBoxItem o_LB_Item = (ListBoxItem)Step3_ImportResult.SelectedItem;
                // A reference comparison with Brushes.LightGray, which RefreshLinksList gives only
                // to header rows.
                if (o_LB_Item.Background != Brushes.LightGray)
                {
                    Link_Manager o_linkManager = new Link_Manager();
                    c_Link o_link = o_linkManager.GetLinkByID((int)o_LB_Item.Tag);

                    o_LinkDetails.o_link = o_link;
                    o_LinkDetails.Load_UserControl();

                    o_LinkDetails.Visibility = Visibility.Visible;
                }
                else
                {
                    o_LinkDetails.Visibility = Visibility.Hidden;
                }

                // Set Index
                CURR_INDEX = Step3_ImportResult.SelectedIndex;
            }
        }
        #endregion




        #region Screenshot Form
        /// <summary>
        /// Brings back the full layout at 1000 by 650 and the position held in o_currPosition,
        /// without taking a screenshot.
        /// </summary>
        private void TakeScreenshot_Cancel_btn_Click(object sender, RoutedEventArgs e)
        {
            Model_Global.o_MainWindow.o_LeftSideGrid.Visibility = Visibility.Visible;
            Model_Global.o_MainWindow.o_RightSideGrid.Visibility = Visibility.Visible;
            Model_Global.o_MainWindow.o_TakeSnapshot_Grid.Visibility = Visibility.Hidden;
            Model_Global.o_MainWindow.Width = 1000;
            Model_Global.o_MainWindow.Height = 650;
            Model_Global.o_MainWindow.Top = o_currPosition.X;
            Model_Global.o_MainWindow.Left = o_currPosition.Y;
        }
        #endregion




        /// <summary>
        /// The screen is captured before the layout is restored, so the capture is taken while the
        /// window is still in its reduced mode. o_LinkDetails is then updated through
        /// SetupNewScreenshot and Setup_AddLink.
        /// </summary>
        private void TakeScreenshot_btn_Click(object sender, RoutedEventArgs e)
        {
            // Take Print-Screen
            Common.Capture_Screen();

            
            //Restore Window from mini-mode
            Model_Global.o_MainWindow.o_LeftSideGrid.Visibility = Visibility.Visible;
            Model_Global.o_MainWindow.o_RightSideGrid.Visibility = Visibility.Visible;
            Model_Global.o_MainWindow.o_TakeSnapshot_Grid.Visibility = Visibility.Hidden;
            Model_Global.o_MainWindow.Width = 1000;
            Model_Global.o_MainWindow.Height = 650;
            Model_Global.o_MainWindow.Top = o_currPosition.X;
            Model_Global.o_MainWindow.Left = o_currPosition.Y;



            // Setup Screenshot & Refresh Drop Down Lists
            o_LinkDetails.SetupNewScreenshot();

            // Setup Controls
            o_LinkDetails.Setup_AddLink();
        }



        /// <summary>
        /// Copies every non-default category and link image from Import\imgs to PelroVel\imgs under
        /// the same name, skipping files that are missing. An existing target file is overwritten,
        /// so a second Finish copies them again.
        /// </summary>
        private void Step3_FinishImport_Click(object sender, RoutedEventArgs e)
        {
            #region Copy over temp categories & links imgs, and their imgs
            Category_Manager o_categoryManager = new Category_Manager();
            Link_Manager o_linkManager = new Link_Manager();


            // Categories by Img
            List<c_Category> o_categoryList = o_categoryManager.Get_AllCategoriesList("NewToOld");
            // Unlike in RefreshLinksList, the full category list is used here, including its
            // leading entry.
            foreach (c_Category o_category in o_categoryList)
            {
                if (o_category.o_img != Model_Global.DEF_IMAGE_NAME)
                {
                    // set source and target paths
                    String _sourcePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import\";
                    FileInfo o_FileInfo_Source = new FileInfo(_sourcePath + @"imgs\" + o_category.o_img);
                    if (o_FileInfo_Source.Exists == true)
                    {
                        // Copied under the same name, so the image name stored on the category
                        // still matches the file in PelroVel\imgs.
                        o_FileInfo_Source.CopyTo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\imgs\" + o_category.o_img, true);
                    }
                }
            }
            
            
            // Links by Img
            List<c_Link> o_linksList = o_linkManager.Get_AllLinksList("NewToOld");
            foreach (c_Link o_link in o_linksList)
            {
                if (o_link.o_img != Model_Global.DEF_IMAGE_NAME)
                {
                    // set source and target paths
                    String _sourcePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import\";
                    FileInfo o_FileInfo_Source = new FileInfo(_sourcePath + @"imgs\" + o_link.o_img);
                    if (o_FileInfo_Source.Exists == true)
                    {
                        o_FileInfo_Source.CopyTo(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\imgs\" + o_link.o_img, true);
                    }
                }
            }
            #endregion



            // Hide grids and show result message
            o_LeftSideGrid.Visibility = Visibility.Hidden;
            o_RightSideGrid.Visibility = Visibility.Hidden;
            o_TakeSnapshot_Grid.Visibility = Visibility.Hidden;
            // Only MessageBox1 stays visible; the Import folder remains until Exit_btn_Click
            // deletes it.
            MessageBox1.Visibility = Visibility.Visible;
            MessageBox1.Content = "Successfully Imported";
        }



    }
}
