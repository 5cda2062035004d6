/*
 * The command behind "add new" resets the registration form for a fresh record. It clears the
 * search filters, reloads the combination lists from the medical plan service, and builds an empty
 * register record stamped with a newly generated PE code and the current dates. It also clears the
 * risk factors, the photo and any checked plan, and can pre-select a package named in the app
 * settings. Every value it sets is a view model property, so other parts of this partial class
 * read what it leaves behind.
 */
using DevExpress.Mvvm.Native;
using DevExpress.XtraPrinting;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Dict;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.WebFramework;
using Microsoft.Win32;
using NE.Common;
using Newtonsoft.Json.Linq;
using NPOI.POIFS.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using Msdn = Microsoft.Win32;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class CategoryInformationListViewModel : ViewModelBase
    {
        //搜索栏





        private RelayCommand _addNewCmd;

        /// <summary>
        /// Set to true each time the add command runs, before any other reset step.
        /// </summary>
        private bool IsAdd;//用于判断添加页面是否已经初始化

        public RelayCommand AddNewCmd
        {
            get
            {
                // The command is created on first access and then cached. The false argument is
                // MvvmLight's keepTargetAlive flag, so the command holds its action only weakly.
                return _addNewCmd ?? (_addNewCmd = new RelayCommand(async () =>
                {
                    MedicalAppointmentDto = null;
                    // A missing setting gives false, since Convert.ToBoolean returns false for a
                    // null string. Text other than "True" or "False" throws.
                    IsDefaultPackage = Convert.ToBoolean(ConfigurationManager.AppSettings["IsDefaultPackage"]);
                    IsAdd = true;
                    SearchItemsList = "";
                    SearchPackageList = "";
                    SearchSelectedItemsList = "";
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());                 
                    #region 过滤掉系统组合，系统组合不能勾选
                    // Only combinations whose Sign is "0" stay selectable. CombinationKeepList,
                    // loaded next, keeps the full unfiltered list.
                    CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList.Where(q => q.Sign == "0".ToString()).ToList());
                    #endregion                    
                    CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                    IsRecheck = false;
                    // Sub-objects start empty rather than null, so code that fills the form can
                    // add to them straight away.
                    var registerInfo = new RegisterInfoDTO
                    {
                        MedicalArchiveDto = new MedicalArchiveDTO(),
                        MedicalRegisterDto = new MedicalRegisterDTO(),
                        MedicalSummaryDtos = new List<MedicalSummaryDTO>(),
                        MedicalRecordDetailDtos = new List<MedicalRecordDetailDTO>()
                    };
                    ChargeDetailedDtos = new List<ChargeDetailedDTO>();

                    #region 默认为登记时间
                    registerInfo.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                    registerInfo.MedicalRegisterDto.RegisterDate = DateTime.Now;//默认 登记时间
                    registerInfo.MedicalRegisterDto.PEDate = DateTime.Now;//默认 体检日期
                    registerInfo.MedicalRegisterDto.RegisterType2 = null;//默认初检，复检选项用于按登记类型统计
                    registerInfo.MedicalArchiveDto.CertificatesType = "01";
                    registerInfo.MedicalPlanTypeDto = null;
                    registerInfo.SelectedProjectCodes = new List<PEItemCodeDTO>();
                    registerInfo.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                    // UnitNumber is read from the current record before that record is replaced a
                    // few lines below. Moving this after the assignment would copy from the new,
                    // empty record.
                    registerInfo.MedicalRegisterDto.UnitNumber = RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                    registerInfo.MedicalRegisterDto.GroupNumber = null;//新增的时候组名序号默认为空，当加入检查分组的时候再赋值
                    // With an empty SecrecyLevelList, SecrecyLevel is left unset.
                    if (SecrecyLevelList.Count > 0)
                    {
                        registerInfo.MedicalRegisterDto.SecrecyLevel = SecrecyLevelList[0].DictCode;//保密级别不能为null,因为String.IsNullOrEmpty(RegisterInfoRecordDto.MedicalArchiveDto.SecrecyLevel.Trim()) 会报错
                    }
                    RegisterInfoRecordDto = registerInfo;
                    Birthday = DateTime.Now;
                    // The dictionary tree is built from the root entries (ParentId 0), and the
                    // "危害因素" node is taken from it. RiskFactorsList is null when no such node
                    // exists.
                    var codeDictTrees = GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());
                    RiskFactorsList = codeDictTrees.Where(q => q.Name == "危害因素").FirstOrDefault();
                    RiskFactorsText = "";//每次新增的时候恢复默认状态都是空
                    #endregion
                    // This is a sorted copy of the plans. Its items are the ones later reset and
                    // searched, because it is assigned back to MedicalPlanDtos.
                    var orderedListDto = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos.OrderBy(q => q.DisplayOrder).ToList());
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();             
                    RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";//每次新增的时候恢复默认状态都是空
                    HeadPicture = null;//每次新增的时候恢复默认都是空 
                    //每次新增的时候恢复默认都是没有选中任何套餐
                    var checkMedical = orderedListDto.FirstOrDefault(q => q.IsChecked == true);
                    if (checkMedical != null)
                    {
                        // Only the first checked plan found is cleared. If two plans were checked,
                        // the second stays checked.
                        checkMedical.IsChecked = false;
                    }                   
                    MedicalPlanDtos = orderedListDto;
                    ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());//保存在表中取出的
                    if (IsDefaultPackage)//如果配置文件中IsDefaultPackage为true ,每次新增的时候，默认选中“基本体检套餐”
                    {
                        //每次新增的时候，默认选中“基本体检套餐”
                        var defaultMedical = MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanName == ConfigurationManager.AppSettings["DefaultPackage"]);
                        if (defaultMedical != null)
                        {
                            defaultMedical.IsChecked = true;
                            // IsChecked is set before ChoiceMedicalPlan runs, so the plan is
                            // already marked when that call sees it.
                            ChoiceMedicalPlan(defaultMedical);
                        }
                    }
                }, false));
            }
        }
    }
}
