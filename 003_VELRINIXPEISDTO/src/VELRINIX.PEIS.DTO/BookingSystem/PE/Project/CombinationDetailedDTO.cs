namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Project
{
    /// <summary>
    /// Pairs a combination code with a project code. Sort is an int, so an unset Sort reads as 0.
    /// </summary>
    public class CombinationDetailedDTO
    {
        /// <summary>
        /// 套餐项目编码
        /// </summary>
        public string CombinationNumber { set; get; }

       ///<summary>
       ///有关编码
       ///</summary>
       public string ProjectNumber { set; get; }

       ///<summary>
       ///序号
       ///</summary>
       public int Sort { get; set; }
    }
}
