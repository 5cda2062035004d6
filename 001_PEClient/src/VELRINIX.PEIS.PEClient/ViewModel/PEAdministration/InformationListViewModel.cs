/*
 * Reloads the registration form's state from a physical-exam code, or resets it to a blank record
 * when the code is null. On load it fetches the record and its charge details, resets the running
 * total and selection lists, and then sets form visibility and the check marks on plans and items
 * according to the record's check type and unit. Items are chosen in a fixed order: group items,
 * then package items, then self-selected items, with SelectedItemsKeep acting as the guard against
 * adding an item number twice. IsChecked flags are set directly on the shared DTO objects held in
 * CombinationKeepList, ProjectCodeKeepList and the plan lists, and a final pass copies the checked
 * state from CombinationKeepList into CombinationList.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using VELRINIX.Infrastructure.Common.Extensions;
using VELRINIX.PEIS.Core.Entities.TJ.Unit;
using VELRINIX.PEIS.DTO;
using VELRINIX.PEIS.DTO.BookingSystem.PE;
using GalaSoft.MvvmLight.Command;
using VELRINIX.PEIS.WebFramework.Enums;
using NLog;
using VELRINIX.PEIS.PEClient.Model.Dict;
using System.Windows.Threading;

namespace VELRINIX.PEIS.PEClient.ViewModel.PEAdministration
{
    /// <summary>
    /// 体检资料登记列表VM
    /// </summary>
    public partial class InformationListViewModel : ViewModelBase
    {
        /// <summary>
        /// 初始化职业病搜索体检编号所对应的的登记信息表
        /// </summary>
        /// <returns></returns>
        public async Task InitOccupationalDiseaseSearchDtoAsync(string peCode)
        {
            // A null code means a new registration and takes the reset branch at the end; any
            // non-null code, even an empty one, is looked up.
            if (peCode != null)
            {
                // Each load starts from zero: AllMoney is rebuilt only from the prices added
                // below, and the selection collections are replaced rather than cleared.
                IsAdd = false;
                AllMoney = 0;
                IsHitTestVisible = true;
                SelectedItems = new ObservableCollection<PEItemCodeDTO>();
                SelectedCombinations = new List<PEItemCodeDTO>();
                RegisterInfoDTO patientRegisterDto = await _patientRegisterClientServices.GetRegisterInfoRecordDto(peCode);
                ChargeDetailedDtos = await _chargeDetailedClientServices.GetChargeDetaileds(peCode);
                // RegisterInfoRecordDto and patientRegisterDto refer to the same record from here
                // on, so the branches below use the two names interchangeably.
                RegisterInfoRecordDto = patientRegisterDto;
                SelectedItemsKeep = new ObservableCollection<PEItemCodeDTO>();
                // The plan list is fetched and then narrowed to plans whose Sign is "0";
                // MedicalPlanDtolist later receives the registered plan's check mark.
                MedicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>(_medicalPlanClientServices.GetMedicalPlanList());
                MedicalPlanDtolist = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtolist.Where(q => q.Sign == "0").ToList());
                // The copy holds the same item objects, so clearing IsChecked here unticks them in
                // the current CombinationList before any item is re-ticked for this record.
                var combinations = new ObservableCollection<PEItemCodeDTO>(CombinationList);
                foreach (var combination in combinations)
                {
                    combination.IsChecked = false;
                }
                CombinationList = combinations;
                // CombinationKeepList is fetched again on every load, so the IsChecked flags set
                // below begin on new objects rather than ones left from a previous record.
                CombinationKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());

                //检查不为Null的检查详细
                DataRecordDetails = new List<MedicalRecordDetailDTO>(patientRegisterDto.MedicalRecordDetailDtos.Where(q => q.Result != null));

                // Only Sex 2 clears SexSelected; every other value, 0 included, sets it.
                if (RegisterInfoRecordDto.MedicalArchiveDto.Sex == 2)
                {
                    SexSelected = false;
                }
                else
                {
                    SexSelected = true;
                }

                // The occupational-disease path hides the package area and shows the occupational
                // information panel, while the other path does the reverse.
                if (RegisterInfoRecordDto.MedicalRegisterDto.CheckType == CheckTypeEnum.OccupationalDisease.EnumValueToString())
                {
                    PEType = false;
                    IsOccupationalDiseases = true;
                    IsVisibility = Visibility.Collapsed;
                    PackageWidth = "auto";
                    IsVisibilityInformation = Visibility.Visible;
                    
                    // When there is no group number, only the record's self-selected items are
                    // loaded.
                    if (RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber != null)
                    {
                        var unitGroupDetails =
                            await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(RegisterInfoRecordDto
                                .MedicalRegisterDto
                                .GroupNumber);
                        foreach (var unitGroupDetailse in unitGroupDetails)
                        {
                            // PEItems is trimmed before matching, so padding around the stored
                            // item number does not prevent a match against ItemNumber.
                            var pEItems = unitGroupDetailse.PEItems.Trim();
                            // An item number already in SelectedItemsKeep is skipped, so an item
                            // that is in both the group and the self-selected list appears only
                            // once, with its first tag.
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == pEItems).Count() == 0)
                            {
                                var combinationList =
                                    CombinationKeepList.FirstOrDefault(q => q.ItemNumber == pEItems);
                                // Group item numbers that have no entry in CombinationKeepList are
                                // skipped. In this branch group items are added without raising
                                // AllMoney, so only self-selected prices are totalled.
                                if (combinationList != null)
                                {
                                    combinationList.ProjectType = "分组";
                                    SelectedItems.Add(combinationList);
                                    SelectedItemsKeep.Add(combinationList);
                                }
                            }
                        }
                        //再加载自选
                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count() == 0)
                            {
                                // The temporary collection holds the same objects as
                                // ProjectCodeKeepList, so setting IsChecked on the match also
                                // ticks it in ProjectCodeKeepList.
                                var projectCodeKeep =
                                    new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList).Where(q =>
                                        q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                                if (projectCodeKeep != null)
                                {
                                    projectCodeKeep.IsChecked = true;
                                }
                                var combinationList =
                                    CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber);
                                combinationList.IsChecked = true;
                                // Prices accumulate from the zero set at the start; for example,
                                // two self-selected items priced 50 and 30 give AllMoney 80.
                                AllMoney += SelectedProjectCode.UnitPrice;
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                            }

                        }
                    }
                    else
                    {
                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count() == 0)
                            {
                                var projectCodeKeep =
                                    new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList).Where(q =>
                                        q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                                if (projectCodeKeep != null)
                                {
                                    projectCodeKeep.IsChecked = true;
                                }
                                var combinationList =
                                    CombinationKeepList.FirstOrDefault(q => q.ItemNumber == SelectedProjectCode.ItemNumber);
                                combinationList.IsChecked = true;
                                AllMoney += SelectedProjectCode.UnitPrice;
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                            }
                        }
                    }
                }
                else
                {
                    // ProjectCodeKeepList is refreshed only on this path; the occupational path
                    // uses whatever list was already loaded.
                    IsOccupationalDiseases = false;
                    IsVisibility = Visibility.Visible;
                    PackageWidth = "1*";
                    IsVisibilityInformation = Visibility.Collapsed;
                    ProjectCodeKeepList = new ObservableCollection<PEItemCodeDTO>(_medicalPlanClientServices.GetAllCombinationListDto());
                    ObservableCollection<MedicalPlanTypeDTO>
                        medicalPlan = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos);
                    // PEType is false only when a unit number is present and is not "99999". A
                    // null unit number, or "99999", makes it true.
                    if (patientRegisterDto.MedicalRegisterDto.UnitNumber != null && patientRegisterDto.MedicalRegisterDto.UnitNumber != "99999")
                    {
                        PEType = false;
                    }
                    else
                    {
                        PEType = true;
                    }

                    // The same unit condition chooses between group loading and plan loading. The
                    // group details are fetched by GroupNumber, not by UnitNumber.
                    if (RegisterInfoRecordDto.MedicalRegisterDto.UnitNumber != null  && patientRegisterDto.MedicalRegisterDto.UnitNumber != "99999")
                    {
                        var unitGroupDetails =
                            await _unitGroupDetailsClientServices.GetAllUnitGroupDetails(RegisterInfoRecordDto
                                .MedicalRegisterDto
                                .GroupNumber);
                        //先加载分组
                        foreach (var unitGroupDetailse in unitGroupDetails)
                        {
                            var pEItems = unitGroupDetailse.PEItems.Trim();
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == pEItems).Count() == 0)
                            {
                                var combinationList =
                                    CombinationKeepList.FirstOrDefault(q => q.ItemNumber == pEItems);
                                if (combinationList != null)
                                {
                                    // Unlike the occupational path, group items count toward
                                    // AllMoney here.
                                    AllMoney += combinationList.UnitPrice;
                                    combinationList.ProjectType = "分组";
                                    SelectedItems.Add(combinationList);
                                    SelectedItemsKeep.Add(combinationList);
                                }
                            }
                        }

                        //再加载自选
                        ObservableCollection<PEItemCodeDTO>
                            projectCodeKeep = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList);

                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count() == 0)
                            {
                                var projectCode =
                                    projectCodeKeep.Where(q =>
                                        q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                                if (projectCode != null)
                                {
                                    projectCode.IsChecked = true;
                                }
                                // The item is ticked in CombinationList only when that list
                                // contains it, but it is always looked up and ticked in
                                // CombinationKeepList.
                                if (CombinationList.FirstOrDefault(q =>
                                        q.ItemNumber == SelectedProjectCode.ItemNumber) != null)
                                {
                                    CombinationList.FirstOrDefault(q=>
                                        q.ItemNumber== SelectedProjectCode.ItemNumber).IsChecked = true;
                                }

                                CombinationKeepList.FirstOrDefault(q=>
                                    q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = true;
                                AllMoney += SelectedProjectCode.UnitPrice;
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                            }
                        }
                        // Sorting on the string form of IsChecked puts "True" before "False", so
                        // ticked items come first. Because LINQ ordering is stable, each group
                        // keeps its original order.
                        CombinationList = new ObservableCollection<PEItemCodeDTO>(projectCodeKeep.OrderByDescending(q => q.IsChecked.ToString()));

                        // Runs after the item lists are built, passing the same group number.
                        GetAllUnitGroupDetails(RegisterInfoRecordDto.MedicalRegisterDto.GroupNumber);
                    }
                    else
                    {
                        
                        // The registered plan is ticked in a local copy of MedicalPlanDtos. The
                        // copy holds the same plan objects and is assigned back only when the
                        // record has a plan.
                        if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                        {
                            var medicalPlanTypeDto = medicalPlan.Where(q =>
                                q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode).FirstOrDefault();
                            if (medicalPlanTypeDto != null)
                            {
                                medicalPlanTypeDto.IsChecked = true;
                            }
                            MedicalPlanDtos = medicalPlan;
                        }

                        // Reordering by the string form of IsChecked moves the ticked plan to the
                        // top of the list.
                        MedicalPlanDtos = new ObservableCollection<MedicalPlanTypeDTO>(MedicalPlanDtos.OrderByDescending(q => q.IsChecked.ToString()));
                        
                        //加载套餐项
                        foreach (var medicalPlanProject in _medicalPlanClientServices.GetProductByMedicalPlanCode(
                            RegisterInfoRecordDto.MedicalPlanTypeDto?.MedicalPlanCode))
                        {
                            // Package items are tagged "套餐" and priced into AllMoney before
                            // self-selected items, so an item in both the package and the
                            // self-selected list is counted once, as a package item.
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == medicalPlanProject?.ItemCode).Count() == 0)
                            {
                                var projectCodeKeep1 =
                                    ProjectCodeKeepList.Where(q =>
                                        q.ItemNumber == medicalPlanProject.ItemCode).FirstOrDefault();
                                AllMoney += projectCodeKeep1.UnitPrice;
                                projectCodeKeep1.ProjectType = "套餐";
                                SelectedItems.Add(projectCodeKeep1);
                                SelectedItemsKeep.Add(projectCodeKeep1);
                            }
                        }

                        //再加载自选
                        ObservableCollection<PEItemCodeDTO>
                            projectCodeKeep = new ObservableCollection<PEItemCodeDTO>(ProjectCodeKeepList);

                        foreach (var SelectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            if (SelectedItemsKeep.Where(q => q.ItemNumber == SelectedProjectCode.ItemNumber).Count() == 0)
                            {
                                var projectCode =
                                    projectCodeKeep.Where(q =>
                                        q.ItemNumber == SelectedProjectCode.ItemNumber).FirstOrDefault();
                                
                                if (projectCode!=null)
                                {
                                    projectCode.IsChecked = true;
                                }

                                CombinationKeepList.FirstOrDefault(q =>
                                    q.ItemNumber == SelectedProjectCode.ItemNumber).IsChecked = true;
                                AllMoney +=SelectedProjectCode.UnitPrice;
                                SelectedProjectCode.ProjectType = "自选";
                                SelectedItems.Add(SelectedProjectCode);
                                SelectedItemsKeep.Add(SelectedProjectCode);
                                // SelectedCombinations is filled only on this plan path, with just
                                // the self-selected items.
                                SelectedCombinations.Add(SelectedProjectCode);
                            }
                        }
                        
                        // ChoiceMedicalPlan is always called: with the ticked registered plan, or
                        // with a new empty MedicalPlanTypeDTO when the record has none.
                        if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                        {
                            RegisterInfoRecordDto.MedicalPlanTypeDto.IsChecked = true;
                            ChoiceMedicalPlan(RegisterInfoRecordDto.MedicalPlanTypeDto);
                        }
                        else
                        {
                            ChoiceMedicalPlan(new MedicalPlanTypeDTO());
                        }


                    }


                    // Ticks the registered plan in the Sign-filtered list as well, when that list
                    // contains it.
                    if (RegisterInfoRecordDto.MedicalPlanTypeDto != null)
                    {
                        var checkedPlan = MedicalPlanDtolist.Where(q =>
                            q.MedicalPlanCode == RegisterInfoRecordDto.MedicalPlanTypeDto.MedicalPlanCode)
                            .FirstOrDefault();
                        if (checkedPlan != null)
                        {
                            checkedPlan.IsChecked = true;
                        }
                    }
                    // Ticks every self-selected item in CombinationKeepList so the final pass
                    // below can carry these marks into CombinationList.
                    if (RegisterInfoRecordDto.SelectedProjectCodes != null)
                    {
                        foreach (var selectedProjectCode in RegisterInfoRecordDto.SelectedProjectCodes)
                        {
                            CombinationKeepList.FirstOrDefault(q =>
                                q.ItemNumber == selectedProjectCode.ItemNumber).IsChecked = true;
                        }
                    }

                    //加载危险因素
                    List<string> q1 = new List<string>();
                    if (patientRegisterDto.MedicalRegisterDto.RiskFactors != null)
                    {
                        q1 = patientRegisterDto.MedicalRegisterDto.RiskFactors.Split(",").Where(q => q != "").ToList();
                    }
                    RiskFactorsText = "";
                    //如果危险因素存在,且当前选中选项存在其他,则将其他栏设置为可以编辑
                    if (RegisterInfoRecordDto.RiskFactorsOtherName != "" && RegisterInfoRecordDto.RiskFactorsOtherName != null)
                    {
                        // A non-empty RiskFactorsOtherName shows the "other" field and makes it
                        // editable. A null or empty value hides it and makes it read-only.
                        IsEnabledOtherName = true;
                        IsVisibilityOtherName = Visibility.Visible;
                    }
                    else
                    {
                        IsVisibilityOtherName =  Visibility.Collapsed;
                        IsEnabledOtherName = false;
                    }
                    // Existing records load with IsEnabled false, while the new-record branch sets
                    // it to true.
                    IsEnabled = false;
                }

                //让加载进来的项目与项目表重新搜索到的所有的项目列表进行种类的判断(为最后渲染效果进行准备)
                //渲染列表进行对比，是否选中已有的列表项
                var projectCodeList = new ObservableCollection<PEItemCodeDTO>(CombinationList);

                //主要是将组合项刷新
                foreach (var combinationKeep in CombinationKeepList.Where(q => q.IsChecked))
                {
                    // Items are matched by ItemNumber rather than by object, because
                    // CombinationList may hold different objects from CombinationKeepList after
                    // the reassignment above.
                    var combination = projectCodeList.FirstOrDefault(q => q.ItemNumber == combinationKeep.ItemNumber);
                    if (combination!=null)
                    {
                        combination.IsChecked = true;
                    }
                }
                // Assigning a new collection replaces CombinationList as a whole instead of
                // changing the existing collection in place.
                CombinationList = new ObservableCollection<PEItemCodeDTO>(projectCodeList);
            }
            else
            {
                // A new record has no selections to load; its birthday, register date and exam
                // date default to the current time.
                RegisterInfoRecordDto = new RegisterInfoDTO();
                RegisterInfoRecordDto.MedicalArchiveDto.Birthday = DateTime.Now;
                RegisterInfoRecordDto.MedicalRegisterDto.RegisterDate = DateTime.Now;
                RegisterInfoRecordDto.MedicalRegisterDto.PEDate = DateTime.Now;
                RiskFactorsText = "";
                SexSelected = false;
                IsEnabled = true;
                IsHitTestVisible = false;
                // Clears the risk-factor tree two levels deep: each top-level node is always
                // unticked, and its children are unticked only when it has a Children collection.
                foreach (var q in RiskFactorsList.Children)
                {
                    if (q.Children == null)
                    {
                        q.IsChecked = false;
                    }
                    else
                    {
                        q.IsChecked = false;
                        foreach (var w in q.Children)
                        {
                            w.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 打开读卡器读取本人身份证号、姓名、性别、单位名称、部门信息
        /// </summary>
        public RelayCommand ReadIdCardCmd
        {
            get
            {
                // A new Lazy is built on each read and its Value is taken at once, so every access
                // returns a new RelayCommand. The false argument is MvvmLight's keepTargetAlive
                // flag.
                return (new Lazy<RelayCommand>(() => new RelayCommand(ReadIdCardAsync, false))).Value;
            }
        }
    }
}
