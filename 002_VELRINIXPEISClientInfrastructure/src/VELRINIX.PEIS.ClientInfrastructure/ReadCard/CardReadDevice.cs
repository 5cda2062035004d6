/*
 * CardReadDevice has only an empty constructor. HealthCardInfo holds what a reader takes from a
 * card, and its nullable dates stay null when the card supplies no date text.
 */
using System;

namespace VELRINIX.PEIS.ClientInfrastructure.ReadCard
{
    public class CardReadDevice
    {
        public CardReadDevice()
        {
        }
    }

    public class HealthCardInfo
    {
        public string CardType { get; set; }//卡类型
        public string Name { get; set; } //姓名
        public string Sex { get; set; }//性别
        public DateTime? DateBirth { get; set; }//出生日期	
        public string Address { get; set; }//住址
        public string CardNumber { get; set; }//卡号
        public DateTime? IssueDate{ get; set; }//签发日期
        public string IssueDepartment { get; set; }//签发单位
        public string Telephone { get; set; }//联系电话
        public byte[] Photo { get; set; }//照片
    }
}
