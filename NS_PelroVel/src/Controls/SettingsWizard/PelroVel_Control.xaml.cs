/*
 * Fills a panel at load time with three clickable message entries, each of which opens a web
 * address in the shell's default handler. Construction runs inside one try block and failures are
 * logged through ErrorWriter rather than thrown. The three click handlers share the same steps:
 * resize the window to its small size, start the address, log any exception under "Open Link",
 * then resize again. SetupControl does nothing.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using PelroVel_DAL;

namespace NS_PelroVel.Controls.SettingsWizard
{
    public partial class PelroVel_Control : UserControl
    {
        #region Constructer
        public PelroVel_Control()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each entry gets a Name, a message text, an icon path and a MessageClick handler,
                // whose delegate takes only the sender.
                CustomMessage_Control o_checkUpdates = new CustomMessage_Control();
                o_checkUpdates.Name = "checkUpdates";
                o_checkUpdates.o_Message = "Check for updates";
                o_checkUpdates.o_ImageSrc = "imgs\\CheckUpdates.png";
                o_checkUpdates.HorizontalAlignment = HorizontalAlignment.Left;
                // Left alignment with left margins of 0, 230 and 460 places the three entries in
                // one row, each 230 units to the right of the one before, inside
                // AboutContentHolder.
                o_checkUpdates.Margin = new Thickness(0, 0, 0, 0);
                o_checkUpdates.MessageClick += new CustomMessage_Control.CustomMessageControlHandler(o_checkUpdates_MessageClick);
                AboutContentHolder.Children.Add(o_checkUpdates);
                CustomMessage_Control o_leaveFeedback = new CustomMessage_Control();
                o_leaveFeedback.Name = "leaveFeedback";
                o_leaveFeedback.o_Message = "Leave Feedback";
                o_leaveFeedback.o_ImageSrc = "imgs\\LeaveFeedback.png";
                o_leaveFeedback.HorizontalAlignment = HorizontalAlignment.Left;
                o_leaveFeedback.Margin = new Thickness(230, 0, 0, 0);
                o_leaveFeedback.MessageClick += new CustomMessage_Control.CustomMessageControlHandler(o_leaveFeedback_MessageClick);
                AboutContentHolder.Children.Add(o_leaveFeedback);
                CustomMessage_Control o_LikePelroVel = new CustomMessage_Control();
                o_LikePelroVel.Name = "LikePelroVel";
                o_LikePelroVel.o_Message = "Like PelroVel";
                // This entry uses the same icon path as the check-updates entry.
                o_LikePelroVel.o_ImageSrc = "imgs\\CheckUpdates.png";
                o_LikePelroVel.HorizontalAlignment = HorizontalAlignment.Left;
                o_LikePelroVel.Margin = new Thickness(460, 0, 0, 0);
                o_LikePelroVel.MessageClick += new CustomMessage_Control.CustomMessageControlHandler(o_LikePelroVel_MessageClick);
                AboutContentHolder.Children.Add(o_LikePelroVel);
            }
            catch (Exception error)
            {
                // Entries added before the exception stay in the holder, so a failure partway
                // through leaves only the earlier entries visible.
                ErrorWriter.WriteError("Settings:PelroVel_Control", error.Message, "");
            }
        }

        /// <summary>
        /// Has no body; all of the building happens in UserControl_Loaded.
        /// </summary>
        public void SetupControl()
        {

        }
        #endregion

        #region Check For Updates
        private void o_checkUpdates_MessageClick(object sender)
        {
            try
            {
                // Process.Start passes the address to the shell. The resize call after the catch
                // block runs even when starting the process throws.
                NS_PelroVel.application_run_sequence.window_size_management.OpenWindowSmallScreen();
                System.Diagnostics.Process.Start("http://bookmark-manager.example/Bookmark_Manager/Version_Check?CV=v4.3");
            }
            catch (Exception E)
            {
                // The exception is logged and not rethrown, so a failed launch does not propagate
                // out of the click handler.
                ErrorWriter.WriteError("Open Link", E.Message, "");
            }
            NS_PelroVel.application_run_sequence.window_size_management.OpenWindowSmallScreen();
        }

        private void o_leaveFeedback_MessageClick(object sender)
        {
            try
            {
                // Uses the same resize, launch and log steps as the check-updates handler, with
                // the feedback address.
                NS_PelroVel.application_run_sequence.window_size_management.OpenWindowSmallScreen();
                System.Diagnostics.Process.Start("http://bookmark-manager.example/Bookmark_Manager/Feedback");
            }
            catch (Exception E)
            {
                ErrorWriter.WriteError("Open Link", E.Message, "");
            }
            NS_PelroVel.application_run_sequence.window_size_management.OpenWindowSmallScreen();
        }

        private void o_LikePelroVel_MessageClick(object sender)
        {
            try
            {
                // Uses the same resize, launch and log steps as the check-updates handler, with
                // the like-page address.
                NS_PelroVel.application_run_sequence.window_size_management.OpenWindowSmallScreen();
                System.Diagnostics.Process.Start("http://bookmark-manager.example/Bookmark_Manager/Contacts/Like_PelroVel");
            }
            catch (Exception E)
            {
                ErrorWriter.WriteError("Open Link", E.Message, "");
            }
            NS_PelroVel.application_run_sequence.window_size_management.OpenWindowSmallScreen();
        }
        #endregion
    }
}
