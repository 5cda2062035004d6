/*
 * Handles two parts of the admin register screen: filling sex, age and birthday from a certificate
 * number, and filtering the item list that the user picks from. Starting a new register record is
 * handled too. CalculationAge reads the number and replaces RegisterInfoRecordDto with a mapped
 * record. It then hands plan and group selection to ChoiceMedicalPlan or GetAllUnitGroupDetails.
 * SearchProjectCode rebuilds CombinationList from ProjectCodeKeepList and keeps the ticks from
 * CombinationKeepList. AddNewCmd resets these shared lists and flags, and builds a blank
 * RegisterInfoDTO carrying the current unit number.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using VELRINIX.Infrastructure.Common;
using VELRINIX.Infrastructure.Common.AutoMapper;
using VELRINIX.Infrastructure.Common.Common;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.BookingSystem;
using VELRINIX.PEIS.ClientInfrastructure.ClientServices.Register;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem;
using VELRINIX.PEIS.DTO.BookingSystem.Charge;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using VELRINIX.PEIS.DTO.BookingSystem.PE.Dict;
using VELRINIX.PEIS.PEClient.Model;
using VELRINIX.PEIS.PEClient.Model.Dict;
using VELRINIX.PEIS.WebFramework.Enums;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    public partial class ODInformationListViewModel : ViewModelBase
    {
        /// <summary>
        ///     计算年龄
        /// </summary>
        private void CalculationAge()
        {
            // Only certificate type "01" is parsed; any other type, or a null number, leaves the
            // record and the plan selection untouched.
            if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesType == "01")
            {
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo == null)
                    return;
                // A length of at least 17 keeps both Substring calls in range: the date needs
                // indexes 6 to 13 and the sex digit needs index 16.
                if (RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Length >= 17)
                {
                    // The eight characters from index 6 are read as year, month and day. For
                    // example, "…19900512…" gives "1990", "05" and "12", which become
                    // "1990/05/12".
                    var registeDate =
                        RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Substring(6, 8);
                    var sex = RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo.Substring(16, 1);
                    var strRead = registeDate.Substring(0, 4);
                    var strRead1 = registeDate.Substring(4, 2);
                    var strRead2 = registeDate.Substring(6, 2);

                    // IdCardNo is set before the mapping below, so it is already in place when the
                    // record is mapped.
                    RegisterInfoRecordDto.MedicalArchiveDto.IdCardNo =
                        RegisterInfoRecordDto.MedicalArchiveDto.CertificatesNo;

                    var registerInfoTemp = RegisterInfoRecordDto.MapTo<RegisterInfoDTO>();

                    // An odd digit at index 16 means male and an even digit means female.
                    // SexSelected follows the same split, and SearchProjectCode later uses it to
                    // filter items by sex.
                    if (sex.ToInt() % 2 == 1)
                        //标注男
                    {
                        registerInfoTemp.MedicalArchiveDto.Sex = SexEnum.男.EnumToInt();
                        SexSelected = true;
                    }
                    else
                    {
                        registerInfoTemp.MedicalArchiveDto.Sex = SexEnum.女.EnumToInt();
                        SexSelected = false;
                    }

                    // The age is worked out from the same "yyyy/MM/dd" string that is also stored
                    // in Birthday below.
                    registerInfoTemp.MedicalRegisterDto.Age =
                        AgeEntry.GetAge((strRead + "/" + strRead1 + "/" + strRead2).ToDateTime());
                    // Sex and age were written on the mapped copy, so they only show once it
                    // replaces RegisterInfoRecordDto here.
                    RegisterInfoRecordDto = registerInfoTemp;
                    Birthday = (strRead + "/" + strRead1 + "/" + strRead2).ToDateTime();
                    // When the record already has a plan, the matching entry in MedicalPlanDtos
                    // (matched by MedicalPlanCode) is ticked and the plan is applied again.
                    if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                    {
                        if (MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode) !=
                            null)
                        {
                            MedicalPlanDtos
                                .FirstOrDefault(q => q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode)
                                .IsChecked = true;
                        }

                        RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                        ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                    }
                    else
                    {
                        // When there is no plan and the unit number is not "99999", the group's
                        // details are loaded, or an empty plan is chosen if there is no group.
                        // With "99999" nothing further happens.
                        if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != "99999")
                        {
                            if (RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber != null)
                            {
                                GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                            }
                            else
                            {
                                ChoiceMedicalPlan(new MedicalPlanTypeDTO());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     查询项目和套餐
        /// </summary>
        public async Task SearchProjectCode(string searchName)
        {
            // A non-empty search narrows by the current department and by text; an empty search
            // narrows by department only.
            if (searchName.Length > 0)
            {
                // The department is found by matching its name against ItemsMenuName. If no
                // department matches, every item is searched.
                var dept = DepartmentCodeList.FirstOrDefault(q => q.DeptName == ItemsMenuName);
                var tempList = new ObservableCollection<PEItemCodeDTO>();
                if (dept != null)
                    tempList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList
                        .Where(q => q.DepartmentCode.Trim() == dept.DeptCode.Trim() && q.Sign == "0")
                        .ToList());
                else
                    tempList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList.ToList());
                // An item matches if its EntryName contains the text, its PinyinAbbreviation
                // contains it ignoring case, or its ItemNumber contains it. Only items with Sign
                // "0" are kept.
                tempList = new ObservableCollection<PEItemCodeDTO>(tempList
                    .Where(q => q.Sign == "0" && ((!string.IsNullOrEmpty(q.EntryName) &&
                                                  q.EntryName.Contains(searchName)) ||
                                                  (!string.IsNullOrEmpty(q.PinyinAbbreviation) &&
                                                  q.PinyinAbbreviation.ToUpper()
                                                      .Contains(searchName.ToUpper())) ||
                                                  q.ItemNumber.Contains(searchName)))
                    .ToList());
                // Every tick is cleared first, then the items still ticked in CombinationKeepList
                // are ticked again by ItemNumber, so the ticks follow the kept selection rather
                // than the last view.
                foreach (var pt in tempList) pt.IsChecked = false;
                foreach (var combinationKeep in CombinationKeepList.Where(q => q.IsChecked))
                {
                    var codeList = tempList.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                    if (codeList != null) codeList.IsChecked = true;
                }

                //重新将已经选择项目显示在最前面 
                CombinationList = new ObservableCollection<PEItemCodeDTO>(tempList.OrderByDescending(q => q.IsChecked));
            }
            else
            {
                var dept = DepartmentCodeList.FirstOrDefault(q => q.DeptName == ItemsMenuName);
                var tempList = new ObservableCollection<PEItemCodeDTO>();
                // Unlike the search branch, this compares department codes without trimming them.
                if (dept != null)
                    tempList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList
                        .Where(q => q.DepartmentCode == dept.DeptCode && q.Sign == "0").ToList());
                else
                    tempList = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList
                        .Where(q => q.Sign == "0").ToList());
                foreach (var pt in tempList) pt.IsChecked = false;
                foreach (var combinationKeep in CombinationKeepList.Where(q => q.IsChecked))
                {
                    var codeList = tempList.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                    if (codeList != null) codeList.IsChecked = true;
                }

                //重新将已经选择项目显示在最前面 
                CombinationList = new ObservableCollection<PEItemCodeDTO>(tempList.OrderByDescending(q => q.IsChecked));
            }

            // Male (SexSelected true) hides items whose Sex is the female value; otherwise items
            // marked male are hidden. Items for both sexes stay, and ticked ones stay first.
            if (SexSelected)
            {
                CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList
                    .Where(q => q.Sign == "0" && q.Sex != SexEnum.女.EnumValueToString()).OrderByDescending(q => q.IsChecked));
            }
            else
            {
                CombinationList = new ObservableCollection<PEItemCodeDTO>(CombinationList
                    .Where(q => q.Sign == "0" && q.Sex != SexEnum.男.EnumValueToString()).OrderByDescending(q => q.IsChecked));
            }
        }

        #region 添加、重置

        /// <summary>
        ///     添加
        /// </summary>
        public RelayCommand AddNewCmd
        {
            get
            {
                // The command is built once and cached in _addNewCmd; later reads return the same
                // instance.
                return _addNewCmd ?? (_addNewCmd = new RelayCommand(async () =>
                {
                    // A missing setting gives false, but a value that is not a boolean string
                    // throws.
                    IsDefaultPackage = Convert.ToBoolean(ConfigurationManager.AppSettings["IsDefaultPackage"]);

                    // Risk factors are rebuilt from RiskFactorsKeep with every entry unticked.
                    RiskFactors = new ObservableCollection<CodeDictTreeModel>(RiskFactorsKeep);
                    foreach (var riskFactor in RiskFactors) riskFactor.IsChecked = false;

                    IsAdd = true;
                    SearchItemsList = "";
                    SearchPackageList = "";
                    SearchSelectedItemsList = "";
                    // Item lists are fetched from the service by separate calls, one each for
                    // CombinationList, CombinationKeepList and, further down, ProjectCodeKeepList.
                    CombinationList =
                        new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices
                            .GetAllCombinationListDto());
                    CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(
                        _medicalPlanClientServices
                            .GetAllCombinationListDto());
                    SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                    IsRecheck = false;
                    PEType = false;
                    var r = new RegisterInfoDTO
                    {
                        MedicalArchiveDto = new MedicalArchiveDTO(),
                        MedicalRegisterDto = new MedicalRegisterDTO(),
                        MedicalSummaryDtos = new List<MedicalSummaryDTO>(),
                        MedicalRecordDetailDtos =
                            new List<MedicalRecordDetailDTO>()
                    };
                    ChargeDetailedDtos = new List<ChargeDetailedDTO>();
                    // Each new record gets a fresh PECode from the register service.
                    r.MedicalRegisterDto.PECode = _patientRegisterClientServices.GeneratePECode();
                    r.MedicalRegisterDto.RegisterDate =
                        DateTime.Now; //默认登记日期
                    r.MedicalRegisterDto.PEDate = DateTime.Now; //默认体检日期
                    r.MedicalArchiveDto.CertificatesType = "01"; //默认证件类型为身份证
                    r.MedicalPlanTypeDto = null;
                    r.SelectedProjectCodes = new List<PEItemCodeDTO>();
                    r.MedicalPlanProjectCodeDtos = new List<PEItemCodeDTO>();
                    r.MedicalRegisterDto.UnitNumber =
                        RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber;
                    r.MedicalRegisterDto.GroupNumber = null;

                    RegisterInfoRecordDto = r;
                    Birthday = DateTime.Now;
                    // The tree is built from root entries (ParentId 0), and the node named "危害因素"
                    // becomes RiskFactorsList, or null if no node has that name.
                    var codeDictTreeModel =
                        GetCodeDictTree(CodeDictList.Where(q => q.ParentId == 0).ToList());

                    RiskFactorsList = codeDictTreeModel.Where(q => q.Name == "危害因素")
                        .FirstOrDefault();

                    RiskFactorsText = "";
                    // The plans are re-sorted by DisplayOrder. Only the first ticked plan is
                    // unticked before the list is assigned back.
                    var medicalPlanDtos =
                        new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos.OrderBy(q =>
                            q.DisplayOrder).ToList());
                    SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                    RegisterInfoRecordDto.MedicalRegisterDto.RiskFactors = "";
                    HeadPicture = null;
                    var firstOrDefault = medicalPlanDtos.FirstOrDefault(q => q.IsChecked);
                    if (firstOrDefault != null)
                        firstOrDefault.IsChecked =
                            false;
                    MedicalPlanDtos = medicalPlanDtos;
                    ProjectCodeKeepList =
                        new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices
                            .GetAllCombinationListDto());

                    // When the setting is on, the plan named "健康证" is ticked and applied, if it
                    // exists.
                    if (IsDefaultPackage)
                    {
                        var medicalPlanType = MedicalPlanDtos.FirstOrDefault(q => q.MedicalPlanName == "健康证");
                        if (medicalPlanType != null)
                        {
                            medicalPlanType.IsChecked = true;
                            ChoiceMedicalPlan(medicalPlanType);
                        }
                    }

                }, false));
            }
        }
        #endregion
    }
}
