/*
 * Defines a public class that has no members at all.
 */
namespace VELRINIX.PEIS.DTO
{
    public class V_MedicalPlanMasterDTO
    {
    }
}
