/*
 * Creates and removes uuid.dat beside the assembly, the file whose presence alone hasUUID.has
 * reports. write replaces any previous file with one line of the UUID and mobile number joined by
 * '§'. del does nothing when the file is absent.
 */
using System.Text;
using System.IO;
using System.Reflection;

namespace BLL
{
    public class writeuuid
    {
        /// <summary>
        /// 删除指定的uuid文件
        /// </summary>
        public static void del()
        {
            string pathString = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/uuid.dat";
            if (File.Exists(pathString))
            {
                File.Delete(pathString);
            }
        }

        /// <summary>
        /// 将UUID写入本地文件
        /// </summary>
        /// <param name="uuidno"></param>
        public static void write(string uuidno, string mobileno)
        {
            //二、写入文件
            StreamWriter sw = new StreamWriter(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/uuid.dat", false, System.Text.Encoding.Default);
            sw.WriteLine(uuidno + "§" + mobileno);
            sw.Flush();
            sw.Close();
        }

    }
}
