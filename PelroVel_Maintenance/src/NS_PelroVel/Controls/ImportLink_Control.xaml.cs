/*
 * Shows one imported link as a tile and lets the user replace its picture with a cropped screen
 * capture. Load_UserControl draws the tile from the link's saved image, and TakeSnapshot_Click
 * opens the link and shrinks the main window into a small capture strip. Setup_AddLink loads the
 * capture saved as printscreen.png into an editor image, and SetupNewScreenshot switches to that
 * editor, where the picture can be dragged and zoomed behind a 360 by 200 frame.
 * FinishScreenshot_Click turns the framed part into a new 180 by 100 image, stores its name on the
 * link and returns to the tile view. The drag handlers, the zoom slider and CheckBounds all read
 * and write the editor image's size and margin.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using PelroVel_DAL;

using System.IO;
using System.Drawing.Imaging;

namespace NS_PelroVel.Controls
{
    public partial class ImportLink_Control : UserControl
    {
        Link_Manager o_linkManager = new Link_Manager();
        /// <summary>
        /// Public so the owner can set the link before calling Load_UserControl; the handlers read
        /// its text, address, image name and id from here.
        /// </summary>
        public c_Link o_link = new c_Link();
        private Image_Resize_Manager _resize_manager = new Image_Resize_Manager();


        /// <summary>
        /// Drag state. Control_Left holds the image's left margin and Control_Top its top margin at
        /// drag start.
        /// </summary>
        bool move_flag = false;
        /// <summary>
        /// Pointer position relative to border2_EDT at drag start, truncated to whole units;
        /// MouseMove measures the pointer's offset from this point.
        /// </summary>
        double Control_X;
        double Control_Y;

        double Control_Left;
        double Control_Top;

        /// <summary>
        /// Base lengths for zoom: the slider value is added to the longer side's base, so slider 30
        /// makes a landscape image 426 wide.
        /// </summary>
        int originalWidth = 396;
        int originalHeight = 276;

        public ImportLink_Control()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Fills the tile from o_link: the label gets its text and the picture is read from the
        /// imgs folder under Documents\PelroVel\Import. If the file is missing or unreadable, the
        /// exception is swallowed and the previous picture stays.
        /// </summary>
        public void Load_UserControl()
        {
            this.Cursor = Cursors.Hand;
            labelLinkHref.Content = o_link.o_text;
            try
            {
                string sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\Import\\imgs\\" + o_link.o_img;
                BitmapImage myBitmapImage = new BitmapImage();
                using (FileStream stream = File.OpenRead(sPath))
                {
                    myBitmapImage.BeginInit();
                    myBitmapImage.StreamSource = stream;
                    // OnLoad decodes the whole image during EndInit, so the using block can close
                    // the stream and the file is not held open.
                    myBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    myBitmapImage.EndInit();
                }

                RefImage.Source = myBitmapImage;
            }
            catch (Exception ex)
            {
            }
        }

        private void CleanupControl()
        {
            ZoomSlider1_EDT.Value = 30;

        }

        /// <summary>
        /// Prepares the editor for a fresh capture: resets the zoom, loads printscreen.png into the
        /// editor image and sizes it to fit. Load or sizing errors are written to the error log
        /// rather than thrown.
        /// </summary>
        public void Setup_AddLink()
        {
            try
            {
                CleanupControl();

                try
                {
                    string sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\Import\\";
                    string sRefImage = sPath + "printscreen.png";
                    BitmapImage myBitmapImage = new BitmapImage();
                    using (FileStream stream = File.OpenRead(sRefImage))
                    {
                        myBitmapImage.BeginInit();
                        myBitmapImage.StreamSource = stream;
                        myBitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        myBitmapImage.EndInit();
                    }

                    RefImage_EDT.Source = myBitmapImage;

                    double fTempScale = 1;

                    // Fits the longer side: a wider image gets width 450, otherwise height 250.
                    // For example, 1920 by 1080 gives scale 450/1920 = 0.234375, which makes it
                    // 450 by 253.125. A square image takes the else branch and becomes 250 by 250.
                    if (myBitmapImage.Width > myBitmapImage.Height)
                    {
                        fTempScale = 450 / myBitmapImage.Width;
                    }
                    else
                    {
                        fTempScale = 250 / myBitmapImage.Height;
                    }

                    double fScaleX = fTempScale * myBitmapImage.Width;
                    double fScaleY = fTempScale * myBitmapImage.Height;
                    RefImage_EDT.Width = fScaleX;
                    RefImage_EDT.Height = fScaleY;

                    // Attached after CleanupControl resets the slider, so on the first call that
                    // reset does not trigger a zoom.
                    ZoomSlider1_EDT.ValueChanged += new RoutedPropertyChangedEventHandler<double>(ZoomSlider_ValueChanged);

                }
                catch (Exception ex)
                {
                    ErrorWriter.WriteError("FLM:AddNewLink_Control:Load Image Exception", ex.Message, "");
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:AddNewLink_Control:UserControl_Loaded", ex.Message, "");
            }

        }



        /// <summary>
        /// Opens the link only when o_href parses as an absolute http or https address. Any failure
        /// there is ignored, so the window still switches to capture mode.
        /// </summary>
        private void TakeSnapshot_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Uri linkUri;
                if (Uri.TryCreate(o_link.o_href, UriKind.Absolute, out linkUri)
                    && (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(linkUri.AbsoluteUri);
                }
            }
            catch { }

            // Saves the window position before it shrinks to a 250 by 60 strip at the top-left
            // corner; the point holds Top as X and Left as Y.
            Model_Global.o_MainWindow.o_currPosition = new Point(Model_Global.o_MainWindow.Top, Model_Global.o_MainWindow.Left);
            Model_Global.o_MainWindow.o_LeftSideGrid.Visibility = System.Windows.Visibility.Collapsed;
            Model_Global.o_MainWindow.o_RightSideGrid.Visibility = System.Windows.Visibility.Collapsed;
            Model_Global.o_MainWindow.o_TakeSnapshot_Grid.Visibility = System.Windows.Visibility.Visible;
            Model_Global.o_MainWindow.Width = 250;
            Model_Global.o_MainWindow.Height = 60;
            Model_Global.o_MainWindow.Top = 0;
            Model_Global.o_MainWindow.Left = 0;
        }

        private void DeleteLink_Click(object sender, RoutedEventArgs e)
        {
            // The default image file is never deleted; any other image file of this link is
            // removed before the link record.
            if (o_link.o_img != Model_Global.DEF_IMAGE_NAME)
            {
                string sPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\Import\\";
                FileInfo file = new FileInfo(sPath + "imgs\\" + o_link.o_img);
                if (file.Exists)
                {
                    file.Delete();
                }
            }

            o_linkManager.RemoveLink(o_link.o_id);
            // refresh the links list
            Model_Global.o_MainWindow.RefreshLinksList();
        }


        // Switches the control to the snapshot editing view
        public void SetupNewScreenshot()
        {
            ViewBox_MainView.Visibility = System.Windows.Visibility.Collapsed;
            ScreenshotEdtBox.Visibility = System.Windows.Visibility.Visible;
        }

        private void FinishScreenshot_Click(object sender, RoutedEventArgs e)
        {
            // create the Guid Image
            string tempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\PelroVel\\Import\\";
            string guid = System.Guid.NewGuid().ToString();
            FileInfo printScreen = new FileInfo(tempPath + "printscreen.png");
            // Without a capture there is nothing to crop; the view goes back as on Cancel.
            if (printScreen.Exists == false)
            {
                CancelScreenshot_Click(sender, e);
                return;
            }
            // The capture becomes a new GUID-named file in imgs, so each finished snapshot gets a
            // fresh name and printscreen.png is removed afterwards.
            printScreen.CopyTo(tempPath + "imgs\\" + guid + ".png");
            printScreen.Delete();

            // A negative margin means the image is pushed left or up behind the frame, and that
            // distance is the crop offset. For example, margins of -40.7 and -30 give xChop 40 and
            // yChop 30, because the cast truncates before negation.
            int xChop = 0;
            int yChop = 0;

            if (RefImage_EDT.Margin.Left < 0)
                xChop = (int)RefImage_EDT.Margin.Left * -1;

            if (RefImage_EDT.Margin.Top < 0)
                yChop = (int)RefImage_EDT.Margin.Top * -1;

            // The image is first resized to its displayed size so the offsets, taken in display
            // units, match pixels. Then the 360 by 200 frame is cut and halved to 180 by 100.
            _resize_manager.Resize_Image(tempPath + "imgs\\" + guid + ".png", (int)RefImage_EDT.Width, (int)RefImage_EDT.Height, ImageFormat.Png);
            _resize_manager.Crop_Image(tempPath + "imgs\\" + guid + ".png", 360, 200, ImageFormat.Png, xChop, yChop);
            _resize_manager.Resize_Image(tempPath + "imgs\\" + guid + ".png", 180, 100, ImageFormat.Png);

            // The link is pointed at the new file and saved only after the file has been written.
            o_link.o_img = guid + ".png";
            o_linkManager.UpdateLink(o_link);

            ViewBox_MainView.Visibility = System.Windows.Visibility.Visible;
            ScreenshotEdtBox.Visibility = System.Windows.Visibility.Collapsed;
            this.Load_UserControl();
        }

        private void CancelScreenshot_Click(object sender, RoutedEventArgs e)
        {
            ViewBox_MainView.Visibility = System.Windows.Visibility.Visible;
            ScreenshotEdtBox.Visibility = System.Windows.Visibility.Collapsed;
            this.Load_UserControl();
        }

        /// <summary>
        /// Starts a drag by remembering the margins and the pointer, so MouseMove places the image
        /// relative to the start instead of adding up small steps.
        /// </summary>
        private void RefImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            move_flag = true;
            Control_Left = RefImage_EDT.Margin.Left;
            Control_Top = RefImage_EDT.Margin.Top;
            Control_X = (int)e.GetPosition(border2_EDT).X;
            Control_Y = (int)e.GetPosition(border2_EDT).Y;
        }

        private void RefImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            move_flag = false;
            this.CheckBounds();
        }

        private void RefImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (move_flag == true)
            {
                double x, y;

                // For example, a start margin of -20 with the pointer moved 15 to the right gives
                // a left margin of -5.
                x = e.GetPosition(border2_EDT).X - Control_X;
                y = e.GetPosition(border2_EDT).Y - Control_Y;
                RefImage_EDT.Margin = new Thickness(Control_Left + x, Control_Top + y, 0, 0);
            }
        }

        /// <summary>
        /// Keeps the 360 by 200 frame covered: left and top margins may not be positive, and the
        /// right and bottom edges may not fall inside the frame. The edge rules run last, so an
        /// image narrower than 360 gets left margin 360 minus width, for example 60 for width 300.
        /// </summary>
        private void CheckBounds()
        {

            if (RefImage_EDT.Margin.Left > 0)
            {
                RefImage_EDT.Margin = new Thickness(0, RefImage_EDT.Margin.Top, 0, 0);
            }

            if (RefImage_EDT.Margin.Top > 0)
            {
                RefImage_EDT.Margin = new Thickness(RefImage_EDT.Margin.Left, 0, 0, 0);
            }

            double x = 360 - RefImage_EDT.Width;
            if (RefImage_EDT.Margin.Left + RefImage_EDT.Width < 360)
            {
                RefImage_EDT.Margin = new Thickness(x, RefImage_EDT.Margin.Top, 0, 0);
            }

            double y = 200 - RefImage_EDT.Height;
            if (RefImage_EDT.Margin.Top + RefImage_EDT.Height < 200)
            {
                RefImage_EDT.Margin = new Thickness(RefImage_EDT.Margin.Left, y, 0, 0);
            }
        }


        private void ZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ZoomFromSlider();
        }

        /// <summary>
        /// Rescales the editor image so its longer side equals the base plus the slider's whole
        /// value, keeping the aspect ratio. Because the target comes from the base and not the
        /// current size, one slider value always yields the same size. For example, 450 by 253.125
        /// with slider 30 gives scale 426/450, or about 426 by 239.6.
        /// </summary>
        private void ZoomFromSlider()
        {
            try
            {
                double orgX = RefImage_EDT.Width;
                double orgY = RefImage_EDT.Height;

                double fScale = 1;
                if (RefImage_EDT.Width > RefImage_EDT.Height)
                {
                    fScale = (originalWidth + (int)ZoomSlider1_EDT.Value) / RefImage_EDT.Width;
                }
                else
                {
                    fScale = (originalHeight + (int)ZoomSlider1_EDT.Value) / RefImage_EDT.Height;
                }

                double fScaleX = fScale * RefImage_EDT.Width;
                double fScaleY = fScale * RefImage_EDT.Height;



                RefImage_EDT.Width = fScaleX;
                RefImage_EDT.Height = fScaleY;


                // Half the change in size is taken off each margin so the image grows or shrinks
                // around its centre; in the example the width drops by 24, so the left margin
                // rises by 12.
                orgX = (RefImage_EDT.Width - orgX) / 2;
                orgY = (RefImage_EDT.Height - orgY) / 2;                
                
                RefImage_EDT.Margin = new Thickness(RefImage_EDT.Margin.Left - orgX, RefImage_EDT.Margin.Top - orgY, 0, 0);
                CheckBounds();
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:AddNewLink_Control:ZoomFromSlider", ex.Message, "");
            }
        }

        /// <summary>
        /// Leaving the image ends a drag just as a button release does, so the drag cannot stay
        /// active once the pointer is outside.
        /// </summary>
        private void RefImage_MouseLeave(object sender, MouseEventArgs e)
        {
            move_flag = false;
            this.CheckBounds();
        }

    }

}
