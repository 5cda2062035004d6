/*
 * Logging contract with two error forms, for an exception or a message, and one info form.
 */
using System;

namespace VELRINIX.Infrastructure.Common.NLog
{
    /// <summary>
    /// 日志接口
    /// </summary>
    public interface ILogUtil
    {
        void Error(Exception exception);

        void Error(string message);

        void Info(string message);
    }
}
