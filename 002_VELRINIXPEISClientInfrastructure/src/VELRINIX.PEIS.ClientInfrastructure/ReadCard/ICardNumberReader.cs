using System;

namespace VELRINIX.PEIS.ClientInfrastructure.ReadCard
{
    /// <summary>
    /// The same device serves both calls: ReadCardNumber gives only the number, and ReadIDCardInfo
    /// fills a HealthCardInfo.
    /// </summary>
    public interface ICardNumberReader
    {
        /// <summary>
        /// 打开设备
        /// </summary>
        /// <returns></returns>
        Boolean Open();
        /// <summary>
        /// 关闭设备
        /// </summary>
        /// <returns></returns>
        Boolean Close();
        /// <summary>
        /// This text can be set by either the device or the caller, while Open and Close report
        /// only a bool.
        /// </summary>
        string Message { get; set; }
        /// <summary>
        /// 读卡号
        /// </summary>
        /// <returns></returns>
        String ReadCardNumber();
        /// <summary>
        /// 读身份证信息
        /// </summary>
        /// <returns></returns>
        HealthCardInfo ReadIDCardInfo();
    }
}
