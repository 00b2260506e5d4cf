/*
 * Shows a clickable message with an optional picture and reports clicks to a listener. The owner
 * sets o_Message and o_ImageSrc before the control loads. UserControl_Loaded copies them into the
 * label and the image, and a left-button release raises MessageClick with the control as sender.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace NS_PelroVel
{
    public partial class CustomMessage_Control : UserControl
    {
        public delegate void CustomMessageControlHandler(object sender);

        public event CustomMessageControlHandler MessageClick;

        public string o_Message = "";
        /// <summary>
        /// A file path relative to the folder of the running assembly; an empty value skips image
        /// loading.
        /// </summary>
        public string o_ImageSrc = "";

        public CustomMessage_Control()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.Cursor = Cursors.Hand;
            labelLinkHref.Content = o_Message;
            if (o_ImageSrc != "")
            {
                // Any failure to find, open or decode the file is swallowed, and the image stays
                // empty.
                try
                {
                    string imagePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + o_ImageSrc;
                    BitmapImage image = new BitmapImage();
                    using (FileStream stream = File.OpenRead(imagePath))
                    {
                        image.BeginInit();
                        image.StreamSource = stream;
                        // OnLoad reads the whole image during EndInit, so the using block can
                        // close the stream and the picture still shows.
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.EndInit();
                    }
                    RefImage.Source = image;
                }
                catch (Exception)
                {
                }
            }
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Copying the event to a local before the null check means a handler removed between
            // the check and the call cannot cause a null call.
            CustomMessageControlHandler handler = MessageClick;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}
