using System;

namespace NE.CardReadWriter
{
    /// <summary>
    /// Open and Close report success as a bool, but WriteCardNumber returns void, so a failed write
    /// can only surface as an exception.
    /// </summary>
    public interface ICardNumberWriter
    {
        /// <summary>
        /// 打开
        /// </summary>
        /// <returns></returns>
        bool Open();
        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns></returns>
        bool Close();
        /// <summary>
        /// 写卡
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        void WriteCardNumber(String number);
    }
}
