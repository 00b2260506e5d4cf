/*
 * Lets the user frame a saved screenshot inside a resizable slide area and save the framed part as
 * a new slide with keywords. Setup_AddLink resets and sizes the view and loads printscreen.png
 * from the PelroVel\imgs folder under the Personal folder. Dragging the image, the zoom slider and
 * the size buttons all change RefImage's size or Margin, and CheckBounds then pulls the image back
 * over the frame. The size buttons drive a Windows Forms timer whose ticks read o_ACTIVE_OBJ to
 * know which edge to move. AddnewSlide_Click turns the visible framing into a resize and a crop of
 * a copy of the screenshot, stores the slide and its selected keywords, may start a sync thread,
 * and then switches to the slides view.
 */
namespace NS_PelroVel
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.IO;
    using PelroVel_DAL;
    using System.Windows.Media.Imaging;
    using System.Drawing.Imaging;
    using System.Threading;

    /// <summary>
    /// Interaction logic for AddNewSlide_Control.xaml
    /// </summary>
    public partial class AddNewSlide_Control : UserControl
    {
        /// <summary>
        /// ShowContent sets this to "VISIBLE" and HideContent sets it to "HIDDEN"; it is public so
        /// other code can read the state.
        /// </summary>
        public string ControlState = "HIDDEN";

        /// <summary>
        /// Base sizes for zooming: the image's longer side is set to this base plus the slider
        /// value, for example 396 + 1050 = 1446 for a wide image.
        /// </summary>
        private int originalWidth = 396;
        private int originalHeight = 276;

        /// <summary>
        /// Size of the slide frame that the image is panned inside; Setup_AddLink, the size buttons
        /// and the timer overwrite it, and CheckBounds measures against it.
        /// </summary>
        private int slide_W = 360;
        private int slide_H = 200;

        /// <summary>
        /// True only between a mouse press on the image and the next release or mouse leave;
        /// MouseMove pans only while it is set.
        /// </summary>
        bool move_flag = false;

        /// <summary>
        /// Pointer position relative to border2 at the moment of the press, truncated to whole
        /// units.
        /// </summary>
        double Control_X = 0;
        double Control_Y = 0;

        /// <summary>
        /// Image margin at the moment of the press; a drag adds the pointer's movement to these
        /// values.
        /// </summary>
        double Control_Top = 0;
        double Control_Left = 0;

        /// <summary>
        /// Replaced in UserControl_Loaded by a timer with an 18 ms interval; each tick moves one
        /// slide edge by 5 units.
        /// </summary>
        System.Windows.Forms.Timer o_effect_Timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Names the resize in progress ("WIN_WIDTH_MINUS", "WIN_HEIGHT_PLUS" and so on); when it
        /// is empty, ticks change nothing.
        /// </summary>
        String o_ACTIVE_OBJ = "";

        public AddNewSlide_Control()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Stretches the background to the settings window size and builds the resize timer; the
        /// timer stays disabled until a size button is pressed.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            mainBack.Width = Model_Global.GetSettingsWindowWidth();
            mainBack.Height = Model_Global.GetSettingsWindowHeight();

            o_effect_Timer = new System.Windows.Forms.Timer();
            o_effect_Timer.Interval = 18;
            o_effect_Timer.Enabled = false;
            o_effect_Timer.Tick += new System.EventHandler(o_effect_Timer_TICK);
        }

        private void CleanupControl()
        {
            // Sets the zoom back to its starting level; if the zoom handler is already attached,
            // this can rescale the current image at once.
            this.ZoomSlider1.Value = 1050;
            // Clears only the duplicate-check list; the keyword labels in KeywordsGrid are cleared
            // after a save.
            this.additional_keys_list.Clear();
        }

        /// <summary>
        /// Prepares the control before it is shown. The frame becomes three quarters of the
        /// settings window, so a 1200 x 800 window gives 1200 - 300 = 900 by 800 - 200 = 600. The
        /// frame, the slider and the sync controls are sized to match, and the screenshot is loaded
        /// at its own size. Errors are logged rather than thrown: the inner catch covers loading
        /// the image and the outer catch covers the sizing.
        /// </summary>
        public void Setup_AddLink()
        {
            try
            {
                CleanupControl();

                this.mainBack.Width = Model_Global.GetSettingsWindowWidth();
                this.mainBack.Height = Model_Global.GetSettingsWindowHeight();


                slide_W = (int)(Model_Global.GetSettingsWindowWidth() - Model_Global.GetSettingsWindowWidth()/4);
                slide_H = (int)(Model_Global.GetSettingsWindowHeight() - Model_Global.GetSettingsWindowHeight()/4);

                this.backImage.Width = slide_W;
                this.backImage.Height = slide_H;

                this.border2.Width = slide_W;
                this.border2.Height = slide_H;

                // Puts the image's top-left corner at the frame's top-left corner, so the framing
                // starts without any pan.
                this.RefImage.Margin = new System.Windows.Thickness(0,0, 0, 0);

                try
                {
                    // The screenshot is expected at PelroVel\imgs\printscreen.png under the
                    // Personal folder; if it is missing, OpenRead throws and the inner catch logs
                    // the error.
                    string epath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    string TMP_img_name = epath + "\\PelroVel\\imgs\\printscreen.png";

                    BitmapImage screenshot = new BitmapImage();

                    using (System.IO.FileStream stream = System.IO.File.OpenRead(TMP_img_name))
                    {
                        screenshot.BeginInit();
                        screenshot.StreamSource = stream;
                        // OnLoad reads every pixel before EndInit returns, so the image stays
                        // usable after the using block closes the stream, and the file is not held
                        // open when AddnewSlide_Click later copies and deletes it.
                        screenshot.CacheOption = BitmapCacheOption.OnLoad;
                        screenshot.EndInit();
                    }

                    this.RefImage.Source = screenshot;

                    // The displayed size starts at the bitmap's Width and Height in
                    // device-independent units; zooming and the later resize both work from this
                    // displayed size.
                    this.RefImage.Width = screenshot.Width;
                    this.RefImage.Height = screenshot.Height;

                    this.ZoomSlider1.Height = border2.Height;

                    // Detached first, so setting up again does not attach it twice.
                    this.ZoomSlider1.ValueChanged -= new System.Windows.RoutedPropertyChangedEventHandler<double>(ZoomSlider_ValueChanged);
                    this.ZoomSlider1.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(ZoomSlider_ValueChanged);

                    // Places the sync label 10 units and the checkbox 15 units below the frame's
                    // bottom edge; every size change repeats these two lines.
                    this.lbl_Sync.Margin = new System.Windows.Thickness(0, this.border2.Margin.Top + this.border2.Height + 10, 0, 0);
                    this.isSync.Margin = new System.Windows.Thickness(70, this.border2.Margin.Top + this.border2.Height + 15, 0, 0);

                    // The sync checkbox can be used only when the sync setting is "1" and a user
                    // GUID is present; otherwise it is disabled and cleared.
                    if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
                    {
                        this.lbl_Sync.Content = "Sync: ON";
                        this.isSync.IsEnabled = true;
                        this.isSync.IsChecked = true;
                    }
                    else
                    {
                        this.lbl_Sync.Content = "Sync: OFF";
                        this.isSync.IsEnabled = false;
                        this.isSync.IsChecked = false;

                    }
                }
                catch (Exception ex)
                {
                    ErrorWriter.WriteError("AddNewLink_Control:Load Image Exception", ex.Message, "");
                }
            }
            catch (Exception resizeException)
            {
                ErrorWriter.WriteError("AddNewLink_Control:UserControl_Loaded", resizeException.Message, "");
            }
        }

        #region internal handlers

        /// <summary>
        /// Hands the screen back to the links view and hides this control without saving anything.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                Model_Global.o_MainWindow.o_LinksView.ShowContent();
                this.HideContent();

            }
            catch (Exception)
            {
                ErrorWriter.WriteError("AddNewLink_Control:Cancel_Click", "Cancel_Click", "");
            }
        }

        /// <summary>
        /// Saves the framed screenshot as a new slide. The steps run in order: copy the screenshot
        /// under a new GUID name, resize and crop it to match what the frame shows, make sure slide
        /// page 1 exists, insert the slide row, link the selected keywords, optionally start a sync
        /// thread, and show the slides view. An exception in any step is logged, and the steps
        /// before it stay done.
        /// </summary>
        private void AddnewSlide_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Image_Resize_Manager o_ManagerDAL = new Image_Resize_Manager();
                // Removes the preview from the grid; its Width, Height and Margin are still read
                // below to compute the resize and the crop.
                this.MainGrid1.Children.Remove(RefImage);


                //GET NEW SLIDE ID
                Guid newlink_GUID = Guid.NewGuid();
                String newslideGUID = newlink_GUID.ToString();

                // The folder name is the month number, an underscore and the four-digit year, with
                // the month not zero-padded.
                String slideDirPath = DateTime.Now.Month.ToString() + "_" + DateTime.Now.Year.ToString();
                
                //SAVE FOLDER

                DirectoryInfo dir = new DirectoryInfo(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\slides\\" + slideDirPath);
                if (dir.Exists == false)
                {
                    dir.Create();
                }

                //SAVE NEW SLIDE SCREENSHOT
                FileInfo finfo1 = new FileInfo(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\imgs\\" + "printscreen.png");
                // Copies the screenshot without overwriting, then deletes the source, so each save
                // uses up the current printscreen.png.
                finfo1.CopyTo(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\slides\\" + slideDirPath + "\\" + newslideGUID + ".png");
                finfo1.Delete();

                // Crop offsets come from how far the image is panned left or up: a Margin.Left of
                // -150 gives Cropx = 150, and a margin of zero or more gives 0.
                int Cropx = 0, CropY = 0;

                if (this.RefImage.Margin.Left < 0)
                {
                    Cropx = (int)(this.RefImage.Margin.Left * -1);
                }

                if (this.RefImage.Margin.Top < 0)
                {
                    CropY = (int)(this.RefImage.Margin.Top * -1);
                }

                // Resizes the copy to the image's on-screen size, then crops it by the frame's
                // size at the pan offsets. For example, an image shown at 1446 x 813 with margin
                // (-150, -60) in a 900 x 600 frame passes 1446 and 813 to Resize_Image, and 900,
                // 600, 150 and 60 to Crop_Image.
                o_ManagerDAL.Resize_Image(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\slides\\" + slideDirPath + "\\" + newslideGUID + ".png", (int)this.RefImage.Width, (int)this.RefImage.Height, ImageFormat.Png);
                o_ManagerDAL.Crop_Image(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PelroVel\\slides\\" + slideDirPath + "\\" + newslideGUID + ".png", (int)(this.border2.Width), (int)(this.border2.Height), ImageFormat.Png, Cropx, CropY);

                SlidePage_Management o_SlidePageMgr = new SlidePage_Management();
                // Every new slide goes on page 1; if that page's GUID is empty, the slides view is
                // asked to add a page and sync it first.
                c_SlidePage currentslidepage = o_SlidePageMgr.GetSlidePageBy_PageID(1);
                if (currentslidepage.o_pageGuid == "")
                {
                    Model_Global.o_MainWindow.o_SlidesView.AddSlidePageAndSync();
                }


                //****** CREATE SLIDE IN TABLE*******

                Slide_Management slidemngr = new Slide_Management();
                // The fixed page, text and position are stored with the new slide; the id that
                // AddNewSlide returns is kept in o_id so the keyword links below can point to the
                // slide.
                c_Slide newslide = new c_Slide();
                newslide.o_page = 1;
                newslide.o_text = "slide";
                newslide.o_img = newslideGUID + ".png";
                newslide.o_href = "http://homepage.example/";
                newslide.o_dateCreated = DateTime.Now;
                newslide.o_X = 20;
                newslide.o_Y = 40;

                newslide.o_id = slidemngr.AddNewSlide(newslide);

                //*****************


                Keyword_Management keywordManager = new Keyword_Management();

                // Every child of KeywordsGrid is cast to Label, so any other element type throws
                // and ends the save through the outer catch. Only labels whose background string
                // is "#FF292929" are saved; keyword_Click swaps that background on each click. A
                // keyword is linked and added to the slide's list only when AddNewKeyword returns
                // an id above 0.
                foreach (object obk in KeywordsGrid.Children)
                {
                    Label lblKtemp = (Label)obk;
                    if (lblKtemp.Background.ToString() == "#FF292929")
                    {
                        c_Keyword keyword = new c_Keyword();
                        keyword.keyword_name = lblKtemp.Content.ToString();
                        int keyword_id = keywordManager.AddNewKeyword(keyword);
                        if (keyword_id > 0)
                        {
                            c_SlideKeyword newslidekeyword = new c_SlideKeyword();
                            newslidekeyword.keyword_id = keyword_id;
                            newslidekeyword.slide_id = newslide.o_id;
                            newslidekeyword.keyword_name = keyword.keyword_name;
                            keywordManager.AddNewSlideKeyword(newslidekeyword);

                            newslide.o_keywords_list.Add(newslidekeyword);
                        }
                    }
                }

                // Clears the keywords so the next slide starts with none.
                this.additional_keys_list.Clear();
                this.KeywordsGrid.Children.Clear();


                //manage the sync here

                if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
                {
                    if (this.isSync.IsChecked == true)
                    {
                        SyncManager o_SyncManager = new SyncManager();

                        Object param = new object[] { Model_Global.o_currUserSetting.o_User_GUID, newslide, Model_Global.o_MainWindow.o_SlidesView.o_CURR_SlidePage };
                        Thread ot = new Thread(new ParameterizedThreadStart(o_SyncManager.SyncSlide));
                        ot.Start(param);
                    }
                }

                try
                {
                    // Sets the search type to index 1 with the listener turned off, so the change
                    // does not trigger the search handler; any failure here is ignored and the
                    // save continues.
                    Model_Global.o_MainWindow.MainSearchHolder.DisableEventListener();
                    Model_Global.o_MainWindow.MainSearchHolder.cb_Search_For.SelectedIndex = 1;
                    Model_Global.o_MainWindow.MainSearchHolder.EnableEventListener();

                }
                catch
                {
                }

                // Clears the main window and reloads the slides view at page 1, so the new slide
                // appears in the list.
                Model_Global.o_MainWindow.Clean_All_WindowContent();
                Model_Global.o_MainWindow.o_SlidesView.ShowContent();

                Model_Global.o_MainWindow.o_SlidesView.CURR_PAGE = 1;
                Model_Global.o_MainWindow.o_SlidesView.Initialize_SlideView();
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("AddNewLink_Control:AddnewLink_Click", ex.Message, "");
            }
        }
        #endregion

        #region public and private methods

        /// <summary>
        /// Shows the control and sets the main window's isAddNewActive flag; HideContent reverses
        /// both.
        /// </summary>
        public void ShowContent()
        {
            try
            {
                this.Visibility = Visibility.Visible;
                Model_Global.o_MainWindow.isAddNewActive = true;

                ControlState = "VISIBLE";
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("AddNewLink_Control:ShowContent()", ex.Message, "");
            }
        }

        public void HideContent()
        {
            try
            {
                this.Visibility = Visibility.Collapsed;

                Model_Global.o_MainWindow.isAddNewActive = false;

                ControlState = "HIDDEN";
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("AddNewLink_Control:HideContent()", ex.Message, "");
            }
        }

        private void AlignContent()
        {
        }

        #endregion

        /// <summary>
        /// Starts a drag by recording the image margin and the pointer position relative to
        /// border2; MouseMove works from these values until the drag ends.
        /// </summary>
        private void RefImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            move_flag = true;
            Control_Left = RefImage.Margin.Left;
            Control_Top = RefImage.Margin.Top;
            Control_X = (int)e.GetPosition(border2).X;
            Control_Y = (int)e.GetPosition(border2).Y;
        }

        private void RefImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            move_flag = false;
            CheckBounds();
        }

        /// <summary>
        /// The new margin is the margin at the press plus the pointer's movement. For example, a
        /// press at (100, 50) with margin (-200, -80) followed by a move to (130, 40) gives margin
        /// (-170, -90). Bounds are not enforced during the drag; CheckBounds runs when the drag
        /// ends.
        /// </summary>
        private void RefImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (move_flag == true)
            {
                double CooX, CooY;
                Point pt = e.GetPosition(this.border2);
                CooX = pt.X - Control_X;
                CooY = e.GetPosition(this.border2).Y - Control_Y;
                this.RefImage.Margin = new System.Windows.Thickness(Control_Left + CooX, Control_Top + CooY, 0, 0);
            }
        }

        /// <summary>
        /// Pulls the image back so it covers the frame. First a positive left or top margin is set
        /// to 0. Then, if the image's right or bottom edge falls inside the frame, the image is
        /// shifted so that edge meets the frame edge. For example, slide_W 900, width 1446 and Left
        /// -600 give a right edge of 846, so Left becomes 900 - 1446 = -546. If the image is
        /// narrower than the frame, the second rule runs last, so the image ends flush right with a
        /// positive margin; the same holds for height.
        /// </summary>
        private void CheckBounds()
        {
            if (this.RefImage.Margin.Left > 0)
            {
                this.RefImage.Margin = new System.Windows.Thickness(0, this.RefImage.Margin.Top, 0, 0);
            }

            if (this.RefImage.Margin.Top > 0)
            {
                this.RefImage.Margin = new System.Windows.Thickness(this.RefImage.Margin.Left, 0, 0, 0);
            }

            double newRefBgLeft;
            double newRefBgTop;

            newRefBgLeft = (this.slide_W) - (RefImage.Width);

            if ((this.RefImage.Margin.Left + RefImage.Width) < (slide_W))
            {
                this.RefImage.Margin = new System.Windows.Thickness(newRefBgLeft, RefImage.Margin.Top, 0, 0);
            }

            newRefBgTop = (this.slide_H) - (RefImage.Height);

            if ((this.RefImage.Margin.Top + RefImage.Height) < (slide_H))
            {
                this.RefImage.Margin = new System.Windows.Thickness(RefImage.Margin.Left, newRefBgTop, 0, 0);
            }
        }

        /// <summary>
        /// Every slider change rescales the image; Setup_AddLink attaches this handler.
        /// </summary>
        private void ZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ZoomFromSlider();
        }

        /// <summary>
        /// Zooms around the image's center while keeping its aspect ratio. The longer side, or the
        /// height when both sides are equal, is set to its base size plus the slider value. The
        /// margin then moves back by half the size change, and CheckBounds runs. For example, a
        /// 1920 x 1080 image at slider 1050 scales by 1446 / 1920 to 1446 x 813; the shift is (1446
        /// - 1920) / 2 = -237, so Left goes from 0 to 237, and CheckBounds sets it back to 0.
        /// </summary>
        private void ZoomFromSlider()
        {
            try
            {
                double currentWidth = this.RefImage.Width;
                double currentHeight = this.RefImage.Height;

                double scaleFactor = 1;

                if (this.RefImage.Width > this.RefImage.Height)
                {
                    scaleFactor = (this.originalWidth + (int)ZoomSlider1.Value) / RefImage.Width;
                }
                else
                {
                    scaleFactor = (this.originalHeight + (int)ZoomSlider1.Value) / RefImage.Height;
                }

                double newWidth = scaleFactor * RefImage.Width;
                double newHeight = scaleFactor * RefImage.Height;

                RefImage.Width = newWidth;
                RefImage.Height = newHeight;

                double shiftX = (RefImage.Width - currentWidth) / 2;
                double shiftY = (RefImage.Height - currentHeight) / 2;

                RefImage.Margin = new System.Windows.Thickness(RefImage.Margin.Left - shiftX, RefImage.Margin.Top - shiftY, 0, 0);

                CheckBounds();
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("AddNewLink_Control:ZoomFromSlider", ex.Message, "");
            }

        }

        /// <summary>
        /// Leaving the image ends any drag, just as a release does, so panning does not continue
        /// after the pointer leaves.
        /// </summary>
        private void RefImage_MouseLeave(object sender, MouseEventArgs e)
        {
            move_flag = false;
            CheckBounds();
        }

        /// <summary>
        /// Fixed small frame of 320 x 220, which equals the lower limits the timer's minus steps
        /// check against.
        /// </summary>
        private void SmallSlideBtn_Click(object sender, RoutedEventArgs e)
        {
            this.slide_W = 320;
            this.slide_H = 220;

            this.backImage.Width = slide_W;
            this.backImage.Height = slide_H;

            this.border2.Width = slide_W;
            this.border2.Height = slide_H;

            this.ZoomSlider1.Height = border2.Height;

            this.lbl_Sync.Margin = new System.Windows.Thickness(0, this.border2.Margin.Top + this.border2.Height + 10, 0, 0);
            this.isSync.Margin = new System.Windows.Thickness(70, this.border2.Margin.Top + this.border2.Height + 15, 0, 0);

        }

        /// <summary>
        /// Fixed medium frame of 640 x 480.
        /// </summary>
        private void MediumSlideBtn_Click(object sender, RoutedEventArgs e)
        {
            this.slide_W = 640;
            this.slide_H = 480;

            this.backImage.Width = slide_W;
            this.backImage.Height = slide_H;

            this.border2.Width = slide_W;
            this.border2.Height = slide_H;

            this.ZoomSlider1.Height = border2.Height;

            this.lbl_Sync.Margin = new System.Windows.Thickness(0, this.border2.Margin.Top + this.border2.Height + 10, 0, 0);
            this.isSync.Margin = new System.Windows.Thickness(70, this.border2.Margin.Top + this.border2.Height + 15, 0, 0);

        }

        /// <summary>
        /// Restores the frame to three quarters of the settings window, the same size Setup_AddLink
        /// uses.
        /// </summary>
        private void LargeSlideBtn_Click(object sender, RoutedEventArgs e)
        {
            this.slide_W = (int)(Model_Global.GetSettingsWindowWidth() - Model_Global.GetSettingsWindowWidth() / 4);
            this.slide_H = (int)(Model_Global.GetSettingsWindowHeight() - Model_Global.GetSettingsWindowHeight() / 4);

            this.backImage.Width = slide_W;
            this.backImage.Height = slide_H;

            this.border2.Width = slide_W;
            this.border2.Height = slide_H;

            this.ZoomSlider1.Height = border2.Height;

            this.lbl_Sync.Margin = new System.Windows.Thickness(0, this.border2.Margin.Top + this.border2.Height + 10, 0, 0);
            this.isSync.Margin = new System.Windows.Thickness(70, this.border2.Margin.Top + this.border2.Height + 15, 0, 0);
        }

        /// <summary>
        /// Runs every 18 ms while a size button is held and moves one edge by 5 units. The limit is
        /// checked before each step, so a side can pass its limit by up to 4 units. For example, a
        /// width of 322 shrinks to 317, and a width below the upper limit can grow past it by up to
        /// 4. The frame, slider and sync controls are resized on each step; CheckBounds runs only
        /// when the button is released or the pointer leaves.
        /// </summary>
        private void o_effect_Timer_TICK(object sender, System.EventArgs e)
        {
            switch (o_ACTIVE_OBJ)
            {
                case "WIN_WIDTH_MINUS":
                    {
                        int tmpWidth = slide_W;
                        int tmpHeigth = slide_H;

                        // A width of 320 is the lower limit for shrinking.
                        if (tmpWidth > 320)
                        {
                            this.slide_W = this.slide_W - 5;

                            this.backImage.Width = slide_W;
                            this.backImage.Height = slide_H;

                            this.border2.Width = slide_W;
                            this.border2.Height = slide_H;

                            this.ZoomSlider1.Height = border2.Height;

                            this.lbl_Sync.Margin = new System.Windows.Thickness(0, this.border2.Margin.Top + this.border2.Height + 10, 0, 0);
                            this.isSync.Margin = new System.Windows.Thickness(70, this.border2.Margin.Top + this.border2.Height + 15, 0, 0);
                        }

                        break;
                    }
                case "WIN_WIDTH_PLUS":
                    {
                        int tmpWidth = slide_W;
                        int tmpHeigth = slide_H;

                        // The upper limit is the Large frame width, three quarters of the settings
                        // window width.
                        if (tmpWidth < Model_Global.GetSettingsWindowWidth() - Model_Global.GetSettingsWindowWidth()/4)
                        {

                            this.slide_W = this.slide_W + 5;

                            this.backImage.Width = slide_W;
                            this.backImage.Height = slide_H;

                            this.border2.Width = slide_W;
                            this.border2.Height = slide_H;

                            this.ZoomSlider1.Height = border2.Height;

                            this.lbl_Sync.Margin = new System.Windows.Thickness(0, this.border2.Margin.Top + this.border2.Height + 10, 0, 0);
                            this.isSync.Margin = new System.Windows.Thickness(70, this.border2.Margin.Top + this.border2.Height + 15, 0, 0);

                        }

                        break;
                    }
                case "WIN_HEIGHT_MINUS":
                    {


                        int tmpWidth = slide_W;
                        int tmpHeigth = slide_H;

                        // A height of 220 is the lower limit for shrinking.
                        if (tmpHeigth > 220)
                        {
                            this.slide_H = this.slide_H - 5;

                            this.backImage.Width = slide_W;
                            this.backImage.Height = slide_H;

                            this.border2.Width = slide_W;
                            this.border2.Height = slide_H;

                            this.ZoomSlider1.Height = border2.Height;

                            this.lbl_Sync.Margin = new System.Windows.Thickness(0, this.border2.Margin.Top + this.border2.Height + 10, 0, 0);
                            this.isSync.Margin = new System.Windows.Thickness(70, this.border2.Margin.Top + this.border2.Height + 15, 0, 0);
                        }

                        break;
                    }

                case "WIN_HEIGHT_PLUS":
                    {


                        int tmpWidth = slide_W;
                        int tmpHeigth = slide_H;

                        // The upper limit is the Large frame height, three quarters of the
                        // settings window height.
                        if (tmpHeigth < Model_Global.GetSettingsWindowHeight() - Model_Global.GetSettingsWindowHeight()/4)
                        {

                            this.slide_H = this.slide_H + 5;

                            this.backImage.Width = slide_W;
                            this.backImage.Height = slide_H;

                            this.border2.Width = slide_W;
                            this.border2.Height = slide_H;

                            this.ZoomSlider1.Height = border2.Height;

                            this.lbl_Sync.Margin = new System.Windows.Thickness(0, this.border2.Margin.Top + this.border2.Height + 10, 0, 0);
                            this.isSync.Margin = new System.Windows.Thickness(70, this.border2.Margin.Top + this.border2.Height + 15, 0, 0);
                        }
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Pressing a size button sets the direction and starts the timer; the matching release or
        /// leave handler stops it.
        /// </summary>
        private void SizeSlideMinus_H_Btn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "WIN_HEIGHT_MINUS";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        /// <summary>
        /// Stops the resize and clears the direction, then re-fits the image, because the new frame
        /// size may have left an uncovered gap.
        /// </summary>
        private void SizeSlideMinus_H_Btn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;

            CheckBounds();
        }

        /// <summary>
        /// Same stop-and-refit as the release handlers, so a press that leaves the button does not
        /// keep resizing.
        /// </summary>
        private void SizeSlideMinusBtn_W_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;

            CheckBounds();
        }

        private void SizeSlidePlus_H_Btn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "WIN_HEIGHT_PLUS";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void SizeSlidePlus_H_Btn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;

            CheckBounds();
        }

        private void SizeSlidePlus_H_Btn_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;

            CheckBounds();
        }

        /// <summary>
        /// Takes RoutedEventArgs, unlike the other press handlers, and otherwise starts a width
        /// decrease in the same way.
        /// </summary>
        private void SizeSlideMinus_W_Btn_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            o_ACTIVE_OBJ = "WIN_WIDTH_MINUS";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void SizeSlideMinus_W_Btn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;

            CheckBounds();
        }

        private void SizeSlideMinus_W_Btn_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;

            CheckBounds();
        }

        private void SizeSlidePlus_W_Btn_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            o_ACTIVE_OBJ = "WIN_WIDTH_PLUS";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void SizeSlidePlus_W_Btn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;

            CheckBounds();
        }

        private void SizeSlidePlus_W_Btn_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;

            CheckBounds();
        }

        // manage additional keywords
        List<string> additional_keys_list = new List<string>();

        /// <summary>
        /// Adds a clickable keyword label to KeywordsGrid. It starts with the 292929 background, so
        /// the first click in keyword_Click swaps it to the transparent brush and a second click
        /// swaps it back. At save time, only labels whose background reads "#FF292929" are stored.
        /// </summary>
        private void AddAdditionalKeyword(string item_to_add)
        {
            Label addkw_lbl = new Label();
            addkw_lbl.VerticalAlignment = VerticalAlignment.Top;
            addkw_lbl.HorizontalAlignment = HorizontalAlignment.Left;

            addkw_lbl.Margin = new System.Windows.Thickness(3, 3, 0, 0);
            addkw_lbl.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
            addkw_lbl.Background = Brush_Manager.BRUSH_Gray_292929();

            addkw_lbl.Content = item_to_add;
            addkw_lbl.Cursor = System.Windows.Input.Cursors.Hand;
            addkw_lbl.MouseUp += new MouseButtonEventHandler(keyword_Click);

            KeywordsGrid.Children.Add(addkw_lbl);

        }

        /// <summary>
        /// Toggles the label's selection: a "#00FFFFFF" background becomes the 292929 brush, and
        /// any other background becomes the transparent brush.
        /// </summary>
        protected void keyword_Click(object sender, EventArgs e)
        {
            Label addkw_lbl = (Label)sender;

            if (addkw_lbl.Background.ToString() == "#00FFFFFF")
            {
                addkw_lbl.Background = Brush_Manager.BRUSH_Gray_292929();
            }
            else
            {
                addkw_lbl.Background = Brush_Manager.BRUSH_Transparent_FFFFFF();
            }
        }

        private void CancelAddNewKeywordButton_Click(object sender, RoutedEventArgs e)
        {
            this.AddNewKeyword_txt.Text = "";
        }

        /// <summary>
        /// Adds the typed text as a new keyword label. Only an empty box or a single space is
        /// rejected, and that path leaves the text in place. Duplicates are found by exact,
        /// case-sensitive comparison against additional_keys_list, so "Map" and "map" both get
        /// added. The box is cleared after an add and after a skipped duplicate.
        /// </summary>
        private void AddNewKeywordButton_Click(object sender, RoutedEventArgs e)
        {
            bool do_not_add = false;

            if (this.AddNewKeyword_txt.Text == "" || this.AddNewKeyword_txt.Text == " ")
                return;
            else
            {
                foreach (string o_str in additional_keys_list)
                {
                    if (o_str == this.AddNewKeyword_txt.Text)
                    {
                        do_not_add = true;
                    }
                }

                if (do_not_add == false)
                {
                    additional_keys_list.Add(this.AddNewKeyword_txt.Text);
                    AddAdditionalKeyword(this.AddNewKeyword_txt.Text);
                }

            }


            this.AddNewKeyword_txt.Text = "";
        }
    }
}
