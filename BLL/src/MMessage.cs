/*
 * Builds the binary body of an MMS send request from a subject, recipients, an optional delivery
 * time and attached files, one of which must be a SMIL file. The setters, AddTo and AddFile fill
 * instance state. MakeMMSContent then writes the header fields in a fixed order, followed by a
 * multipart content type that names the SMIL file as its start part, and finally one part per
 * added file from GetFileContent. Byte arrays grow by copying through appendContent, and lengths
 * are encoded by uintToBytes. The serial number is static, so every instance shares it, and each
 * MakeMMSContent call advances it.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace BLL
{
    public class MMessage
    {

        /// <summary>
        /// Zero or negative values leave out the delivery-time field entirely. A positive value is
        /// written as four big-endian bytes.
        /// </summary>
        private int deliverTime = 0;

        /// <summary>
        /// Non-empty by default, so a Subject field is written unless it is set to an empty string.
        /// </summary>
        private String subject = "测试";
        /// <summary>
        /// Set by the first .smil path given to AddFile. A second one throws, and MakeMMSContent
        /// throws while this is still null.
        /// </summary>
        private System.IO.FileInfo smilFile = null;
        /// <summary>
        /// Keeps every added path, the SMIL file included, in insertion order; this becomes the
        /// order of the message parts.
        /// </summary>
        private ArrayList inlineFiles = new ArrayList();
        private ArrayList destination = new ArrayList();
        /// <summary>
        /// Written as decimal text into each built message and incremented afterwards, so
        /// consecutive builds in the process get consecutive values.
        /// </summary>
        private static long serialNumber = 19700311L;


        public void SetSubject(String subject)
        {
            this.subject = subject;
        }

        public void SetDeliverTime(int deliverTime)
        {
            this.deliverTime = deliverTime;
        }

        public void AddTo(String dest)
        {
            destination.Add(dest);
        }

        /// <summary>
        /// The .smil test ignores case. The path is stored as given and is not opened until
        /// MakeMMSContent reads it, so a missing file fails only then.
        /// </summary>
        public void AddFile(String file)
        {
            if (file.ToLower().EndsWith(".smil") == true)
            {
                if (smilFile != null)
                {
                    throw new Exception("The smil file has existed!");
                }
                smilFile = new System.IO.FileInfo(file);
            }
            inlineFiles.Add(file);
        }

        /// <summary>
        /// Clears only the recipients; the subject, delivery time and files stay for the next
        /// build.
        /// </summary>
        public void ClearTo()
        {
            destination.Clear();
        }

        public byte[] MakeMMSContent()
        {
            // Checked first because the content-type field below uses the SMIL file's name as its
            // start parameter.
            if (smilFile == null)
            {
                throw new Exception("The smil file not found!");
            }

            byte[] byContent = new byte[0];

            //make the m-send-req headers setting
            //1 add X-Mms-Message-Type: m-sent-req
            byte[] byTmp = { 0x8C, 0x80, };
            byContent = appendContent(byTmp, byContent);

            byTmp = new byte[]{ 0x98 };
            byContent = appendContent(byTmp, byContent);
            // The string overload encodes the serial number with the system default encoding, and
            // the zero byte after it terminates the text.
            byContent = appendContent(serialNumber.ToString(), byContent);
            ++serialNumber;
            byTmp = new byte[]{0x00};
            byContent = appendContent(byTmp, byContent);

            //2 add X-Mms-MMS-Version: 1.0
            byTmp = new byte[] { 0x8D, 0x90 };

            byContent = appendContent(byTmp, byContent);//1.0

            //3 add Date
            byTmp = new byte[] { 0x85 };
            byContent = appendContent(byTmp, byContent);//Date

            // Whole seconds since the Unix epoch in UTC, truncated to int by the cast.
            TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0);
            int seconds = (int)ts.TotalSeconds;
            byte[] byDate = BitConverter.GetBytes(seconds);
            // The length byte is 4, because BitConverter.GetBytes(int) returns four bytes. The
            // array is then reversed from BitConverter's little-endian order on usual platforms to
            // big-endian.
            byTmp = new byte[] { (byte)byDate.Length };
            byContent = appendContent(byTmp, byContent);//Date length
            Array.Reverse(byDate);//to big-endian
            byContent = appendContent(byDate, byContent);//Date

            //4 add X-Mms-Delivery-Time
            if (deliverTime > 0)
            {
                byTmp = new byte[] { 0x87 };
                byContent = appendContent(byTmp, byContent);

                byte[] byDeliverTime = BitConverter.GetBytes(deliverTime);
                Array.Reverse(byDeliverTime);
                // The first byte counts everything after it: the marker byte, the value-length
                // byte and the four value bytes, so 4 + 2 = 6.
                byte[] byDeliverTimeLen = new byte[] { 
                    (byte)(byDeliverTime.Length + 2),
                    0x81,
                    (byte)(byDeliverTime.Length)
                };
                byContent = appendContent(byDeliverTimeLen, byContent);
                byContent = appendContent(byDeliverTime, byContent);
            }
            //5 add From: insert-address-token
            byte[] byFrom = new byte[] { 0x89, 0x01, 0x81 };
            byContent = appendContent(byFrom, byContent);

            //8 add "To:"
            for (int i = 0; i < destination.Count; ++i)
            {
                byTmp = new byte[] { 0x97 };
                byContent = appendContent(byTmp, byContent);//To:
                // Each recipient gets its own To field: the stored number wrapped in a fixed
                // prefix and the /TYPE=PLMN suffix, default-encoded and zero-terminated.
                byContent = appendContent("+86" +(String) destination[i] + "/TYPE=PLMN", byContent);
                byTmp = new byte[]{0x00};
                byContent = appendContent(byTmp, byContent);//End
            }

            //9 add "Subject:"
            if (subject.Length > 0)
            {
                byTmp = new byte[] { 0x96 };
                byContent = appendContent(byTmp, byContent);
                // The length counts the UTF-8 subject bytes plus two, one for the charset byte and
                // one for the terminator. For example, a 10-byte subject gives 12, written as the
                // single byte 0x0C.
                byte[] byEncodeSubType = uintToBytes(Encoding.UTF8.GetByteCount(subject) + 2);
                // Values of 31 or more need the length-quote byte first. A 40-byte subject gives
                // 42 (0x2A), so it gets the quote. Multi-byte results from uintToBytes start at
                // 0x80 or above, so they always take the quote too.
                if (byEncodeSubType[0] >= (0x1f))
                {
                    byContent = appendContent(new byte[] { 0x1f }, byContent);//Length-quote
                }
                byContent = appendContent(byEncodeSubType, byContent);

                byEncodeSubType = new byte[] { 0xEA };//UTF-8
                byContent = appendContent(byEncodeSubType, byContent);
                byContent = appendContent(Encoding.UTF8.GetBytes(subject), byContent);
                byEncodeSubType = new byte[]{0x00};//End
                byContent = appendContent(byEncodeSubType, byContent);
            }

            //10 add "Content-Type: applictation/vnd.wap.multipart.related"
            byte[] byContentType = new byte[] { 0x84 };
            byContent = appendContent(byContentType, byContent);

            //Define the total file length for next step
            int iFileLen = 2 + "application/smil".Length/*type name,'vnd.wap.multipart.related'*/
                         + 3 + smilFile.Name.Length/*the start parameter*/
                         + 2;
            // iFileLen must equal the bytes written after the length. That is 2 leading bytes, 16
            // for the type name, 3 for its terminator and the two start bytes, the file name, and
            // 2 for the closing bytes. For example, "a.smil" gives 29, one byte with no quote,
            // while "slide.smil" gives 33, which takes the quote.
            byte[] bytes = uintToBytes(iFileLen);
            if (bytes[0] >= (0x1f))
            {
                byContent = appendContent(new byte[] { 0x1f }, byContent);//Length-quote
            }

            byContent = appendContent(bytes, byContent);//File Type Length

            //vnd.wap.multipart.related
            byContent = appendContent(new byte[]{0xB3}, byContent);
            byContent = appendContent(new byte[]{0x89}, byContent);//Type
            byContent = appendContent(Encoding.ASCII.GetBytes("application/smil"), byContent);
            byContent = appendContent(new byte[]{0x00}, byContent);
            byContent = appendContent(new byte[]{0x8A,0x3C}, byContent);//Start('<')
            byContent = appendContent(Encoding.ASCII.GetBytes(smilFile.Name), byContent);
            byContent = appendContent(new byte[]{0x3E, 0x00}, byContent);//'>'

            //the number of parts
            byte[] byPartCount = new byte[]{(byte)inlineFiles.Count};
            // The part count is a single byte cast from the number of added files, with the SMIL
            // file counted.
            byContent = appendContent(byPartCount, byContent);

            //start the inlined files
            for (int i = 0; i < inlineFiles.Count; ++i)
            {
                // Parts follow in the order AddFile received them, and each carries its own header
                // and data lengths.
                byContent = appendContent(GetFileContent(inlineFiles[i].ToString()),byContent);
            }
            return byContent;
        }

        /// <summary>
        /// Builds one part as the uintvar header length, then the uintvar data length, the header
        /// bytes and the file bytes. The content type depends on the lowercase extension. A file
        /// with none of the listed extensions gets no content-type bytes, so its headers start
        /// directly with the Content-Id.
        /// </summary>
        private byte[] GetFileContent(String FileName)
        {
            byte[] bySend = new byte[0];
            byte[] byFile = readFile(FileName);
            String szContentId = getContentId(FileName);
            String szLowerName = FileName.ToLower();

            if (szLowerName.EndsWith(".txt"))
            {
                // For text, the leading byte counts what follows it: two bytes, the ASCII name,
                // its terminator and the two charset bytes, which is name length + 5. For example,
                // "a.txt" gives 10.
                bySend = new byte[] { (byte)(Encoding.ASCII.GetByteCount(szContentId) + 5) };
                byte[] byTmp = new byte[] { 0x83, 0x85 };
                bySend = appendContent(byTmp, bySend);
                bySend = appendContent(Encoding.ASCII.GetBytes(szContentId), bySend);
                byTmp = new byte[] { 0x00 };
                bySend = appendContent(byTmp, bySend);
                byTmp = new byte[] { 0x81, 0xEA };//UTF－8
                bySend = appendContent(byTmp, bySend);

            }
            else if (szLowerName.EndsWith(".gif"))
            {
                bySend = new byte[] { 0x9D };
            }
            else if (szLowerName.EndsWith(".jpg"))
            {
                // The remaining types are written as zero-terminated ASCII media-type names.
                bySend = Encoding.ASCII.GetBytes("image/jpeg");
                byte[] byTmp = new byte[] { 0x00 };
                bySend = appendContent(byTmp, bySend);
            }
            else if (szLowerName.EndsWith(".png"))
            {
                bySend = Encoding.ASCII.GetBytes("image/png");
                byte[] byTmp = new byte[] { 0x00 };
                bySend = appendContent(byTmp, bySend);
            }
            else if (szLowerName.EndsWith(".mid") || szLowerName.EndsWith(".midi"))
            {
                bySend = Encoding.ASCII.GetBytes("audio/midi");
                byte[] byTmp = new byte[] { 0x00 };
                bySend = appendContent(byTmp, bySend);
            }
            else if (szLowerName.EndsWith(".smil"))
            {
                bySend = Encoding.ASCII.GetBytes("application/smil");
                byte[] byTmp = new byte[] { 0x00 };
                bySend = appendContent(byTmp, bySend);
            }
            bySend = appendContent(new byte[] { 0xC0, 0x22, 0x3C }, bySend);//Content-Id(“<”)
            bySend = appendContent(Encoding.ASCII.GetBytes(szContentId), bySend);
            bySend = appendContent(new byte[] { 0x3E, 0x00 }, bySend);//(“>”)
            bySend = appendContent(new byte[] { 0x8E }, bySend);//Content-Location
            bySend = appendContent(Encoding.ASCII.GetBytes(szContentId), bySend);
            bySend = appendContent(new byte[] { 0x00 }, bySend);
            // The header length covers all of bySend, content type included. The data length is
            // the size returned by readFile, which for text is the UTF-8 size. A 300-byte file,
            // for example, gives 0x82 0x2C.
            byte[] byHeadersLen = uintToBytes(bySend.Length);
            byte[] byDataLen = uintToBytes(byFile.Length);
            // The four pieces go into one array sized once, avoiding the repeated copies
            // appendContent would make.
            byte[] newBys = new byte[byHeadersLen.Length + byDataLen.Length + bySend.Length + byFile.Length];
            Array.Copy(byHeadersLen,newBys,byHeadersLen.Length);
            Array.Copy(byDataLen,0,newBys,byHeadersLen.Length,byDataLen.Length);
            Array.Copy(bySend,0,newBys,byHeadersLen.Length+byDataLen.Length,bySend.Length);
            Array.Copy(byFile,0,newBys,byHeadersLen.Length+byDataLen.Length+bySend.Length,byFile.Length);
            return newBys;
        }
        /// <summary>
        /// Encodes a non-negative int as a big-endian base-128 integer, with the high bit set on
        /// every byte except the last. The loop gathers 7-bit groups least significant first, and
        /// the copy reverses them. For 300, the groups are 44 and then 2, giving 0x82 0x2C; 12
        /// gives just 0x0C. An int needs at most five groups, so the 8-byte buffer suffices.
        /// </summary>
        private byte[] uintToBytes(int n)
        {
            byte[] tmp = new byte[8];
            int i = 0;
            while (n >= 128)
            {
                byte b = (byte)(n & 0x7f);
                n >>= 7;
                tmp[i++] = b;
            }
            tmp[i++] = (byte)n;
            byte[] ret = new byte[i];
            for (int k = 0; k < i; ++k)
            {
                ret[k] = (byte)(tmp[i - k - 1] | 0x80);
            }
            ret[i-1] &= 0x7f;
            return ret;
        }
        /// <summary>
        /// Text files are decoded with the system default encoding and re-encoded as UTF-8,
        /// matching the UTF-8 charset declared in the .txt part header. Other files are returned as
        /// raw bytes. A missing file throws from the stream constructor and propagates out of
        /// MakeMMSContent.
        /// </summary>
        private byte[] readFile(String FileName)
        {
            if (FileName.ToLower().EndsWith(".txt"))
            {
                
                System.IO.StreamReader sr = null;
                try
                {                    
                    sr  = new StreamReader(FileName, Encoding.Default);
                    String content = sr.ReadToEnd();
                    byte[] bt = Encoding.UTF8.GetBytes(content);
                    return bt;
                }
                finally
                {
                    if (sr != null)
                        sr.Close();
                }
            }



            System.IO.FileStream  fm = null;
            try
            {                
                fm = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                byte[] by = new byte[fm.Length];
                fm.Read(by, 0, (int)fm.Length);                
                return by;
            }
            finally
            {
                if (fm != null)
                    fm.Close();
            }
        }

        /// <summary>
        /// Returns the text after the last backslash, or after the last slash only when there is no
        /// backslash, or the whole string when there is neither. For example, dir\sub/a.gif gives
        /// sub/a.gif.
        /// </summary>
        private String getContentId(String FileName)
        {
            int iFind = FileName.LastIndexOf("\\");
            if (iFind < 0)
            {
                iFind = FileName.LastIndexOf("/");
            }
            return FileName.Substring(iFind + 1);
        }
        //byDest:8,9,10,11
        //源：12,13,14,15
        //目:8，9，10，11，+12,+13，+14，+15
        private byte[] appendContent(byte[] srcBys, byte[] destBys)
        {
            // Returns a new array holding destBys followed by srcBys, and neither argument is
            // modified. Every call copies the whole accumulated array, so callers must keep the
            // returned array.
            byte[] outByte = new byte[srcBys.Length + destBys.Length];
            Array.Copy(destBys,0,outByte,0,destBys.Length);
            destBys = outByte;
            Array.Copy(srcBys, 0, destBys, destBys.Length - srcBys.Length, srcBys.Length);
            return destBys;
        }
        private byte[] appendContent(string sz,byte[] byDest)
        {
            // Strings go through the system default code page, so any non-ASCII characters in
            // serial numbers or addresses depend on the platform setting.
            byte[] byTmp = System.Text.Encoding.Default.GetBytes(sz);
             return appendContent(byTmp, byDest);
        }


    }
}
