/*
 * A clickable tile for one category. Load_UserControl fills the tile with the category's name and
 * picture, and the three mouse handlers tell a click from a drag. A left press sets isPressed, any
 * mouse move while it is pressed sets isMoving, and on release only a press with no move counts as
 * a click. A click raises the category's rank by one, both in memory and through Category_Manager.
 * It then asks the main window's categories view to choose the category, cancels the report view
 * and hides the settings view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using PelroVel_DAL;

namespace NS_PelroVel
{
    /// <summary>
    /// Interaction logic for AnalyticsCategory_Control.xaml
    /// </summary>
    public partial class AnalyticsCategory_Control : UserControl
    {
        #region Variables---------------------------------------------------------------
            /// <summary>
            /// Used only to store the raised rank after a click.
            /// </summary>
            public Category_Manager o_catsManager = new Category_Manager();
            public c_Category o_category = new c_Category();

            /// <summary>
            /// isPressed is set by a left press on this control and cleared on every left release,
            /// so a release that started elsewhere is not a click.
            /// </summary>
            private bool isPressed;
            private bool isMoving;

        #endregion---------------------------------------------------------------

            public AnalyticsCategory_Control()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Fills the tile from o_category, so o_category must be set before this is called. Any
        /// failure reading the picture, such as a missing file under Documents\PelroVel\imgs, is
        /// swallowed and the picture stays empty.
        /// </summary>
        public void Load_UserControl()
        {
            this.Cursor = System.Windows.Input.Cursors.Hand;

            labelLinkHref.Content = this.o_category.o_name;

            try
            {
                // The picture comes from the per-user imgs folder by the file name held in o_img,
                // not from the install folder.
                String _imgLocation = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\imgs\\" + this.o_category.o_img;

                BitmapImage refImage = new BitmapImage();
                using (FileStream stream = File.OpenRead(_imgLocation))
                {
                    refImage.BeginInit();
                    refImage.StreamSource = stream;
                    // OnLoad makes EndInit read the whole image at once, so the bitmap stays
                    // usable after the using block closes the stream.
                    refImage.CacheOption = BitmapCacheOption.OnLoad;
                    refImage.EndInit();
                }

                RefImage.Source = refImage;
            }

            catch (Exception)
            {
            }
        }
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A single MouseMove event after the press is enough to cancel the click, however
            // small the move.
            if (isPressed == true && isMoving == false)
            {
                this.o_category.o_rank = this.o_category.o_rank + 1;
                o_catsManager.CategoryRankPlusOne(this.o_category);

                Model_Global.o_MainWindow.o_CategoriesView.ChooseCategory_Click(this.o_category);

                Model_Global.o_MainWindow.Cancel_Report_View();
                Model_Global.o_MainWindow.o_SettingsView.HideContent();
            }

            // Both flags are reset on every release, clicked or not, so the next press starts
            // clean.
            this.isMoving = false;
            this.isPressed = false;
        }
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.isPressed = true;
        }
        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.isPressed == true)
            {
                this.isMoving = true;
            }
        }
    }
}
