/*
 * Pairs a mobile number with a uuidno string as two plain settable properties. Neither value is
 * checked, and both start null.
 */
namespace Model
{
    public class UUID
    {
        private string _mobileno;
        private string _uuidno;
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
        public string uuidno
        {
            get
            {
                return this._uuidno;
            }
            set
            {
                this._uuidno = value;
            }
        }
    }
}
