/*
 * Parses electronic health card QR content into an EntityJsHealthCodeContentReturn through an
 * abstract base class whose static factory picks the concrete parser.
 */
using Newtonsoft.Json;

namespace VELRINIX.Infrastructure.Common.Helper
{
    /// <summary>
    /// 电子健康卡解析基类：把扫码枪读到的电子健康卡二维码内容解析为持卡人信息
    /// </summary>
    public abstract class EHealthCardHelperBase
    {
        /// <summary>
        /// 取电子健康卡解析器
        /// </summary>
        public static EHealthCardHelperBase GetEHealthCardHelper()
        {
            // The factory always returns the JSON-based EHealthCardHelper.
            return new EHealthCardHelper();
        }

        /// <summary>
        /// 解析电子健康卡二维码内容
        /// </summary>
        public abstract EntityJsHealthCodeContentReturn EHealthCardConvert(string cardContent);
    }

    /// <summary>
    /// 电子健康卡解析器：二维码内容为持卡人信息的 JSON；缺出生日期、性别时由 18 位身份证号推出
    /// </summary>
    public class EHealthCardHelper : EHealthCardHelperBase
    {
        public override EntityJsHealthCodeContentReturn EHealthCardConvert(string cardContent)
        {
            var entity = JsonConvert.DeserializeObject<EntityJsHealthCodeContentReturn>(cardContent);
            var idNo = entity.id_no;
            if (idNo != null && idNo.Length == 18)
            {
                // Characters 7 to 14 of an 18-character ID number form the yyyyMMdd birth date
                // string, used only when the JSON gave no birthday.
                entity.birthday = entity.birthday ?? idNo.Substring(6, 8);
                // Character 17 (index 16) gives the sex: an odd digit gives "1" and an even one
                // gives "2", e.g. '3' gives "1". A sex already present in the JSON is kept.
                entity.user_sex = entity.user_sex ?? ((idNo[16] - '0') % 2 == 1 ? "1" : "2");
            }
            return entity;
        }
    }
}
