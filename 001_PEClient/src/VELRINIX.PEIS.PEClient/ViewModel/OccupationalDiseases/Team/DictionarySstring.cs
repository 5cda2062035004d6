/*
 * Declares an empty internal class in this namespace with no members.
 */
namespace VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases.Team
{
    class DictionarySstring
    {
    }
}
