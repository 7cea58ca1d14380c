/*
 * Overwrites card.dat, the one-line local card file, either from a Card or from ready-made text,
 * each prefixed with '§'. write(Card) lays the line out as '§', then '$' and the card fields, then
 * '$' and the style fields. hasLocalCard finds the mobile number in that middle segment.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using Model;

namespace BLL
{
    public class writecard
    {
        public static void write(Card card)
        {
            //写入
            string pathString = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/card.dat";

            //读出来取第2项
            StreamReader sr = new StreamReader(pathString, System.Text.Encoding.Default);
            string line1 = sr.ReadLine();
            sr.Close();
            // The file must already exist and have a third '$' segment. Its style fields 0, 2, 4
            // and 5 are carried over, while fields 1 and 3 are replaced by backimg and styleindex.
            string[] tmpcard = line1.Split('$')[2].Split('§');

            //组合
            string tmp = "$" + card.name + "§" + card.mobileno + "§" + card.duty + "§" + card.telephone + "§" + card.email + "§" + card.fax + "§" + card.company + "§" + card.dept + "§" + card.website + "§" + card.companyadress + "§" + card.remark + "§" + card.postcode + "§§§§§§§§§§§" + DateTime.Now + "§$" + tmpcard[0] + "§" + card.backimg + "§" + tmpcard[2] + "§" + card.styleindex + "§" + tmpcard[4] + "§" + tmpcard[5] + "§";

            //每次都用新文件储存下来写入
            StreamWriter sw = new StreamWriter(pathString, false, System.Text.Encoding.Default);
            // Ten empty fields after postcode put DateTime.Now at field 22, the index that
            // getUpdate reads as createtime.
            sw.WriteLine("§" + tmp);
            sw.Flush();
            sw.Close();
        }

        public static void write(string carddata)
        {
            //每次都用新文件储存下来写入
            StreamWriter sw = new StreamWriter(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "/card.dat", false, System.Text.Encoding.Default);
            sw.WriteLine("§" + carddata);
            sw.Flush();
            sw.Close();
        }
    }
}
