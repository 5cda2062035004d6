namespace VELRINIX.PEIS.DTO
{
    /// <summary>
    /// This type has no DataContract, so DataContractSerializer serializes every public read/write
    /// property when it is embedded in ClientSettingEditDTO. Each section stays null unless
    /// assigned. PrintSettingDTO is reused for both the normal printer and the wristband printer.
    /// </summary>
    public class ClientInfoDTO
    {
        /// <summary>
        /// 客户端基本信息
        /// </summary>
        public ClientDTO ClientDTO { get; set; }

        /// <summary>
        /// 读卡机配置
        /// </summary>
        public ReadCardSettingDTO ReadCardSettingDTO { get; set; }

        /// <summary>
        /// 打印设置
        /// </summary>
        public PrintSettingDTO PrintSettingDTO { get; set; }

        /// <summary>
        /// 腕带打印配置
        /// </summary>
        public PrintSettingDTO WristbandsPrintSettingDTO { get; set; }

        /// <summary>
        /// 语音系统配置
        /// </summary>
        public MonitorSettingDTO MonitorSettingDTO { get; set; }

        /// <summary>
        /// 血压计设置
        /// </summary>
        public SphygmomanometerDTO SphygmomanometerDTO { get; set; }

        /// <summary>
        /// 客户端体检结果展示管理
        /// </summary>
        public ViewSettingDTO ViewSettingDTO { get; set; }

        /// <summary>
        /// 叫号设置
        /// </summary>
        public CallNumberSettingDTO CallNumberSettingDTO { get; set; }

        /// <summary>
        /// 快速登记科室配置
        /// </summary>
        public FastRegisteredDepartmentSettingDTO FastRegisteredDepartmentSettingDTO { get; set; }

        /// <summary>
        /// 导诊科室展示设置
        /// </summary>
        public TriageShowDepartmentDTO TriageShowDepartmentDTO { get; set; }

        /// <summary>
        /// 获取位置信息列表配置
        /// </summary>
        public WhereaboutsDTO WhereaboutsDTO { get; set; }

        /// <summary>
        /// 自助机(失智老人筛查)客户端筛选
        /// </summary>
        public SelfServiceClientRestrictDTO SelfServiceClientRestrict { get; set; }
    }
}
