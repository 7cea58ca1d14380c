/*
 * Renders a card as a 220×132 bitmap. Draw clears the canvas to white and paints a background
 * image, then hands off to style, which writes the card's text fields and head image at positions
 * fixed for the chosen layout. The two methods pass state through static fields rather than
 * parameters, so Draw must set cards and g before style runs, and a later call replaces them. The
 * caller receives the returned bitmap, and the Graphics is disposed before it is returned.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.IO;

namespace BLL
{
    public class drawcard
    {
        /// <summary>
        /// Shared between Draw and style; b keeps referring to the latest canvas after it has been
        /// returned.
        /// </summary>
        static Bitmap b;
        static Model.Card cards;
        static Graphics g;
        public static Bitmap Draw(Model.Card card)
        {
            cards = card;
            b = new Bitmap(220, 132);
            g = Graphics.FromImage(b);
            g.Clear(Color.White);
            try
            {
                // The background is CardImages/<backimg>.png beside the assembly, drawn at its own
                // size from the top-left corner; if it fails to load for any reason,
                // CardImages/1.png is used instead.
                using (Bitmap back = new Bitmap(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/CardImages/" + card.backimg + ".png")) g.DrawImage(back,0,0);
            }
            catch
            {
                using (Bitmap back = new Bitmap(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/CardImages/1.png")) g.DrawImage(back, 0, 0);
            }
            // styleindex is converted to a 16-bit integer: null gives 0 and selects the default
            // layout, while non-numeric text throws before g is disposed.
            style(Convert.ToInt16(card.styleindex));
            // Disposing g releases only the drawing surface, and b stays usable.
            g.Dispose();
            return b;
        }

        /// <summary>
        /// Layouts 2 to 5 have their own coordinates; every other value, including 0 and 1, uses
        /// the final branch.
        /// </summary>
        private static void style(int index)
        {
            float ratioX = 0, ratioy = 0;
            // Font sizes are divided by ratioX, so with a ratio of 1.25 the 10-point company name
            // becomes 8 points; pixel positions are not scaled.
            DisplayManager.GetDisplayRatiosByScreenSize(ref ratioX, ref ratioy);
            if (index == 2)
            {
	            // Company, name and duty are black along the top, and the contact lines below are
	            // white, 10 pixels apart from y=80 to y=120, with the head image at the left.
	            g.DrawString(cards.company, new Font("Tahoma", 10/ratioX,System.Drawing.FontStyle.Bold), new SolidBrush(Color.Black), 63, 20);
	            g.DrawString(cards.name, new Font("Tahoma", 9/ratioX,System.Drawing.FontStyle.Bold), new SolidBrush(Color.Black), 107, 45);
	            g.DrawString(cards.duty, new Font("Tahoma", 8/ratioX,System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 150, 48);
	            g.DrawString("手 机: " + cards.mobileno, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 50, 80);
	            g.DrawString("传 真: " + cards.fax, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 50, 90);
	            g.DrawString("电 话: " + cards.telephone, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 50, 100);
	            g.DrawString("邮 箱: " + cards.email, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 50, 110);
	            g.DrawString("地 址: " + cards.companyadress, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 50, 120);
	            // The head image is drawn at its native size, so it has to fit the canvas, and
	            // DrawImage throws if it is null.
	            g.DrawImage(cards.headimage, 8, 15);
            }
	        else if (index == 3)
            {
	            // Contact lines are split into two columns at x=10 and x=120, and the head image
	            // sits on the right at x=158.
	            g.DrawString(cards.company, new Font("Tahoma", 10/ratioX,System.Drawing.FontStyle.Bold), new SolidBrush(Color.Black), 15, 15);
	            g.DrawString(cards.name, new Font("Tahoma", 9/ratioX, System.Drawing.FontStyle.Bold), new SolidBrush(Color.Black), 50, 40);
	            g.DrawString(cards.duty, new Font("Tahoma", 8/ratioX,System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 93, 43);
	            g.DrawString("电 话: " + cards.telephone, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 100);
	            g.DrawString("手 机: " + cards.mobileno, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 110);
	            g.DrawString("地 址: " + cards.companyadress, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 120);
	            g.DrawString("传 真: " + cards.fax, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 120, 100);
	            g.DrawString("邮 箱: " + cards.email, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 120, 110);
	            g.DrawImage(cards.headimage, 158, 25);
            }
	        else if (index == 4)
            {
	            // Uses the same two-column contact block as layout 3, but the heading moves right
	            // to leave room for the head image at the top left.
	            g.DrawString(cards.company, new Font("Tahoma", 10/ratioX, System.Drawing.FontStyle.Bold), new SolidBrush(Color.Black), 63, 25);
                g.DrawString(cards.name, new Font("Tahoma", 9/ratioX, System.Drawing.FontStyle.Bold), new SolidBrush(Color.Black), 100, 50);
	            g.DrawString(cards.duty, new Font("Tahoma", 8/ratioX,System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 143, 53);
	            g.DrawString("电 话: " + cards.telephone, new Font("Tahoma", 7/ratioX,System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 100);
	            g.DrawString("手 机: " + cards.mobileno, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 110);
	            g.DrawString("地 址: " + cards.companyadress, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 120);
	            g.DrawString("传 真: " + cards.fax, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 120, 100);
	            g.DrawString("邮 箱: " + cards.email, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 120, 110);
	            g.DrawImage(cards.headimage, 8, 15);
            }
	        else if (index == 5)
            {
	            // Every string is white; name and duty come first, then the company, and the
	            // contact lines are spaced about 9 to 11 pixels apart.
	            g.DrawString(cards.name, new Font("Tahoma", 9/ratioX, System.Drawing.FontStyle.Bold), new SolidBrush(Color.White), 75, 20);
	            g.DrawString(cards.duty, new Font("Tahoma", 8 / ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 100, 38);
	            g.DrawString(cards.company, new Font("Tahoma", 10 / ratioX, System.Drawing.FontStyle.Bold), new SolidBrush(Color.White), 40, 65);
	            g.DrawString("手 机: " + cards.mobileno, new Font("Tahoma", 7 / ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 50, 82);
	            g.DrawString("传 真: " + cards.fax, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 50, 93);
	            g.DrawString("电 话: " + cards.telephone, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 50, 102);
	            g.DrawString("邮 箱: " + cards.email, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 50, 111);
	            g.DrawString("地 址: " + cards.companyadress, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.White), 50, 120);
	            g.DrawImage(cards.headimage, 10, 10);
            }
	        else
            {
	            // Default layout: a single black column of contact lines at x=10 from y=80, with
	            // the head image on the right at (158, 35).
	            g.DrawString(cards.company, new Font("Tahoma", 10/ratioX, System.Drawing.FontStyle.Bold), new SolidBrush(Color.Black), 10, 15);
	            g.DrawString(cards.name, new Font("Tahoma", 9/ratioX, System.Drawing.FontStyle.Bold), new SolidBrush(Color.Black), 56, 45);
	            g.DrawString(cards.duty, new Font("Tahoma", 8/ratioX,System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 100, 48);
	            g.DrawString("手 机: " + cards.mobileno, new Font("Tahoma", 7/ratioX,System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 80);
	            g.DrawString("传 真: " + cards.fax, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 90);
	            g.DrawString("电 话: " + cards.telephone, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 100);
	            g.DrawString("邮 箱: " + cards.email, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 110);
	            g.DrawString("地 址: " + cards.companyadress, new Font("Tahoma", 7/ratioX, System.Drawing.FontStyle.Regular), new SolidBrush(Color.Black), 10, 120);
	            g.DrawImage(cards.headimage, 158, 35);
	        }
        }
    }
}
