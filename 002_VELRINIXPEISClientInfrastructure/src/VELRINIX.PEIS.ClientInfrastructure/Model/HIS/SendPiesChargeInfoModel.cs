using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VELRINIX.PEIS.ClientInfrastructure.Model.HIS
{
    /// <summary>
    /// With no XmlRoot attribute, XmlSerializer also uses this type name for the document element,
    /// so the output begins with &lt;root&gt;.
    /// </summary>
    [XmlType("root")]
    public class SendPiesChargeInfoModel
    {
        /// <summary>
        /// 管理机构代码
        /// 通过体检机构代码找止相关联的HIS收费科室代码，否则无法找到医嘱隶属的院区及收费科室信息
        /// </summary>
        [XmlElement("orgCode")]
        public string orgCode { get; set; }
        /// <summary>
        /// 院区代码
        /// </summary>
        [XmlElement("districtCode")]
        public string districtCode { get; set; }
        /// <summary>
        /// PIES收费标识
        /// </summary>
        [XmlElement("chargeUniq")]
        public string chargeUniq { get; set; }
        /// <summary>
        /// 应收费用
        /// </summary>
        [XmlElement("totalPrice")]
        public string totalPrice { get; set; }
        /// <summary>
        /// 折扣比例
        /// </summary>
        [XmlElement("discount")]
        public string discount { get; set; }
        /// <summary>
        /// 折扣后费用
        /// </summary>
        [XmlElement("discountPrice")]
        public string discountPrice { get; set; }
        /// <summary>
        /// 折扣后费用
        /// </summary>
        [XmlElement("lastPrice")]
        public string lastPrice { get; set; }
        /// <summary>
        /// 收费项目
        /// </summary>
        [XmlElement("groupValid")]
        public string groupValid { get; set; }
        /// <summary>
        /// 收费项目列表
        /// </summary>
        [XmlElement("chargeItems")]
        public ChargeItems chargeItems { get; set; }
    }


    /// <summary>
    /// 收费项目列表
    /// </summary>
    public class ChargeItems
    {
        /// <summary>
        /// 收费项目列表
        /// </summary>
        [XmlElement("chargeItem")]
        public List<ChargeItem> chargeItem { get; set; }
    }


    /// <summary>
    /// 收费项目
    /// </summary>
    public class ChargeItem
    {
        /// <summary>
        /// 收费项目名称
        /// </summary>
        [XmlElement("itemName")]
        public string itemName { get; set; }
        /// <summary>
        /// 项目代码
        /// </summary>
        [XmlElement("itemCode")]
        public string itemCode { get; set; }
        /// <summary>
        /// 记录创建时间
        /// </summary>
        [XmlElement("operateTime")]
        public DateTime operateTime { get; set; }
        /// <summary>
        /// 价格
        /// </summary>
        [XmlElement("price")]
        public string price { get; set; }
        /// <summary>
        /// 项目数量
        /// </summary>
        [XmlElement("quantity")]
        public string quantity { get; set; }
        /// <summary>
        /// 总价格
        /// </summary>
        [XmlElement("sumPrice")]
        public string sumPrice { get; set; }
        /// <summary>
        /// 申请医生代码
        /// </summary>
        [XmlElement("applyDoctorCode")]
        public string applyDoctorCode { get; set; }
        /// <summary>
        /// 申请医生名称
        /// </summary>
        [XmlElement("applyDoctorName")]
        public string applyDoctorName { get; set; }
        /// <summary>
        /// 执行科室代码
        /// </summary>
        [XmlElement("execDeptCode")]
        public string execDeptCode { get; set; }
        /// <summary>
        /// 执行科室名称
        /// </summary>
        [XmlElement("execDeptName")]
        public string execDeptName { get; set; }
    }

}
