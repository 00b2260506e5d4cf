/*
 * Drives the "add new link" panel: it fills the form from a pasted URL and a screenshot file, then
 * saves the link with its category, keywords, browser, expiry and value. Setup_AddLink must run
 * after o_newLinkText is set. It resets the form, derives a name from the URL and loads the
 * screenshot for framing. It also starts a one-shot timer whose tick fetches the page in the
 * background and replaces the name with the page title. The user frames the screenshot by dragging
 * and zooming, and picks keywords, which are built from the name. The add button then crops the
 * image, writes the link, category and keywords through the data managers, and resets the main
 * window's links view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Threading;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;
using PelroVel_DAL;

namespace NS_PelroVel
{
    /// <summary>
    /// Interaction logic for AddNewLink_Control.xaml
    /// </summary>
    public partial class AddNewLink_Control : UserControl
    {
        public string o_newLinkText
        {
            get { return _newLinkText; }
            set { _newLinkText = value; }
        }

        /// <summary>
        /// Thread field not referenced by any of the methods here.
        /// </summary>
        Thread webBrowser_thread;

        /// <summary>
        /// Backing store for o_newLinkText, the URL to add; Setup_AddLink reads it, Cancel_Click
        /// clears it, and the save handler overwrites it with whatever is in href_text.
        /// </summary>
        private string _newLinkText = "";

        /// <summary>
        /// Holds "VISIBLE" or "HIDDEN", kept in step with Visibility by ShowContent and
        /// HideContent.
        /// </summary>
        public string ControlState = "HIDDEN";

        //dragging variables
        private bool move_flag = false;
        /// <summary>
        /// Mouse position, relative to border2, when a drag of the screenshot began;
        /// RefImage_MouseMove measures movement from here.
        /// </summary>
        private double Control_X;
        private double Control_Y;
        /// <summary>
        /// Screenshot margin when the drag began, so each move sets an absolute margin instead of
        /// adding up small steps.
        /// </summary>
        private double Control_Top;
        private double Control_Left;

        //zooming variables
        private int originalWidth = 396;
        /// <summary>
        /// Base length of the screenshot's longer side when zooming; ZoomFromSlider adds the slider
        /// value to it.
        /// </summary>
        private int originalHeight = 276;

        //Keywords 
        private List<string> additional_keys_list = new List<string>();

        // content size
        private int CONTENT_WIDTH = 520;
        /// <summary>
        /// Panel size used by AlignContent to centre-weight the panel inside the window.
        /// </summary>
        private int CONTENT_HEIGHT = 430;

        //temp variables
        private string o_linkName_TMP = "";

        /// <summary>
        /// Windows Forms timer, so Tick is raised on the thread that started it; that is why the
        /// title fetch starts from the UI thread.
        /// </summary>
        System.Windows.Forms.Timer _thread_Timer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Empty means no browser was picked, and the saved link's o_browser is then left as c_Link
        /// sets it.
        /// </summary>
        protected string selected_Browser = "";


        /// <summary>
        /// constructor
        /// </summary>
        public AddNewLink_Control() 
        {
            // Builds the XAML-defined children, which all other members use by name.
            InitializeComponent();
        }




        /// <summary>
        /// On page loaded
        /// </summary>
        void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Sizes the backdrop to the current window size from the global settings;
            // Setup_AddLink repeats this each time the panel is opened.
            this.mainBack.Width = Model_Global.GetSettingsWindowWidth();
            this.mainBack.Height = Model_Global.GetSettingsWindowHeight(); 
        }


        /// <summary>
        /// clean up client for now link
        /// </summary>
        private void CleanupControl()
        {
            // back to normal if it was in retry state
            AddNewLinkMainCont.Opacity = 1;
            
            // TextBox Clean up
            this.textBox1.Text = "";

            // Comboboxes Clean up
            this.comboBox1.SelectedIndex = 0;

            // Cat textbox Clean up
            this.o_NewCatTextBox.Text = "";
            // Shows the category list again in case the previous session left the new-category
            // text box in view.
            this.comboBox1.Visibility = Visibility.Visible;
            this.o_NewCatTextBox.Visibility = Visibility.Hidden;

            this.cat_text_filter.Text = "";

            //Label Clean up
            this.HeaderName.Content = "";

            //Slider clean up
            this.ZoomSlider1.Value = 30;  // zoom to 100%

            // Dims every browser icon and forgets the pick, so a new link starts with no browser
            // chosen.
            this.TurnOffAllBrowsers();
            this.selected_Browser = "";

            // Retry label clean up
            this.AddnewLinkBtn.Content = "Add new Link";
            // Restores the button from the "Wait..." state set by the mouse-down handler.
            this.AddnewLinkBtn.IsEnabled = true;
            this.href_text.Visibility = Visibility.Visible;

            // isSync update
            this.isSync.IsChecked = false;
            // Disabled here; Setup_AddLink enables it again only when sync is on in the user
            // settings.
            this.isSync.IsEnabled = false;

            // value clean up
            this.ValueTxt.Text = "";

            // loader clean up
            this.Loader.Visibility = Visibility.Hidden;
            // The loader is moved to the centre when shown, so its margin is reset with it.
            this.Loader.Margin = new Thickness(0,0,0,0);

            // Rebuilds the expiry list from scratch on each cleanup, so items never pile up across
            // sessions. The Tag holds the day count as an int, with -1 for "Never". The save
            // handler unboxes it with (int) and adds that many days.
            this.expCont.Items.Clear();

            ComboBoxItem cbi_new = new ComboBoxItem();
            cbi_new.Content = "Never";
            cbi_new.Tag = -1;
            cbi_new.Foreground = Brush_Manager.BRUSH_DropDownBlack();
            expCont.Items.Add(cbi_new);


            cbi_new = new ComboBoxItem();
            cbi_new.Content = "1 day";
            cbi_new.Tag = 1;
            cbi_new.Foreground = Brush_Manager.BRUSH_DropDownBlack();
            expCont.Items.Add(cbi_new);

            // Adds 2 to 29 days, so the list holds 30 items in all: "Never", "1 day" and 28 more.
            for (int i1 = 2; i1 < 30; i1++)
            {
                cbi_new = new ComboBoxItem();
                cbi_new.Content = i1.ToString() +" days";
                cbi_new.Tag = i1;
                cbi_new.Foreground = Brush_Manager.BRUSH_DropDownBlack();

                expCont.Items.Add(cbi_new);
            }

            // Need to just Clear all keys
            additional_keys_list.Clear();
        }




        /// <summary>
        /// Method which setup screen
        /// </summary>
        public void Setup_AddLink()
        {
            // Order matters: cleanup first so old state is gone, then the new URL, name, image,
            // browsers and sync state are laid on top. Any exception is logged, and the panel is
            // left as far as it got.
            try
            {
                //Cleanup Control
                this.CleanupControl();


                this.AlignContent();

                //size
                this.mainBack.Width = Model_Global.GetSettingsWindowWidth();
                this.mainBack.Height = Model_Global.GetSettingsWindowHeight();  

                //fetch href from clipboard
                this.href_text.Text = o_newLinkText;

                // fill out category list
                Common.ComboBox_Assign_LinkCategories(ref this.comboBox1);

                // fetch name for link from href
                o_linkName_TMP = o_newLinkText.Replace("https://", "").Replace("http://", "");

                // Example: a URL of 100 characters without its scheme is cut to its first 80. If
                // the 80th character is '/', that slash is then dropped as well. An empty URL
                // skips both steps, so indexing the last character never runs on an empty string.
                if (o_linkName_TMP.Length > 0)
                {
                    if (o_linkName_TMP.Length > 80)
                    {
                        o_linkName_TMP = o_linkName_TMP.Substring(0, 80);
                    }

                    //remove ending "/" 
                    if (o_linkName_TMP[o_linkName_TMP.Length - 1] == '/')
                    {
                        o_linkName_TMP = o_linkName_TMP.Substring(0, o_linkName_TMP.Length - 1);
                    }
                }



                // populate the fields
                this.textBox1.Text = o_linkName_TMP;
                // Setting textBox1.Text here also raises textBox1_TextChanged, which builds the
                // keyword labels from this name.
                this.HeaderName.Content = this.o_linkName_TMP;

                // setup thread timer
                _thread_Timer = new System.Windows.Forms.Timer();
                // Fires once after 1.2 seconds. The tick handler stops the timer, so a single page
                // request is sent per setup.
                _thread_Timer.Interval = 1200;
                _thread_Timer.Enabled = true;
                _thread_Timer.Tick += new EventHandler(_thread_Timer_Tick);

                // image ref
                try
                {
                    // The screenshot is read from a fixed path under the user's documents folder;
                    // the save handler copies and deletes this same file.
                    string app_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                    string object_str = app_path + @"\PelroVel\imgs\" + "printscreen.png";

                    BitmapImage biImg = new BitmapImage();
                    // CacheOption OnLoad makes EndInit read the whole file into memory. The stream
                    // can then be closed by the using block, and the file is not held open. This
                    // matters because the save handler later copies and deletes it.
                    using (var stream = System.IO.File.OpenRead(object_str))
                    {
                        biImg.BeginInit();
                        biImg.StreamSource = stream;
                        biImg.CacheOption = BitmapCacheOption.OnLoad;
                        biImg.EndInit();
                    }
                    this.RefImage.Source = biImg;

                    // Fits the longer side into a 450-wide or 250-high box. Example: 1920x1080
                    // gives ratio 450/1920 = 0.234, so 450x253. A portrait 800x1000 gives 250/1000
                    // = 0.25, so 200x250.
                    double ratio_forImg = 1;
                    if (biImg.Width > biImg.Height)
                    {
                        ratio_forImg = (450.0) / biImg.Width;
                    }
                    else
                    {
                        ratio_forImg = (250.0) / biImg.Height;
                    }

                    double width_new = ratio_forImg * biImg.Width;
                    double height_new = ratio_forImg * biImg.Height;

                    this.RefImage.Width = width_new;
                    this.RefImage.Height = height_new;

                    //now we need to setup slider for image resize
                    // Detached first, so setting up again does not attach it twice.
                    this.ZoomSlider1.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(ZoomSlider_ValueChanged);
                    this.ZoomSlider1.ValueChanged += new RoutedPropertyChangedEventHandler<double>(ZoomSlider_ValueChanged);

                }
                catch (Exception ex)
                {
                    // A missing or unreadable screenshot is only logged; the rest of the setup
                    // still runs.
                    ErrorWriter.WriteError("AddNewLink_Control:Load Image Exception", ex.Message, "");
                }


                // setup available browsers
                this.SetupBrowsers();


                //sync
                if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
                {
                    // The checkbox is usable only when sync is enabled and a user GUID exists; the
                    // save handler checks the same pair again before syncing.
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
                ErrorWriter.WriteError("AddNewLink_Control:UserControl_Loaded", ex.Message, "");
            }

           
        }




        /// <summary>
        /// Stops the timer before the request so this handler cannot run again for the same setup.
        /// It then reads o_newLinkText as it is at tick time.
        /// </summary>
        protected void _thread_Timer_Tick(object sender, EventArgs e)
        {
            _thread_Timer.Stop();
            _thread_Timer.Enabled = false;

            // start thread and send request.
            StartWebRequest(this.o_newLinkText);

        }




        /// <summary>
        /// Sends an asynchronous GET; FinishWebRequest runs when the response arrives. A URL that
        /// cannot form a request throws here, and that is swallowed, so the name from the URL
        /// stays.
        /// </summary>
        private void StartWebRequest(string p_url)
        {
            try
            {
                HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(p_url);
                httpRequest.BeginGetResponse(new AsyncCallback(FinishWebRequest), httpRequest);
            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Runs on a thread-pool thread, not the UI thread. It reads the whole body, takes the text
        /// between "&lt;title" and "&lt;/title&gt;", strips line breaks and tabs, and caps it at
        /// 300 characters. Only then does it post it to the UI.
        /// </summary>
        private void FinishWebRequest(IAsyncResult result)
        {
            try
            {
                HttpWebResponse rsp = (result.AsyncState as HttpWebRequest).EndGetResponse(result) as HttpWebResponse;

                // Read rsponse stream.
                Stream readStream = rsp.GetResponseStream();

                //save to string

                string ret = "";

                // The body is decoded in 1024-byte chunks and appended to one string.
                Byte[] buff = new byte[1024];
                int count = 0;
                while ((count = readStream.Read(buff, 0, buff.Length)) > 0)
                {
                    ret += Encoding.UTF8.GetString(buff, 0, count);
                }

                // 7 is the length of "<title>", so p1 points just past that tag. With no "<title"
                // in the page, p1 becomes 6 and p2 becomes -1. Substring then throws, and the
                // catch leaves the name as it was.
                int p1 = ret.IndexOf("<title") + 7;
                int p2 = ret.IndexOf("</title>");

                ret = ret.Substring(p1, p2 - p1);

                //Remove new lines (for sites with strange/titles:
                ret = ret.Replace(Environment.NewLine, "");
                ret = ret.Replace("\n", string.Empty);
                ret = ret.Replace("\r", string.Empty);
                ret = ret.Replace("\t", string.Empty);

                if (ret.Length > 300)
                {
                    ret = ret.Substring(0, 300);
                }


                //do - anim. - load title
                Action act = delegate()
                {
                    //update title
                    this.textBox1.Text = ret;
                    this.HeaderName.Content = ret;

                };

                // Dispatcher.Invoke runs the update on the UI thread, since WPF controls may only
                // be touched there. The new title also rebuilds the keyword labels through
                // textBox1_TextChanged.
                Dispatcher.Invoke(act);

                return;
            }
            catch (Exception) 
            {
            }
            
        }





        /// <summary>
        /// Leaves without saving: it clears the pending URL, brings the links view back, hides this
        /// panel and resets the form.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                o_newLinkText = "";

                // show views
                Model_Global.o_MainWindow.o_LinksView.ShowContent();
                this.HideContent();

                //cleanup
                this.CleanupControl();
            }
            catch (Exception)
            {
                ErrorWriter.WriteError("AddNewLink_Control:Cancel_Click", "Cancel_Click", "");
            }

        }





        /// <summary>
        /// Runs on press, before the release handler that does the saving, so the "Wait..." text,
        /// dimming and loader are in place while the save runs.
        /// </summary>
        private void AddnewLinkBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.AddnewLinkBtn.Content = "Wait...";
            this.AddNewLinkMainCont.Opacity = 0.25;

            // Places the loader about at the window centre, 50 left and 20 up from the exact
            // middle.
            this.Loader.Margin = new Thickness((Model_Global.GetSettingsWindowWidth()/2) - 50, (Model_Global.GetSettingsWindowHeight()/2) - 20,0,0);

            this.Loader.Visibility = Visibility.Visible;
        }




        /// <summary>
        /// Saves the link on button release. The steps run in order: crop the screenshot, build the
        /// link and its category, save it, attach keywords, start sync, then reset the links view.
        /// Any exception is logged, the wait state is lifted, and the panel stays open.
        /// </summary>
        private void AddnewLinkBtn_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image_Resize_Manager imageResizer = new Image_Resize_Manager();
                // RefImage is removed from the grid before the screenshot file is copied and
                // deleted below.
                this.MainGrid1.Children.Remove(RefImage);

                // update link order
                Link_Manager LinkMan = new Link_Manager();
                // Called before the new link is saved with order 1.
                LinkMan.UpdateLinkOrder();

                // fetch info.
                this.o_newLinkText = href_text.Text;
                // The link text is taken from textBox1 and capped at 400 characters; the URL comes
                // from href_text, so edits made there are saved.
                string newLinkText = textBox1.Text;

                if (newLinkText.Length > 400)
                {
                    newLinkText = newLinkText.Substring(0, 400);
                }


                //copy temp file name to new
                string app_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                // The screenshot gets a fresh GUID file name, so each link owns its own image
                // file; the shared screenshot file is then deleted.
                string filename = Guid.NewGuid().ToString();
                FileInfo fileInfo = new FileInfo(app_path + @"\PelroVel\imgs\printscreen.png");
                fileInfo.CopyTo(app_path + @"\PelroVel\imgs\" + filename + ".png");
                fileInfo.Delete();



                // A negative margin means the image is shifted left or up past the 360x200 frame.
                // Its size becomes the crop offset, so the crop starts at the part the user sees.
                // A margin of 0 gives offset 0.
                int left_diff = 0;
                int top_diff = 0;

                if (this.RefImage.Margin.Left < 0)
                {
                    left_diff = ((int)this.RefImage.Margin.Left) * (-1);
                }

                if (this.RefImage.Margin.Top < 0)
                {
                    top_diff = ((int)this.RefImage.Margin.Top) * (-1);
                }

                //resize - image
                // First resize the file to its on-screen size, so the offsets and the 360x200 crop
                // line up with what the user framed. For example, 526x296 at margin (-83,-48) is
                // cropped at (83,48), then shrunk to 180x100.
                bool r_resize = imageResizer.Resize_Image(app_path + @"\PelroVel\imgs\" + filename + ".png", (int)this.RefImage.Width, (int)this.RefImage.Height, System.Drawing.Imaging.ImageFormat.Png);


                //crop top image - image
                r_resize = imageResizer.Crop_Image(app_path + @"\PelroVel\imgs\" + filename + ".png", 360, 200, System.Drawing.Imaging.ImageFormat.Png, left_diff, top_diff);


                //resize final - for performance
                r_resize = imageResizer.Resize_Image(app_path + @"\PelroVel\imgs\" + filename + ".png", 180, 100, System.Drawing.Imaging.ImageFormat.Png);



                //update state object
                c_Link linkToAdd = new c_Link();
                linkToAdd.o_href = this.o_newLinkText;
                linkToAdd.o_text = newLinkText;
                
                // Only the last resize result is checked; if it failed the link gets the default
                // image name.
                if (r_resize)
                {
                    linkToAdd.o_img = filename + ".png";
                }
                else
                {
                    linkToAdd.o_img = "Fav-LinksDefault.png";
                }
                
                linkToAdd.o_dateCreated = DateTime.Now;
                linkToAdd.o_order = 1;



                /*
                 * if profile id is assigned to Category, then category before that.
                 * */

                c_Category linkCat = new c_Category();

                // Category choice: Tag -1 is the "new category" item. Any other Tag is either a
                // profile, shown with the red-font brush, or an existing category id. If the
                // new-category box is empty, no category or profile is set here.
                ComboBoxItem selectedItem = (ComboBoxItem)this.comboBox1.SelectedItem;
                if (selectedItem != null)
                {

                    //assign cat
                    if ((int)selectedItem.Tag != -1)
                    {
                        // check if redfont 
                        if (selectedItem.Foreground == Brush_Manager.BRUSH_List_RedFont())
                        {
                            // For a profile, the link gets category 0 and stores the Tag as its
                            // profile id.
                            linkToAdd.o_category = 0;

                            linkToAdd.o_profile_id = (int)selectedItem.Tag;
                        }
                        else
                        {
                            linkToAdd.o_category = (int)selectedItem.Tag;

                            Category_Manager catMan_level = new Category_Manager();
                            // For a real category, the link takes on that category's profile id.
                            linkToAdd.o_profile_id = catMan_level.GetCategoryByID(linkToAdd.o_category).o_profile_id;
                        }
                        
                        
                    }
                    else
                    {
                        if (this.o_NewCatTextBox.Text != "")
                        {
                            //copy image

                            string filename_cat_copy = Guid.NewGuid().ToString();
                            // The new category gets its own copy of the link's image, under
                            // another GUID name, so the two records do not share one file.
                            FileInfo fileInfo_cat = new FileInfo(app_path + @"\PelroVel\imgs\" + linkToAdd.o_img);
                            fileInfo_cat.CopyTo(app_path + @"\PelroVel\imgs\" + filename_cat_copy + ".png");
                            
                            //creat cat obj
                            c_Category newCategory = new c_Category();
                            newCategory.o_img = filename_cat_copy + ".png";
                            newCategory.o_name = o_NewCatTextBox.Text;
                            newCategory.o_dateCreated = DateTime.Now;
                            newCategory.o_order = 1;

                            Category_Manager newCatMan = new Category_Manager();

                            //get categories to refresh order
                            List<c_Category> r_categories = newCatMan.GetCategoriesList("CustomOrder", "0");

                            if (r_categories.Count > 0)
                            {
                                newCatMan.UpdateCategoryOrder(newCategory, r_categories[0]);
                            }


                            // add newCat
                            linkToAdd.o_category = newCatMan.AddNewCategory(newCategory);
                            Model_Global.o_MainWindow.o_CategoriesView.ReInitialize_PagingButtons();
                            Model_Global.o_MainWindow.o_CategoriesView.FillOutCategories_Manager();

                            linkCat = newCategory;

                            /*
                             * Update profile id in link
                             * */
                            linkToAdd.o_profile_id = linkCat.o_profile_id;

                        }

                    }
                   
                }

                // browsers
                if (this.selected_Browser != "")
                {
                    // Empty means no icon was clicked, so o_browser is left untouched.
                    linkToAdd.o_browser = this.selected_Browser;
                }

                // value for link
                //  - check for teh expiration
                DateTime expire_time = new DateTime(1900, 1, 1);

                // 1900-01-01 stands for no expiry, used for "Never" (Tag -1) or no selection. Any
                // positive Tag adds that many days to now; for example, Tag 7 expires one week
                // from the moment of saving.
                ComboBoxItem selectedItem_exp = (ComboBoxItem)this.expCont.SelectedItem;
                if (selectedItem_exp != null)
                {
                    if ((int)selectedItem_exp.Tag > 0)
                    {
                        expire_time = DateTime.Now.AddDays((int)selectedItem_exp.Tag);
                    }
                }


                linkToAdd.o_dateExipred = expire_time;

                // chek value
                double value_temp = 0;
                // A value that does not parse, including an empty box, leaves o_value as c_Link
                // sets it.
                if (Double.TryParse(this.ValueTxt.Text, out value_temp))
                {
                    linkToAdd.o_value = value_temp;
                }


                //now save link
                Link_Manager lnkMan = new Link_Manager();
                // The id returned by AddNewLink is needed next to tie keywords to this link.
                linkToAdd.o_id = lnkMan.AddNewLink(linkToAdd);


                //now Keywords process
                /*
                 * Here we need to add Keywords and last - Keywords link 
                 */

                Keyword_Management keyMan = new Keyword_Management();

                // Only selected keyword labels are saved: those whose background prints as the
                // string below. Every child of KeywordsGrid is cast to Label. A keyword is linked
                // only when AddNewKeyword returns an id above 0. It is also added to the link's
                // own keyword list.
                foreach (object child in KeywordsGrid.Children)
                {
                    Label tmpLbl = (Label)child;

                    if (tmpLbl.Background.ToString() == "#FF2E2E2E")
                    {
                        c_Keyword tmp_keyword = new c_Keyword();
                        tmp_keyword.keyword_name = tmpLbl.Content.ToString();

                        int n_id = keyMan.AddNewKeyword(tmp_keyword);
                        if (n_id > 0)
                        {
                            c_LinkKeyword new_linkkeyword = new c_LinkKeyword();
                            new_linkkeyword.keyword_id = n_id;
                            new_linkkeyword.link_id = linkToAdd.o_id;
                            new_linkkeyword.keyword_name = tmp_keyword.keyword_name;

                            keyMan.AddNewLinkKeyword(new_linkkeyword);

                            // refresh default view
                            linkToAdd.o_keywords_list.Add(new_linkkeyword);
                        }
                        
                    }
                    
                }


                //sync
                if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
                {
                    // Sync runs on its own thread so the UI does not wait for it. The thread
                    // receives an object array holding the user GUID and the new link.
                    if (this.isSync.IsChecked == true)
                    {
                        SyncManager sync = new SyncManager();
                        object[] syncParams = { Model_Global.o_currUserSetting.o_User_GUID, linkToAdd };
                        Thread thrd = new Thread(new ParameterizedThreadStart(sync.SyncSingleFile));
                        thrd.Start(syncParams);
                    }
                }




                // refresh links - links view
                try
                {
                    // The search box is reset to its first entry with its listener turned off, so
                    // the reset does not start a search of its own before the state below is set.
                    Model_Global.o_MainWindow.MainSearchHolder.DisableEventListener();
                    Model_Global.o_MainWindow.MainSearchHolder.cb_Search_For.SelectedIndex = 0;
                    Model_Global.o_MainWindow.MainSearchHolder.EnableEventListener();
                }
                catch { }
                    

                // refresh keywords - keyword view
                Model_Global.o_MainWindow.o_KeywordsView.Initialize_KeywordsView();

                //set default state
                Model_Global.o_MainWindow.o_LinksView.CURR_STATE_searchString = "";
                // Clears search text, category and range filters and goes to page 1, so the refill
                // below lists all links and shows the new one.
                Model_Global.o_MainWindow.o_LinksView.CURR_STATE_categoryID = 0;
                Model_Global.o_MainWindow.o_LinksView.CURR_RANGE_FROM = -1;
                Model_Global.o_MainWindow.o_LinksView.CURR_RANGE_TO = -1;
                Model_Global.o_MainWindow.o_LinksView.CURR_PAGE = 1;


                //refresh current links !!!
                Model_Global.o_MainWindow.o_LinksView.FillOutList_Manager();

                //show normal content
                Model_Global.o_MainWindow.o_LinksView.ShowContent();
                // Hidden only after the links view is shown again, so the main window is never
                // left with neither view visible.
                this.HideContent();

                //re-init paging 
                Model_Global.o_MainWindow.o_LinksView.ReInitialize_PagingButtons();     

                //activate page 1
                Model_Global.o_MainWindow.o_LinksView.Paging_ActivatePage(1);




            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("AddNewLink_Control:AddnewLink_Click", ex.Message, "");

                // The link was not saved: the wait state is lifted so the user can try again.
                this.AddnewLinkBtn.Content = "Add new Link";
                this.AddNewLinkMainCont.Opacity = 1;
                this.Loader.Visibility = Visibility.Hidden;
            }
            
        }





        /// <summary>
        /// The item with Tag -1 is the "new category" entry: choosing it swaps the list for a text
        /// box and a back button. Any other item restores the list.
        /// </summary>
        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                ComboBoxItem selectedItem = (ComboBoxItem)this.comboBox1.SelectedItem;
                if (selectedItem != null)
                {
                    if ((int)selectedItem.Tag == -1)
                    {
                        this.comboBox1.Visibility = Visibility.Hidden;
                        this.o_NewCatTextBox.Visibility = Visibility.Visible;
                        this.NewCat_BackBtn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.comboBox1.Visibility = Visibility.Visible;
                        this.o_NewCatTextBox.Visibility = Visibility.Hidden;
                        this.NewCat_BackBtn.Visibility = Visibility.Hidden;
                    }

                }


            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("AddNewLink_Control:comboBox1_SelectionChanged", ex.Message, "");
            }
        }





        /// <summary>
        /// Goes back from the new-category text box to the list. Selecting index 0 also raises
        /// comboBox1_SelectionChanged when the index changes.
        /// </summary>
        private void NewCat_BackBtn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.comboBox1.Visibility = Visibility.Visible;
            this.o_NewCatTextBox.Visibility = Visibility.Hidden;
            this.NewCat_BackBtn.Visibility = Visibility.Hidden;

            this.comboBox1.SelectedIndex = 0;
        }




        /// <summary>
        /// Starts a drag by recording the mouse position relative to border2 and the image's
        /// current margin.
        /// </summary>
        private void RefImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.move_flag = true;
            this.Control_Left = RefImage.Margin.Left;
            this.Control_Top = RefImage.Margin.Top;

            this.Control_X = (int)e.GetPosition(border2).X;
            this.Control_Y = (int)e.GetPosition(border2).Y;
        }




        /// <summary>
        /// Ends the drag and pulls the image back so it covers the frame.
        /// </summary>
        private void RefImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.move_flag = false;
            this.CheckBounds();
        }




        /// <summary>
        /// While dragging, the margin is the start margin plus the mouse movement since the press.
        /// Example: a start of (-40,-20) and a move of (+15,-5) give (-25,-25). Bounds are applied
        /// only on release or leave.
        /// </summary>
        private void RefImage_MouseMove(object sender, MouseEventArgs e)
        {
            if (move_flag == true)
            {
                Point pos = e.GetPosition(border2);
                double dif_left = pos.X - this.Control_X;
                double dif_top = e.GetPosition(border2).Y - this.Control_Y;

                RefImage.Margin = new Thickness(this.Control_Left + dif_left, this.Control_Top + dif_top, 0, 0);

            }
        }




        /// <summary>
        /// Keeps the screenshot covering a 360x200 frame. The left and top margins may not be above
        /// 0, and the right and bottom edges may not fall short of 360 and 200. Example: width 426
        /// at left -100 has its right edge at 326, so left becomes 360-426 = -66. An image narrower
        /// than 360 ends with a positive left margin, because the right-edge rule runs last.
        /// </summary>
        private void CheckBounds()
        {
            // edges of maximum shifting

            //left
            if (RefImage.Margin.Left > 0)
            {
                RefImage.Margin = new Thickness(0, RefImage.Margin.Top, 0, 0);
            }

            if (RefImage.Margin.Top > 0)
            {
                RefImage.Margin = new Thickness(RefImage.Margin.Left, 0, 0, 0);
            }

            // The bound is computed before the checks below, but RefImage.Width does not change
            // inside this method, so it stays correct.
            double bound_left1 = 360 - RefImage.Width;
            if ((RefImage.Margin.Left + RefImage.Width) < 360)
            {
                RefImage.Margin = new Thickness(bound_left1, RefImage.Margin.Top, 0, 0);
            }


            double bound_top1 = 200 - RefImage.Height;
            if ((RefImage.Margin.Top + RefImage.Height) < 200)
            {
                RefImage.Margin = new Thickness(RefImage.Margin.Left, bound_top1, 0, 0);
            }
        }




        /// <summary>
        /// Attached in Setup_AddLink after the image loads, so zooming has no effect while no
        /// screenshot has been loaded.
        /// </summary>
        private void ZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.ZoomFromSlider();
        }




        /// <summary>
        /// Sets the longer side to the base size plus the slider value and scales the other side by
        /// the same ratio. It then moves the margin back by half the growth, so the image grows
        /// around its centre. Example: 450x253 with slider 130 gives ratio 526/450 = 1.169, so
        /// 526x296. The growth is 76x43, so the margin moves by (-38,-21.5) before bounds are
        /// applied.
        /// </summary>
        private void ZoomFromSlider()
        {

            try
            {
                double before_x = RefImage.Width;
                double before_y = RefImage.Height;

                double ratio_forImg = 1;
                if (RefImage.Width > RefImage.Height)
                {
                    // The slider value is cut to an int before it is added.
                    ratio_forImg = ((double)this.originalWidth + (int)ZoomSlider1.Value) / RefImage.Width;
                }
                else
                {
                    ratio_forImg = ((double)this.originalHeight + (int)ZoomSlider1.Value) / RefImage.Height;
                }


                double width_new = ratio_forImg * RefImage.Width;
                double height_new = ratio_forImg * RefImage.Height;

                RefImage.Width = width_new;
                RefImage.Height = height_new;


                double dif_x = RefImage.Width - before_x;
                double dif_y = RefImage.Height - before_y;

                dif_x = dif_x / 2;
                dif_y = dif_y / 2;

                //update margin
                RefImage.Margin = new Thickness(RefImage.Margin.Left - dif_x, RefImage.Margin.Top - dif_y, 0, 0);

                //check bounds
                CheckBounds();

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("AddNewLink_Control:ZoomFromSlider", ex.Message, "");
            }
        }





        /// <summary>
        /// Leaving the image also ends a drag, so a release outside the image does not leave
        /// move_flag set.
        /// </summary>
        private void RefImage_MouseLeave(object sender, MouseEventArgs e)
        {
            move_flag = false;
            this.CheckBounds();
        }





        /// <summary>
        /// Shows the panel and sets the main window's isAddNewActive flag and ControlState
        /// together, so all three agree.
        /// </summary>
        public void ShowContent()
        {
            try
            {
                this.Visibility = Visibility.Visible;
                Model_Global.o_MainWindow.isAddNewActive = true;
                this.ControlState = "VISIBLE";
            }
            catch(Exception ex)
            {
                ErrorWriter.WriteError("AddNewLink_Control:ShowContent()", ex.Message, "");
            }
            
        }





        /// <summary>
        /// The reverse of ShowContent: hides the panel and clears the same two flags.
        /// </summary>
        public void HideContent()
        {
            try
            {
                this.Visibility = Visibility.Hidden;
                Model_Global.o_MainWindow.isAddNewActive = false;

                this.ControlState = "HIDDEN";
            }
            catch(Exception ex)
            {
                ErrorWriter.WriteError("AddNewLink_Control:HideContent()", ex.Message, "");
            }
            
        }





        /// <summary>
        /// Puts a third of the spare width and height before the panel, not half. Example: a
        /// 1000x700 window gives (1000-520)/3 = 160 and (700-430)/3 = 90.
        /// </summary>
        private void AlignContent()
        {
            double o_left = (Model_Global.GetSettingsWindowWidth() - CONTENT_WIDTH) / 3;
            double o_top = (Model_Global.GetSettingsWindowHeight() - CONTENT_HEIGHT) / 3;

            this.AddNewLinkMainCont.Margin = new Thickness(o_left, o_top, 0, 0);
        }





        /// <summary>
        /// Rebuilds every keyword label from the link name on each edit, so earlier selections are
        /// lost. Words are split on spaces and the punctuation below. Repeats are dropped without
        /// regard to case, and the first spelling is kept. Manually added keywords are appended
        /// again at the end.
        /// </summary>
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {

            // draw title
            HeaderName.Content = textBox1.Text;


            /*
             * Keywords - starts here
             */


            char[] delimiters = { ' ', ',', '.', '|', '-', ':', ';', '?', '&', '=', '+' };

            string link_text = textBox1.Text;

            // Example: "News - news | Sports" splits into many empty parts plus "News", "news" and
            // "Sports".
            string[] keywords = link_text.Split(delimiters);

            this.KeywordsGrid.Children.Clear();

            foreach (string inner in keywords)
            {
                string key_str = inner;

                //Check for empty
                if (key_str != "")
                {
                    // Blanks every case-insensitive match, the current word included. The foreach
                    // then reads those entries as "" and skips them, while key_str keeps the first
                    // spelling. In the example only "News" and "Sports" become labels.
                    for (int i1 = 0; i1 < keywords.Length; i1++)
                    {
                        if (keywords[i1].ToLower() == inner.ToLower())
                        {
                            keywords[i1] = "";
                        }
                    }

                    Label newKeyword = new Label();
                    newKeyword.VerticalAlignment = VerticalAlignment.Top;
                    newKeyword.HorizontalAlignment = HorizontalAlignment.Left;
                    newKeyword.Margin = new Thickness(3, 3, 0, 0);
                    newKeyword.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                    newKeyword.Background = Brush_Manager.BRUSH_Transparent_FFFFFF();
                    newKeyword.Content = key_str;
                    newKeyword.Cursor = System.Windows.Input.Cursors.Hand;
                    newKeyword.MouseUp += new MouseButtonEventHandler(keyword_Click);

                    this.KeywordsGrid.Children.Add(newKeyword);
                }
            }


            // added additional new keywords

            AddAdditionalKeywords();


        }





        /// <summary>
        /// Re-adds every manually entered keyword after a rebuild. These labels start unselected,
        /// with a transparent background, unlike AddAdditionalKeyword.
        /// </summary>
        private void AddAdditionalKeywords()
        {
            foreach (string addHilight in additional_keys_list)
            {
                Label newKeyword = new Label();
                newKeyword.VerticalAlignment = VerticalAlignment.Top;
                newKeyword.HorizontalAlignment = HorizontalAlignment.Left;
                newKeyword.Margin = new Thickness(3, 3, 0, 0);
                newKeyword.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
                newKeyword.Background = Brush_Manager.BRUSH_Transparent_FFFFFF();
                newKeyword.Content = addHilight;
                newKeyword.Cursor = System.Windows.Input.Cursors.Hand;
                newKeyword.MouseUp += new MouseButtonEventHandler(keyword_Click);

                this.KeywordsGrid.Children.Add(newKeyword);
            }
            
        }




        /// <summary>
        /// Adds one manual keyword label already selected, with the gray background, so it is saved
        /// unless the user clicks it off.
        /// </summary>
        private void AddAdditionalKeyword(string item_to_add)
        {
            Label newKeyword = new Label();
            newKeyword.VerticalAlignment = VerticalAlignment.Top;
            newKeyword.HorizontalAlignment = HorizontalAlignment.Left;
            newKeyword.Margin = new Thickness(3, 3, 0, 0);
            newKeyword.Foreground = Brush_Manager.BRUSH_Gray_EDEDED();
            newKeyword.Background = Brush_Manager.BRUSH_Gray_2e2e2e();
            newKeyword.Content = item_to_add;
            newKeyword.Cursor = System.Windows.Input.Cursors.Hand;
            newKeyword.MouseUp += new MouseButtonEventHandler(keyword_Click);

            this.KeywordsGrid.Children.Add(newKeyword);
        }




        /// <summary>
        /// Clicking a label toggles it between the transparent background and the BRUSH_Gray_2e2e2e
        /// brush. The save handler picks keywords by this background.
        /// </summary>
        protected void keyword_Click(object sender, EventArgs e)
        {
            Label tmp = (Label)sender;

            if(tmp.Background.ToString() == "#00FFFFFF")
            {
                tmp.Background = Brush_Manager.BRUSH_Gray_2e2e2e();
            }
            else
            {
                tmp.Background = Brush_Manager.BRUSH_Transparent_FFFFFF();
            }

            
         
        }




        /// <summary>
        /// Each browser handler stores the name the save handler writes to o_browser. It then dims
        /// all icons and lights the clicked one, so only one appears chosen.
        /// </summary>
        private void chrome_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.selected_Browser = "chrome";
            this.TurnOffAllBrowsers();

            this.chrome.Opacity = 1;
        }


        private void safari_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.selected_Browser = "safari";
            this.TurnOffAllBrowsers();

            this.safari.Opacity = 1;
        }


        private void ie_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.selected_Browser = "iexplore";
            this.TurnOffAllBrowsers();

            this.iexplore.Opacity = 1;
        }


        private void opera_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.selected_Browser = "opera";
            this.TurnOffAllBrowsers();

            this.opera.Opacity = 1;
        }


        private void firefox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.selected_Browser = "firefox";
            this.TurnOffAllBrowsers();

            this.firefox.Opacity = 1;
        }


        /// <summary>
        /// 0.5 opacity marks an icon as not chosen; only the clicked icon is raised to 1.
        /// </summary>
        private void TurnOffAllBrowsers()
        {
            this.chrome.Opacity = 0.5;
            this.iexplore.Opacity = 0.5;
            this.firefox.Opacity = 0.5;
            this.safari.Opacity = 0.5;
            this.opera.Opacity = 0.5;
        }
        

        /// <summary>
        /// Shows only the browsers that have a non-empty path in the user settings. They are laid
        /// out left to right in list order, from 55 in steps of 37. Example: chrome then firefox
        /// sit at 55 and 92. Names other than the five handled are ignored.
        /// </summary>
        private void SetupBrowsers()
        {
            /*
             * Here we need to check Model_Global_settings - browsers(list) to see - if need show browser or not.
             */

            int logo_left = 55;

            List<c_Browser> list_browsers = Model_Global.o_currUserSetting.o_browsers_arr;
            foreach (c_Browser cb_in in list_browsers)
            {
                if (cb_in.o_BrowserPath != "")
                {
                    switch (cb_in.o_BrowserName)
                    {
                        case "chrome":
                            this.chrome.Visibility = Visibility.Visible;
                            this.chrome.Margin = new Thickness(logo_left, 0, 0, 0);
                            logo_left += 37;
                            break;
                        case "iexplore":
                            this.iexplore.Visibility = Visibility.Visible;
                            this.iexplore.Margin = new Thickness(logo_left, 0, 0, 0);
                            logo_left += 37;
                            break;
                        case "firefox":
                            this.firefox.Visibility = Visibility.Visible;
                            this.firefox.Margin = new Thickness(logo_left, 0, 0, 0);
                            logo_left += 37;
                            break;
                        case "safari":
                            this.safari.Visibility = Visibility.Visible;
                            this.safari.Margin = new Thickness(logo_left, 0, 0, 0);
                            logo_left += 37;
                            break;
                        case "opera":
                            this.opera.Visibility = Visibility.Visible;
                            this.opera.Margin = new Thickness(logo_left, 0, 0, 0);
                            logo_left += 37;
                            break;
                    }
                }
            }
        }





        private void href_text_TextChanged(object sender, TextChangedEventArgs e)
        {

        }





        /// <summary>
        /// Passes the filter text in lower case to refill or select within the category list.
        /// </summary>
        private void cat_text_filter_TextChanged(object sender, TextChangedEventArgs e)
        {
            //fill list with searched text
            Common.ComboBox_Select_LinkCategories(ref this.comboBox1, this.cat_text_filter.Text.ToLower());

        }



        /// <summary>
        /// Clears the keyword input only; keywords already added stay.
        /// </summary>
        private void CancelAddNewKeywordButton_Click(object sender, RoutedEventArgs e)
        {
            this.AddNewKeyword_txt.Text = "";
            
        }


        /// <summary>
        /// Adds a manual keyword unless the box is "" or a single space, or the exact text, case
        /// included, is already in the list. The keyword box is cleared in every case except when
        /// that guard returns early.
        /// </summary>
        private void AddNewKeywordButton_Click(object sender, RoutedEventArgs e)
        {
            bool is_exist = false;

            // check for empty string
            if (this.AddNewKeyword_txt.Text == "" || this.AddNewKeyword_txt.Text == " ")
            {
                return;
            }

            // check if this string is exist already
            foreach (string keylist in additional_keys_list)
            {
                if (keylist == this.AddNewKeyword_txt.Text)
                {
                    is_exist = true;
                }
            }

            if (is_exist == false)
            {
                this.additional_keys_list.Add(this.AddNewKeyword_txt.Text);
                AddAdditionalKeyword(this.AddNewKeyword_txt.Text);

                // The handler is detached while " | keyword" is appended to the name. Otherwise
                // the rebuild would clear the grid, and the new keyword would come back unselected
                // from AddAdditionalKeywords.
                this.textBox1.TextChanged -= new TextChangedEventHandler(this.textBox1_TextChanged);
                this.textBox1.Text = this.textBox1.Text + " | " + this.AddNewKeyword_txt.Text;
                this.textBox1.TextChanged += new TextChangedEventHandler(this.textBox1_TextChanged);
            }

            this.AddNewKeyword_txt.Text = "";


        }



    }
}
