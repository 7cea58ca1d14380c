/*
 * Both methods use UserHead/<mobileno>.png beside the assembly: getHeadString returns only that
 * path, while read opens the file and throws if it can't load it.
 */
using System.Drawing;
using System.Reflection;
using System.IO;

namespace BLL
{
    public class readLocalHead
    {
        public static string getHeadString(string mobileno)
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/" + mobileno + ".png";
        }

        public static Bitmap read(string mobileno)
        {
            return new Bitmap(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/" + mobileno + ".png");
        }
    }
}
