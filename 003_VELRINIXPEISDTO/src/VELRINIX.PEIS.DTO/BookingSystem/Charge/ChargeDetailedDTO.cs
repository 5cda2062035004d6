/*
 * Holds one charge line as a flat set of auto-properties with no logic: item and department codes,
 * prices, a received amount, settlement details, package fields and an int Status. Nothing
 * validates or links the values to each other, so any combination can be assigned.
 */
using System;
namespace VELRINIX.PEIS.DTO.BookingSystem.Charge
{
    public class ChargeDetailedDTO
    {
        public int ID { get; set; }
        public string           PECode               { get; set; }
        public string          ItemCode             { get; set; }  
        public string          ItemType             { get; set; } 
        public string          ItemName                { get; set; }
        public string         DeptCode               { get; set; }
        /// <summary>
        /// Price-like values such as OriginalPrice are strings, unlike the decimal
        /// AmountActuallyReceived, so they must be parsed before any arithmetic with it.
        /// </summary>
        public string       OriginalPrice            { get; set; }
        public string                 SSDJ              { get; set; }
        public string                 SSBL               { get; set; }
        public string                 SL                { get; set; }
        public string                 YSJE             { get; set; }
        public Decimal             AmountActuallyReceived       { get; set; }
        public string                 SFJS             { get; set; } 
        public string           HisApplyNo          { get; set; }   
        public string                 JSLX             { get; set; }   
        /// <summary>
        /// Nullable, so a record may carry no settlement date at all.
        /// </summary>
        public DateTime?     SettlementDate              { get; set; }
        public string          ClearingPerson         { get; set; } 
        public string                 SFTJ            { get; set; }   
        public string       PackageNumber           { get; set; }  
        public string         TCSFBL            { get; set; }
        public string     ChargeType              { get; set; }
        public string      HisChargeItemCode          { get; set; }
        public string            execDeptCode           { get; set; }
        public string             DeptType            { get; set; }
        /// <summary>
        /// An int with no initializer, so it reads 0 until set.
        /// </summary>
        public int Status { get; set; }
    }
}
