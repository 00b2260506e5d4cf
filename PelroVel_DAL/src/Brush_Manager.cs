/*
 * Supplies shared WPF SolidColorBrush objects, one static instance per named colour. Each BRUSH_
 * method assigns a fixed ARGB value to its field and returns that same object, so every caller
 * holds one shared brush. Changing a returned brush's Color therefore changes it everywhere, until
 * the next call to that method sets it back.
 */
using System.Data.SqlServerCe;
using System.Data.SqlClient;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;



namespace PelroVel_DAL
{
    public class Brush_Manager
    {        
        /// <summary>
        /// Every member is static, so an instance carries no state of its own.
        /// </summary>
        public Brush_Manager()
        {
        }

        /// <summary>
        /// These fields are public and are only coloured when their BRUSH_ method runs, so reading
        /// a field directly gives the brush's default colour until then.
        /// </summary>
        public static SolidColorBrush Paging_NormalButton = new SolidColorBrush();
        public static SolidColorBrush Paging_SelectedButton = new SolidColorBrush();
        public static SolidColorBrush Paging_WhiteFont = new SolidColorBrush();
        public static SolidColorBrush List_RedFont = new SolidColorBrush();
        public static SolidColorBrush Gray_EDEDED = new SolidColorBrush();
        public static SolidColorBrush Gray_7A7A7A = new SolidColorBrush();
        public static SolidColorBrush Gray_555555 = new SolidColorBrush();
        public static SolidColorBrush Gray_2e2e2e = new SolidColorBrush();
        public static SolidColorBrush Transparent_FFFFFF = new SolidColorBrush();
        public static SolidColorBrush DarkBlue = new SolidColorBrush();
        public static SolidColorBrush Analytics_b4b4b4 = new SolidColorBrush();
        public static SolidColorBrush DropDownBlack = new SolidColorBrush();
        public static SolidColorBrush Gray_292929 = new SolidColorBrush();

        /// <summary>
        /// The colour is set again on every call, which undoes any change a caller made to the
        /// shared brush since the last call.
        /// </summary>
        public static SolidColorBrush BRUSH_Paging_NormalButton()
        {
            Paging_NormalButton.Color = Color.FromArgb(255, 119, 127, 131);
            return Paging_NormalButton;
        }

        public static SolidColorBrush BRUSH_Paging_SelectedButton()
        {
            Paging_SelectedButton.Color = Color.FromArgb(255, 64, 78, 84);
            return Paging_SelectedButton;
        }

        public static SolidColorBrush BRUSH_Paging_WhiteFont()
        {
            Paging_WhiteFont.Color = Color.FromArgb(255, 222, 222, 222);
            return Paging_WhiteFont;
        }
        
        public static SolidColorBrush BRUSH_List_RedFont()
        {
            List_RedFont.Color = Color.FromArgb(255, 204, 0, 0);
            return List_RedFont;
        }

        /// <summary>
        /// Each channel is 237, which is ED in hex, so the name matches the colour #EDEDED.
        /// </summary>
        public static SolidColorBrush BRUSH_Gray_EDEDED()
        {
            Gray_EDEDED.Color = Color.FromArgb(255, 237, 237, 237);
            return Gray_EDEDED;
        }
    
        public static SolidColorBrush BRUSH_Gray_7A7A7A()
        {
            Gray_7A7A7A.Color = Color.FromArgb(255, 122, 122, 122);
            return Gray_7A7A7A;
        }
        
        public static SolidColorBrush BRUSH_Gray_555555()
        {
            Gray_555555.Color = Color.FromArgb(255, 85, 85, 85);
            return Gray_555555;
        }

        public static SolidColorBrush BRUSH_Gray_2e2e2e()
        {
            Gray_2e2e2e.Color = Color.FromArgb(255, 46, 46, 46);
            return Gray_2e2e2e;
        }
      
        /// <summary>
        /// Alpha 0 makes this white fully transparent, so anything painted with it shows no colour
        /// at all.
        /// </summary>
        public static SolidColorBrush BRUSH_Transparent_FFFFFF()
        {
            Transparent_FFFFFF.Color = Color.FromArgb(0, 255, 255, 255);
            return Transparent_FFFFFF;
        }

        /// <summary>
        /// This is one step of red away from Paging_SelectedButton (63 versus 64), but it is a
        /// separate object, so changing one never affects the other.
        /// </summary>
        public static SolidColorBrush BRUSH_DarkBlue()
        {
            DarkBlue.Color = Color.FromArgb(255, 63, 78, 84);
            return DarkBlue;
        }

        /// <summary>
        /// The method name has no Analytics prefix, yet it colours and returns the Analytics_b4b4b4
        /// field (180 per channel).
        /// </summary>
        public static SolidColorBrush BRUSH_b4b4b4()
        {
            Analytics_b4b4b4.Color = Color.FromArgb(255, 180, 180, 180);
            return Analytics_b4b4b4;
        }   

        public static SolidColorBrush BRUSH_DropDownBlack()
        {
            DropDownBlack.Color = Color.FromArgb(255, 0, 0, 0);
            return DropDownBlack;
        }

        public static SolidColorBrush BRUSH_Gray_292929()
        {
            Gray_292929.Color = Color.FromArgb(255,41, 41, 41);
            return Gray_292929;
        }
    }
}
