/*
 * Computes scale factors for laying out forms against a 240x320 design at 96 DPI. GetDisplayMode
 * classifies the primary screen by its width-to-height ratio. GetDisplayRatiosByScreenSize uses
 * that class to choose which design side each screen side is divided by, while
 * GetDisplayRatiosByDpi scales by the form's DPI instead. Nothing is cached, so each call reads
 * the current screen.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BLL
{
    public class DisplayManager
    {
        private const float designWidthPortrait = 240.0F;
        private const float designHeightPortrait = 320.0F;
        private const float designDpiX = 96.0F;
        private const float designDpiY = 96.0F;

        public static DisplayMode GetDisplayMode()
        {
            DisplayMode mode;
            Rectangle screenRect = Screen.PrimaryScreen.Bounds;
            float screenRatio = (float)screenRect.Width / (float)screenRect.Height;
            // A 240x320 screen gives 0.75, which is Portrait, and 320x240 gives about 1.33, which
            // is Landscape. Ratios from 0.76 to 1.30 inclusive, such as a square screen, are
            // General.
            if (screenRatio < 0.76f)
            {
                mode = DisplayMode.Portrait;
            }
            else if (screenRatio > 1.30F)
            {
                mode = DisplayMode.Landscape;
            }
            else
            {
                mode = DisplayMode.General;
            }

            return mode;
        }

        public static void GetDisplayRatiosByScreenSize(ref float widthRatio, ref float heightRatio)
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            if (GetDisplayMode() == DisplayMode.Portrait)
            {
                widthRatio = bounds.Width / designWidthPortrait;
                heightRatio = bounds.Height / designHeightPortrait;
            }
            else
            {
                // Landscape and General both divide by the swapped design size, so 640x480 gives
                // 2.0 and 2.0.
                widthRatio = bounds.Width / designHeightPortrait;
                heightRatio = bounds.Height / designWidthPortrait;
            }
        }

        public static void GetDisplayRatiosByDpi(Form form, ref float widthRatio, ref float heightRatio)
        {
            float screenDpiX;
            float screenDpiY;

            using (Graphics graphic = form.CreateGraphics())
            {
                screenDpiX = graphic.DpiX;
                screenDpiY = graphic.DpiY;
            }

            // For example, a 192 DPI device gives 2.0 for both ratios.
            widthRatio = screenDpiX / designDpiX;
            heightRatio = screenDpiY / designDpiY;
        }
    }
}
