/*
 * Reports whether a cached head image named after the mobile number exists in the UserHead folder
 * beside the assembly.
 */
using System;
using System.Reflection;
using System.IO;

namespace BLL
{
    public class hasLocalHead
    {
        public static bool has(String mobileno)
        {

            return System.IO.File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/UserHead/" + mobileno+".png");
            
        }
    }
}
