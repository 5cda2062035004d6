/*
 * Groups four required settings sections into one serializable object. Each section is a
 * [DataMember], so all four travel with the contract, and DataAnnotations validation rejects a
 * null section with that section's own message.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace VELRINIX.PEIS.DTO
{
    [DataContract]
    public class AppSettingDTO
    {
        /// <summary>
        /// A validator that checks [Required] reports these messages when a section is null, so
        /// each missing section can be named on its own.
        /// </summary>
        [DataMember]
        [Required(ErrorMessage = "请添加业务设置")]
        public BusinessSettingDTO BusinessSettingDTO { get; set; }
        [DataMember]
        [Required(ErrorMessage = "请添加读卡设置")]
        public ReadCardSettingDTO ReadCardSettingDTO { get; set; }
        [DataMember]
        [Required(ErrorMessage = "请添加自助机可视化设置")]
        public SelfServiceDesktopClientSettingDTO SelfServiceDesktopClientSettingDTO { get; set; }
        [DataMember]
        [Required(ErrorMessage = "请添加电子健康卡配置")]
        public EhcSettingDTO EhcSettingDTO { get; set; }
    }
}
