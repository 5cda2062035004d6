/*
 * Resets the add-patient form to a blank registration when the add command runs. It loads fresh
 * combination lists from the medical plan service and builds a new RegisterInfoDTO with empty
 * child objects, a newly generated PE code and the current time as default dates. The previous
 * record's unit number is copied over before the record is replaced. It then clears the risk
 * factors, the selected items, the photo and the checked plan. If the IsDefaultPackage app setting
 * is true, it checks the plan with the default name and passes it to ChoiceMedicalPlan.
 */
using VELRINIX.PEIS.ClientInfrastructure;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Model.Dict;
using DevExpress.Xpf.Core;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using System.Configuration;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class InformationListViewModel: ViewModelBase
    {
        #region 按钮事件

        /// <summary>
        /// 单击新增按钮
        /// </summary>
        public RelayCommand AddNewCmd
        {
            get
            {
                // The command is created on first access and cached in _addNewCmd. The async
                // lambda awaits nothing, so all of its steps run in order on the calling thread.
                return _addNewCmd ?? (_addNewCmd = new RelayCommand(async () =>
                {
                    // Convert.ToBoolean returns false for a missing (null) setting and throws
                    // FormatException for any text other than "True" or "False".
                    IsDefaultPackage = Convert.ToBoolean(ConfigurationManager.AppSettings["IsDefaultPackage"]);
                    IsAdd = true;
                    SearchItemsList = "";
                    SearchPackageList = "";
                    SearchSelectedItemsList = "";
                    // The visible list keeps only combinations whose Sign is "0", while
                    // CombinationKeepList holds every combination from a separate service call.
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto().Where(q=>q.Sign=="0"));
                    CombinationKeepList =new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    SelectedItemsKeep=new ObservableCollection<PEItemCodeDTO>();
                    // Child objects are created empty so the form's bindings start from blank
                    // values instead of nulls.
                    var registerInfoDto = new RegisterInfoDTO()
                                                {
                                                    MedicalArchiveDto = new MedicalArchiveDTO(),
                                                    MedicalRegisterDto = new MedicalRegisterDTO(),
                                                    MedicalSummaryDtos = new List<MedicalSummaryDTO>(),
                                                    MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>()
                                                };
                                                
                    ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                    registerInfoDto.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                    registerInfoDto.MedicalRegisterDto.RegisterDate = DateTime.Now;
                    registerInfoDto.MedicalArchiveDto.Birthday = DateTime.Now;
                    registerInfoDto.MedicalRegisterDto.PEDate = DateTime.Now;
                    registerInfoDto.MedicalArchiveDto.CertificatesType = "01";
                    registerInfoDto.MedicalPlanTypeDto = null;
                    registerInfoDto.SelectedProjectCodes = new List<PEItemCodeDTO>();
                    registerInfoDto.MedicalPlanProjectCodeDtos =new List<PEItemCodeDTO>();

                    registerInfoDto.MedicalRegisterDto.UnitNumber = RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                    registerInfoDto.MedicalRegisterDto.GroupNumber = null;
                    RegisterInfoRecordDto = registerInfoDto;

                    // The tree is built from the root entries (ParentId 0). RiskFactorsList
                    // becomes null if no root node has the given name.
                    var codeDictDtos = GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());

                    RiskFactorsList = codeDictDtos.Where(q => q.Name == "危害因素").FirstOrDefault();
                    RiskFactorsText = "";
                    //重置体检方案
                    var resetMedicalPlans = new ObservableCollection<MedicalPlanTypeDTO>(
                        MedicalPlanDtos.OrderBy(q => q.DisplayOrder).ToList());
                    //将之前选择的方案勾选取消
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                    RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";
                    HeadPicture = null;
                    // Only the first checked plan is unchecked. Any other checked plans keep their
                    // flag.
                    var resetMedicalPlanTypeDto = resetMedicalPlans.FirstOrDefault(q => q.IsChecked);
                    if (resetMedicalPlanTypeDto != null)
                    {
                        resetMedicalPlanTypeDto.IsChecked = false;
                    }

                    MedicalPlanDtos = resetMedicalPlans;
                    ProjectCodeKeepList= new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    //显示默认主项和加项
                    if (IsDefaultPackage)
                    {
                        // This runs after the plan list and ProjectCodeKeepList are reset, so the
                        // default plan is applied to the fresh state. If no plan has this name,
                        // nothing is checked.
                        var notNullMedicalPlaneTypeDto = MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanName == "健康证");

                        if (notNullMedicalPlaneTypeDto != null)
                        {
                            notNullMedicalPlaneTypeDto.IsChecked = true;
                            ChoiceMedicalPlan(notNullMedicalPlaneTypeDto);
                        }
                    }
                }, false));
            }
        }
        #endregion
    }
}
