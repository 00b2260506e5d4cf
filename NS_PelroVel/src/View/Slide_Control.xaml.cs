using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using PelroVel_DAL;

namespace NS_PelroVel.View
{
    /// <summary>
    /// One slide on the slides page: its picture at o_X, o_Y inside the slides holder. It is
    /// dragged to a new place, brought to the front by a click, and deleted by two clicks on X.
    /// </summary>
    public partial class Slide_Control : UserControl
    {
        public c_Slide o_curr_slide = new c_Slide();
        public int thisZindex;
        private Slide_Management o_slideManager = new Slide_Management();
        private bool isLeftMouseDown;
        private bool isMoving;
        private bool deleteActivated;
        private double Control_X;
        private double Control_Y;
        private double Control_Top;
        private double Control_Left;

        public Slide_Control()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The picture is read from slides\&lt;M&gt;_&lt;YYYY&gt;\ of the slide's creation date, the folder
        /// AddNewSlide_Control saved it to. A missing file leaves the picture empty.
        /// </summary>
        public void Load_UserControl()
        {
            this.Cursor = Cursors.Hand;
            this.Margin = new Thickness(o_curr_slide.o_X, o_curr_slide.o_Y, 0, 0);

            try
            {
                String _imgLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\slides\\"
                    + o_curr_slide.o_dateCreated.Month.ToString() + "_" + o_curr_slide.o_dateCreated.Year.ToString() + "\\" + o_curr_slide.o_img;

                BitmapImage refImage = new BitmapImage();
                using (FileStream stream = File.OpenRead(_imgLocation))
                {
                    refImage.BeginInit();
                    refImage.StreamSource = stream;
                    refImage.CacheOption = BitmapCacheOption.OnLoad;
                    refImage.EndInit();
                }
                RefImage.Source = refImage;
            }
            catch (Exception)
            {
            }
        }

        public void SetOriginalZindex()
        {
            Panel.SetZIndex(this, thisZindex);
        }

        /// <summary>
        /// Sends the slide's new place to the sync server on its own thread, when sync is on and
        /// a user GUID is set. On success SyncManager stores the sync date, which clears the 1903
        /// marker.
        /// </summary>
        public void SyncSlideUpdate()
        {
            if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
            {
                SyncManager o_SyncManager = new SyncManager();
                Object param = new object[] { Model_Global.o_currUserSetting.o_User_GUID, o_curr_slide, Model_Global.o_MainWindow.o_SlidesView.o_CURR_SlidePage };
                Thread ot = new Thread(new ParameterizedThreadStart(o_SyncManager.SyncSlideUpdate));
                ot.Start(param);
            }
        }

        #region Moving Control
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                isLeftMouseDown = true;
                Control_Top = this.Margin.Top;
                Control_Left = this.Margin.Left;
                Control_X = (int)e.GetPosition(Model_Global.o_MainWindow.o_SlidesView.o_SlidesHoder1).X;
                Control_Y = (int)e.GetPosition(Model_Global.o_MainWindow.o_SlidesView.o_SlidesHoder1).Y;

                // The pressed slide goes above all the others; the rest return to their own order.
                Model_Global.o_MainWindow.o_SlidesView.SetSlidesZindexOriginal();
                Panel.SetZIndex(this, Model_Global.o_MainWindow.o_SlidesView.MAX_Z_INDEX + 1);

                // Handled, so the slides holder does not start panning.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Slide_Control:MouseLeftButtonDown()", ex.Message, "");
            }
        }

        private void UserControl_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isLeftMouseDown == true)
                {
                    isMoving = true;
                    double CHANGE_X = e.GetPosition(Model_Global.o_MainWindow.o_SlidesView.o_SlidesHoder1).X - Control_X;
                    double CHANGE_Y = e.GetPosition(Model_Global.o_MainWindow.o_SlidesView.o_SlidesHoder1).Y - Control_Y;
                    this.Margin = new Thickness(Control_Left + CHANGE_X, Control_Top + CHANGE_Y, 0, 0);
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Slide_Control:MouseMove()", ex.Message, "");
            }
        }

        /// <summary>
        /// A drag stores the new place with the 1903 sync-date marker and syncs it; a click
        /// without movement counts one more view.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (isLeftMouseDown == true)
                {
                    if (isMoving == true)
                    {
                        Store_Position();
                    }
                    else
                    {
                        o_slideManager.SlideRankPlusOne(o_curr_slide);
                        o_curr_slide.o_rank = o_curr_slide.o_rank + 1;
                    }
                }
                isMoving = false;
                isLeftMouseDown = false;
                e.Handled = true;
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("Slide_Control:MouseLeftButtonUp()", ex.Message, "");
            }
        }

        private void Store_Position()
        {
            o_curr_slide.o_X = this.Margin.Left;
            o_curr_slide.o_Y = this.Margin.Top;
            o_curr_slide.o_dateSynced = new DateTime(1903, 1, 1);
            o_slideManager.UpdateSlidePosition(o_curr_slide);
            SyncSlideUpdate();
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // The mouse is not captured, so a drag that leaves the slide ends there and the slide
            // keeps the place it reached.
            if (isMoving == true)
            {
                Store_Position();
            }
            isMoving = false;
            isLeftMouseDown = false;
        }
        #endregion

        #region Delete
        /// <summary>
        /// Delete takes two clicks: the first widens X into "Delete", the second removes the slide,
        /// its picture and its copy on the sync server.
        /// </summary>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            if (deleteActivated)
            {
                try
                {
                    o_slideManager.RemoveSlide(o_curr_slide.o_id);

                    if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
                    {
                        SyncManager o_SyncManager = new SyncManager();
                        Object param = new object[] { Model_Global.o_currUserSetting.o_User_GUID, o_curr_slide.o_img };
                        Thread ot = new Thread(new ParameterizedThreadStart(o_SyncManager.SyncSlideDelete));
                        ot.Start(param);
                    }

                    RefImage.Source = null;
                    File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\slides\\"
                        + o_curr_slide.o_dateCreated.Month.ToString() + "_" + o_curr_slide.o_dateCreated.Year.ToString() + "\\" + o_curr_slide.o_img);
                }
                catch (Exception ex)
                {
                    ErrorWriter.WriteError("Slide_Control:DeleteBtn_Click()", ex.Message, "");
                }
                Model_Global.o_MainWindow.o_SlidesView.o_SlidesHoder1.Children.Remove(this);
                return;
            }

            DeleteBtn.Width = 60;
            DeleteBtn.Content = "Delete";
            deleteActivated = true;
        }

        private void DeleteBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (deleteActivated)
            {
                DeleteBtn.Width = 20;
                DeleteBtn.Content = "X";
                deleteActivated = false;
            }
        }
        #endregion
    }
}
