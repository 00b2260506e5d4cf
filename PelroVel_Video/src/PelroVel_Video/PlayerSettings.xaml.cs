/*
 * Gives a small control window that adjusts the parent MainWindow's embedded web browser while a
 * button is held down: its scroll offset, its page zoom, and the width and height of both the
 * parent window and the browser. Each button's press handler stores a command string in
 * o_ACTIVE_OBJ and starts one shared timer, and its release and leave handlers clear the string
 * and stop the timer. On every tick the timer applies one small step of the current command. A
 * step either runs a script in the browser document or resizes the parent and browser, recording
 * new sizes in Model_Global.o_currPlayerSettings.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using PelroVel_DAL;
using System.Windows.Interop;

namespace PelroVel_Video
{
    public partial class PlayerSettings : Window
    {
        /// <summary>
        /// Every action reads and changes this parent's browser, scroll offsets and zoom, so it has
        /// to be assigned before any button is used; no handler here checks it for null.
        /// </summary>
        public MainWindow o_parentWindow;
        
        /// <summary>
        /// Shared repeat timer for all press-and-hold buttons; as a Windows Forms timer it raises
        /// Tick through the message loop of the UI thread, so the tick handler can change WPF
        /// elements directly.
        /// </summary>
        System.Windows.Forms.Timer o_effect_Timer = new System.Windows.Forms.Timer();
        
        public PlayerSettings()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //determina Timerul de efecte
            o_effect_Timer = new System.Windows.Forms.Timer();
            // At 18 ms per tick, zoom rising by 0.005 per tick needs 200 ticks to go from 1 to 2,
            // about 3.6 seconds at the nominal interval.
            o_effect_Timer.Interval = 18;
            // Stays off until a press handler sets a command.
            o_effect_Timer.Enabled = false;
            o_effect_Timer.Tick += new EventHandler(o_effect_Timer_TICK);

        }
        
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by pressing on any area that a child control does not
            // handle.
            this.DragMove();
        }

        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void ExitBTN_Click(object sender, RoutedEventArgs e)
        {
            // This is the only place the parent's save is called, so closing the window by any
            // other route skips it.
            o_parentWindow.SaveNewPlayerSettings();
            this.Close();
        }

        /// <summary>
        /// Current held command; when it is empty no case in the tick switch matches, so a tick
        /// does nothing.
        /// </summary>
        string o_ACTIVE_OBJ = "";
        private void o_effect_Timer_TICK(object sender, EventArgs e)
        {
            switch (o_ACTIVE_OBJ)
            {
                case "MOVE_UP":
                    // The offsets live on the parent and both are resent with window.scrollTo on
                    // each tick, so the page always shows the stored pair; this branch has no
                    // upper limit.
                    o_parentWindow.o_browserTop += 1;
                    mshtml.IHTMLDocument2 up_doc = o_parentWindow.webBrowser.Document as mshtml.IHTMLDocument2;
                    up_doc.parentWindow.execScript("window.scrollTo(" + o_parentWindow.o_browserLeft + "," + o_parentWindow.o_browserTop + ");", "JScript");
                    break;

                case "MOVE_DOWN":
                    // The check comes before the step, so from 0 one more tick still runs and
                    // leaves the offset at -1, after which this branch stops.
                    if (o_parentWindow.o_browserTop >= 0)
                    {
                        o_parentWindow.o_browserTop -= 1;
                        mshtml.IHTMLDocument2 down_doc = o_parentWindow.webBrowser.Document as mshtml.IHTMLDocument2;
                        down_doc.parentWindow.execScript("window.scrollTo(" + o_parentWindow.o_browserLeft + "," + o_parentWindow.o_browserTop + ");", "JScript");
                    }
                    
                    break;

                case "MOVE_LEFT":
                    o_parentWindow.o_browserLeft += 1;
                    mshtml.IHTMLDocument2 left_doc = o_parentWindow.webBrowser.Document as mshtml.IHTMLDocument2;
                    left_doc.parentWindow.execScript("window.scrollTo(" + o_parentWindow.o_browserLeft + "," + o_parentWindow.o_browserTop + ");", "JScript");
                    
                    break;

                case "MOVE_RIGHT":
                    // Same floor rule as MOVE_DOWN, applied to the horizontal offset, so it can
                    // also end at -1.
                    if (o_parentWindow.o_browserLeft >= 0)
                    {
                        o_parentWindow.o_browserLeft -= 1;
                        mshtml.IHTMLDocument2 right_doc = o_parentWindow.webBrowser.Document as mshtml.IHTMLDocument2;
                        right_doc.parentWindow.execScript("window.scrollTo(" + o_parentWindow.o_browserLeft + "," + o_parentWindow.o_browserTop + ");", "JScript");
                    }
                    
                    break;

                case "ZOOM_IN":
                    // Zoom grows by 0.005 per tick while it is at most 2, so the last step can
                    // leave it slightly above 2.
                    if (o_parentWindow.o_currentZoom <= 2)
                    {
                        
                        o_parentWindow.o_currentZoom += 0.005;
                        mshtml.IHTMLDocument2 zoom_doc_in = o_parentWindow.webBrowser.Document as mshtml.IHTMLDocument2;
                        // The Replace turns a comma decimal separator into a dot, because in some
                        // cultures 1.005 is formatted as "1,005", which the script would not read
                        // as one number.
                        zoom_doc_in.parentWindow.execScript("document.body.style.zoom=" + o_parentWindow.o_currentZoom.ToString().Replace(",", ".") + ";", "JScript");
                    }
                    break;

                case "ZOOM_OUT":
                    // Zoom shrinks while it is at least 0.1, so one more step can take it to about
                    // 0.095.
                    if (o_parentWindow.o_currentZoom >= 0.1)
                    {
                        
                        o_parentWindow.o_currentZoom -= 0.005;
                        mshtml.IHTMLDocument2 zoom_doc_out = o_parentWindow.webBrowser.Document as mshtml.IHTMLDocument2;
                        zoom_doc_out.parentWindow.execScript("document.body.style.zoom=" + o_parentWindow.o_currentZoom.ToString().Replace(",", ".") + ";", "JScript");
                    }
                    break;


                case "WIN_WIDTH_MINUS":
                    // The window and browser shrink together by 5 per tick while the window is at
                    // least 200 wide, so the width can end at 195; the browser width is then
                    // stored as an int.
                    if (o_parentWindow.Width >= 200)
                    {
                        o_parentWindow.Width -= 5;
                        o_parentWindow.webBrowser.Width -= 5;
                        Model_Global.o_currPlayerSettings.o_browserWidth = (int)o_parentWindow.webBrowser.Width;
                    }
                    break;

                case "WIN_WIDTH_PLUS":
                    // The limit is the value from GetSettingsWindowWidth minus 100, checked before
                    // the step, so the final width can pass that limit by up to 5.
                    if (o_parentWindow.Width <= Model_Global.GetSettingsWindowWidth() - 100)
                    {
                        o_parentWindow.Width += 5;
                        o_parentWindow.webBrowser.Width += 5;
                        Model_Global.o_currPlayerSettings.o_browserWidth = (int)o_parentWindow.webBrowser.Width;
                    }
                    break;

                case "WIN_HEIGHT_MINUS":
                    // Same pattern as width: steps of 5 while the window is at least 120 tall, so
                    // the height can end at 115, and the browser height is stored as an int.
                    if (o_parentWindow.Height >= 120)
                    {
                        o_parentWindow.Height -= 5;
                        o_parentWindow.webBrowser.Height -= 5;
                        Model_Global.o_currPlayerSettings.o_browserHeight = (int)o_parentWindow.webBrowser.Height;
                    }
                    break;

                case "WIN_HEIGHT_PLUS":
                    // Upper height limit is GetSettingsWindowHeight minus 100, checked before the
                    // step, so the height can pass it by up to 5.
                    if (o_parentWindow.Height <= Model_Global.GetSettingsWindowHeight() - 100)
                    {
                        o_parentWindow.Height += 5;
                        o_parentWindow.webBrowser.Height += 5;
                        Model_Global.o_currPlayerSettings.o_browserHeight = (int)o_parentWindow.webBrowser.Height;
                    }
                    break;
            }

        }

        /// <summary>
        /// Press handlers only pick the command and start the timer; the first step happens on the
        /// first tick, not on the press itself.
        /// </summary>
        private void ZoomIn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "ZOOM_IN";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void ZoomIn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release clears the command and stops the timer, so the repeat ends as soon as the
            // button is let go.
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void ZoomIn_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the button also stops the repeat, because a release made outside the button
            // would not reach its up handler and the timer would keep running.
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void ZoomOut_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing another button overwrites the single shared command, so only one adjustment
            // repeats at a time.
            o_ACTIVE_OBJ = "ZOOM_OUT";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void ZoomOut_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void ZoomOut_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        /// <summary>
        /// Reset acts on release rather than on press and applies zoom 1 at once, without using the
        /// timer.
        /// </summary>
        private void Zoom100_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
            o_parentWindow.o_currentZoom = 1;
            
            mshtml.IHTMLDocument2 zoom_doc_reset = o_parentWindow.webBrowser.Document as mshtml.IHTMLDocument2;
            // The same comma-to-dot replacement keeps the script valid, although 1 formats without
            // a decimal separator.
            zoom_doc_reset.parentWindow.execScript("document.body.style.zoom=" + o_parentWindow.o_currentZoom.ToString().Replace(",", ".") + ";", "JScript");
            
        }

        private void MoveUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Scrolling raises the stored top offset, which the tick handler sends to the page.
            o_ACTIVE_OBJ = "MOVE_UP";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void MoveUp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void MoveUp_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void MoveDown_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Scrolling back lowers the top offset until the floor check in the tick handler stops
            // it.
            o_ACTIVE_OBJ = "MOVE_DOWN";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void MoveDown_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void MoveDown_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void MoveLeft_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Raises the stored left offset, with no upper limit in the tick handler.
            o_ACTIVE_OBJ = "MOVE_LEFT";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void MoveLeft_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void MoveLeft_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void MoveRight_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lowers the left offset until the floor check stops it.
            o_ACTIVE_OBJ = "MOVE_RIGHT";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void MoveRight_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void MoveRight_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void WidthMinus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Shrinking the width changes the parent window and the browser together on each tick.
            o_ACTIVE_OBJ = "WIN_WIDTH_MINUS";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void WidthMinus_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void WidthMinus_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void WidthPlus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Growing the width is capped by the settings width minus 100.
            o_ACTIVE_OBJ = "WIN_WIDTH_PLUS";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void WidthPlus_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void WidthPlus_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void HeightMinus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Shrinking the height stops once the window is below 120.
            o_ACTIVE_OBJ = "WIN_HEIGHT_MINUS";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void HeightMinus_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {         
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void HeightMinus_MouseLeave(object sender, MouseEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void HeightPlus_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Growing the height is capped by the settings height minus 100.
            o_ACTIVE_OBJ = "WIN_HEIGHT_PLUS";
            o_effect_Timer.Enabled = true;
            o_effect_Timer.Start();
        }

        private void HeightPlus_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }

        private void HeightPlus_MouseLeave(object sender, MouseEventArgs e)
        {
            // As for the other buttons, leaving ends the repeat, so nothing keeps growing after
            // the pointer leaves the button.
            o_ACTIVE_OBJ = "";
            o_effect_Timer.Stop();
            o_effect_Timer.Enabled = false;
        }



    }
}
