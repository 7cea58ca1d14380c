/*
 * Pairs a mobile number with a password as two plain settable strings. Neither value is checked or
 * changed, and both start null.
 */
namespace Model
{
    public class Users
    {
        private string _mobileno;
        private string _password;
        public string mobileno
        {
            get
            {
                return this._mobileno;
            }
            set
            {
                this._mobileno = value;
            }
        }
        public string password
        {
            get
            {
                return this._password;
            }
            set
            {
                this._password = value;
            }
        }
    }
}
