/*
 * Abstract base for card readers: subclasses open and close the device and report brand and model,
 * leaving error text in Message. Dispose just calls Close.
 */
using VELRINIX.PEIS.ClientInfrastructure.ReadCard;
using System;

namespace VELRINIX.PEIS.ClientInfrastructure.ReadCard
{
    abstract class HealthCardReadWriter : IDisposable
    {
        public string Message
        {
            get;set;
        }

        public abstract bool Open();
        public abstract bool Close();
        public void Dispose()
        {
            Close();
        }

        public abstract string Brand
        {
            get;
        }

        public abstract string Model
        {
            get;
        }
    }
}
