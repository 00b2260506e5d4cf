/*
 * Takes a screenshot of the primary display and saves it as printscreen.png in the Import folder,
 * replacing any earlier capture; errors are logged, not thrown.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using PelroVel_DAL;

namespace NS_PelroVel
{
    public class Common
    {
        public Common()
        {
        }


        public static void Capture_Screen()
        {
            try
            {
                // capture printscreen
                Bitmap printScreen = new Bitmap(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(printScreen);
                // Copies from the primary screen's top-left corner at the bitmap's size, so only
                // the primary display is captured.
                graphics.CopyFromScreen(0, 0, 0, 0, printScreen.Size);
                graphics.Dispose();

                // save to .png and dispose
                String _importPathPng = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\PelroVel\Import\";
                
                printScreen.Save(_importPathPng + @"printscreen.png", System.Drawing.Imaging.ImageFormat.Png);
                printScreen.Dispose();
            }
            catch (Exception ex)
            {
                ErrorWriter.WriteError("FLM:Common:Capture_Screen", ex.Message);
            }
        }

    }
}
