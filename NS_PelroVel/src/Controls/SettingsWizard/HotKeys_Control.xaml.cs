/*
 * Lets the user set a two-key hotkey combination that is stored on the shared user settings as
 * letters joined by '+'. SetupControl copies the settings object from Model_Global and fills the
 * two boxes from the stored string. The text-changed handlers upper-case each entry and move focus
 * between the boxes. GetForSave validates the entries through CheckUserRequest and writes the
 * joined combination into the passed settings object. It returns an empty string on success or
 * "Error" otherwise, with the reason shown in Keys_MsgBox.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace NS_PelroVel.Controls.SettingsWizard
{
    public partial class HotKeys_Control : UserControl
    {
        /// <summary>
        /// SetupControl replaces this with the Model_Global settings object, so the instance
        /// created here only stands in until then.
        /// </summary>
        public PelroVel_DAL.c_UserSettings _currUserSetting = new PelroVel_DAL.c_UserSettings();

        public HotKeys_Control()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetupControl();
        }

        public void SetupControl()
        {
            _currUserSetting = Model_Global.o_currUserSetting;
            // A stored "C+V" splits into key1 "C" and key2 "V". A string with no '+' fills only
            // key1, and any parts after the second are ignored.
            string[] keys = _currUserSetting.o_KeysCombination.Split(new char[] { '+' });
            if (keys.Length > 0)
            {
                key1.Text = keys[0];
            }
            if (keys.Length > 1)
            {
                key2.Text = keys[1];
            }
            key1.SelectAll();
            key1.Focus();
            Keys_MsgBox.Content = "Please enter new key combination....";
        }

        public void ShowContent()
        {
            key1.SelectAll();
            key1.Focus();
        }

        public void HideContent()
        {
        }

        /// <summary>
        /// Upper-cases the entry and warns when it matches key2, then moves focus to key2 for the
        /// second key. The warning does not block saving; CheckUserRequest repeats the check.
        /// </summary>
        private void key1_TextChanged(object sender, TextChangedEventArgs e)
        {
            key1.Text = key1.Text.ToUpper();
            if (key1.Text == key2.Text)
                Keys_MsgBox.Content = "Key " + key1.Text + " already exist in this set. Please choose another key.";
            key2.SelectAll();
            key2.Focus();
        }

        /// <summary>
        /// Upper-cases the entry and sends focus back to key1, so typing alternates between the two
        /// boxes.
        /// </summary>
        private void key2_TextChanged(object sender, TextChangedEventArgs e)
        {
            key2.Text = key2.Text.ToUpper();
            key1.SelectAll();
            key1.Focus();
        }

        /// <summary>
        /// CheckUserRequest only passes when both boxes are filled, so key1 "C" and key2 "V"
        /// produce "C+V". The passed settings object is changed only on success and is left as is
        /// when validation fails.
        /// </summary>
        public string GetForSave(ref PelroVel_DAL.c_UserSettings p_settingsFotSave)
        {
            string result = "";
            bool isValid = CheckUserRequest();
            if (isValid)
            {
                string combination = "";
                if (key1.Text != "")
                {
                    if (combination.Length == 0)
                    {
                        combination += key1.Text;
                    }
                    else
                    {
                        combination = combination + "+" + key1.Text;
                    }
                }
                if (key2.Text != "")
                {
                    if (combination.Length == 0)
                    {
                        combination += key2.Text;
                    }
                    else
                    {
                        combination = combination + "+" + key2.Text;
                    }
                }
                p_settingsFotSave.o_KeysCombination = combination;
            }
            else
            {
                result = "Error";
            }
            return result;
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, each one writing its message and
        /// returning focus to key1: both boxes filled, first characters in 'A' to 'Z', and the two
        /// texts different.
        /// </summary>
        private bool CheckUserRequest()
        {
            bool isValid = true;
            if (key1.Text == "" || key2.Text == "")
            {
                Keys_MsgBox.Content = "Key fields have to be filled out.";
                key1.SelectAll();
                key1.Focus();
                isValid = false;
                return isValid;
            }

            // Only the first character of each box is tested, as a character code. Codes 65 to 90
            // are 'A' to 'Z', so digits, symbols and other characters fail.
            int keyCode = 0;
            if (key1.Text.Length > 0)
            {
                keyCode = key1.Text[0];
            }
            int key2Code = 0;
            if (key2.Text.Length > 0)
            {
                key2Code = key2.Text[0];
            }
            if (keyCode < 65 || keyCode > 90 || keyCode == 32 || key2Code < 65 || key2Code > 90)
            {
                Keys_MsgBox.Content = "Both keys have to be letter from A to Z";
                key1.SelectAll();
                key1.Focus();
                isValid = false;
                return isValid;
            }

            if (key1.Text == key2.Text)
            {
                Keys_MsgBox.Content = "Key " + key1.Text + " already exist in this set. Please choose another key.";
                key1.SelectAll();
                key1.Focus();
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Selecting the text on focus lets the next key press replace the old entry.
        /// </summary>
        private void key1_GotFocus(object sender, RoutedEventArgs e)
        {
            key1.SelectAll();
            key1.Focus();
        }

        private void key2_GotFocus(object sender, RoutedEventArgs e)
        {
            key2.SelectAll();
            key2.Focus();
        }
    }
}
