/*
 * Makes 50×50 thumbnails by cropping the centred square of an image and scaling it. The crop side
 * is the shorter dimension, offset by half the difference along the longer one. The path overload
 * also loads and disposes the source bitmap, while the Image overload leaves its argument open.
 */
using System.Drawing;

namespace BLL
{
    public class convertImage
    {
        public static Bitmap convert(Image image)
        {
            Bitmap bp = new Bitmap(50,50);
            Graphics g = Graphics.FromImage(bp);
            if (image.Width > image.Height)
            {
                // For example, a 200×100 image crops the 100×100 square starting at x = 50. Square
                // and tall images take the other branch, and square ones get a zero offset.
                g.DrawImage(image, new Rectangle(0, 0, 50, 50), new Rectangle((image.Width - image.Height) / 2, 0, image.Height, image.Height), GraphicsUnit.Pixel);
            }
            else
            {
                g.DrawImage(image, new Rectangle(0, 0, 50, 50), new Rectangle(0, (image.Height - image.Width) / 2, image.Width, image.Width), GraphicsUnit.Pixel);
            }
            g.Dispose();
            return bp;
        }
        public static Bitmap convert(string path)
        {
            Bitmap image = new Bitmap(path);
            Bitmap bp = new Bitmap(50, 50);
            Graphics g = Graphics.FromImage(bp);
            if (image.Width > image.Height)
            {
                g.DrawImage(image, new Rectangle(0, 0, 50, 50), new Rectangle((image.Width - image.Height) / 2, 0, image.Height, image.Height), GraphicsUnit.Pixel);
            }
            else
            {
                g.DrawImage(image, new Rectangle(0, 0, 50, 50), new Rectangle(0, (image.Height - image.Width) / 2, image.Width, image.Width), GraphicsUnit.Pixel);
            }
            g.Dispose();
            image.Dispose();
            return bp;
        }
    }
}
