/*
 * Registers each listed client service class with the given MvvmLight SimpleIoc container, grouped
 * by area, with one Register call per concrete type. Register<T>() with no arguments records the
 * type and builds it lazily on the first GetInstance, resolving constructor parameters from the
 * same container; that is when each service gets its IHttpHelper and ILogUtil. Because
 * construction is deferred, the order of the calls here does not matter. By default the container
 * keeps one instance per type, so every consumer shares the same service object.
 */
using GalaSoft.MvvmLight.Ioc;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BasicSettings;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.EFrom;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HIS;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.HR;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.LisDict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.MedicalArchive;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.OccupationalDiseases;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PE.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PatientRegister;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.PhysicalExaminationInquiry;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Picture;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Report;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Statistics;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.System;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.SystemConfig;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit;

namespace VELRINIX.PEIS.ClientInfrastructure.Extensions
{
    /// <summary>
    /// 注册所有客户端接口（InterfaceBase 的子类）到 IOC 容器
    /// </summary>
    public static class RegisterInterface
    {
        /// <summary>
        /// 注册客户端接口，调用前须已注册 IHttpHelper 与 ILogUtil
        /// </summary>
        /// <param name="simpleIoc">IOC 容器</param>
        public static void RegisterInterfaceHandle(SimpleIoc simpleIoc)
        {
            //基础设置
            simpleIoc.Register<AppSettingClientServices>();
            // A new client service needs its own Register line in this method, because nothing
            // here discovers InterfaceBase subclasses automatically.
            simpleIoc.Register<ClientSettingClientServices>();
            simpleIoc.Register<CrowdLevelClientServices>();
            simpleIoc.Register<CrowdTypeClientServices>();
            // Registration alone creates nothing. A constructor that fails, for example while
            // building its service URL, surfaces only when that type is first resolved, not when
            // this method runs.
            simpleIoc.Register<DeptClientServices>();
            simpleIoc.Register<FunctionConfigsClientServices>();
            simpleIoc.Register<RoomClientServices>();
            simpleIoc.Register<SysLogClientServices>();
            simpleIoc.Register<SysMenuClientServices>();
            simpleIoc.Register<SysUserClientServices>();
            simpleIoc.Register<SysUserSettingClientServices>();

            //体检套餐
            simpleIoc.Register<MedicalPlanClientServices>();

            //收费明细、单位
            simpleIoc.Register<ChargeDetailedClientServices>();
            // Two classes share the simple name UnitClientServices, one in ClientServices and one
            // in ClientServices.Unit. Both namespaces are imported, so each registration spells
            // out the full name to stay unambiguous. They are separate types, and both get
            // registered.
            simpleIoc.Register<VELRINIX.PEIS.ClientInfrastructure.ClientServices.UnitClientServices>();

            //字典
            simpleIoc.Register<AutomaticDiagnosisRetrievalClientServices>();
            simpleIoc.Register<AutomaticDiagnosisStatisticsClientServices>();
            simpleIoc.Register<CombinationDetailedClientServices>();
            simpleIoc.Register<DepartmentCodeClientServices>();
            simpleIoc.Register<DiseaseSituationClientServices>();
            simpleIoc.Register<ItemReferenceValueClientServices>();
            simpleIoc.Register<LISContrastClientServices>();
            simpleIoc.Register<PECodeDictClientServices>();
            simpleIoc.Register<PEItemCodeClientServices>();
            simpleIoc.Register<PEItemGroupRelaClientServices>();
            simpleIoc.Register<PersonalHistoryDictionariesClientServices>();
            simpleIoc.Register<ProjectCodeClientServices>();
            simpleIoc.Register<ProjectResultsClientServices>();
            simpleIoc.Register<ReportInformationClientServices>();
            simpleIoc.Register<UnitDeptCodeClientServices>();

            //电子表单
            simpleIoc.Register<EFormTemplateClientServices>();
            simpleIoc.Register<EFormTemplateRelationClientServices>();
            // These types mix the EForm and EFrom spellings exactly as they are declared, so
            // lookups must use the same class names.
            simpleIoc.Register<EFromAnswerItemClientServices>();
            simpleIoc.Register<EFromAnswerItemComboClientServices>();
            simpleIoc.Register<EFromAnswerRecordClientServices>();
            simpleIoc.Register<EFromQuestionClientServices>();

            //HIS 接口
            simpleIoc.Register<HisApplyClientServices>();
            simpleIoc.Register<HISBasicDicClientServices>();
            simpleIoc.Register<HISContrastClientServices>();
            simpleIoc.Register<ReportClientServices>();

            //人员
            simpleIoc.Register<EmployeeClientServices>();

            //LIS 字典
            simpleIoc.Register<LisDictItemRefClientServices>();

            //体检档案
            simpleIoc.Register<MedicalArchiveClientServices>();

            //职业病
            simpleIoc.Register<BadrsnsClientServices>();
            simpleIoc.Register<BadrsnsResultClientServices>();
            simpleIoc.Register<PastHistoryClientServices>();
            simpleIoc.Register<PersonalHistoryRecordClientServices>();
            simpleIoc.Register<WorkHistoryClientServices>();

            //登记扩展
            simpleIoc.Register<MedicalRegisterExtendClientServices>();

            //体检
            simpleIoc.Register<DataReceivingClientServices>();
            simpleIoc.Register<MedicalAdvicesClientServices>();
            simpleIoc.Register<MedicalAppointmentClientServices>();
            simpleIoc.Register<MedicalRecordDetailClientServices>();
            simpleIoc.Register<MedicalSummaryClientServices>();

            //体检字典
            simpleIoc.Register<BasicDeptClientServices>();
            simpleIoc.Register<BasicRoomClientServices>();

            //体检查询
            simpleIoc.Register<PhysicalExaminationInquiryClientServices>();

            //图片（头像、签名、检查照片）
            simpleIoc.Register<DOCFilesClientServices>();
            // Document files, their item links, employee signatures and examinee portraits each
            // have their own service type, registered separately.
            simpleIoc.Register<DOCFilesRelaClientServices>();
            simpleIoc.Register<EmployeeAutographClientServices>();
            simpleIoc.Register<HeadPortraitClientServices>();

            //登记
            simpleIoc.Register<PatientRegisterClientServices>();

            //报告
            simpleIoc.Register<ReportTaskClientServices>();

            //统计
            simpleIoc.Register<FollowUpRecordClientServices>();
            simpleIoc.Register<FollowUpStatisticsClientServices>();
            simpleIoc.Register<HealthCertificateStatisticsClientServices>();
            simpleIoc.Register<ItemsStatisticsClientServices>();
            simpleIoc.Register<RegistrationTypeStatisticsClientServices>();
            simpleIoc.Register<WaistHipStatisticsClientServices>();
            // WorkloadStatisticsClientServices derives its route from its own class name, so
            // renaming that class changes the route it calls.
            simpleIoc.Register<WorkloadStatisticsClientServices>();

            //系统
            simpleIoc.Register<SysReportClientServices>();
            simpleIoc.Register<UserPowerDeptClientServices>();

            //系统配置
            simpleIoc.Register<ServiceConfigClientServices>();

            //团体单位
            simpleIoc.Register<VELRINIX.PEIS.ClientInfrastructure.ClientServices.Unit.UnitClientServices>();
            // The group, group-detail, record and statement services for units sit beside the
            // namespaced UnitClientServices registered just above them.
            simpleIoc.Register<UnitGroupClientServices>();
            simpleIoc.Register<UnitGroupDetailsClientServices>();
            simpleIoc.Register<UnitRecordClientServices>();
            simpleIoc.Register<UnitStatementClientServices>();
        }
    }
}
