namespace PE.WebAPI.Models
{
    /// <summary>
    /// 检查检验申请接口
    /// </summary>
    public class ApplyFormInfo
    {
        /// <summary>
        /// 卡号
        /// </summary>
        public string cardNo { get; set; }
        
        /// <summary>
        /// 申请科室
        /// </summary>
        public string applyDeptCode { get; set; }
        ///<summary>
        ///申请医生
        ///</summary>
        public string applyDoctor { get; set; }
        /// <summary>
        /// 执行科室
        /// </summary>
        public string execDeptCode { get; set; }
        /// <summary>
        /// 门诊号
        /// </summary>
        public string clinicCode { get; set; }
        /// <summary>
        /// 项目数量
        /// </summary>
        public string quantity { get; set; }
        /// <summary>
        /// 医师工号
        /// </summary>
        public string medicalNo { get; set; }
        /// <summary>
        /// 加急状态
        /// </summary>
        public string SecrecyLevel { get; set; }
    }
    /// <summary>
    /// 项目申请返回信息
    /// </summary>
    public class ReturnMsg
    {
        /// <summary>
        /// 返回编码
        /// </summary>
        public string returnCode { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string returnMessage { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string pkValues { get; set; }
    }
}
