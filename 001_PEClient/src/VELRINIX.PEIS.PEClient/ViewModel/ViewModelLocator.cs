/*
 * Acts as a static service locator over MvvmLight's default SimpleIoc container. Initialization
 * runs Init on a background task. Init registers view model and model classes by type, maps
 * IHttpHelper to HttpHelper and ILogUtil to NlogUtil, and then passes the same container to
 * RegisterInterface.RegisterInterfaceHandle for further registrations; only after that is
 * IsInitialization set. The static getters return the container's cached default instance of each
 * type, so all callers share one object per type, while Resolve and Create build fresh instances
 * on the WPF dispatcher thread. Initialization has to finish before any getter, Resolve or Create
 * is used.
 */
using AutoMapper;
using GalaSoft.MvvmLight.Ioc;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;
using VELRINIX.PEIS.PEClient.ViewModel.Dict;
using VELRINIX.PEIS.PEClient.ViewModel.DocumentManagement;
using VELRINIX.PEIS.PEClient.ViewModel.EFrom;
using VELRINIX.PEIS.PEClient.ViewModel.Group;
using VELRINIX.PEIS.PEClient.ViewModel.HR;
using VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases;
using VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases.History;
using VELRINIX.PEIS.PEClient.ViewModel.OccupationalDiseases.Team;
using VELRINIX.PEIS.PEClient.ViewModel.PEAdministration;
using VELRINIX.PEIS.PEClient.ViewModel.Report;
using VELRINIX.PEIS.PEClient.ViewModel.Statistics;
using VELRINIX.PEIS.PEClient.ViewModel.SystemConfig;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.PEClient.ViewModel
{
    /*
    所有的View全局引用都写在这里
    */
    public class ViewModelLocator
    {
        /// <summary>
        /// Holds no state. Every member is static, so any number of instances read the same
        /// SimpleIoc.Default container.
        /// </summary>
        public ViewModelLocator()
        {
        }

        public static IMapper Mapper { get; private set; }

        /// <summary>
        /// 初始化检测,如果为true说明管理类已经初始化了
        /// </summary>
        public static bool IsInitialization { get; private set; }

        /// <summary>
        /// Returns at once without waiting for registration. Callers that need the container ready
        /// have to check IsInitialization, which turns true only after Init has run to its end.
        /// Calling this again starts another registration pass on another task.
        /// </summary>
        public static void Initialization()
        {
            // StartNew uses the default scheduler, so Init runs on a thread-pool thread rather
            // than on the caller's thread. The returned Task is not kept, so an exception thrown
            // in Init stays inside that task, nothing is rethrown here, and IsInitialization stays
            // false.
            Task.Factory.StartNew(() =>
            {
                Init();
                // This is set after Init and not before it, so a true value means every
                // registration in Init has been made, including those added by
                // RegisterInterfaceHandle.
                IsInitialization = true;
            });
        }

        /// <summary>
        /// 管理类初始化
        /// </summary>
        private static void Init()
        {
            // Register only records the type. SimpleIoc builds an instance when it is first
            // requested and fills its constructor parameters from this same container. So the
            // order of these calls does not matter, as long as every type a constructor needs is
            // registered somewhere in Init before the first request.
            SimpleIoc.Default.Register<LoginViewModel>();
            SimpleIoc.Default.Register<ExaminationResultViewModel>();
            SimpleIoc.Default.Register<MainWindowViewModel>();
            SimpleIoc.Default.Register<InformationListViewModel>();

            // Model classes go into the same container. They have no getter below, so they are
            // reached through Resolve, Create, a constructor parameter or a direct SimpleIoc call.
            SimpleIoc.Default.Register<Model.Menu.SubItemModel>();
            SimpleIoc.Default.Register<Model.Menu.SysMenuModel>();
            SimpleIoc.Default.Register<Model.Menu.TabControlModel>();
            SimpleIoc.Default.Register<Model.Dict.LoginUserInstanceModel>();

            SimpleIoc.Default.Register<PastHistoryViewModel>();

            SimpleIoc.Default.Register<WorkHistoryViewModel>();
            SimpleIoc.Default.Register<GeneralInspectionViewModel>();
            SimpleIoc.Default.Register<PhysicianVisitsViewModel>();
            //集中登记

            SimpleIoc.Default.Register<CentralizedManagementViewModel>();

            //团队登记
            SimpleIoc.Default.Register<GroupAppointmentRegistrationModel>();

            SimpleIoc.Default.Register<DiagnosticTableViewModel>();

            SimpleIoc.Default.Register<PEReportViewModel>();

            //团队抽出

            SimpleIoc.Default.Register<ReadViewModel>();

            //集体登记
            SimpleIoc.Default.Register<SelectdiagnosisViewModel>();

            SimpleIoc.Default.Register<PersonnelMergerViewModel>();
            //个人体检登记

            SimpleIoc.Default.Register<PhysicalexaminationinspectionModel>();
            //登记里面

            SimpleIoc.Default.Register<AllProjectresultsModel>();

            //弃检登记
            SimpleIoc.Default.Register<AbandonedRegistrationViewModel>();

            //总检里面
            SimpleIoc.Default.Register<ProjectDetailedResultsViewModle>();
            //资源调度

            SimpleIoc.Default.Register<FunctionWindowViewModle>();
            //报告打印

            SimpleIoc.Default.Register<PhysicalExaminationInquiryViewModle>();
            //提示词小窗口

            SimpleIoc.Default.Register<SuggestedDescriptionViewModel>();

            SimpleIoc.Default.Register<PersonalMedicalReportViewModel>();
            //等待指示器

            SimpleIoc.Default.Register<WaitIndicatorViewModel>();

            //体检统计
            SimpleIoc.Default.Register<WorkloadStatisticsViewModel>();

            SimpleIoc.Default.Register<HealthCertificateStatisticsViewModel>();
            //进度窗

            SimpleIoc.Default.Register<ProgressBarViewModel>();

            //设置
            SimpleIoc.Default.Register<ConfigureViewModel>();
            //体检项目维护
            SimpleIoc.Default.Register<Dict.UnitCodeViewModel>();

            SimpleIoc.Default.Register<MedicalPlanViewModel>();
            SimpleIoc.Default.Register<ItemMaintainViewModel>();

            SimpleIoc.Default.Register<ProjectCodeViewModel>();

            SimpleIoc.Default.Register<EditReferenceValueViewModel>();

            SimpleIoc.Default.Register<EditProjectResultsViewModel>();

            //体检结论集
            SimpleIoc.Default.Register<DiagnosticAdviceSetViewModel>();
            //诊断拜行
            SimpleIoc.Default.Register<AutomaticDiagnosisRetrievalViewModel>();


            //保险类型管理
            SimpleIoc.Default.Register<DeptDictViewModel>();
            //职业病登记
            SimpleIoc.Default.Register<ODInformationListViewModel>();
            //统计
            SimpleIoc.Default.Register<WaistHipStatisticsViewModel>();
            //统计
            SimpleIoc.Default.Register<FollowUpStatisticsViewModel>();
            //统计
            SimpleIoc.Default.Register<FillInRecordsViewModel>();
            //统计
            SimpleIoc.Default.Register<GenerateReportViewModel>();
            //统计
            SimpleIoc.Default.Register<UnitGrouViewModel>();
            //复制体检方案
            SimpleIoc.Default.Register<CopyMedicalPlanViewModel>();
            SimpleIoc.Default.Register<CopyGrouViewModel>();

            SimpleIoc.Default.Register<CategoryInformationListViewModel>();
            SimpleIoc.Default.Register<ReservationRegistrationViewModel>();
            //单据回收

            SimpleIoc.Default.Register<GuideSheetRecyclingViewModel>();

            // The summary and detailed recycling view models are separate registrations, so each
            // resolves to its own default instance and they share no object through this
            // container.
            SimpleIoc.Default.Register<GuideSheetRecyclingDetailedViewModel>();
            //单位查询
            SimpleIoc.Default.Register<UnitReportViewModel>();
            //人员管理
            SimpleIoc.Default.Register<EmployeeViewModel>();
            //科室字典
            SimpleIoc.Default.Register<BasicDeptViewModel>();
            //团队统计

            SimpleIoc.Default.Register<GroupStatisticalReportViewModel>();
            //总检查看

            SimpleIoc.Default.Register<ViewGeneralInspectionViewModel>();
            //总检更多

            SimpleIoc.Default.Register<MoreOpenViewModel>();
            //电子表单问题库

            SimpleIoc.Default.Register<EFormQuestionViewModel>();
            //电子表单模板
            SimpleIoc.Default.Register<EFormTemplateViewModel>();
            //电子表单填写
            SimpleIoc.Default.Register<FillInEFromViewModel>();
            //电子表单填写
            SimpleIoc.Default.Register<EFromResultViewModel>();

            //体检套监
            SimpleIoc.Default.Register<SelectHisCombinationViewModel>();
            //统计
            SimpleIoc.Default.Register<RegistrationTypeViewModel>();
            //统计
            SimpleIoc.Default.Register<ItemsStatisticsViewModel>();

            SimpleIoc.Default.Register<BasicRoomViewModel>();

            //服务配置
            SimpleIoc.Default.Register<ServiceConfigViewModel>();
            //影像 
            SimpleIoc.Default.Register<EloamViewModel>();

            // Maps the interface to a concrete class, so a constructor parameter or lookup typed
            // IHttpHelper receives the one cached HttpHelper instance. Code that depends on the
            // interface is untouched if this mapping changes.
            SimpleIoc.Default.Register<IHttpHelper, HttpHelper>();
            // Logging uses the same mapping pattern: every GetInstance resolution of ILogUtil
            // yields the same NlogUtil object.
            SimpleIoc.Default.Register<ILogUtil, NlogUtil>();

            // Runs last and receives SimpleIoc.Default itself, so anything it registers lands in
            // the same container the getters read from. IsInitialization is set only after this
            // returns.
            RegisterInterface.RegisterInterfaceHandle(SimpleIoc.Default);
        }

        /// <summary>
        /// Each getter asks the container on every access instead of keeping a field. The first
        /// access builds the instance, and later accesses return that cached object, so state left
        /// on a view model carries over to the next reader of the same getter.
        /// </summary>
        public static LoginViewModel LoginViewModel => SimpleIoc.Default.GetInstance<LoginViewModel>();

        /// <summary>
        /// Reading a getter before Init has registered the type makes the SimpleIoc lookup fail, so
        /// startup code that reads these has to wait for IsInitialization.
        /// </summary>
        public static MainWindowViewModel MainWindowViewModel => SimpleIoc.Default.GetInstance<MainWindowViewModel>();

        public static InformationListViewModel InformationListViewModel => SimpleIoc.Default.GetInstance<InformationListViewModel>();

        public static PastHistoryViewModel PastHistoryViewModel => SimpleIoc.Default.GetInstance<PastHistoryViewModel>();
        public static WorkHistoryViewModel WorkHistoryViewModel => SimpleIoc.Default.GetInstance<WorkHistoryViewModel>();

        public static ExaminationResultViewModel ExaminationResultViewModel => SimpleIoc.Default.GetInstance<ExaminationResultViewModel>();

        public static PhysicianVisitsViewModel PhysicianVisitsViewModel => SimpleIoc.Default.GetInstance<PhysicianVisitsViewModel>();
        public static CentralizedManagementViewModel CentralizedManagementViewModel => SimpleIoc.Default.GetInstance<CentralizedManagementViewModel>();

        public static GroupAppointmentRegistrationModel GroupAppointmentRegistrationModel => SimpleIoc.Default.GetInstance<GroupAppointmentRegistrationModel>();

        public static ReadViewModel ReadViewModel => SimpleIoc.Default.GetInstance<ReadViewModel>();

        public static PersonnelMergerViewModel PersonnelMergerViewModel => SimpleIoc.Default.GetInstance<PersonnelMergerViewModel>();

        public static GeneralInspectionViewModel GeneralInspectionViewModel => SimpleIoc.Default.GetInstance<GeneralInspectionViewModel>();

        public static PEReportViewModel PEReportViewModel => SimpleIoc.Default.GetInstance<PEReportViewModel>();

        public static AbandonedRegistrationViewModel AbandonedRegistrationViewModel => SimpleIoc.Default.GetInstance<AbandonedRegistrationViewModel>();

        public static FunctionWindowViewModle FunctionWindowViewModle => SimpleIoc.Default.GetInstance<FunctionWindowViewModle>();

        public static PhysicalExaminationInquiryViewModle PhysicalExaminationInquiryViewModle => SimpleIoc.Default.GetInstance<PhysicalExaminationInquiryViewModle>();

        public static DiagnosticTableViewModel DiagnosticTableViewModel => SimpleIoc.Default.GetInstance<DiagnosticTableViewModel>();

        public static SelectdiagnosisViewModel SelectdiagnosisViewModel => SimpleIoc.Default.GetInstance<SelectdiagnosisViewModel>();

        public static PhysicalexaminationinspectionModel PhysicalexaminationinspectionModel => SimpleIoc.Default.GetInstance<PhysicalexaminationinspectionModel>();

        public static ProjectDetailedResultsViewModle ProjectDetailedResultsViewModle => SimpleIoc.Default.GetInstance<ProjectDetailedResultsViewModle>();

        public static AllProjectresultsModel AllProjectresultsModel => SimpleIoc.Default.GetInstance<AllProjectresultsModel>();

        public static SuggestedDescriptionViewModel SuggestedDescriptionViewModel => SimpleIoc.Default.GetInstance<SuggestedDescriptionViewModel>();
        /// <summary>
        /// ProgressBarViewModel and WaitIndicatorViewModel are single shared instances like every
        /// other getter here, so all readers of these properties see and change the same object.
        /// </summary>
        public static ProgressBarViewModel ProgressBarViewModel => SimpleIoc.Default.GetInstance<ProgressBarViewModel>();

        public static PersonalMedicalReportViewModel PersonalMedicalReportViewModel => SimpleIoc.Default.GetInstance<PersonalMedicalReportViewModel>();

        public static WaitIndicatorViewModel WaitIndicatorViewModel => SimpleIoc.Default.GetInstance<WaitIndicatorViewModel>();
        public static WorkloadStatisticsViewModel WorkloadStatisticsViewModel => SimpleIoc.Default.GetInstance<WorkloadStatisticsViewModel>();

        public static HealthCertificateStatisticsViewModel HealthCertificateStatisticsViewModel => SimpleIoc.Default.GetInstance<HealthCertificateStatisticsViewModel>();

        /// <summary>
        /// 设置
        /// </summary>
        public static ConfigureViewModel ConfigureViewModel => SimpleIoc.Default.GetInstance<ConfigureViewModel>();

        /// <summary>
        /// Resolves to the class that Init registered as Dict.UnitCodeViewModel. The short name
        /// here depends on the using directive for the ViewModel.Dict namespace.
        /// </summary>
        public static UnitCodeViewModel UnitCodeViewModel => SimpleIoc.Default.GetInstance<UnitCodeViewModel>();

        public static MedicalPlanViewModel MedicalPlanViewModel => SimpleIoc.Default.GetInstance<MedicalPlanViewModel>();

        public static ItemMaintainViewModel ItemMaintainViewModel => SimpleIoc.Default.GetInstance<ItemMaintainViewModel>();

        public static ProjectCodeViewModel ProjectCodeViewModel => SimpleIoc.Default.GetInstance<ProjectCodeViewModel>();

        public static EditReferenceValueViewModel EditReferenceValueViewModel => SimpleIoc.Default.GetInstance<EditReferenceValueViewModel>();

        public static EditProjectResultsViewModel EditProjectResultsViewModel => SimpleIoc.Default.GetInstance<EditProjectResultsViewModel>();

        public static DiagnosticAdviceSetViewModel DiagnosticAdviceSetViewModel => SimpleIoc.Default.GetInstance<DiagnosticAdviceSetViewModel>();

        public static AutomaticDiagnosisRetrievalViewModel AutomaticDiagnosisRetrievalViewModel => SimpleIoc.Default.GetInstance<AutomaticDiagnosisRetrievalViewModel>();

        /// <summary>
        /// ODInformationListViewModel comes from the OccupationalDiseases namespace, and its one
        /// cached instance is shared the same way as the other view models.
        /// </summary>
        public static ODInformationListViewModel ODInformationListViewModel => SimpleIoc.Default.GetInstance<ODInformationListViewModel>();

        public static WaistHipStatisticsViewModel WaistHipStatisticsViewModel => SimpleIoc.Default.GetInstance<WaistHipStatisticsViewModel>();

        public static FollowUpStatisticsViewModel FollowUpStatisticsViewModel => SimpleIoc.Default.GetInstance<FollowUpStatisticsViewModel>();

        public static DeptDictViewModel DeptDictViewModel => SimpleIoc.Default.GetInstance<DeptDictViewModel>();

        public static FillInRecordsViewModel FillInRecordsViewModel => SimpleIoc.Default.GetInstance<FillInRecordsViewModel>();

        public static GenerateReportViewModel GenerateReportViewModel => SimpleIoc.Default.GetInstance<GenerateReportViewModel>();

        public static UnitGrouViewModel UnitGrouViewModel => SimpleIoc.Default.GetInstance<UnitGrouViewModel>();

        public static CopyMedicalPlanViewModel CopyMedicalPlanViewModel => SimpleIoc.Default.GetInstance<CopyMedicalPlanViewModel>();

        public static CopyGrouViewModel CopyGrouViewModel => SimpleIoc.Default.GetInstance<CopyGrouViewModel>();

        public static CategoryInformationListViewModel CategoryInformationListViewModel => SimpleIoc.Default.GetInstance<CategoryInformationListViewModel>();

        public static ReservationRegistrationViewModel ReservationRegistrationViewModel => SimpleIoc.Default.GetInstance<ReservationRegistrationViewModel>();

        public static GuideSheetRecyclingViewModel GuideSheetRecyclingViewModel => SimpleIoc.Default.GetInstance<GuideSheetRecyclingViewModel>();

        public static GuideSheetRecyclingDetailedViewModel GuideSheetRecyclingDetailedViewModel => SimpleIoc.Default.GetInstance<GuideSheetRecyclingDetailedViewModel>();

        public static UnitReportViewModel UnitReportViewModel => SimpleIoc.Default.GetInstance<UnitReportViewModel>();

        public static EmployeeViewModel EmployeeViewModel => SimpleIoc.Default.GetInstance<EmployeeViewModel>();

        public static BasicDeptViewModel BasicDeptViewModel => SimpleIoc.Default.GetInstance<BasicDeptViewModel>();

        public static GroupStatisticalReportViewModel GroupStatisticalReportViewModel => SimpleIoc.Default.GetInstance<GroupStatisticalReportViewModel>();

        public static ViewGeneralInspectionViewModel ViewGeneralInspectionViewModel => SimpleIoc.Default.GetInstance<ViewGeneralInspectionViewModel>();

        public static MoreOpenViewModel MoreOpenViewModel => SimpleIoc.Default.GetInstance<MoreOpenViewModel>();

        public static EFormQuestionViewModel EFormQuestionViewModel => SimpleIoc.Default.GetInstance<EFormQuestionViewModel>();

        public static EFormTemplateViewModel EFormTemplateViewModel => SimpleIoc.Default.GetInstance<EFormTemplateViewModel>();

        public static FillInEFromViewModel FillInEFromViewModel => SimpleIoc.Default.GetInstance<FillInEFromViewModel>();
        public static EFromResultViewModel EFromResultViewModel => SimpleIoc.Default.GetInstance<EFromResultViewModel>();

        public static SelectHisCombinationViewModel SelectHisCombinationViewModel => SimpleIoc.Default.GetInstance<SelectHisCombinationViewModel>();

        public static RegistrationTypeViewModel RegistrationTypeViewModel => SimpleIoc.Default.GetInstance<RegistrationTypeViewModel>();

        public static ItemsStatisticsViewModel ItemsStatisticsViewModel => SimpleIoc.Default.GetInstance<ItemsStatisticsViewModel>();

        public static BasicRoomViewModel BasicRoomViewModel => SimpleIoc.Default.GetInstance<BasicRoomViewModel>();

        public static ServiceConfigViewModel ServiceConfigViewModel => SimpleIoc.Default.GetInstance<ServiceConfigViewModel>();

        /// <summary>
        /// Follows the same pattern as every getter above. A type added to Init needs its own
        /// getter like this before it can be read through a property of this class.
        /// </summary>
        public static EloamViewModel EloamViewModel => SimpleIoc.Default.GetInstance<EloamViewModel>();

        /// <summary>
        /// Returns a new, uncached instance on every call, unlike the getters above. Two calls give
        /// two separate objects, and the container keeps neither of them.
        /// </summary>
        public static T Resolve<T>()
        {
            // Dispatcher.Invoke runs the construction on the WPF UI thread and blocks the calling
            // thread until it finishes, so objects created in the constructor belong to the UI
            // thread. When called on the UI thread itself, it runs straight away. It needs
            // Application.Current, so it only works while a WPF Application exists.
            return System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // Constructor parameters are still filled from the container, so a new instance
                // can receive shared cached dependencies such as the single HttpHelper.
                return SimpleIoc.Default.GetInstanceWithoutCaching<T>();
            });
        }

        /// <summary>
        /// Also yields a new instance on each call, but through a keyed lookup instead of the
        /// uncached one.
        /// </summary>
        public static T Create<T>()
        {
            // Follows the same dispatcher rule as Resolve: it runs on the UI thread, blocks the
            // caller and needs Application.Current.
            return System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                // A fresh Guid string is a key that has not been used before, so SimpleIoc builds
                // a new object and caches it under that key. Each call therefore adds one more
                // instance held by the container, and the key is not handed back to the caller.
                return SimpleIoc.Default.GetInstance<T>(System.Guid.NewGuid().ToString());
            });
        }
    }
}
