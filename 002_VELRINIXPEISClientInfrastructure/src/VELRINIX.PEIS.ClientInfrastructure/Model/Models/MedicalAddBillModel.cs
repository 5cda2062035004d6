/*
 * Nests a bill header of patient, department, staff, card and fee fields over an ItemList wrapper
 * that holds the Item entries. Every amount, including registerFee, clinicFee and itemPrice, is a
 * string, so number formatting is left to the caller.
 */
using System.Collections.Generic;

namespace VELRINIX.PEIS.ClientInfrastructure.Model.Models
{
    /// <summary>
    /// 收费传PEIS
    /// </summary>
    public class MedicalAddBillModel
    {
        public string preNo { get; set; }

        public string deptCode { get; set; }

        public string staffNo { get; set; }

        public string icCardNo { get; set; }

        public string patientName { get; set; }

        public string registerFee { get; set; }

        public string clinicFee { get; set; }

        public ItemList itemList { get; set; }
    }

    public class ItemList
    {
        public List<Item> item { get; set; }
    }

    public class Item
    {
        public string itemCode { get; set; }

        public string itemName { get; set; }

        public string itemPrice { get; set; }
    }
}
