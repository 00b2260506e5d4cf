/*
 * Runs a settings screen of nine page controls, Step0 to Step8, and shows one page at a time when
 * its image button is clicked. Each shown page is placed a third of the way into the spare space
 * of the settings window. When the control loads, it sizes the backdrop and calls SetupControl on
 * every page. Save asks the pages for their values through GetForSave in a fixed order and stops
 * at the first page that returns a message. Otherwise it stores the shared c_UserSettings object,
 * reloads it into Model_Global and Root_Settings, applies it, then rebuilds and shows the links
 * view. Cancel goes back to the links view without storing anything.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Windows.Threading;
using PelroVel_DAL;
using NS_PelroVel.Controls;
using NS_PelroVel.application_run_sequence;

namespace NS_PelroVel.View
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// ShowContent sets this to "VISIBLE" and HideContent sets it to "HIDDEN", so it always
        /// changes together with this control's Visibility.
        /// </summary>
        public string    CatWindowState = "HIDDEN";
        /// <summary>
        /// Name of the page group last picked with an image button. Step0 and Step1 both set
        /// "HotKeys", and Step7 and Step8 both set "Analytics".
        /// </summary>
        public string    CURR_CONTROL   = "HotKeys";

        /// <summary>
        /// There is one pressed flag per image button. MouseDown sets the flag after shrinking the
        /// button. Whichever of MouseUp or MouseLeave comes next grows the button back and clears
        /// the flag, so the 4-pixel shrink is undone exactly once per press.
        /// </summary>
        bool        isStep0_ON    = false;
        bool        isStep1_ON    = false;
        bool        isStep2_ON    = false;
        bool        isStep3_ON    = false;
        bool        isStep4_ON    = false;
        bool        isStep5_ON    = false;
        bool        isStep6_ON    = false;
        bool        isStep7_ON    = false;
        bool        isStep8_ON    = false;

        public SettingsView()
        {
            // Builds the XAML children, including the nine pages and their image buttons, which
            // every handler below uses directly.
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Spare space is divided by 3, not 2, so the page sits one third of the way in rather
            // than centred. Example: a 900-wide window and a 600-wide Step1 give (900 - 600) / 3 =
            // 100 on the left and leave 200 on the right. A page larger than the window gets a
            // negative margin.
            double Widthlft   = (Model_Global.GetSettingsWindowWidth() - Step1.Width) / 3;
            double HeightTop  = (Model_Global.GetSettingsWindowHeight() - Step1.Height) / 3;
            Step1.Margin = new Thickness(Widthlft, HeightTop, 0, 0);

            // The backdrop takes the settings window size from Model_Global, not from this
            // control's own layout.
            mainBack.Width      = Model_Global.GetSettingsWindowWidth();
            mainBack.Height     = Model_Global.GetSettingsWindowHeight();            


            // Every page is set up, including Step4 and Step7, which the save path never reads. In
            // WPF, Loaded can fire again when the control is re-added to the visual tree, and then
            // each SetupControl runs again.
            Step0.SetupControl();
            Step1.SetupControl();
            Step2.SetupControl();
            Step3.SetupControl();
            Step4.SetupControl();

            Step5.SetupControl();
            Step6.SetupControl();
            Step7.SetupControl();
            Step8.SetupControl();
        }

        public void ShowContent()
        {
            // The main window's other content is cleared first, so that this view is the one left
            // showing.
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            this.Visibility = Visibility.Visible;
            CatWindowState  = "VISIBLE";
        }

        public void HideContent()
        {
            this.Visibility = Visibility.Hidden;
            CatWindowState  = "HIDDEN";            
        }

        /// <summary>
        /// Resets the main search choice to its first entry and returns to the links view. No
        /// GetForSave call runs here, so no page value is stored.
        /// </summary>
        private void CancelBTN_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The SelectedIndex change is made between DisableEventListener and
                // EnableEventListener. Any exception is swallowed, so the switch back to the links
                // view below still happens.
                Model_Global.o_MainWindow.MainSearchHolder.DisableEventListener();
                Model_Global.o_MainWindow.MainSearchHolder.cb_Search_For.SelectedIndex = 0;
                Model_Global.o_MainWindow.MainSearchHolder.EnableEventListener();
            }
            catch
            {
            }

            Model_Global.o_MainWindow.o_LinksView.ShowContent();
            HideContent();
        }

        private void SaveBTN_Click(object sender, EventArgs e)
        {
            try
            {
                // Read before saving because GetAllSettingsForSaving replaces
                // Model_Global.o_currUserSetting with an object read back from storage. Comparing
                // afterwards shows whether the top-most position setting changed.
                string WindowPositionTopMost = Model_Global.o_currUserSetting.o_WindowPositionTopMost;

                bool update = GetAllSettingsForSaving();

                // False means a page returned a message or storing failed. The view then stays
                // open and nothing is applied or reloaded.
                if (update == true)
                {
                    if (WindowPositionTopMost != Model_Global.o_currUserSetting.o_WindowPositionTopMost )
                    {
                        // A changed top-most position starts the program's own executable again
                        // and asks the running application to shut down.
                        Process.Start(Application.ResourceAssembly.Location);
                        Application.Current.Shutdown();
                    }

                    // Order after a save: apply the reloaded settings, reset the search choice,
                    // rebuild and show the links view, and finally hide this view.
                    Model_Global.ApplyUserSettings();
                    
                    try 
                    {
                        // This is the same reset as in CancelBTN_Click. Failures are ignored, so
                        // the links view is still rebuilt and shown.
                        Model_Global.o_MainWindow.MainSearchHolder.DisableEventListener();
                        Model_Global.o_MainWindow.MainSearchHolder.cb_Search_For.SelectedIndex = 0;
                        Model_Global.o_MainWindow.MainSearchHolder.EnableEventListener();
                    }
                    catch
                    {
                    }

                    Model_Global.o_MainWindow.o_LinksView.ReInitialize_LinksView();
                    Model_Global.o_MainWindow.o_LinksView.ShowContent();
                    HideContent();
                }
            }
            catch (Exception ex)
            {
                // Any exception escaping the save path is logged under this handler's name. The
                // view then stays open.
                ErrorWriter.WriteError("SettingsView:SaveBTN_Click()", ex.Message, "");
            }
        }

        /// <summary>
        /// Returns true only when every page it asks accepts its values, storing succeeds and the
        /// settings are read back. Any exception is logged under this method's name and gives
        /// false.
        /// </summary>
        private bool GetAllSettingsForSaving()
        {       
            // A page returns an empty string when its values are acceptable. Any other text makes
            // the method return false right away, before SaveUserSettings, so nothing is stored
            // and later pages are not asked. Only whether the text is empty matters; this method
            // does not show it.
            String save_msg = "";
            try
            {
                UserSettings_Manager userSetting_mng = new UserSettings_Manager();

                // Every page below writes by ref into the variable holding
                // Model_Global.o_currUserSetting.
                c_UserSettings UserSetting_class = Model_Global.o_currUserSetting;                
                                
                // The order is Step0, 1, 2, 3, 5, 6, 8. Step4 and Step7 are not asked, so values
                // entered on those pages are not collected here.
                save_msg = Step0.GetForSave(ref UserSetting_class);                
                if (save_msg != "")
                {
                    return false;
                }

                save_msg = Step1.GetForSave(ref UserSetting_class);
                if (save_msg != "")
                {
                    return false;
                }

                save_msg = Step2.GetForSave(ref UserSetting_class);
                if (save_msg != "")
                {
                    return false;
                }

                save_msg = Step3.GetForSave(ref UserSetting_class);
                if (save_msg != "")
                {
                    return false;
                }

                save_msg = Step5.GetForSave(ref UserSetting_class);
                if (save_msg != "")
                {
                    return false;
                }

                save_msg = Step6.GetForSave(ref UserSetting_class);
                if (save_msg != "")
                {
                    return false;
                }

                save_msg = Step8.GetForSave(ref UserSetting_class);
                if (save_msg != "")
                {
                    return false;
                }


                // When storing reports false, the reload below is skipped and the global keeps the
                // object the pages wrote into.
                if (userSetting_mng.SaveUserSettings(UserSetting_class) == false)
                {
                    return false;
                }

                // The global becomes the settings read back from the manager, not the edited
                // object. Root_Settings is then given the same instance, so both hold one shared
                // reference.
                Model_Global.o_currUserSetting = userSetting_mng.GetUserSettings();
                Root_Settings.o_currUserSetting = Model_Global.o_currUserSetting;
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SettingsView:GetAllSettingsForSaving()", ex.Message, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hides all nine pages before the caller shows one. Hidden keeps each page's layout slot,
        /// whereas Collapsed would release it.
        /// </summary>
        private void TurnOffAllItems()
        {
            Step0.Visibility = Visibility.Hidden;
            Step1.Visibility = Visibility.Hidden;
            Step2.Visibility = Visibility.Hidden;
            Step3.Visibility = Visibility.Hidden;
            Step4.Visibility = Visibility.Hidden;
            Step5.Visibility = Visibility.Hidden;
            Step6.Visibility = Visibility.Hidden;
            Step7.Visibility = Visibility.Hidden;
            Step8.Visibility = Visibility.Hidden;
        }

        #region Step0 Events

        /// <summary>
        /// Step0 is chosen here: all pages are hidden, Step0 is shown and placed a third into the
        /// spare space, and then the press shrink is undone if it is still applied.
        /// </summary>
        private void Step0_img_btn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CURR_CONTROL = "HotKeys";
                TurnOffAllItems();

                Step0.Visibility = Visibility.Visible;

                double Widthlft   = (Model_Global.GetSettingsWindowWidth() - Step0.Width) / 3;
                double HeightTop  = (Model_Global.GetSettingsWindowHeight() - Step0.Height) / 3;
                Step0.Margin = new Thickness(Widthlft, HeightTop, 0, 0);

                // The flag is false when the press began elsewhere or MouseLeave has already
                // restored the button. A stray MouseUp therefore never grows the button.
                if (isStep0_ON == true)
                {
                    Step0_img_btn.Width += 4;
                    Step0_img_btn.Height += 4;


                    Step0_img_btn.Margin = new Thickness(Step0_img_btn.Margin.Left - 2, Step0_img_btn.Margin.Top - 2, Step0_img_btn.Margin.Right, Step0_img_btn.Margin.Bottom);      
                    isStep0_ON = false;
                }
            } catch (Exception ex)
            {
                ErrorWriter.WriteError("SettingsView:Step0_img_btn_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// Press effect: 4 pixels come off width and height, and 2 are added to the left and top
        /// margins so the centre stays put. Example: a 40 by 40 button at left 10 becomes 36 by 36
        /// at left 12, with its centre at 30 both times.
        /// </summary>
        private void Step0_img_btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Step0_img_btn.Width  -= 4;
            Step0_img_btn.Height -= 4;

            Step0_img_btn.Margin = new Thickness(Step0_img_btn.Margin.Left + 2, Step0_img_btn.Margin.Top + 2, Step0_img_btn.Margin.Right, Step0_img_btn.Margin.Bottom);
            isStep0_ON = true;
        }

        /// <summary>
        /// Leaving while pressed restores the button here. The following MouseUp then finds the
        /// flag false and only switches the page.
        /// </summary>
        private void Step0_img_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isStep0_ON == true)
            {
                Step0_img_btn.Width += 4;
                Step0_img_btn.Height += 4;

                Step0_img_btn.Margin = new Thickness(Step0_img_btn.Margin.Left - 2, Step0_img_btn.Margin.Top - 2, Step0_img_btn.Margin.Right, Step0_img_btn.Margin.Bottom);
                isStep0_ON = false;
            }
        }


        #endregion

        #region Step1 Events

        /// <summary>
        /// Shows the Step1 page. This is the page Loaded positions first, and it shares the
        /// "HotKeys" group name with Step0.
        /// </summary>
        private void Step1_img_btn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CURR_CONTROL = "HotKeys";
                TurnOffAllItems();

                Step1.Visibility = Visibility.Visible;

                double Widthlft   = (Model_Global.GetSettingsWindowWidth() - Step1.Width) / 3;
                double HeightTop  = (Model_Global.GetSettingsWindowHeight() - Step1.Height) / 3;
                Step1.Margin = new Thickness(Widthlft, HeightTop, 0, 0);

                if (isStep1_ON == true)
                {
                    Step1_img_btn.Width += 4;
                    Step1_img_btn.Height += 4;


                    Step1_img_btn.Margin = new Thickness(Step1_img_btn.Margin.Left - 2, Step1_img_btn.Margin.Top - 2, Step1_img_btn.Margin.Right, Step1_img_btn.Margin.Bottom);
                    isStep1_ON = false;
                }
            } catch (Exception ex)
            {
                ErrorWriter.WriteError("SettingsView:Step1_img_btn_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// The shrink here and the restore in MouseUp and MouseLeave must use the same 4 and 2
        /// pixel amounts. Otherwise every click would leave the button changed in size or position.
        /// </summary>
        private void Step1_img_btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Step1_img_btn.Width  -= 4;
            Step1_img_btn.Height -= 4;

            Step1_img_btn.Margin = new Thickness(Step1_img_btn.Margin.Left + 2, Step1_img_btn.Margin.Top + 2, Step1_img_btn.Margin.Right, Step1_img_btn.Margin.Bottom);
            isStep1_ON = true;
        }

        private void Step1_img_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isStep1_ON == true)
            {
                Step1_img_btn.Width += 4;
                Step1_img_btn.Height += 4;

                Step1_img_btn.Margin = new Thickness(Step1_img_btn.Margin.Left - 2, Step1_img_btn.Margin.Top - 2, Step1_img_btn.Margin.Right, Step1_img_btn.Margin.Bottom);
                isStep1_ON = false;
            }
        }


        #endregion

        #region Step2 Events

        /// <summary>
        /// Shows the Step2 page and records the "Categories" group.
        /// </summary>
        private void Step2_img_btn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CURR_CONTROL = "Categories";
                TurnOffAllItems();

                Step2.Visibility = Visibility.Visible;

                double Widthlft = (Model_Global.GetSettingsWindowWidth() - Step2.Width) / 3;
                double HeightTop = (Model_Global.GetSettingsWindowHeight() - Step2.Height) / 3;
                Step2.Margin = new Thickness(Widthlft, HeightTop, 0, 0);

                if (isStep2_ON == true)
                {
                    Step2_img_btn.Width += 4;
                    Step2_img_btn.Height += 4;

                    Step2_img_btn.Margin = new Thickness(Step2_img_btn.Margin.Left - 2, Step2_img_btn.Margin.Top - 2, Step2_img_btn.Margin.Right, Step2_img_btn.Margin.Bottom);
                    isStep2_ON = false;
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SettingsView:Step2_img_btn_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// Uses the same shrink-and-shift press effect as the Step0 button, with its own flag.
        /// </summary>
        private void Step2_img_btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Step2_img_btn.Width -= 4;
            Step2_img_btn.Height -= 4;

            Step2_img_btn.Margin = new Thickness(Step2_img_btn.Margin.Left + 2, Step2_img_btn.Margin.Top + 2, Step2_img_btn.Margin.Right, Step2_img_btn.Margin.Bottom);
            isStep2_ON = true;
        }

        private void Step2_img_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isStep2_ON == true)
            {
                Step2_img_btn.Width += 4;
                Step2_img_btn.Height += 4;

                Step2_img_btn.Margin = new Thickness(Step2_img_btn.Margin.Left - 2, Step2_img_btn.Margin.Top - 2, Step2_img_btn.Margin.Right, Step2_img_btn.Margin.Bottom);
                isStep2_ON = false;
            }
        }


        #endregion

        #region Step3 Events

        /// <summary>
        /// Shows the Step3 page and records the "WindowPosition" group.
        /// </summary>
        private void Step3_img_btn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CURR_CONTROL = "WindowPosition";
                TurnOffAllItems();

                Step3.Visibility = Visibility.Visible;

                double Widthlft = (Model_Global.GetSettingsWindowWidth() - Step3.Width) / 3;
                double HeightTop = (Model_Global.GetSettingsWindowHeight() - Step3.Height) / 3;
                Step3.Margin = new Thickness(Widthlft, HeightTop, 0, 0);

                if (isStep3_ON == true)
                {
                    Step3_img_btn.Width += 4;
                    Step3_img_btn.Height += 4;


                    Step3_img_btn.Margin = new Thickness(Step3_img_btn.Margin.Left - 2, Step3_img_btn.Margin.Top - 2, Step3_img_btn.Margin.Right, Step3_img_btn.Margin.Bottom);
                    isStep3_ON = false;
                }
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SettingsView:Step3_img_btn_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// Same press effect; restoring depends on isStep3_ON, set at the end here.
        /// </summary>
        private void Step3_img_btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Step3_img_btn.Width -= 4;
            Step3_img_btn.Height -= 4;

            Step3_img_btn.Margin = new Thickness(Step3_img_btn.Margin.Left + 2, Step3_img_btn.Margin.Top + 2, Step3_img_btn.Margin.Right, Step3_img_btn.Margin.Bottom);
            isStep3_ON = true;
        }

        private void Step3_img_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isStep3_ON == true)
            {
                Step3_img_btn.Width += 4;
                Step3_img_btn.Height += 4;

                Step3_img_btn.Margin = new Thickness(Step3_img_btn.Margin.Left - 2, Step3_img_btn.Margin.Top - 2, Step3_img_btn.Margin.Right, Step3_img_btn.Margin.Bottom);
                isStep3_ON = false;
            }
        }


        #endregion

        #region Step4 Events

        /// <summary>
        /// Shows the Step4 page under the "PelroVel" group. This page can be opened and edited, but
        /// GetAllSettingsForSaving does not read it.
        /// </summary>
        private void Step4_img_btn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                CURR_CONTROL = "PelroVel";
                 
                TurnOffAllItems();
                Step4.Visibility = Visibility.Visible;


                double Widthlft = (Model_Global.GetSettingsWindowWidth() - Step4.Width) / 3;
                double HeightTop = (Model_Global.GetSettingsWindowHeight() - Step4.Height) / 3;
                Step4.Margin = new Thickness(Widthlft, HeightTop, 0, 0);

                if (isStep4_ON == true)
                {
                    Step4_img_btn.Width += 4;
                    Step4_img_btn.Height += 4;


                    Step4_img_btn.Margin = new Thickness(Step4_img_btn.Margin.Left - 2, Step4_img_btn.Margin.Top - 2, Step4_img_btn.Margin.Right, Step4_img_btn.Margin.Bottom);
                    isStep4_ON = false;
                }

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SettingsView:Step4_img_btn_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// Same press effect, paired with the restore in MouseUp and MouseLeave.
        /// </summary>
        private void Step4_img_btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Step4_img_btn.Width -= 4;
            Step4_img_btn.Height -= 4;

            Step4_img_btn.Margin = new Thickness(Step4_img_btn.Margin.Left + 2, Step4_img_btn.Margin.Top + 2, Step4_img_btn.Margin.Right, Step4_img_btn.Margin.Bottom);
            isStep4_ON = true;
        }

        private void Step4_img_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isStep4_ON == true)
            {
                Step4_img_btn.Width += 4;
                Step4_img_btn.Height += 4;

                Step4_img_btn.Margin = new Thickness(Step4_img_btn.Margin.Left - 2, Step4_img_btn.Margin.Top - 2, Step4_img_btn.Margin.Right, Step4_img_btn.Margin.Bottom);
                isStep4_ON = false;
            }
        }

        #endregion

        #region Step5 Events

        /// <summary>
        /// Declared with MouseEventArgs. The MouseButtonEventArgs a MouseUp event passes derives
        /// from it, so the handler still fits the event.
        /// </summary>
        private void Step5_img_btn_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                CURR_CONTROL = "Sync";

                TurnOffAllItems();
                Step5.Visibility = Visibility.Visible;


                double Widthlft = (Model_Global.GetSettingsWindowWidth() - Step5.Width) / 3;
                double HeightTop = (Model_Global.GetSettingsWindowHeight() - Step5.Height) / 3;
                Step5.Margin = new Thickness(Widthlft, HeightTop, 0, 0);

                if (isStep5_ON == true)
                {
                    Step5_img_btn.Width += 4;
                    Step5_img_btn.Height += 4;


                    Step5_img_btn.Margin = new Thickness(Step5_img_btn.Margin.Left - 2, Step5_img_btn.Margin.Top - 2, Step5_img_btn.Margin.Right, Step5_img_btn.Margin.Bottom);
                    isStep5_ON = false;
                }

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SettingsView:Step5_img_btn_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// Same press effect; isStep5_ON marks that a restore is owed.
        /// </summary>
        private void Step5_img_btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Step5_img_btn.Width -= 4;
            Step5_img_btn.Height -= 4;

            Step5_img_btn.Margin = new Thickness(Step5_img_btn.Margin.Left + 2, Step5_img_btn.Margin.Top + 2, Step5_img_btn.Margin.Right, Step5_img_btn.Margin.Bottom);
            isStep5_ON = true;
        }

        private void Step5_img_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isStep5_ON == true)
            {
                Step5_img_btn.Width += 4;
                Step5_img_btn.Height += 4;

                Step5_img_btn.Margin = new Thickness(Step5_img_btn.Margin.Left - 2, Step5_img_btn.Margin.Top - 2, Step5_img_btn.Margin.Right, Step5_img_btn.Margin.Bottom);
                isStep5_ON = false;
            }
        }

        #endregion

        #region Step6 Events

        /// <summary>
        /// Shows the Step6 page and records the "Order" group.
        /// </summary>
        private void Step6_img_btn_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                CURR_CONTROL = "Order";

                TurnOffAllItems();
                Step6.Visibility = Visibility.Visible;

                double Widthlft = (Model_Global.GetSettingsWindowWidth() - Step6.Width) / 3;
                double HeightTop = (Model_Global.GetSettingsWindowHeight() - Step6.Height) / 3;
                Step6.Margin = new Thickness(Widthlft, HeightTop, 0, 0);

                if (isStep6_ON == true)
                {
                    Step6_img_btn.Width += 4;
                    Step6_img_btn.Height += 4;


                    Step6_img_btn.Margin = new Thickness(Step6_img_btn.Margin.Left - 2, Step6_img_btn.Margin.Top - 2, Step6_img_btn.Margin.Right, Step6_img_btn.Margin.Bottom);
                    isStep6_ON = false;
                }

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SettingsView:Step6_img_btn_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// Same press effect as the other image buttons.
        /// </summary>
        private void Step6_img_btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Step6_img_btn.Width -= 4;
            Step6_img_btn.Height -= 4;

            Step6_img_btn.Margin = new Thickness(Step6_img_btn.Margin.Left + 2, Step6_img_btn.Margin.Top + 2, Step6_img_btn.Margin.Right, Step6_img_btn.Margin.Bottom);
            isStep6_ON = true;
        }

        private void Step6_img_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isStep6_ON == true)
            {
                Step6_img_btn.Width += 4;
                Step6_img_btn.Height += 4;

                Step6_img_btn.Margin = new Thickness(Step6_img_btn.Margin.Left - 2, Step6_img_btn.Margin.Top - 2, Step6_img_btn.Margin.Right, Step6_img_btn.Margin.Bottom);
                isStep6_ON = false;
            }
        }

        #endregion

        #region Step7 Events

        /// <summary>
        /// Shows the Step7 page under "Analytics". Like Step4, it is not read when saving.
        /// </summary>
        private void Step7_img_btn_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                CURR_CONTROL = "Analytics";

                TurnOffAllItems();
                Step7.Visibility = Visibility.Visible;

                double Widthlft = (Model_Global.GetSettingsWindowWidth() - Step7.Width) / 3;
                double HeightTop = (Model_Global.GetSettingsWindowHeight() - Step7.Height) / 3;
                Step7.Margin = new Thickness(Widthlft, HeightTop, 0, 0);

                if (isStep7_ON == true)
                {
                    Step7_img_btn.Width += 4;
                    Step7_img_btn.Height += 4;


                    Step7_img_btn.Margin = new Thickness(Step7_img_btn.Margin.Left - 2, Step7_img_btn.Margin.Top - 2, Step7_img_btn.Margin.Right, Step7_img_btn.Margin.Bottom);
                    isStep7_ON = false;
                }

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SettingsView:Step7_img_btn_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// Same press effect; the restore happens in MouseUp or MouseLeave, whichever comes first.
        /// </summary>
        private void Step7_img_btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Step7_img_btn.Width -= 4;
            Step7_img_btn.Height -= 4;

            Step7_img_btn.Margin = new Thickness(Step7_img_btn.Margin.Left + 2, Step7_img_btn.Margin.Top + 2, Step7_img_btn.Margin.Right, Step7_img_btn.Margin.Bottom);
            isStep7_ON = true;
        }

        private void Step7_img_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isStep7_ON == true)
            {
                Step7_img_btn.Width += 4;
                Step7_img_btn.Height += 4;

                Step7_img_btn.Margin = new Thickness(Step7_img_btn.Margin.Left - 2, Step7_img_btn.Margin.Top - 2, Step7_img_btn.Margin.Right, Step7_img_btn.Margin.Bottom);
                isStep7_ON = false;
            }
        }

        #endregion

        #region Step8 Events

        /// <summary>
        /// Shows the Step8 page; CURR_CONTROL is set to "Analytics" here as well, the same value
        /// Step7 uses.
        /// </summary>
        private void Step8_img_btn_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                CURR_CONTROL = "Analytics";

                TurnOffAllItems();
                Step8.Visibility = Visibility.Visible;

                double Widthlft = (Model_Global.GetSettingsWindowWidth() - Step8.Width) / 3;
                double HeightTop = (Model_Global.GetSettingsWindowHeight() - Step8.Height) / 3;
                Step8.Margin = new Thickness(Widthlft, HeightTop, 0, 0);

                if (isStep8_ON == true)
                {
                    Step8_img_btn.Width += 4;
                    Step8_img_btn.Height += 4;


                    Step8_img_btn.Margin = new Thickness(Step8_img_btn.Margin.Left - 2, Step8_img_btn.Margin.Top - 2, Step8_img_btn.Margin.Right, Step8_img_btn.Margin.Bottom);
                    isStep8_ON = false;
                }

            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("SettingsView:Step8_img_btn_MouseUp()", ex.Message, "");
            }
        }

        /// <summary>
        /// Same press effect for the last image button.
        /// </summary>
        private void Step8_img_btn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Step8_img_btn.Width -= 4;
            Step8_img_btn.Height -= 4;

            Step8_img_btn.Margin = new Thickness(Step8_img_btn.Margin.Left + 2, Step8_img_btn.Margin.Top + 2, Step8_img_btn.Margin.Right, Step8_img_btn.Margin.Bottom);
            isStep8_ON = true;
        }

        /// <summary>
        /// Restores the Step8 button if the pointer leaves while it is pressed.
        /// </summary>
        private void Step8_img_btn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isStep8_ON == true)
            {
                Step8_img_btn.Width += 4;
                Step8_img_btn.Height += 4;

                Step8_img_btn.Margin = new Thickness(Step8_img_btn.Margin.Left - 2, Step8_img_btn.Margin.Top - 2, Step8_img_btn.Margin.Right, Step8_img_btn.Margin.Bottom);
                isStep8_ON = false;
            }
        }

        #endregion 


        /// <summary>
        /// Calls window_size_management.OpenWindowSmallScreen and then opens a fixed web address
        /// through Process.Start. Errors are logged under "SystemUpdate_NewVersionCheck".
        /// </summary>
        private void SystemUpdate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                window_size_management.OpenWindowSmallScreen();
                Process.Start("http://bookmarks.example/BookmarkManager/Download");
            } catch (Exception ex)
            {
                ErrorWriter.WriteError("SystemUpdate_NewVersionCheck", ex.Message, "");
            }
        }
    }
}
