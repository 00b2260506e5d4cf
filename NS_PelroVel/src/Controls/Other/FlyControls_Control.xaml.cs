/*
 * A panel that is shown by first clearing the main window's content through
 * Clean_All_WindowContent and then making itself visible. It is hidden with Visibility.Hidden,
 * which keeps its layout space instead of collapsing it.
 */
using System.Windows;
using System.Windows.Controls;

namespace NS_PelroVel.Controls.Other
{
    /// <summary>
    /// Interaction logic for FlyControls_Control.xaml
    /// </summary>
    public partial class FlyControls_Control : UserControl
    {
        public FlyControls_Control()
        {
            InitializeComponent();
        }

        #region Interaction Methods-------------------------------------
        public void ShowContent()
        {
            Model_Global.o_MainWindow.Clean_All_WindowContent();
            this.Visibility = Visibility.Visible;
        }

        public void HideContent()
        {
            this.Visibility = Visibility.Hidden;
        }
        #endregion-------------------------------------
    }
}
