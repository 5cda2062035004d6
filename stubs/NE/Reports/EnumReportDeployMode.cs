// Stand-in for NE.Reports' deploy modes: where the report engine takes its templates from and how it
// prints. The stand-in renders every mode the same way and records the mode in the prepared report.
namespace NE.Reports
{
    public enum EnumReportDeployMode
    {
        Local,
        LocalMode,
        LocalDownloadReport,
        Dll,
        DLLMode,
        Database,
        Server,
        Product,
        SingleTierApplication,
        ClientPrint,
        用报表定义的打印机打印,
        DataHSNUATReport,
        Additional
    }
}
