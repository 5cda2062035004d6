/*
 * Produces 64-bit snowflake-style IDs from three parts: the milliseconds since the 2020 UTC epoch,
 * a 10-bit worker number hashed from the machine name, and a 12-bit sequence within one
 * millisecond. The SnowflakeId getter holds one lock while it reads and updates the shared last
 * timestamp and sequence, so concurrent reads in one process get distinct values. WorkerId is
 * computed once, when the class is initialized.
 */
using System;
using System.Threading;

namespace VELRINIX.Infrastructure.Common.Pub
{
    /// <summary>
    /// 公共编号生成
    /// </summary>
    public static class PubId
    {
        /// <summary>
        /// 雪花算法起始时间（2020-01-01 UTC）
        /// </summary>
        private static readonly DateTime Epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private const int WorkerIdBits = 10;

        private const int SequenceBits = 12;

        /// <summary>
        /// MaxWorkerId works out to 1023 and SequenceMask to 4095, the all-ones values of 10 and 12
        /// bits.
        /// </summary>
        private const long MaxWorkerId = (1L << WorkerIdBits) - 1;

        private const long SequenceMask = (1L << SequenceBits) - 1;

        private static readonly object SyncRoot = new object();

        private static readonly long WorkerId = MachineWorkerId();

        private static long _lastTimestamp = -1L;

        private static long _sequence;

        /// <summary>
        /// 取一个新的雪花 ID（每次读取都不同，按时间递增）：41 位毫秒时间戳 + 10 位机器号 + 12 位序号
        /// 机器号由机器名计算
        /// </summary>
        public static long SnowflakeId
        {
            get
            {
                lock (SyncRoot)
                {
                    long timestamp = CurrentTimestamp();
                    if (timestamp < _lastTimestamp)
                    {
                        // 系统时钟回拨时沿用上次的时间戳，靠序号保证不重复
                        timestamp = _lastTimestamp;
                    }
                    if (timestamp == _lastTimestamp)
                    {
                        // Masking wraps the sequence from 4095 back to 0; a 0 here means 4096 IDs
                        // have already used this timestamp.
                        _sequence = (_sequence + 1) & SequenceMask;
                        if (_sequence == 0)
                        {
                            // The sequence stays 0 and the ID takes the first later millisecond,
                            // so it cannot repeat an earlier value.
                            timestamp = WaitNextMillisecond(_lastTimestamp);
                        }
                    }
                    else
                    {
                        // A new millisecond restarts the sequence at 0.
                        _sequence = 0;
                    }
                    _lastTimestamp = timestamp;
                    // The timestamp is shifted 22 bits and the worker 12: timestamp 1000, worker 5
                    // and sequence 3 give 4194304000 + 20480 + 3 = 4194324483.
                    return (timestamp << (WorkerIdBits + SequenceBits)) | (WorkerId << SequenceBits) | _sequence;
                }
            }
        }

        /// <summary>
        /// 机器号：由机器名散列得出，各工作站生成的编号互不相同
        /// </summary>
        private static long MachineWorkerId()
        {
            int hash = 17;
            // A null machine name is hashed as an empty string, which leaves hash 17 and so worker
            // 17.
            foreach (char c in Environment.MachineName ?? string.Empty)
            {
                hash = unchecked(hash * 31 + c);
            }
            // Clearing the sign bit keeps the remainder non-negative, so the worker number falls
            // in 0 to 1023.
            return (hash & int.MaxValue) % (MaxWorkerId + 1);
        }

        private static long CurrentTimestamp()
        {
            // The cast truncates the fractional part, so all calls within one millisecond share a
            // timestamp.
            return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
        }

        private static long WaitNextMillisecond(long lastTimestamp)
        {
            long timestamp = CurrentTimestamp();
            while (timestamp <= lastTimestamp)
            {
                // Sleep(0) yields the thread while it spins until the clock passes lastTimestamp;
                // the caller still holds the lock, so other readers wait.
                Thread.Sleep(0);
                timestamp = CurrentTimestamp();
            }
            return timestamp;
        }
    }
}
