/*
 * Implements the logging contract by handing every call to one static NLog logger named "PEIS", so
 * all instances share that logger.
 */
using System;
using NLogManager = NLog.LogManager;

namespace VELRINIX.Infrastructure.Common.NLog
{
    /// <summary>
    /// 基于 NLog 的日志实现
    /// </summary>
    public class NlogUtil : ILogUtil
    {
        private static readonly global::NLog.ILogger Logger = NLogManager.GetLogger("PEIS");

        public void Error(Exception exception)
        {
            // The null-conditional passes a null message when exception is null, so reading
            // Message does not throw here.
            Logger.Error(exception, exception?.Message);
        }

        public void Error(string message)
        {
            Logger.Error(message);
        }

        public void Info(string message)
        {
            Logger.Info(message);
        }
    }
}
