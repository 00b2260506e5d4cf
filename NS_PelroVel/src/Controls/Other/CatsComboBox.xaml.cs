/*
 * Loads the profile list newest first when the control loads and shows each profile name as a
 * white-text label stacked in ListItems. The button then toggles that list between visible and
 * hidden.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using NS_PelroVel;
using PelroVel_DAL;

namespace NS_PelroVel.Controls.Other
{
    /// <summary>
    /// Interaction logic for CatsComboBox.xaml
    /// </summary>
    public partial class CatsComboBox : UserControl
    {
        public int thisZindex;

        public CatsComboBox()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Profile_Management objProfile = new Profile_Management();
            List<c_Profile> profileList = objProfile.GetProfilesList("NewToOld");

            // Each label sits 25 px below the previous one through its top margin, so the first
            // profile is at 0, the second at 25 and the third at 50. With no profiles the list
            // stays empty.
            int labelTop = 0;
            Label lbl;

            foreach (c_Profile currProfile in profileList)
            {
                lbl = new Label();
                lbl.Width = 200;
                lbl.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                lbl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                lbl.Margin = new System.Windows.Thickness(0, labelTop, 0, 0); 
                lbl.Content = currProfile.o_Profile_Name;
                lbl.Foreground = Brush_Manager.BRUSH_Paging_WhiteFont(); ;
                ListItems.Children.Add(lbl);

                labelTop += 25;
            }
        }

        private void btn_ShowList_Click(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the list's layout space reserved, unlike Collapsed.
            if (ListItems.Visibility == Visibility.Visible)
            {
                ListItems.Visibility = Visibility.Hidden;
            }
            else
            {
                ListItems.Visibility = Visibility.Visible;
            }
        }
    }
}
