/*
 * Patient basic record in which every property is a string: identifiers (MedicalNo, IdType/IdNo,
 * CardType/CardNo), demographics, address and contact details. Birthday, UserSex and MaritalStatus
 * are text here, unlike the DateTime and int fields CheckAppInfoAddModel uses for them, so values
 * must be converted when moved between the two.
 */
namespace VELRINIX.PEIS.ClientInfrastructure.Model.Models
{
    /// <summary>
    /// 病人基本信息
    /// </summary>
    public class MedicalSickModel
    {
        public string MedicalNo { get; set; }
        public string IdType { get; set; }
        public string IdNo { get; set; }
        public string UserName { get; set; }
        public string UserSex { get; set; }
        public string MobilePhone { get; set; }
        public string Birthday { get; set; }
        public string Address { get; set; }
        public string WorkUnit { get; set; }
        public string CardType { get; set; }
        public string CardNo { get; set; }
        public string Citizen { get; set; }
        public string BirthPlace { get; set; }
        public string MaritalStatus { get; set; }
        public string UnitPhone { get; set; }
        public string Email { get; set; }
        public string Community { get; set; }

        /// <summary>
        /// ContactName through ContactAddress form a separate contact-person group beside the
        /// patient's own MobilePhone and Address.
        /// </summary>
        public string ContactName { get; set; }

        public string ContactRelation { get; set; }

        public string ContactPhone { get; set; }

        public string ContactAddress { get; set; }

        public string Id000 { get; set; }
    }
}
