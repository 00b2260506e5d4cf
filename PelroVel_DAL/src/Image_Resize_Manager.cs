using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace PelroVel_DAL
{
    /// <summary>
    /// Resizes and crops image files in place.
    /// </summary>
    public class Image_Resize_Manager
    {
        public Image_Resize_Manager()
        {
        }

        /// <summary>
        /// Draws the p_source part of the image (the whole image when p_source is empty) onto a
        /// p_width x p_height image, and writes it over the file.
        /// </summary>
        private bool Redraw_Image(string p_path, int p_width, int p_height, ImageFormat p_format, Rectangle p_source)
        {
            try
            {
                Bitmap result = new Bitmap(p_width, p_height);
                // The file is read into memory first, so it is not locked while it is written.
                using (Image source = Image.FromStream(new MemoryStream(File.ReadAllBytes(p_path))))
                using (Graphics graphics = Graphics.FromImage(result))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(source, new Rectangle(0, 0, p_width, p_height), p_source.IsEmpty ? new Rectangle(0, 0, source.Width, source.Height) : p_source, GraphicsUnit.Pixel);
                }
                using (result)
                    result.Save(p_path, p_format);
                return true;
            }
            catch (Exception e)
            {
                ErrorWriter.WriteError("Image_Resize_Manager:Redraw_Image", e.Message, p_path);
                return false;
            }
        }

        /// <summary>
        /// Scales the whole image to p_width x p_height
        /// </summary>
        public bool Resize_Image(string p_path, int p_width, int p_height, ImageFormat p_format)
        {
            return Redraw_Image(p_path, p_width, p_height, p_format, Rectangle.Empty);
        }

        /// <summary>
        /// Keeps the p_width x p_height part of the image whose top left corner is (p_left, p_top)
        /// </summary>
        public bool Crop_Image(string p_path, int p_width, int p_height, ImageFormat p_format, int p_left, int p_top)
        {
            return Redraw_Image(p_path, p_width, p_height, p_format, new Rectangle(p_left, p_top, p_width, p_height));
        }
    }
}
