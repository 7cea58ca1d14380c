/*
 * Loads default_head.png from the UserHead folder beside the assembly and returns it as a 50×50
 * cropped thumbnail.
 */
using System.Reflection;
using System.IO;
using System.Drawing;

namespace BLL
{
    public class readDefaultHead
    {
        public static Bitmap read()
        {
            return convertImage.convert(new Bitmap(readPath()));
        }
        public static string readPath()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/default_head.png";
        }
    }
}
