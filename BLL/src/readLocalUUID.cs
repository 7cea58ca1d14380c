/*
 * Returns a UUID whose uuidno and mobileno are the first two '§'-separated fields on the first
 * line of uuid.dat beside the assembly.
 */
using System;
using System.Text;
using Model;
using System.IO;
using System.Reflection;

namespace BLL
{
    public class readLocalUUID
    {
        public static UUID read()
        {
            UUID uuid = new UUID();
            try
            {
                StreamReader read = new StreamReader(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/uuid.dat", System.Text.Encoding.Default);
                string line = read.ReadLine();
                read.Close();
                string[] data = line.Split('§');
                uuid.uuidno = data[0];
                uuid.mobileno = data[1];
            }
            catch
            {
            }
            // Any failure is swallowed, so a missing file gives an empty UUID, and a line with one
            // field sets only uuidno.
            return uuid;
        }
    }
}
