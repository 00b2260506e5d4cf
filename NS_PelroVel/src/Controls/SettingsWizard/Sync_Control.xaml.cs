/*
 * The sync settings page, with three states: sync off with both panels hidden, sync on without a
 * stored o_User_GUID with the login panel shown, and sync on with a GUID with the Sync All panel
 * shown. On load it takes the global settings object, adds a Register message tile and picks the
 * state from the settings. Test Connection builds a credential string with EncryptionManager and
 * checks it through SyncManager; on "SUCCESS" it stores it and a one-second timer switches to the
 * Sync All panel. Sync All runs SyncManager.SyncAllFiles on a background thread over all links,
 * and a two-second timer polls that thread. GetForSave writes the page's choice into a settings
 * object supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using PelroVel_DAL;

namespace NS_PelroVel.Controls.SettingsWizard
{
    /// <summary>
    /// Interaction logic for Sync_Control.xaml
    /// </summary>
    public partial class Sync_Control : UserControl
    {
        /// <summary>
        /// Replaced on load by Model_Global.o_currUserSetting; a successful Test Connection writes
        /// the sync flag and GUID here.
        /// </summary>
        public c_UserSettings o_currUserSetting = new c_UserSettings();

        /// <summary>
        /// These are Windows Forms timers, which raise Tick on the UI thread, so their handlers can
        /// change controls directly.
        /// </summary>
        System.Windows.Forms.Timer _syncSettings_Timer = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer _thread_Timer;
        /// <summary>
        /// Holds the last Sync All thread so _thread_Timer_Tick can see whether it has ended.
        /// </summary>
        Thread sync_thread;

        public Sync_Control()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.o_currUserSetting = Model_Global.o_currUserSetting;

            
            
                // A failure building the Register tile is logged and does not stop the sync state
                // from being set below.
                try
                {
                    CustomMessage_Control o_register = new CustomMessage_Control();
                    o_register.Name = "checkUpdates";
                    o_register.o_Message = "Register";
                    o_register.o_ImageSrc = @"imgs\CheckUpdates.png";
                    o_register.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    o_register.Margin = new Thickness(0, 0, 0, 0);
                    o_register.MessageClick += new CustomMessage_Control.CustomMessageControlHandler(o_register_MessageClick);

                    RegisterContentHolder.Children.Add(o_register);
                }
                catch (Exception _Ex)
                {
                    ErrorWriter.WriteError("Settings:Sync_Control", _Ex.Message, "");
                }
            

            // Only the exact string "1" counts as enabled; any other value, including empty, shows
            // the disabled state.
            if (this.o_currUserSetting.o_SyncEnabled == "1")
            {
                this.isSyncEnabled.IsChecked = true;

                if (this.o_currUserSetting.o_User_GUID == "")
                {
                    SyncEnabled();
                    
                }
                else
                {
                    SyncWorking();
                }
            }
            else
            {
                this.isSyncEnabled.IsChecked = false;
                SyncDisabled();
            } 
        }

        public void SetupControl()
        {
        }
         
#region Event Handling-------------------------------------)
        private void o_register_MessageClick(object sender)
        {
            try
            {
                System.Diagnostics.Process.Start("http://register.example/");
            }
            catch (Exception Ex)
            {
                ErrorWriter.WriteError("Open Link", Ex.Message, "");
            }

            // Runs even when opening the link has failed.
            NS_PelroVel.application_run_sequence.window_size_management.OpenWindowSmallScreen();
        }
#endregion

        private void SyncEnabled()
        {
            this.LoginGrid.Visibility = Visibility.Visible;
            this.SyncAllCont.Visibility = Visibility.Hidden;
        }

        private void SyncDisabled()
        {
            this.LoginGrid.Visibility = Visibility.Hidden;
            this.SyncAllCont.Visibility = Visibility.Hidden;
        }

        private void SyncWorking()
        {
            this.LoginGrid.Visibility = Visibility.Hidden;
            this.SyncAllCont.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Writes the sync choice into the caller's settings and always returns an empty string. If
        /// sync is ticked but the user name or password is blank, a stored o_User_GUID is kept with
        /// the Sync All panel shown; without one, the box is unticked and both panels are hidden,
        /// while o_SyncEnabled stays "1".
        /// </summary>
        public String GetForSave(ref c_UserSettings p_settingsFotSave)
        {
            String v_ret = "";

                #region Check for save content logic-------------------------------------
                // Only this branch can set o_SyncEnabled to "1"; unticking sync also clears any
                // stored GUID in the else branch.
                if (this.isSyncEnabled.IsChecked == true)
                {
                    p_settingsFotSave.o_SyncEnabled = "1";

                    String _user_name  = this.txt_user_Name.Text;
                    String _user_pass  = this.txt_user_Pass.Password;

                    if (_user_name != "" && _user_pass != "")
                    {
                        // The same EncryptString call builds the value that Test Connection sends,
                        // and the result is stored as the user's GUID.
                        String mashupString = EncryptionManager.EncryptString(_user_name, _user_pass);
                        p_settingsFotSave.o_User_GUID = mashupString;

                        this.LoginGrid.Visibility = Visibility.Hidden;
                        this.SyncAllCont.Visibility = Visibility.Visible;
                    }
                    else if (p_settingsFotSave.o_User_GUID != "")
                    {
                        // Already signed in: the login fields are hidden and blank.
                        this.SyncWorking();
                    }
                    else
                    {
                        this.isSyncEnabled.IsChecked = false;
                        this.LoginGrid.Visibility = Visibility.Hidden;
                        this.SyncAllCont.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    p_settingsFotSave.o_SyncEnabled = "0";
                    p_settingsFotSave.o_User_GUID = "";
                }
                #endregion-------------------------------------

            return v_ret;
        }

        private void isSyncEnabled_Click(object sender, RoutedEventArgs e)
        {
            if (this.isSyncEnabled.IsChecked == true)
            {
                SyncEnabled();
            }
            else 
            {                
                SyncDisabled();
            }
            
        }

        /// <summary>
        /// The preview events run before the button's own click handling; leaving Handled false
        /// lets the press reach the button.
        /// </summary>
        private void TestConnection_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.MessTxt.Content = "";
            this.TestConnection.Content = "Connecting";
            e.Handled = false;
        }

        private void TestConnection_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                try
                {
                    String _user_name = this.txt_user_Name.Text;
                    String _user_pass = this.txt_user_Pass.Password;

                    // Blank name or password is not checked here; the combined string is sent as
                    // it is.
                    String mashupString = EncryptionManager.EncryptString(_user_name, _user_pass);

                    SyncManager o_syncManager = new SyncManager();
                    // The call is synchronous on the UI thread, and its returned text is shown to
                    // the user as is.
                    String _returnMessage = o_syncManager.TestConnection(mashupString);

                    this.MessTxt.Content = _returnMessage;

                    // The new sync values go into this control's settings object, not into a
                    // settings object passed to GetForSave.
                    if (_returnMessage == "SUCCESS")
                    {
                        this.o_currUserSetting.o_SyncEnabled = "1";
                        this.o_currUserSetting.o_User_GUID = mashupString;

                        // A fresh timer is made on every success; its tick handler disables it
                        // after the first tick, so it switches panels once, one second later.
                        _syncSettings_Timer = new System.Windows.Forms.Timer();
                        _syncSettings_Timer.Interval = (1000);
                        _syncSettings_Timer.Enabled = true;
                        _syncSettings_Timer.Tick += new EventHandler(_syncSettings_Timer_Tick);
                    }
                    this.TestConnection.IsEnabled = true;
                    this.TestConnection.Content = "Test Connection";
                }
                catch (WebException Wex)
                {
                    ErrorWriter.WriteError("TestConnection_Click", Wex.Message, "");
                    this.MessTxt.Content = Wex.Message;
                    this.TestConnection.Content = "Test Connection";
                }
            }
            finally
            {
                this.TestConnection.IsEnabled = true;
            }
        }

        void _syncSettings_Timer_Tick(object sender, EventArgs e)
        {
            this.SyncWorking();
            _syncSettings_Timer.Enabled = false;
        }

        private void btn_SyncAllData_Click(object sender, RoutedEventArgs e)
        {
            // A click while the label reads Finished... only restores the label; the following
            // click starts a new sync.
            if (this.btn_SyncAllData.Content == "Finished...")
            {
                this.btn_SyncAllData.Content = "Sync All Data";
            }
            else
            {
                Link_Manager o_linkManager = new Link_Manager();
                // Links are read with the sort order from the global settings and second argument
                // "0", then with "-1", and the second list is appended to the first, so one run
                // covers both sets.
                System.Collections.Generic.List<c_Link> o_linkResult = o_linkManager.GetLinksList(Model_Global.o_currUserSetting.o_Order,"0");
                System.Collections.Generic.List<c_Link> o_linkResultArch = o_linkManager.GetLinksList(Model_Global.o_currUserSetting.o_Order, "-1");

                foreach (c_Link archivedLink in o_linkResultArch)
                {
                    o_linkResult.Add(archivedLink);
                }

                // The global settings are tried first, then this control's own. If neither has
                // sync on with a GUID, the link lists are read but no sync starts and the button
                // is unchanged.
                if (Model_Global.o_currUserSetting.o_SyncEnabled == "1" && Model_Global.o_currUserSetting.o_User_GUID != "")
                {
                    this.btn_SyncAllData.Content = "Started in background...";
                    this.btn_SyncAllData.IsEnabled = false; 

                    SyncManager o_syncManager = new SyncManager();

                    // SyncAllFiles receives one object through Thread.Start: a two-element array,
                    // GUID first, then the combined link list.
                    Object[] input = new Object[2] { Model_Global.o_currUserSetting.o_User_GUID, o_linkResult };

                    this.sync_thread = new Thread(o_syncManager.SyncAllFiles);
                    this.sync_thread.Start(input);

                    // The button stays disabled until the polling timer sees the thread has ended.
                    this._thread_Timer = new System.Windows.Forms.Timer();
                    this._thread_Timer.Interval = (2000);
                    this._thread_Timer.Enabled = true;
                    this._thread_Timer.Tick += new EventHandler(_thread_Timer_Tick);
                }
                else if (this.o_currUserSetting.o_SyncEnabled == "1" && this.o_currUserSetting.o_User_GUID != "")
                {
                    this.btn_SyncAllData.Content = "Started in background...";
                    this.btn_SyncAllData.IsEnabled = false; 

                    SyncManager o_syncManager = new SyncManager();

                    Object[] input = new Object[2] { this.o_currUserSetting.o_User_GUID, o_linkResult };

                    this.sync_thread = new Thread(o_syncManager.SyncAllFiles);
                    this.sync_thread.Start(input);

                    this._thread_Timer = new System.Windows.Forms.Timer();
                    this._thread_Timer.Interval = (2000);
                    this._thread_Timer.Enabled = true;
                    this._thread_Timer.Tick += new EventHandler(_thread_Timer_Tick);
                }

                
            }
        }

        /// <summary>
        /// Each tick either reports progress or, once the thread is gone or not alive, stops and
        /// disposes the timer and re-enables the button.
        /// </summary>
        void _thread_Timer_Tick(object sender, EventArgs e)
        {
            if (this.sync_thread != null)
            {
                if (!this.sync_thread.IsAlive)
                {
                    this._thread_Timer.Stop();
                    this._thread_Timer.Enabled = false;
                    this._thread_Timer.Dispose();

                    this.btn_SyncAllData.Content = "Finished...";
                    this.btn_SyncAllData.IsEnabled = true;
                }
                else
                {
                    this.btn_SyncAllData.Content = "Sync in Progress...";
                }
            }
            else
            {
                this._thread_Timer.Stop();
                this._thread_Timer.Enabled = false;
                this._thread_Timer.Dispose();

                this.btn_SyncAllData.Content = "Finished...";
                this.btn_SyncAllData.IsEnabled = true;
            }
        }
    }
}
