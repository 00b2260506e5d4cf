using System;
using System.Windows;
using System.Windows.Navigation;
using PelroVel_DAL;

namespace PelroVel_Video
{
    /// <summary>
    /// The player: shows one link's page in a small window, scrolled, zoomed and sized by the
    /// link's player settings. The PlayerSettings panel changes these fields and calls
    /// SaveNewPlayerSettings when it closes.
    /// </summary>
    public partial class MainWindow : Window
    {
        public int o_link_id = 0;
        public int o_browserTop = 0;
        public int o_browserLeft = 0;
        public double o_currentZoom = 1;

        PlayerSettings_Manager o_playerSettingsManager = new PlayerSettings_Manager();

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                c_Link o_link = new Link_Manager().GetLinkByID(o_link_id);

                // No stored settings give the defaults with link id 0. They are stored at once,
                // because SavePlayerSettings only updates an existing row.
                c_PlayerSettings o_settings = o_playerSettingsManager.GetPlayerSettings(o_link_id);
                if (o_settings.o_link_id != o_link_id)
                {
                    o_settings.o_link_id = o_link_id;
                    o_playerSettingsManager.AddNewPlayerSettings(o_settings);
                }
                Model_Global.o_currPlayerSettings = o_settings;

                o_browserTop = o_settings.o_topOffset;
                o_browserLeft = o_settings.o_leftOffeset;
                o_currentZoom = o_settings.o_zoom;

                // The window keeps the gap around the browser that it has at its first size.
                double d_gapWidth = this.ActualWidth - webBrowser.ActualWidth;
                double d_gapHeight = this.ActualHeight - webBrowser.ActualHeight;
                this.SizeToContent = SizeToContent.Manual;
                webBrowser.Width = o_settings.o_browserWidth;
                webBrowser.Height = o_settings.o_browserHeight;
                this.Width = webBrowser.Width + d_gapWidth;
                this.Height = webBrowser.Height + d_gapHeight;
                this.Left = o_settings.o_windowX;
                this.Top = o_settings.o_windowY;

                webBrowser.Navigate(o_link.o_href);
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("MainWindow:Window_Loaded", ex.Message, o_link_id.ToString());
            }
        }

        /// <summary>
        /// Applies the stored zoom and scroll to each page loaded, with the same scripts as the
        /// PlayerSettings panel.
        /// </summary>
        private void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            try
            {
                mshtml.IHTMLDocument2 o_doc = webBrowser.Document as mshtml.IHTMLDocument2;
                o_doc.parentWindow.execScript("document.body.style.zoom=" + o_currentZoom.ToString().Replace(",", ".") + ";", "JScript");
                o_doc.parentWindow.execScript("window.scrollTo(" + o_browserLeft + "," + o_browserTop + ");", "JScript");
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("MainWindow:webBrowser_LoadCompleted", ex.Message, o_link_id.ToString());
            }
        }

        private void SettingsBtn_Click(object sender, RoutedEventArgs e)
        {
            PlayerSettings o_playerSettings = new PlayerSettings();
            o_playerSettings.o_parentWindow = this;
            o_playerSettings.Show();
        }

        /// <summary>
        /// The browser size is already in Model_Global.o_currPlayerSettings (the panel writes it
        /// there); scroll, zoom and window position are taken from this window.
        /// </summary>
        public void SaveNewPlayerSettings()
        {
            Model_Global.o_currPlayerSettings.o_topOffset = o_browserTop;
            Model_Global.o_currPlayerSettings.o_leftOffeset = o_browserLeft;
            Model_Global.o_currPlayerSettings.o_zoom = o_currentZoom;
            Model_Global.o_currPlayerSettings.o_windowX = (int)this.Left;
            Model_Global.o_currPlayerSettings.o_windowY = (int)this.Top;

            o_playerSettingsManager.SavePlayerSettings(Model_Global.o_currPlayerSettings);
        }
    }
}
