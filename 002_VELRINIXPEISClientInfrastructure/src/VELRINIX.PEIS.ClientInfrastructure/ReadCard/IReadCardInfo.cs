/*
 * Declares one method that takes a ReadCard and returns an int.
 */
using NE.CardReadWriter;

namespace VELRINIX.PEIS.ClientInfrastructure.ReadCard
{
    public interface IReadCardInfo
    {
        int DoReadCardInfo(ReadCard readCard);
    }
}
