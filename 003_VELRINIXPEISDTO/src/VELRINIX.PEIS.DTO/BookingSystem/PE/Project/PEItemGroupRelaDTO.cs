/*
 * Places ProjectNumber inside combination CombinationNumber at the order position Sort.
 */
namespace VELRINIX.PEIS.DTO.BookingSystem.PE.Project
{
    public class PEItemGroupRelaDTO
    {
        public string CombinationNumber { set; get; }
        public string ProjectNumber { set; get; }
        public int Sort { set; get; }
    }
}
