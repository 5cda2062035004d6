/*
 * Holds filter criteria as a plain class with no attributes or logic; both ages default to zero.
 */
namespace VELRINIX.PEIS.DTO
{
    public class ClientFilterDTO
    {
        public bool IsFiltration { get; set; }

        public int MinAge { get; set; }

        public int MaxAge { get; set; }

        public string SamplingType { get; set; }

        public string QueueLocation { get; set; }
    }
}
