/*
 * Builds a fixed fallback card from hard-coded contact fields, which readlocalcard returns when no
 * usable local card exists; headimage, backimg, styleindex and createtime stay unset.
 */
namespace BLL
{
    public class getGarnevanCard
    {
        public static Model.Card get()
        {
            Model.Card card=new Model.Card();
            card.name="名片客服";
            card.mobileno="10000000000";
            card.duty="客服";
            card.telephone="";
            card.email="service@cardservice.example";
            card.fax="(000)00000000-0000";
            card.company="样例名片服务公司";
            card.dept="运维部";
            card.website="www.cardservice.example";
            card.companyadress="示例市示例路1号 示例大厦101室";
            card.remark="";
            card.postcode="000000";
            return card;
        }
    }
}
