/*
 * Reads a two-key combination from the shared user settings and subscribes to a KeyboardHook's
 * key-down and key-up events. It uses them to switch the main window between normal and full size
 * and to close panels with Escape. Key-down sets a flag for each combination key and toggles the
 * window once both flags are set, and key-up clears the flag of the released key. Setup must run
 * after the user settings are loaded, since both handlers read keysArr and the shared main window.
 */
using NS_PelroVel.Windows;
using System;
using System.Windows;

namespace NS_PelroVel.application_run_sequence
{
    /// <summary>
    /// This class contain the register and hook method
    /// 
    /// Please refer to: https://www.codeproject.com/tips/676597/csharp-global-hook-to-handle-keyboard-events
    /// </summary>
    public class install_system_wide_keyboard_hook
    {
        /// <summary>
        /// Keyboard Hook Object
        /// </summary>
        private static KeyboardHook o_hook = new KeyboardHook();
        /// <summary>
        /// Flags for the first and second combination keys. They are set on key-down and cleared on
        /// key-up, after a toggle, or on Escape.
        /// </summary>
        private static bool isKey1_PRESSED = false;
        private static bool isKey2_PRESSED = false;

        /// <summary>
        /// Keys Texts
        /// </summary>
        public static string[] keysArr;

        //:----------------------------------------------:\\
        #region ...[methods]...
        /// <summary>
        /// Constructor
        /// </summary>
        public install_system_wide_keyboard_hook()
        {
        }
        /// <summary>
        /// setup the global Keyboard hook for fullscreen resize
        /// </summary>
        public static void Setup()
        {
            // Split keeps each part exactly as written, including spaces. Because the pressed
            // key's name is uppercased before comparing, only uppercase parts without spaces can
            // match. A null setting throws here, outside any catch.
            keysArr= Model_Global.o_currUserSetting.o_KeysCombination.Split('+');

            // Each call creates a new hook, and the handlers below are attached to this new
            // instance.
            o_hook = new KeyboardHook();

            // Attach Hook events.
            o_hook.KeyDown += new KeyboardHook.HookEventHandler(OnHookKeyDown);
            // Without the key-up handler the flags would stay set after release, so one key alone
            // could later complete the combination.
            o_hook.KeyUp += new KeyboardHook.HookEventHandler(_hook_KeyUp);
        }
        #endregion


        //:----------------------------------------------:\\
        #region ...[keyboard methods]...
        /// <summary>
        /// Key pressed: toggle the window size on the key combination, handle ESC
        /// </summary>
        private static void OnHookKeyDown(object sender, HookEventArgs e)
        {
            // Any exception in the handler, for example keysArr still null before Setup, is
            // swallowed silently.
            try
            {
                // Matching uses the Keys enum name in upper case, so the part "F" matches Keys.F.
                if ((keysArr.Length > 0) && e.Key.ToString().ToUpper() == keysArr[0])
                {
                    isKey1_PRESSED = true;
                }

                if ((keysArr.Length > 1) && e.Key.ToString().ToUpper() == keysArr[1])
                {
                    isKey2_PRESSED = true;
                }

                // Only a combination of exactly two parts toggles the window. Both flags are reset
                // afterwards, so the next toggle needs a new key-down of each key.
                if ((keysArr.Length==2) && (isKey1_PRESSED && isKey2_PRESSED))
                {
                    // "NORMAL" switches to full screen, and any other state switches to the small
                    // window.
                    if (Model_Global.o_MainWindow.WINDOW_STATE == "NORMAL")
                    {
                        window_size_management.OpenWindowFullScreen();
                    }
                    else
                    {
                        window_size_management.OpenWindowSmallScreen();
                    }

                    isKey1_PRESSED = false;
                    isKey2_PRESSED = false;
                }

                //ESC 
                if (e.Key == System.Windows.Forms.Keys.Escape)
                {
                    // Escape changes nothing unless the window is "MAXIMIZED". In that state every
                    // panel is checked in turn rather than with else-if, so one press can hide
                    // several visible panels, each time showing the links view.
                    if (Model_Global.o_MainWindow.WINDOW_STATE == "MAXIMIZED")
                    {
                        bool Esc_Done = false;
                        if (Model_Global.o_MainWindow.o_CategoriesView.CatWindowState == "VISIBLE")
                        {
                            Model_Global.o_MainWindow.o_LinksView.ShowContent();
                            Model_Global.o_MainWindow.o_CategoriesView.HideContent();
                            Esc_Done = true;
                        }

                        if (Model_Global.o_MainWindow.o_SettingsView.CatWindowState == "VISIBLE")
                        {
                            Model_Global.o_MainWindow.o_LinksView.ShowContent();
                            Model_Global.o_MainWindow.o_SettingsView.HideContent();
                            Esc_Done = true;
                        }
                        // The add-link and edit-link controls can be null, so they are tested
                        // before their state is read.
                        if (Model_Global.o_MainWindow.o_AddNewLink_Control != null)
                        {
                            if (Model_Global.o_MainWindow.o_AddNewLink_Control.ControlState == "VISIBLE")
                            {
                                Model_Global.o_MainWindow.o_LinksView.ShowContent();
                                Model_Global.o_MainWindow.o_AddNewLink_Control.HideContent();
                                Esc_Done = true;
                            }
                        }
                        if (Model_Global.o_MainWindow.o_EditLink_Control != null)
                        {
                            if(Model_Global.o_MainWindow.o_EditLink_Control.CatWindowState == "VISIBLE")
                            {
                                Model_Global.o_MainWindow.o_LinksView.ShowContent();
                                Model_Global.o_MainWindow.o_EditLink_Control.HideContent();
                                Esc_Done = true;
                            }
                        }

                        // The window shrinks only when Escape found no visible panel to close.
                        if (Esc_Done == false)
                        {  
                            window_size_management.OpenWindowSmallScreen();
                        }
                    }
                    
                    // Escape clears both flags whatever the window state.
                    isKey1_PRESSED = false;
                    isKey2_PRESSED = false;
                }


            }
            catch(Exception )
            {
                
            }
        }


        /// <summary>
        /// Key released: reset the pressed state of the combination keys
        /// </summary>
        private static void _hook_KeyUp(object sender, HookEventArgs e)
        {
            // As on key-down, any exception here is swallowed, so a flag can stay set if this
            // handler fails.
            try
            {
                if ((keysArr.Length > 0) && e.Key.ToString().ToUpper() == keysArr[0])
                {
                    isKey1_PRESSED = false;
                }

                if ((keysArr.Length > 1) && e.Key.ToString().ToUpper() == keysArr[1])
                {
                    isKey2_PRESSED = false;
                }

            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
