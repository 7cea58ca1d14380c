/*
 * Holds login settings: an auto-login flag, a remember-password flag, a mobile number, a password
 * and an integer type. Each is a plain get/set over a private field. The empty constructor sets
 * nothing, so the flags start false, the strings null and the type 0.
 */
using System;
namespace Model
{
    public class SystemConfig
    {
        private bool isAutoLogin;

        public SystemConfig() { }

        public int Type
        {
            // Reads the field declared at the end of the class; in C#, a field can be used before
            // the line that declares it.
            get { return this.type; }
            set { this.type = value; }
        }
        public bool IsAutoLogin
        {
            get { return this.isAutoLogin; }
            set { this.isAutoLogin = value; }
        }

        private bool isRemeberPass;

        public bool IsRemeberPass
        {
            get { return this.isRemeberPass; }
            set { this.isRemeberPass = value; }
        }
        private string mobileno;

        public string Mobileno
        {
            get { return this.mobileno; }
            set { this.mobileno = value; }
        }
        private string password;

        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }
        private int type;

    }
}
