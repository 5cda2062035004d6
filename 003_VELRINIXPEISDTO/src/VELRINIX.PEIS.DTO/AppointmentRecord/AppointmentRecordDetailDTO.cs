namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// One line item of an appointment, joined to its header by AppointmentNumber. ProjectType is a
    /// string, so compare it with "1" or "2", not with numbers.
    /// </summary>
    public class AppointmentRecordDetailDTO
    {
        /// <summary>
        /// 预约序号（AppointmentNumber）
        /// </summary>
        public decimal AppointmentNumber { set; get; }

        /// <summary>
        /// 名称编号（NameNo）
        /// </summary>
        public string NameNo { set; get; }

        /// <summary>
        /// 人员表序号（PersonnelNumber）
        /// </summary>
        public decimal PersonnelNumber { set; get; }

        /// <summary>
        /// 项目类型：1：项目/2：组合（ProjectType）
        /// </summary>
        public string ProjectType { set; get; }

        /// <summary>
        /// 项目录入名称（体格检查组合为检查节点选项数据）（EntryName）
        /// </summary>
        public string EntryName { set; get; }

    }


}
